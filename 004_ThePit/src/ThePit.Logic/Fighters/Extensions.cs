/*
 * Answers game-rule and display questions about fighter races and fighter classes through
 * extension methods on RaceType, FighterType and FighterStatusType, each a fixed switch or table
 * lookup. The one piece of shared state is a two-dimensional name array. The static constructor
 * fills it once, before any member of the class runs, and GetName(fighter, race) and
 * GetName(fighter) only read it. CanUse and GetDefaultArmor combine the class rules with checks on
 * the weapon: RequiresEnchant, IsNotClassSpecific and UsesMagicStat. GetDefaultArmor is the only
 * method that draws from RNG.R, so only it can answer differently for the same arguments.
 */
using NUtility.Shared;
using ThePit.Logic.Items;

namespace ThePit.Logic.Fighters
{
    /// <summary>
    /// All members are extension methods, so callers write race.HasMajorResist(damage) or
    /// fighter.CanUse(armor). When a method meets an enum value it does not list, it does one of
    /// two things depending on the method. It either returns a neutral answer (false, the text
    /// "NULL", or the enum's NULL member) or throws EnumValueException, so each caller has to know
    /// which kind it is calling.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Indexed [fighter, race] by the enums' integer values, with each dimension one longer
        /// than the matching PitConstants array. Cells the static constructor never sets hold null.
        /// Only the array reference is readonly; the cells are written by SetName, which only the
        /// static constructor calls. An enum value whose integer falls outside either dimension
        /// makes any read or write throw IndexOutOfRangeException.
        /// </summary>
        private static readonly string[,] _raceFighterNames = new string[PitConstants.FighterTypes.Length + 1, PitConstants.RaceTypes.Length + 1];

        /// <summary>
        /// Each damage type maps to a fixed set of races, and any race not listed for that type
        /// yields false. Example: GiantStorm with Lightning returns true. GiantStorm with Poison
        /// goes to the Poison case, compares against Skeleton and returns false. Checked across all
        /// four resist and vulnerability methods, no race and damage pair returns true from more
        /// than one of them. A race therefore never counts as both resisting and vulnerable, or as
        /// both major and minor, for the same damage.
        /// </summary>
        public static bool HasMajorResist(this RaceType race, DamageType damage)
        {
            switch (damage)
            {
                case DamageType.Lightning: return race == RaceType.GiantStorm;
                case DamageType.Fire: return race == RaceType.Demon || race == RaceType.GiantFire;
                case DamageType.Frost: return race == RaceType.GiantFrost;
                case DamageType.Poison: return race == RaceType.Skeleton;
                case DamageType.Disease: return race == RaceType.Zombie || race == RaceType.GiantStone;
                case DamageType.Holy: return race == RaceType.Lich;
            }
            // Reached for damage types that have no case above, because the switch has no default;
            // such types count as not resisted instead of throwing.
            return false;
        }
        /// <summary>
        /// Same shape as HasMajorResist but with its own table, mostly the golems and a few lesser
        /// races. Holy has no case here, so no race gets a minor Holy resistance. Zombie shows up
        /// in both resist tables, but for different types: Disease in the major table and Poison
        /// here.
        /// </summary>
        public static bool HasMinorResist(this RaceType race, DamageType damage)
        {
            switch (damage)
            {
                case DamageType.Lightning: return race == RaceType.GolemStorm;
                case DamageType.Fire: return race == RaceType.Succubus || race == RaceType.GolemFire;
                case DamageType.Frost: return race == RaceType.GolemIce;
                case DamageType.Poison: return race == RaceType.Zombie || race == RaceType.Cultist;
                case DamageType.Disease: return race == RaceType.GolemEarth;
            }
            return false;
        }

        /// <summary>
        /// Each element giant is vulnerable to one type: GiantFrost to Fire, GiantFire to Frost,
        /// GiantStone to Lightning and GiantStorm to Poison. Example: GiantFire with Frost returns
        /// true here. GiantFire with Fire returns false here but true from HasMajorResist.
        /// </summary>
        public static bool HasMajorVulnerability(this RaceType race, DamageType damage)
        {
            switch (damage)
            {
                case DamageType.Lightning: return race == RaceType.GiantStone;
                case DamageType.Fire: return race == RaceType.GiantFrost;
                case DamageType.Frost: return race == RaceType.GiantFire;
                case DamageType.Poison: return race == RaceType.GiantStorm;
                case DamageType.Disease: return race == RaceType.DarkElf;
                case DamageType.Holy: return race == RaceType.Vampire;
            }
            return false;
        }
        /// <summary>
        /// The golems mirror the giants one step down: GolemIce takes Fire, GolemFire takes Frost,
        /// GolemEarth takes Lightning and GolemStorm takes Disease. Poison has no case, so no race
        /// gets a minor Poison vulnerability. Holy names two races, Demon and Succubus, and each of
        /// them also resists Fire in one of the resist tables.
        /// </summary>
        public static bool HasMinorVulnerability(this RaceType race, DamageType damage)
        {
            switch (damage)
            {
                case DamageType.Lightning: return race == RaceType.GolemEarth;
                case DamageType.Fire: return race == RaceType.GolemIce;
                case DamageType.Frost: return race == RaceType.GolemFire;
                case DamageType.Disease: return race == RaceType.GolemStorm;
                case DamageType.Holy: return race == RaceType.Demon || race == RaceType.Succubus;
            }
            return false;
        }

        /// <summary>
        /// Each stat checks its own list, so a race can hold several bonuses. Vampire returns true
        /// for MaxHealth, Luck and Attack; DarkElf for Magic, Aim and Evasion; GiantHill for
        /// MaxHealth, Deflect and Evasion. Races that appear in no list, such as Human, return
        /// false for every stat. So does any stat without a case.
        /// </summary>
        public static bool HasStatBonus(this RaceType race, StatType stat)
        {
            switch (stat)
            {
                // MaxHealth goes to the five giant races plus Vampire, and Defense on the next
                // line to Zombie plus the four golems.
                case StatType.MaxHealth: return race == RaceType.GiantFrost || race == RaceType.GiantFire || race == RaceType.GiantStone || race == RaceType.GiantStorm || race == RaceType.GiantHill || race == RaceType.Vampire;
                case StatType.Defense: return race == RaceType.Zombie || race == RaceType.GolemEarth || race == RaceType.GolemFire || race == RaceType.GolemStorm || race == RaceType.GolemIce;
                case StatType.Magic: return race == RaceType.Lich || race == RaceType.DarkElf;
                case StatType.Luck: return race == RaceType.Succubus || race == RaceType.Vampire;
                case StatType.Attack: return race == RaceType.Demon || race == RaceType.Vampire;
                case StatType.Aim: return race == RaceType.Skeleton || race == RaceType.DarkElf;
                case StatType.Deflect: return race == RaceType.Skeleton || race == RaceType.GiantHill;
                case StatType.Evasion: return race == RaceType.Succubus || race == RaceType.GiantHill || race == RaceType.DarkElf;
            }
            return false;
        }

        /// <summary>
        /// Only InBattle and Deployed have display text. Every other status value gets the literal
        /// text "NULL" instead of an exception.
        /// </summary>
        public static string GetName(this FighterStatusType type)
        {
            switch (type)
            {
                case FighterStatusType.InBattle: return "In Battle";
                case FighterStatusType.Deployed: return "Deployed";
                default: return "NULL";
            }
        }

