/*
 * Maps the game's item enums (equipment slots, consumables, item categories, trinkets, armor,
 * weapons, enchants and rarities) to display names, icon file patterns, categories and combat
 * numbers, all through static extension methods. No method here keeps state; the only fields are
 * four armor speed constants. The classification methods build on one another. GetWeaponCategory
 * and GetItemCategory for weapons combine CanHeal, UsesMagicStat, IsRanged, IsOffhand, IsTwoHanded
 * and IsShield. GetMaxDamage combines GetMaxDPS, IsOffhand, CanHeal and GetAttackSpeed. An enum
 * value a method does not list either throws NUtility.Shared.EnumValueException or yields the
 * literal text "NULL", depending on the method.
 */
using System;

namespace ThePit.Logic.Items
{
    /// <summary>
    /// Extension methods grouped by the enum they extend. A new enum value has to be added to every
    /// switch that lists that enum, or the methods with a throwing default will raise
    /// EnumValueException for it.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Move speed per armor type, read only by GetMoveSpeed. The values rise by one per step,
        /// from Cloth at 2 to Plate at 5.
        /// </summary>
        const int SPEED_CLOTH = 2;
        const int SPEED_LEATHER = 3;
        const int SPEED_MAIL = 4;
        const int SPEED_PLATE = 5;

        /// <summary>
        /// Display name for a slot. Any value outside the four listed slots throws instead of
        /// returning a placeholder.
        /// </summary>
        public static string GetName(this EquipmentSlot value)
        {
            switch (value)
            {
                case EquipmentSlot.MainHandWeapon:  { return "Main Hand Weapon"; }
                case EquipmentSlot.OffhandWeapon:   { return "Offhand Weapon"; }
                case EquipmentSlot.Armor:           { return "Armor"; }
                case EquipmentSlot.Trinket:         { return "Trinket"; }
                default: throw new NUtility.Shared.EnumValueException();
            }
        }
        /// <summary>
        /// Message for an item that does not fit the given slot, worded per slot. Values outside
        /// the four slots throw, as in GetName.
        /// </summary>
        public static string GetEquipFailedMessage(this EquipmentSlot value)
        {
            switch (value)
            {
                case EquipmentSlot.MainHandWeapon:  { return "That cannot be used in your MAIN HAND!"; }
                case EquipmentSlot.OffhandWeapon:   { return "That cannot be used in your OFFHAND!"; }
                case EquipmentSlot.Armor:           { return "That cannot be used as armor!"; }
                case EquipmentSlot.Trinket:         { return "That cannot be used as a trinket!"; }
                default: throw new NUtility.Shared.EnumValueException();
            }
        }

        /// <summary>
        /// Maps a slot to the item type it accepts.
        /// </summary>
        public static PitItemType GetItemType(this EquipmentSlot value)
        {
            switch (value)
            {
                // Both hand slots fall through to PitItemType.Weapon, so this mapping alone cannot
                // tell main hand from offhand. A caller that needs that difference must keep the
                // slot value itself.
                case EquipmentSlot.MainHandWeapon:
                case EquipmentSlot.OffhandWeapon:   { return PitItemType.Weapon; }
                case EquipmentSlot.Armor:           { return PitItemType.Armor; }
                case EquipmentSlot.Trinket:         { return PitItemType.Trinket; }
                default: throw new NUtility.Shared.EnumValueException();
            }
        }



        //Consumable Items
        public static string GetName(this ConsumableType type, RarityType rarity)
        {
            // Builds a consumable's display name. Only XpPotion and RepairKit read the rarity.
            // Chests, maps and keys get a fixed name whatever their rarity.
            switch (type)
            {
                case ConsumableType.TreasureChest: { return "Treasure Chest"; }
                case ConsumableType.TreasureMap: { return "Treasure Map"; }
                case ConsumableType.GateKey: { return "Gate Key"; }
                case ConsumableType.XpPotion:
                {
                    // The XP amount comes from ConsumableItem.GetXpPotionXpAmount and is formatted
                    // with "#,0", which drops decimals and adds the current culture's group
                    // separator. For example, an amount of 12500 under an English culture gives
                    // "12,500 XP Potion".
                    return ConsumableItem.GetXpPotionXpAmount(rarity).ToString("#,0") + " XP Potion";
                }
                case ConsumableType.RepairKit:
                {
                    // Each of the six rarities has its own kit name. A rarity outside R1 to R6
                    // throws here, although an unknown consumable type only yields "NULL" below.
                    switch (rarity)
                    {
                        case RarityType.R1: { return "Small Patch Kit"; }
                        case RarityType.R2: { return "Minor Patch Kit"; }
                        case RarityType.R3: { return "Medium Patch Kit"; }
                        case RarityType.R4: { return "Large Patch Kit"; }
                        case RarityType.R5: { return "Major Patch Kit"; }
                        case RarityType.R6: { return "Condition Repair Kit"; }
                        default: throw new NUtility.Shared.EnumValueException();
                    }
                }
                // An unknown consumable type returns the text "NULL" rather than throwing, unlike
                // GetItemCategory for the same enum.
                default: return "NULL";
            }
        }
        /// <summary>
        /// One-to-one mapping onto ItemCategory. GetIconFileName goes through this method, so a
        /// consumable missing here also throws there.
        /// </summary>
        public static ItemCategory GetItemCategory(this ConsumableType type)
        {
            switch (type)
            {
                case ConsumableType.XpPotion:       { return ItemCategory.XpPotion; }
                case ConsumableType.TreasureChest:  { return ItemCategory.TreasureChest; }
                case ConsumableType.TreasureMap:    { return ItemCategory.TreasureMap; }
                case ConsumableType.GateKey:        { return ItemCategory.GateKey; }
                case ConsumableType.RepairKit:      { return ItemCategory.RepairKit; }
                default: throw new NUtility.Shared.EnumValueException();
            }
        }
        /// <summary>
        /// Returns false for every consumable type, RepairKit included.
        /// </summary>
        public static bool RequireTargetHigherLevel(this ConsumableType type)
        {
            return false;
        }
        /// <summary>
        /// True only for RepairKit. Every other consumable type, including values outside the
        /// switch, falls through to false.
        /// </summary>
        public static bool RequireTargetLowerLevel(this ConsumableType type)
        {
            switch (type)
            {
                case ConsumableType.RepairKit: { return true; }
            }
            return false;
        }
        /// <summary>
        /// Picks the icon by the consumable's ItemCategory rather than by the consumable type
        /// itself. The returned pattern keeps a {0} format placeholder that this method does not
        /// fill.
        /// </summary>
        public static string GetIconFileName(this ConsumableType type)
        {
            switch (GetItemCategory(type))
            {
                case ItemCategory.XpPotion:         { return "icon_potion{0}.png"; }
                case ItemCategory.FighterPet: break;
                case ItemCategory.TreasureChest:    { return "icon_treasure_chest{0}.png"; }
                case ItemCategory.TreasureMap:      { return "icon_treasure_map{0}.png"; }
                case ItemCategory.GateKey:          { return "icon_key{0}.png"; }
                case ItemCategory.RepairKit:        { return "icon_anvil{0}.png"; }
            }
            // Reached by any category without an icon case. A consumable type that GetItemCategory
            // does not map has already thrown inside that call.
            throw new NUtility.Shared.EnumValueException();
        }



