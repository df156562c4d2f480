/*
 * Sends a player's full quest progress list to clients, where Execute replaces that player's
 * tracker values with the received array. Set copies the tracker values into a new array, and the
 * wire form is the player id, a one-byte count, then each entry in turn.
 */
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerQuestTrackerCommand : ServerCommand
    {
        public int PlayerId;
        public QuestProgress[] Values;

        public override byte TypeIdentityByte => PitCommandType.CommandSetPlayerQuestTracker;

        protected override int GetCacheBufferSize()
            => sizeof(int) + sizeof(byte) + (Values.Length * QuestProgress.SERIALIZED_BYTE_COUNT);

        public void Set(PlayerQuestTracker value)
        {
            this.Cache = null;
            this.PlayerId = value.Player.Id;
            this.Values = value.Values.ToArray();
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.PlayerId);
            data.Write((byte)this.Values.Length);
            foreach (var value in this.Values)
            {
                value.Serialize(data);
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            // The count is read as a byte, so at most 255 entries come through; a 256-entry list
            // arrives empty.
            this.Values = new QuestProgress[data.GetByte()];
            for (int i = 0; i < this.Values.Length; i++)
            {
                Values[i] = new QuestProgress(data);
            }
        }

        public override void Execute(IPitClient client)
        {
            var player = client.Players.Get(this.PlayerId);

            player.QuestTracker.Values = this.Values;
        }
    }
}
