using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using UnityEngine;

[System.Serializable]
public class WeaponSprites {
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

    public Sprite FlameWand, VolticWand, FrostWand, IchorWand, VenomWand, HolyWand;
    public Sprite FlameStaff, VolticStaff, FrostStaff, IchorStaff, VenomStaff, HolyStaff;
    public Sprite FlameFlask, VolticFlask, FrostFlask, IchorFlask, VenomFlask, HolyFlask;

    public Sprite Talisman;
    public Sprite Buckler, KiteShield, WallShield;

    public Sprite Brarator;
    public Sprite Fetish;
    public Sprite ParryDagger, Bracer;

    public Sprite Get(WeaponType weapon, EnchantType enchant) {
        Sprite sprite = InternalGet(weapon, enchant);
        return sprite != null ? sprite : Default;
    }
    private Sprite InternalGet(WeaponType weapon, EnchantType enchant) {
        switch (weapon) {
            case WeaponType.FIST: return Fist;
            case WeaponType.CLAWFIST: return Clawfist;

            case WeaponType.DAGGER: return Dagger;
            case WeaponType.KNUCKLEDUSTER: return Knuckleduster;
            case WeaponType.CLUB: return Club;
            case WeaponType.RAPIER: return Rapier;
            case WeaponType.QUARTERSTAFF: return Quarterstaff;
            case WeaponType.SHORTSWORD: return Shortsword;
            case WeaponType.SPEAR: return Spear;
            case WeaponType.MACE: return Mace;
            case WeaponType.BLACKJACK: return Blackjack;
            case WeaponType.MORNINGSTAR: return Morningstar;
            case WeaponType.HANDAXE: return Handaxe;
            case WeaponType.HALBERD: return Halberd;
            case WeaponType.KATANA: return Katana;
            case WeaponType.LONGSWORD: return Longsword;
            case WeaponType.HAMMER: return Hammer;
            case WeaponType.BATTLEAXE: return Battleaxe;
            case WeaponType.LANCE: return Lance;
            case WeaponType.GREATSWORD: return Greatsword;
            case WeaponType.MAUL: return Maul;
            
            case WeaponType.THROWINGKNIFE: return ThrowingKnife;
            case WeaponType.DART: return Dart;
            case WeaponType.SHORTBOW: return Shortbow;
            case WeaponType.SLING: return Sling;
            case WeaponType.JAVELIN: return Javelin;
            case WeaponType.CROSSBOW: return Crossbow;
            case WeaponType.THROWINGAXE: return ThrowingAxe;
            case WeaponType.LONGBOW: return Longbow;
            case WeaponType.ARBALEST: return Arbalest;
            case WeaponType.GREATBOW: return Greatbow;

            case WeaponType.WAND: {
                switch (enchant) {
                    case EnchantType.Flames: return FlameWand;
                    case EnchantType.Voltic: return VolticWand;
                    case EnchantType.Frost: return FrostWand;
                    case EnchantType.Venom: return VenomWand;
                    case EnchantType.Ichor: return IchorWand;
                    case EnchantType.Holy: return HolyWand;
                }
                return null;
            }
            case WeaponType.STAFF: {
                switch (enchant) {
                    case EnchantType.Flames: return FlameStaff;
                    case EnchantType.Voltic: return VolticStaff;
                    case EnchantType.Frost: return FrostStaff;
                    case EnchantType.Venom: return VenomStaff;
                    case EnchantType.Ichor: return IchorStaff;
                    case EnchantType.Holy: return HolyStaff;
                }
                return null;
            }
            case WeaponType.FLASK: {
                switch (enchant) {
                    case EnchantType.Flames: return FlameFlask;
                    case EnchantType.Voltic: return VolticFlask;
                    case EnchantType.Frost: return FrostFlask;
                    case EnchantType.Venom: return VenomFlask;
                    case EnchantType.Ichor: return IchorFlask;
                    case EnchantType.Holy: return HolyFlask;
                }
                return null;
            }
            case WeaponType.TALISMAN: return Talisman;
            case WeaponType.BUCKLER: return Buckler;
            case WeaponType.KITESHIELD: return KiteShield;
            case WeaponType.WALLSHIELD: return WallShield;

            case WeaponType.BRARATOR: return Brarator;

            case WeaponType.FETISH: return Fetish;
            case WeaponType.PARRYDAGGER: return ParryDagger;
            case WeaponType.BRACER: return Bracer;

            default:
                throw new EnumValueException();
        }
    }
}
