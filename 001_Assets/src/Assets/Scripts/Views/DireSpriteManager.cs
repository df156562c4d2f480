/*
 * Holds the game's icon sprites on a singleton manager and maps game enums and items to them
 * through static Get overloads. Each static lookup returns null when the manager instance does not
 * exist. An item is routed by its ItemType to the matching typed overload. Weapon and trinket
 * icons come from the Weapons and Trinkets sets; the other lookups switch directly over the sprite
 * fields. Values with no matching case behave differently by lookup: squad actions, chat channels
 * and AI types give null, guild ranks give GuildRankNone, and fighter, item, consumable and armor
 * types throw EnumValueException.
 */
using System;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using UnityEngine;
using Object = UnityEngine.Object;

public class DireSpriteManager : SbManager<DireSpriteManager>
{
	/// <summary>
	/// Settings through Equip and the control panel sprites have no lookup in this class.
	/// </summary>
	public Sprite Settings;
	public Sprite Inspect;
	public Sprite DropdownMenu;
	public Sprite XpPotion;
	public Sprite TreasureChest;
	public Sprite TreasureMap;
	public Sprite RepairKit;
	public Sprite GateKey;
	public Sprite Unequip;
	public Sprite Equip;

	// actions
	public Sprite Quest;

	// armor types
	public Sprite ClothArmor;
	public Sprite LeatherArmor;
	public Sprite MailArmor;
	public Sprite PlateArmor;

	// fighter icons
	public Sprite FighterHero;
	public Sprite FighterMage;
	public Sprite FighterArcher;
	public Sprite FighterRogue;
	public Sprite FighterWarrior;
	public Sprite FighterPaladin;
	public Sprite FighterHealer;

	// guild ranks
	public Sprite GuildRankNone;
	public Sprite GuildRankRecruit;
	public Sprite GuildRankMember;
	public Sprite GuildRankOfficer;
	public Sprite GuildRankCommander;
	public Sprite GuildRankLeader;

	// chat
	public Sprite ChatWorld;
	public Sprite ChatDungeon;
	public Sprite ChatGuild;
	public Sprite ChatMarket;
	public Sprite ChatBattle;
	public Sprite ChatTeam;
	public Sprite ChatEvent;

	// squad
	public Sprite SquadGuarding;
	public Sprite SquadSearching;
	public Sprite SquadExiting;
	public Sprite SquadResting;
	public Sprite SquadConfused;
	public Sprite SquadTerrified;
	public Sprite SquadPuzzled;
	public Sprite SquadMovingNorth;
	public Sprite SquadMovingSouth;
	public Sprite SquadMovingEast;
	public Sprite SquadMovingWest;

	// control panel
	public Sprite TurnLeftOn;
	public Sprite TurnLeftOff;
	public Sprite TurnRightOn;
	public Sprite TurnRightOff;
	public Sprite ForwardOn;
	public Sprite ForwardOff;
	public Sprite BackwardOn;
	public Sprite BackwardOff;
	public Sprite LeftOn;
	public Sprite LeftOff;
	public Sprite RightOn;
	public Sprite RightOff;
	public Sprite Follow;
	
	// Ai types
	public Sprite AiOfficer;
	public Sprite AiLeader;
	public Sprite AiDeity;

	/// <summary>
	/// Both sets are created inline, so weapon and trinket lookups have a set to call even when no
	/// other value is assigned to these fields.
	/// </summary>
	public WeaponSprites Weapons = new WeaponSprites();
	public TrinketSprites Trinkets = new TrinketSprites();

	/// <summary>
	/// The manager lifecycle hooks are empty; the class only holds sprites and answers lookups.
	/// </summary>
	protected override void OnManagerAwake() {}
	protected override void OnManagerStart() {}
	protected override void OnManagerDestroy() {}
	protected override void OnManagerUpdate() {}


	/// <summary>
	/// An instance method with no null guard of its own; Get(FighterType) checks the manager
	/// instance first. Any fighter type not listed throws EnumValueException.
	/// </summary>
	private Sprite InternalGet(FighterType fighter)
	{
		switch (fighter)
		{
			case FighterType.Hero: return FighterHero;
			case FighterType.Mage: return FighterMage;
			case FighterType.Archer: return FighterArcher;
			case FighterType.Rogue: return FighterRogue;
			case FighterType.Warrior: return FighterWarrior;
			case FighterType.Paladin: return FighterPaladin;
			case FighterType.Healer: return FighterHealer;
			default: throw new EnumValueException();
		}
	}


