using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Network.Commands;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>The battle jobs: Charlie's battle against the Ratmen, Wren's turn first.</summary>
    public class BattleJobsTests : ClientBoot
    {
        public BattleJobsTests()
        {
            Run("click NewPlayerGuidePanel.Hide");
        }

        private FighterInstance Wren => ClientManager.Battle.Fighters.Get(MyFighter("Wren").Id);

        private void JoinCharliesBattle()
        {
            ShowActions("Charlie");
            Assert.Equal("Join Battle", Panel<SquadActionsPanel>().JoinBattleButtonText.text);
            Run("click SquadActionsPanel.OnClick_JoinBattle");
            Assert.True(Player.WaitUntil(() => Panel<BattleHudPanel>() != null && ClientManager.Battle?.ActiveFighter != null, 5f));
        }

        [Theory]
        [InlineData("squad")]
        [InlineData("prompt")]
        public void JoinBattle_FromTheSquadOrTheServersPrompt_EntersTheBattleWithMyFighterToAct(string from)
        {
            if (from == "squad")
            {
                JoinCharliesBattle();
            }
            else
            {
                var node = Server.World.Dungeon.GetNode(9, 8);
                Server.Sessions[0].Send(ShowBattleJoinPromptCommand.Get(node, MySquad("Charlie").BattleStatus.BattleId, "Ratmen Ambush"));
                Assert.Equal("Join Battle Request | - Ratmen Ambush -\nBattle at " + node.FullName + "\nDo you wish to control your fighters?",
                    Popup());
                Run("click PopupPanel.OnClick_Accept");
                Assert.True(Player.WaitUntil(() => Panel<BattleHudPanel>() != null && ClientManager.Battle?.ActiveFighter != null, 5f));
            }

            Expect("BattleJoinRequest BattleId=" + MySquad("Charlie").BattleStatus.BattleId);
            Assert.Same(Wren, ClientManager.Battle.ActiveFighter);
            Assert.Equal(new[] { "Ratman", "Wren" }, ClientManager.Battle.Fighters.Values.Select(o => o.Name).OrderBy(o => o));
            Assert.Null(Panel<DungeonHudPanel>());
            Assert.True(Player.WaitUntil(() => Player.Dump("BattleHudPanel").Contains("BattleNameTitle: " + MySquad("Charlie").Node.FullName), 2f));
        }

        [Fact]
        public void BattleTurn_StepRight()
        {
            JoinCharliesBattle();
            Run("click BattleHudPanel.OnClick_Right");

            Expect("BattleActionRequest FighterId=" + Wren.Id + " Action=MoveE");
            Assert.True(Wren.ClientActionIsPending);
        }

        [Theory]
        [InlineData("Forward", false)]
        [InlineData("Right", true)]
        public void BattleTurn_OntoTheRockOrOutOfTurn_SendsNothing(string button, bool ratmanActs)
        {
            JoinCharliesBattle();
            if (ratmanActs)
            {
                var ratman = ClientManager.Battle.Fighters.Values.First(o => o.Name == "Ratman");
                Server.Sessions[0].Send(new SetBattleActiveFighterCommand { FighterId = ratman.Id, ActivePlayerShotClock = 60f });
                Assert.True(Player.WaitUntil(() => ClientManager.Battle.ActiveFighter == ratman, 5f));
            }
            Run("click BattleHudPanel.OnClick_" + button);

            Assert.False(Sent("BattleActionRequest"));
        }

        [Fact]
        public void LeaveBattle_AfterTheConfirm_ShowsTheReportOfItsFighters()
        {
            JoinCharliesBattle();
            Run("click BattleHudPanel.DirePanelBase_Settings false", "click SettingsBattlePanel.OnClick_BattleExit");
            Assert.Equal("Exit Battle | The AI will take over until you return!\n\nExit to the world map?", Popup());
            Run("click PopupPanel.OnClick_Accept");

            Expect("BattleExitRequest GiveUp=False");
            Assert.True(Player.WaitUntil(() => Panel<BattleReportPanel>() != null && Panel<DungeonHudPanel>() != null, 5f));
            Assert.Null(ClientManager.Battle);
            var report = Player.Dump("BattleReportPanel");
            Assert.Contains("NameText: Wren", report);
            Assert.Contains("NameText: Ratman", report);
            Assert.Contains("BattleNameText: " + MySquad("Charlie").Node.FullName, report);
        }

        [Theory]
        [InlineData(false, "Give Up | Abandon this battle?\n\nGear will be damaged and no XP is gained!")]
        [InlineData(true, "Give Up Failed | You cannot give up with a living hardcore fighter!")]
        public void GiveUp_IsRefusedWhileAHardcoreFighterLives(bool hardcore, string popup)
        {
            Server.World.Fighters.Values.First(o => o.Id == MyFighter("Wren").Id).IsHardcore = hardcore;
            JoinCharliesBattle();
            Run("click BattleHudPanel.DirePanelBase_Settings false", "click SettingsBattlePanel.OnClick_BattleGiveUp");
            Assert.Equal(popup, Popup());
            Run("click PopupPanel.OnClick_Accept");

            if (hardcore)
            {
                Assert.False(Sent("BattleExitRequest"));
            }
            else
            {
                Expect("BattleExitRequest GiveUp=True");
            }
        }
    }
}