        /// <summary>
        /// C# runs the field initializer for _raceFighterNames before this body, and runs both
        /// before the first use of any member of the class. So the array already exists when
        /// SetName writes, and it is fully filled before any GetName reads. The calls come in one
        /// block per fighter class, each block listing the same races in the same order. A race
        /// that appears in no block, such as Huppopotamus, keeps null in every cell.
        /// </summary>
        static Extensions()
        {
            #region Set Race-Fighter Names
            // Hero block: every race listed gets the same title, so a Hero's name does not change
            // with race.
            SetName(FighterType.Hero, RaceType.Reaper, "Hero");
            SetName(FighterType.Hero, RaceType.Imp, "Hero");
            SetName(FighterType.Hero, RaceType.Homunculus, "Hero");
            SetName(FighterType.Hero, RaceType.Gargoyle, "Hero");
            SetName(FighterType.Hero, RaceType.Demon, "Hero");
            SetName(FighterType.Hero, RaceType.Succubus, "Hero");
            SetName(FighterType.Hero, RaceType.Gorgon, "Hero");
            SetName(FighterType.Hero, RaceType.Nymph, "Hero");
            SetName(FighterType.Hero, RaceType.Zombie, "Hero");
            SetName(FighterType.Hero, RaceType.Ghoul, "Hero");
            SetName(FighterType.Hero, RaceType.Wight, "Hero");
            SetName(FighterType.Hero, RaceType.Mummy, "Hero");
            SetName(FighterType.Hero, RaceType.Skeleton, "Hero");
            SetName(FighterType.Hero, RaceType.Lich, "Hero");
            SetName(FighterType.Hero, RaceType.GiantFrost, "Hero");
            SetName(FighterType.Hero, RaceType.GiantFire, "Hero");
            SetName(FighterType.Hero, RaceType.GiantStone, "Hero");
            SetName(FighterType.Hero, RaceType.GiantStorm, "Hero");
            SetName(FighterType.Hero, RaceType.GiantHill, "Hero");
            SetName(FighterType.Hero, RaceType.Human, "Hero");
            SetName(FighterType.Hero, RaceType.Cultist, "Hero");
            SetName(FighterType.Hero, RaceType.Barbarian, "Hero");
            SetName(FighterType.Hero, RaceType.Vampire, "Hero");
            SetName(FighterType.Hero, RaceType.Dwarf, "Hero");
            SetName(FighterType.Hero, RaceType.Halfling, "Hero");
            SetName(FighterType.Hero, RaceType.DarkElf, "Hero");
            SetName(FighterType.Hero, RaceType.HighElf, "Hero");
            SetName(FighterType.Hero, RaceType.WoodElf, "Hero");
            SetName(FighterType.Hero, RaceType.Gnome, "Hero");
            SetName(FighterType.Hero, RaceType.Drooge, "Hero");
            SetName(FighterType.Hero, RaceType.Goblin, "Hero");
            SetName(FighterType.Hero, RaceType.Hobgoblin, "Hero");
            SetName(FighterType.Hero, RaceType.Krolv, "Hero");
            SetName(FighterType.Hero, RaceType.Kobold, "Hero");
            SetName(FighterType.Hero, RaceType.Ogre, "Hero");
            SetName(FighterType.Hero, RaceType.Hissling, "Hero");
            SetName(FighterType.Hero, RaceType.Dragonite, "Hero");
            SetName(FighterType.Hero, RaceType.TrollIce, "Hero");
            SetName(FighterType.Hero, RaceType.TrollFire, "Hero");
            SetName(FighterType.Hero, RaceType.TrollStone, "Hero");
            SetName(FighterType.Hero, RaceType.TrollStorm, "Hero");
            SetName(FighterType.Hero, RaceType.TrollForest, "Hero");
            SetName(FighterType.Hero, RaceType.TrollCave, "Hero");
            SetName(FighterType.Hero, RaceType.Orc, "Hero");
            SetName(FighterType.Hero, RaceType.Werewolf, "Hero");
            SetName(FighterType.Hero, RaceType.Vultare, "Hero");
            SetName(FighterType.Hero, RaceType.Minotaur, "Hero");
            SetName(FighterType.Hero, RaceType.Cyclops, "Hero");
            SetName(FighterType.Hero, RaceType.ElementalEarth, "Hero");
            SetName(FighterType.Hero, RaceType.ElementalFire, "Hero");
            SetName(FighterType.Hero, RaceType.ElementalPoison, "Hero");
            SetName(FighterType.Hero, RaceType.ElementalDisease, "Hero");
            SetName(FighterType.Hero, RaceType.ElementalLightning, "Hero");
            SetName(FighterType.Hero, RaceType.ElementalCold, "Hero");
            SetName(FighterType.Hero, RaceType.GolemEarth, "Hero");
            SetName(FighterType.Hero, RaceType.GolemFire, "Hero");
            SetName(FighterType.Hero, RaceType.GolemStorm, "Hero");
            SetName(FighterType.Hero, RaceType.GolemIce, "Hero");
            // Mage block. Titles repeat across related races: the six troll races, Ogre, Mummy and
            // Cyclops all get "Magus", and the four golems get "Invoker". The Human entry, "Mage",
            // is what GetName(FighterType.Mage) returns.
            SetName(FighterType.Mage, RaceType.Reaper, "Ruiner");
            SetName(FighterType.Mage, RaceType.Imp, "Meddler");
            SetName(FighterType.Mage, RaceType.Homunculus, "Meddler");
            SetName(FighterType.Mage, RaceType.Gargoyle, "Augur");
            SetName(FighterType.Mage, RaceType.Demon, "Diabolist");
            SetName(FighterType.Mage, RaceType.Succubus, "Lamia");
            SetName(FighterType.Mage, RaceType.Gorgon, "Defiler");
            SetName(FighterType.Mage, RaceType.Nymph, "Beguiler");
            SetName(FighterType.Mage, RaceType.Zombie, "Malignant");
            SetName(FighterType.Mage, RaceType.Ghoul, "Malignant");
            SetName(FighterType.Mage, RaceType.Wight, "Phantasm");
            SetName(FighterType.Mage, RaceType.Mummy, "Magus");
            SetName(FighterType.Mage, RaceType.Skeleton, "Warlock");
            SetName(FighterType.Mage, RaceType.Lich, "Necromancer");
            SetName(FighterType.Mage, RaceType.GiantFrost, "Frostcaller");
            SetName(FighterType.Mage, RaceType.GiantFire, "Flamecaller");
            SetName(FighterType.Mage, RaceType.GiantStone, "Stonecaller");
            SetName(FighterType.Mage, RaceType.GiantStorm, "Thundercaller");
            SetName(FighterType.Mage, RaceType.GiantHill, "Earthcaller");
            SetName(FighterType.Mage, RaceType.Human, "Mage");
            SetName(FighterType.Mage, RaceType.Cultist, "Sorcerer");
            SetName(FighterType.Mage, RaceType.Barbarian, "Oracle");
            SetName(FighterType.Mage, RaceType.Vampire, "Bloodcaster");
            SetName(FighterType.Mage, RaceType.Dwarf, "Astronomer");
            SetName(FighterType.Mage, RaceType.Halfling, "Diviner");
            SetName(FighterType.Mage, RaceType.DarkElf, "Thaumaturge");
            SetName(FighterType.Mage, RaceType.HighElf, "Scribe");
            SetName(FighterType.Mage, RaceType.WoodElf, "Seer");
            SetName(FighterType.Mage, RaceType.Gnome, "Wizard");
            SetName(FighterType.Mage, RaceType.Drooge, "Invoker");
            SetName(FighterType.Mage, RaceType.Goblin, "Maniac");
            SetName(FighterType.Mage, RaceType.Hobgoblin, "Harrower");
            SetName(FighterType.Mage, RaceType.Krolv, "Disruptor");
            SetName(FighterType.Mage, RaceType.Kobold, "Disruptor");
            SetName(FighterType.Mage, RaceType.Ogre, "Magus");
            SetName(FighterType.Mage, RaceType.Hissling, "Evoker");
            SetName(FighterType.Mage, RaceType.Dragonite, "Evoker");
            SetName(FighterType.Mage, RaceType.TrollIce, "Magus");
            SetName(FighterType.Mage, RaceType.TrollFire, "Magus");
            SetName(FighterType.Mage, RaceType.TrollStone, "Magus");
            SetName(FighterType.Mage, RaceType.TrollStorm, "Magus");
            SetName(FighterType.Mage, RaceType.TrollForest, "Magus");
            SetName(FighterType.Mage, RaceType.TrollCave, "Magus");
            SetName(FighterType.Mage, RaceType.Orc, "Runecaster");
            SetName(FighterType.Mage, RaceType.Werewolf, "Lunatic");
            SetName(FighterType.Mage, RaceType.Vultare, "Theurgist");
            SetName(FighterType.Mage, RaceType.Minotaur, "Warlock");
            SetName(FighterType.Mage, RaceType.Cyclops, "Magus");
            SetName(FighterType.Mage, RaceType.ElementalEarth, "Wraith");
            SetName(FighterType.Mage, RaceType.ElementalFire, "Wraith");
            SetName(FighterType.Mage, RaceType.ElementalPoison, "Wraith");
            SetName(FighterType.Mage, RaceType.ElementalDisease, "Wraith");
            SetName(FighterType.Mage, RaceType.ElementalLightning, "Wraith");
            SetName(FighterType.Mage, RaceType.ElementalCold, "Wraith");
            SetName(FighterType.Mage, RaceType.GolemEarth, "Invoker");
            SetName(FighterType.Mage, RaceType.GolemFire, "Invoker");
            SetName(FighterType.Mage, RaceType.GolemStorm, "Invoker");
            SetName(FighterType.Mage, RaceType.GolemIce, "Invoker");
            // Archer block. The five giants share "Strider", the six elementals "Locus" and the
            // four golems "Sentry". Titles can also repeat across classes: "Sentry" is also the
            // Warrior title for Nymph and WoodElf, so a title alone does not identify a class.
            SetName(FighterType.Archer, RaceType.Reaper, "Hunter");
            SetName(FighterType.Archer, RaceType.Imp, "Archer");
            SetName(FighterType.Archer, RaceType.Homunculus, "Archer");
            SetName(FighterType.Archer, RaceType.Gargoyle, "Archer");
            SetName(FighterType.Archer, RaceType.Demon, "Hunter");
            SetName(FighterType.Archer, RaceType.Succubus, "Huntress");
            SetName(FighterType.Archer, RaceType.Gorgon, "Hunter");
            SetName(FighterType.Archer, RaceType.Nymph, "Warden");
            SetName(FighterType.Archer, RaceType.Zombie, "Archer");
            SetName(FighterType.Archer, RaceType.Ghoul, "Archer");
            SetName(FighterType.Archer, RaceType.Wight, "Archer");
            SetName(FighterType.Archer, RaceType.Mummy, "Archer");
            SetName(FighterType.Archer, RaceType.Skeleton, "Bowman");
            SetName(FighterType.Archer, RaceType.Lich, "Deadeye");
            SetName(FighterType.Archer, RaceType.GiantFrost, "Strider");
            SetName(FighterType.Archer, RaceType.GiantFire, "Strider");
            SetName(FighterType.Archer, RaceType.GiantStone, "Strider");
            SetName(FighterType.Archer, RaceType.GiantStorm, "Strider");
            SetName(FighterType.Archer, RaceType.GiantHill, "Strider");
            SetName(FighterType.Archer, RaceType.Human, "Archer");
            SetName(FighterType.Archer, RaceType.Cultist, "Archer");
            SetName(FighterType.Archer, RaceType.Barbarian, "Archer");
            SetName(FighterType.Archer, RaceType.Vampire, "Marksman");
            SetName(FighterType.Archer, RaceType.Dwarf, "Archer");
            SetName(FighterType.Archer, RaceType.Halfling, "Archer");
            SetName(FighterType.Archer, RaceType.DarkElf, "Sniper");
            SetName(FighterType.Archer, RaceType.HighElf, "Sniper");
            SetName(FighterType.Archer, RaceType.WoodElf, "Sniper");
            SetName(FighterType.Archer, RaceType.Gnome, "Archer");
            SetName(FighterType.Archer, RaceType.Drooge, "Sniper");
            SetName(FighterType.Archer, RaceType.Goblin, "Archer");
            SetName(FighterType.Archer, RaceType.Hobgoblin, "Archer");
            SetName(FighterType.Archer, RaceType.Krolv, "Trapper");
            SetName(FighterType.Archer, RaceType.Kobold, "Trapper");
            SetName(FighterType.Archer, RaceType.Ogre, "Nomad");
            SetName(FighterType.Archer, RaceType.Hissling, "Dervish");
            SetName(FighterType.Archer, RaceType.Dragonite, "Dervish");
            SetName(FighterType.Archer, RaceType.TrollIce, "Archer");
            SetName(FighterType.Archer, RaceType.TrollFire, "Archer");
            SetName(FighterType.Archer, RaceType.TrollStone, "Archer");
            SetName(FighterType.Archer, RaceType.TrollStorm, "Archer");
            SetName(FighterType.Archer, RaceType.TrollForest, "Archer");
            SetName(FighterType.Archer, RaceType.TrollCave, "Archer");
            SetName(FighterType.Archer, RaceType.Orc, "Marksman");
            SetName(FighterType.Archer, RaceType.Werewolf, "Archer");
            SetName(FighterType.Archer, RaceType.Vultare, "Outrider");
            SetName(FighterType.Archer, RaceType.Minotaur, "Nomad");
            SetName(FighterType.Archer, RaceType.Cyclops, "Nomad");
            SetName(FighterType.Archer, RaceType.ElementalEarth, "Locus");
            SetName(FighterType.Archer, RaceType.ElementalFire, "Locus");
            SetName(FighterType.Archer, RaceType.ElementalPoison, "Locus");
            SetName(FighterType.Archer, RaceType.ElementalDisease, "Locus");
            SetName(FighterType.Archer, RaceType.ElementalLightning, "Locus");
            SetName(FighterType.Archer, RaceType.ElementalCold, "Locus");
            SetName(FighterType.Archer, RaceType.GolemEarth, "Sentry");
            SetName(FighterType.Archer, RaceType.GolemFire, "Sentry");
            SetName(FighterType.Archer, RaceType.GolemStorm, "Sentry");
            SetName(FighterType.Archer, RaceType.GolemIce, "Sentry");
            // Rogue block. "Stalker" is used for both Demon and WoodElf, and "Thief" for Cultist,
            // Halfling and Gnome, so a title cannot be mapped back to a single race.
            SetName(FighterType.Rogue, RaceType.Reaper, "Corsair");
            SetName(FighterType.Rogue, RaceType.Imp, "Rascal");
            SetName(FighterType.Rogue, RaceType.Homunculus, "Scamp");
            SetName(FighterType.Rogue, RaceType.Gargoyle, "Rogue");
            SetName(FighterType.Rogue, RaceType.Demon, "Stalker");
            SetName(FighterType.Rogue, RaceType.Succubus, "Trickster");
            SetName(FighterType.Rogue, RaceType.Gorgon, "Rogue");
            SetName(FighterType.Rogue, RaceType.Nymph, "Sneak");
            SetName(FighterType.Rogue, RaceType.Zombie, "Prowler");
            SetName(FighterType.Rogue, RaceType.Ghoul, "Rogue");
            SetName(FighterType.Rogue, RaceType.Wight, "Rogue");
            SetName(FighterType.Rogue, RaceType.Mummy, "Rogue");
            SetName(FighterType.Rogue, RaceType.Skeleton, "Skulldugger");
            SetName(FighterType.Rogue, RaceType.Lich, "Assassin");
            SetName(FighterType.Rogue, RaceType.GiantFrost, "Bandit");
            SetName(FighterType.Rogue, RaceType.GiantFire, "Bandit");
            SetName(FighterType.Rogue, RaceType.GiantStone, "Bandit");
            SetName(FighterType.Rogue, RaceType.GiantStorm, "Bandit");
            SetName(FighterType.Rogue, RaceType.GiantHill, "Bandit");
            SetName(FighterType.Rogue, RaceType.Human, "Rogue");
            SetName(FighterType.Rogue, RaceType.Cultist, "Thief");
            SetName(FighterType.Rogue, RaceType.Barbarian, "Brigand");
            SetName(FighterType.Rogue, RaceType.Vampire, "Blackguard");
            SetName(FighterType.Rogue, RaceType.Dwarf, "Bandit");
            SetName(FighterType.Rogue, RaceType.Halfling, "Thief");
            SetName(FighterType.Rogue, RaceType.DarkElf, "Cutthroat");
            SetName(FighterType.Rogue, RaceType.HighElf, "Rake");
            SetName(FighterType.Rogue, RaceType.WoodElf, "Stalker");
            SetName(FighterType.Rogue, RaceType.Gnome, "Thief");
            SetName(FighterType.Rogue, RaceType.Drooge, "Cad");
            SetName(FighterType.Rogue, RaceType.Goblin, "Dastard");
            SetName(FighterType.Rogue, RaceType.Hobgoblin, "Cur");
            SetName(FighterType.Rogue, RaceType.Krolv, "Thug");
            SetName(FighterType.Rogue, RaceType.Kobold, "Thug");
            SetName(FighterType.Rogue, RaceType.Ogre, "Rogue");
            SetName(FighterType.Rogue, RaceType.Hissling, "Prowler");
            SetName(FighterType.Rogue, RaceType.Dragonite, "Prowler");
            SetName(FighterType.Rogue, RaceType.TrollIce, "Rogue");
            SetName(FighterType.Rogue, RaceType.TrollFire, "Rogue");
            SetName(FighterType.Rogue, RaceType.TrollStone, "Rogue");
            SetName(FighterType.Rogue, RaceType.TrollStorm, "Rogue");
            SetName(FighterType.Rogue, RaceType.TrollForest, "Rogue");
            SetName(FighterType.Rogue, RaceType.TrollCave, "Rogue");
            SetName(FighterType.Rogue, RaceType.Orc, "Outlaw");
            SetName(FighterType.Rogue, RaceType.Werewolf, "Rogue");
            SetName(FighterType.Rogue, RaceType.Vultare, "Pirate");
            SetName(FighterType.Rogue, RaceType.Minotaur, "Rogue");
            SetName(FighterType.Rogue, RaceType.Cyclops, "Rogue");
            SetName(FighterType.Rogue, RaceType.ElementalEarth, "Revenant");
            SetName(FighterType.Rogue, RaceType.ElementalFire, "Revenant");
            SetName(FighterType.Rogue, RaceType.ElementalPoison, "Revenant");
            SetName(FighterType.Rogue, RaceType.ElementalDisease, "Revenant");
            SetName(FighterType.Rogue, RaceType.ElementalLightning, "Revenant");
            SetName(FighterType.Rogue, RaceType.ElementalCold, "Revenant");
            SetName(FighterType.Rogue, RaceType.GolemEarth, "Footpad");
            SetName(FighterType.Rogue, RaceType.GolemFire, "Footpad");
            SetName(FighterType.Rogue, RaceType.GolemStorm, "Footpad");
            SetName(FighterType.Rogue, RaceType.GolemIce, "Footpad");
            // Warrior block. "Brute" covers the giants, the trolls, Ogre and Cyclops, and
            // "Enforcer" is shared by Vultare and the four golems.
            SetName(FighterType.Warrior, RaceType.Reaper, "Veteran");
            SetName(FighterType.Warrior, RaceType.Imp, "Bully");
            SetName(FighterType.Warrior, RaceType.Homunculus, "Bully");
            SetName(FighterType.Warrior, RaceType.Gargoyle, "Warrior");
            SetName(FighterType.Warrior, RaceType.Demon, "Invader");
            SetName(FighterType.Warrior, RaceType.Succubus, "Duelist");
            SetName(FighterType.Warrior, RaceType.Gorgon, "Slayer");
            SetName(FighterType.Warrior, RaceType.Nymph, "Sentry");
            SetName(FighterType.Warrior, RaceType.Zombie, "Soldier");
            SetName(FighterType.Warrior, RaceType.Ghoul, "Warrior");
            SetName(FighterType.Warrior, RaceType.Wight, "Warrior");
            SetName(FighterType.Warrior, RaceType.Mummy, "Warrior");
            SetName(FighterType.Warrior, RaceType.Skeleton, "Trooper");
            SetName(FighterType.Warrior, RaceType.Lich, "Ravager");
            SetName(FighterType.Warrior, RaceType.GiantFrost, "Brute");
            SetName(FighterType.Warrior, RaceType.GiantFire, "Brute");
            SetName(FighterType.Warrior, RaceType.GiantStone, "Brute");
            SetName(FighterType.Warrior, RaceType.GiantStorm, "Brute");
            SetName(FighterType.Warrior, RaceType.GiantHill, "Brute");
            SetName(FighterType.Warrior, RaceType.Human, "Warrior");
            SetName(FighterType.Warrior, RaceType.Cultist, "Warrior");
            SetName(FighterType.Warrior, RaceType.Barbarian, "Warrior");
            SetName(FighterType.Warrior, RaceType.Vampire, "Veteran");
            SetName(FighterType.Warrior, RaceType.Dwarf, "Veteran");
            SetName(FighterType.Warrior, RaceType.Halfling, "Soldier");
            SetName(FighterType.Warrior, RaceType.DarkElf, "Dragoon");
            SetName(FighterType.Warrior, RaceType.HighElf, "Sentinel");
            SetName(FighterType.Warrior, RaceType.WoodElf, "Sentry");
            SetName(FighterType.Warrior, RaceType.Gnome, "Soldier");
            SetName(FighterType.Warrior, RaceType.Drooge, "Grunt");
            SetName(FighterType.Warrior, RaceType.Goblin, "Grunt");
            SetName(FighterType.Warrior, RaceType.Hobgoblin, "Grunt");
            SetName(FighterType.Warrior, RaceType.Krolv, "Grunt");
            SetName(FighterType.Warrior, RaceType.Kobold, "Grunt");
            SetName(FighterType.Warrior, RaceType.Ogre, "Brute");
            SetName(FighterType.Warrior, RaceType.Hissling, "Brawler");
            SetName(FighterType.Warrior, RaceType.Dragonite, "Guard");
            SetName(FighterType.Warrior, RaceType.TrollIce, "Brute");
            SetName(FighterType.Warrior, RaceType.TrollFire, "Brute");
            SetName(FighterType.Warrior, RaceType.TrollStone, "Brute");
            SetName(FighterType.Warrior, RaceType.TrollStorm, "Brute");
            SetName(FighterType.Warrior, RaceType.TrollForest, "Brute");
            SetName(FighterType.Warrior, RaceType.TrollCave, "Brute");
            SetName(FighterType.Warrior, RaceType.Orc, "Berserker");
            SetName(FighterType.Warrior, RaceType.Werewolf, "Savage");
            SetName(FighterType.Warrior, RaceType.Vultare, "Enforcer");
            SetName(FighterType.Warrior, RaceType.Minotaur, "Savage");
            SetName(FighterType.Warrior, RaceType.Cyclops, "Brute");
            SetName(FighterType.Warrior, RaceType.ElementalEarth, "Eidolon");
            SetName(FighterType.Warrior, RaceType.ElementalFire, "Eidolon");
            SetName(FighterType.Warrior, RaceType.ElementalPoison, "Eidolon");
            SetName(FighterType.Warrior, RaceType.ElementalDisease, "Eidolon");
            SetName(FighterType.Warrior, RaceType.ElementalLightning, "Eidolon");
            SetName(FighterType.Warrior, RaceType.ElementalCold, "Eidolon");
            SetName(FighterType.Warrior, RaceType.GolemEarth, "Enforcer");
            SetName(FighterType.Warrior, RaceType.GolemFire, "Enforcer");
            SetName(FighterType.Warrior, RaceType.GolemStorm, "Enforcer");
            SetName(FighterType.Warrior, RaceType.GolemIce, "Enforcer");
            // Paladin block. The Human, Halfling and Gnome entries all read "Paladin". "Ronin"
            // covers the giants, the trolls, Ogre, Minotaur and Cyclops.
            SetName(FighterType.Paladin, RaceType.Reaper, "Zealot");
            SetName(FighterType.Paladin, RaceType.Imp, "Knight");
            SetName(FighterType.Paladin, RaceType.Homunculus, "Knight");
            SetName(FighterType.Paladin, RaceType.Gargoyle, "Knight");
            SetName(FighterType.Paladin, RaceType.Demon, "Zealot");
            SetName(FighterType.Paladin, RaceType.Succubus, "Advocate");
            SetName(FighterType.Paladin, RaceType.Gorgon, "Justicar");
            SetName(FighterType.Paladin, RaceType.Nymph, "Ascetic");
            SetName(FighterType.Paladin, RaceType.Zombie, "Knight");
            SetName(FighterType.Paladin, RaceType.Ghoul, "Knight");
            SetName(FighterType.Paladin, RaceType.Wight, "Knight");
            SetName(FighterType.Paladin, RaceType.Mummy, "Knight");
            SetName(FighterType.Paladin, RaceType.Skeleton, "Knight");
            SetName(FighterType.Paladin, RaceType.Lich, "Avenger");
            SetName(FighterType.Paladin, RaceType.GiantFrost, "Ronin");
            SetName(FighterType.Paladin, RaceType.GiantFire, "Ronin");
            SetName(FighterType.Paladin, RaceType.GiantStone, "Ronin");
            SetName(FighterType.Paladin, RaceType.GiantStorm, "Ronin");
            SetName(FighterType.Paladin, RaceType.GiantHill, "Ronin");
            SetName(FighterType.Paladin, RaceType.Human, "Paladin");
            SetName(FighterType.Paladin, RaceType.Cultist, "Zealot");
            SetName(FighterType.Paladin, RaceType.Barbarian, "Crusader");
            SetName(FighterType.Paladin, RaceType.Vampire, "Inquisitor");
            SetName(FighterType.Paladin, RaceType.Dwarf, "Templar");
            SetName(FighterType.Paladin, RaceType.Halfling, "Paladin");
            SetName(FighterType.Paladin, RaceType.DarkElf, "Cavalier");
            SetName(FighterType.Paladin, RaceType.HighElf, "Herald");
            SetName(FighterType.Paladin, RaceType.WoodElf, "Defender");
            SetName(FighterType.Paladin, RaceType.Gnome, "Paladin");
            SetName(FighterType.Paladin, RaceType.Drooge, "Fanatic");
            SetName(FighterType.Paladin, RaceType.Goblin, "Fanatic");
            SetName(FighterType.Paladin, RaceType.Hobgoblin, "Fanatic");
            SetName(FighterType.Paladin, RaceType.Krolv, "Fanatic");
            SetName(FighterType.Paladin, RaceType.Kobold, "Fanatic");
            SetName(FighterType.Paladin, RaceType.Ogre, "Ronin");
            SetName(FighterType.Paladin, RaceType.Hissling, "Champion");
            SetName(FighterType.Paladin, RaceType.Dragonite, "Justicar");
            SetName(FighterType.Paladin, RaceType.TrollIce, "Ronin");
            SetName(FighterType.Paladin, RaceType.TrollFire, "Ronin");
            SetName(FighterType.Paladin, RaceType.TrollStone, "Ronin");
            SetName(FighterType.Paladin, RaceType.TrollStorm, "Ronin");
            SetName(FighterType.Paladin, RaceType.TrollForest, "Ronin");
            SetName(FighterType.Paladin, RaceType.TrollCave, "Ronin");
            SetName(FighterType.Paladin, RaceType.Orc, "Regulator");
            SetName(FighterType.Paladin, RaceType.Werewolf, "Knight");
            SetName(FighterType.Paladin, RaceType.Vultare, "Arbiter");
            SetName(FighterType.Paladin, RaceType.Minotaur, "Ronin");
            SetName(FighterType.Paladin, RaceType.Cyclops, "Ronin");
            SetName(FighterType.Paladin, RaceType.ElementalEarth, "Incarnate");
            SetName(FighterType.Paladin, RaceType.ElementalFire, "Incarnate");
            SetName(FighterType.Paladin, RaceType.ElementalPoison, "Incarnate");
            SetName(FighterType.Paladin, RaceType.ElementalDisease, "Incarnate");
            SetName(FighterType.Paladin, RaceType.ElementalLightning, "Incarnate");
            SetName(FighterType.Paladin, RaceType.ElementalCold, "Incarnate");
            SetName(FighterType.Paladin, RaceType.GolemEarth, "Sentinel");
            SetName(FighterType.Paladin, RaceType.GolemFire, "Sentinel");
            SetName(FighterType.Paladin, RaceType.GolemStorm, "Sentinel");
            SetName(FighterType.Paladin, RaceType.GolemIce, "Sentinel");
            // Healer block. Its Human entry, "Healer", is what GetName(FighterType.Healer)
            // returns. "Mender" is used both for Imp and Homunculus and for the four golems.
            SetName(FighterType.Healer, RaceType.Reaper, "Apostate");
            SetName(FighterType.Healer, RaceType.Imp, "Mender");
            SetName(FighterType.Healer, RaceType.Homunculus, "Mender");
            SetName(FighterType.Healer, RaceType.Gargoyle, "Healer");
            SetName(FighterType.Healer, RaceType.Demon, "Apostate");
            SetName(FighterType.Healer, RaceType.Succubus, "Empath");
            SetName(FighterType.Healer, RaceType.Gorgon, "Healer");
            SetName(FighterType.Healer, RaceType.Nymph, "Druid");
            SetName(FighterType.Healer, RaceType.Zombie, "Corpsman");
            SetName(FighterType.Healer, RaceType.Ghoul, "Healer");
            SetName(FighterType.Healer, RaceType.Wight, "Healer");
            SetName(FighterType.Healer, RaceType.Mummy, "Healer");
            SetName(FighterType.Healer, RaceType.Skeleton, "Medic");
            SetName(FighterType.Healer, RaceType.Lich, "Doctor");
            SetName(FighterType.Healer, RaceType.GiantFrost, "Shaman");
            SetName(FighterType.Healer, RaceType.GiantFire, "Shaman");
            SetName(FighterType.Healer, RaceType.GiantStone, "Shaman");
            SetName(FighterType.Healer, RaceType.GiantStorm, "Shaman");
            SetName(FighterType.Healer, RaceType.GiantHill, "Shaman");
            SetName(FighterType.Healer, RaceType.Human, "Healer");
            SetName(FighterType.Healer, RaceType.Cultist, "Cleric");
            SetName(FighterType.Healer, RaceType.Barbarian, "Shamnan");
            SetName(FighterType.Healer, RaceType.Vampire, "Bloodletter");
            SetName(FighterType.Healer, RaceType.Dwarf, "Cleric");
            SetName(FighterType.Healer, RaceType.Halfling, "Pilgrim");
            SetName(FighterType.Healer, RaceType.DarkElf, "Physician");
            SetName(FighterType.Healer, RaceType.HighElf, "Surgeon");
            SetName(FighterType.Healer, RaceType.WoodElf, "Druid");
            SetName(FighterType.Healer, RaceType.Gnome, "Pilgrim");
            SetName(FighterType.Healer, RaceType.Drooge, "Shaman");
            SetName(FighterType.Healer, RaceType.Goblin, "Shaman");
            SetName(FighterType.Healer, RaceType.Hobgoblin, "Shaman");
            SetName(FighterType.Healer, RaceType.Krolv, "Healer");
            SetName(FighterType.Healer, RaceType.Kobold, "Healer");
            SetName(FighterType.Healer, RaceType.Ogre, "Healer");
            SetName(FighterType.Healer, RaceType.Hissling, "Monk");
            SetName(FighterType.Healer, RaceType.Dragonite, "Monk");
            SetName(FighterType.Healer, RaceType.TrollIce, "Healer");
            SetName(FighterType.Healer, RaceType.TrollFire, "Healer");
            SetName(FighterType.Healer, RaceType.TrollStone, "Healer");
            SetName(FighterType.Healer, RaceType.TrollStorm, "Healer");
            SetName(FighterType.Healer, RaceType.TrollForest, "Healer");
            SetName(FighterType.Healer, RaceType.TrollCave, "Healer");
            SetName(FighterType.Healer, RaceType.Orc, "Healer");
            SetName(FighterType.Healer, RaceType.Werewolf, "Adept");
            SetName(FighterType.Healer, RaceType.Vultare, "Acolyte");
            SetName(FighterType.Healer, RaceType.Minotaur, "Healer");
            SetName(FighterType.Healer, RaceType.Cyclops, "Healer");
            SetName(FighterType.Healer, RaceType.ElementalEarth, "Spirit");
            SetName(FighterType.Healer, RaceType.ElementalFire, "Spirit");
            SetName(FighterType.Healer, RaceType.ElementalPoison, "Spirit");
            SetName(FighterType.Healer, RaceType.ElementalDisease, "Spirit");
            SetName(FighterType.Healer, RaceType.ElementalLightning, "Spirit");
            SetName(FighterType.Healer, RaceType.ElementalCold, "Spirit");
            SetName(FighterType.Healer, RaceType.GolemEarth, "Mender");
            SetName(FighterType.Healer, RaceType.GolemFire, "Mender");
            SetName(FighterType.Healer, RaceType.GolemStorm, "Mender");
            SetName(FighterType.Healer, RaceType.GolemIce, "Mender");
            #endregion
        }
        /// <summary>
        /// Display name for a race on its own, independent of class. Two-part enum names are shown
        /// with the parts reversed, so GiantFrost shows as "Frost Giant" and TrollCave as "Cave
        /// Troll". Huppopotamus has a name here even though the static constructor gives it no
        /// class titles. Any value not listed returns the literal "NULL".
        /// </summary>
        public static string GetName(this RaceType type)
        {
            switch (type)
            {
                case RaceType.Reaper: return "Reaper";
                case RaceType.Imp: return "Imp";
                case RaceType.Homunculus: return "Homunculus";
                case RaceType.Gargoyle: return "Gargoyle";
                case RaceType.Demon: return "Demon";
                case RaceType.Gorgon: return "Gorgon";
                case RaceType.Succubus: return "Succubus";
                case RaceType.Nymph: return "Nymph";
                case RaceType.Zombie: return "Zombie";
                case RaceType.Ghoul: return "Ghoul";
                case RaceType.Wight: return "Wight";
                case RaceType.Mummy: return "Mummy";
                case RaceType.Skeleton: return "Skeleton";
                case RaceType.Lich: return "Lich";
                case RaceType.GiantFrost: return "Frost Giant";
                case RaceType.GiantFire: return "Fire Giant";
                case RaceType.GiantStone: return "Stone Giant";
                case RaceType.GiantStorm: return "Storm Giant";
                case RaceType.GiantHill: return "Hill Giant";
                case RaceType.Human: return "Human";
                case RaceType.Cultist: return "Cultist";
                case RaceType.Barbarian: return "Barbarian";
                case RaceType.Vampire: return "Vampire";
                case RaceType.Dwarf: return "Dwarf";
                case RaceType.Halfling: return "Halfling";
                case RaceType.DarkElf: return "Dark Elf";
                case RaceType.HighElf: return "High Elf";
                case RaceType.WoodElf: return "Wood Elf";
                case RaceType.Gnome: return "Gnome";
                case RaceType.Drooge: return "Drouge";
                case RaceType.Goblin: return "Goblin";
                case RaceType.Hobgoblin: return "Hobgoblin";
                case RaceType.Krolv: return "Krolv";
                case RaceType.Kobold: return "Kobold";
                case RaceType.Ogre: return "Ogre";
                case RaceType.Hissling: return "Hissling";
                case RaceType.Dragonite: return "Dragonite";
                case RaceType.TrollIce: return "Ice Troll";
                case RaceType.TrollFire: return "Fire Troll";
                case RaceType.TrollStone: return "Stone Troll";
                case RaceType.TrollStorm: return "Storm Troll";
                case RaceType.TrollForest: return "Forest Troll";
                case RaceType.TrollCave: return "Cave Troll";
                case RaceType.Orc: return "Orc";
                case RaceType.Werewolf: return "Werewolf";
                case RaceType.Vultare: return "Vultare";
                case RaceType.Minotaur: return "Minotaur";
                case RaceType.Cyclops: return "Cyclops";
                case RaceType.ElementalEarth: return "Earth Elemental";
                case RaceType.ElementalFire: return "Fire Elemental";
                case RaceType.ElementalPoison: return "Poison Elemental";
                case RaceType.ElementalDisease: return "Disease Elemental";
                case RaceType.ElementalLightning: return "Lightning Elemental";
                case RaceType.ElementalCold: return "Cold Elemental";
                case RaceType.GolemEarth: return "Earth Golem";
                case RaceType.GolemFire: return "Fire Golem";
                case RaceType.GolemStorm: return "Storm Golem";
                case RaceType.GolemIce: return "Ice Golem";
                case RaceType.Huppopotamus: return "Huppo";
                default: return "NULL";
            }
        }

