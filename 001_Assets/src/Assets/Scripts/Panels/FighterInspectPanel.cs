/*
 * Shows one fighter in detail: name, class line, portrait, ascension, stats, four equipment slots,
 * experience bar, and the owner, squad and sale buttons. Set stores the fighter and redraws at
 * once through OnPanelUpdate, which fills every widget from it and hands the button choices to
 * UpdateButtons, which picks them from ownership and battle status. Equipment slot clicks either
 * inspect the equipped item or open an ItemListPanel through TryShowEquipItemSwap. That method
 * records the slot in _lastShowSwapSlot so that OnSwapItemCallback later sends the swap for that
 * same slot. OnPanelUpdate reads _fighter without a null check, so Set must come before any
 * update.
 */
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

/// <summary>
/// Represents an individual fighter to the player.
/// </summary>
public class FighterInspectPanel : DirePanelBase
{
	/// <summary>
	/// Assigned by Set and cleared on hide. TryShowEquipItemSwap is the only member that checks it
	/// for null before use.
	/// </summary>
	private PitFighter _fighter;

	public TextMeshProUGUI FighterName;
	public TextMeshProUGUI ClassText;
	public TextMeshProUGUI EnhancedText;
	public TextMeshProUGUI AscendText;

	public TextMeshProUGUI OwnerInfoButtonText;
	public TextMeshProUGUI OwnerInfoLabel;

	public GameObject BuyInfoButton;
	public GameObject HardcoreLabel;
	public TextMeshProUGUI BuyInfoButtonText;
	public TextMeshProUGUI BuyInfoLabel;

	public GameObject JoinBattleButton;
	public GameObject SelectSquadButton;

	public ItemButton Weapon1;
	public ItemButton Weapon2;
	public ItemButton Armor;
	public ItemButton Trinket;

	public Image FighterPortrait;
	public Image FighterIcon;

	public FighterStatsContainer StatsContainer;

	public GameObject XpContainer;
	public UiBar XpBar;
	public TextMeshProUGUI XpBarLeft, XpBarCenter, XpBarRight;

	public void Set(PitFighter fighter)
	{
		_fighter = fighter;
		OnPanelUpdate();
	}