	/// <summary>
	/// Several actions share one icon: idle, starting guard and attacking all use SquadGuarding.
	/// Each relic move uses the same icon as the plain move in that direction, so MovingRelicEast
	/// gives SquadMovingEast. Unlisted actions give null.
	/// </summary>
	public static Sprite Get(SquadAction action)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}

		switch (action)
		{
			case SquadAction.IdleAndGuarding:
			case SquadAction.StartingGuard:
			case SquadAction.Attacking:
				return SbManager<DireSpriteManager>.Instance.SquadGuarding;

			case SquadAction.Searching:
				return SbManager<DireSpriteManager>.Instance.SquadSearching;

			case SquadAction.ExitWorldMap:
			case SquadAction.LoggingOut:
				return SbManager<DireSpriteManager>.Instance.SquadExiting;

			case SquadAction.Resting:
				return SbManager<DireSpriteManager>.Instance.SquadResting;

			case SquadAction.Confused:
				return SbManager<DireSpriteManager>.Instance.SquadConfused;

			case SquadAction.Terrified:
				return SbManager<DireSpriteManager>.Instance.SquadTerrified;

			case SquadAction.Puzzled:
				return SbManager<DireSpriteManager>.Instance.SquadPuzzled;

			case SquadAction.MovingNorth:
			case SquadAction.MovingRelicNorth:
				return SbManager<DireSpriteManager>.Instance.SquadMovingNorth;

			case SquadAction.MovingSouth:
			case SquadAction.MovingRelicSouth:
				return SbManager<DireSpriteManager>.Instance.SquadMovingSouth;

			case SquadAction.MovingEast:
			case SquadAction.MovingRelicEast:
				return SbManager<DireSpriteManager>.Instance.SquadMovingEast;

			case SquadAction.MovingWest:
			case SquadAction.MovingRelicWest:
				return SbManager<DireSpriteManager>.Instance.SquadMovingWest;

			default:
				return null;
		}
	}

	/// <summary>
	/// All four event kinds (minor, major, battle and dungeon) share ChatEvent; unlisted channels
	/// give null.
	/// </summary>
	public static Sprite Get(ChatFilterType channel)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}
		switch (channel)
		{
			case ChatFilterType.World:
				return SbManager<DireSpriteManager>.Instance.ChatWorld;

			case ChatFilterType.Dungeon:
				return SbManager<DireSpriteManager>.Instance.ChatDungeon;

			case ChatFilterType.Guild:
				return SbManager<DireSpriteManager>.Instance.ChatGuild;

			case ChatFilterType.Market:
				return SbManager<DireSpriteManager>.Instance.ChatMarket;

			case ChatFilterType.Battle:
				return SbManager<DireSpriteManager>.Instance.ChatBattle;

			case ChatFilterType.Team:
				return SbManager<DireSpriteManager>.Instance.ChatTeam;

			case ChatFilterType.MinorEvent:
			case ChatFilterType.MajorEvent:
			case ChatFilterType.BattleEvent:
			case ChatFilterType.DungeonEvent:
				return SbManager<DireSpriteManager>.Instance.ChatEvent;

			default:
				return null;
		}
	}

	/// <summary>
	/// GuildRankType.NULL and any unlisted rank both give GuildRankNone, so this lookup never
	/// returns null while the manager exists.
	/// </summary>
	public static Sprite Get(GuildRankType rank)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}
		switch (rank)
		{
			case GuildRankType.NULL: return SbManager<DireSpriteManager>.Instance.GuildRankNone;
			case GuildRankType.Recruit: return SbManager<DireSpriteManager>.Instance.GuildRankRecruit;
			case GuildRankType.Member: return SbManager<DireSpriteManager>.Instance.GuildRankMember;
			case GuildRankType.Officer: return SbManager<DireSpriteManager>.Instance.GuildRankOfficer;
			case GuildRankType.Commander: return SbManager<DireSpriteManager>.Instance.GuildRankCommander;
			case GuildRankType.Leader: return SbManager<DireSpriteManager>.Instance.GuildRankLeader;
			default: return SbManager<DireSpriteManager>.Instance.GuildRankNone;
		}
	}

	/// <summary>
	/// The instance check comes first because InternalGet runs on the instance and throws on
	/// unknown types.
	/// </summary>
	public static Sprite Get(FighterType fighter)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}

		return SbManager<DireSpriteManager>.Instance.InternalGet(fighter);
	}

	/// <summary>
	/// Each cast assumes the runtime class matches ItemType; a Weapon-typed item that is not a
	/// WeaponItem throws InvalidCastException. An unknown ItemType throws EnumValueException.
	/// </summary>
	public static Sprite Get(PitItem item)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}
		switch (item.ItemType)
		{
			case PitItemType.Weapon:		return Get((WeaponItem)item);
			case PitItemType.Armor:			return Get((ArmorItem)item);
			case PitItemType.Trinket:		return Get((TrinketItem)item);
			case PitItemType.Consumable:	return Get((ConsumableItem)item);

			default: throw new EnumValueException();
		}
	}

	/// <summary>
	/// No guard here; the null-instance check happens in the overload this calls.
	/// </summary>
	public static Sprite Get(WeaponItem item)
	{
		return DireSpriteManager.Get(item.Type, item.Enchant);
	}
	/// <summary>
	/// Resolves by ArmorType, so an unknown armor type still throws.
	/// </summary>
	public static Sprite Get(ArmorItem item)
	{
		return DireSpriteManager.Get(item.Type);
	}
	public static Sprite Get(TrinketItem item)
	{
		return DireSpriteManager.Get(item.Type);
	}
	/// <summary>
	/// Only five consumable categories have icons; any other category throws EnumValueException
	/// rather than giving null.
	/// </summary>
	public static Sprite Get(ConsumableItem item)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}
		switch (item.Category)
		{
			case ItemCategory.XpPotion:	return SbManager<DireSpriteManager>.Instance.XpPotion;
			case ItemCategory.TreasureChest:			return SbManager<DireSpriteManager>.Instance.TreasureChest;
			case ItemCategory.TreasureMap:			return SbManager<DireSpriteManager>.Instance.TreasureMap;
			case ItemCategory.RepairKit:		return SbManager<DireSpriteManager>.Instance.RepairKit;
			case ItemCategory.GateKey:			return SbManager<DireSpriteManager>.Instance.GateKey;

			default: throw new EnumValueException();
		}
	}

	/// <summary>
	/// The sprite depends on both weapon type and enchant, so the same weapon type can show
	/// different icons for different enchants.
	/// </summary>
	public static Sprite Get(WeaponType weapon, EnchantType enchant)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}
		return SbManager<DireSpriteManager>.Instance.Weapons.Get(weapon, enchant);
	}
	public static Sprite Get(ArmorType armor)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}
		switch (armor)
		{
			case ArmorType.Cloth:		return SbManager<DireSpriteManager>.Instance.ClothArmor;
			case ArmorType.Leather:		return SbManager<DireSpriteManager>.Instance.LeatherArmor;
			case ArmorType.Mail:		return SbManager<DireSpriteManager>.Instance.MailArmor;
			case ArmorType.Plate:		return SbManager<DireSpriteManager>.Instance.PlateArmor;

			default: throw new EnumValueException();
		}
	}
	public static Sprite Get(TrinketType trinket)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}
		return SbManager<DireSpriteManager>.Instance.Trinkets.Get(trinket);
	}

	/// <summary>
	/// Instance here is the inherited SbManager&lt;DireSpriteManager&gt;.Instance that was just
	/// checked. AI types other than officer, leader and deity give null.
	/// </summary>
	public static Sprite GetAiIcon(FighterAiType aiType)
	{
		if (SbManager<DireSpriteManager>.Instance == null)
		{
			return null;
		}

		switch (aiType)
		{
			case FighterAiType.Officer:	return Instance.AiOfficer;
			case FighterAiType.Leader:	return Instance.AiLeader;
			case FighterAiType.Deity:	return Instance.AiDeity;
			default: return null;
		}
	}
}
