using System;
using System.Linq;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using UnityEngine.EventSystems;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>The dungeon jobs and their error paths.</summary>
    public class DungeonJobsTests : ClientBoot
    {
        public DungeonJobsTests()
        {
            Run("click NewPlayerGuidePanel.Hide");
        }

        [Fact]
        public void DeploySquad_ThreeFightersPickedAtTheCheckpoint_AreSentAfterTheConfirm()
        {
            Run("click DungeonHudPanel.DirePanelBase_CreateSquad false", "click CheckpointButton.OnClick");
            Assert.Equal("Send Fighters to The Pit", Panel<BuildSquadPanel>().TitleText.text);

            for (int i = 0; i < 3; i++)
            {
                Run("click FighterButton#1.OnClick");
            }
            Assert.StartsWith("Deploy Squad | Tarn - Level 3 Templar\nKess - Level 1 Thief\nSable - Level 1 Cutthroat", Popup());
            Run("click PopupPanel.OnClick_Accept");

            Expect("SquadDeployRequest CheckpointDungeonId=" + Server.World.Dungeon.Id + " CheckpointX=5 CheckpointY=8 FighterIdA="
                + MyFighter("Tarn").Id + " FighterIdB=" + MyFighter("Kess").Id + " FighterIdC=" + MyFighter("Sable").Id);
        }

        [Theory]
        [InlineData("Kess,Sable,Borin", "Deploy Squad Failed | Borin is busy! (Deployed)")]
        [InlineData("many", "Create Squad Failed | You already have 5 squads!\n\n(5 Max)")]
        public void DeploySquadErrors_ShowTheirPopup(string fighters, string popup)
        {
            if (fighters == "many")
            {
                var squads = Enumerable.Range(0, 5 - Me.MySquads.Count).Select(o => new PitSquad(false)).ToArray();
                Me.MySquads.UnionWith(squads);
                Player.Execute("click DungeonHudPanel.DirePanelBase_CreateSquad false");
                Me.MySquads.ExceptWith(squads);
                Assert.Null(Panel<CheckpointListPanel>());
            }
            else
            {
                var picked = fighters.Split(',').Select(MyFighter).Concat(new PitFighter[] { null }).ToArray();
                ClientManager.Client.DoDeploySquad(Me.Map.Checkpoints.First(), picked[0], picked[1], picked[2]);
            }

            Assert.Equal(popup, Popup());
            Assert.False(Sent("SquadDeployRequest"));
        }

        [Fact]
        public void SelectSquad_FromMySquads_ShowsItsNodeAndInspectsItsFighters()
        {
            Run("click DungeonHudPanel.DirePanelBase_MySquads false");
            Assert.Equal("My Squads", Panel<SquadListPanel>().TitleText.text);
            Run("click " + Nth<DungeonSquadListButton>(o => o.TextTitle.text == "Bravo" && o.GetComponentInParent<SquadListPanel>() != null) + ".OnClick");

            Assert.Same(MySquad("Bravo"), DireDungeonManager.SelectedSquad);
            Assert.NotNull(Panel<DungeonHudPanel>());
            var hud = Player.Dump("DungeonHudPanel");
            Assert.Contains("RelicButtonPrefab(Clone)/TextTitle: Relic of Lesser Attack", hud);
            Assert.Contains("EnemyButtonPrefab(Clone)/TextTitle: Goblins", hud);

            ClickSquad("Bravo");
            Run("click SquadActionsPanel.OnClick_InspectFighters");
            Expect("InspectSquadRequest SquadId=" + MySquad("Bravo").Id);
            Assert.Equal("Bravo (Tester)", Panel<FighterListPanel>().TitleText.text);
        }

        [Fact]
        public void MoveSquad_ByTheHudTheRelicAndANodeTap_ThenStop()
        {
            ClickSquad("Bravo");
            Run("click DungeonRelicListButton.OnClick", "click RelicActionsPanel.OnClick_ToggleMoveRelic", "click DungeonHudPanel.OnClick_West");
            Expect("SquadMoveRequest SquadId=" + MySquad("Bravo").Id + " NodeX=10 NodeY=8 MoveRelic=True");

            Run("click DungeonHudPanel.OnClick_CancelAction");
            Expect("SquadCancelActionRequest SquadId=" + MySquad("Bravo").Id);
            Assert.Null(MySquad("Bravo").State.MoveTarget);

            var tile = DireDungeonManager.GetAllNodeDisplays(false).First(o => o.Node.X == 8 && o.Node.Y == 8);
            DireDungeonManager.Instance.OnDungeonGridSelected(tile.Collider, PointerEventData.InputButton.Left);
            Expect("SquadMoveRequest SquadId=" + MySquad("Bravo").Id + " NodeX=8 NodeY=8 MoveRelic=False");
        }

        [Fact]
        public void MoveSquad_ToNoNodeNextToIt_SendsNothing()
        {
            ClickSquad("Alpha");
            Run("click DungeonHudPanel.OnClick_North");

            Assert.Null(MySquad("Alpha").State.MoveTarget);
            Assert.False(Sent("SquadMoveRequest"));
        }

        [Fact]
        public void FollowSquad_PicksAGuildSquad()
        {
            ShowActions("Bravo");
            Run("click SquadActionsPanel.OnClick_ToggleFollow", "click DireButton#3.OnClick");
            Assert.Contains("ButtonTextWithSubtitle: Scouts", Player.Dump("SelectTextListPanel"));
            Run("click DireButton#1.OnClick");

            var scouts = MySquad("Alpha").Node.Squads.Values.First(o => o.Name == "Scouts");
            Expect("SquadFollowRequest SquadId=" + MySquad("Bravo").Id + " TargetId=" + scouts.Id);
            Assert.Same(scouts, MySquad("Bravo").State.FollowTarget);
        }

        [Fact]
        public void AttackSquad_TheGoblinsBesideBravo()
        {
            ShowActions("Bravo", "Goblins");
            Run("click SquadActionsPanel.OnClick_Attack");

            var goblins = MySquad("Bravo").Node.Squads.Values.First(o => o.Name == "Goblins");
            Expect("SquadAttackRequest SquadId=" + MySquad("Bravo").Id + " EnemySquadId=" + goblins.Id);
        }

        [Fact]
        public void AttackSquad_AFriend_Fails()
        {
            ShowActions("Alpha", "Scouts");
            Run("click SquadActionsPanel.OnClick_Attack");

            Assert.Equal("Attack Failed | You cannot attack a friend!", Popup());
            Assert.False(Sent("SquadAttackRequest"));
        }

        [Theory]
        [InlineData("Search", "SquadSearchRequest")]
        [InlineData("Guard", "SquadGuardRequest")]
        [InlineData("ExitDungeon", "SquadExitRequest")]
        public void SearchGuardOrLeave_WithAnIdleSquad(string action, string request)
        {
            ShowActions("Alpha");
            Run("click SquadActionsPanel.OnClick_" + action);

            Expect(request + " SquadId=" + MySquad("Alpha").Id);
        }

        [Theory]
        [InlineData("Search", "Search Failed | Your squad is busy!\nFighting")]
        [InlineData("ExitDungeon", "Exit Failed | Your squad is busy!\nFighting")]
        public void SearchOrLeave_WithAFightingSquad_Fails(string action, string popup)
        {
            ShowActions("Charlie");
            Run("click SquadActionsPanel.OnClick_" + action);

            Assert.Equal(popup, Popup());
        }

        [Fact]
        public void Guard_WithoutPvP_OpensTheUnlockPvPPanel()
        {
            Me.PvPUnlocked = false;
            ShowActions("Alpha");
            Run("click SquadActionsPanel.OnClick_Guard");

            Assert.NotNull(Panel<UnlockPvPPanel>());
            Assert.False(Sent("SquadGuardRequest"));
        }
    }
}
