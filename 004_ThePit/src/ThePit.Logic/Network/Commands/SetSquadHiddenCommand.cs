/*
 * Tells the client to reset one squad by id: Execute calls ClientReset on that squad and ignores
 * ids the client does not know.
 */
#region Using

using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

#endregion

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadHiddenCommand : ServerCommand
    {
        #region Overrides

        public override byte TypeIdentityByte
            { get { return PitCommandType.CommandSetSquadHidden; } }

        protected override int GetCacheBufferSize()
        {
            // Only the 4-byte SquadId goes on the wire.
            return 4; // SquadId
        }

        #endregion

        #region Data

        public int SquadId;

        #endregion

        #region Setup

        public void Set(int squadId)
        {
            // Cache is dropped before the id changes.
            Cache = null;

            SquadId = squadId;
        }

        #endregion

        #region Base

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(SquadId);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            SquadId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            var squad = client.Squads.Get(this.SquadId);
            // A squad unknown to the client is skipped, not created, so this command never adds
            // squads.
            if (squad != null)
                squad.ClientReset();
        }

        #endregion
    }
}
