using System;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using Xunit;

namespace ThePit.Tests.Logic
{
    /// <summary>SilverCost and the guild hall edit costs built on it.</summary>
    public class EconomyTests
    {
        [Theory]
        [InlineData(RarityType.R1, 5)]
        [InlineData(RarityType.R2, 10)]
        [InlineData(RarityType.R3, 25)]
        [InlineData(RarityType.R4, 50)]
        [InlineData(RarityType.R5, 100)]
        [InlineData(RarityType.R6, 200)]
        public void RelicEnhanceCostRisesWithRarity(RarityType rarity, int cost)
        {
            Assert.Equal(cost, SilverCost.GetRelicEnhanceCost(rarity));
        }

        [Theory]
        [InlineData(MapType.GuildHallBarracks, 100000)]
        [InlineData(MapType.GuildHallCorridor, 0)]
        [InlineData(MapType.GuildHallVault, 250000)]
        [InlineData(MapType.GuildHallForge, 1000000)]
        [InlineData(MapType.GuildHallReliquary, 10000000)]
        [InlineData(MapType.GuildHallCasino, 50000000)]
        public void GuildHallRoomsHaveTheirBuildCost(MapType room, int cost)
        {
            Assert.Equal(cost, SilverCost.GetGuildHallBuildCost(room));
        }

        [Fact]
        public void UnpricedThingsThrow()
        {
            Assert.Throws<EnumValueException>(() => SilverCost.GetGuildHallBuildCost(MapType.GuildHallEntrance));
            Assert.Throws<EnumValueException>(() => SilverCost.GetRelicEnhanceCost(RarityType.NULL));
            Assert.Throws<EnumValueException>(() => SilverCost.GetUnbindCost(new WeaponItem { Level = 1 }));
        }

        [Theory]
        [InlineData(RaceType.Human, 3, RarityType.R2, 6000)]
        [InlineData(RaceType.Orc, 3, RarityType.R2, 30000)]
        public void FighterValueIsLevelTimesRarityFiveFoldForNonHumans(RaceType race, int level, RarityType rarity, int value)
        {
            var fighter = new PitFighter(false) { Rarity = rarity, Xp = LevelHelper.GetXp(level) };
            fighter.Visuals.Race = race;
            Assert.Equal(value, SilverCost.GetFighterValue(fighter));
            Assert.Equal(value, fighter.Value);
        }

        [Theory]
        [InlineData(4, RarityType.R1, 50)]
        [InlineData(5, RarityType.R2, 200)]
        [InlineData(12, RarityType.R3, 750)]
        [InlineData(16, RarityType.R4, 2000)]
        [InlineData(19, RarityType.R5, 5000)]
        [InlineData(20, RarityType.R6, 12000)]
        public void UnbindCostGrowsWithLevelBandAndRarity(int level, RarityType rarity, int cost)
        {
            var item = new ArmorItem { Level = (byte)level, Rarity = rarity };
            Assert.Equal(cost, item.UnbindCost);
        }

        [Theory]
        [InlineData(WeaponType.Club, EnchantType.NULL, 5400)]
        [InlineData(WeaponType.Dagger, EnchantType.NULL, 6000)]
        [InlineData(null, EnchantType.NULL, 5600)]
        [InlineData(null, EnchantType.Fire, 7000)]
        public void ItemValueFollowsTypeRarityAndLevel(WeaponType? weapon, EnchantType enchant, int value)
        {
            EquipmentItem item = weapon.HasValue ? new WeaponItem { Type = weapon.Value } : new ArmorItem { Type = ArmorType.Mail };
            item.Rarity = RarityType.R2;
            item.Level = 10;
            item.Enchant = enchant;
            Assert.Equal(value, SilverCost.GetItemValue(item));
        }

        [Theory]
        [InlineData(GuildHallEdit.TogglePath, MapType.NULL, true, 5000)]
        [InlineData(GuildHallEdit.SwapRoom, MapType.NULL, true, 5000)]
        [InlineData(GuildHallEdit.BuildRoom, MapType.GuildHallVault, true, 250000)]
        [InlineData(GuildHallEdit.DestroyRoom, MapType.NULL, true, -80000)]
        [InlineData(GuildHallEdit.DestroyRoom, MapType.NULL, false, int.MaxValue)]
        public void GuildHallEditsCostOrRefundSilvers(GuildHallEdit edit, MapType selectedMap, bool connected, int cost)
        {
            var hall = new PitDungeon(false) { Guild = new PitGuild() };
            DungeonNode node = hall.GetCenterNode();
            DungeonNode barracks = node.GetGridNeighbor(Direction.E);
            node.Map = MapType.GuildHallCorridor;
            barracks.Map = MapType.GuildHallBarracks;
            node.Weather = barracks.Weather = MapWeather.Normal;
            if (connected)
                node.Connect(Direction.E);

            Assert.Equal(cost, edit.GetCost(node, Direction.E, selectedMap));
        }
    }
}
