/*
 * Records on the client which battle a player is in. PlayerId and BattleId travel as two ints, and
 * Execute writes BattleId into that player's BattleStatus.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerBattleStatusCommand : ServerCommand
    {
        public int PlayerId;
        public int BattleId;

        public override byte TypeIdentityByte => PitCommandType.CommandSetPlayerBattleStatus;

        protected override int GetCacheBufferSize()
        {
            // Two 4-byte ints.
            return 8;
        }

        public void Set(int playerId, int battleId)
        {
            // Cache is reset first because both ids are about to change.
            Cache = null;
            this.PlayerId = playerId;
            this.BattleId = battleId;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(BattleId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            BattleId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // The player is found by id and only BattleStatus.BattleId is replaced; nothing else
            // on the client changes.
            var player = client.Players.Get(this.PlayerId);
            player.BattleStatus.BattleId = BattleId;
        }
    }
}