        /// <summary>
        /// Returns Male for the first group of races, Female only for Nymph and Succubus, and
        /// SexType.NULL for every other race. For example, Human, Zombie, Vampire, Cultist and the
        /// elf races all return NULL rather than either sex.
        /// </summary>
        public static SexType GetRequiredSex(this RaceType race)
        {
            switch (race)
            {
                // The stacked case labels all share the single return Male at the end of the
                // group. A race can sit in only one group, because C# forbids duplicate case
                // labels in a switch.
                case RaceType.Reaper:
                case RaceType.Imp:
                case RaceType.Homunculus:
                case RaceType.Gargoyle:
                case RaceType.Demon:
                case RaceType.Gorgon:
                case RaceType.Ghoul:
                case RaceType.Wight:
                case RaceType.Mummy:
                case RaceType.Skeleton:
                case RaceType.Lich:
                case RaceType.GiantFrost:
                case RaceType.GiantFire:
                case RaceType.GiantStone:
                case RaceType.GiantStorm:
                case RaceType.GiantHill:
                case RaceType.TrollIce:
                case RaceType.TrollFire:
                case RaceType.TrollStone:
                case RaceType.TrollStorm:
                case RaceType.TrollForest:
                case RaceType.TrollCave:
                case RaceType.Drooge:
                case RaceType.Krolv:
                case RaceType.Ogre:
                case RaceType.Hissling:
                case RaceType.Dragonite:
                case RaceType.Werewolf:
                case RaceType.Minotaur:
                case RaceType.Cyclops:
                case RaceType.ElementalEarth:
                case RaceType.ElementalFire:
                case RaceType.ElementalPoison:
                case RaceType.ElementalDisease:
                case RaceType.ElementalLightning:
                case RaceType.ElementalCold:
                case RaceType.GolemEarth:
                case RaceType.GolemFire:
                case RaceType.GolemStorm:
                case RaceType.GolemIce:
                    return SexType.Male;
                case RaceType.Nymph:
                case RaceType.Succubus:
                    return SexType.Female;
            }
            return SexType.NULL;
        }
        /// <summary>
        /// Groups races by element. The listed fire races give Fire, the undead races and
        /// ElementalDisease give Disease, and HighElf alone gives Holy. Races not listed, such as
        /// Human, Gargoyle, GiantStone, GiantHill and GolemEarth, return EnchantType.NULL. That is
        /// the same value CanUse(weapon, enchant) rejects for weapons whose RequiresEnchant is
        /// true.
        /// </summary>
        public static EnchantType GetEnchantAffinity(this RaceType race)
        {
            switch (race)
            {
                // Stacked labels share each return, and duplicate labels are a compile error, so
                // each race listed here has exactly one affinity.
                case RaceType.Reaper:
                case RaceType.Imp:
                case RaceType.Homunculus:
                case RaceType.Demon:
                case RaceType.Succubus:
                case RaceType.GiantFire:
                case RaceType.TrollFire:
                case RaceType.Dragonite:
                case RaceType.ElementalFire:
                case RaceType.GolemFire:
                    return EnchantType.Fire;
                case RaceType.Gorgon:
                case RaceType.TrollForest:
                case RaceType.DarkElf:
                case RaceType.ElementalPoison:
                    return EnchantType.Poison;
                case RaceType.HighElf:
                    return EnchantType.Holy;
                case RaceType.Zombie:
                case RaceType.Ghoul:
                case RaceType.Wight:
                case RaceType.Mummy:
                case RaceType.Skeleton:
                case RaceType.Lich:
                case RaceType.ElementalDisease:
                    return EnchantType.Disease;
                case RaceType.GiantStorm:
                case RaceType.TrollStorm:
                case RaceType.ElementalLightning:
                case RaceType.GolemStorm:
                    return EnchantType.Lightning;
                case RaceType.GiantFrost:
                case RaceType.TrollIce:
                case RaceType.ElementalCold:
                case RaceType.GolemIce:
                    return EnchantType.Frost;
            }
            return EnchantType.NULL;
        }
        /// <summary>
        /// Unlike the other race methods, this one has no neutral fallback. The default label is
        /// written first, but as in any C# switch it is taken only when no case matches, and then
        /// it throws EnumValueException. Huppopotamus appears in no case, so it throws here. Every
        /// race named in the static constructor maps to exactly one pedestal. Gargoyle and Gorgon
        /// go to Fire, and Succubus goes to Evil even though GetEnchantAffinity gives it Fire.
        /// </summary>
        public static FighterPortraitPedestal GetDefaultPedestal(this RaceType race)
        {
            switch (race)
            {
                default: throw new EnumValueException();
                // Human, Dwarf and Halfling are the only races given the Good pedestal.
                case RaceType.Human:
                case RaceType.Dwarf:
                case RaceType.Halfling:
                    return FighterPortraitPedestal.Good;
                case RaceType.GiantHill:
                case RaceType.TrollForest:
                case RaceType.TrollCave:
                case RaceType.Barbarian:
                case RaceType.DarkElf:
                case RaceType.Gnome:
                case RaceType.Drooge:
                case RaceType.Goblin:
                case RaceType.Hobgoblin:
                case RaceType.Krolv:
                case RaceType.Kobold:
                case RaceType.Ogre:
                case RaceType.Hissling:
                case RaceType.Dragonite:
                case RaceType.Orc:
                case RaceType.Vultare:
                case RaceType.Minotaur:
                case RaceType.Cyclops:
                    return FighterPortraitPedestal.Battle;
                case RaceType.Succubus:
                case RaceType.Zombie:
                case RaceType.Ghoul:
                case RaceType.Wight:
                case RaceType.Mummy:
                case RaceType.Skeleton:
                case RaceType.Lich:
                case RaceType.Cultist:
                case RaceType.Vampire:
                case RaceType.Werewolf:
                case RaceType.ElementalPoison:
                case RaceType.ElementalDisease:
                    return FighterPortraitPedestal.Evil;
                case RaceType.Nymph:
                case RaceType.GiantStone:
                case RaceType.TrollStone:
                case RaceType.HighElf:
                case RaceType.WoodElf:
                case RaceType.ElementalEarth:
                case RaceType.GolemEarth:
                    return FighterPortraitPedestal.Nature;
                case RaceType.Reaper:
                case RaceType.Imp:
                case RaceType.Homunculus:
                case RaceType.Gargoyle:
                case RaceType.Demon:
                case RaceType.Gorgon:
                case RaceType.GiantFire:
                case RaceType.TrollFire:
                case RaceType.ElementalFire:
                case RaceType.GolemFire:
                    return FighterPortraitPedestal.Fire;
                case RaceType.GiantStorm:
                case RaceType.TrollStorm:
                case RaceType.ElementalLightning:
                case RaceType.GolemStorm:
                    return FighterPortraitPedestal.Lightning;
                case RaceType.GiantFrost:
                case RaceType.TrollIce:
                case RaceType.ElementalCold:
                case RaceType.GolemIce:
                    return FighterPortraitPedestal.Ice;
            }
        }

