/*
 * Tells the client to show a newly added fighter. Only the id is sent; Execute looks the fighter
 * up in client.Fighters and fires a ShowNewFighterEventArgs for it.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Commands
{
    public class ShowNewFighterCommand : ServerCommand
    {
        public ShowNewFighterCommand() { }
        
        public int FighterId;

        public override byte TypeIdentityByte { get { return PitCommandType.CommandShowNewFighter; } }

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            var e = client.Fighters.Get(FighterId);
            var args = new ShowNewFighterEventArgs(e);
            client.FireEvent(args);
        }

        /// <summary>
        /// Get fills this single shared instance and clears its Cache, so one call's result must be
        /// used before the next call changes FighterId.
        /// </summary>
        private static readonly ShowNewFighterCommand _cache = new ShowNewFighterCommand();

        public static ShowNewFighterCommand Get(PitFighter fighter)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
