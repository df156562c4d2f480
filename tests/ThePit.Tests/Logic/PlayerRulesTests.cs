using System.Linq;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using Xunit;

namespace ThePit.Tests.Logic
{
    /// <summary>The error texts of PitPlayer.Can*, the fighter levels and the inventory caps.</summary>
    public class PlayerRulesTests
    {
        private static int _nextId = 1;

        private static int NextId()
        {
            PitConstants.ServerId = 1; // read by the chat link and armory url an id sets; the Sync command sets it in the game
            return _nextId++;
        }

        private static PitPlayer NewPlayer(string name, int money = 1000)
        {
            var player = new PitPlayer(false) { Id = NextId(), Name = name };
            player.Money.Value = money;
            return player;
        }

        private static PitFighter NewFighter(PitPlayer owner, string name = "Bob", FighterType type = FighterType.Warrior, int level = 1,
            RaceType race = RaceType.Human, RarityType rarity = RarityType.R1)
        {
            var fighter = new PitFighter(false) { Id = NextId(), Name = name, Type = type, Rarity = rarity, Xp = LevelHelper.GetXp(level) };
            fighter.Visuals.Race = race;
            fighter.Player = owner;
            return fighter;
        }

        private static T Own<T>(T item, PitPlayer owner) where T : PitItem
        {
            item.Id = NextId();
            item.Level = item.Level == 0 ? (byte)1 : item.Level;
            item.Rarity = RarityType.R1;
            item.Location.Set(owner);
            return item;
        }

        [Theory]
        [InlineData("mailbox", "Remove the item from your mailbox first!")]
        [InlineData("notOwned", "Item not found in your inventory!")]
        [InlineData("otherFighter", "You do not control that fighter!")]
        [InlineData("wrongSlot", "That cannot be used in your MAIN HAND!")]
        [InlineData("tooHigh", "Fighter must be at least Level 5!")]
        [InlineData("fighterForHire", "That fighter is marked 'For Hire'!\nCancel the sale first!")]
        [InlineData("itemForSale", "That item is marked 'For Sale'!\nCancel the sale first!")]
        [InlineData("wrongClass", "Mage class cannot use Plate Armor!")]
        [InlineData("ok", null)]
        public void EquipNamesTheRuleItBreaks(string situation, string expected)
        {
            var me = NewPlayer("Me");
            var fighter = NewFighter(me);
            var armor = Own(new ArmorItem { Type = ArmorType.Mail }, me);
            var slot = EquipmentSlot.Armor;
            switch (situation)
            {
                case "mailbox": armor.Location.SetInMailbox(); break;
                case "notOwned": armor.Location.Remove(); break;
                case "otherFighter": fighter.Player = NewPlayer("Other"); break;
                case "wrongSlot": slot = EquipmentSlot.MainHandWeapon; break;
                case "tooHigh": armor.Level = 5; break;
                case "fighterForHire": fighter.SalePrice = 500; break;
                case "itemForSale": armor.SalePrice = 500; break;
                case "wrongClass": fighter.Type = FighterType.Mage; armor.Type = ArmorType.Plate; break;
            }
            Assert.Equal(expected == null, me.CanEquipItemSwap(fighter, armor, slot, out string error));
            Assert.Equal(expected, error);
        }

        [Theory]
        [InlineData("hero", 500, "Heroes cannot be sold!")]
        [InlineData("samePrice", 0, "Price is already set to that!")]
        [InlineData("otherOwner", 500, "You do not control that fighter!")]
        [InlineData("cheap", 199, "Minimum price must be 200 Silvers!")]
        [InlineData("lastThree", 500, "You cannot own less than 3 fighters!\nHire another before selling this one.\n(or cancel other fighters for sale)")]
        [InlineData("lowHuman", 500, "Low-level Common Human fighters cannot be sold!")]
        [InlineData("ok", 500, null)]
        [InlineData("cancelSale", 0, null)]
        public void SellingAFighterNamesTheRuleItBreaks(string situation, int price, string expected)
        {
            var me = NewPlayer("Me");
            var owner = situation == "otherOwner" ? NewPlayer("Other") : me;
            var fighter = NewFighter(owner, race: situation == "lowHuman" ? RaceType.Human : RaceType.Orc, rarity: RarityType.R2,
                type: situation == "hero" ? FighterType.Hero : FighterType.Warrior);
            for (int i = situation == "lastThree" ? 1 : 0; i < 3; i++)
                NewFighter(owner, "Spare " + i);
            if (situation == "cancelSale")
                fighter.SalePrice = 500;

            Assert.Equal(expected == null, me.CanSetSalePrice(fighter, price, out string error));
            Assert.Equal(expected, error);
        }

