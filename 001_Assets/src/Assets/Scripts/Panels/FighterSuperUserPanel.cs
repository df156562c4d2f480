/*
 * Superuser tools for one fighter. Each click handler opens a chooser panel (list, text, number,
 * fighter type or rarity), and that chooser's callback sends the matching DoSuper request for
 * _fighter. Set stores the fighter, hide clears it, and Refresh only sets the enhance button
 * caption.
 */
using System.Collections.Generic;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;

public class FighterSuperUserPanel : DirePanelBase
{
	public TextMeshProUGUI EnhanceButtonText;
	
	/// <summary>
	/// Callbacks read this field when they run, not when they are created.
	/// </summary>
	private PitFighter _fighter;

	public void Set(PitFighter fighter)
	{
		_fighter = fighter;
		Refresh();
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
		_fighter = null;
	}

	protected override void OnPanelUpdate()
	{
		Refresh();
	}

	private void Refresh()
	{
		EnhanceButtonText.text = "DM Service\nEnhance";
	}
	
	public void OnClick_Clone()
	{
		ClientManager.Client.DoSuperClone(_fighter);
	}

	public void OnClick_Enhance()
	{
		// Used only to mark the fighter's current relic as selected in the list.
		DungeonRelic relic = _fighter.Stats.RelicBonus;
		
		// Show relic options
		var relicOptions = new List<ISelectTextOption>();

		foreach (DungeonRelic o in DungeonRelic.AllRelics)
		{
			// Each option carries its relic as State, which OnRelicSelected reads back.
			relicOptions.Add(new SelectTextOption(o.BonusDescription, null, o, relic == o));
		}

		SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();
		panel.Set("Enhance Fighter", relicOptions, OnRelicSelected);
	}

	private void OnRelicSelected(ISelectTextOption option)
	{
		// The cast holds because every option built in OnClick_Enhance stores a DungeonRelic.
		DungeonRelic relic = (DungeonRelic)option.State;
		ClientManager.Client.DoSuperEnhance(_fighter, relic);
	}
	
	public void OnClick_ChangeName()
	{
		var panel = PanelManager.ShowPanel<TextEntryPanel>();
		panel.SetFighterName("Rename " + _fighter.Name, "Enter Fighter Name", s =>
		{
			ClientManager.Client.DoSuperSetName(_fighter, s);
		});
	}
	
	public void OnClick_GiveToPlayer()
	{
		var panel = PanelManager.ShowPanel<TextEntryPanel>();
		panel.SetPlayerName("Move " + _fighter.Name, "Enter Player Name", s =>
		{
			ClientManager.Client.DoSuperMove(_fighter, s);
		});
	}
	
	public void OnClick_SetStat()
	{
		var panel = PanelManager.ShowPanel<SelectStatTypePanel>();
		panel.Set(false, OnSetStat_StatSelected);
	}

	private void OnSetStat_StatSelected(StatType stat)
	{
		var panel = PanelManager.ShowPanel<TextEntryPanel>();
		panel.SetFloat("Set Stat: " + stat.GetName(), "Decimal", s =>
		{
			// float.Parse reads the text with the current culture's number format.
			ClientManager.Client.DoSuperModStat(_fighter, stat, float.Parse(s));
		});
	}
	
	public void OnClick_SetLevel()
	{
		var panel = PanelManager.ShowPanel<SelectNumberPanel>();
		// The first callback argument is the level that is sent.
		panel.Set("Set Level: " + _fighter.Name, (c, o) =>
		{
			ClientManager.Client.DoSuperModLevel(_fighter, c);
		}, null);
	}
	
	public void OnClick_SetType()
	{
		var panel = PanelManager.ShowPanel<SelectFighterTypePanel>();
		panel.Set(false, false, true, OnSelectFighterTypeCallback);
	}

	private void OnSelectFighterTypeCallback(FighterType type, bool isHardcore)
	{
		// Both the chosen type and the hardcore flag are sent.
		ClientManager.Client.DoSuperModType(_fighter, type, isHardcore);
	}
	
	public void OnClick_SetRace()
	{
		var options = new List<ISelectTextOption>();

		// Lists every race in PitConstants.RaceTypes, with the fighter's current race marked as
		// selected.
		foreach (RaceType o in PitConstants.RaceTypes)
		{
			options.Add(new SelectTextOption(o.GetName(), null, o, o == _fighter.Race));
		}

		SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();
		panel.Set("Set Race: " + _fighter.Name, options, o =>
		{
			ClientManager.Client.DoSuperModRace(_fighter, (RaceType)o.State);
		});
	}
	
	public void OnClick_SetRarity()
	{
		var panel = PanelManager.ShowPanel<SelectRarityTypePanel>();
		panel.Set(rarity =>
		{
			// Sends whichever rarity is picked for this fighter.
			ClientManager.Client.DoSuperModRarity(_fighter, rarity);
		}, false, true);
	}
}
