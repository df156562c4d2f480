// Stand-in for the game server's world and database (stubs/PitServer): a small world built from
// the project's own classes with isServer: true, kept in memory. It plays no game rules.
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Stubs.Server
{
    public partial class PitWorld
    {
        #region Fields

        public readonly Dictionary<int, PitPlayer> Players = new Dictionary<int, PitPlayer>();
        public readonly Dictionary<int, PitFighter> Fighters = new Dictionary<int, PitFighter>();
        public readonly Dictionary<int, PitItem> Items = new Dictionary<int, PitItem>();
        public readonly Dictionary<int, PitGuild> Guilds = new Dictionary<int, PitGuild>();
        public readonly Dictionary<int, PitSquad> Squads = new Dictionary<int, PitSquad>();
        public readonly Dictionary<int, PitQuest> Quests = new Dictionary<int, PitQuest>();

        public readonly PitDungeon Dungeon;
        public readonly DungeonNode Checkpoint;
        public readonly PitPlayer Rival;
        public readonly PitPlayer Wanderer;

        private int _nextId = 1000;
        private int _nextMailId = 1;

        #endregion

        #region Ctor

        public PitWorld()
        {
            Dungeon = new PitDungeon(true) { Id = NextId(), Name = "The Pit", Level = 5, Region = "Central" };
            MapType[] maps = { MapType.Dungeon, MapType.Cave, MapType.Crypt, MapType.Sewer, MapType.Cellar };
            DungeonNode previous = null;
            for (int x = 5; x <= 11; x++)
            {
                DungeonNode node = Dungeon.GetNode(x, 8).SetAsGuildHall(maps[x % maps.Length]);
                previous?.Connect(Direction.E);
                previous = node;
            }
            Dungeon.GetNode(8, 9).SetAsGuildHall(MapType.Tavern);
            Dungeon.GetNode(8, 8).Connect(Direction.N);
            Checkpoint = Dungeon.GetNode(5, 8);
            Checkpoint.Checkpoint = CheckpointType.QuickTravel;
            Dungeon.GetNode(11, 8).Relic = DungeonRelic.Get(RarityType.R2, StatType.Attack);

            var rivalGuild = CreateGuild("Recruiters", 40000);
            rivalGuild.OpenRecruitment = true;
            Rival = CreatePlayer("Rival", rivalGuild, GuildRankType.Leader);
            Rival.Money.Value = 90000;
            Wanderer = CreatePlayer("Wanderer", null, GuildRankType.NULL);
            Wanderer.Money.Value = 60000;

            var forSale = CreateFighter(Rival, "Brakka", FighterType.Warrior, RaceType.Orc, 9000, RarityType.R3);
            forSale.SalePrice = 2500;
            CreateFighter(Rival, "Sylvi", FighterType.Archer, RaceType.WoodElf, 4000, RarityType.R2).SalePrice = 900000;
            var gorm = CreateFighter(Rival, "Gorm", FighterType.Paladin, RaceType.Dwarf, 6000, RarityType.R2);
            Equip(gorm, null);
            CreateWeapon(Rival, "Sharp Katana", WeaponType.Katana, 4).SalePrice = 800;
            CreateArmor(Rival, "Gilded Plate", ArmorType.Plate, 6).SalePrice = 900000;
            CreateTrinket(Rival, "Lucky Charm", TrinketType.Charm, 2).SalePrice = 300;
            CreateSquad(Rival, "Raiders", Dungeon.GetNode(10, 8), gorm);

            CreateQuest("Clear the Cellar", PitQuestType.Solo, Dungeon, 1500, "The cellar below the tavern crawls with rats.");
            CreateQuest("Hold the Line", PitQuestType.Guild, null, 5000, "Your guild must hold the gates against the Legion.");
            CreateQuest("The Long Crusade", PitQuestType.Community, null, 20000, "All of the Pit marches against the Yellow King.");
        }

        #endregion

        #region Public Methods

        public int NextId()
        {
            return _nextId++;
        }

        public PitPlayer FindPlayer(string name)
        {
            return Players.Values.FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The player of a new account, with its money, fighters, items, guild, squads and mail.
        /// </summary>
        public PitPlayer CreateAccountPlayer(string name, bool staff)
        {
            var guild = CreateGuild(name + " Guild", 40000);
            guild.PublicMotd = "Welcome to the " + guild.Name + "!";
            guild.PrivateMotd = "Meet at the tavern.";
            var player = CreatePlayer(name, guild, GuildRankType.Leader);
            player.SuperUser = staff;
            player.Level = 3;
            player.Money.Value = 25000;
            player.Money.FreeBasicItems = 2;
            player.Stats.DbObj.HoursPlayed = 12;
            player.Stats.DbObj.WinningStreak = 2;
            player.Stats.DbObj.LongestWinningStreak = 5;
            player.Settings.ChatTimestamps = true;
            player.Settings.ProfanityFilter = true;
            player.Titles.Add("Newcomer");
            player.Titles.Add("Pit Fighter");
            player.MyTitle = "Newcomer";
            player.Keychain.Add("Bronze Key");
            player.Social.SetIsFriend(Wanderer, true);
            player.Map.AddCheckpoint(Checkpoint);

            var hero = CreateFighter(player, name, FighterType.Hero, RaceType.Human, 12000, RarityType.R4);
            Equip(hero, CreateTrinket(player, "Silver Ring", TrinketType.Ring, 3));
            var warrior = CreateFighter(player, "Borin", FighterType.Warrior, RaceType.Dwarf, 5000, RarityType.R2);
            Equip(warrior, null);
            var mage = CreateFighter(player, "Ilsa", FighterType.Mage, RaceType.HighElf, 3000, RarityType.R3);
            var oakStaff = CreateWeapon(player, "Oak Staff", WeaponType.Staff, 2);
            oakStaff.Enchant = EnchantType.Frost;
            mage.Equipment.MainHand = oakStaff;
            CreateFighter(player, "Kess", FighterType.Rogue, RaceType.Halfling, 900, RarityType.R1);
            CreateFighter(player, "Mend", FighterType.Healer, RaceType.Gnome, 700, RarityType.R1);

            CreateWeapon(player, "Rusty Dagger", WeaponType.Dagger, 1).Condition = 40;
            CreateArmor(player, "Leather Vest", ArmorType.Leather, 1);
            CreateTrinket(player, "Bone Amulet", TrinketType.Amulet, 1);
            CreateConsumable(player, "XP Potion", ConsumableType.XpPotion, 2);
            CreateConsumable(player, "Repair Kit", ConsumableType.RepairKit, 2);

            var officer = CreatePlayer(UniqueName("Mira"), guild, GuildRankType.Officer);
            CreatePlayer(UniqueName("Tobias"), guild, GuildRankType.Member);
            CreatePlayer(UniqueName("Quill"), guild, GuildRankType.Recruit);
            var guard = CreateFighter(officer, "Vex", FighterType.Paladin, RaceType.Human, 5000, RarityType.R2);

            CreateSquad(player, "Alpha", Dungeon.GetNode(7, 8), hero, warrior, mage);
            CreateSquad(officer, "Guards", Dungeon.GetNode(8, 8), guard);
            AddGuildPlaces(player);
            AddDungeonSquads(player);

            for (int i = 1; i <= 14; i++)
            {
                SendMail(player, Wanderer, "Pit News #" + i, "News of the Pit, issue " + i + ".", 0, null);
            }
            SendMail(player, Rival, "Welcome to the Pit", "Welcome, " + name + "! Watch your back down there.", 0, null);
            SendMail(player, Rival, "Your winnings", "Your share of the last raid.", 500, null);
            var gift = CreateWeapon(player, "Gift Sword", WeaponType.Shortsword, 2);
            SendMail(player, Rival, "A gift", "Take this sword, you will need it.", 0, gift);
            AddSocial(player);
            AddMarketGoods(player);
            return player;
        }

        #endregion

        #region Private Methods

        private string UniqueName(string name)
        {
            string result = name;
            for (int i = 2; FindPlayer(result) != null; i++)
            {
                result = name + i;
            }
            return result;
        }

        private PitGuild CreateGuild(string name, int money)
        {
            var guild = new PitGuild { Id = NextId(), Name = name };
            guild.Money.Value = money;
            var hall = new PitDungeon(true) { Id = NextId(), Name = "Hall of " + name, Level = 1, Region = "Guild Hall" };
            hall.GetCenterNode().SetAsGuildHall(MapType.GuildHallEntrance);
            guild.GuildHallDungeon = hall;
            Guilds[guild.Id] = guild;
            return guild;
        }

        private PitPlayer CreatePlayer(string name, PitGuild guild, GuildRankType rank)
        {
            var player = new PitPlayer(true) { Id = NextId(), Name = name };
            player.Guild = guild;
            player.GuildRank = rank;
            player.Level = 1;
            Players[player.Id] = player;
            if (guild != null)
            {
                guild.Stats.MemberCount++;
            }
            return player;
        }

        private PitFighter CreateFighter(PitPlayer player, string name, FighterType type, RaceType race, int xp, RarityType rarity)
        {
            var fighter = new PitFighter(true) { Id = NextId(), Name = name };
            fighter.Type = type;
            fighter.Visuals.Race = race;
            fighter.Visuals.Sex = fighter.Id % 2 == 0 ? SexType.Male : SexType.Female;
            fighter.Xp = xp;
            fighter.Rarity = rarity;
            fighter.Player = player;
            fighter.Stats.MaxHealth = 2600;
            fighter.Stats.Attack = 10 + fighter.Level;
            fighter.Stats.Defense = 8 + fighter.Level;
            fighter.Stats.Magic = type == FighterType.Mage || type == FighterType.Healer ? 14 : 4;
            fighter.Stats.Luck = 5;
            fighter.Stats.Aim = 9;
            fighter.Stats.Deflect = 6;
            fighter.Stats.Evasion = 7;
            Fighters[fighter.Id] = fighter;
            return fighter;
        }

        /// <summary>
        /// A sword and plate for the fighter (and the trinket, if any), all worn.
        /// </summary>
        private void Equip(PitFighter fighter, TrinketItem trinket)
        {
            fighter.Equipment.MainHand = CreateWeapon(fighter.Player, "Longsword", WeaponType.Longsword, 3);
            fighter.Equipment.Armor = CreateArmor(fighter.Player, "Plate Armor", ArmorType.Plate, 3);
            fighter.Equipment.Trinket = trinket;
        }

        private T AddItem<T>(T item, PitPlayer owner, string name, byte level, RarityType rarity) where T : PitItem
        {
            item.Id = NextId();
            item.Name = name;
            item.Level = level;
            item.Rarity = rarity;
            if (owner != null)
            {
                item.Location.Set(owner);
            }
            Items[item.Id] = item;
            return item;
        }

        private WeaponItem CreateWeapon(PitPlayer owner, string name, WeaponType type, byte level)
        {
            var item = new WeaponItem { Type = type };
            item.Stats.Attack = 5 * level;
            return AddItem(item, owner, name, level, RarityType.R2);
        }

        private ArmorItem CreateArmor(PitPlayer owner, string name, ArmorType type, byte level)
        {
            var item = new ArmorItem { Type = type };
            item.Stats.Defense = 5 * level;
            return AddItem(item, owner, name, level, RarityType.R2);
        }

        private TrinketItem CreateTrinket(PitPlayer owner, string name, TrinketType type, byte level)
        {
            var item = new TrinketItem { Type = type };
            item.Stats.Luck = 2 * level;
            return AddItem(item, owner, name, level, RarityType.R3);
        }

        private ConsumableItem CreateConsumable(PitPlayer owner, string name, ConsumableType type, byte level)
        {
            return AddItem(new ConsumableItem { Type = type }, owner, name, level, RarityType.R1);
        }

        private PitSquad CreateSquad(PitPlayer player, string name, DungeonNode node, params PitFighter[] fighters)
        {
            var squad = new PitSquad(true) { Id = NextId(), Name = name, Player = player };
            squad.SetDungeon(node.Dungeon);
            squad.Node = node;
            squad.LeaderRace = fighters[0].Race;
            squad.LeaderSex = fighters[0].Visuals.Sex;
            foreach (PitFighter fighter in fighters)
            {
                fighter.Squad = squad;
            }
            Squads[squad.Id] = squad;
            return squad;
        }

        private void CreateQuest(string name, PitQuestType type, PitDungeon dungeon, int silvers, string story)
        {
            var quest = new PitQuest { Id = NextId(), Name = name };
            quest.QuestType = type;
            quest.Dungeon = dungeon;
            quest.Faction = DireFaction.TheYellowKing;
            quest.ExpireTimeUtc = DateTime.UtcNow.AddDays(7);
            quest.SilversReward = silvers;
            quest.RequiredMinion = 10;
            quest.RequiredOfficer = 2;
            quest.RequiredLeader = 1;
            quest.Story = story;
            quest.ItemReward = AddItem(new TrinketItem { Type = TrinketType.Medallion }, null, name + " Medallion", 4, RarityType.R4);
            Quests[quest.Id] = quest;
        }

        private void SendMail(PitPlayer to, PitPlayer from, string subject, string body, int silvers, PitItem item)
        {
            var mail = new MailItem
            {
                Id = _nextMailId++,
                Subject = subject,
                SenderId = from?.Id ?? int.MinValue,
                Silvers = silvers,
                SendTimeUtc = DateTime.UtcNow,
                ExpireTimeUtc = DateTime.UtcNow.AddDays(30),
                BodyLength = body.Length
            };
            mail.SetSender(from);
            if (item != null)
            {
                item.Location.SetInMailbox();
                mail.ItemId = item.Id;
                mail.SetAttachedItem(item);
            }
            mail.SetBody(body);
            to.ServerMailbox.Add(mail);
        }

        #endregion
    }
}
