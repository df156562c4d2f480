using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using NUtility.Shared.Network;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;
using UnityEngine.EventSystems;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The item jobs from the client's start (the player's boot scene, logged in as Tester) against the
    /// stand-in server: the request each sends, or the popup that stops it.
    /// </summary>
    public class ItemJobsTests : IClassFixture<ClientBoot>
    {
        private readonly ClientBoot _boot;

        public ItemJobsTests(ClientBoot boot)
        {
            _boot = boot;
            _boot.Start();
        }

        private static int Id(string name) => ClientManager.MyPlayer.Items.Values.Concat(ClientManager.MyPlayer.Fighters.Values.SelectMany(o => o.Equipment.GetAll()))
            .First(o => o.Name == name).Id;

        /// <summary>My Items, then the item's inspect panel and, if asked, its actions.</summary>
        private void Inspect(string item, bool actions = false)
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_MyItems false");
            _boot.Run("click " + _boot.Button<ItemButton, ItemListPanel>(item) + ".OnClick");
            if (actions)
            {
                _boot.Run("click ItemInspectPanel.OnClick_ShowActions");
            }
        }

        private void Click<P>(string text) where P : SbPanel
        {
            _boot.Run("click " + _boot.Button<FighterButton, P>(text) + ".OnClick");
        }

        /// <summary>Alpha searches its node: the loot's silvers popup is read and closed, then NewItemPanel shows.</summary>
        private void SearchWithAlpha()
        {
            _boot.ShowActions("Alpha");
            _boot.Run("click SquadActionsPanel.OnClick_Search");
            Assert.Equal("Loot Silvers | +50 Silvers!", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Okay");
            Assert.True(_boot.Player.WaitUntil(() => _boot.Panel<NewItemPanel>() != null, 5f));
            _boot.Player.RunFrames(2);
        }

        private void Money(int value)
        {
            _boot.Change(o => o.Money.Value = value);
        }

        [Fact]
        public void BrowseAndInspect_ListsMyItems_AndNewLootShowsWithItsSilvers()
        {
            Inspect("Rusty Dagger", true);
            Assert.Equal("Rusty Dagger", PanelManager.GetPanel<ItemInspectPanel>().ItemName.text);
            Assert.Equal("50 Silvers", PanelManager.GetPanel<ItemActionsPanel>().ScrapButtonSubtitle.text);
            _boot.Run("click ItemActionsPanel.OnClick_Transmute");
            Assert.Equal("Transmute Failed | Only trinkets can be transmuted into a fighter pet!", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Okay");

            SearchWithAlpha();
            Assert.Contains("Found Dagger", _boot.Player.Dump("NewItemPanel"));
        }

        [Fact]
        public void CraftBasicItem_PicksTheWeaponAndLevel_ThenSendsItFree()
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_MyItems false", "click ItemListPanel.OnClick_CraftItem");
            _boot.Run("click " + _boot.Button<DireButton, SelectTextListPanel>("Melee Weapon") + ".OnClick");
            _boot.Run("click " + _boot.Button<DireButton, SelectTextListPanel>("Dagger") + ".OnClick");
            Assert.StartsWith("Melee Weapon Item Level | ", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Okay", "click SelectNumberPanel.OnClick_Submit 3");

            Assert.Equal("Create Basic Item | Common Level 3 [Dagger]\n\nYou can create 2 more free items!\n(Normal cost is 100 Silvers)", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("CreateBasicItemRequest Level=3 Weapon=Dagger Armor=NULL Enchant=NULL", _boot.Request("CreateBasicItemRequest"));
        }

        [Fact]
        public void CraftBasicItem_WithTheInventoryFull_Fails()
        {
            // The server hands Tester potions up to the storage cap, as loot would, and takes them back after.
            var world = _boot.Server.World;
            var loot = new List<PitItem>();
            while (_boot.OnServer.Items.Count < _boot.OnServer.Caps.Items)
            {
                var potion = new ConsumableItem { Id = world.NextId(), Name = "Loot Potion", Type = ConsumableType.XpPotion, Level = 1 };
                potion.Location.Set(_boot.OnServer);
                world.Items[potion.Id] = potion;
                potion.SendTo(_boot.Server.Sessions[0], new HashSet<ISbNetSendable>());
                loot.Add(potion);
            }
            try
            {
                Assert.True(_boot.Player.WaitUntil(() => ClientManager.MyPlayer.Items.IsFull, 5f));
                _boot.Run("click DungeonHudPanel.DirePanelBase_MyItems false", "click ItemListPanel.OnClick_CraftItem");
                _boot.Run("click " + _boot.Button<DireButton, SelectTextListPanel>("Plate Armor") + ".OnClick");
                Assert.StartsWith("Plate Armor Item Level | ", _boot.Popup());
                _boot.Run("click PopupPanel.OnClick_Okay", "click SelectNumberPanel.OnClick_Submit 2");

                Assert.StartsWith("Add Item Failed | Your inventory already has " + _boot.OnServer.Caps.Items + " items!", _boot.Popup());
                Assert.False(_boot.Sent("CreateBasicItemRequest"));
            }
            finally
            {
                foreach (PitItem potion in loot)
                {
                    potion.Location.Remove();
                    world.Items.Remove(potion.Id);
                    _boot.Server.Sessions[0].Send(DeleteItemCommand.Get(potion.Id));
                }
                _boot.Player.Wait(0.3f);
            }
        }

        [Fact]
        public void EquipFromTheFighter_WarnsOfTheBind_AndUnequipSendsAtOnce()
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_MyFighters false");
            Click<FighterListPanel>("Tarn");
            _boot.Run("click FighterInspectPanel.OnClick_SwapTrinket");
            _boot.Run("click " + _boot.Button<ItemButton, ItemListPanel>("Bone Amulet") + ".OnClick");
            Assert.StartsWith("Bind Item Warning | ", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemEquipSwapRequest ItemId=" + Id("Bone Amulet") + " FighterId=" + _boot.MyFighter("Tarn").Id + " Slot=Trinket",
                _boot.Request("ItemEquipSwapRequest"));

            _boot.Run("click DungeonHudPanel.DirePanelBase_MyFighters false");
            Click<FighterListPanel>("Ilsa");
            _boot.Run("click " + _boot.Button<ItemButton, FighterInspectPanel>("Oak Staff") + ".OnClick", "click ItemInspectPanel.OnClick_Unequip");
            Assert.Equal("ItemUnequipRequest FighterId=" + _boot.MyFighter("Ilsa").Id + " Slot=MainHandWeapon", _boot.Request("ItemUnequipRequest"));
        }

        [Fact]
        public void EquipFromTheItem_BelowItsLevel_Fails()
        {
            Inspect("Bound Blade", true);
            _boot.Run("click ItemActionsPanel.OnClick_UseItem");
            Click<FighterListPanel>("Tarn");

            Assert.StartsWith("Equip Fighter Failed | ", _boot.Popup());
            Assert.False(_boot.Sent("ItemEquipSwapRequest"));
        }

        [Fact]
        public void SellItem_ConfirmsThePrice()
        {
            Inspect("Rusty Dagger");
            _boot.Run("click ItemInspectPanel.OnClick_Buy", "click NumberEntryPanel.OnClick_3", "click NumberEntryPanel.OnClick_0",
                "click NumberEntryPanel.OnClick_0", "click NumberEntryPanel.OnClick_Submit");

            Assert.EndsWith("Set sale price to 300 Silvers?", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemSetSalePriceRequest ItemId=" + Id("Rusty Dagger") + " Price=300", _boot.Request("ItemSetSalePriceRequest"));
        }

        [Fact]
        public void SellItem_AtTheSamePrice_Fails()
        {
            Inspect("Rusty Dagger");
            _boot.Run("click ItemInspectPanel.OnClick_Buy", "click NumberEntryPanel.OnClick_Submit");

            Assert.Equal("Sell Item Failed | Price is already set to that!", _boot.Popup());
            Assert.False(_boot.Sent("ItemSetSalePriceRequest"));
        }

        [Fact]
        public void Scrap_FromTheActionsAndFromNewLoot_ShowsTheSilversGained()
        {
            Inspect("Rusty Dagger", true);
            _boot.Run("click ItemActionsPanel.OnClick_Scrap");
            Assert.Equal("Scrap Item | [Rusty Dagger]\nLevel 1 Uncommon 1-Hand Melee Weapon | +50 Silvers", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemScrapRequest ItemId=" + Id("Rusty Dagger"), _boot.Request("ItemScrapRequest"));

            SearchWithAlpha();
            _boot.Run("click NewItemPanel.OnClick_Scrap");
            Assert.StartsWith("Scrap Item | [Found Dagger]", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemScrapRequest ItemId=" + ClientManager.MyPlayer.Items.Values.Max(o => o.Id), _boot.Request("ItemScrapRequest"));
        }

        [Fact]
        public void Unbind_ConfirmsTheCost()
        {
            Inspect("Bound Blade", true);
            _boot.Run("click ItemActionsPanel.OnClick_Unbind");

            var cost = ClientManager.MyPlayer.Items.Values.First(o => o.Name == "Bound Blade").UnbindCost;
            Assert.EndsWith("| Costs " + cost.ToString("#,0") + " Silvers", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemUnbindRequest ItemId=" + Id("Bound Blade"), _boot.Request("ItemUnbindRequest"));
        }

        [Theory]
        [InlineData("Rusty Dagger", "Unbind Item Failed | Item is not bound to any account!")]
        [InlineData("Bound Blade", "Unbind Item Failed | That costs ")]
        public void Unbind_Fails(string item, string popup)
        {
            Money(10);
            try
            {
                Inspect(item, true);
                _boot.Run("click ItemActionsPanel.OnClick_Unbind");

                Assert.StartsWith(popup, _boot.Popup());
                Assert.False(_boot.Sent("ItemUnbindRequest"));
            }
            finally
            {
                Money(25000);
            }
        }

        [Fact]
        public void Repair_WithSilversOrWithAKit()
        {
            Inspect("Rusty Dagger", true);
            _boot.Run("click ItemActionsPanel.OnClick_RepairWithSilvers");
            Assert.EndsWith("Repair item condition to 100 / 100? | Costs 14 Silvers", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemRepairRequest ItemId=" + Id("Rusty Dagger"), _boot.Request("ItemRepairRequest"));

            _boot.Run("click ItemInspectPanel.OnClick_ShowActions", "click ItemActionsPanel.OnClick_RepairWithKit");
            _boot.Run("click " + _boot.Button<ItemButton, ItemListPanel>("Repair Kit") + ".OnClick");
            Assert.Equal("Use Item | Use Repair Kit on Rusty Dagger?", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemConsumeRequest ItemId=" + Id("Repair Kit") + " TargetId=" + Id("Rusty Dagger"), _boot.Request("ItemConsumeRequest"));
        }

        [Fact]
        public void Repair_AFullyRepairedItem_Fails()
        {
            Inspect("Leather Vest", true);
            _boot.Run("click ItemActionsPanel.OnClick_RepairWithSilvers");

            Assert.Equal("Repair Failed | This item is already fully repaired!", _boot.Popup());
            Assert.False(_boot.Sent("ItemRepairRequest"));
        }

        [Fact]
        public void UseConsumable_OnAPickedFighter()
        {
            Inspect("XP Potion", true);
            _boot.Run("click ItemActionsPanel.OnClick_UseItem");
            Assert.Equal("Select Fighter | Pick fighter to target with [XP Potion]", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Okay");
            Click<FighterListPanel>("Tarn");

            Assert.Equal("Use Item | Use XP Potion on Tarn?", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemConsumeRequest ItemId=" + Id("XP Potion") + " TargetId=" + _boot.MyFighter("Tarn").Id, _boot.Request("ItemConsumeRequest"));
        }

        [Fact]
        public void UseConsumable_OnAFighterForSale_Fails()
        {
            Inspect("XP Potion", true);
            _boot.Run("click ItemActionsPanel.OnClick_UseItem", "click PopupPanel.OnClick_Okay");
            Assert.StartsWith("Select Fighter | ", _boot.Popup());
            Click<FighterListPanel>("Nyra");

            Assert.StartsWith("Use Item Failed | ", _boot.Popup());
            Assert.False(_boot.Sent("ItemConsumeRequest"));
        }

        private void SelectSquad(string name)
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_MySquads false");
            _boot.Run("click " + _boot.Button<DungeonSquadListButton, SquadListPanel>(name) + ".OnClick");
        }

        [Theory]
        [InlineData("Fighter", "Ash", "Enhance Fighter | Ash\nApprentice Level 2 Wood Elf Sniper")]
        [InlineData("Item", "Worn Axe", "Enhance Item | [Worn Axe]\nLevel 1 Uncommon 1-Hand Melee Weapon")]
        public void EnhanceWithTheRelic_BesideIt(string kind, string name, string popup)
        {
            SelectSquad("Bravo");
            var relic = UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().First(o => o.name.StartsWith("Relic ")).gameObject;
            Assert.True(DireDungeonManager.Instance.OnDungeonGridSelected(relic, PointerEventData.InputButton.Left));
            _boot.Run("click RelicActionsPanel.OnClick_Enhance" + kind);
            _boot.Run("click " + (kind == "Item" ? _boot.Button<ItemButton, ItemListPanel>(name) : _boot.Button<FighterButton, FighterListPanel>(name)) + ".OnClick");
            Assert.Equal(popup + "\n\nApply Relic Bonus of +0.1 Attack? | Costs 10 Silvers", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.StartsWith(kind + "EnhanceRequest " + kind + "Id=" + (kind == "Item" ? Id(name) : _boot.MyFighter(name).Id) + " RelicRarity=", _boot.Request(kind + "EnhanceRequest"));
        }

        [Fact]
        public void EnhanceWithTheRelic_AwayFromIt_Fails()
        {
            SelectSquad("Alpha");
            // What the camera's click on the relic of the map does (DireCameraManager).
            var relic = UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().First(o => o.name.StartsWith("Relic ")).gameObject;
            Assert.True(DireDungeonManager.Instance.OnDungeonGridSelected(relic, PointerEventData.InputButton.Left));
            _boot.Run("click RelicActionsPanel.OnClick_EnhanceItem");
            _boot.Run("click " + _boot.Button<ItemButton, ItemListPanel>("Oak Staff") + ".OnClick");
            Assert.Equal("Enhance Item Failed | That fighter is not near the relic!", _boot.Popup());

            _boot.Run("click PopupPanel.OnClick_Okay", "click RelicActionsPanel.OnClick_EnhanceFighter");
            Click<FighterListPanel>("Ilsa");
            Assert.Equal("Enhance Fighter Failed | That fighter is not near the relic!", _boot.Popup());
            Assert.False(_boot.Sent("ItemEnhanceRequest") || _boot.Sent("FighterEnhanceRequest"));
        }

        [Fact]
        public void RaiseStorageCaps_ForItemsAndFighters()
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_MyItems false", "click ItemListPanel.OnClick_IncreaseCap");
            Assert.Equal("Increase Item Max | Increase your item storage max to 19? | Costs 1,000 Silvers", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("CapIncreaseItemsRequest", _boot.Request("CapIncreaseItemsRequest"));

            _boot.Run("click DungeonHudPanel.DirePanelBase_MyFighters false", "click FighterListPanel.OnClick_IncreaseCap");
            Assert.StartsWith("Increase Fighter Max | ", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("CapIncreaseFightersRequest", _boot.Request("CapIncreaseFightersRequest"));
        }

        [Theory]
        [InlineData("at max", "Increase Max Failed | Item storage cap is already at max! (123)")]
        [InlineData("not enough silvers", "Increase Item Max | That costs 1,000 Silvers!")]
        public void RaiseStorageCaps_Fails(string why, string popup)
        {
            int cap = _boot.OnServer.Caps.Items;
            _boot.Change(o =>
            {
                if (why == "at max") o.Caps.Items = 123;
                else o.Money.Value = 10;
            });
            try
            {
                _boot.Run("click DungeonHudPanel.DirePanelBase_MyItems false", "click ItemListPanel.OnClick_IncreaseCap");

                Assert.StartsWith(popup, _boot.Popup());
                Assert.False(_boot.Sent("CapIncreaseItemsRequest"));
            }
            finally
            {
                _boot.Change(o =>
                {
                    o.Caps.Items = cap;
                    o.Money.Value = 25000;
                });
            }
        }
    }
}
