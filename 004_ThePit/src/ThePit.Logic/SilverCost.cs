/*
 * Sets silver prices as flat constants, many expressed as multiples of SILVER_PER_DOLLAR, and as
 * functions that derive costs from rarity, level, map type or item kind. GetItemValue dispatches
 * on ItemType to a private overload per item kind. Each overload calls GetValue with its own
 * multiplier, and weapons, armor and trinkets add a quarter more when special or enchanted. Any
 * enum value a switch does not list throws EnumValueException.
 */
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using NUtility.Shared;

namespace ThePit.Logic
{
    public static class SilverCost
    {
        /// <summary>
        /// Unit used to scale most prices; for example, CREATE_GUILD is 50 × 1000 = 50,000 silver.
        /// </summary>
        public const int SILVER_PER_DOLLAR = 1000;
        public const int UNLOCK_PVP = 3 * SILVER_PER_DOLLAR;
        public const int GUILD_SILVER_PER_NPC_KILL = 5;
        public const int SEND_MAIL_FEE_NO_ITEM = 10;
        public const int SEND_MAIL_FEE_WITH_ITEM = 50;
        public const int SEND_MAIL_FEE_GUILD = 50;
        public const int SELL_ITEM_MIN_PRICE = 200;
        public const int CREATE_GUILD = 50 * SILVER_PER_DOLLAR;
        public const int RENAME_FIGHTER = 100;
        public const int MODIFY_FIGHTER = 100;
        public const int SHOW_VANITY = 5 * SILVER_PER_DOLLAR;
        public const int SET_PORTRAIT = 100;
        public const int HIRE_NORMAL_FIGHTER = 1 * SILVER_PER_DOLLAR;
        public const int HIRE_HARDCORE_FIGHTER = 5 * SILVER_PER_DOLLAR;
        public const int REROLL_FIGHTER_STATS = 300;
        public const int DEPLOY_GUILD_HALL = 25 * SILVER_PER_DOLLAR;
        public const int GET_BASIC_ITEM = 100;
        
        public const int GUILDHALL_BUILD_Barracks = 100 * SILVER_PER_DOLLAR;
        public const int GUILDHALL_BUILD_Vault = 250 * SILVER_PER_DOLLAR;
        /// <summary>
        /// 50,000 × 1000 = 50,000,000, which still fits in an int, whose maximum is about 2.1
        /// billion.
        /// </summary>
        public const int GUILDHALL_BUILD_Casino = 50000 * SILVER_PER_DOLLAR;
        public const int GUILDHALL_BUILD_Reliquary = 10000 * SILVER_PER_DOLLAR;
        public const int GUILDHALL_BUILD_Other = 1000 * SILVER_PER_DOLLAR;

        public const int GUILDHALL_MOD_PATH = 5 * SILVER_PER_DOLLAR;
        public const int GUILDHALL_MOD_SWAP_ROOM = 5 * SILVER_PER_DOLLAR;

        /// <summary>
        /// Fixed enhancement cost for each rarity from R1 to R6; any other value, NULL included,
        /// throws.
        /// </summary>
        public static int GetRelicEnhanceCost(RarityType relicRarity)
        {
            switch (relicRarity)
            {
                default:
                    throw new EnumValueException();
                case RarityType.R1:
                    return 5;
                case RarityType.R2:
                    return 10;
                case RarityType.R3:
                    return 25;
                case RarityType.R4:
                    return 50;
                case RarityType.R5:
                    return 100;
                case RarityType.R6:
                    return 200;
            }
        }

        public static int GetGuildHallBuildCost(MapType type)
        {
            switch (type)
            {
                // The entrance is grouped with default, so it throws like an unknown map type. The
                // corridor costs nothing, and the seven listed room types share
                // GUILDHALL_BUILD_Other, which is 1,000,000.
                case MapType.GuildHallEntrance:
                default:
                    throw new EnumValueException();
                case MapType.GuildHallBarracks:
                    return GUILDHALL_BUILD_Barracks;
                case MapType.GuildHallCorridor:
                    return 0;
                case MapType.GuildHallReliquary:
                    return GUILDHALL_BUILD_Reliquary;
                case MapType.GuildHallCasino:
                    return GUILDHALL_BUILD_Casino;
                case MapType.GuildHallVault:
                    return GUILDHALL_BUILD_Vault;
                case MapType.GuildHallForge:
                case MapType.GuildHallLibrary:
                case MapType.GuildHallGallery:
                case MapType.GuildHallArena:
                case MapType.GuildHallPrison:
                case MapType.GuildHallShrine:
                case MapType.GuildHallGauntlet:
                    return GUILDHALL_BUILD_Other;
            }
        }

        public static int GetFighterValue(PitFighter fighter)
        {
            // Level × the rarity's integer value × 1000. For a level 10 fighter whose rarity casts
            // to 3, a human costs 30,000 and any other race costs five times that, 150,000.
            if (fighter.Race == RaceType.Human)
                return fighter.Level * (int)fighter.Rarity * SILVER_PER_DOLLAR; 
                
            return fighter.Level * (int)fighter.Rarity * SILVER_PER_DOLLAR * 5;
        }

