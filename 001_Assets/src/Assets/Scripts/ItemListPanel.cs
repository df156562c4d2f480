/*
 * Shows a list of items produced by a query delegate, with an optional select callback, and offers
 * a flow for creating basic items. The list is built from a pool of ItemButtons each time
 * OnPanelUpdate runs, and Set calls it directly. One of the three public setters configures the
 * panel for a player's items, a fixed query, or a shop search page. Set stores the query and
 * decides which controls are enabled. Reset clears all of that on awake and on hide. The craft
 * button leads through chained SelectTextListPanel choices to a level prompt, whose callback sends
 * DoCreateBasicItem to the client.
 */
using System;
using System.Collections.Generic;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;

public class ItemListPanel : DirePanelBase
{
  public TextMeshProUGUI TitleText;

  public ScrollRect ItemListScroll;

  public GameObject CraftItemButton;
  public GameObject ItemListContainer;
  public GameObject CapButton;
  public GameObject SortButton;
  public GameObject PageButtonContainer;
  public GameObject EmptyQueryWarning;
  public TextMeshProUGUI CapText;
  public TextMeshProUGUI SortButtonText;
  public TextMeshProUGUI PageText;
  public TextMeshProUGUI ShowStatsText;
  public Image ShowStatsForeground;
  public TextMeshProUGUI ForSaleText;
  public Image ForSaleForeground;
  public ItemButton ItemButtonPrefab;

  private PitItemQuery _query;
  /// <summary>
  /// Zero-based search page; PageText shows it plus one, and only Set or Reset changes it.
  /// </summary>
  private int _page;

  private Action<PitItem, ItemListPanel> _onSelectCallback;

  private PitItemType _createBasicItemTypeFilter;
  private FighterType _createBasicItemFighterFilter;

  /// <summary>
  /// Read by the player-items query lambda on every run, so a new sort shows on the next rebuild.
  /// </summary>
  private SearchSortOrder _sort = SearchSortOrder.LevelHigh;
  /// <summary>
  /// Buttons are kept between rebuilds and hidden instead of destroyed; their index matches their
  /// position in ItemListContainer.
  /// </summary>
  private readonly List<ItemButton> _buttonPool = new List<ItemButton>();

  public bool HideStats { get; set; }
  public bool NotForSaleOnly { get; set; }

  public void SetMyItems(Action<PitItem, ItemListPanel> onSelectCallback)
  {
    SetPlayerItems(ClientManager.MyPlayer, onSelectCallback);
  }

  public void SetPlayerItems(PitPlayer player, Action<PitItem, ItemListPanel> onSelectCallback)
  {
    var client = ClientManager.Client;
    client.InspectPlayer(player);
    // The lambda re-reads _sort and player.Items on every call, so the query always reflects the
    // current inventory and sort order.
    var query = new PitItemQuery(() => Sort(_sort, player.Items.Values));
    var isMyItems = client.MyPlayer == player;
    // Own items enable the cap button and the craft button; the craft filters are both zero, so
    // crafting offers every category.
    Set(0, "Items Owned by " + player.Name, query, isMyItems, true, false, isMyItems, 0, 0, onSelectCallback);
  }
  public void SetItems(string title, PitItemQuery query, bool showCreateBasicItem, PitItemType createBasicItemTypeFilter, FighterType createBasicItemFighterFilter, Action<PitItem, ItemListPanel> onSelectCallback)
  {
    Set(0, title, query, false, false, false, showCreateBasicItem, createBasicItemTypeFilter, createBasicItemFighterFilter, onSelectCallback);
  }
  public void SetSearchResult(int page, PitItemQuery query, Action<PitItem, ItemListPanel> onSelectCallback)
  {
    // Search results enable page buttons but not sort changes, and never show the craft button.
    Set(page, "Search Results", query, false, false, true, false, 0, 0, onSelectCallback);
  }

  private void Set(
    int page,
    string title,
    PitItemQuery query,
    bool isMyItems,
    bool allowSortChange,
    bool allowSearchPage,
    bool showCreateBasicItem,
    PitItemType createBasicItemTypeFilter,
    FighterType createBasicItemFighterFilter,
    Action<PitItem, ItemListPanel> onSelectCallback)
  {
    _page = page;
    TitleText.text = title;
    _query = query;
    _onSelectCallback = onSelectCallback;
    _createBasicItemTypeFilter = createBasicItemTypeFilter;
    _createBasicItemFighterFilter = createBasicItemFighterFilter;

    CapButton.SetEnabled(isMyItems);
    SortButton.SetEnabled(allowSortChange);
    PageButtonContainer.SetEnabled(allowSearchPage);
    CraftItemButton.SetEnabled(showCreateBasicItem);

    PageText.text = "Page " + (_page + 1);
    // A normalized position of 1 is the top of the scroll view, so a new list starts at its first
    // item.
    ItemListScroll.verticalNormalizedPosition = 1;
    OnPanelUpdate();
  }

