/*
 * Carries one guild's public settings from the server and applies them to the client's state. Set
 * copies a PitGuild into the fields, and Serialize and Deserialize move those fields in one fixed
 * order. Execute inserts or updates the guild in client.Guilds. It then links the guild to its
 * hall dungeon, creating a client-side placeholder when that dungeon id is unknown.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Commands
{
    public class CreateGuildCommand : ServerCommand
    {
        public int GuildId;
        public string Name;
        public bool OpenRecruitment;
        public DireFaction Faction;
        public int GuildHallDungeonId;
        public string PublicMotd;

        public override byte TypeIdentityByte => PitCommandType.CommandCreateGuild;

        /// <summary>
        /// Byte estimate: 4 for GuildId, each string's Length plus one byte, 1 for the bool, 1 for
        /// the faction byte and 4 for the hall id. With Name "Ash" and an empty PublicMotd this
        /// gives 4 + 4 + 1 + 1 + 4 + 1 = 15. Both strings must be non-null, since Length is read.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            return
                4 +
                Name.Length + 1 +
                1 +
                1 +
                4 +
                PublicMotd.Length + 1;
        }

        public void Set(PitGuild value)
        {
            // Cache is reset before the fields are overwritten, so nothing stored for the previous
            // guild stays with the new values.
            Cache = null;

            this.GuildId = value.Id;
            this.Name = value.Name;
            this.OpenRecruitment = value.OpenRecruitment;
            this.Faction = value.Faction;
            // The guild's GuildHallDungeon must be set, since its Id is read here.
            this.GuildHallDungeonId = value.GuildHallDungeon.Id;
            this.PublicMotd = value.PublicMotd;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
            data.Write(Name);
            data.Write(OpenRecruitment);
            // Faction travels as a single byte and Deserialize casts it back, so its value must
            // fit in 0..255.
            data.Write((byte) Faction);
            data.Write(GuildHallDungeonId);
            data.Write(PublicMotd);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            // Reads must follow the exact order Serialize writes: id, name, recruitment flag,
            // faction, hall id, message.
            GuildId = data.GetInt();
            Name = data.GetString();
            OpenRecruitment = data.GetBool();
            Faction = (DireFaction) data.GetByte();
            GuildHallDungeonId = data.GetInt();
            PublicMotd = data.GetString();
        }

        public override void Execute(IPitClient client)
        {
            PitGuild guild;
            // A guild already known by this id is updated in place. An unknown id gets a new
            // PitGuild, which is added before its fields are filled.
            if (!client.Guilds.TryGetValue(GuildId, out guild))
            {
                guild = new PitGuild
                {
                    Id = GuildId,
                };
                client.Guilds.Add(guild);
            }

            guild.Name = Name;
            guild.OpenRecruitment = OpenRecruitment;
            guild.Faction = Faction;
            guild.PublicMotd = PublicMotd;

            PitDungeon dungeon;
            // When the hall dungeon is unknown, a client-side dungeon is made with only an Id and
            // a name built from the guild name, for example "Hall of Ash". A dungeon already
            // present keeps its own name.
            if (!client.Dungeons.TryGetValue(GuildHallDungeonId, out dungeon))
            {
                dungeon = new PitDungeon(isServer: false)
                {
                    Id = GuildHallDungeonId,
                    Name = "Hall of " + Name,
                };
                client.Dungeons.Add(dungeon);
            }
            guild.GuildHallDungeon = dungeon;
        }
    }
}
