/*
 * Fighter search panel that adds a single fighter class, a non-human toggle, a hardcore toggle and
 * a minimum rarity to the shared level, price and sort filters. Click handlers only change fields.
 * Refresh runs every frame and redraws every toggle and label from those fields, so a change
 * appears on the next frame. Showing or hiding the panel resets all filters. Submitting always
 * sends the search and reports success, which starts the base submit cooldown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;

public class MarketPanelFighters : MarketPanelBase
{
    public TextMeshProUGUI ClassMageText;
    public TextMeshProUGUI ClassRogueText;
    public TextMeshProUGUI ClassPaladinText;
    public TextMeshProUGUI ClassArcherText;
    public TextMeshProUGUI ClassWarriorText;
    public TextMeshProUGUI ClassHealerText;
    public TextMeshProUGUI ClassAllText;
    public TextMeshProUGUI ToggleNonHumansText;
    public TextMeshProUGUI ToggleHardcoreText;
    public TextMeshProUGUI RarityText;

    public Image ClassMageForeground;
    public Image ClassRogueForeground;
    public Image ClassPaladinForeground;
    public Image ClassArcherForeground;
    public Image ClassWarriorForeground;
    public Image ClassHealerForeground;
    public Image ClassAllForeground;
    public Image ToggleNonHumansForeground;
    public Image ToggleHardcoreForeground;

    /// <summary>
    /// Selected class; NULL means no class filter and lights the All button.
    /// </summary>
    private FighterType _class;
    private bool _nonHumansFilter;
    private bool _hardcoreFilter;
    private RarityType _rarityRequirement;

    public MarketPanelFighters()
    {
    }

    protected override string TypeDescription { get { return "Fighter Type"; } }

    protected override void OnPanelAwake()
    {
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    /// <summary>
    /// Reset clears the filters and Refresh draws them straight away, so the labels match the
    /// cleared filters as soon as the panel opens.
    /// </summary>
    protected override void OnPanelShow()
    {
        this.Reset();
        this.Refresh();
    }

    protected override void OnPanelHide()
    {
        this.Reset();
    }

    protected override void Reset()
    {
        // Base ranges and sort are reset first, then the fighter-only filters.
        base.Reset();
        this._class = FighterType.NULL;
        this._nonHumansFilter = false;
        this._hardcoreFilter = false;
        this._rarityRequirement = RarityType.NULL;
    }

    protected override void OnPanelUpdate()
    {
        this.Refresh();
    }

    protected override void Refresh()
    {
        base.Refresh();

        // With no requirement the label reads "Any Rarity". Otherwise it shows the rarity's
        // fighter name followed by "+", coloured by UiManager.GetColor.
        this.RarityText.text = this._rarityRequirement == RarityType.NULL ? "Any Rarity" : this._rarityRequirement.GetFighterName() + "+";
        this.RarityText.color = UiManager.GetColor(this._rarityRequirement);

        // Exactly one class button is on at a time, because each one compares against the single
        // _class value. All is on when _class is NULL.
        UiManager.SetUiToggleButton(this.ClassMageForeground, this.ClassMageText, this._class == FighterType.Mage, false);
        UiManager.SetUiToggleButton(this.ClassRogueForeground, this.ClassRogueText, this._class == FighterType.Rogue, false);
        UiManager.SetUiToggleButton(this.ClassPaladinForeground, this.ClassPaladinText, this._class == FighterType.Paladin, false);
        UiManager.SetUiToggleButton(this.ClassArcherForeground, this.ClassArcherText, this._class == FighterType.Archer, false);
        UiManager.SetUiToggleButton(this.ClassWarriorForeground, this.ClassWarriorText, this._class == FighterType.Warrior, false);
        UiManager.SetUiToggleButton(this.ClassHealerForeground, this.ClassHealerText, this._class == FighterType.Healer, false);
        UiManager.SetUiToggleButton(this.ClassAllForeground, this.ClassAllText, this._class == FighterType.NULL, false);
        UiManager.SetUiToggleButton(this.ToggleNonHumansForeground, this.ToggleNonHumansText, this._nonHumansFilter, false);
        UiManager.SetUiToggleButton(this.ToggleHardcoreForeground, this.ToggleHardcoreText, this._hardcoreFilter, true);
    }

    public void OnClick_BackToMainSearchPanel()
    {
        // The main market panel is shown before this one hides, returning to the search type
        // choice.
        PanelManager.ShowPanel<MarketPanelMain>();
        this.Hide();
    }

    public void OnClick_ToggleNonHumanOnly()
    {
        // Each click flips the toggle; the new state appears at the next Refresh.
        this._nonHumansFilter = !this._nonHumansFilter;
    }

    public void OnClick_ToggleHardcore()
    {
        this._hardcoreFilter = !this._hardcoreFilter;
    }

    public void OnClick_SelectRarity()
    {
        SelectRarityTypePanel panel = PanelManager.ShowPanel<SelectRarityTypePanel>();
        // The picker reports the chosen rarity through this callback, which only stores it.
        panel.Set(type =>
        {
            this._rarityRequirement = type;
        }, true, true);
    }

    public void OnClick_All()
    {
        // NULL is sent as the class and lights the All button.
        this._class = FighterType.NULL;
    }

    public void OnClick_Mage()
    {
        this._class = FighterType.Mage;
    }

    public void OnClick_Rogue()
    {
        this._class = FighterType.Rogue;
    }

    public void OnClick_Paladin()
    {
        this._class = FighterType.Paladin;
    }

    public void OnClick_Archer()
    {
        this._class = FighterType.Archer;
    }

    public void OnClick_Warrior()
    {
        this._class = FighterType.Warrior;
    }

    public void OnClick_Healer()
    {
        this._class = FighterType.Healer;
    }

    protected override bool OnSubmit(SearchSortOrder sort, int minLevel, int maxLevel, int minPrice, int maxPrice)
    {
        var client = ClientManager.Client;

        // All filters go in one call. The result is always true, so the submit button always
        // enters its cooldown.
        client.DoShopSearchFighters(sort, this._class, this._rarityRequirement, this._nonHumansFilter, minLevel, maxLevel, minPrice, maxPrice, this._hardcoreFilter);
        return true;
    }
}