        /// <summary>
        /// Writes one cell, using the casts of both enums to int as indices. A second call for the
        /// same pair would overwrite the first.
        /// </summary>
        private static void SetName(FighterType fighter, RaceType race, string name) => _raceFighterNames[(int)fighter, (int)race] = name;
        /// <summary>
        /// Reads the cell the static constructor set. For a pair never set it returns null, unlike
        /// GetName(RaceType), which returns the text "NULL". Example: GetName(FighterType.Rogue,
        /// RaceType.Vultare) returns "Pirate".
        /// </summary>
        public static string GetName(this FighterType fighter, RaceType race) => _raceFighterNames[(int)fighter, (int)race];
        /// <summary>
        /// A class name without a race is its Human title: Mage gives "Mage", Paladin gives
        /// "Paladin" and Hero gives "Hero".
        /// </summary>
        public static string GetName(this FighterType fighter) => fighter.GetName(RaceType.Human);

        /// <summary>
        /// Each ability check is a plain class comparison. Only Rogue can shadow-step; Archer,
        /// Rogue and Healer can evade; only Mage can blink; only Warrior can taunt. Hero and
        /// Paladin pass none of these four checks.
        /// </summary>
        public static bool CanShadowStep(this FighterType fighter) => fighter == FighterType.Rogue;
        public static bool CanCombatEvade(this FighterType fighter) => fighter == FighterType.Archer || fighter == FighterType.Rogue || fighter == FighterType.Healer;
        public static bool CanCombatBlink(this FighterType fighter) => fighter == FighterType.Mage;
        public static bool CanTaunt(this FighterType fighter) => fighter == FighterType.Warrior;