  private void Reset()
  {
    TitleText.text = string.Empty;
    CapText.text = string.Empty;
    SortButtonText.text = string.Empty;
    PageText.text = string.Empty;
    EmptyQueryWarning.Disable();
    ItemListScroll.verticalNormalizedPosition = 1;
    // Pooled buttons are only disabled, so they can be reused by the next Set.
    _buttonPool.ForEach(o => o.Disable());

    _query = null;
    _onSelectCallback = null;
    _page = 0;
    _createBasicItemTypeFilter = 0;
    _createBasicItemFighterFilter = 0;
  }

  protected override void OnPanelAwake()
  {
    Reset();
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
    Reset();
  }
  protected override void OnPanelUpdate()
  {
    // Despite its name, this counts the buttons filled so far; it is also the index of the next
    // pooled button.
    var empty = 0;
    if (_query != null)
    {
      foreach (var item in _query())
      {
        // With the toggle on, any item with a positive sale price is skipped and takes no button.
        if (NotForSaleOnly && item.SalePrice > 0)
          continue;

        var button = GetNextItemButton(empty);
        empty++;
        if (_onSelectCallback == null)
        {
          button.Set(item, !HideStats);
        }
        else
        {
          // The wrapper adds this panel as the second argument, so the callback can act on the
          // list that raised it.
          button.Set(item, !HideStats, o => _onSelectCallback(o, this));
        }
      }
    }

    EmptyQueryWarning.SetEnabled(empty <= 0);
    // Hides leftover buttons from a longer earlier list; with 10 pooled and 3 shown, buttons 3
    // through 9 are disabled.
    while (empty < _buttonPool.Count)
    {
      _buttonPool[empty].Disable();
      empty++;
    }

    var character = ClientManager.MyPlayer;

    if (CapButton.activeSelf)
      CapText.text = character.Items.Count + " Items\n" + character.Caps.Items + " Max";

    SortButtonText.text = "Sort By\n" + _sort.GetShortName();

    UiManager.SetUiToggleButton(ShowStatsForeground, ShowStatsText, !HideStats);
    UiManager.SetUiToggleButton(ForSaleForeground, ForSaleText, NotForSaleOnly);
  }

  private ItemButton GetNextItemButton(int buttonIndex)
  {
    // Called with consecutive indices from OnPanelUpdate, so each call adds at most one button;
    // worldPositionStays false lets the new button take the container's layout.
    while (_buttonPool.Count <= buttonIndex)
    {
      var button = Instantiate(ItemButtonPrefab);
      button.transform.SetParent(ItemListContainer.transform, false);
      _buttonPool.Add(button);
    }
    return _buttonPool[buttonIndex];
  }

  public void OnClick_SortOrder()
  {
    var panel = PanelManager.ShowPanel<SortOptionsPanel>();
    // The choice only sets _sort; the list changes on the next OnPanelUpdate.
    panel.Set("Item Type", i =>
    {
      _sort = i;
    });
  }
  
  public void OnClick_PageForward()
  {
    // No upper bound is checked here; _page itself changes only when Set runs again with the new
    // page.
    ClientManager.Client.DoShopSearchPage(_page + 1);
  }
  public void OnClick_PageBack()
  {
    // Stops a request for a negative page from page 0.
    if (_page <= 0)
      return;
    ClientManager.Client.DoShopSearchPage(_page - 1);
  }
  public void OnClick_IncreaseCap()
  {
    var client = ClientManager.Client;
    client.DoIncreaseCapItems(false);
  }
  public void OnClick_ToggleShowStats()
  {
    // Both toggles only flip the flag; the list and toggle visuals follow on the next
    // OnPanelUpdate.
    HideStats = !HideStats;
  }
  public void OnClick_ToggleNotForSaleOnly()
  {
    NotForSaleOnly = !NotForSaleOnly;
  }

