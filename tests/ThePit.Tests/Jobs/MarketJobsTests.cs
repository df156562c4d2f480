using System.Linq;
using Brarator.Unity;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The market jobs from the client's start (the player's boot scene, logged in as Tester) against the
    /// stand-in server, which answers the searches from Rival's fighters and items for sale.
    /// </summary>
    public class MarketJobsTests : IClassFixture<ClientBoot>
    {
        private readonly ClientBoot _boot;

        public MarketJobsTests(ClientBoot boot)
        {
            _boot = boot;
            _boot.Start();
        }

        private int FighterId(string name) => _boot.Server.World.Fighters.Values.First(o => o.Name == name).Id;

        private int ItemId(string name) => _boot.Server.World.Items.Values.First(o => o.Name == name).Id;

        private void SearchFighters(string type)
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_Market false", "click MarketPanelMain.OnClick_PlayerFighters",
                "click MarketPanelFighters.OnClick_" + type, "click MarketPanelFighters.OnClick_Submit");
        }

        private void SearchItems(string category)
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_Market false", "click MarketPanelMain.OnClick_PlayerItems", "click MarketPanelItems.OnClick_SelectCategory");
            _boot.Run("click " + _boot.Button<DireButton, SelectTextListPanel>(category) + ".OnClick", "click MarketPanelItems.OnClick_Submit");
        }

        private void Open<T>(string text) where T : UnityEngine.Component
        {
            Assert.True(_boot.Player.WaitUntil(() => _boot.Player.Dump(null).Contains(text), 5f), "no " + text);
            _boot.Run("click " + (typeof(T) == typeof(FighterButton) ? _boot.Button<FighterButton, FighterListPanel>(text) : _boot.Button<ItemButton, ItemListPanel>(text)) + ".OnClick");
        }

        [Fact]
        public void SearchFighters_ListsTheResults_AndWaitsBeforeTheNextSearch()
        {
            SearchFighters("Warrior");

            Assert.Equal("SearchRequestFighters Type=Warrior Rarity=NULL NonHumansOnly=False Hardcore=False Sort=AlphaA MinLvl=1 MaxLvl=20 MinPrice=1 MaxPrice=999999999 Page=0",
                _boot.Request("SearchRequestFighters").Split(" SearchId=")[0]);
            Assert.False(PanelManager.GetPanel<MarketPanelFighters>().SubmitButton.activeSelf);
            Assert.True(_boot.Player.WaitUntil(() => _boot.Panel<FighterListPanel>() != null, 5f));
            _boot.Player.RunFrames(2);
            Assert.Equal("Search Results", PanelManager.GetPanel<FighterListPanel>().TitleText.text);
            Assert.Contains("Brakka", _boot.Player.Dump("FighterListPanel"));
        }

        [Fact]
        public void SearchFighters_WithNoResult_SaysSo()
        {
            SearchFighters("Healer");

            Assert.Equal("Search Empty | No search results to display!", _boot.Popup());
        }

        [Fact]
        public void SearchItems_ListsTheCategory_AndPagesOn()
        {
            SearchItems("Melee Weapon");
            Assert.Contains(" Category=MeleeWeapon ", _boot.Request("SearchRequestItems"));
            Open<ItemButton>("Sharp Katana");
            Assert.Equal("800 Silvers", PanelManager.GetPanel<ItemInspectPanel>().BuyButtonText.text);

            _boot.Run("click ItemListPanel.OnClick_PageForward");
            Assert.EndsWith(" Page=1", _boot.Request("SearchRequestItems").Split(" SearchId=")[0]);
            Assert.Equal("Page 2 Empty | No more search results to display!", _boot.Popup());
        }

        [Fact]
        public void SearchItems_WithNoCategory_Fails()
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_Market false", "click MarketPanelMain.OnClick_PlayerItems", "click MarketPanelItems.OnClick_Submit");

            Assert.Equal("Item Search Failed | You must select an item type first!", _boot.Popup());
            Assert.False(_boot.Sent("SearchRequestItems"));
        }

        [Fact]
        public void BuyAFighterAndAnItem_ConfirmsThePrice()
        {
            SearchFighters("Warrior");
            Open<FighterButton>("Brakka");
            _boot.Run("click FighterInspectPanel.OnClick_Buy");
            Assert.Equal("Hire Fighter | Brakka\nVeteran Level 5 Orc Berserker | Costs 2,500 Silvers", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("FighterBuyRequest FighterId=" + FighterId("Brakka") + " Price=2500", _boot.Request("FighterBuyRequest"));

            SearchItems("Melee Weapon");
            Open<ItemButton>("Sharp Katana");
            _boot.Run("click ItemInspectPanel.OnClick_Buy");
            Assert.EndsWith("| Costs 800 Silvers", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("ItemBuyRequest ItemId=" + ItemId("Sharp Katana") + " Price=800", _boot.Request("ItemBuyRequest"));
        }

        [Theory]
        [InlineData("Archer", "Sylvi", "Hire Fighter | That costs 900,000 Silvers!")]
        [InlineData("Warrior", "Brakka", "Add Fighter Failed | You already own ")]
        public void BuyAFighter_Fails(string type, string fighter, string popup)
        {
            int cap = _boot.OnServer.Caps.Fighters;
            try
            {
                if (popup.StartsWith("Add"))
                {
                    _boot.Change(o => o.Caps.Fighters = o.Fighters.Count);
                }
                SearchFighters(type);
                Open<FighterButton>(fighter);
                _boot.Run("click FighterInspectPanel.OnClick_Buy");

                Assert.StartsWith(popup, _boot.Popup());
                Assert.False(_boot.Sent("FighterBuyRequest"));
            }
            finally
            {
                _boot.Change(o => o.Caps.Fighters = cap);
            }
        }

        [Fact]
        public void ScrapSomeoneElsesItem_Fails()
        {
            SearchItems("Melee Weapon");
            Open<ItemButton>("Sharp Katana");
            _boot.Run("click ItemInspectPanel.OnClick_ShowActions", "click ItemActionsPanel.OnClick_Scrap");

            Assert.Equal("Scrap Item Failed | You do not own that item!", _boot.Popup());
            Assert.False(_boot.Sent("ItemScrapRequest"));
        }
    }
}