        /// <summary>
        /// Picks a class's starting armor. For every class other than Hero, the weapon, enchant and
        /// isNpc arguments are ignored. Mage, Healer and any unlisted value fall to the default and
        /// get Cloth. Checked case by case, each armor returned for the seven named classes passes
        /// CanUse(fighter, armor) for the same fighter. So the default never hands a named class
        /// armor it cannot wear.
        /// </summary>
        public static ArmorType GetDefaultArmor(this FighterType fighter, WeaponType mainWeapon, EnchantType mainWeaponEnchant, bool isNpc)
        {
            switch (fighter)
            {
                default: return ArmorType.Cloth;
                case FighterType.Archer:
                case FighterType.Rogue: return ArmorType.Leather;
                case FighterType.Warrior: return ArmorType.Mail;
                case FighterType.Paladin: return ArmorType.Plate;
                case FighterType.Hero:
                    // A Hero whose main weapon reports UsesMagicStat for this enchant gets Cloth,
                    // NPC or not. This test runs before the NPC test, so it wins for both kinds of
                    // Hero.
                    if (mainWeapon.UsesMagicStat(mainWeaponEnchant))
                        return ArmorType.Cloth;
                    else if (!isNpc)
                        return ArmorType.Plate;
                    // Only NPC Heroes whose weapon failed the UsesMagicStat test reach this draw,
                    // since player Heroes already returned Plate. A result of 1 gives Mail and 2
                    // gives Plate. Any other result, including 0, falls to the default and gives
                    // Leather, so every draw yields an armor.
                    switch (RNG.R.Next(3))
                    {
                        default: return ArmorType.Leather;
                        case 1: return ArmorType.Mail;
                        case 2: return ArmorType.Plate;
                    }
            }
        }
        /// <summary>
        /// Returns a pattern rather than a finished file name, and the {0} slot must be filled
        /// before use. For example, string.Format("icon_class_mage{0}.png", 1) gives
        /// "icon_class_mage1.png". Any fighter value other than the seven listed throws
        /// EnumValueException.
        /// </summary>
        public static string GetIconFileName(this FighterType fighter)
        {
            switch (fighter)
            {
                default: throw new EnumValueException();
                case FighterType.Hero: return "icon_class_hero{0}.png";
                case FighterType.Mage: return "icon_class_mage{0}.png";
                case FighterType.Archer: return "icon_class_archer{0}.png";
                case FighterType.Rogue: return "icon_class_rogue{0}.png";
                case FighterType.Warrior: return "icon_class_warrior{0}.png";
                case FighterType.Paladin: return "icon_class_paladin{0}.png";
                case FighterType.Healer: return "icon_class_healer{0}.png";
            }
        }
        /// <summary>
        /// The switch is keyed on armor, so each case lists the classes allowed to wear it. Read
        /// across the cases: Mage and Healer wear only Cloth; Rogue wears Cloth and Leather; Archer
        /// wears Cloth, Leather and Mail; Warrior wears Leather and Mail; Paladin wears Mail and
        /// Plate; Hero wears all four. An armor value outside these four throws EnumValueException,
        /// while an unlisted fighter value just gets false.
        /// </summary>
        public static bool CanUse(this FighterType fighter, ArmorType armor)
        {
            switch (armor)
            {
                default: throw new EnumValueException();
                case ArmorType.Cloth: return fighter == FighterType.Hero || fighter == FighterType.Mage || fighter == FighterType.Archer || fighter == FighterType.Rogue || fighter == FighterType.Healer;
                case ArmorType.Leather: return fighter == FighterType.Hero || fighter == FighterType.Archer || fighter == FighterType.Rogue || fighter == FighterType.Warrior;
                case ArmorType.Mail: return fighter == FighterType.Hero || fighter == FighterType.Archer || fighter == FighterType.Warrior || fighter == FighterType.Paladin;
                case ArmorType.Plate: return fighter == FighterType.Hero || fighter == FighterType.Paladin;
            }
        }
        /// <summary>
        /// Three gates run in order. First, a weapon whose RequiresEnchant is true is refused when
        /// enchant is EnchantType.NULL, for every class including Hero. Second, a weapon whose
        /// IsNotClassSpecific is true is allowed for any class. That gate runs before the fighter
        /// switch, so even an unlisted fighter value gets true instead of an exception. Only then
        /// does the class table decide. A weapon missing from a class's inner switch breaks out to
        /// the final false.
        /// </summary>
        public static bool CanUse(this FighterType fighter, WeaponType weapon, EnchantType enchant)
        {
            if (enchant == EnchantType.NULL && weapon.RequiresEnchant())
                return false;

            if (weapon.IsNotClassSpecific())
                return true;

            switch (fighter)
            {
                // An unlisted fighter throws only for weapons that are class-specific, because the
                // two earlier gates return first for the others.
                default: throw new EnumValueException();
                // Hero accepts any weapon that got past the enchant gate, whatever its kind or
                // enchant.
                case FighterType.Hero:
                    return true;
                // Mage takes Wand, Staff, Talisman and Brarator under any enchant except Holy.
                // This mirrors Healer, which needs Holy on the same four. Example: Staff with Fire
                // gives true for Mage and false for Healer, and Staff with Holy gives the reverse.
                case FighterType.Mage:
                    switch (weapon)
                    {
                        case WeaponType.Wand:
                        case WeaponType.Staff:
                        case WeaponType.Talisman:
                        case WeaponType.Brarator: return enchant != EnchantType.Holy;
                        // Flasks are split by enchant between three classes: Mage takes Fire,
                        // Frost and Lightning, Rogue takes Poison and Disease, and Healer takes
                        // Holy. No single enchant lets two of these classes use the same flask;
                        // only Hero takes them all.
                        case WeaponType.Flask: return enchant == EnchantType.Fire || enchant == EnchantType.Frost || enchant == EnchantType.Lightning;
                    }
                    break;
                // Archer's list ignores the enchant. Greatbow and Arbalest appear in no other
                // class list, while ThrowingAxe also appears for Rogue and Warrior.
                case FighterType.Archer:
                    switch (weapon)
                    {
                        case WeaponType.ThrowingAxe:
                        case WeaponType.Shortbow:
                        case WeaponType.Longbow:
                        case WeaponType.Greatbow:
                        case WeaponType.Crossbow:
                        case WeaponType.Arbalest: return true;
                    }
                    break;
                // Flask is the only entry in Rogue's list that depends on the enchant. Dagger,
                // Dart and Spear appear in no other class list.
                case FighterType.Rogue:
                    switch (weapon)
                    {
                        case WeaponType.Clawfist:
                        case WeaponType.Dagger:
                        case WeaponType.Knuckleduster:
                        case WeaponType.Rapier:
                        case WeaponType.Spear:
                        case WeaponType.Mace:
                        case WeaponType.Blackjack:
                        case WeaponType.Dart:
                        case WeaponType.ThrowingAxe:
                        case WeaponType.Shortbow:
                        case WeaponType.Longbow:
                        case WeaponType.Crossbow: return true;
                        case WeaponType.Flask: return enchant == EnchantType.Poison || enchant == EnchantType.Disease;
                    }
                    break;
                // Warrior shares Clawfist, Knuckleduster, Rapier, Blackjack, ThrowingAxe, Longbow
                // and Crossbow with Rogue. It shares Morningstar, Katana, Longsword, Battleaxe,
                // Lance and KiteShield with Paladin. Mace is accepted by Rogue, Warrior and
                // Paladin alike, and no enchant test applies here.
                case FighterType.Warrior:
                    switch (weapon)
                    {
                        case WeaponType.Clawfist:
                        case WeaponType.Knuckleduster:
                        case WeaponType.Rapier:
                        case WeaponType.Mace:
                        case WeaponType.Blackjack:
                        case WeaponType.Morningstar:
                        case WeaponType.Katana:
                        case WeaponType.Longsword:
                        case WeaponType.Battleaxe:
                        case WeaponType.Lance:
                        case WeaponType.ThrowingAxe:
                        case WeaponType.Longbow:
                        case WeaponType.Crossbow:
                        case WeaponType.KiteShield: return true;
                    }
                    break;
                // Paladin alone takes Greatsword, Maul and WallShield, and takes none of the bow
                // or crossbow entries.
                case FighterType.Paladin:
                    switch (weapon)
                    {
                        case WeaponType.Mace:
                        case WeaponType.Morningstar:
                        case WeaponType.Katana:
                        case WeaponType.Longsword:
                        case WeaponType.Battleaxe:
                        case WeaponType.Lance:
                        case WeaponType.Greatsword:
                        case WeaponType.Maul:
                        case WeaponType.KiteShield:
                        case WeaponType.WallShield: return true;
                    }
                    break;
                // Every Healer entry, Flask included, requires a Holy enchant. A Healer with any
                // other enchant can use only weapons that passed the IsNotClassSpecific gate.
                case FighterType.Healer:
                    switch (weapon)
                    {
                        case WeaponType.Wand:
                        case WeaponType.Staff:
                        case WeaponType.Flask:
                        case WeaponType.Talisman:
                        case WeaponType.Brarator: return enchant == EnchantType.Holy;
                    }
                    break;
            }
            // Reached only through a break, after a class's inner switch found no case for the
            // weapon. The weapon is then refused rather than raising an exception.
            return false;
        }
    }
}