        public static int GetUnbindCost(PitItem item)
        {
            int lvlValue;
            // Level bands: below 5 → 1, 5–8 → 2, 9–12 → 3, 13–16 → 4, 17–19 → 5, and 20 or more →
            // 6.
            if (item.Level < 5)
                lvlValue = 1;
            else if (item.Level < 9)
                lvlValue = 2;
            else if (item.Level < 13)
                lvlValue = 3;
            else if (item.Level < 17)
                lvlValue = 4;
            else if (item.Level < 20)
                lvlValue = 5;
            else
                lvlValue = 6;

            // The band is multiplied by a rate set by rarity; for example, a level 10 R3 item
            // costs 3 × 250 = 750.
            switch (item.Rarity)
            {
                default:
                    throw new EnumValueException();
                case RarityType.R1:
                    return lvlValue * 50;
                case RarityType.R2:
                    return lvlValue * 100;
                case RarityType.R3:
                    return lvlValue * 250;
                case RarityType.R4:
                    return lvlValue * 500;
                case RarityType.R5:
                    return lvlValue * 1000;
                case RarityType.R6:
                    return lvlValue * 2000;
            }
        }

        public static int GetItemValue(PitItem item)
        {
            // The cast depends on ItemType matching the runtime class; WeaponItem reports Weapon,
            // so it reaches the weapon overload.
            switch (item.ItemType)
            {
                default:
                    throw new EnumValueException();
                case PitItemType.Armor:
                    return GetItemValue((ArmorItem)item);
                case PitItemType.Weapon:
                    return GetItemValue((WeaponItem)item);
                case PitItemType.Trinket:
                    return GetItemValue((TrinketItem)item);
                case PitItemType.Consumable:
                    return GetItemValue((ConsumableItem)item);
            }
        }

        private static int GetItemValue(WeaponItem item)
        {
            var i = GetWeaponValue(item.Type, item.Rarity, item.Level);
            // Adds a quarter using integer division: 1000 becomes 1250, and a value of 3 stays 3.
            if (item.Type.IsSpecialConfiguration(item.Enchant))
                i += i/4;
            return i;
        }

        private static int GetItemValue(ArmorItem item)
        {
            var i = GetArmorValue(item.Rarity, item.Level);
            // For armor, any enchant other than NULL earns the quarter bonus, not just a special
            // configuration.
            if (item.Enchant != EnchantType.NULL)
                i += i / 4;
                return i;
        }

        private static int GetItemValue(TrinketItem item)
        {
            var i = GetTrinketValue(item.Type, item.Rarity, item.Level);
            if (item.Enchant != EnchantType.NULL)
                i += i / 4;
            return i;
        }

        private static int GetItemValue(ConsumableItem item)
        {
            switch (item.Type)
            {
                default:
                    throw new EnumValueException();
                case ConsumableType.XpPotion:
                    return GetXpPotionValue(item.Rarity, item.Level);
                case ConsumableType.TreasureChest:
                    return GetTreasureChestValue(item.Rarity, item.Level);
                case ConsumableType.TreasureMap:
                    return GetTreasureMapValue(item.Rarity, item.Level);
                case ConsumableType.RepairKit:
                    return GetRepairKitValue(item.Rarity, item.Level);
                case ConsumableType.GateKey:
                    return GetGateKeyValue(item.Rarity, item.Level);
            }
        }

        private static int GetWeaponValue(WeaponType weapon, RarityType rarity, double level)
        {
            // Weapons usable by any class use the lower multiplier, 1.35; class-specific weapons
            // use 1.50.
            return GetValue(weapon.IsNotClassSpecific() ? 1.35 : 1.50, rarity, level);
        }

        private static int GetArmorValue(RarityType rarity, double level)
        {
            return GetValue(1.40, rarity, level);
        }

        private static int GetTrinketValue(TrinketType type, RarityType rarity, double level)
        {
            // Pets use 1.7 and all other trinkets use 1.60.
            return GetValue(type.IsPet() ? 1.7 : 1.60, rarity, level);
        }

        private static int GetTreasureChestValue(RarityType rarity, double level)
        {
            return GetValue(1.65, rarity, level);
        }

        private static int GetTreasureMapValue(RarityType rarity, double level)
        {
            return GetValue(0.68, rarity, level);
        }

        private static int GetRepairKitValue(RarityType rarity, double level)
        {
            return GetValue(0.77, rarity, level);
        }

        private static int GetXpPotionValue(RarityType rarity, double level)
        {
            return GetValue(0.74, rarity, level);
        }

        private static int GetGateKeyValue(RarityType rarity, double level)
        {
            return GetValue(0.54, rarity, level);
        }

        /// <summary>
        /// Computes mod × r² × level × 100 and truncates toward zero. For example, mod 1.5, a
        /// rarity that casts to 3 and level 10 give 1.5 × 9 × 10 × 100 = 13,500. Because the rarity
        /// is squared, value grows much faster with rarity than with level.
        /// </summary>
        private static int GetValue(double mod, RarityType rarity, double level)
        {
            var r = (int)rarity;
            return (int)(mod * r * r * level * 1000 / 10);
        }
    }
}