        //Weapon Items
        public static string GetName(this WeaponCategory category)
        {
            // OH_ categories are named as 1-hand and TH_ categories as 2-hand, while Shield has no
            // hand prefix. Unlisted values return the text "NULL" rather than throwing.
            switch (category)
            {
                case WeaponCategory.Shield:                 { return "Shield"; }
                case WeaponCategory.OH_MeleeWeapon:         { return "1-Hand Melee Weapon"; }
                case WeaponCategory.OH_RangedWeapon:        { return "1-Hand Ranged Weapon"; }
                case WeaponCategory.OH_RangedMagic:         { return "1-Hand Ranged Magic Weapon"; }
                case WeaponCategory.OH_MagicWeapon:         { return "1-Hand Magic Weapon"; }
                case WeaponCategory.OH_MagicOffhand:        { return "1-Hand Magic Offhand Weapon"; }
                case WeaponCategory.OH_Healing:             { return "1-Hand Healing Weapon"; }
                case WeaponCategory.OH_RangedHealing:       { return "1-Hand Ranged Healing Weapon"; }
                case WeaponCategory.OH_Offhand:             { return "1-Hand Offhand Weapon"; }
                case WeaponCategory.OH_DefenseOffhand:      { return "1-Hand Defensive Offhand Weapon"; }
                case WeaponCategory.OH_HealingOffhand:      { return "1-Hand Healing Offhand Weapon"; }
                case WeaponCategory.TH_MeleeWeapon:         { return "2-Hand Melee Weapon"; }
                case WeaponCategory.TH_RangedWeapon:        { return "2-Hand Ranged Weapon"; }
                case WeaponCategory.TH_RangedMagic:         { return "2-Hand Ranged Magic Weapon"; }
                case WeaponCategory.TH_MagicWeapon:         { return "2-Hand Magic Weapon"; }
                case WeaponCategory.TH_Healing:             { return "2-Hand Healing Weapon"; }
                case WeaponCategory.TH_RangedHealing:       { return "2-Hand Ranged Healing Weapon"; }
                default: return "NULL";
            }
        }
        /// <summary>
        /// Text names for item categories. The four armor names match GetName(ArmorType). Unlisted
        /// categories return "NULL" instead of throwing.
        /// </summary>
        public static string GetName(this ItemCategory category)
        {
            switch (category)
            {
                case ItemCategory.XpPotion:         { return "XP Potion"; }
                case ItemCategory.FighterPet:       { return "Fighter Pet"; }
                case ItemCategory.TreasureChest:    { return "Treasure Chest"; }
                case ItemCategory.TreasureMap:      { return "Treasure Map"; }
                case ItemCategory.GateKey:          { return "Gate Key"; }
                case ItemCategory.RepairKit:        { return "Repair Kit"; }
                case ItemCategory.Trinket:          { return "Trinket"; }
                case ItemCategory.ClothArmor:       { return "Cloth Armor"; }
                case ItemCategory.LeatherArmor:     { return "Leather Armor"; }
                case ItemCategory.MailArmor:        { return "Mail Armor"; }
                case ItemCategory.PlateArmor:       { return "Plate Armor"; }
                case ItemCategory.Shield:           { return "Shield"; }
                case ItemCategory.MeleeWeapon:      { return "Melee Weapon"; }
                case ItemCategory.RangedWeapon:     { return "Ranged Weapon"; }
                case ItemCategory.MagicWeapon:      { return "Magic Weapon"; }
                case ItemCategory.HealingWeapon:    { return "Healing Weapon"; }
                default: return "NULL";
            }
        }
        /// <summary>
        /// Shield counts as a weapon category here. This agrees with GetItemCategory(WeaponType),
        /// which returns Shield for Buckler, KiteShield and WallShield, so those items pass as
        /// weapons.
        /// </summary>
        public static bool IsWeapon(this ItemCategory category)
        {
            switch (category)
            {
                case ItemCategory.Shield:
                case ItemCategory.MeleeWeapon:
                case ItemCategory.RangedWeapon:
                case ItemCategory.MagicWeapon:
                case ItemCategory.HealingWeapon:
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True only for the four armor categories. Use it as the guard before GetArmorType, which
        /// throws for anything else.
        /// </summary>
        public static bool IsArmor(this ItemCategory category)
        {
            switch (category)
            {
                case ItemCategory.ClothArmor:
                case ItemCategory.LeatherArmor:
                case ItemCategory.MailArmor:
                case ItemCategory.PlateArmor:
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Inverse of GetItemCategory(ArmorType): for example, ClothArmor maps back to Cloth. Any
        /// non-armor category throws, so call it only when IsArmor is true.
        /// </summary>
        public static ArmorType GetArmorType(this ItemCategory category)
        {
            switch (category)
            {
                case ItemCategory.ClothArmor: { return ArmorType.Cloth; }
                case ItemCategory.LeatherArmor: { return ArmorType.Leather; }
                case ItemCategory.MailArmor: { return ArmorType.Mail; }
                case ItemCategory.PlateArmor: { return ArmorType.Plate; }
                default: { throw new NUtility.Shared.EnumValueException(); }
            }
        }



        //Trinket Items
        public static string GetName(this TrinketType type)
        {
            // Display names for trinkets and pets. The _X2 and _X3 variants share one plural name:
            // Wisp_X2 and Wisp_X3 both give "Wisps", so the name does not show the count. Sheep_X2
            // keeps the name "Sheep". Unlisted values return "NULL".
            switch (type)
            {
                case TrinketType.Anklet:    { return "Anklet"; }
                case TrinketType.Band:      { return "Band"; }
                case TrinketType.Bangle:    { return "Bangle"; }
                case TrinketType.Bauble:    { return "Bauble"; }
                case TrinketType.Beads:     { return "Beads"; }
                case TrinketType.Bracelet:  { return "Bracelet"; }
                case TrinketType.Brooch:    { return "Brooch"; }
                case TrinketType.Choker:    { return "Choker"; }
                case TrinketType.Circlet:   { return "Circlet"; }
                case TrinketType.Collar:    { return "Collar"; }
                case TrinketType.Crown:     { return "Crown"; }
                case TrinketType.Diadem:    { return "Diadem"; }
                case TrinketType.Earrings:  { return "Earrings"; }
                case TrinketType.Locket:    { return "Locket"; }
                case TrinketType.Pendant:   { return "Pendant"; }
                case TrinketType.Ring:      { return "Ring"; }
                case TrinketType.Tiara:     { return "Tiara"; }
                case TrinketType.Amulet:    { return "Amulet"; }
                case TrinketType.Charm:     { return "Charm"; }
                case TrinketType.Medallion: { return "Medallion"; }
                case TrinketType.Wisp:      { return "Wisp"; }
                case TrinketType.Dog:       { return "Dog"; }
                case TrinketType.Cat:       { return "Cat"; }
                case TrinketType.Kitten:    { return "Kitten"; }
                case TrinketType.Puppy:     { return "Puppy"; }
                case TrinketType.Chicken:   { return "Chicken"; }
                case TrinketType.Cow:       { return "Cow"; }
                case TrinketType.Pig:       { return "Pig"; }
                case TrinketType.Sheep:     { return "Sheep"; }
                case TrinketType.Goat:      { return "Goat"; }
                case TrinketType.Bear:      { return "Bear"; }
                case TrinketType.Boar:      { return "Boar"; }
                case TrinketType.Rabbit:    { return "Rabbit"; }
                case TrinketType.Fox:       { return "Fox"; }
                case TrinketType.Stag:      { return "Stag"; }
                case TrinketType.Wolf:      { return "Wolf"; }
                case TrinketType.Elephant:  { return "Elephant"; }
                case TrinketType.Lion:      { return "Lion"; }
                case TrinketType.Rhino:     { return "Rhino"; }
                case TrinketType.Zebra:     { return "Zebra"; }
                case TrinketType.Hippo:     { return "Hippo"; }
                case TrinketType.Crocodile: { return "Crocodile"; }
                case TrinketType.Crow:      { return "Crow"; }
                case TrinketType.Duck:      { return "Duck"; }
                case TrinketType.Eagle:     { return "Eagle"; }
                case TrinketType.Owl:       { return "Owl"; }
                case TrinketType.Pigeon:    { return "Pigeon"; }
                case TrinketType.Seagull:   { return "Seagull"; }
                case TrinketType.Sparrow:   { return "Sparrow"; }
                    
                case TrinketType.Wisp_X2:       { return "Wisps"; }
                case TrinketType.Dog_X2:        { return "Dogs"; }
                case TrinketType.Cat_X2:        { return "Cats"; }
                case TrinketType.Kitten_X2:     { return "Kittens"; }
                case TrinketType.Puppy_X2:      { return "Puppies"; }
                case TrinketType.Chicken_X2:    { return "Chickens"; }
                case TrinketType.Pig_X2:        { return "Pigs"; }
                case TrinketType.Sheep_X2:      { return "Sheep"; }
                case TrinketType.Goat_X2:       { return "Goats"; }
                case TrinketType.Rabbit_X2:     { return "Rabbits"; }
                case TrinketType.Fox_X2:        { return "Foxes"; }
                case TrinketType.Wolf_X2:       { return "Wolves"; }
                case TrinketType.Crocodile_X2:  { return "Crocodiles"; }
                case TrinketType.Crow_X2:       { return "Crows"; }
                case TrinketType.Duck_X2:       { return "Ducks"; }
                case TrinketType.Eagle_X2:      { return "Eagles"; }
                case TrinketType.Owl_X2:        { return "Owls"; }
                case TrinketType.Pigeon_X2:     { return "Pigeons"; }
                case TrinketType.Seagull_X2:    { return "Seagulls"; }
                case TrinketType.Sparrow_X2:    { return "Sparrows"; }
                    
                case TrinketType.Wisp_X3:       { return "Wisps"; }
                case TrinketType.Chicken_X3:    { return "Chickens"; }
                case TrinketType.Rabbit_X3:     { return "Rabbits"; }
                case TrinketType.Crow_X3:       { return "Crows"; }
                case TrinketType.Duck_X3:       { return "Ducks"; }
                case TrinketType.Pigeon_X3:     { return "Pigeons"; }
                case TrinketType.Seagull_X3:    { return "Seagulls"; }
                case TrinketType.Sparrow_X3:    { return "Sparrows"; }

                default: return "NULL";
            }
        }
        /// <summary>
        /// Delegates to GetItemCategory, so an unmapped trinket type throws rather than returning
        /// false.
        /// </summary>
        public static bool IsStandard(this TrinketType type)
        {
            return GetItemCategory(type) == ItemCategory.Trinket;
        }
        /// <summary>
        /// Same delegation as IsStandard. Exactly one of the two is true for any mapped trinket
        /// type.
        /// </summary>
        public static bool IsPet(this TrinketType type)
        {
            return GetItemCategory(type) == ItemCategory.FighterPet;
        }
        /// <summary>
        /// Rarity tier of a pet, set by the type alone. Single animals fall into R1 to R4. Every
        /// _X2 pair is R5 and every _X3 group is R6, whichever animal it is.
        /// </summary>
        public static RarityType GetPetRarity(this TrinketType pet)
        {
            switch (pet)
            {
                //R1
                case TrinketType.Chicken:
                case TrinketType.Pigeon:
                case TrinketType.Seagull:
                case TrinketType.Sparrow:
                { return RarityType.R1; }

                //R2
                case TrinketType.Wisp:
                case TrinketType.Cow:
                case TrinketType.Pig:
                case TrinketType.Sheep:
                case TrinketType.Goat:
                case TrinketType.Boar:
                case TrinketType.Duck:
                case TrinketType.Eagle:
                { return RarityType.R2; }

                //R3
                case TrinketType.Dog:
                case TrinketType.Cat:
                case TrinketType.Rabbit:
                case TrinketType.Fox:
                case TrinketType.Crow:
                case TrinketType.Owl:
                { return RarityType.R3; }

                //R4
                case TrinketType.Kitten:
                case TrinketType.Puppy:
                case TrinketType.Bear:
                case TrinketType.Stag:
                case TrinketType.Wolf:
                case TrinketType.Elephant:
                case TrinketType.Lion:
                case TrinketType.Rhino:
                case TrinketType.Zebra:
                case TrinketType.Hippo:
                case TrinketType.Crocodile:
                { return RarityType.R4; }

                //R5
                case TrinketType.Wisp_X2:
                case TrinketType.Dog_X2:
                case TrinketType.Cat_X2:
                case TrinketType.Kitten_X2:
                case TrinketType.Puppy_X2:
                case TrinketType.Chicken_X2:
                case TrinketType.Pig_X2:
                case TrinketType.Sheep_X2:
                case TrinketType.Goat_X2:
                case TrinketType.Rabbit_X2:
                case TrinketType.Fox_X2:
                case TrinketType.Wolf_X2:
                case TrinketType.Crocodile_X2:
                case TrinketType.Crow_X2:
                case TrinketType.Duck_X2:
                case TrinketType.Eagle_X2:
                case TrinketType.Owl_X2:
                case TrinketType.Pigeon_X2:
                case TrinketType.Seagull_X2:
                case TrinketType.Sparrow_X2:
                { return RarityType.R5; }

                //R6
                case TrinketType.Wisp_X3:
                case TrinketType.Chicken_X3:
                case TrinketType.Rabbit_X3:
                case TrinketType.Crow_X3:
                case TrinketType.Duck_X3:
                case TrinketType.Pigeon_X3:
                case TrinketType.Seagull_X3:
                case TrinketType.Sparrow_X3:
                { return RarityType.R6; }

                // Standard trinkets such as Ring or Amulet reach this default and throw, so check
                // IsPet before asking for a pet rarity.
                default: throw new NUtility.Shared.EnumValueException();
            }
        }
        /// <summary>
        /// Splits every trinket type into a standard trinket or a fighter pet. The pets are listed
        /// in the same order as the rarity tiers of GetPetRarity. A TrinketType missing here
        /// throws, and IsStandard, IsPet and the pet branch of GetIconFileName throw with it.
        /// </summary>
        public static ItemCategory GetItemCategory(this TrinketType type)
        {
            switch (type)
            {
                case TrinketType.Anklet:
                case TrinketType.Band:
                case TrinketType.Bangle:
                case TrinketType.Bauble:
                case TrinketType.Beads:
                case TrinketType.Bracelet:
                case TrinketType.Brooch:
                case TrinketType.Choker:
                case TrinketType.Circlet:
                case TrinketType.Collar:
                case TrinketType.Crown:
                case TrinketType.Diadem:
                case TrinketType.Earrings:
                case TrinketType.Locket:
                case TrinketType.Pendant:
                case TrinketType.Ring:
                case TrinketType.Tiara:
                case TrinketType.Amulet:
                case TrinketType.Charm:
                case TrinketType.Medallion:
                {
                    return ItemCategory.Trinket;
                }
                
                case TrinketType.Chicken:
                case TrinketType.Pigeon:
                case TrinketType.Seagull:
                case TrinketType.Sparrow:
                case TrinketType.Wisp:
                case TrinketType.Cow:
                case TrinketType.Pig:
                case TrinketType.Sheep:
                case TrinketType.Goat:
                case TrinketType.Boar:
                case TrinketType.Duck:
                case TrinketType.Eagle:
                case TrinketType.Dog:
                case TrinketType.Cat:
                case TrinketType.Rabbit:
                case TrinketType.Fox:
                case TrinketType.Crow:
                case TrinketType.Owl:
                case TrinketType.Kitten:
                case TrinketType.Puppy:
                case TrinketType.Bear:
                case TrinketType.Stag:
                case TrinketType.Wolf:
                case TrinketType.Elephant:
                case TrinketType.Lion:
                case TrinketType.Rhino:
                case TrinketType.Zebra:
                case TrinketType.Hippo:
                case TrinketType.Crocodile:
                case TrinketType.Wisp_X2:
                case TrinketType.Dog_X2:
                case TrinketType.Cat_X2:
                case TrinketType.Kitten_X2:
                case TrinketType.Puppy_X2:
                case TrinketType.Chicken_X2:
                case TrinketType.Pig_X2:
                case TrinketType.Sheep_X2:
                case TrinketType.Goat_X2:
                case TrinketType.Rabbit_X2:
                case TrinketType.Fox_X2:
                case TrinketType.Wolf_X2:
                case TrinketType.Crocodile_X2:
                case TrinketType.Crow_X2:
                case TrinketType.Duck_X2:
                case TrinketType.Eagle_X2:
                case TrinketType.Owl_X2:
                case TrinketType.Pigeon_X2:
                case TrinketType.Seagull_X2:
                case TrinketType.Sparrow_X2:
                case TrinketType.Wisp_X3:
                case TrinketType.Chicken_X3:
                case TrinketType.Rabbit_X3:
                case TrinketType.Crow_X3:
                case TrinketType.Duck_X3:
                case TrinketType.Pigeon_X3:
                case TrinketType.Seagull_X3:
                case TrinketType.Sparrow_X3:
                { return ItemCategory.FighterPet; }
                default: throw new NUtility.Shared.EnumValueException();
            }
        }
        /// <summary>
        /// Standard trinkets have fixed icons, and several share one. Anklet and Bracelet both use
        /// ring5, Crown and Diadem both use crown, Choker and Collar both use collar, and Tiara
        /// uses the beads icon. Every pattern keeps a {0} placeholder for the caller.
        /// </summary>
        public static string GetIconFileName(this TrinketType type)
        {
            switch (type)
            {
                case TrinketType.Anklet:    { return "icon_trinket_ring5{0}.png"; }
                case TrinketType.Band:      { return "icon_trinket_ring3{0}.png"; }
                case TrinketType.Bangle:    { return "icon_trinket_circlet{0}.png"; }
                case TrinketType.Bauble:    { return "icon_trinket_bauble{0}.png"; }
                case TrinketType.Beads:     { return "icon_trinket_beads{0}.png"; }
                case TrinketType.Bracelet:  { return "icon_trinket_ring5{0}.png"; }
                case TrinketType.Brooch:    { return "icon_trinket_brooch{0}.png"; }
                case TrinketType.Choker:    { return "icon_trinket_collar{0}.png"; }
                case TrinketType.Circlet:   { return "icon_trinket_circlet{0}.png"; }
                case TrinketType.Collar:    { return "icon_trinket_collar{0}.png"; }
                case TrinketType.Crown:     { return "icon_trinket_crown{0}.png"; }
                case TrinketType.Diadem:    { return "icon_trinket_crown{0}.png"; }
                case TrinketType.Earrings:  { return "icon_trinket_earings{0}.png"; }
                case TrinketType.Locket:    { return "icon_trinket_necklace1{0}.png"; }
                case TrinketType.Pendant:   { return "icon_trinket_necklace2{0}.png"; }
                case TrinketType.Ring:      { return "icon_trinket_ring2{0}.png"; }
                case TrinketType.Tiara:     { return "icon_trinket_beads{0}.png"; }
                case TrinketType.Amulet:    { return "icon_trinket_necklace2{0}.png"; }
                case TrinketType.Charm:     { return "icon_trinket_ring4{0}.png"; }
                case TrinketType.Medallion: { return "icon_trinket_necklace3{0}.png"; }
                // Only types without a case above get here, which means every pet. IsPet goes
                // through GetItemCategory, so a trinket value unknown to that method throws here
                // instead of falling back to the relic icon.
                default:
                {
                    //pets
                    if (IsPet(type)) { return "icon_pet{0}.png"; }
                    
                    //standards
                    return "icon_relic{0}.png";
                }
            }
        }



        /// <summary>
        /// True only for Trinket, Armor and Weapon. These are the three PitItemType values that
        /// GetItemType(EquipmentSlot) can return. Every other item type falls through to false.
        /// </summary>
        public static bool IsEquipment(this PitItemType type)
        {
            switch (type)
            {
                case PitItemType.Trinket:
                case PitItemType.Armor:
                case PitItemType.Weapon:
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gives the same text as GetName on the matching ItemCategory, but unlisted values throw
        /// here instead of returning "NULL".
        /// </summary>
        public static string GetName(this ArmorType type)
        {
            switch (type)
            {
                case ArmorType.Cloth: return "Cloth Armor";
                case ArmorType.Leather: return "Leather Armor";
                case ArmorType.Mail: return "Mail Armor";
                case ArmorType.Plate: return "Plate Armor";
                default: throw new NUtility.Shared.EnumValueException();
            }
        }
        /// <summary>
        /// Returns the constant for the armor type: Leather gives 3 and Plate gives 5. Unknown
        /// armor throws.
        /// </summary>
        public static int GetMoveSpeed(this ArmorType type)
        {
            switch (type)
            {
                case ArmorType.Cloth: return SPEED_CLOTH;
                case ArmorType.Leather: return SPEED_LEATHER;
                case ArmorType.Mail: return SPEED_MAIL;
                case ArmorType.Plate: return SPEED_PLATE;
                default: throw new NUtility.Shared.EnumValueException();
            }
        }
        /// <summary>
        /// Inverse of GetArmorType. Each armor type has exactly one category, so a round trip
        /// returns the starting value.
        /// </summary>
        public static ItemCategory GetItemCategory(this ArmorType type)
        {
            switch (type)
            {
                case ArmorType.Cloth: { return ItemCategory.ClothArmor; }
                case ArmorType.Leather: { return ItemCategory.LeatherArmor; }
                case ArmorType.Mail: { return ItemCategory.MailArmor; }
                case ArmorType.Plate: { return ItemCategory.PlateArmor; }
                default: { throw new NUtility.Shared.EnumValueException(); }
            }
        }
        /// <summary>
        /// Icon pattern per armor type, keeping the {0} placeholder for the caller. Unknown armor
        /// throws.
        /// </summary>
        public static string GetIconFileName(this ArmorType type)
        {
            switch (type)
            {
                case ArmorType.Cloth: { return "icon_armor_cloth{0}.png"; }
                case ArmorType.Leather: { return "icon_armor_leather{0}.png"; }
                case ArmorType.Mail: { return "icon_armor_mail{0}.png"; }
                case ArmorType.Plate: { return "icon_armor_plate{0}.png"; }
                default: { throw new NUtility.Shared.EnumValueException(); }
            }
        }
        /// <summary>
        /// Weapon display name. The enchant only changes the name for Wand, Staff, Fetish,
        /// Brarator, Talisman and Flask. Every other weapon ignores it.
        /// </summary>
        public static string GetName(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                // C# picks a switch case by value, not by position, so this default still catches
                // only weapon types that are not listed below. Those return the text "NULL".
                default: return "NULL";
                case WeaponType.Fist: return "Fist";
                case WeaponType.Dagger: return "Dagger";
                case WeaponType.Rapier: return "Rapier";
                case WeaponType.Spear: return "Spear";
                case WeaponType.Lance: return "Lance";
                case WeaponType.Dart: return "Dart";
                case WeaponType.Shortbow: return "Shortbow";
                case WeaponType.Javelin: return "Javelin";
                case WeaponType.Crossbow: return "Crossbow";
                case WeaponType.Longbow: return "Longbow";
                case WeaponType.Greatbow: return "Greatbow";
                case WeaponType.Clawfist: return "Clawfist";
                case WeaponType.Shortsword: return "Shortsword";
                case WeaponType.Handaxe: return "Handaxe";
                case WeaponType.Halberd: return "Halberd";
                case WeaponType.Katana: return "Katana";
                case WeaponType.Longsword: return "Longsword";
                case WeaponType.Battleaxe: return "Battleaxe";
                case WeaponType.Greatsword: return "Greatsword";
                case WeaponType.ThrowingKnife: return "Throwing Knife";
                case WeaponType.ThrowingAxe: return "Throwing Axe";
                case WeaponType.Knuckleduster: return "Knuckleduster";
                case WeaponType.Club: return "Club";
                case WeaponType.Quarterstaff: return "Quarterstaff";
                case WeaponType.Mace: return "Mace";
                case WeaponType.Blackjack: return "Blackjack";
                case WeaponType.Morningstar: return "Morningstar";
                case WeaponType.Hammer: return "Hammer";
                case WeaponType.Maul: return "Maul";
                case WeaponType.Sling: return "Sling";
                case WeaponType.Arbalest: return "Arbalest";
                // For the enchant-named types, each of the six enchants adds a prefix, for example
                // Fire gives "Flame Wand". Any other enchant, including NULL, gives the bare type
                // name.
                case WeaponType.Wand:
                {
                    switch (enchant)
                    {
                        default: return "Wand";
                        case EnchantType.Lightning: return "Voltic Wand";
                        case EnchantType.Fire: return "Flame Wand";
                        case EnchantType.Frost: return "Frost Wand";
                        case EnchantType.Poison: return "Venom Wand";
                        case EnchantType.Disease: return "Ichor Wand";
                        case EnchantType.Holy: return "Holy Wand";
                    }
                }
                case WeaponType.Staff:
                {
                    switch (enchant)
                    {
                        default: return "Staff";
                        case EnchantType.Lightning: return "Voltic Staff";
                        case EnchantType.Fire: return "Flame Staff";
                        case EnchantType.Frost: return "Frost Staff";
                        case EnchantType.Poison: return "Venom Staff";
                        case EnchantType.Disease: return "Ichor Staff";
                        case EnchantType.Holy: return "Holy Staff";
                    }
                }
                case WeaponType.Fetish:
                {
                    switch (enchant)
                    {
                        default: return "Fetish";
                        case EnchantType.Lightning: return "Voltic Fetish";
                        case EnchantType.Fire: return "Flame Fetish";
                        case EnchantType.Frost: return "Frost Fetish";
                        case EnchantType.Poison: return "Venom Fetish";
                        case EnchantType.Disease: return "Ichor Fetish";
                        case EnchantType.Holy: return "Holy Fetish";
                    }
                }
                case WeaponType.Brarator:
                {
                    switch (enchant)
                    {
                        default: return "Brarator";
                        case EnchantType.Lightning: return "Voltic Brarator";
                        case EnchantType.Fire: return "Flame Brarator";
                        case EnchantType.Frost: return "Frost Brarator";
                        case EnchantType.Poison: return "Venom Brarator";
                        case EnchantType.Disease: return "Ichor Brarator";
                        case EnchantType.Holy: return "Holy Brarator";
                    }
                }
                case WeaponType.Talisman:
                {
                    switch (enchant)
                    {
                        default: return "Talisman";
                        case EnchantType.Lightning: return "Voltic Talisman";
                        case EnchantType.Fire: return "Flame Talisman";
                        case EnchantType.Frost: return "Frost Talisman";
                        case EnchantType.Poison: return "Venom Talisman";
                        case EnchantType.Disease: return "Ichor Talisman";
                        case EnchantType.Holy: return "Holy Talisman";
                    }
                }
                // Flask departs from the prefix pattern for Lightning, Fire and Frost, which get
                // their own one-word names. Poison, Disease and Holy follow the usual prefixes.
                case WeaponType.Flask:
                {
                    switch (enchant)
                    {
                        default: return "Flask";
                        case EnchantType.Lightning: return "Fulminate";
                        case EnchantType.Fire: return "Wildfire";
                        case EnchantType.Frost: return "Hoarfrost";
                        case EnchantType.Poison: return "Venom Flask";
                        case EnchantType.Disease: return "Ichor Flask";
                        case EnchantType.Holy: return "Holy Flask";
                    }
                }
                case WeaponType.Buckler: return "Buckler";
                case WeaponType.KiteShield: return "Kite Shield";
                case WeaponType.WallShield: return "Wall Shield";
                case WeaponType.ParryDagger: return "Parry Dagger";
                case WeaponType.Bracer: return "Bracer";
            }
        }
        /// <summary>
        /// Derives the weapon category from five trait checks, tried in a fixed order: healing,
        /// then magic, then a per-type split. Within the healing and magic branches, ranged is
        /// tested before offhand, and hands decide the rest. For example, a Staff with Frost is
        /// magic, ranged and two-handed, giving TH_RangedMagic. A Brarator with Frost is magic and
        /// offhand, giving OH_MagicOffhand.
        /// </summary>
        public static WeaponCategory GetWeaponCategory(this WeaponType type, EnchantType enchant)
        {
            bool isHealing = type.CanHeal(enchant);
            bool isRanged = type.IsRanged();
            bool isOffhand = type.IsOffhand();
            bool isTwoHanded = type.IsTwoHanded();
            bool isMagic = type.UsesMagicStat(enchant);

            //Healing
            if (isHealing)
            {
                // Healing is tested before magic because a Holy Wand, Staff, Fetish, Talisman or
                // Fist also passes UsesMagicStat and would otherwise be classed as magic. As
                // traces: a Holy Staff gives TH_RangedHealing, a Holy Fetish gives
                // OH_HealingOffhand, and a Holy Fist gives OH_Healing.
                if (isRanged) { return (isTwoHanded ? WeaponCategory.TH_RangedHealing : WeaponCategory.OH_RangedHealing); }
                else if (isOffhand) { return WeaponCategory.OH_HealingOffhand; }
                else { return (isTwoHanded ? WeaponCategory.TH_Healing : WeaponCategory.OH_Healing); }
            }

            //Magic
            if (isMagic)
            {
                // Magic examples: a Wand with Fire is ranged and one-handed, giving
                // OH_RangedMagic. A Talisman with Fire is not ranged but is two-handed, giving
                // TH_MagicWeapon. A Fist with any non-NULL enchant other than Holy gives
                // OH_MagicWeapon.
                if (isRanged) { return (isTwoHanded ? WeaponCategory.TH_RangedMagic : WeaponCategory.OH_RangedMagic); }
                else if (isOffhand) { return WeaponCategory.OH_MagicOffhand; }
                else { return (isTwoHanded ? WeaponCategory.TH_MagicWeapon : WeaponCategory.OH_MagicWeapon); }
            }

            //Normal
            switch (type)
            {
                // Non-magic offhands are sorted by type first. ParryDagger and Bracer become
                // defensive offhands, and the three shields become Shield, before the generic hand
                // and range split below.
                case WeaponType.ParryDagger:
                case WeaponType.Bracer: { return WeaponCategory.OH_DefenseOffhand; }
                case WeaponType.Buckler:
                case WeaponType.KiteShield:
                case WeaponType.WallShield: { return WeaponCategory.Shield; }

                default:
                {
                    // Everything else splits on hands and then on range. Longbow gives
                    // TH_RangedWeapon, Dart gives OH_RangedWeapon and Maul gives TH_MeleeWeapon. A
                    // Flask with Fire, being neither healing nor magic, gives OH_MeleeWeapon.
                    if (isTwoHanded) { return (isRanged ? WeaponCategory.TH_RangedWeapon : WeaponCategory.TH_MeleeWeapon); }
                    else { return (isRanged ? WeaponCategory.OH_RangedWeapon : WeaponCategory.OH_MeleeWeapon); }
                }
            }
        }
        /// <summary>
        /// The checks run in priority order and the first match wins. A Holy Staff is HealingWeapon
        /// even though it is also magic and ranged. A Frost Wand is MagicWeapon although it is
        /// ranged. ParryDagger and Bracer match none of the checks and end up as MeleeWeapon.
        /// </summary>
        public static ItemCategory GetItemCategory(this WeaponType type, EnchantType enchant)
        {
            if (type.CanHeal(enchant)) { return ItemCategory.HealingWeapon; }
            if (type.UsesMagicStat(enchant)) { return ItemCategory.MagicWeapon; }
            if (type.IsRanged()) { return ItemCategory.RangedWeapon; }
            if (type.IsShield()) { return ItemCategory.Shield; }
            return ItemCategory.MeleeWeapon;
        }
        /// <summary>
        /// Each listed type has a fixed base, and the numeric value of the rarity is added to it.
        /// For example, a KiteShield whose rarity casts to 3 gives 5 + 3 = 8. Types that are not
        /// listed give 0 at every rarity.
        /// </summary>
        public static int GetShieldBonus(this WeaponType weapon, RarityType rarity)
        {
            switch (weapon)
            {
                default: return 0;
                case WeaponType.Fetish:     { return 1 + (int)rarity; }
                case WeaponType.Brarator:  { return 1 + (int)rarity; }
                case WeaponType.Fist:       { return 2 + (int)rarity; }
                case WeaponType.Quarterstaff:{ return 2 + (int)rarity; }
                case WeaponType.ParryDagger:{ return 2 + (int)rarity; }
                case WeaponType.Bracer:     { return 1 + (int)rarity; }
                case WeaponType.Buckler:    { return 3 + (int)rarity; }
                case WeaponType.KiteShield: { return 5 + (int)rarity; }
                case WeaponType.WallShield: { return 9 + (int)rarity; }
            }
        }
        /// <summary>
        /// Only a Holy enchant earns a rest bonus, and only on these six types.
        /// </summary>
        public static int GetRestBonus(this WeaponType weapon, EnchantType enchant, RarityType rarity)
        {
            switch (weapon)
            {
                default: return 0;
                case WeaponType.Wand:
                case WeaponType.Flask:
                case WeaponType.Fetish:
                // Integer division happens before the addition, so a rarity that casts to 5 gives
                // 1 + 2 = 3, and one that casts to 0 or 1 gives 1.
                case WeaponType.Brarator:  { return enchant != EnchantType.Holy ? 0 : (1 + (int)rarity / 2); }
                case WeaponType.Staff:
                // Staff and Talisman add the full rarity value: a rarity that casts to 5 gives 2 +
                // 5 = 7.
                case WeaponType.Talisman:   { return enchant != EnchantType.Holy ? 0 : (2 + (int)rarity); }
            }
        }

        /// <summary>
        /// Includes Fetish and Brarator along with the non-magic offhands and shields. Because of
        /// this, GetMaxDamage takes 0.15 off their damage factor, and GetWeaponCategory routes them
        /// to offhand categories.
        /// </summary>
        public static bool IsOffhand(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Fetish:
                case WeaponType.Brarator:
                case WeaponType.ParryDagger:
                case WeaponType.Bracer:
                case WeaponType.Buckler:
                case WeaponType.KiteShield:
                case WeaponType.WallShield: { return true; }
            }
            return false;
        }
        /// <summary>
        /// Only the three shields. Note that ParryDagger and Bracer are offhand but are not
        /// shields.
        /// </summary>
        public static bool IsShield(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Buckler:
                case WeaponType.KiteShield:
                case WeaponType.WallShield: { return true; }
            }
            return false;
        }
        /// <summary>
        /// Only a Holy enchant on one of these six types heals. Brarator is not in this list, so a
        /// Holy Brarator counts as magic, not healing. Any other weapon never heals, whatever its
        /// enchant.
        /// </summary>
        public static bool CanHeal(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                case WeaponType.Wand:
                case WeaponType.Staff:
                case WeaponType.Flask:
                case WeaponType.Fetish:
                case WeaponType.Talisman:
                case WeaponType.Fist:
                {
                    return enchant == EnchantType.Holy;
                }
            }
            return false;
        }
        /// <summary>
        /// Requires both Lightning and a magic-stat weapon. For example, a Fist with Lightning can
        /// haste, because any non-NULL enchant makes Fist magic, while a Flask with Lightning
        /// cannot.
        /// </summary>
        public static bool CanHaste(this WeaponType weapon, EnchantType enchant)
        {
            return enchant == EnchantType.Lightning && weapon.UsesMagicStat(enchant);
        }
        /// <summary>
        /// True when an enchant is set on a weapon that does not need one, for example a Dagger
        /// with Poison or a Fist with Fire. An enchant-requiring type is never special, whatever
        /// its enchant.
        /// </summary>
        public static bool IsSpecialConfiguration(this WeaponType weapon, EnchantType enchant)
        {
            return (enchant != EnchantType.NULL && !weapon.RequiresEnchant());
        }
        /// <summary>
        /// These six types are exactly the ones whose GetAttackSpeed throws unless one of the six
        /// enchants is set. Flask is among them even though it is not a magic-stat type.
        /// </summary>
        public static bool RequiresEnchant(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Wand:
                case WeaponType.Staff:
                case WeaponType.Flask:
                case WeaponType.Fetish:
                case WeaponType.Talisman:
                case WeaponType.Brarator:
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The five caster types always use the magic stat. Fist uses it only when enchanted, and
        /// every other type never does. This result feeds CanHaste, GetWeaponCategory and
        /// GetItemCategory.
        /// </summary>
        public static bool UsesMagicStat(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                case WeaponType.Wand:
                case WeaponType.Staff:
                case WeaponType.Fetish:
                case WeaponType.Talisman:
                case WeaponType.Brarator:
                {
                    return true;
                }
                case WeaponType.Fist:
                {
                    return enchant != EnchantType.NULL;
                }
            }
            return false;
        }
        /// <summary>
        /// Dashing needs a weapon that is neither ranged nor healing. A Wand never qualifies
        /// because it is ranged. A Fist qualifies unless it is Holy.
        /// </summary>
        public static bool CanCombatDash(this WeaponType weapon, EnchantType enchant)
        {
            return (!weapon.IsRanged() && !weapon.CanHeal(enchant));
        }
        /// <summary>
        /// Any one-handed weapon that is not a shield can be dual-wielded, including ParryDagger
        /// and Bracer. Buckler and any two-handed type cannot.
        /// </summary>
        public static bool CanDualWield(this WeaponType weapon)
        {
            return (!weapon.IsTwoHanded() && !weapon.IsShield());
        }
        /// <summary>
        /// Each group has a base stun value, and Poison or Frost adds one to it. For example, a
        /// Dagger gives 3, or 4 with Frost, and a Mace gives 1, or 2 with Poison.
        /// </summary>
        public static int GetStunBonus(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                case WeaponType.Fist:
                case WeaponType.Dagger:
                case WeaponType.Spear:
                case WeaponType.Dart: { return enchant == EnchantType.Poison || enchant == EnchantType.Frost ? 4 : 3; }
                case WeaponType.Clawfist:
                case WeaponType.Knuckleduster:
                case WeaponType.Mace:
                case WeaponType.Blackjack:
                case WeaponType.Morningstar:
                case WeaponType.Longbow:
                case WeaponType.Crossbow: { return enchant == EnchantType.Poison || enchant == EnchantType.Frost ? 2 : 1; }
                case WeaponType.Club:
                case WeaponType.Quarterstaff:
                case WeaponType.Hammer:
                case WeaponType.Sling:
                case WeaponType.ThrowingKnife:
                case WeaponType.ThrowingAxe:
                case WeaponType.Javelin:
                case WeaponType.Arbalest: { return enchant == EnchantType.Poison || enchant == EnchantType.Frost ? 3 : 2; }
                // Flask uses its own scale by enchant instead of the plus-one rule. Holy, NULL and
                // anything unlisted give 0.
                case WeaponType.Flask:
                {
                    switch (enchant)
                    {
                        default: return 0;
                        case EnchantType.Poison: return 3;
                        case EnchantType.Frost: return 2;
                        case EnchantType.Lightning: return 1;
                        case EnchantType.Fire: return 1;
                    }
                }
            }
            // Every type without a case, casters and swords included, gets 1 with Poison or Frost
            // and 0 otherwise.
            return enchant == EnchantType.Poison || enchant == EnchantType.Frost ? 1 : 0;
        }
        /// <summary>
        /// Greatbow is the only non-shield that can knock back. Every other weapon, including
        /// ParryDagger and Bracer, returns false.
        /// </summary>
        public static bool CanKnockback(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Greatbow:
                case WeaponType.Buckler:
                case WeaponType.KiteShield:
                case WeaponType.WallShield:
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Wand and Staff count as ranged along with the thrown weapons and bows. Fetish, Talisman,
        /// Brarator and Flask do not. This choice sends a Wand or Staff into the ranged categories
        /// and blocks CombatDash for them.
        /// </summary>
        public static bool IsRanged(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Sling:
                case WeaponType.Dart:
                case WeaponType.ThrowingKnife:
                case WeaponType.ThrowingAxe:
                case WeaponType.Javelin:
                case WeaponType.Shortbow:
                case WeaponType.Longbow:
                case WeaponType.Greatbow:
                case WeaponType.Crossbow:
                case WeaponType.Arbalest:
                case WeaponType.Wand:
                case WeaponType.Staff:
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Staff and Talisman are two-handed casters. Spear is two-handed but Lance is not. The
        /// result feeds category choice, GetMaxDPS and CanDualWield.
        /// </summary>
        public static bool IsTwoHanded(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Quarterstaff:
                case WeaponType.Spear:
                case WeaponType.Halberd:
                case WeaponType.Katana:
                case WeaponType.Hammer:
                case WeaponType.Battleaxe:
                case WeaponType.Greatsword:
                case WeaponType.Maul:
                case WeaponType.Javelin:
                case WeaponType.Shortbow:
                case WeaponType.Longbow:
                case WeaponType.Greatbow:
                case WeaponType.Arbalest:
                case WeaponType.Staff:
                case WeaponType.Talisman:
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The base factor grows with level and rarity. It is then cut for offhands and healers and
        /// raised for Fire or Disease, and finally multiplied by the base damage per second and the
        /// attack speed. For example, a Dagger at level 10 with no enchant and a rarity that casts
        /// to 2 gets 0.72 + 0.05 + 0.06 = 0.83. That factor times 43.2 times 4 is 143.424, which
        /// rounds to 143.
        /// </summary>
        public static int GetMaxDamage(this WeaponType weapon, RarityType rarity, int level, EnchantType enchant)
        {
            float perc = 0.72f + (float)level * 0.005f + (int)rarity * (0.03f);
            if (weapon.IsOffhand()) { perc -= 0.15f; }
            // A healer loses half a point of factor. A Holy Wand at level 0 with a rarity that
            // casts to 0 keeps only 0.72 - 0.5 = 0.22.
            if (weapon.CanHeal(enchant)) { perc -= 0.5f; }
            if (enchant == EnchantType.Fire || enchant == EnchantType.Disease) { perc += 0.05f; }
            // Math.Round with no mode rounds halves to the even neighbour before the int cast.
            // GetAttackSpeed throws for a caster type without one of the six enchants, so such
            // input never yields a damage value.
            return (int)Math.Round(GetMaxDPS(weapon) * perc * weapon.GetAttackSpeed(enchant));
        }
        /// <summary>
        /// Base damage per second from three traits. Class-specific weapons have higher values, and
        /// two-handed beat one-handed within each group. For example, Quarterstaff is neutral,
        /// melee and two-handed, giving 42.16, while Longbow is class-specific, ranged and
        /// two-handed, giving 44.00.
        /// </summary>
        static float GetMaxDPS(WeaponType weapon)
        {
            bool isNeutral = weapon.IsNotClassSpecific();
            bool isRanged = weapon.IsRanged();
            bool isTwoHanded = weapon.IsTwoHanded();

            if (isNeutral)
            {
                if (isTwoHanded) { return (isRanged ? 37.4f : 42.16f); }
                else { return (isRanged ? 29.92f : 36.72f); }
            }
            else
            {
                if (isTwoHanded) { return (isRanged ? 44.00f : 49.6f); }
                else { return (isRanged ? 35.2f : 43.2f); }
            }
        }

        /// <summary>
        /// Weapons in this list take the lower row of GetMaxDPS. Any type not listed, including
        /// every unknown value, counts as class-specific.
        /// </summary>
        public static bool IsNotClassSpecific(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Fist:
                case WeaponType.Club:
                case WeaponType.Quarterstaff:
                case WeaponType.Shortsword:
                case WeaponType.Handaxe:
                case WeaponType.Halberd:
                case WeaponType.Hammer:
                case WeaponType.Sling:
                case WeaponType.ThrowingKnife:
                case WeaponType.Javelin:
                case WeaponType.Fetish:
                case WeaponType.ParryDagger:
                case WeaponType.Bracer:
                case WeaponType.Buckler:
                {
                    return true;
                }
                default: return false;
            }
        }

        /// <summary>
        /// Each type has a fixed speed number, and GetMaxDamage multiplies damage by it, so a
        /// larger value gives a larger maximum hit. The six enchant-requiring types read it from
        /// the enchant and throw for NULL or any unlisted enchant. Every other type ignores the
        /// enchant.
        /// </summary>
        public static int GetAttackSpeed(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                // Within each caster type the enchants keep the same order: Lightning is lowest,
                // then Frost, Disease, Poison and Fire, and Holy is highest. The six types differ
                // only by an offset, for example 3 to 8 for Wand and 7 to 12 for Talisman.
                case WeaponType.Wand:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: return 3;
                        case EnchantType.Fire: return 7;
                        case EnchantType.Frost: return 4;
                        case EnchantType.Poison: return 6;
                        case EnchantType.Disease: return 5;
                        case EnchantType.Holy: return 8;
                    }
                }
                case WeaponType.Staff:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: return 6;
                        case EnchantType.Fire: return 10;
                        case EnchantType.Frost: return 7;
                        case EnchantType.Poison: return 9;
                        case EnchantType.Disease: return 8;
                        case EnchantType.Holy: return 11;
                    }
                }
                case WeaponType.Brarator:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: return 5;
                        case EnchantType.Fire: return 9;
                        case EnchantType.Frost: return 6;
                        case EnchantType.Poison: return 8;
                        case EnchantType.Disease: return 7;
                        case EnchantType.Holy: return 10;
                    }
                }
                case WeaponType.Fetish:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: return 3;
                        case EnchantType.Fire: return 7;
                        case EnchantType.Frost: return 4;
                        case EnchantType.Poison: return 6;
                        case EnchantType.Disease: return 5;
                        case EnchantType.Holy: return 8;
                    }
                }
                case WeaponType.Flask:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: return 4;
                        case EnchantType.Fire: return 8;
                        case EnchantType.Frost: return 5;
                        case EnchantType.Poison: return 7;
                        case EnchantType.Disease: return 6;
                        case EnchantType.Holy: return 9;
                    }
                }
                case WeaponType.Talisman:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: return 7;
                        case EnchantType.Fire: return 11;
                        case EnchantType.Frost: return 8;
                        case EnchantType.Poison: return 10;
                        case EnchantType.Disease: return 9;
                        case EnchantType.Holy: return 12;
                    }
                }
                
                // Non-caster weapons have one fixed value each. The list is roughly sorted from
                // fast to slow, and Morningstar sits after Greatbow.
                case WeaponType.Fist: return 3;
                case WeaponType.Knuckleduster: return 3;
                case WeaponType.Clawfist: return 4;
                case WeaponType.Dagger: return 4;
                case WeaponType.Shortbow: return 4;
                case WeaponType.Club: return 5;
                case WeaponType.Rapier: return 5;
                case WeaponType.Sling: return 5;
                case WeaponType.ThrowingKnife: return 5;
                case WeaponType.Dart: return 6;
                case WeaponType.Mace: return 6;
                case WeaponType.Shortsword: return 6;
                case WeaponType.Blackjack: return 7;
                case WeaponType.Crossbow: return 7;
                case WeaponType.Katana: return 7;
                case WeaponType.Lance: return 7;
                case WeaponType.Quarterstaff: return 7;
                case WeaponType.ThrowingAxe: return 7;
                case WeaponType.Longbow: return 8;
                case WeaponType.Longsword: return 8;
                case WeaponType.Spear: return 8;
                case WeaponType.Battleaxe: return 9;
                case WeaponType.Hammer: return 9;
                case WeaponType.Javelin: return 9;
                case WeaponType.Handaxe: return 10;
                case WeaponType.Arbalest: return 11;
                case WeaponType.Halberd: return 11;
                case WeaponType.Greatbow: return 12;
                case WeaponType.Morningstar: return 11;
                case WeaponType.Greatsword: return 12;
                case WeaponType.Maul: return 13;

                // Offhand defensive items have their own values: WallShield at 14 is the highest
                // in the table.
                case WeaponType.Buckler: return 5;
                case WeaponType.KiteShield: return 9;
                case WeaponType.WallShield: return 14;
                case WeaponType.ParryDagger: return 3;
                case WeaponType.Bracer: return 4;
            }
            // Reached only by a weapon type with no case above.
            throw new NUtility.Shared.EnumValueException();
        }
        /// <summary>
        /// Icon pattern per weapon, keeping a {0} placeholder that this method does not fill. Only
        /// Flask, Wand and Staff read the enchant, and they throw for NULL or any unlisted enchant.
        /// Fetish, Talisman and Brarator use one icon for every enchant.
        /// </summary>
        public static string GetIconFileName(this WeaponType type, EnchantType enchant)
        {
            switch (type)
            {
                case WeaponType.Fist:           { return "icon_weapon_fist{0}.png"; }
                case WeaponType.Clawfist:       { return "icon_weapon_clawfist{0}.png"; }
                case WeaponType.Dagger:         { return "icon_weapon_dagger{0}.png"; }
                case WeaponType.Knuckleduster:  { return "icon_weapon_knuckles{0}.png"; }
                case WeaponType.Club:           { return "icon_weapon_club{0}.png"; }
                case WeaponType.Rapier:         { return "icon_weapon_rapier{0}.png"; }
                case WeaponType.Quarterstaff:   { return "icon_weapon_staff{0}.png"; }
                case WeaponType.Shortsword:     { return "icon_weapon_shortsword{0}.png"; }
                case WeaponType.Spear:          { return "icon_weapon_spear{0}.png"; }
                case WeaponType.Mace:           { return "icon_weapon_mace{0}.png"; }
                case WeaponType.Blackjack:      { return "icon_weapon_blackjack{0}.png"; }
                case WeaponType.Morningstar:    { return "icon_weapon_morningstar{0}.png"; }
                case WeaponType.Handaxe:        { return "icon_weapon_handaxe{0}.png"; }
                case WeaponType.Halberd:        { return "icon_weapon_halberd{0}.png"; }
                case WeaponType.Katana:         { return "icon_weapon_katana{0}.png"; }
                case WeaponType.Longsword:      { return "icon_weapon_longsword{0}.png"; }
                case WeaponType.Hammer:         { return "icon_weapon_hammer{0}.png"; }
                case WeaponType.Battleaxe:      { return "icon_weapon_battleaxe{0}.png"; }
                case WeaponType.Lance:          { return "icon_weapon_lance{0}.png"; }
                case WeaponType.Greatsword:     { return "icon_weapon_greatsword{0}.png"; }
                case WeaponType.Maul:           { return "icon_weapon_maul{0}.png"; }
                case WeaponType.Sling:          { return "icon_weapon_sling{0}.png"; }
                case WeaponType.Dart:           { return "icon_weapon_dart{0}.png"; }
                case WeaponType.ThrowingKnife:  { return "icon_weapon_throwingknives{0}.png"; }
                case WeaponType.ThrowingAxe:    { return "icon_weapon_throwingaxe{0}.png"; }
                case WeaponType.Javelin:        { return "icon_weapon_javelin{0}.png"; }
                case WeaponType.Shortbow:       { return "icon_weapon_shortbow{0}.png"; }
                case WeaponType.Longbow:        { return "icon_weapon_longbow{0}.png"; }
                case WeaponType.Greatbow:       { return "icon_weapon_greatbow{0}.png"; }
                case WeaponType.Crossbow:       { return "icon_weapon_crossbow{0}.png"; }
                case WeaponType.Arbalest:       { return "icon_weapon_arbalest{0}.png"; }
                
                case WeaponType.Fetish:         { return "icon_weapon_fetish{0}.png"; }
                case WeaponType.Talisman:       { return "icon_weapon_talisman{0}.png"; }
                case WeaponType.Brarator:      { return "icon_weapon_brarator{0}.png"; }
                case WeaponType.ParryDagger:    { return "icon_weapon_parry_dagger{0}.png"; }
                case WeaponType.Bracer:         { return "icon_weapon_bracer{0}.png"; }
                case WeaponType.Buckler:        { return "icon_shield_buckler{0}.png"; }
                case WeaponType.KiteShield:     { return "icon_shield_kite{0}.png"; }
                case WeaponType.WallShield:     { return "icon_shield_wall{0}.png"; }

                // Each enchant of a Flask selects its own icon file, and there is no enchant-free
                // icon.
                case WeaponType.Flask:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: { return "icon_weapon_flask_flame{0}.png"; }
                        case EnchantType.Fire: { return "icon_weapon_flask_voltic{0}.png"; }
                        case EnchantType.Frost: { return "icon_weapon_flask_frost{0}.png"; }
                        case EnchantType.Poison: { return "icon_weapon_flask_ichor{0}.png"; }
                        case EnchantType.Disease: { return "icon_weapon_flask_venom{0}.png"; }
                        case EnchantType.Holy: { return "icon_weapon_flask_life{0}.png"; }
                    }
                }
                case WeaponType.Wand:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: { return "icon_weapon_wand_flame{0}.png"; }
                        case EnchantType.Fire: { return "icon_weapon_wand_voltic{0}.png"; }
                        case EnchantType.Frost: { return "icon_weapon_wand_frost{0}.png"; }
                        case EnchantType.Poison: { return "icon_weapon_wand_ichor{0}.png"; }
                        case EnchantType.Disease: { return "icon_weapon_wand_venom{0}.png"; }
                        case EnchantType.Holy: { return "icon_weapon_wand_life{0}.png"; }
                    }
                }
                case WeaponType.Staff:
                {
                    switch (enchant)
                    {
                        default: throw new NUtility.Shared.EnumValueException();
                        case EnchantType.Lightning: { return "icon_weapon_staff_flame{0}.png"; }
                        case EnchantType.Fire: { return "icon_weapon_staff_voltic{0}.png"; }
                        case EnchantType.Frost: { return "icon_weapon_staff_frost{0}.png"; }
                        case EnchantType.Poison: { return "icon_weapon_staff_ichor{0}.png"; }
                        case EnchantType.Disease: { return "icon_weapon_staff_venom{0}.png"; }
                        case EnchantType.Holy: { return "icon_weapon_staff_life{0}.png"; }
                    }
                }
                // Any weapon type without an icon case throws.
                default: throw new NUtility.Shared.EnumValueException();
            }
        }
    }
}
