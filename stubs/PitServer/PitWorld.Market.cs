// Stand-in for the game server's world and database (stubs/PitServer): what the fighter, item and
// market jobs of an account's player need beside the rest of the world (see PitWorld.cs), and what a hire and a search add.
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Stubs.Server
{
    public partial class PitWorld
    {
        // The race a hire of each type gets (in FighterType's order): a human warrior as the recruit Aldo, else as the world's fighters.
        private static readonly RaceType[] HIRED_RACES =
            { RaceType.Human, RaceType.Human, RaceType.HighElf, RaceType.WoodElf, RaceType.Halfling, RaceType.Human, RaceType.Dwarf, RaceType.Gnome };

        #region Public Methods

        /// <summary>
        /// A common Level 1 fighter of that type for the player, named after its class (marked if hardcore).
        /// </summary>
        public PitFighter HireFighter(PitPlayer player, FighterType type, bool isHardcore)
        {
            RaceType race = HIRED_RACES[(int) type];
            var fighter = CreateFighter(player, type.GetName(race), type, race, 0, RarityType.R1);
            fighter.IsHardcore = isHardcore;
            PitUtility.AssertHardcoreFighterName(fighter);
            return fighter;
        }

        /// <summary>
        /// What a squad's search finds: a dagger of the dungeon's level, in the player's inventory.
        /// </summary>
        public PitItem FindLoot(PitSquad squad)
        {
            return CreateWeapon(squad.Player, "Found Dagger", WeaponType.Dagger, squad.MyDungeon.Level);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A fresh human recruit, a free dwarf, a fighter of theirs for sale, a bound sword, a room for one more hire.
        /// </summary>
        private void AddMarketGoods(PitPlayer player)
        {
            CreateFighter(player, "Aldo", FighterType.Warrior, RaceType.Human, 0, RarityType.R1);
            CreateFighter(player, "Tarn", FighterType.Paladin, RaceType.Dwarf, 2500, RarityType.R2);
            CreateFighter(player, "Nyra", FighterType.Archer, RaceType.WoodElf, 2000, RarityType.R2).SalePrice = 1500;
            CreateWeapon(player, "Bound Blade", WeaponType.Shortsword, 6).NoDrop = true;
            player.Caps.Fighters = player.Fighters.Count + 1;
        }

        #endregion
    }
}
