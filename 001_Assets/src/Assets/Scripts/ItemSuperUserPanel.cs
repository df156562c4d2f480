/*
 * Gives one item a set of actions, each ending in a DoSuper request through the client. Set stores
 * the item and refreshes the enhance label. OnPanelHide clears the stored item. Most actions open
 * a picker panel, and the request is sent later from that panel's callback. Enhance, stat and
 * enchant changes only proceed for an EquipmentItem.
 */
using System.Collections.Generic;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using Brarator.Unity;
using ThePit.Logic.Items;
using TMPro;

public class ItemSuperUserPanel : DirePanelBase
{
  public TextMeshProUGUI EnhanceButtonText;

  private PitItem _item;

  public void Set(PitItem item)
  {
    _item = item;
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
    _item = null;
  }
  protected override void OnPanelUpdate()
  {
    Refresh();
  }

  private void Refresh()
  {
    // Only equipment gets an enhance label; other items get a single space.
    if (_item is EquipmentItem)
    {
      EnhanceButtonText.text = "DM Service\nEnhance";
    }
    else
    {
      EnhanceButtonText.text = " ";
    }
  }


  public void OnClick_Clone()
  {
    ClientManager.Client.DoSuperClone(_item);
  }

  public void OnClick_Enhance()
  {
    if (!(_item is EquipmentItem equipment))
      return;

    var currentBonus = equipment.Stats.RelicBonus;
    var options = new List<ISelectTextOption>();
    foreach (var relic in DungeonRelic.AllRelics)
    {
      // One option per relic, with the item's current relic bonus passed as the selected flag.
      options.Add(new SelectTextOption(
        relic.BonusDescription,
        null,
        relic,
        currentBonus == relic));
    }

    var panel = PanelManager.ShowPanel<SelectTextListPanel>();
    panel.Set("Enhance Item", options, OnRelicSelected);
  }
  private void OnRelicSelected(ISelectTextOption option)
  {
    // The check is repeated because this runs later from the picker, and by then _item may have
    // been replaced by Set or cleared by OnPanelHide.
    if (!(_item is EquipmentItem equipment))
      return;

    var relic = (DungeonRelic)option.State;
    ClientManager.Client.DoSuperEnhance(equipment, relic);
  }


  public void OnClick_ChangeName()
  {
    var panel = PanelManager.ShowPanel<TextEntryPanel>();
    panel.SetItemName("Rename " + _item.Name, "Enter Item Name", value =>
    {
      // The lambda reads _item when the name is entered, not when the button was clicked.
      ClientManager.Client.DoSuperSetName(_item, value);
    });
  }
  public void OnClick_GiveToPlayer()
  {
    var panel = PanelManager.ShowPanel<TextEntryPanel>();
    panel.SetPlayerName("Move " + _item.Name, "Enter Player Name", value =>
    {
      ClientManager.Client.DoSuperMove(_item, value);
    });
  }

  public void OnClick_SetStat()
  {
    var panel = PanelManager.ShowPanel<SelectStatTypePanel>();
    panel.Set(false, OnSetStat_StatSelected);
  }
  private void OnSetStat_StatSelected(StatType stat)
  {
    // Only equipment opens the entry; other items make the stat choice do nothing.
    if (_item is EquipmentItem equipment)
    {
      var panel = PanelManager.ShowPanel<TextEntryPanel>();
      panel.SetFloat("Set Stat: " + stat.GetName(), "Decimal", s =>
      {
        // float.Parse uses the current culture and throws on text that is not a number.
        ClientManager.Client.DoSuperModStat(equipment, stat, float.Parse(s));
      });
    }
  }
  public void OnClick_SetLevel()
  {
    var panel = PanelManager.ShowPanel<SelectNumberPanel>();
    panel.Set("Set Level: " + _item.Name, (i, o) => ClientManager.Client.DoSuperModLevel(_item, i));
  }
  public void OnClick_SetRarity()
  {
    var panel = PanelManager.ShowPanel<SelectRarityTypePanel>();
    panel.Set(rarity => ClientManager.Client.DoSuperModRarity(_item, rarity), false, false);
  }
  public void OnClick_SetEnchant()
  {
    if (_item is EquipmentItem equipment)
    {
      var options = new List<ISelectTextOption>();
      foreach (var enchant in EnumUtil.GetValues<EnchantType>())
      {
        options.Add(new SelectTextOption(enchant.ToString(), null, enchant, enchant == equipment.Enchant));
      }

      var panel = PanelManager.ShowPanel<SelectTextListPanel>();
      panel.Set("Set Enchant: " + equipment.Name, options, OnSetEnchantCallback);
    }
  }
  private void OnSetEnchantCallback(ISelectTextOption option)
  {
    // Choosing the option that reports IsSelected sends no request.
    if (option.IsSelected)
      return;

    if (_item is EquipmentItem equipment)
    {
      var enchant = (EnchantType)option.State;
      ClientManager.Client.DoSuperModEnchant(equipment, enchant);
    }
  }
}