  public void OnClick_CraftItem()
  {
    // && binds tighter than ||, so the full nine-category list opens for any type filter other
    // than Weapon or Armor, or when both filters are zero.
    if (_createBasicItemTypeFilter != PitItemType.Weapon &&
        _createBasicItemTypeFilter != PitItemType.Armor ||
        _createBasicItemTypeFilter == 0 && _createBasicItemFighterFilter == 0)
    {
      var options = new List<ISelectTextOption>
      {
        CreateBasicItemCategoryOption(ItemCategory.MeleeWeapon),
        CreateBasicItemCategoryOption(ItemCategory.MagicWeapon),
        CreateBasicItemCategoryOption(ItemCategory.RangedWeapon),
        CreateBasicItemCategoryOption(ItemCategory.HealingWeapon),
        CreateBasicItemCategoryOption(ItemCategory.Shield),
        CreateBasicItemCategoryOption(ItemCategory.ClothArmor),
        CreateBasicItemCategoryOption(ItemCategory.LeatherArmor),
        CreateBasicItemCategoryOption(ItemCategory.MailArmor),
        CreateBasicItemCategoryOption(ItemCategory.PlateArmor)
      };
      var panel = PanelManager.ShowPanel<SelectTextListPanel>();
      panel.Set("Create Basic Item", options, OnSelectCreateBasicItem);
    }
    else if (_createBasicItemTypeFilter == 0 || _createBasicItemFighterFilter == 0)
    {
      throw new Exception("Invalid Create Basic Item Filters -- Must provide Item Type and Fighter Type");
    }
    else if (_createBasicItemTypeFilter == PitItemType.Weapon)
    {
      // A Hero filter still picks a category first; any other fighter goes straight to the list of
      // weapons that fighter can use.
      if (_createBasicItemFighterFilter == FighterType.Hero)
      {
        var options = new List<ISelectTextOption>
        {
          CreateBasicItemCategoryOption(ItemCategory.MeleeWeapon),
          CreateBasicItemCategoryOption(ItemCategory.MagicWeapon),
          CreateBasicItemCategoryOption(ItemCategory.RangedWeapon),
          CreateBasicItemCategoryOption(ItemCategory.HealingWeapon),
          CreateBasicItemCategoryOption(ItemCategory.Shield)
        };
        var panel = PanelManager.ShowPanel<SelectTextListPanel>();
        panel.Set("Create Basic Weapon", options, OnSelectCreateBasicItem);
      }
      else
      {
        OnCreateBasicWeapon(_createBasicItemFighterFilter);
      }
    }
    else if (_createBasicItemTypeFilter == PitItemType.Armor)
    {
      if (_createBasicItemFighterFilter == FighterType.Hero)
      {
        var options = new List<ISelectTextOption>
        {
          CreateBasicItemCategoryOption(ItemCategory.ClothArmor),
          CreateBasicItemCategoryOption(ItemCategory.LeatherArmor),
          CreateBasicItemCategoryOption(ItemCategory.MailArmor),
          CreateBasicItemCategoryOption(ItemCategory.PlateArmor)
        };

        var panel = PanelManager.ShowPanel<SelectTextListPanel>();
        panel.Set("Create Basic Armor", options, OnSelectCreateBasicItem);
      }
      else
      {
        OnCreateBasicArmor(_createBasicItemFighterFilter);
      }
    }
    else
    {
      throw new Exception("Invalid Create Basic Item Filters -- Item Type must be Armor or Weapon");
    }
  }

  private static SelectTextOption CreateBasicItemCategoryOption(ItemCategory category)
  {
    // Only armor categories get a subtitle naming the fighters that can wear them; the category is
    // kept as State for OnSelectCreateBasicItem.
    return category.IsArmor() ?
      new SelectTextOption(category.GetName(), GetFighterCanUseText(category.GetArmorType()), category) :
      new SelectTextOption(category.GetName(), null, category);
  }
  private static void OnSelectCreateBasicItem(ISelectTextOption option)
  {
    var category = (ItemCategory)option.State;
    // An armor category maps to one armor type, so it goes straight to the level prompt; a weapon
    // category first lists the weapons in it.
    if (category.IsArmor())
    {
      OnCreateArmorPromptLevel(category.GetArmorType());
    }
    else
    {
      OnCreateBasicWeapon(category);
    }
  }
  private static void OnCreateBasicArmor(FighterType fighter)
  {
    var options = new List<ISelectTextOption>();
    foreach (var armor in PitConstants.ArmorTypes)
    {
      // Only armor types this fighter can use are offered.
      if (!fighter.CanUse(armor))
        continue;

      options.Add(new SelectTextOption(armor.GetName(), GetFighterCanUseText(armor), armor));
    }

    var panel = PanelManager.ShowPanel<SelectTextListPanel>();
    panel.Set("Create " + fighter + " Armor", options,
      o => OnCreateArmorPromptLevel((ArmorType)o.State));
  }
  private static void OnCreateBasicWeapon(FighterType fighter)
  {
    var options = new List<ISelectTextOption>();
    foreach (var weapon in PitConstants.WeaponTypes)
    {
      // Weapons that need an enchant become one option per enchant the fighter can use; other
      // weapons use enchant 0.
      if (weapon.RequiresEnchant())
      {
        foreach (var enchant in PitConstants.EnchantTypes)
        {
          if (!fighter.CanUse(weapon, enchant))
            continue;

          var config = new WeaponConfig(weapon, enchant);
          options.Add(new SelectTextOption(config.Name, GetFighterCanUseText(weapon, enchant), config));
        }
      }
      else if (fighter.CanUse(weapon, 0))
      {
        var config = new WeaponConfig(weapon, 0);
        options.Add(new SelectTextOption(config.Name, GetFighterCanUseText(weapon, 0), config));
      }
    }

    var panel = PanelManager.ShowPanel<SelectTextListPanel>();
    panel.Set("Create " + fighter + " Weapon", options,
      o => OnCreateWeaponPromptLevel((WeaponConfig)o.State));
  }
  private static void OnCreateBasicWeapon(ItemCategory category)
  {
    var options = new List<ISelectTextOption>();
    foreach (var weapon in PitConstants.WeaponTypes)
    {
      if (weapon.RequiresEnchant())
      {
        foreach (var enchant in PitConstants.EnchantTypes)
        {
          var config = new WeaponConfig(weapon, enchant);
          // The category comes from the weapon and the enchant together, so one weapon type can
          // appear in several category lists under different enchants.
          if (config.Category == category)
          {
            options.Add(new SelectTextOption(config.Name, GetFighterCanUseText(weapon, enchant), config));
          }
        }
      }
      else
      {
        var config = new WeaponConfig(weapon, 0);
        if (config.Category == category)
        {
          options.Add(new SelectTextOption(config.Name, GetFighterCanUseText(weapon, 0), config));
        }
      }
    }

    var panel = PanelManager.ShowPanel<SelectTextListPanel>();
    panel.Set("Create " + category.GetName(), options,
      o => OnCreateWeaponPromptLevel((WeaponConfig)o.State));
  }

