/*
 * Tells the client to drop a squad by id. The squad is removed from the client's squad list, and
 * its OnDelete hook is called only if it was there.
 */
using ThePit.Logic.Client;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class DeleteSquadCommand : ServerCommand
    {
        /// <summary>
        /// One shared instance serves every Get call, so each call overwrites SquadId on the object
        /// the previous call returned. It has to be used before Get is called again.
        /// </summary>
        private static readonly DeleteSquadCommand _cache = new DeleteSquadCommand();

        public int SquadId;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandDeleteSquad; }
        }

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            var squad = client.Squads.Remove(SquadId);
            // An id the client does not hold is ignored, so a repeated delete of the same squad
            // does nothing.
            if (ReferenceEquals(squad, null)) return;

            squad.OnDelete();
        }

        public static DeleteSquadCommand Get(int squadId)
        {
            _cache.Cache = null;
            _cache.SquadId = squadId;
            return _cache;
        }
    }
}
