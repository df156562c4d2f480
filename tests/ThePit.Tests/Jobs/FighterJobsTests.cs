using System.Linq;
using Brarator.Unity;
using ThePit.Logic.Fighters;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The fighter jobs from the client's start (the player's boot scene, logged in as Tester) against the
    /// stand-in server: the request each sends, or the popup that stops it.
    /// </summary>
    public class FighterJobsTests : IClassFixture<ClientBoot>
    {
        private readonly ClientBoot _boot;

        public FighterJobsTests(ClientBoot boot)
        {
            _boot = boot;
            _boot.Start();
        }

        private void Inspect(string name)
        {
            _boot.Run("click DungeonHudPanel.DirePanelBase_MyFighters false");
            _boot.Run("click " + _boot.Button<FighterButton, FighterListPanel>(name) + ".OnClick");
        }

        /// <summary>Opens the hire from the hud and clicks on; a slot is freed first, as each hire fills the last one.</summary>
        private void Hire(params string[] clicks)
        {
            _boot.Change(o => o.Caps.Fighters = o.Fighters.Count + 1);
            _boot.Run(clicks.Prepend("click DungeonHudPanel.DirePanelBase_HireFighter false").ToArray());
        }

        /// <summary>Hires a normal fighter of that type and waits for NewFighterPanel.</summary>
        private void HireNew(string type)
        {
            Hire("click SelectFighterTypePanel.OnClick_" + type);
            Assert.StartsWith("Hire Normal Fighter | ", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.True(_boot.Player.WaitUntil(() => _boot.Panel<NewFighterPanel>() != null, 5f));
            _boot.Player.RunFrames(2);
        }

        [Fact]
        public void HireFighter_HardcoreWarrior_ConfirmsThePrice_ThenSendsTheHire()
        {
            Hire("click SelectFighterTypePanel.OnClick_ToggleHardcore", "click SelectFighterTypePanel.OnClick_Warrior");

            Assert.StartsWith("Hire Hardcore Warrior | ", _boot.Popup());
            Assert.EndsWith("Costs 5,000 Silvers", _boot.Player.Popups.Last());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("FighterHireRequest Type=Warrior IsHardcore=True", _boot.Request("FighterHireRequest"));
            Assert.True(_boot.Player.WaitUntil(() => _boot.Panel<NewFighterPanel>() != null, 5f));
        }

        [Theory]
        [InlineData("storage full", "Add Fighter Failed | You already own ")]
        [InlineData("not enough silvers", "Hire Fighter | That costs 1,000 Silvers!\n(You only have 999)")]
        public void HireFighter_Fails(string why, string popup)
        {
            int money = _boot.OnServer.Money.Value, cap = _boot.OnServer.Caps.Fighters;
            _boot.Change(o =>
            {
                if (why == "storage full") o.Caps.Fighters = o.Fighters.Count;
                else
                {
                    o.Caps.Fighters = o.Fighters.Count + 1; // room for one, so only the price fails
                    o.Money.Value = 999;
                }
            });
            try
            {
                _boot.Run("click DungeonHudPanel.DirePanelBase_HireFighter false", "click SelectFighterTypePanel.OnClick_Warrior");

                Assert.StartsWith(popup, _boot.Popup());
                Assert.False(_boot.Sent("FighterHireRequest"));
            }
            finally
            {
                _boot.Change(o =>
                {
                    o.Money.Value = money;
                    o.Caps.Fighters = cap;
                });
            }
        }

        [Fact]
        public void BrowseAndInspect_ShowsTheFighter_AndTheOwnersFightersAreAskedFor()
        {
            Inspect("Ilsa");
            var panel = PanelManager.GetPanel<FighterInspectPanel>();
            Assert.Equal("Ilsa", panel.FighterName.text);
            Assert.Contains("Level 3 High Elf", panel.ClassText.text);
            Assert.Equal("Oak Staff", panel.Weapon1.Title.text);

            _boot.Run("click FighterInspectPanel.OnClick_Owner", "click PlayerInspectPanel.OnClick_Fighters");
            Assert.Equal("InspectPlayerRequest PlayerId=" + ClientManager.MyPlayer.Id, _boot.Request("InspectPlayerRequest"));
            Assert.Equal("Fighters Owned by Tester", PanelManager.GetPanel<FighterListPanel>().TitleText.text);
        }

        [Fact]
        public void SellFighter_ConfirmsThePrice_AndCancellingASaleSendsZeroAtOnce()
        {
            Inspect("Tarn");
            _boot.Run("click FighterInspectPanel.OnClick_Buy", "click NumberEntryPanel.OnClick_5", "click NumberEntryPanel.OnClick_0",
                "click NumberEntryPanel.OnClick_0", "click NumberEntryPanel.OnClick_Submit");
            Assert.EndsWith("Set sale price to 500 Silvers?", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("FighterSetSalePriceRequest FighterId=" + _boot.MyFighter("Tarn").Id + " Price=500", _boot.Request("FighterSetSalePriceRequest"));

            Inspect("Nyra");
            _boot.Run("click FighterInspectPanel.OnClick_Buy");
            Assert.Equal("FighterSetSalePriceRequest FighterId=" + _boot.MyFighter("Nyra").Id + " Price=0", _boot.Request("FighterSetSalePriceRequest"));
            Assert.True(_boot.NoPopup);
        }

        [Fact]
        public void SellADeployedFighter_Fails()
        {
            Inspect("Borin");
            _boot.Run("click FighterInspectPanel.OnClick_Buy", "click NumberEntryPanel.OnClick_5", "click NumberEntryPanel.OnClick_0",
                "click NumberEntryPanel.OnClick_0", "click NumberEntryPanel.OnClick_Submit");

            Assert.Equal("Sell Fighter Failed | Fighter is busy! (Deployed)", _boot.Popup());
            Assert.False(_boot.Sent("FighterSetSalePriceRequest"));
        }

        [Fact]
        public void AbandonTheNewFighter_Confirms_ThenSendsTheDismiss()
        {
            HireNew("Warrior");
            Assert.Contains("Initiate Human Warrior", _boot.Player.Dump("NewFighterPanel"));

            _boot.Run("click NewFighterPanel.OnClick_Dismiss");
            Assert.EndsWith("Do you want to abandon this fighter?", _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("FighterDismissRequest FighterId=" + ClientManager.MyPlayer.Fighters.Values.Max(o => o.Id), _boot.Request("FighterDismissRequest"));
        }

        [Fact]
        public void AbandonANonHuman_Fails()
        {
            HireNew("Paladin");
            _boot.Run("click NewFighterPanel.OnClick_Dismiss");

            Assert.Equal("Abandon Fighter Failed | Cannot dismiss non-human fighters!", _boot.Popup());
            Assert.False(_boot.Sent("FighterDismissRequest"));
        }

        [Theory]
        [InlineData(25000, "FighterSetPortraitRequest FighterId={0} Data=byte[")]
        [InlineData(99, "Set Portrait | That costs 100 Silvers!")]
        public void SetPortrait_FromTheFighterEditor(int money, string expected)
        {
            Inspect("Tarn");
            _boot.Change(o => o.Money.Value = money);
            var logged = SbLogManager.Instance.Entries.Count();
            try
            {
                _boot.Run("click FighterInspectPanel.OnClick_Inspect");
                Assert.True(_boot.Player.WaitUntil(() => !EditFighterHudPanel.IsLoadPending, 5f));
                _boot.Run("click EditFighterHudPanel.OnClick_TakePortrait");
                Assert.Equal("Costs 100 Silvers", PanelManager.GetPanel<PortraitBuilderPanel>().CostText.text);
                _boot.Run("click PortraitBuilderPanel.OnClick_Accept");

                Assert.StartsWith(string.Format(expected, _boot.MyFighter("Tarn").Id), money < 100 ? _boot.Popup() : _boot.Request("FighterSetPortraitRequest"));
            }
            finally
            {
                _boot.Run("click EditFighterHudPanel.OnClick_Cancel");
                _boot.Change(o => o.Money.Value = 25000);
            }
            Assert.DoesNotContain(SbLogManager.Instance.Entries.Skip(logged), o => o.stackTrace != null);
        }

        [Theory]
        [InlineData("Tarn", "Rename", "Generate a new random name for this fighter? | Costs 100 Silvers", "FighterRandomNameRequest")]
        [InlineData("Orla", "Ascend", "all non-resist stats are increased by +0.1", "FighterAscendRequest")]
        [InlineData("Orla", "RepairAll", "Repair 1 item? | Costs 12 Silvers", "FighterRepairRequest")]
        public void FighterActions_ConfirmTheCost_ThenSendTheRequest(string fighter, string action, string popup, string request)
        {
            Inspect(fighter);
            _boot.Run("click FighterInspectPanel.OnClick_ShowActions", "click FighterActionsPanel.OnClick_" + action);
            Assert.EndsWith(popup, _boot.Popup());
            _boot.Run("click PopupPanel.OnClick_Accept");
            Assert.Equal(request + " FighterId=" + _boot.MyFighter(fighter).Id, _boot.Request(request));
        }

        [Fact]
        public void ToggleHelm_WithoutVanity_Fails()
        {
            Inspect("Tarn");
            _boot.Run("click FighterInspectPanel.OnClick_ShowActions", "click FighterActionsPanel.OnClick_ToggleHelm");
            Assert.Equal("Toggle Helm Failed | You must first turn on this fighter's vanity!", _boot.Popup());
        }
    }
}