  private static void OnCreateArmorPromptLevel(ArmorType armor)
  {
    var client = ClientManager.Client;
    var panel = PanelManager.ShowPanel<SelectNumberPanel>();
    var name = armor.GetName() + " Item Level";
    Action<int, object> callback = (lvl, state) =>
      client.DoCreateBasicItem(lvl, 0, armor, 0);
    panel.Set(name, callback);
    PopupManager.Show(name, "Select the armor item's level!\nYour fighters must be at least this level to use it!");
  }
  private static void OnCreateWeaponPromptLevel(WeaponConfig config)
  {
    var client = ClientManager.Client;
    var panel = PanelManager.ShowPanel<SelectNumberPanel>();
    var category = config.Category;
    // The config's fields are copied into locals, and the callback captures those; it sends armor
    // as 0.
    var weapon = config.Weapon;
    var enchant = config.Enchant;
    var name = category.GetName() + " Item Level";
    Action<int, object> callback = (lvl, state) =>
      client.DoCreateBasicItem(lvl, weapon, 0, enchant);
    panel.Set(name, callback);
    PopupManager.Show(name, "Select the weapon item's level!\nYour fighters must be at least this level to use it!");
  }

  private static string GetFighterCanUseText(ArmorType armor)
  {
    var str = string.Empty;
    foreach (var fighter in PitConstants.FighterTypes)
    {
      if (!fighter.CanUse(armor))
        continue;

      // Joins fighter names with " - "; for fighters A and B the result is "A - B", and it is
      // empty if none can use the armor.
      if (str.Length > 0)
        str += " - ";
      str += fighter.GetName();
    }
    return str;
  }
  private static string GetFighterCanUseText(WeaponType weapon, EnchantType enchant)
  {
    // Weapons that are not class specific skip the per-fighter check.
    if (weapon.IsNotClassSpecific())
      return "- All Fighter Types -";

    var str = string.Empty;
    foreach (var fighter in PitConstants.FighterTypes)
    {
      if (!fighter.CanUse(weapon, enchant))
        continue;

      if (str.Length > 0)
        str += " - ";
      str += fighter.GetName();
    }
    return str;
  }

  /// <summary>
  /// Holds a weapon and enchant pair, with its display name and category worked out once in the
  /// constructor; it is the State of weapon options.
  /// </summary>
  private class WeaponConfig
  {
    public readonly WeaponType Weapon;
    public readonly EnchantType Enchant;
    public readonly string Name;
    public readonly ItemCategory Category;

    public WeaponConfig(WeaponType weapon, EnchantType enchant)
    {
      Weapon = weapon;
      Enchant = enchant;
      Name = Weapon.GetName(Enchant);
      Category = Weapon.GetItemCategory(Enchant);
    }
  }

  /// <summary>
  /// One static list is shared by every panel and cleared on each call; anyone using the result
  /// must finish enumerating before the next call, as the foreach in OnPanelUpdate does.
  /// </summary>
  private static readonly List<PitItem> _sortList = new List<PitItem>();
  private static IEnumerable<PitItem> Sort(SearchSortOrder sort, IEnumerable<PitItem> values)
  {
    _sortList.Clear();
    _sortList.AddRange(values);
    // Sorts in place, so the returned sequence is the shared list itself.
    _sortList.Sort(sort.GetCompareForItems());
    return _sortList;
  }
}
