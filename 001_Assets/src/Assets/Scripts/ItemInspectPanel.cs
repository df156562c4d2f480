/*
 * Shows the full details of one item: its name, rarity, stats, owner, sale state and enchantment.
 * Set stores the item and runs OnPanelUpdate. That method assumes a non-null item and fills in
 * three parts in turn: general info, owner and sale buttons, and stats. The owner part branches on
 * the item's location type, and each branch decides whether the buy/price button or the unequip
 * button is shown. A subscription made in OnPanelAwake hides the panel when the shown item is
 * deleted. Button handlers open other panels or send buy, price and unequip requests to the
 * client.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemInspectPanel : DirePanelBase
{
    // = References ====================================
    public ItemStatsContainer StatsContainer;
    public Image Icon;

    public TextMeshProUGUI EnhancedText;
    public TextMeshProUGUI ScrapValue;
    public TextMeshProUGUI ItemName;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI Rarity;
    public TextMeshProUGUI Subtitle;
    public TextMeshProUGUI OwnerInfoButtonText;
    public TextMeshProUGUI OwnerInfoLabel;
    public TextMeshProUGUI BuyButtonText;
    public TextMeshProUGUI BuyButtonLabel;
    public TextMeshProUGUI RequiredFighterClass;
    public TextMeshProUGUI EnchantText;
    public TextMeshProUGUI PrimaryInfoLeft;
    public TextMeshProUGUI PrimaryInfoRight;
    
    public GameObject NoDropLabel;
    public GameObject UnequipButton;
    public GameObject BuyButton;
    public GameObject ButtonContainer;
    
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
        EnhancedText.text = " ";
        ScrapValue.text = " ";
        ItemName.text = " ";
        Level.text = " ";
        Rarity.text = " ";
        Subtitle.text = " ";
        OwnerInfoButtonText.text = " ";
        OwnerInfoLabel.text = " ";
        BuyButtonText.text = " ";
        BuyButtonLabel.text = " ";
        RequiredFighterClass.text = " ";
        EnchantText.text = " ";
        PrimaryInfoLeft.text = " ";
        PrimaryInfoRight.text = " ";
        
        // Subscribes with this panel as the subscriber, so deletion messages reach OnItemDeleted
        // for as long as the subscription lasts.
        MessageManager.Subscribe<ItemDeletedEventArgs>(this, OnItemDeleted);
    }

    private void OnItemDeleted(ItemDeletedEventArgs e)
    {
        // Compares the deleted item with the shown one using ==. A deletion of any other item is
        // ignored.
        if (_item == e.Item) Hide();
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
        RefreshInfo();
        RefreshOwner();
        RefreshStats();
    }

    private void RefreshInfo()
    {
        ItemName.text = _item.Name;
        ItemName.color = UiManager.GetColor(_item);
        Level.text = "Level " + _item.Level;
        Subtitle.text = _item.GetCategoryDescription();
        Rarity.text = _item.Rarity.GetItemName() + " (" + _item.Rarity + ")";
        Icon.sprite = DireSpriteManager.Get(_item);
        Icon.color = ItemName.color;

        NoDropLabel.SetEnabled(_item.NoDrop);
        // Items with a NULL location get no action buttons.
        ButtonContainer.SetEnabled(_item.Location.Value != ItemLocationType.NULL);

        if (_item is EquipmentItem equip)
        {
            var relic = equip.Stats.RelicBonus;

            if (relic != null)
            {
                var weapon = equip as WeaponItem;
                // A two-handed weapon's relic bonus gets " (2x)" added to its text. Other
                // equipment shows only the bonus description.
                EnhancedText.text = "Enhanced with " + relic.BonusDescription + (weapon != null && weapon.IsTwoHanded ? " (2x)" : string.Empty);
            }
            else
            {
                EnhancedText.text = string.Empty;
            }

            RequiredFighterClass.text = equip.GetRequiredFightersText();
        }
        else
        {
            EnhancedText.text = string.Empty;
            RequiredFighterClass.text = string.Empty;
        }
        
        ScrapValue.text = _item.ScrapValue.ToString("#,0") + " Silvers Scrap Value";
        ScrapValue.color = UiManager.Instance.UiButtonTextMoney;
    }

    private void RefreshOwner()
    {
        var client = ClientManager.MyPlayer;
        
        switch (_item.Location.Value)
        {
            case ItemLocationType.Player:
                RefreshForPlayerInventory(client, _item.Location.Player);
                break;
            
            case ItemLocationType.Fighter:
                RefreshForFighterInventory(client, _item.Location.Fighter);
                break;
            
            case ItemLocationType.Quest:
                RefreshForQuestReward(_item.Location.Quest);
                break;
            
            default:
                RefreshForNoOwner();
                break;
        }
    }

    /// <summary>
    /// Always hides the unequip button and shows the buy button. The label and text then depend on
    /// ownership and price. A price of zero or less means "Not For Sale". For the owner it becomes
    /// a "Set Price" prompt, which matches the branch in OnClick_Buy.
    /// </summary>
    private void SetForSale(int price, bool isMyItem)
    {
        UnequipButton.Disable();
        BuyButton.Enable(false);

        if (!isMyItem)
        {
            if (price > 0)
            {
                BuyButtonLabel.text = "For Sale";
                BuyButtonText.text = price.ToString("#,0") + " Silvers";
                BuyButtonText.color = UiManager.Instance.UiButtonTextMoney;
            }
            else
            {
                BuyButtonLabel.text = string.Empty;
                BuyButtonText.text = "Not For Sale";
                BuyButtonText.color = UiManager.Instance.UiButtonTextOff;
            }
        }
        else
        {
            if (price > 0)
            {
                BuyButtonLabel.text = "Your Price";
                BuyButtonText.text = price.ToString("#,0") + " Silvers";
                BuyButtonText.color = UiManager.Instance.UiButtonTextMoney;
            }
            else
            {
                BuyButtonLabel.text = "Not For Sale";
                BuyButtonText.text = "Set Price";
                BuyButtonText.color = UiManager.Instance.UiButtonTextNormal;
            }
        }
    }

    private void RefreshForNoOwner()
    {
        SetForSale(0, false);
       
        OwnerInfoLabel.text = string.Empty;
        // Items with no owner are shown either as a mail attachment or as having no owner, and
        // they always show a zero price.
        OwnerInfoButtonText.text = _item.Location.InMailbox ? "Mail Attachment" : "No Owner";
        OwnerInfoButtonText.color = UiManager.Instance.UiButtonTextOff;
    }

    private void RefreshForPlayerInventory(PitPlayer myPlayer, PitPlayer player)
    {
        // Super users get the owner's view of another player's item, so they can set or clear its
        // price.
        SetForSale(_item.SalePrice, myPlayer == player || myPlayer.SuperUser);
        
        OwnerInfoLabel.text = "Owned by Player";
        OwnerInfoButtonText.text = player.Name;
        OwnerInfoButtonText.color = UiManager.GetColor(player);
    }

    private void RefreshForFighterInventory(PitPlayer myPlayer, PitFighter fighter)
    {
        // Equipped items cannot be bought. The owner or a super user sees an unequip button;
        // anyone else sees "Not For Sale".
        if (fighter.Player == myPlayer || myPlayer.SuperUser)
        {
            BuyButton.Disable();
            UnequipButton.Enable(false);
        }
        else SetForSale(0, false);
        
        OwnerInfoLabel.text = "Owned by Fighter";
        OwnerInfoButtonText.text = fighter.Name;
        OwnerInfoButtonText.color = UiManager.GetColor(fighter.Player);
    }

    private void RefreshForQuestReward(PitQuest quest)
    {
        SetForSale(0, false);
        
        OwnerInfoLabel.text = "Quest Reward";
        OwnerInfoButtonText.text = quest.QuestType + " " + quest.Category;
        OwnerInfoButtonText.color = UiManager.GetColor(quest);
    }

    private void RefreshStats()
    {
        StatsContainer.Set(_item);

        var equip = _item as EquipmentItem;
        // Non-equipment items and unenchanted equipment both end up with EnchantType.NULL, which
        // hides the enchant text.
        var enchant = equip?.Enchant ?? EnchantType.NULL;
        var damage = enchant.GetDamage();

        if (enchant != EnchantType.NULL)
        {
            EnchantText.gameObject.Enable(false);
            EnchantText.text = enchant + " Enchantment";
            EnchantText.color = UiManager.GetColor(damage);
        }
        else
        {
            EnchantText.gameObject.Disable();
        }

        _item.GetDisplayInfo(out var downText, out var downLabel, out var topText, out var topLabel);

        if (downText != null)
        {
            // A value and its label are stacked on two lines. When the value is null, only the
            // label shows, or an empty string if the label is null too.
            PrimaryInfoLeft.text = downLabel != null ? downText + "\n" + downLabel : downText;
        }
        else PrimaryInfoLeft.text = downLabel ?? string.Empty;

        if (topText != null)
        {
            PrimaryInfoRight.text = topLabel != null ? topText + "\n" + topLabel : topText;
        }
        else PrimaryInfoRight.text = topLabel ?? string.Empty;
    }
    
    // = Buttons =======================================
    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_item);
    }

    public void OnClick_Owner()
    {
        switch (_item.Location.Value)
        {
            case ItemLocationType.Player:
                UiManager.Inspect(_item.Location.Player);
                break;
            
            case ItemLocationType.Fighter:
                UiManager.Inspect(_item.Location.Fighter);
                break;
            
            case ItemLocationType.Quest:
                UiManager.Inspect(_item.Location.Quest);
                break;
        }
    }
    
    /// <summary>
    /// For the owner or a super user, the button toggles the price. An unpriced item opens a number
    /// entry whose callback sets the price; a priced item is reset to 0, which takes it off sale.
    /// For anyone else, the button buys the item.
    /// </summary>
    public void OnClick_Buy()
    {
        var client = ClientManager.Client;
        var me = client.MyPlayer;
        
        if (_item.Location.Player == me || me.SuperUser)
        {
            if (_item.SalePrice <= 0)
            {
                var panel = PanelManager.ShowPanel<NumberEntryPanel>();
                panel.Set("Item Sale Price", value => { client.DoItemSetSalePrice(_item, value); }, 999999999);
            }
            else
            {
                client.DoItemSetSalePrice(_item, 0);
            }
        }
        else
        {
            client.DoItemBuy(_item);
        }
    }

    public void OnClick_ShowActions()
    {
        var panel = PanelManager.ShowPanel<ItemActionsPanel>();
        panel.Set(_item);
    }
    
    public void OnClick_Unequip()
    {
        var fighter = _item.Location.Fighter;
        if (fighter == null)
            return;
        
        // GetSlot returns EquipmentSlot.NULL when the item is not in any of the fighter's slots,
        // and in that case nothing is sent.
        var slot = fighter.Equipment.GetSlot(_item as EquipmentItem);
        if (slot == EquipmentSlot.NULL)
            return;
        
        ClientManager.Client.DoItemUnequip(fighter, slot);
        // The panel closes right after the request is sent, without waiting for the client's
        // result.
        Hide();
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_item);
    
        Hide();
    }
}
