/*
 * Records on the client which battle a squad is in, sending the squad id and the battle id as two
 * ints.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadBattleStatusCommand : ServerCommand
    {
        public int SquadId;
        public int BattleId;

        public override byte TypeIdentityByte => PitCommandType.CommandSetSquadBattleStatus;

        protected override int GetCacheBufferSize()
        {
            // Two 4-byte ints.
            return 8;
        }

        /// <summary>
        /// Takes both ids from a SquadBattleStatus, whose Squad must be non-null. Cache is reset
        /// first because the fields are about to change.
        /// </summary>
        public void Set(SquadBattleStatus value)
        {
            Cache = null;
            this.SquadId = value.Squad.Id;
            this.BattleId = value.BattleId;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write(BattleId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            BattleId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // The squad is found by id and only its BattleStatus.BattleId is replaced.
            var squad = client.Squads.Get(this.SquadId);
            squad.BattleStatus.BattleId = BattleId;
        }
    }
}
