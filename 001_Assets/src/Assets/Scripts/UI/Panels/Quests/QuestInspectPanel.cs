/*
 * Shows the detail view of one quest: reward item and silvers, where and what to defeat, expiry
 * and progress per fighter type. Set clears the panel, stores the quest and renders it at once.
 * OnPanelUpdate rebuilds every label from the stored quest each time it runs, and hides the panel
 * when no quest is stored. Hiding resets everything, including the stored quest. The buttons open
 * the quest's story through the client or link the quest in chat.
 */
using Brarator.Unity;
using System;
using ThePit.Logic;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ThePit.Logic.Fighters;

public class QuestInspectPanel : DirePanelBase
{
	public Image				Icon;
	public ItemButton			Item;
	public TextMeshProUGUI		QuestNameText;
	public TextMeshProUGUI		QuestTypeText;
	public TextMeshProUGUI		SilversRewardText;
	public TextMeshProUGUI		SilversRewardSubtitleText;
	public TextMeshProUGUI		LocationText;
	public TextMeshProUGUI		ExpireText;
	public TextMeshProUGUI		MinionText;
	public TextMeshProUGUI		OfficerText;
	public TextMeshProUGUI		LeaderText;
	public TextMeshProUGUI		DeityText;
	public TextMeshProUGUI		PvPText;
	public TextMeshProUGUI		HarvestMetalText;
	public TextMeshProUGUI		HarvestWoodText;
	public TextMeshProUGUI		HarvestLeatherText;
	public TextMeshProUGUI		HarvestClothText;
	public TextMeshProUGUI		HarvestStoneText;
	public TextMeshProUGUI		GemsFireText;
	public TextMeshProUGUI		GemsIceText;
	public TextMeshProUGUI		GemsVolticText;
	public TextMeshProUGUI		GemsBloodText;
	public TextMeshProUGUI		GemsSoulText;
	public GameObject			QuestCompleteLabel;

	private PitQuest			_quest;

	/// <summary>
	/// Reset nulls _quest, so it must run before the assignment. The direct OnPanelUpdate call
	/// fills the labels without waiting for the next update.
	/// </summary>
	public void Set(PitQuest quest)
	{
		Reset();
		_quest = quest;
		OnPanelUpdate();
	}

	private void Reset()
	{
		_quest = null;

		QuestTypeText.text = string.Empty;
		QuestNameText.text = string.Empty;
		SilversRewardText.text = string.Empty;
		SilversRewardSubtitleText.text = string.Empty;
		LocationText.text = string.Empty;
		ExpireText.text = string.Empty;
		MinionText.text = string.Empty;
		OfficerText.text = string.Empty;
		LeaderText.text = string.Empty;
		DeityText.text = string.Empty;
		PvPText.text = string.Empty;

		HarvestMetalText.text = string.Empty;
		HarvestWoodText.text = string.Empty;
		HarvestLeatherText.text = string.Empty;
		HarvestClothText.text = string.Empty;
		HarvestStoneText.text = string.Empty;
		GemsFireText.text = string.Empty;
		GemsIceText.text = string.Empty;
		GemsVolticText.text = string.Empty;
		GemsBloodText.text = string.Empty;
		GemsSoulText.text = string.Empty;

		Item.Clear();
	}

	#region Panel Stuff

	protected override void OnPanelAwake()
	{
		Reset();
		Icon.sprite = SbManager<DireSpriteManager>.Instance.Quest;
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
		// Clearing _quest here means any later update on this panel finds nothing and hides it.
		Reset();
	}

