/*
 * Syncs a player's keychain, a list of strings, to the client. Set snapshots the strings into an
 * array, which is sent as a count byte followed by each string. Execute then replaces the client
 * player's keychain values with that array.
 */
using System.Linq;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerKeychainCommand : ServerCommand
    {
        public int PlayerId;
        public string[] Values;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandSetPlayerKeychain; }
        }

        protected override int GetCacheBufferSize()
        {
            // 4 bytes of PlayerId and 1 count byte, then one extra byte per string plus its
            // characters. For example, keys "ab" and "cde" give 5 + 2 + 5 = 12.
            return 5 + Values.Length + Values.Sum(value => value.Length);
        }

        public void Set(PlayerKeychain value)
        {
            Cache = null;
            PlayerId = value.Player.Id;
            // ToArray copies the values, so later changes to the keychain do not alter what this
            // command sends.
            Values = value.Values.ToArray();
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write((byte) Values.Length);
            foreach (var t in Values)
                data.Write(t);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            // The count byte sizes the array, so a keychain of up to 255 strings round-trips.
            Values = new string[data.GetByte()];
            for (var i = 0; i < Values.Length; i++)
                Values[i] = data.GetString();
        }

        public override void Execute(IPitClient client)
        {
            var player = client.Players.Get(PlayerId);
            player.Keychain.Values = Values;
        }
    }
}
