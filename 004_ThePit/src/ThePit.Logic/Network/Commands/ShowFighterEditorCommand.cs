/*
 * Tells the client to open the editor for one fighter. Only the fighter id is sent; Execute
 * resolves it through client.Fighters and fires a ShowFighterEditorEventArgs that carries the
 * fighter.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Commands
{
    public class ShowFighterEditorCommand : ServerCommand
    {
        public ShowFighterEditorCommand() { }
        
        public int FighterId;

        public override byte TypeIdentityByte { get { return PitCommandType.CommandShowFighterEditor; } }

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
            var args = new ShowFighterEditorEventArgs(e);
            client.FireEvent(args);
        }

        /// <summary>
        /// This is one shared instance. Get overwrites its FighterId and clears Cache, so each
        /// result must be sent before the next call to Get.
        /// </summary>
        private static readonly ShowFighterEditorCommand _cache = new ShowFighterEditorCommand();

        public static ShowFighterEditorCommand Get(PitFighter fighter)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
