/*
 * Holds one sprite, assigned in the Inspector, for each weapon type and picks the right one for a
 * given weapon and enchantment. Wands, staves and flasks have one sprite per enchantment, and
 * every other weapon type ignores the enchantment. Get falls back to Default when the chosen
 * sprite is unassigned or when a magic weapon has an enchantment with no case. A weapon type with
 * no case throws instead of falling back.
 */
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using UnityEngine;

[System.Serializable]
public class WeaponSprites {
    /// <summary>
    /// Fallback for any empty sprite. If Default is also unassigned, Get returns null.
    /// </summary>
    public Sprite Default;

    public Sprite Fist, Clawfist;
    public Sprite Dagger, Knuckleduster;
    public Sprite Club, Rapier, Quarterstaff, Shortsword;
    public Sprite Spear, Mace, Blackjack, Morningstar;
    public Sprite Handaxe, Halberd, Katana, Longsword;
    public Sprite Hammer, Battleaxe, Lance;
    public Sprite Greatsword, Maul;

    public Sprite ThrowingKnife, Dart;
    public Sprite Shortbow, Sling;
    public Sprite Javelin, Crossbow;
    public Sprite ThrowingAxe, Longbow;
    public Sprite Arbalest, Greatbow;

    /// <summary>
    /// InternalGet picks among these by enchantment. An unassigned entry shows Default instead.
    /// </summary>
    public Sprite FlameWand, VolticWand, FrostWand, IchorWand, VenomWand, HolyWand;
    public Sprite FlameStaff, VolticStaff, FrostStaff, IchorStaff, VenomStaff, HolyStaff;
    public Sprite FlameFlask, VolticFlask, FrostFlask, IchorFlask, VenomFlask, HolyFlask;

    public Sprite Talisman;
    public Sprite Buckler, KiteShield, WallShield;

    public Sprite Brarator;
    public Sprite Fetish;
    public Sprite ParryDagger, Bracer;

    /// <summary>
    /// For example, Wand with Fire returns FlameWand, or Default if FlameWand is empty. The
    /// comparison uses Unity's null check, so a missing asset reference also falls back.
    /// </summary>
    public Sprite Get(WeaponType weapon, EnchantType enchant) {
        Sprite sprite = InternalGet(weapon, enchant);
        return sprite != null ? sprite : Default;
    }
    /// <summary>
    /// Returns null to mean there is no specific sprite, and Get turns that into Default.
    /// </summary>
    private Sprite InternalGet(WeaponType weapon, EnchantType enchant) {
        switch (weapon) {
            case WeaponType.Fist: return Fist;
            case WeaponType.Clawfist: return Clawfist;

            case WeaponType.Dagger: return Dagger;
            case WeaponType.Knuckleduster: return Knuckleduster;
            case WeaponType.Club: return Club;
            case WeaponType.Rapier: return Rapier;
            case WeaponType.Quarterstaff: return Quarterstaff;
            case WeaponType.Shortsword: return Shortsword;
            case WeaponType.Spear: return Spear;
            case WeaponType.Mace: return Mace;
            case WeaponType.Blackjack: return Blackjack;
            case WeaponType.Morningstar: return Morningstar;
            case WeaponType.Handaxe: return Handaxe;
            case WeaponType.Halberd: return Halberd;
            case WeaponType.Katana: return Katana;
            case WeaponType.Longsword: return Longsword;
            case WeaponType.Hammer: return Hammer;
            case WeaponType.Battleaxe: return Battleaxe;
            case WeaponType.Lance: return Lance;
            case WeaponType.Greatsword: return Greatsword;
            case WeaponType.Maul: return Maul;
            
            case WeaponType.ThrowingKnife: return ThrowingKnife;
            case WeaponType.Dart: return Dart;
            case WeaponType.Shortbow: return Shortbow;
            case WeaponType.Sling: return Sling;
            case WeaponType.Javelin: return Javelin;
            case WeaponType.Crossbow: return Crossbow;
            case WeaponType.ThrowingAxe: return ThrowingAxe;
            case WeaponType.Longbow: return Longbow;
            case WeaponType.Arbalest: return Arbalest;
            case WeaponType.Greatbow: return Greatbow;

            // Poison maps to the Venom sprite and Disease to the Ichor sprite. Any other
            // enchantment value ends at the null below, so Get shows Default.
            case WeaponType.Wand: {
                switch (enchant) {
                    case EnchantType.Fire: return FlameWand;
                    case EnchantType.Lightning: return VolticWand;
                    case EnchantType.Frost: return FrostWand;
                    case EnchantType.Poison: return VenomWand;
                    case EnchantType.Disease: return IchorWand;
                    case EnchantType.Holy: return HolyWand;
                }
                return null;
            }
            // Uses the same enchantment mapping as the wand case, with the same null fallback for
            // enchantments not listed.
            case WeaponType.Staff: {
                switch (enchant) {
                    case EnchantType.Fire: return FlameStaff;
                    case EnchantType.Lightning: return VolticStaff;
                    case EnchantType.Frost: return FrostStaff;
                    case EnchantType.Poison: return VenomStaff;
                    case EnchantType.Disease: return IchorStaff;
                    case EnchantType.Holy: return HolyStaff;
                }
                return null;
            }
            // Flasks use the same mapping again, so an unlisted enchantment ends as Default here
            // too.
            case WeaponType.Flask: {
                switch (enchant) {
                    case EnchantType.Fire: return FlameFlask;
                    case EnchantType.Lightning: return VolticFlask;
                    case EnchantType.Frost: return FrostFlask;
                    case EnchantType.Poison: return VenomFlask;
                    case EnchantType.Disease: return IchorFlask;
                    case EnchantType.Holy: return HolyFlask;
                }
                return null;
            }
            case WeaponType.Talisman: return Talisman;
            case WeaponType.Buckler: return Buckler;
            case WeaponType.KiteShield: return KiteShield;
            case WeaponType.WallShield: return WallShield;

            case WeaponType.Brarator: return Brarator;

            case WeaponType.Fetish: return Fetish;
            case WeaponType.ParryDagger: return ParryDagger;
            case WeaponType.Bracer: return Bracer;

            // A weapon type with no case throws EnumValueException rather than returning Default.
            // A new WeaponType therefore needs a case here as well as a sprite field, or Get will
            // throw for it.
            default:
                throw new EnumValueException();
        }
    }
}
