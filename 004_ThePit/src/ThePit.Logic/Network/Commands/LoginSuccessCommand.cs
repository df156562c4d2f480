/*
 * Tells the client which player id is its own. Execute looks that id up, stores the player as
 * client.MyPlayer, and fires a login event with it. Get reuses one static instance, overwriting
 * its id each time.
 */
namespace ThePit.Logic.Network.Commands
{
    using Client;
    using Events;
    using NUtility.Shared.Network;

    public class LoginSuccessCommand : ServerCommand
    {
        /// <summary>
        /// The one instance that Get returns to every caller.
        /// </summary>
        private static readonly LoginSuccessCommand _cache = new LoginSuccessCommand();
        public int MyPlayerId;
        
        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandLoginSuccess; }
        }

        protected override int GetCacheBufferSize()
        {
            // Sized for the single int field that Serialize writes.
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.MyPlayerId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            MyPlayerId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // Only looks the id up, so the player must already be in client.Players when this
            // runs. The value stored here is what later commands compare against to find the local
            // player.
            client.MyPlayer = client.Players.Get(this.MyPlayerId);

            var eargs = new LoginSuccessEventArgs(client.MyPlayer);
            client.FireEvent(eargs);
        }
        
        /// <summary>
        /// Each call overwrites the shared instance, so an earlier caller's command changes if it
        /// is still held.
        /// </summary>
        public static LoginSuccessCommand Get(int playerId)
        {
            _cache.Cache = null;
            _cache.MyPlayerId = playerId;

            return _cache;
        }
    }
}
