/*
 * Syncs a player's last-online day count to the client. Set copies the player id and
 * LastOnlineDays from a PlayerStats, both go over the wire as ints, and Execute writes the count
 * onto the client's copy of that player's stats.
 */
using ThePit.Logic.Client;
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerStatsCommand : ServerCommand
    {
        public int PlayerId;
        public int LastOnlineDays;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandSetPlayerStats; }
        }

        protected override int GetCacheBufferSize()
        {
            return 8;
        }

        public void Set(PlayerStats value)
        {
            // Cache is dropped because the id and day count are replaced below.
            Cache = null;
            PlayerId = value.Player.Id;
            LastOnlineDays = value.LastOnlineDays;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(LastOnlineDays);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            LastOnlineDays = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // The player is looked up with Get and its Stats are updated in place; nothing is
            // created.
            var player = client.Players.Get(PlayerId);
            var stats = player.Stats;
            stats.LastOnlineDays = LastOnlineDays;
        }
    }
}
