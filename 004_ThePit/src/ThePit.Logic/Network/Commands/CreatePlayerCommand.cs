/*
 * Moves a player's profile (name, guild membership, title, flags, level, portrait, faction, PvP
 * state) from server to client in a fixed field order. On the client, Execute finds or creates the
 * player by id, resolves the guild id, and assigns every field. A guild id the client has not seen
 * yet is filled by an added placeholder guild, so the player's guild link points to an object
 * before that guild's own data comes.
 */
namespace ThePit.Logic.Network.Commands
{
    using Client;
    using Guilds;
    using Items;
    using Players;
    using NUtility.Shared;
    using NUtility.Shared.Network;

    public class CreatePlayerCommand : ServerCommand
    {
        public int PlayerId;
        public string Name;
        /// <summary>
        /// int.MinValue means the player is in no guild.
        /// </summary>
        public int GuildId;
        public GuildRankType GuildRank;
        public string MyTitle;
        public bool SuperUser;
        public bool DungeonMaster;
        public bool IgnoreGuildInvites;
        public byte Level;
        public string LastHeroPortraitFileName;
        public DireFaction Faction;
        public bool PvPUnlocked;
        
        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreatePlayer; }
        }

        protected override int GetCacheBufferSize()
        {
            // Uses the lengths of Name, MyTitle and LastHeroPortraitFileName, so all three must be
            // non-null when this is called.
            return 18 + Name.Length + MyTitle.Length + LastHeroPortraitFileName.Length;
        }
        
        public void Set(PitPlayer value)
        {
            Cache = null;
            PlayerId = value.Id;
            Name = value.Name;
            GuildId = value.Guild == null ? int.MinValue : value.Guild.Id;
            GuildRank = value.GuildRank;
            MyTitle = value.MyTitle;
            SuperUser = value.SuperUser;
            DungeonMaster = value.DungeonMaster;
            IgnoreGuildInvites = value.IgnoreGuildInvites;
            Level = value.Level;
            LastHeroPortraitFileName = value.LastHeroPortraitFileName;
            Faction = value.Faction;
            PvPUnlocked = value.PvPUnlocked;
        }

        /// <summary>
        /// Strings and flags alternate here. Deserialize must read the same sequence, or every
        /// later field shifts.
        /// </summary>
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(Name);
            data.Write(GuildId);
            data.Write((byte)GuildRank);
            data.Write(MyTitle);
            data.Write(SuperUser);
            data.Write(DungeonMaster);
            data.Write(IgnoreGuildInvites);
            data.Write(Level);
            data.Write(LastHeroPortraitFileName);
            data.Write((byte)Faction);
            data.Write(PvPUnlocked);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            Name = data.GetString();
            GuildId = data.GetInt();
            GuildRank = (GuildRankType)data.GetByte();
            MyTitle = data.GetString();
            SuperUser = data.GetBool();
            DungeonMaster = data.GetBool();
            IgnoreGuildInvites = data.GetBool();
            Level = data.GetByte();
            LastHeroPortraitFileName = data.GetString();
            Faction = (DireFaction)data.GetByte();
            PvPUnlocked = data.GetBool();
        }

        public override void Execute(IPitClient client)
        {
            PitPlayer player;

            if (!client.Players.TryGetValue(PlayerId, out player))
            {
                // A new player gets its id and name at once, before it is added to the collection.
                // The name is assigned again below with the other fields.
                player = new PitPlayer(false) { Id = PlayerId, Name = Name };
                client.Players.Add(player);
            }
            
            var guild = client.Guilds.Get(GuildId);
            // The placeholder is made only for a real id. With int.MinValue nothing is added, and
            // Guild is set to whatever Get returned for it. A guild already known is reused as is.
            if (guild == null && GuildId != int.MinValue)
            {
                guild = new PitGuild { Id = GuildId, Name = "?Loading?" };
                client.Guilds.Add(guild);
            }

            // Each field is overwritten on every run, whether the player is new or existing, so
            // the command always carries the full state.
            player.Name = Name;
            player.Guild = guild;
            player.GuildRank = GuildRank;
            player.MyTitle = MyTitle;
            player.SuperUser = SuperUser;
            player.DungeonMaster = DungeonMaster;
            player.IgnoreGuildInvites = IgnoreGuildInvites;
            player.Level = Level;
            player.LastHeroPortraitFileName = LastHeroPortraitFileName;
            player.Faction = Faction;
            player.PvPUnlocked = PvPUnlocked;
        }
    }
}
