/*
 * Shows the actions a player can take on one item and sends the chosen action to the client. Set
 * stores the item and fills the panel. OnPanelUpdate hides the panel when there is no item or its
 * location is NULL; otherwise it writes scrap, unbind and repair prices or reasons, plus the label
 * and icon for the use button. Button handlers either call the client directly or open a fighter
 * or item list panel with a callback, which runs the client call later. The panel hides itself
 * only when the client call returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemActionsPanel : DirePanelBase
{
    // = References ====================================
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI ScrapButtonSubtitle;
    public TextMeshProUGUI RepairButtonSubtitle;
    public TextMeshProUGUI UnbindButtonSubtitle;
    public GameObject SuperUserButton;

    public TextMeshProUGUI UseItemButtonText;
    public Image UseItemButtonIcon;
    
    // = Variables =====================================
    private PitItem _item;

    // = Methods =======================================
    public void Set(PitItem item)
    {
        _item = item;
        
        OnPanelUpdate();
    }

    protected override void OnPanelAwake()
    {
        TitleText.text = string.Empty;
        ScrapButtonSubtitle.text = string.Empty;
        RepairButtonSubtitle.text = string.Empty;
        UnbindButtonSubtitle.text = string.Empty;
        UseItemButtonText.text = string.Empty;
        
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
        // An item whose location is NULL no longer belongs anywhere that can be acted on, so the
        // panel closes instead of showing stale prices.
        if (_item == null || _item.Location.Value == ItemLocationType.NULL)
        {
            Hide();
            return;
        }
        
        TitleText.text = _item.Name;

        var player = ClientManager.MyPlayer;
        
        SuperUserButton.SetEnabled(player.SuperUser);
        // The "#,0" format adds group separators and no decimals, so 1234567 shows as "1,234,567
        // Silvers" under an English culture.
        ScrapButtonSubtitle.text = _item.ScrapValue.ToString("#,0") + " Silvers";
        ScrapButtonSubtitle.color = UiManager.Instance.UiButtonTextMoney;

        // Basic items, and items without NoDrop, have nothing to unbind. The subtitle shows the
        // reason in the off colour instead of a cost.
        if (_item.BasicItem || !_item.NoDrop)
        {
            UnbindButtonSubtitle.text = _item.BasicItem ? "Basic Item" : "Not Account Bound";
            UnbindButtonSubtitle.color = UiManager.Instance.UiButtonTextOff;
        }
        else
        {
            UnbindButtonSubtitle.text = _item.UnbindCost.ToString("#,0") + " Silvers";
            UnbindButtonSubtitle.color = UiManager.Instance.UiButtonTextMoney;
        }

        // A MaxCondition of zero or less marks an item that has no condition at all. This check
        // comes before the damage comparison, so such items never ask for a repair cost.
        if (_item.MaxCondition <= 0)
        {
            RepairButtonSubtitle.text = "Item Cannot Repair";
            RepairButtonSubtitle.color = UiManager.Instance.UiButtonTextOff;
        }
        else if (_item.Condition < _item.MaxCondition)
        {
            // Only the first out value, the cost, is shown here; the second is discarded.
            _item.GetRepairConditionCost(out var cost, out var _);
            
            RepairButtonSubtitle.text = cost.ToString("#,0") + " Silvers";
            RepairButtonSubtitle.color = UiManager.Instance.UiButtonTextMoney;
        }
        else
        {
            RepairButtonSubtitle.text = "Item Not Damaged";
            RepairButtonSubtitle.color = UiManager.Instance.UiButtonTextOff;
        }

        // Both helpers throw for categories they do not list, so an item in any other category
        // stops the refresh at this point.
        UseItemButtonText.text = GetUseDescription(_item);
        UseItemButtonIcon.sprite = GetUseIcon(_item);
    }
    
    // = Buttons =======================================
    public void OnClick_SuperUser()
    {
        var panel = PanelManager.ShowPanel<ItemSuperUserPanel>();
        panel.Set(_item);
    }

    public void OnClick_RepairWithSilvers()
    {
        var client = ClientManager.Client;

        // The panel stays open when the client rejects the repair, so the player can try another
        // action.
        if (client.DoItemRepair(_item))
            Hide();
    }
    
    public void OnClick_RepairWithKit()
    {
        var repairKits = GetMyRepairKits();

        // Checking for kits first shows a popup instead of an empty selection list. The method
        // group, not this result, is passed to SetItems as the item source.
        if (repairKits.Any())
        {
            var panel = PanelManager.ShowPanel<ItemListPanel>();
            panel.SetItems("Select Repair Kit", GetMyRepairKits, false, 0, 0, OnSelectRepairKit);
        }
        else
        {
            PopupManager.Show("Repair Failed", "You do not own any item repair kits!");
        }
    }

    private void OnSelectRepairKit(PitItem kit, ItemListPanel panel)
    {
        // The kit is cast to ConsumableItem. Every item GetMyRepairKits yields has already passed
        // that cast in its filter. Both panels stay open if the consume call fails.
        if (!ClientManager.Client.DoItemConsume((ConsumableItem) kit, _item))
            return;
        
        panel.Hide();
        Hide();
    }

    public void OnClick_Transmute()
    {
        // Neither branch performs a transmute. Each branch only shows a failure popup, and the
        // message depends on whether the item is a trinket.
        if (_item.ItemType == PitItemType.Trinket)
            PopupManager.Show("Transmute Failed", "You do not own any Transmute Pet Scrolls!");
        else
            PopupManager.Show("Transmute Failed", "Only trinkets can be transmuted into a fighter pet!");
    }
    
    public void OnClick_Unbind()
    {
        var client = ClientManager.Client;

        if (client.DoItemUnbind(_item))
            Hide();
    }
    
    public void OnClick_Scrap()
    {
        var client = ClientManager.Client;

        if (client.DoItemScrap(_item))
            Hide();
    }
    
    public void OnClick_LinkInChat()
    {
        // The panel closes whatever the result of linking the item in chat.
        UiManager.LinkInChat(_item);
    
        Hide();
    }

    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_item);
    }
    
    public void OnClick_UseItem()
    {
        var player = ClientManager.MyPlayer;
        var itemPlayer = _item.Location.Player;
        var itemFighter = _item.Location.Fighter;
        
        // Ownership is refused only when the item is held by another player, or by a fighter of
        // another player. An item with neither a player nor a fighter location passes this check.
        if ((itemPlayer != null && itemPlayer != player)
            || (itemFighter != null && itemFighter.Player != player))
        {
            PopupManager.Show("Action Failed", "You do not own this item!");
            return;
        }
        
        switch (_item.ItemType)
        {
            case PitItemType.Armor:
            case PitItemType.Trinket:
            case PitItemType.Weapon:
                DoFighterEquip((EquipmentItem) _item);
                break;
            
            case PitItemType.Consumable:
                DoUseConsumable((ConsumableItem) _item);
                break;
            
            default:
                // Only armor, trinkets, weapons and consumables can be used. Any other item type
                // throws.
                throw new EnumValueException();
        }
    }

    private void DoUseConsumable(ConsumableItem item)    
    {
        switch (item.Target)
        {
            case ConsumableTarget.Fighter:
                var fighterPanel = PanelManager.ShowPanel<FighterListPanel>();
                fighterPanel.SetMyFighters(OnUseItemWithFighter);
                // The list panel is opened before the popup that explains what to pick. The actual
                // consume happens in OnUseItemWithFighter once a fighter is chosen.
                PopupManager.Show("Select Fighter", "Pick fighter to target with [" + item.Name + "]");
                break;
            
            case ConsumableTarget.Item:
                var itemPanel = PanelManager.ShowPanel<ItemListPanel>();
                itemPanel.SetMyItems(OnUseItemWithItem);
                PopupManager.Show("Select Item", "Pick item to target with [" + item.Name + "]");
                break;
            
            default:
                // Consumables aimed at neither a fighter nor an item are consumed at once with a
                // null target.
                if (ClientManager.Client.DoItemConsume(item, null))
                    Hide();
                break;
        }
    }

    private void DoFighterEquip(EquipmentItem item)
    {
        var fighter = item.Location.Fighter;
        // The use button works as a toggle. An item already on a fighter is unequipped from the
        // slot it occupies, which matches the "Unequip Fighter" label. An item not on a fighter
        // opens a fighter picker.
        if (fighter != null)
        {
            var client = ClientManager.Client;
            client.DoItemUnequip(fighter, fighter.Equipment.GetSlot(item));
        }
        else
        {
            var panel = PanelManager.ShowPanel<FighterListPanel>();
            panel.SetMyFighters(OnEquipFighterCallback);
        }
    }

    private void OnEquipFighterCallback(PitFighter fighter, FighterListPanel panel)
    {
        // The fighter list closes before the type check, so it closes even when _item is not
        // equipment and nothing else happens.
        panel.Hide();
        
        if (!(_item is EquipmentItem equip))
            return;
        
        UiManager.Inspect(fighter);
        
        var client = ClientManager.Client;
        client.DoItemEquipSwap(fighter, equip, GetBestEquipToFighterSlot(fighter, equip));
        
        Hide();
    }
    
    private void OnUseItemWithFighter(PitFighter fighter, FighterListPanel panel)
    {
        var client = ClientManager.Client;
        var player = client.MyPlayer;
        var consumable = _item as ConsumableItem;

        // CanUseItem checks the target first and its message is shown on refusal. The list panel
        // stays open so another fighter can be picked.
        if (player.CanUseItem(consumable, fighter, out var msg))
        {
            if (client.DoItemConsume(consumable, fighter))
            {            
                panel.Hide();
                Hide();
            }
        }
        else
        {
            PopupManager.Show("Use Item Failed", msg);
        }
    }
    
    private void OnUseItemWithItem(PitItem item, ItemListPanel panel)
    {
        var client = ClientManager.Client;
        var player = client.MyPlayer;
        var consumable = _item as ConsumableItem;

        // This matches the fighter callback but targets another item, for example a repair kit
        // used on a damaged item.
        if (player.CanUseItem(consumable, item, out var msg))
        {
            if (client.DoItemConsume(consumable, item))
            {
                panel.Hide();
                Hide();
            }
        }
        else
        {
            PopupManager.Show("Use Item Failed", msg);
        }
    }

    /// <summary>
    /// Filters the local player's items by type and then by consumable kind. The cast in the second
    /// filter is reached only for items that passed the Consumable check. The query is lazy and is
    /// evaluated each time it is enumerated.
    /// </summary>
    private static IEnumerable<PitItem> GetMyRepairKits()
    {
        var me = ClientManager.MyPlayer;
        var allConsumables = me.Items.Values.Where(o => o.ItemType == PitItemType.Consumable);
        var allRepairKits = allConsumables.Where(o => ((ConsumableItem) o).Type == ConsumableType.RepairKit);

        return allRepairKits;
    }

    /// <summary>
    /// Picks the slot for an equip swap. Offhand weapons always go to the offhand and two-handed
    /// weapons to the main hand. Any other weapon fills an empty main hand first, then an empty
    /// offhand. When both hands are full it replaces the main hand, so a one-handed sword given to
    /// a fighter holding a dagger in each hand goes to MainHandWeapon.
    /// </summary>
    private static EquipmentSlot GetBestEquipToFighterSlot(PitFighter fighter, EquipmentItem item)
    {
        switch (item.ItemType)
        {
            case PitItemType.Weapon:
                var weapon = (WeaponItem) item;
            {
                if (weapon.IsOffhand)
                    return EquipmentSlot.OffhandWeapon;
                if (weapon.IsTwoHanded)
                    return EquipmentSlot.MainHandWeapon;
                if (fighter.MainHand == null)
                    return EquipmentSlot.MainHandWeapon;
                if (fighter.Offhand == null)
                    return EquipmentSlot.OffhandWeapon;
            
                return EquipmentSlot.MainHandWeapon;
            }
            
            case PitItemType.Trinket:
                return EquipmentSlot.Trinket;
            
            case PitItemType.Armor:
                return EquipmentSlot.Armor;
            
            default:
                throw new EnumValueException();
        }
    }

    /// <summary>
    /// The category list here must stay the same as in GetUseIcon so that the label and the icon
    /// describe the same action.
    /// </summary>
    private static string GetUseDescription(PitItem item)
    {
        switch (item.Category)
        {
            case ItemCategory.PlateArmor:
            case ItemCategory.HealingWeapon:
            case ItemCategory.LeatherArmor:
            case ItemCategory.Shield:
            case ItemCategory.ClothArmor:
            case ItemCategory.MailArmor:
            case ItemCategory.MeleeWeapon:
            case ItemCategory.Trinket:
            case ItemCategory.MagicWeapon:
            case ItemCategory.RangedWeapon:
            case ItemCategory.FighterPet:
                // Equipment labels depend on whether a fighter holds the item, which mirrors the
                // toggle in DoFighterEquip.
                return item.Location.Fighter == null ? "Equip to Fighter" : "Unequip Fighter";
            
            case ItemCategory.XpPotion: return "Use on Fighter";
            case ItemCategory.TreasureChest: return "Open Treasure";
            case ItemCategory.TreasureMap: return "Use Treasure Map";
            case ItemCategory.RepairKit: return "Use Repair Kit";
            case ItemCategory.GateKey: return "Add to Keychain";

            default:
                throw new EnumValueException();
        }
    }

    /// <summary>
    /// Returns sprites from the shared DireSpriteManager instance. Categories it does not list
    /// throw, just as in GetUseDescription.
    /// </summary>
    private static Sprite GetUseIcon(PitItem item)
    {
        var sprites = DireSpriteManager.Instance;
        
        switch (item.Category)
        {
            case ItemCategory.HealingWeapon:
            case ItemCategory.PlateArmor:
            case ItemCategory.LeatherArmor:
            case ItemCategory.Shield:
            case ItemCategory.ClothArmor:
            case ItemCategory.MailArmor:
            case ItemCategory.MeleeWeapon:
            case ItemCategory.Trinket:
            case ItemCategory.MagicWeapon:
            case ItemCategory.RangedWeapon:
            case ItemCategory.FighterPet:
                return item.Location.Fighter == null ? sprites.Equip : sprites.Unequip;
            
            case ItemCategory.XpPotion: return sprites.XpPotion;
            case ItemCategory.TreasureChest: return sprites.TreasureChest;
            case ItemCategory.TreasureMap: return sprites.TreasureMap;
            case ItemCategory.RepairKit: return sprites.RepairKit;
            case ItemCategory.GateKey: return sprites.GateKey;

            default:
                throw new EnumValueException();
        }
    }
}
