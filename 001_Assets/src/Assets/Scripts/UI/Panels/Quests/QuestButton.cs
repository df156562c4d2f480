/*
 * Renders one quest as a list entry: name, level and type, a completion mark, time until expiry
 * and win counts per fighter type. With no override, Set shows the player's progress against the
 * quest's requirements; with an override progress, it shows the wins gained in that override.
 * Clicking inspects the stored quest. SetProgressText is public and static, so QuestInspectPanel
 * formats its rows the same way.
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

public class QuestButton : SbBehaviour
{
	public Image				Icon;
	public GameObject			CompleteIcon;
	public GameObject			ExpiredIcon;
	
	public TextMeshProUGUI		QuestNameText;
	public TextMeshProUGUI		QuestTypeText;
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
	
	/// <summary>
	/// The quest last passed to Set. It is cleared on disable, so a click after that inspects null.
	/// </summary>
	private PitQuest			_quest;

	/// <summary>
	/// Blanks every label and sets the quest sprite once; Set later tints the sprite by reward
	/// rarity.
	/// </summary>
	private void Awake()
	{
		CompleteIcon.Disable();

		QuestNameText.text = string.Empty;
		QuestTypeText.text = string.Empty;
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

		Icon.sprite = SbManager<DireSpriteManager>.Instance.Quest;
	}

	private void OnDisable()
	{
		_quest = null;
	}


	/// <summary>
	/// myPlayer, quest and the quest's item reward must all be non-null, because each is
	/// dereferenced without a check.
	/// </summary>
	public void Set(PitPlayer myPlayer, PitQuest quest, IQuestProgress progressOverride)
	{
		Enable();
		
		_quest = quest;

		Icon.color = UiManager.GetColor(quest.ItemReward.Rarity);
		
		QuestNameText.text = _quest.Name;
		QuestTypeText.text = string.Format("Level {0} {1} Quest", _quest.Level, quest.QuestType);
		
		var progress = myPlayer.GetProgress(quest);
		CompleteIcon.SetEnabled((progress != null && progress.IsComplete));

		// Anything up to 0.01 hours (36 seconds) counts as expired; a value of 2.34 shows as
		// "Expires in 2.3 Hrs".
		float expire = quest.ExpireTimeHours;
		if (expire > 0.01f)
		{
			ExpiredIcon.Disable();
			ExpireText.text = string.Format("Expires in {0} Hrs", expire.ToString("0.0"));
		}
		else
		{
			ExpiredIcon.Enable(false);
			ExpireText.text = "Expired";
		}

		// With an override, the four fighter-type rows show gains and the PvP, harvest and gem
		// rows are blanked. Without one, the fighter rows show progress and the PvP, harvest and
		// gem rows read a fixed "0 / 0" in the off colour.
		if (progressOverride != null)
		{
			SetAdvancementText(MinionText, progressOverride.Minion, FighterAiType.Minion);
			SetAdvancementText(OfficerText, progressOverride.Officer, FighterAiType.Officer);
			SetAdvancementText(LeaderText, progressOverride.Leader, FighterAiType.Leader);
			SetAdvancementText(DeityText, progressOverride.Deity, FighterAiType.Deity);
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
		}
		else
		{
			var initial = myPlayer.GetProgress(quest);
			SetProgressText(MinionText, _quest, initial, FighterAiType.Minion);
			SetProgressText(OfficerText, _quest, initial, FighterAiType.Officer);
			SetProgressText(LeaderText, _quest, initial, FighterAiType.Leader);
			SetProgressText(DeityText, _quest, initial, FighterAiType.Deity);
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
		}
	}

	public void OnClick()
	{
		UiManager.Inspect(_quest);
	}

	/// <summary>
	/// Zero or negative gains leave the row empty; 2 officer wins gives "Officer Wins" over "+2".
	/// The colour is set to positive either way.
	/// </summary>
	private static void SetAdvancementText(TextMeshProUGUI text, int value, FighterAiType aiType)
	{
		text.text = (value <= 0) ? string.Empty : string.Format("{0} Wins\n+{1}", aiType, value);
		text.color = SbManager<UiManager>.Instance.UiStatLabelPositive;
	}

	/// <summary>
	/// Compares the player's count with the quest's requirement for one fighter type. A requirement
	/// of 5 with 3 done gives "Minion Wins" over "3 / 5" in the on colour, and 5 or more done uses
	/// the positive colour. Null progress counts as 0. A requirement of 0 or less shows "0 / 0" in
	/// the off colour.
	/// </summary>
	public static void SetProgressText(TextMeshProUGUI text, PitQuest quest, IQuestProgress progress, FighterAiType aiType)
	{
		var count = quest.GetRequirement(aiType);
		if (count > 0)
		{
			var current = (progress == null) ? 0 : progress.Get(aiType);
			text.text = string.Format("{0} Wins\n{1} / {2}", aiType, current, count);
			text.color = (current >= count) ? SbManager<UiManager>.Instance.UiStatLabelPositive : SbManager<UiManager>.Instance.UiStatLabelOn;
		}
		else
		{
			text.text = string.Format("{0} Wins\n0 / 0", aiType);
			text.color = SbManager<UiManager>.Instance.UiStatLabelOff;
		}
	}
}
