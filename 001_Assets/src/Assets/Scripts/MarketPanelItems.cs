/*
 * Item search panel that adds item category, fighter type, stat and minimum rarity filters to the
 * shared level, price and sort filters. Each selector opens a picker panel whose callback stores
 * the choice. Refresh, run every frame and at the end of Reset, redraws the labels from those
 * fields. Unlike the fighter search, a category is required: submitting without one shows a popup
 * and returns false, so the submit button stays available.
 */
using TMPro;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ThePit.Logic.Items;

public class MarketPanelItems : MarketPanelBase
{
    public TextMeshProUGUI RarityText;
    public TextMeshProUGUI FighterText;
    public TextMeshProUGUI StatText;
    public TextMeshProUGUI CategoryText;
    public Image CategoryForeground;
    private FighterType _requiredFighter;
    private StatType _requiredStat;
    private RarityType _rarityRequirement;
    /// <summary>
    /// NULL means no category has been chosen yet, which blocks submitting.
    /// </summary>
    private ItemCategory _category;

    public MarketPanelItems()
    {
    }

    protected override string TypeDescription { get { return "Item Type"; } }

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
        this.Reset();
    }

    protected override void OnPanelHide()
    {
        this.Reset();
    }

    protected override void Reset()
    {
        base.Reset();
        this._requiredFighter = FighterType.NULL;
        this._requiredStat = StatType.NULL;
        this._rarityRequirement = RarityType.NULL;
        this._category = ItemCategory.NULL;
        // Reset redraws here, so showing or hiding the panel updates the labels without a separate
        // Refresh call.
        this.Refresh();
    }

    protected override void OnPanelUpdate()
    {
        this.Refresh();
    }

    protected override void Refresh()
    {
        base.Refresh();

        this.RarityText.text = this._rarityRequirement == RarityType.NULL ? "Any Rarity" : this._rarityRequirement.GetItemName() + "+";
        this.RarityText.color = UiManager.GetColor(this._rarityRequirement);

        // The fighter label uses the enum's own name, so FighterType.Mage reads "Mage Only".
        this.FighterText.text = this._requiredFighter == FighterType.NULL ? "Any Fighter Type" : this._requiredFighter + " Only";
        this.CategoryText.text = this._category == ItemCategory.NULL ? "Select Item Type" : this._category.GetName();
        // The category button is red until a category is chosen and green afterwards.
        this.CategoryForeground.color = this._category == ItemCategory.NULL ? SbManager<UiManager>.Instance.UiButtonForegroundRed : SbManager<UiManager>.Instance.UiButtonForegroundGreen;

        // For the four armour categories, a resist stat is labelled by its GetDamage text plus "
        // Damage" instead of its stat name. Every other category, and any non-resist stat, uses
        // the stat name.
        switch (this._category)
        {
            default:
                this.StatText.text = this._requiredStat == StatType.NULL ? "All Stats" : this._requiredStat.GetName(); break;
            case ItemCategory.ClothArmor:
            case ItemCategory.LeatherArmor:
            case ItemCategory.MailArmor:
            case ItemCategory.PlateArmor:
                this.StatText.text = this._requiredStat == StatType.NULL ? "All Stats" : this._requiredStat.IsResist() ? this._requiredStat.GetDamage() + " Damage" : this._requiredStat.GetName();
                    break;
        }
    }

    public void OnClick_BackToMainSearchPanel()
    {
        PanelManager.ShowPanel<MarketPanelMain>();
        this.Hide();
    }

    public void OnClick_SelectCategory()
    {
        var selection = new List<ISelectTextOption>();

        // One option per entry in PitConstants.ItemCategories. Each carries its category as State
        // and is marked selected if it matches the current one.
        foreach(ItemCategory cat in PitConstants.ItemCategories)
            selection.Add(new SelectTextOption(cat.GetName(), null, cat, cat == this._category));

        var panel = PanelManager.ShowPanel<SelectTextListPanel>();
        panel.Set("Select Item Type", selection, o =>
        {
            // The chosen option's State is cast back to the category it was built with.
            this._category = (ItemCategory) o.State;
        });
    }

    public void OnClick_SelectFighter()
    {
        SelectFighterTypePanel panel = PanelManager.ShowPanel<SelectFighterTypePanel>();
        // The picker also reports a hardcore flag, which this panel ignores.
        panel.Set(true, false, false, (type, isHardcore) =>
        {
            this._requiredFighter = type;
        });
    }

    public void OnClick_SelectStat()
    {
        SelectStatTypePanel panel = PanelManager.ShowPanel<SelectStatTypePanel>();
        panel.Set(true, type =>
        {
            this._requiredStat = type;
        });
    }

    public void OnClick_SelectRarity()
    {
        var panel = PanelManager.ShowPanel<SelectRarityTypePanel>();
        panel.Set(type =>
        {
            this._rarityRequirement = type;
        }, true, false);
    }

    protected override bool OnSubmit(SearchSortOrder sort, int minLevel, int maxLevel, int minPrice, int maxPrice)
    {
        // The category check lives here rather than in the base. Its false result keeps the base
        // from starting the submit cooldown.
        if (this._category != ItemCategory.NULL)
        {
            var client = ClientManager.Client;

            client.DoShopSearchItems(sort, this._rarityRequirement, this._category, this._requiredFighter, this._requiredStat, minLevel, maxLevel, minPrice, maxPrice);
            return true;
        }
        else
        {
            PopupManager.Show("Item Search Failed", "You must select an item type first!");
            return false;
        }
    }
}