        [Theory]
        [InlineData("sell", "mailbox", "Remove the item from your mailbox first!")]
        [InlineData("sell", "notOwned", "You do not own that item!")]
        [InlineData("sell", "cheap", "Minimum price must be 200 Silvers!")]
        [InlineData("sell", "bound", "Bound items cannot be traded or sold!")]
        [InlineData("sell", "basic", "Basic items cannot be traded or sold!")]
        [InlineData("sell", "ok", null)]
        [InlineData("scrap", "mailbox", "Remove the item from your mailbox first!")]
        [InlineData("scrap", "notOwned", "You do not own that item!")]
        [InlineData("scrap", "aiItem", "AI items cannot modify!")]
        [InlineData("scrap", "equipped", null)]
        [InlineData("scrap", "ok", null)]
        public void SellingAndScrappingAnItemNameTheRuleTheyBreak(string action, string situation, string expected)
        {
            var me = NewPlayer("Me");
            var item = Own(new WeaponItem { Type = WeaponType.Dagger }, me);
            switch (situation)
            {
                case "mailbox": item.Location.SetInMailbox(); break;
                case "notOwned": item.Location.Set(NewPlayer("Other")); break;
                case "bound": item.NoDrop = true; break;
                case "basic": item.BasicItem = true; break;
                case "equipped": item.Location.Set(NewFighter(me)); break;
                case "aiItem":
                    me.SuperUser = true;
                    var npc = NewPlayer("Npc");
                    npc.Faction = DireFaction.Pirates;
                    item.Location.Set(npc);
                    break;
            }
            string error;
            bool allowed = action == "sell"
                ? me.CanSetSalePrice(item, situation == "cheap" ? 199 : 500, out error)
                : me.CanScrapItem(item, out error);
            Assert.Equal(expected, error);
            Assert.Equal(expected == null, allowed);
        }

        [Theory]
        [InlineData("orc", "Cannot dismiss non-human fighters!")]
        [InlineData("veteran", "Cannot dismiss fighters Level 8 and above!")]
        [InlineData("ascended", "Cannot dismiss ascended fighters!")]
        [InlineData("hero", "Heroes cannot be dismissed!")]
        [InlineData("lastThree", "You cannot own less than 3 fighters!\nHire another before dismissing this one.\n(or cancel other fighters for sale)")]
        [InlineData("otherOwner", "You do not control that fighter!")]
        [InlineData("uncommonLevel8", null)]
        [InlineData("ok", null)]
        public void DismissNamesTheRuleItBreaks(string situation, string expected)
        {
            var me = NewPlayer("Me");
            var owner = situation == "otherOwner" ? NewPlayer("Other") : me;
            var fighter = NewFighter(owner,
                race: situation == "orc" ? RaceType.Orc : RaceType.Human,
                level: situation == "veteran" || situation == "uncommonLevel8" ? 8 : 3,
                rarity: situation == "veteran" ? RarityType.R3 : RarityType.R2,
                type: situation == "hero" ? FighterType.Hero : FighterType.Warrior);
            if (situation == "ascended")
                fighter.AscendCount = 1;
            for (int i = situation == "lastThree" ? 1 : 0; i < 3; i++)
                NewFighter(owner, "Spare " + i);

            Assert.Equal(expected == null, me.CanDismissFighter(fighter, out string error));
            Assert.Equal(expected, error);
        }

        [Theory]
        [InlineData("self", 0, 1000, "You cannot send mail to yourself!")]
        [InlineData("ai", 0, 1000, "You cannot send mail to the AI!")]
        [InlineData("friend", -1, 1000, "Invalid Silvers amount")]
        [InlineData("ignoring", 0, 1000, "Friend is ignoring you!")]
        [InlineData("friend", 991, 1000, "You do not have enough Silvers!")]
        [InlineData("friendWithItem", 10, 59, "You do not have enough Silvers!")]
        [InlineData("friendWithItem", 10, 60, null)]
        [InlineData("friendWithBoundItem", 0, 1000, "Bound items cannot be traded or sold!")]
        [InlineData("staff", 59, 59, null)]
        [InlineData("friend", 940, 950, null)]
        public void SendingMailChargesTheFeeAndNamesTheRuleItBreaks(string receiverKind, int silvers, int money, string expected)
        {
            var me = NewPlayer("Me", money);
            var receiver = receiverKind == "self" ? me : NewPlayer("Friend");
            if (receiverKind == "ai")
                receiver.Faction = DireFaction.Pirates;
            if (receiverKind == "ignoring")
                receiver.Social.SetIsIgnored(me, true);
            if (receiverKind == "staff")
                receiver.DungeonMaster = true;
            WeaponItem item = receiverKind.Contains("Item") ? Own(new WeaponItem { Type = WeaponType.Dagger }, me) : null;
            if (receiverKind == "friendWithBoundItem")
                item.NoDrop = true;

            Assert.Equal(expected == null, me.CanSendMail(receiver, silvers, item, out string error));
            Assert.Equal(expected, error);
        }