	protected override void OnPanelUpdate()
	{
		if (_quest == null)
		{
			Hide();
			return;
		}

		// MyPlayer is used below without a null check, so it must be set whenever a quest is
		// shown.
		var player = ClientManager.MyPlayer;

		Item.Set(_quest.ItemReward, true, null, true);
		Icon.color = UiManager.GetColor(_quest.ItemReward.Rarity);

		QuestTypeText.text = string.Format("Level {0} {1} Quest", _quest.Level, _quest.QuestType);
		QuestNameText.text = _quest.Name;
		
		SilversRewardText.text = _quest.SilversReward.ToString("#,0") + " Silvers Reward";
		// Guild and community quests get a subtitle saying where the silvers go; every other type
		// has none.
		switch (_quest.QuestType)
		{
			default:
				SilversRewardSubtitleText.text = string.Empty;
				break;
			case PitQuestType.Guild:
				SilversRewardSubtitleText.text = "Added to Guild Bank";
				break;
			case PitQuestType.Community:
				SilversRewardSubtitleText.text = "Split Between Participants";
				break;
		}

		// Same 0.01-hour expiry cutoff as QuestButton, with longer wording.
		float expire = _quest.ExpireTimeHours;
		if (expire > 0.01f)
		{
			ExpireText.text = string.Format("Expires in {0} Hours", expire.ToString("0.0"));
		}
		else
		{
			ExpireText.text = "Quest Expired";
		}

		string location;
		RaceType leaderRace = _quest.Faction.GetLeaderRace();
		RaceType minionRace = _quest.Faction.GetMinionRace();

		// Without a dungeon, the quest counts on any map within the credit level range: min 3 and
		// max 7 gives "in any map Level 3 to Level 7". With a dungeon, the text names it in
		// quotes. A second line names the leader race, or both races when the minion race differs.
		if (_quest.Dungeon == null)
		{
			int minLvl = _quest.QuestCreditMinLevel;
			int maxLvl = _quest.QuestCreditMaxLevel;
			location = "Defeat <" + _quest.Faction.GetName() + "> in any map Level " + minLvl + " to Level " + maxLvl;
		}
		else
		{
			location = "Defeat <" + _quest.Faction.GetName() + "> in '" + _quest.Dungeon.Name + "'";
		}

		if (leaderRace == minionRace)
		{
			location += "\nKill their " + leaderRace.GetName() + " Squads";
		}
		else
		{
			location += "\nKill their " + leaderRace.GetName() + " and " + minionRace.GetName() + " Squads";
		}

		LocationText.text = location;

		// Progress rows share QuestButton's formatting. The completion label shows only when
		// progress exists and is complete.
		var progress = player.GetProgress(_quest);
		QuestButton.SetProgressText(MinionText, _quest, progress, FighterAiType.Minion);
		QuestButton.SetProgressText(OfficerText, _quest, progress, FighterAiType.Officer);
		QuestButton.SetProgressText(LeaderText, _quest, progress, FighterAiType.Leader);
		QuestButton.SetProgressText(DeityText, _quest, progress, FighterAiType.Deity);
		PvPText.text = String.Format("PvP Wins\n0 / 0");

		HarvestMetalText.text = String.Format("Metal\n0 / 0");
		HarvestWoodText.text = String.Format("Wood\n0 / 0");
		HarvestLeatherText.text = String.Format("Leather\n0 / 0");
		HarvestClothText.text = String.Format("Cloth\n0 / 0");
		HarvestStoneText.text = String.Format("Stone\n0 / 0");
		GemsFireText.text = String.Format("Fire Gems\n0 / 0");
		GemsIceText.text = String.Format("Ice Gems\n0 / 0");
		GemsVolticText.text = String.Format("Voltic Gems\n0 / 0");
		GemsBloodText.text = String.Format("Blood Gems\n0 / 0");
		GemsSoulText.text = String.Format("Soul Gems\n0 / 0");

		PvPText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		HarvestMetalText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		HarvestWoodText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		HarvestLeatherText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		HarvestClothText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		HarvestStoneText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		GemsFireText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		GemsIceText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		GemsVolticText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		GemsBloodText.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		GemsSoulText.color = SbManager<UiManager>.Instance.UiStatLabelOff;

		QuestCompleteLabel.SetEnabled(progress != null && progress.IsComplete);
	}
	#endregion


	public void OnClick_Story()
	{
		ClientManager.Client.InspectQuest(_quest);
	}

	public void OnClick_LinkInChat()
	{
		UiManager.LinkInChat(_quest);
		Hide();
	}
}
