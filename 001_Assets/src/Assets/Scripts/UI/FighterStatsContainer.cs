/*
 * Shows a fighter's stats and resistances in one of four modes (total, gear, base or guild),
 * chosen with toggle buttons. Awake maps the inspector text fields into arrays indexed by StatType
 * and blanks them. Set then stores the fighter, updates the XP and move speed fields, and
 * highlights the active mode button. It also fills the stats and up to four resistance rows for
 * that mode. The OnClick handlers only change DisplayMode, so the view changes when Set is next
 * called.
 */
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FighterStatsContainer : SbBehaviour
{
    public TextMeshProUGUI TotalButtonText;
    public TextMeshProUGUI GearButtonText;
    public TextMeshProUGUI BaseButtonText;
    public TextMeshProUGUI GuildButtonText;
    public Image TotalButtonForeground;
    public Image GearButtonForeground;
    public Image BaseButtonForeground;
    public Image GuildButtonForeground;
    public TextMeshProUGUI AttackTotal;
    public TextMeshProUGUI AimTotal;
    public TextMeshProUGUI MagicTotal;
    public TextMeshProUGUI DefenseTotal;
    public TextMeshProUGUI DeflectTotal;
    public TextMeshProUGUI LuckTotal;
    public TextMeshProUGUI HealthTotal;
    public TextMeshProUGUI EvasionTotal;
    public TextMeshProUGUI AttackLabel;
    public TextMeshProUGUI AimLabel;
    public TextMeshProUGUI MagicLabel;
    public TextMeshProUGUI DefenseLabel;
    public TextMeshProUGUI DeflectLabel;
    public TextMeshProUGUI LuckLabel;
    public TextMeshProUGUI HealthLabel;
    public TextMeshProUGUI EvasionLabel;
    public TextMeshProUGUI MoveSpeedTotal;
    public TextMeshProUGUI XpToLevel;

    private PitFighter _fighter;
    /// <summary>
    /// Indexed by (int)StatType; Awake fills eight of the ten slots and the rest stay null.
    /// </summary>
    private readonly TextMeshProUGUI[] _statTotalTexts = new TextMeshProUGUI[10];
    private readonly TextMeshProUGUI[] _statLabelTexts = new TextMeshProUGUI[10];
    /// <summary>
    /// Four resistance rows filled in order by TrySetResist; any rows left over after a Set are
    /// blanked.
    /// </summary>
    public TextMeshProUGUI[] ResistLabels = new TextMeshProUGUI[4];
    public TextMeshProUGUI[] ResistTotals = new TextMeshProUGUI[4];

    public Color32 UiStatLabelNegative { get { return SbManager<UiManager>.Instance.UiStatLabelNegative; } }
    public Color32 UiStatLabelPositive { get { return SbManager<UiManager>.Instance.UiStatLabelPositive; } }
    public Color32 UiStatLabelOn { get { return SbManager<UiManager>.Instance.UiStatLabelOn; } }
    public Color32 UiStatLabelOff { get { return SbManager<UiManager>.Instance.UiStatLabelOff; } }
    public FighterStatsDisplayMode DisplayMode { get; set; }

    void Awake()
    {
        // Total is the starting mode and is restored whenever Set receives a different fighter.
        this.DisplayMode = FighterStatsDisplayMode.Total;

        _statTotalTexts[(int)StatType.Attack] = this.AttackTotal;
        _statTotalTexts[(int)StatType.Aim] = this.AimTotal;
        _statTotalTexts[(int)StatType.Magic] = this.MagicTotal;
        _statTotalTexts[(int)StatType.Defense] = this.DefenseTotal;
        _statTotalTexts[(int)StatType.Evasion] = this.EvasionTotal;
        _statTotalTexts[(int)StatType.Deflect] = this.DeflectTotal;
        _statTotalTexts[(int)StatType.Luck] = this.LuckTotal;
        _statTotalTexts[(int)StatType.MaxHealth] = this.HealthTotal;

        _statLabelTexts[(int)StatType.Attack] = this.AttackLabel;
        _statLabelTexts[(int)StatType.Aim] = this.AimLabel;
        _statLabelTexts[(int)StatType.Magic] = this.MagicLabel;
        _statLabelTexts[(int)StatType.Defense] = this.DefenseLabel;
        _statLabelTexts[(int)StatType.Evasion] = this.EvasionLabel;
        _statLabelTexts[(int)StatType.Deflect] = this.DeflectLabel;
        _statLabelTexts[(int)StatType.Luck] = this.LuckLabel;
        _statLabelTexts[(int)StatType.MaxHealth] = this.HealthLabel;

        if (this.MoveSpeedTotal != null)
        { this.MoveSpeedTotal.text = " "; }
        if (this.XpToLevel != null)
        { this.XpToLevel.text = " "; }
        // Blanks every mapped field with a space until the first Set; null slots are skipped.
        foreach (var text in _statTotalTexts)
        {
            if (text != null) { text.text = " "; }
        }
        foreach (var text in this.ResistTotals)
        {
            if (text != null) { text.text = " "; }
        }
    }

    public void Set(PitFighter fighter)
    {
        // Switching to another fighter resets the mode to Total, while repeated Set calls for the
        // same fighter keep the mode chosen with the buttons.
        if (_fighter != fighter)
        {
            this.DisplayMode = FighterStatsDisplayMode.Total;
            _fighter = fighter;
        }
        if (this.XpToLevel != null)
        { this.XpToLevel.text = _fighter.Level >= PitConstants.MAX_FIGHTER_LEVEL ? "-" : fighter.GetXpToLevel().ToString("#,0"); }
        if (this.MoveSpeedTotal != null)
        { this.MoveSpeedTotal.text = fighter.Armor == null ? "-" : fighter.Armor.MoveSpeed.ToString(); }

        UiManager.SetUiToggleButton(this.TotalButtonForeground, this.TotalButtonText, this.DisplayMode == FighterStatsDisplayMode.Total, false);
        UiManager.SetUiToggleButton(this.GearButtonForeground, this.GearButtonText, this.DisplayMode == FighterStatsDisplayMode.Gear, false);
        UiManager.SetUiToggleButton(this.BaseButtonForeground, this.BaseButtonText, this.DisplayMode == FighterStatsDisplayMode.Base, false);
        UiManager.SetUiToggleButton(this.GuildButtonForeground, this.GuildButtonText, this.DisplayMode == FighterStatsDisplayMode.Guild, false);

        int resistIndex;
        switch (this.DisplayMode)
        {
            // Any mode other than Gear, Base or Guild falls to the default branch and shows
            // totals.
            default: SetStatsTotal(fighter, out resistIndex); break;
            case FighterStatsDisplayMode.Gear: SetStatsGear(fighter, out resistIndex); break;
            case FighterStatsDisplayMode.Base: SetStatsBase(fighter, out resistIndex); break;
            case FighterStatsDisplayMode.Guild: SetStatsGuild(fighter.Guild, out resistIndex); break;
        }

        // Continues from the first unused row, so every row not filled this time is blanked; Guild
        // mode fills none and clears all four.
        for (; resistIndex < 4; resistIndex++)
        {
            this.ResistLabels[resistIndex].text = " ";
            this.ResistTotals[resistIndex].text = " ";
        }
    }
    /// <summary>
    /// Resists are written in two passes, positive values first and negative ones after, skipping
    /// values near zero. With one damage type at 5, another at -3 and the rest at 0, row 0 shows
    /// 5.0, row 1 shows -3.0, and Set blanks rows 2 and 3.
    /// </summary>
    private void SetStatsTotal(PitFighter fighter, out int resistIndex)
    {
        foreach (var stat in PitConstants.NonResistStats)
        {
            this.SetStat(fighter.GetStatTotal(stat, true), stat);
        }
        resistIndex = 0;
        foreach (var damage in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistTotal(damage), damage, resistIndex, true))
            { resistIndex++; }
        }
        foreach (var damage in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistTotal(damage), damage, resistIndex, false))
            { resistIndex++; }
        }
    }
    private void SetStatsGear(PitFighter fighter, out int resistIndex)
    {
        foreach (var stat in PitConstants.NonResistStats)
        {
            this.SetStat(fighter.GetStatFromGear(stat), stat);
        }
        resistIndex = 0;
        foreach (var damage in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistFromGear(damage), damage, resistIndex, true))
            { resistIndex++; }
        }
        foreach (var damage in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistFromGear(damage), damage, resistIndex, false))
            { resistIndex++; }
        }
    }
    /// <summary>
    /// Base mode reads stats from the fighter's own Stats object but reads resists through
    /// GetResistBase.
    /// </summary>
    private void SetStatsBase(PitFighter fighter, out int resistIndex)
    {
        var stats = fighter.Stats;
        foreach (var stat in PitConstants.NonResistStats)
        {
            this.SetStat(stats.Get(stat), stat);
        }
        resistIndex = 0;
        foreach (var damage in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistBase(damage), damage, resistIndex, true))
            { resistIndex++; }
        }
        foreach (var damage in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistBase(damage), damage, resistIndex, false))
            { resistIndex++; }
        }
    }
    /// <summary>
    /// Guild mode shows only the guild's stat values and reports no resist rows; with no guild
    /// every stat is treated as 0 and shows as blank.
    /// </summary>
    private void SetStatsGuild(PitGuild guild, out int resistIndex)
    {
        resistIndex = 0;
        var stats = guild == null ? null : guild.Stats;
        foreach (var stat in PitConstants.NonResistStats)
        {
            this.SetStat(stats == null ? 0f : stats.Get(stat), stat);
        }
    }
    /// <summary>
    /// Returns true only when it fills row index. Near-zero values are skipped; the positive pass
    /// accepts values above 1e-6 and the negative pass accepts values at or below it, so each
    /// nonzero resist lands in exactly one pass.
    /// </summary>
    private bool TrySetResist(float value, DamageType damage, int index, bool positivePass)
    {
        if (NFloat.IsNearZero(value)) { return false; }
        if (positivePass && value <= 1e-06f || !positivePass && value > 1e-06f) { return false; }
        var label = this.ResistLabels[index];
        var valueText = this.ResistTotals[index];
        // The label is the DamageType's name followed by Resist; the value is colored by its sign.
        label.text = damage + " Resist";
        valueText.text = value.ToString("0.0");
        valueText.color = value < 1e-06f ? this.UiStatLabelNegative : this.UiStatLabelPositive;
        return true;
    }
    private void SetStat(float value, StatType stat)
    {
        var valueText = _statTotalTexts[(int)stat];
        var labelText = _statLabelTexts[(int)stat];
        // A nonzero stat shows its value colored by sign with the label lit; zero shows a blank
        // value and a dimmed label. MaxHealth has no decimal and the others have one, so 250 stays
        // 250 and 12.34 shows as 12.3.
        if (!NFloat.IsNearZero(value))
        {
            valueText.text = value.ToString(stat == StatType.MaxHealth ? "0" : "0.0");
            valueText.color = value < 0f ? this.UiStatLabelNegative : this.UiStatLabelPositive;
            labelText.color = this.UiStatLabelOn;
        }
        else
        {
            valueText.text = " ";
            labelText.color = this.UiStatLabelOff;
        }
    }

    /// <summary>
    /// The new mode takes effect on the next Set, which also updates the toggle buttons.
    /// </summary>
    public void OnClick_ShowTotals()
    { this.DisplayMode = FighterStatsDisplayMode.Total; }
    public void OnClick_ShowGear()
    { this.DisplayMode = FighterStatsDisplayMode.Gear; }
    public void OnClick_ShowBase()
    { this.DisplayMode = FighterStatsDisplayMode.Base; }
    public void OnClick_ShowGuild()
    { this.DisplayMode = FighterStatsDisplayMode.Guild; }
}