        [Theory]
        [InlineData("noGuild", GuildRankType.Officer, GuildRankType.Member, "They are not in a guild!")]
        [InlineData("self", GuildRankType.Leader, GuildRankType.Leader, "You cannot modify your own guild status!")]
        [InlineData("sameGuild", GuildRankType.Member, GuildRankType.Recruit, "You are not a guild officer!")]
        [InlineData("otherGuild", GuildRankType.Officer, GuildRankType.Member, "You are not in the same guild!")]
        [InlineData("sameGuild", GuildRankType.Officer, GuildRankType.Officer, "You are not high enough rank to modify that member!")]
        [InlineData("sameGuild", GuildRankType.Officer, GuildRankType.Member, null)]
        public void GuildActionsNeedAnOfficerAboveTheTarget(string targetKind, GuildRankType myRank, GuildRankType targetRank, string expected)
        {
            var guild = new PitGuild { Id = NextId(), Name = "Band" };
            var me = NewPlayer("Me");
            me.Guild = guild;
            me.GuildRank = myRank;
            var target = targetKind == "self" ? me : NewPlayer("Target");
            if (targetKind == "sameGuild")
                target.Guild = guild;
            if (targetKind == "otherGuild")
                target.Guild = new PitGuild { Id = NextId(), Name = "Rivals" };
            target.GuildRank = targetRank;

            Assert.Equal(expected == null, me.CanGuildAction(target, out string error));
            Assert.Equal(expected, error);
        }

        [Theory]
        [InlineData(GuildRankType.Officer, false, false, false, null, "They are already in a guild!")]
        [InlineData(GuildRankType.Member, false, false, false, null, "You are not a guild officer!")]
        [InlineData(GuildRankType.Officer, true, false, false, null, "Your guild is full! (15 Players Max)\nBuild a Guild Hall Barracks or kick someone first!")]
        [InlineData(GuildRankType.Officer, false, true, false, null, "Target is ignoring guild invites!\n(Toggled in Settings->Gameplay)")]
        [InlineData(GuildRankType.Officer, false, false, true, null, "Target is ignoring you!")]
        [InlineData(GuildRankType.Officer, false, false, false, "free", null)]
        [InlineData(GuildRankType.Officer, false, false, false, "motd", "You are not a guild leader!")]
        [InlineData(GuildRankType.Commander, false, false, false, "motd", null)]
        public void GuildInviteAndMotdNeedTheirRanks(GuildRankType myRank, bool full, bool ignoresInvites, bool ignoresMe, string check, string expected)
        {
            var guild = new PitGuild { Id = NextId(), Name = "Band" };
            guild.Stats.MemberCount = full ? 15 : 2;
            var me = NewPlayer("Me");
            me.Guild = guild;
            me.GuildRank = myRank;
            var target = NewPlayer("Target");
            if (check == null)
                target.Guild = full || ignoresInvites || ignoresMe || myRank == GuildRankType.Member ? null : new PitGuild();
            target.IgnoreGuildInvites = ignoresInvites;
            if (ignoresMe)
                target.Social.SetIsIgnored(me, true);

            string error;
            bool allowed = check == "motd" ? me.CanSetGuildMotd(out error) : me.CanGuildInvite(target, out error);
            Assert.Equal(expected, error);
            Assert.Equal(expected == null, allowed);
        }

        [Theory]
        [InlineData(0, 500, 1, 1.0)]
        [InlineData(1999, 1999, 2, 2.999)]
        [InlineData(900000, 900000, 20, 20.0)]
        public void FighterXpGivesItsLevelCappedAt20(int xp, int storedXp, int level, double levelAsDouble)
        {
            var me = NewPlayer("Me");
            var hero = NewFighter(me, type: FighterType.Hero);
            hero.Xp = xp;
            Assert.Equal(storedXp, hero.Xp);
            Assert.Equal(level, hero.Level);
            Assert.Equal(levelAsDouble, hero.LevelAsDouble, 3);
            Assert.Equal(level, me.Level);
        }

        [Fact]
        public void CapsGrowByFourUpToTheirMaximumAtRisingCost()
        {
            var caps = NewPlayer("Me").Caps;
            Assert.Equal((15, 6, 1000, 1000), (caps.Items, caps.Fighters, caps.IncreaseItemsCost, caps.IncreaseFightersCost));

            caps.IncreaseItems();
            caps.IncreaseFighters();
            Assert.Equal((19, 10, 2000, 2000), (caps.Items, caps.Fighters, caps.IncreaseItemsCost, caps.IncreaseFightersCost));

            while (caps.CanIncreaseItems)
                caps.IncreaseItems();
            while (caps.CanIncreaseFighters)
                caps.IncreaseFighters();
            Assert.Equal((PlayerCaps.ITEM_CAP_MAX, PlayerCaps.FIGHTER_CAP_MAX), (caps.Items, caps.Fighters));
            Assert.Equal((27, 29), (caps.IncreaseCountItems, caps.IncreaseCountFighters));

            caps.Items = 1;
            caps.Fighters = 1000;
            Assert.Equal((15, 122), (caps.Items, caps.Fighters));
        }
    }
}
