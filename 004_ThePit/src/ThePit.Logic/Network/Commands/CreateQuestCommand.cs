/*
 * Sends a full quest description from server to client and creates or updates the matching quest
 * on the client. Set flattens a PitQuest into ids and primitives, Serialize and Deserialize move
 * those fields in one fixed order, and Execute turns the ids back into the client's dungeon and
 * item objects. The field order is the only framing, so Serialize and Deserialize must always be
 * changed together.
 */
using System;
using ThePit.Logic.Client;
using ThePit.Logic.Quests;
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class CreateQuestCommand : ServerCommand
    {
        public int QuestId;
        public string Name;
        public PitQuestType QuestType;
        public int DungeonId;
        public DireFaction Faction;
        public DateTime ExpireTimeUtc;
        public int ItemRewardId;
        public int SilversReward;
        public int RequiredMinion;
        public byte RequiredOfficer;
        public byte RequiredLeader;
        public byte RequiredDeity;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreateQuest; }
        }

        /// <summary>
        /// Five ints (20 bytes), the tick count (8) and five single bytes (5) make 33. The
        /// remaining 1 plus Name.Length covers the name string.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            return 34 + Name.Length;
        }

        public void Set(PitQuest value)
        {
            // Cache is dropped because the fields below are being replaced, and anything cached
            // from the old values would no longer match.
            Cache = null;
            QuestId = value.Id;
            Name = value.Name;
            QuestType = value.QuestType;
            // A quest without a dungeon is sent with DungeonId int.MinValue, and Execute passes
            // that id straight to Dungeons.Get.
            DungeonId = ReferenceEquals(value.Dungeon, null) ? int.MinValue : value.Dungeon.Id;
            Faction = value.Faction;
            ExpireTimeUtc = value.ExpireTimeUtc;
            ItemRewardId = value.ItemReward.Id;
            SilversReward = value.SilversReward;
            RequiredMinion = value.RequiredMinion;
            // The three requirement values are narrowed to one byte each, matching the single byte
            // Serialize writes for each of them.
            RequiredOfficer = (byte) value.RequiredOfficer;
            RequiredLeader = (byte) value.RequiredLeader;
            RequiredDeity = (byte) value.RequiredDeity;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(QuestId);
            data.Write(Name);
            data.Write((byte) QuestType);
            data.Write(DungeonId);
            data.Write((byte) Faction);
            // The expiry travels as its tick count. Deserialize rebuilds it with DateTimeKind.Utc,
            // so on the client the kind is UTC whatever it was on the sender.
            data.Write(ExpireTimeUtc.Ticks);
            data.Write(ItemRewardId);
            data.Write(SilversReward);
            data.Write(RequiredMinion);
            data.Write(RequiredOfficer);
            data.Write(RequiredLeader);
            data.Write(RequiredDeity);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            QuestId = data.GetInt();
            Name = data.GetString();
            QuestType = (PitQuestType) data.GetByte();
            DungeonId = data.GetInt();
            Faction = (DireFaction) data.GetByte();
            ExpireTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
            ItemRewardId = data.GetInt();
            SilversReward = data.GetInt();
            RequiredMinion = data.GetInt();
            RequiredOfficer = data.GetByte();
            RequiredLeader = data.GetByte();
            RequiredDeity = data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            PitQuest value;
            // An unknown QuestId gets a fresh quest added to client.Quests, and a known one is
            // overwritten in place. Sending the command again for the same id therefore updates
            // the quest rather than adding a duplicate.
            if (!client.Quests.TryGetValue(QuestId, out value))
            {
                value = new PitQuest
                {
                    Id = QuestId
                };
                client.Quests.Add(value);
            }

            value.Name = Name;
            value.QuestType = QuestType;
            value.Dungeon = client.Dungeons.Get(DungeonId);
            value.Faction = Faction;
            value.ExpireTimeUtc = ExpireTimeUtc;
            value.ItemReward = client.Items.Get(ItemRewardId);
            value.SilversReward = SilversReward;
            value.RequiredMinion = RequiredMinion;
            value.RequiredOfficer = RequiredOfficer;
            value.RequiredLeader = RequiredLeader;
            value.RequiredDeity = RequiredDeity;
        }
    }
}
