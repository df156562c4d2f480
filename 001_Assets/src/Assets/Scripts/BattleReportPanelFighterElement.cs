/*
 * Displays one fighter's results in a battle report. Awake blanks every text and hides the
 * hardcore label. Set fills name, class, level, owner, kills, damage, healing, action time and
 * dice figures from a BattleReportFighter and its PitFighter, and hides the XP section for AI
 * fighters. While a fighter is bound, Update fetches its portrait again every frame. OnDisable
 * drops the binding, and OnClick inspects the bound fighter.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleReportPanelFighterElement : SbBehaviour
{
    public Image Portrait;
    public Image ClassIcon;
    public Image ButtonForeground;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI AiTypeText;
    public TextMeshProUGUI XpGainedText;
    public GameObject XpContainer;
    public GameObject HardcoreLabel;
    public UiBar XpBar;
    public TextMeshProUGUI XpBarPercentText;
    public TextMeshProUGUI XpBarTotalText;
    public TextMeshProUGUI LevelText;
    public TextMeshProUGUI OwnerText;
    public TextMeshProUGUI KillsText;
    public GameObject WasKilledGraphic;
    public GameObject GearDamagedGraphic;
    public TextMeshProUGUI DamageDoneText;
    public TextMeshProUGUI DamageTakenText;
    public TextMeshProUGUI HealingDoneText;
    public TextMeshProUGUI HealingTakenText;
    public TextMeshProUGUI TotalActionTimeText;
    public TextMeshProUGUI AiPercentText;
    public TextMeshProUGUI AverageRollText;
    private PitFighter _fighter;

    private void Awake()
    {
        NameText.text = string.Empty;
        AiTypeText.text = string.Empty;
        XpGainedText.text = string.Empty;
        XpBarPercentText.text = string.Empty;
        XpBarTotalText.text = string.Empty;
        XpBar.Percent = 0f;
        LevelText.text = string.Empty;
        OwnerText.text = string.Empty;
        KillsText.text = string.Empty;

        DamageDoneText.text = string.Empty;
        DamageTakenText.text = string.Empty;
        HealingDoneText.text = string.Empty;
        HealingTakenText.text = string.Empty;
        TotalActionTimeText.text = string.Empty;
        AiPercentText.text = string.Empty;
        AverageRollText.text = string.Empty;

        Disable(HardcoreLabel);
    }

    public void Set(BattleReportFighter report)
    {
        Enable();
        _fighter = report.Fighter;

        Portrait.sprite = DirePortraitManager.Get(_fighter);
        ClassIcon.sprite = DireSpriteManager.Get(_fighter.Type);

        ClassIcon.color = UiManager.GetUiColor(_fighter);

        NameText.text = _fighter.LongName;

        // AI fighters get no XP line and a fixed white AI Player label in place of the penalty
        // text.
        if (_fighter.IsAI)
        {
            XpGainedText.text = string.Empty;
            AiPercentText.text = "AI Player";
            AiPercentText.color = Color.white;
            Disable(XpContainer);
        }
        else
        {
            Enable(XpContainer, false);
            XpGainedText.text = $"+{report.XpGained} Xp";

            // Below the level cap the bar shows progress to the next level, truncated: a level-up
            // percent of 0.456 gives 45 and the text 45%. At the cap only total XP is shown.
            if (_fighter.Level < PitConstants.MAX_FIGHTER_LEVEL)
            {
                var pct = (int) (_fighter.GetLevelUpPercent() * 100d);
                XpBar.Percent = pct;
                XpBarPercentText.text = $"{pct}%";
                XpBarTotalText.text = $"{_fighter.GetXpToLevel():#,0} Xp to Level {_fighter.Level + 1}";
            }
            else
            {
                XpBar.Percent = 0f;
                XpBarPercentText.text = string.Empty;
                XpBarTotalText.text = $"{_fighter.Xp:#,0} Total Xp";
            }

            // The AI share is rounded to a whole percent and colored by what remains: an
            // AiTimePercent of 0.25 gives 25, colored as 75 and shown as -25% AI Mode Penalty.
            var pct2 = (int)System.Math.Round(report.AiTimePercent * 100d);
            AiPercentText.color = UiManager.GetPercentColor(100 - pct2);
            AiPercentText.text = pct2 <= 0 ? "No AI Mode Penalty" : $"-{pct2}% AI Mode Penalty";
        }

        LevelText.text = $"Lvl {_fighter.Level} {_fighter.Race.GetName()} {_fighter.Type.GetName(_fighter.Race)}";

        // A set AI type is shown by its enum name. With none, hardcore fighters read Hardcore and
        // the others stay blank.
        AiTypeText.text = _fighter.AiType == FighterAiType.NULL ? (_fighter.IsHardcore ? "Hardcore" : string.Empty) : _fighter.AiType.ToString();

        // An ownerless fighter gets a placeholder text in the off button color instead of a player
        // color.
        OwnerText.text = _fighter.Player == null ? "- No Owner -" : _fighter.Player.Name;
        OwnerText.color = _fighter.Player == null ? UiManager.Instance.UiButtonTextOff : UiManager.GetColor(_fighter.Player);

        // Only exactly one kill uses the singular.
        KillsText.text = report.TotalKills == 1 ? "1 Kill" : $"{report.TotalKills} Kills";

        SetEnabled(WasKilledGraphic, report.WasKilled);
        SetEnabled(GearDamagedGraphic, _fighter.Equipment.GetHasDamaged());

        SetEnabled(HardcoreLabel, _fighter.IsHardcore);

        DamageDoneText.text = $"{report.DamageDone:#,0} Damage Done";
        DamageTakenText.text = $"{report.DamageTaken:#,0} Damage Taken";
        HealingDoneText.text = $"{report.HealingDone:#,0} Healing Done";
        HealingTakenText.text = $"{report.HealingTaken:#,0} Healing Taken";
        TotalActionTimeText.text = $"{report.TotalActionTime:#,0} Total Action Time";
        // AverageRoll is printed with its default formatting, followed by the roll count in
        // parentheses.
        AverageRollText.text = $"{report.AverageRoll} Avg Dice Roll ({report.TotalRolls})";
    }


    private void OnDisable()
    {
        // With the binding cleared, Update stops refreshing the portrait until Set runs again.
        _fighter = null;
    }

    private void Update()
    {
        if (_fighter != null)
        {
            // Fetched again every frame, so a later sprite from DirePortraitManager for the same
            // fighter replaces the one chosen in Set.
            Portrait.sprite = DirePortraitManager.Get(_fighter);
        }
    }

    public void OnClick()
    {
        UiManager.Inspect(_fighter);
    }
}
