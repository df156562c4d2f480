/*
 * Sends a guild's whole quest progress list to clients, where Execute replaces the guild tracker's
 * values with the received array. Set copies the tracker's values into a new array; the wire form
 * is the guild id, a one-byte count, then each entry.
 */
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Network.Commands
{
    public class SetGuildQuestTrackerCommand : ServerCommand
    {
        public int GuildId;
        public QuestProgress[] Values;

        public override byte TypeIdentityByte => PitCommandType.CommandSetGuildQuestTracker;

        protected override int GetCacheBufferSize()
            => sizeof(int) + sizeof(byte) + (Values.Length * QuestProgress.SERIALIZED_BYTE_COUNT);

        public void Set(GuildQuestTracker value)
        {
            this.Cache = null;
            this.GuildId = value.Guild.Id;
            this.Values = value.Values.ToArray();
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.GuildId);
            // The count travels as one byte, so a list longer than 255 wraps, e.g. 256 entries are
            // read back as 0.
            data.Write((byte)this.Values.Length);
            foreach (var value in this.Values)
            {
                value.Serialize(data);
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.GuildId = data.GetInt();
            this.Values = new QuestProgress[data.GetByte()];
            for (int i = 0; i < this.Values.Length; i++)
            {
                Values[i] = new QuestProgress(data);
            }
        }

        public override void Execute(IPitClient client)
        {
            var guild = client.Guilds.Get(this.GuildId);

            guild.QuestTracker.Values = this.Values;
        }
    }
}
