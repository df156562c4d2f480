/*
 * Sends a list of fighter ids to the client. The client maps each id back to a fighter through
 * client.Fighters and fires a ShowFighterListEventArgs with the fighters in the same order as the
 * ids.
 */
using NUtility.Shared.Network;
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Commands
{
    public class ShowFighterListCommand : ServerCommand
    {
        public ShowFighterListCommand() { }
        
        public int[] FighterIds;

        public override byte TypeIdentityByte { get { return PitCommandType.CommandShowFighterList; } }

        protected override int GetCacheBufferSize()
        {
            // Counts 4 bytes for the array length and 4 per id; for example, three fighters give
            // 16.
            return 4 + FighterIds.Length * 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterIds);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterIds = data.GetIntArray();
        }

        public override void Execute(IPitClient client)
        {
            var fighters = FighterIds.Select(client.Fighters.Get).ToArray();
            var args = new ShowFighterListEventArgs(fighters);
            client.FireEvent(args);
        }

        private static readonly ShowFighterListCommand _cache = new ShowFighterListCommand();

        /// <summary>
        /// Reuses one shared instance. The ids go into a new array, so later changes to the
        /// fighters array do not affect it, but the next Get call replaces it.
        /// </summary>
        public static ShowFighterListCommand Get(PitFighter[] fighters)
        {
            _cache.Cache = null;
            _cache.FighterIds = fighters.Select(o => o.Id).ToArray();
            return _cache;
        }
    }
}
