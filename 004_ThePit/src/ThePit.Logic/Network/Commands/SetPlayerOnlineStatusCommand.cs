/*
 * Sets one player's online flag on the client, sending the player id as an int followed by a bool.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerOnlineStatusCommand : ServerCommand
    {
        public int PlayerId;
        public bool IsOnline;

        public override byte TypeIdentityByte => PitCommandType.CommandSetPlayerOnlineStatus;

        protected override int GetCacheBufferSize()
        {
            // 4 bytes for the int id plus 1 for the bool.
            return 4 + 1;
        }

        /// <summary>
        /// This type has no Set method, so whoever builds the message fills the public PlayerId and
        /// IsOnline fields directly.
        /// </summary>
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(IsOnline);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            IsOnline = data.GetBool();
        }

        public override void Execute(IPitClient client)
        {
            var player = client.Players.Get(PlayerId);
            player.OnlineStatus.IsOnline = IsOnline;
        }
    }
}