	/// <summary>
	/// Blanks every text and empties the bar, so nothing shows until Set fills the panel.
	/// </summary>
	protected override void OnPanelAwake()
	{
		FighterName.text = string.Empty;
		ClassText.text = string.Empty;
		EnhancedText.text = string.Empty;
		AscendText.text = string.Empty;
		OwnerInfoButtonText.text = string.Empty;
		OwnerInfoLabel.text = string.Empty;
		BuyInfoButtonText.text = string.Empty;
		BuyInfoLabel.text = string.Empty;
		XpBarLeft.text = string.Empty;
		XpBarCenter.text = string.Empty;
		XpBarRight.text = string.Empty;
		XpBar.Percent = 0;
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelHide()
	{
		// TryShowEquipItemSwap returns early once this is null.
		_fighter = null;
	}

	protected override void OnPanelUpdate()
	{
		FighterName.text = _fighter.LongName;
		
		// Type.GetName takes the race, so the same type can be named differently per race.
		string raceAndType = _fighter.Race.GetName() + " " + _fighter.Type.GetName(_fighter.Race);
		// Three forms of the class line: AI fighters get their AiType appended, heroes get no
		// rarity prefix, and all others are prefixed with their rarity's fighter name, e.g.
		// "<rarity> Level 5 <race> <type>".
		if (_fighter.AiType != FighterAiType.NULL)
		{
			ClassText.text = "Level " + _fighter.Level + " " + raceAndType + " " + _fighter.AiType;
		}
		else if (_fighter.Type == FighterType.Hero)
		{
			ClassText.text = "Level " + _fighter.Level + " " + raceAndType;
		}
		else
		{
			ClassText.text = _fighter.Rarity.GetFighterName() + " Level " + _fighter.Level + " " + raceAndType;
		}
		
		FighterPortrait.sprite = DirePortraitManager.Get(_fighter);
		FighterIcon.sprite = DireSpriteManager.Get(_fighter.Type);
		FighterIcon.color = UiManager.GetUiColor(_fighter);
		
		HardcoreLabel.SetEnabled(_fighter.IsHardcore);

		FighterStats stats = _fighter.Stats;
		// Stays empty when the stats carry no relic bonus.
		EnhancedText.text = stats.RelicBonus == null ? string.Empty : "Enhanced with " + stats.RelicBonus.BonusDescription;

		// AscendCount 0 leaves the text blank, 1 gives "Ascended", and 3 gives "Ascended" plus
		// RomanNumerals.Get(3). Each form gets "Hardcore " in front for hardcore fighters.
		if (_fighter.AscendCount == 1)
		{
			AscendText.text = _fighter.IsHardcore ? "Hardcore Ascended" : "Ascended";
		}
		else if (_fighter.AscendCount > 1)
		{
			AscendText.text = (_fighter.IsHardcore ? "Hardcore Ascended " : "Ascended ") + RomanNumerals.Get((int) _fighter.AscendCount);
		}
		else
		{
			AscendText.text = string.Empty;
		}
		
		StatsContainer.Set(_fighter);
		
		// Each lambda captures only its slot constant, so a click acts on whatever fighter the
		// panel holds when it happens.
		Weapon1.Set(_fighter.MainHand, false, o => OnClickEquipmentSlot(EquipmentSlot.MainHandWeapon), true);
		Weapon2.Set(_fighter.Offhand, false, o => OnClickEquipmentSlot(EquipmentSlot.OffhandWeapon), true);
		Armor.Set(_fighter.Armor, false, o => OnClickEquipmentSlot(EquipmentSlot.Armor), true);
		Trinket.Set(_fighter.Trinket, false, o => OnClickEquipmentSlot(EquipmentSlot.Trinket), true);

		UpdateButtons();

		// Only non-AI fighters get the experience section. At the maximum level the bar and side
		// texts are emptied, but the total still shows in the centre.
		if (_fighter.IsAI == false)
		{
			XpContainer.Enable(false);
			
			if (_fighter.Level < PitConstants.MAX_FIGHTER_LEVEL)
			{
				// The fraction is scaled and truncated, e.g. 0.457 gives 45.
				int xpPercent = (int) (_fighter.GetLevelUpPercent()*100);
				int xpToNextLevel = _fighter.GetXpToLevel();

				XpBar.Percent = xpPercent;
				XpBarLeft.text = xpPercent + "%";
				// "#,0" groups thousands, so 12345 becomes "12,345".
				XpBarRight.text = xpToNextLevel.ToString("#,0") + " Xp to Level " + (_fighter.Level + 1);
			}
			else
			{
				XpBar.Percent = 0;
				XpBarLeft.text = string.Empty;
				XpBarRight.text = string.Empty;
			}
			
			XpBarCenter.text = _fighter.Xp.ToString("#,0") + " Total Xp";
		}
		else
		{
			XpContainer.Disable();
		}
	}

	/// <summary>
	/// A filled slot opens the item's own inspect view, and an empty slot opens the equip list for
	/// that slot.
	/// </summary>
	private void OnClickEquipmentSlot(EquipmentSlot slot)
	{
		EquipmentItem item = _fighter.Equipment.Get(slot);

		if (item == null)
		{
			TryShowEquipItemSwap(slot);
		}
		else
		{
			// We're recycling the overall inspect panel
			UiManager.Inspect(item);
		}
	}

	private void UpdateButtons()
	{
		IPitClient client = ClientManager.Client;
		PitPlayer owner = _fighter.Player;
		PitPlayer me = client.MyPlayer;
		PitSquad squad = _fighter.Squad;

		// Owner Info Button

		if (owner == null)
		{
			OwnerInfoLabel.text = string.Empty;
			OwnerInfoButtonText.text = "No Owner";
			OwnerInfoButtonText.color = UiManager.Instance.UiButtonTextOff;
		}
		else
		{
			OwnerInfoLabel.text = "Owned by Player";
			OwnerInfoButtonText.text = owner.Name;
			OwnerInfoButtonText.color = UiManager.GetColor(owner);
		}

		// Squad Buttons

		// Are we in battle?
		FighterStatusType status = _fighter.Status;
		// Counts any non-NULL status, which is broader than the InBattle check on the squad
		// buttons below.
		bool inBattle = status != FighterStatusType.NULL;

		// Join is offered only while the squad is in battle and the client is not already in that
		// same battle.
		if (squad != null && status == FighterStatusType.InBattle)
		{
			PitBattle myBattle = client.MyBattle;

			SelectSquadButton.Disable();
			JoinBattleButton.SetEnabled(myBattle == null || myBattle.Id != squad.BattleStatus.BattleId);
		}
		else
		{
			JoinBattleButton.Disable();

			// Select is offered only for the player's own squad when it is not already the
			// selected one.
			if (owner == me && squad != null)
			{
				if (DireDungeonManager.SelectedSquad != squad)
				{
					SelectSquadButton.Enable(false);
				}
				else
				{
					SelectSquadButton.Disable();
				}
			}
			else
			{
				SelectSquadButton.Disable();
			}
		}

		// Buy Info Button

		if (owner == me)
		{
			// Reads the activeSelf of the squad buttons set just above, so this block must stay
			// after them.
			if (inBattle && (JoinBattleButton.activeSelf || SelectSquadButton.activeSelf ))
			{
				BuyInfoButton.Disable();
			}
			else
			{
				BuyInfoButton.Enable(false);
				// We own this fighter!

				if (_fighter.SalePrice > 0)
				{
					BuyInfoLabel.text = "Your Price";
					BuyInfoButtonText.text = _fighter.SalePrice.ToString("#,0") + " Silvers";
					BuyInfoButtonText.color = UiManager.Instance.UiButtonTextMoney;
				}
				else
				{
					BuyInfoLabel.text = "Not For Sale";
					BuyInfoButtonText.text = "Set Price";
					BuyInfoButtonText.color = UiManager.Instance.UiButtonTextNormal;
				}
			}
		}
		else
		{
			// Other players' fighters lose the sale button for any non-NULL status.
			if (inBattle)
			{
				BuyInfoButton.Disable();
			}
			else
			{
				BuyInfoButton.Enable(false);

				if (_fighter.SalePrice > 0)
				{
					BuyInfoLabel.text = "Hire For";
					BuyInfoButtonText.text = _fighter.SalePrice.ToString("#,0") + " Silvers";
					BuyInfoButtonText.color = UiManager.Instance.UiButtonTextMoney;
				}
				else
				{
					BuyInfoLabel.text = string.Empty;
					BuyInfoButtonText.text = "Not For Sale";
					BuyInfoButtonText.color = UiManager.Instance.UiButtonTextOff;
				}
			}
		}
	}

	public void OnClick_Armory()
	{
		UiManager.ShowArmory(_fighter);
	}

	public void OnClick_Inspect()
	{
		UiManager.TryEditFighter(_fighter);
	}

	/// <summary>
	/// The owner or a superuser toggles the sale: a price of zero or less opens a price entry
	/// capped at 999999999, and a positive price is reset to 0. Anyone else sends a buy request.
	/// </summary>
	public void OnClick_Buy()
	{
		IPitClient client = ClientManager.Client;
		PitPlayer me = client.MyPlayer;

		if (_fighter.Player == me || me.SuperUser)
		{
			// We own this fighter!

			if (_fighter.SalePrice <= 0)
			{
				// set it for sale

				var panel = PanelManager.ShowPanel<NumberEntryPanel>();
				panel.Set("Fighter Sale Price", h => { client.DoFighterSetSalePrice(_fighter, h); }, 999999999);
			}
			else
			{
				// take off sale
				client.DoFighterSetSalePrice(_fighter, 0);
			}
		}
		else
		{
			client.DoFighterBuy(_fighter);
		}
	}

	public void OnClick_JoinBattle()
	{
		PitSquad squad = _fighter.Squad;

		// Acts only if the squad is still in battle at click time, then hides non-critical panels
		// after the join request.
		if (squad != null && squad.InBattle)
		{
			ClientManager.Client.DoBattleJoin(squad.BattleStatus.BattleId);
			PanelManager.HideNonCriticalPanels();
		}
	}

	public void OnClick_SelectSquad()
	{
		DireDungeonManager.TrySelectSquad(_fighter.Squad, true);
	}

	public void OnClick_Owner()
	{
		UiManager.Inspect(_fighter.Player);
	}

	public void OnClick_ShowActions()
	{
		var panel = PanelManager.ShowPanel<FighterActionsPanel>();
		panel.Set(_fighter);
	}

	public void OnClick_LinkInChat()
	{
		UiManager.LinkInChat(_fighter);
		// The panel closes once the fighter is linked.
		Hide();
	}

	// Equipment slots

	public void OnClick_SwapMainHand()
	{
		TryShowEquipItemSwap(EquipmentSlot.MainHandWeapon);
	}

	public void OnClick_SwapOffhand()
	{
		TryShowEquipItemSwap(EquipmentSlot.OffhandWeapon);
	}

	public void OnClick_SwapArmor()
	{
		TryShowEquipItemSwap(EquipmentSlot.Armor);
	}

	public void OnClick_SwapTrinket()
	{
		TryShowEquipItemSwap(EquipmentSlot.Trinket);
	}

	/// <summary>
	/// A fighter with no owner, or one owned by someone else when the viewer is not a superuser,
	/// gets a read-only list of its equipment with no callback. Otherwise the list shows equip
	/// options for the slot, filtered by the slot's item type and the fighter's type.
	/// </summary>
	public void TryShowEquipItemSwap(EquipmentSlot slot)
	{
		if (_fighter == null)
		{
			return;
		}

		// Recorded before the list opens because the callback receives only the item and the
		// panel, not the slot.
		_lastShowSwapSlot = slot;

		// Show an item query

		ItemListPanel panel = PanelManager.ShowPanel<ItemListPanel>();

		// Is this our fighter?

		PitPlayer me = ClientManager.MyPlayer;

		if (_fighter.Player == null || (_fighter.Player != me && !me.SuperUser))
		{
			// Queries are lambdas that the panel evaluates later, so they read _fighter when they
			// run.
			PitItemQuery query = new PitItemQuery(() => _fighter.Equipment.GetAll().Cast<PitItem>());
			panel.SetItems(_fighter.Name + " Equipment", query, false, PitItemType.NULL, FighterType.NULL, null);
			return;
		}

		PitItemQuery query2 = new PitItemQuery(() => GetEquipOptions(_fighter, slot));
		panel.SetItems("Equip " + slot.GetName(), query2, true, slot.GetItemType(), _fighter.Type, OnSwapItemCallback);
	}

	/// <summary>
	/// Stays 0 until the first swap list is opened.
	/// </summary>
	private EquipmentSlot _lastShowSwapSlot = 0;

	private void OnSwapItemCallback(PitItem item, ItemListPanel panel)
	{
		IPitClient client = ClientManager.Client;

		// The list closes only when DoItemEquipSwap returns true. The "as" cast passes null for an
		// item that is not an EquipmentItem.
		if (client.DoItemEquipSwap(_fighter, item as EquipmentItem, _lastShowSwapSlot))
		{
			panel.Hide();
		}
	}

	/// <summary>
	/// A lazy iterator that runs each time the list panel evaluates the query. It yields the
	/// current item first, then the owner's matching items, highest level first, ties by higher
	/// rarity: a level 10 item comes before a level 8 one whatever their rarity.
	/// </summary>
	private static IEnumerable<PitItem> GetEquipOptions(PitFighter fighter, EquipmentSlot slot)
	{
		// Is this object destroyed yet returning something other than null?
		if (fighter == null || fighter.Player == null)
		{
			// When the fighter or its owner is gone, the open list panel is closed and nothing is
			// yielded.
			ItemListPanel panel = PanelManager.GetPanel<ItemListPanel>();

			if (panel != null)
			{
				panel.Hide();
			}

			yield break;
		}

		EquipmentItem current = fighter.Equipment.Get(slot);
		PitItemType itemType = slot.GetItemType();
		FighterType fighterType = fighter.Type;

		// First option is to remove the item (if we have one)
		if (current != null)
		{
			yield return current;
		}

		// List all my items that I can equip on this fighter
		var select = fighter.Player.Items.Values.OfType<EquipmentItem>();

		// Keeps only items of the slot's item type that this fighter type can use.
		var items = select.Where(o =>
			o.ItemType == itemType && 
			o.CanFighterUse(fighterType));

		foreach (EquipmentItem item in items.OrderByDescending(o => o.Level).ThenByDescending(o => o.Rarity))
		{
			yield return item;
		}
	}
}
