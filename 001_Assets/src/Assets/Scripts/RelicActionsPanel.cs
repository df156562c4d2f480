/*
 * Shows a dungeon relic's name, owning guild, bonus and rarity, and lets the selected squad use
 * it. The squad can enhance one of its items or fighters, or toggle whether it takes the relic
 * along on its move. Each enhance action opens a list panel holding only candidates not already
 * bound to this relic, and the selection callback sends the request and closes that list. Set
 * supplies the relic and repaints, and hiding clears it.
 */
using System.Linq;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine.UI;
using Brarator.Unity;

[UnityEngine.AddComponentMenu("")]
public class RelicActionsPanel : DirePanelBase
{
	public UnityEngine.GameObject SuperUserActionsButton;
	public TextMeshProUGUI TextTitle;
	public TextMeshProUGUI TextFaction;
	public TextMeshProUGUI TextBonus;
	public TextMeshProUGUI TextRarity;

	public Image MoveButtonForeground;
	public TextMeshProUGUI MoveButtonText;
	
	private DungeonRelic _relic;
	
	public void Set(DungeonRelic relic)
	{
		_relic = relic;
		OnPanelUpdate();
	}
	
	protected override void OnPanelAwake()
	{
		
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
		_relic = null;
	}

	protected override void OnPanelUpdate()
	{
		var player = ClientManager.MyPlayer;
		var node = _relic.Node;
		// A relic with no node, or in a dungeon with no guild, is shown as having no owner.
		var faction = node?.Dungeon.Guild;
		
		// The super-user actions button is visible only to players flagged SuperUser.
		SuperUserActionsButton.SetEnabled(player.SuperUser);

		TextTitle.text = _relic.Name;
		TextFaction.text = faction is null ? "- No Owner -" : "<" + faction.Name + ">";
		TextBonus.text = _relic.BonusDescription;
		TextRarity.text = _relic.Rarity.GetItemName() + " Relic";

		var squad = DireDungeonManager.SelectedSquad;
		
		// The move toggle shows as off whenever no squad is selected.
		UiManager.SetUiToggleButton(MoveButtonForeground, MoveButtonText,
			squad is not null && squad.State.MoveRelic, false);
	}

	public void OnClick_EnhanceItem()
	{
		var squad = DireDungeonManager.SelectedSquad;
		if (squad is null) return;

		// Gathers every equipped item across the squad's fighters and drops those whose RelicBonus
		// is already this relic. The array is fixed at click time, so the list does not change
		// while it is open.
		var items = squad.Fighters
			.SelectMany(o => o.Equipment.GetAll())
			.Where(o => o.Stats.RelicBonus != _relic)
			.ToArray();

		var panel = PanelManager.ShowPanel<ItemListPanel>();
		panel.SetItems(
			"Enhance Item", new PitItemQuery(() => items),
			false, 0, 0, OnEnhanceItemSelectCallback);
	}

	private void OnEnhanceItemSelectCallback(PitItem item, ItemListPanel panel)
	{
		var client = ClientManager.Client;
		
		// The cast relies on the list offering only items taken from fighters' equipment.
		client.DoItemEnhance((EquipmentItem) item, _relic);
		panel.Hide();
	}

	public void OnClick_EnhanceFighter()
	{
		var squad = DireDungeonManager.SelectedSquad;
		if (squad is null) return;
		
		var party = squad.Fighters
			.Where(o => o.Stats.RelicBonus != _relic)
			.ToArray();

		var panel = PanelManager.ShowPanel<FighterListPanel>();
		panel.SetFighters(
			"Enhance Fighter", false, new PitFighterQuery(() => party), OnEnhanceFighterSelectCallback);
	}
	
	private void OnEnhanceFighterSelectCallback(PitFighter fighter, FighterListPanel panel)
	{
		var client = ClientManager.Client;
		
		client.DoFighterEnhance(fighter, _relic);
		panel.Hide();
	}

	public void OnClick_ToggleMoveRelic()
	{
		var squad = DireDungeonManager.SelectedSquad;
		if (squad is null) return;

		var state = squad.State;
		var client = ClientManager.Client;
		// Sends the current move target unchanged and flips only the relic flag.
		client.DoSquadMove(squad, state.MoveTarget, !state.MoveRelic);
	}
}
