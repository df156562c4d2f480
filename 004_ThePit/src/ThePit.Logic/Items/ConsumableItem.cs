/*
 * A consumable item whose kind, set through Type, decides its category, who it can be used on, its
 * descriptions, icon and sort order. Rarity decides how strong XP potions and repair kits are.
 * Setting Type recomputes the cached category and calls OnChanged, and Target is then derived from
 * that category. GetNetCommand fills one reusable CreateConsumableItemCommand from the item's
 * current state so it can be sent. The two static lookup tables feed the display text.
 */
using System;
using System.ComponentModel;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Players;
using System.Resources;
using System.Linq.Expressions;

namespace ThePit.Logic.Items
{
	public class ConsumableItem : PitItem
    {
		public override PitItemType ItemType => PitItemType.Consumable;
		
	  private ConsumableType _type;
	  [Browsable(false)]
		public ConsumableType Type
		{
			get => _type;
			set
			{
				// Setting the same value returns early, so no change notification fires. Otherwise
				// the category is refreshed before OnChanged, so listeners already see the
				// matching Category.
				if (_type == value) return;
				_type = value;
			  _category = _type.GetItemCategory();
				OnChanged();
			}
		}

		private ItemCategory _category;
		public override ItemCategory Category => _category;
		[Description("Who can this consumable be used on?")]
	  public ConsumableTarget Target
	  {
	    get
	    {
	      // Only the XP potion category targets a fighter and the repair kit category targets an
	      // item. Any other category falls back to Self.
	      switch (_category)
	      {
	        case ItemCategory.XpPotion: return ConsumableTarget.Fighter;
          case ItemCategory.RepairKit: return ConsumableTarget.Item;
	      }
	      return ConsumableTarget.Self;
	    }
	  }
		public override string GetLogDescription() => $"{Name} - Lvl {Level} ({Rarity}) Consumable - {Condition}/{MaxCondition}";
	  public override string GetStoryDescription()
	  {
	    switch (_type)
	    {
        case ConsumableType.XpPotion: return "An XP potion of " + Rarity.GetItemName() + " quality";
        case ConsumableType.TreasureChest: return "A treasure chest of " + Rarity.GetItemName() + " quality";
        case ConsumableType.TreasureMap: return "A treasure map of " + Rarity.GetItemName() + " quality";
        case ConsumableType.RepairKit: return "An item repair kit of " + Rarity.GetItemName() + " quality";
        case ConsumableType.GateKey: return "A '" + Name + "' gate key";
	      // Any ConsumableType not listed here throws, so a new type needs a case here and in
	      // GetDisplayInfo.
	      default: throw new EnumValueException();
	    }
	  }

	  public override bool CanFighterUse(FighterType fighter)
	  {
      // The fighter type argument is ignored. Only consumables whose target is a fighter count as
      // usable by one.
      return Target == ConsumableTarget.Fighter;
	  }

	  public override string IconFileName => _type.GetIconFileName();

	  /// <summary>
	  /// Sorting uses the numeric enum value, so reordering ConsumableType changes item order.
	  /// </summary>
	  public override int TypeSortValue => (int) _type;
	  public override void GetDisplayInfo(out string damageInfo, out string specialInfo, out string speedInfo, out string dpsInfo)
	  {
	    damageInfo = null;
	    speedInfo = null;
	    dpsInfo = null;
	    switch (_type)
	    {
	      // For example, R3 gives 500, shown as "Gives 500 XP to a fighter!". The "#,0" format
	      // adds group separators, so R5 shows 5,000 where the culture uses commas.
	      case ConsumableType.XpPotion: specialInfo = "Gives " + GetXpPotionXpAmount(Rarity).ToString("#,0") + " XP to a fighter!"; break;
        case ConsumableType.TreasureChest: specialInfo = "Contains a treasure!"; break;
        case ConsumableType.TreasureMap: specialInfo = "Reveals a secret!"; break;
        case ConsumableType.RepairKit: specialInfo = GetRepairKitDescription(Rarity); break;
        case ConsumableType.GateKey: specialInfo = "Grants access to a locked area!"; break;
	      default: throw new EnumValueException();
	    }
	  }

	  private CreateConsumableItemCommand _command;
	  protected override ISbNetCommand GetNetCommand()
	  {
	    // The command is created once per item and refilled on every call, so a previously
	    // returned object changes on the next call.
	    if (_command == null) _command = new CreateConsumableItemCommand();
	    _command.Set(this);
	    return _command;
	  }

		public static int GetRepairKitConditionRecovery(RarityType rarity)
		{
		  switch (rarity)
		  {
		    case RarityType.R1: return 3;
		    case RarityType.R2: return 5;
		    case RarityType.R3: return 10;
		    case RarityType.R4: return 20;
		    case RarityType.R5: return 50;
		    // R6 returns 1, which GetRepairKitDescription presents as +1 max condition rather than
		    // restored condition.
		    case RarityType.R6: return 1;
		    default: throw new EnumValueException();
		  }
		}

		private static string GetRepairKitDescription(RarityType rarity)
		{
			// R6 is checked before the lookup so its text speaks of max condition. For example, R4
			// gives "Repairs +20 Item Condition".
			if (rarity == RarityType.R6)
			{
				return $"Repairs +1 Max Item Condition";
			}
			return $"Repairs +{GetRepairKitConditionRecovery(rarity)} Item Condition";
		}

		public static int GetXpPotionXpAmount(RarityType rarity)
		{
		  switch (rarity)
		  {
		    case RarityType.R1: return 100;
		    case RarityType.R2: return 250;
		    case RarityType.R3: return 500;
		    case RarityType.R4: return 1000;
		    case RarityType.R5: return 5000;
		    case RarityType.R6: return 10000;
		    default: throw new EnumValueException();
		  }
		}
    }
}
