// Stand-in for the game server's world and database (stubs/PitServer): what the fighter, item and
// market jobs of an account's player need beside the rest of the world (see PitWorld.cs).
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Stubs.Server
{
    public partial class PitWorld
    {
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
