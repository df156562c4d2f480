using System;
using System.IO;
using System.Linq;
using Brarator.Unity;
using NUtility.Shared.Logging;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using ThePit.Stubs.Server;
using UnityEngine.EventSystems;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The client logged in as Tester from the Unity player's boot scene, against the stand-in server on a free
    /// loopback port: Alpha idle beside the guild's Scouts, Bravo by the relic and the Yellow King's Goblins,
    /// Charlie fighting the Ratmen, and Tarn, Kess, Sable and Mend free.
    /// </summary>
    public abstract class DungeonSession : IDisposable
    {
        private readonly StringWriter _printed = new StringWriter();
        private readonly TextWriter _requests;
        private readonly string _persistent = Path.Combine(Path.GetTempPath(), "ThePit.Tests", Guid.NewGuid().ToString("N"));
        protected readonly PitServer Server;
        protected readonly UnityPlayer Player;

        protected DungeonSession()
        {
            var settings = new PitServerSettings();
            settings.Accounts.Add(new[] { "Tester", "tester123", "tester@pit.example" });
            _requests = TextWriter.Synchronized(_printed);
            Server = new PitServer(new SbConsoleLogger(), _requests, settings);
            Server.Start(0);
            Player = UnityPlayer.Boot(Path.Combine(AppContext.BaseDirectory, "player.settings"),
                "SbConfigManager.LiveServerPort = " + Server.Port, "persistentDataPath = " + _persistent);
            Assert.True(Player.WaitUntil(() => Panel<MotdPanel>() != null, 5f));
            Run("type MotdPanel.SbAccountInput Tester", "type MotdPanel.SbPasswordInput tester123", "click MotdPanel.OnClick_Login",
                "click EulaPanel.OnClick_Accept", "click MotdPanel.OnClick_Login");
            Assert.True(Player.WaitUntil(() => Panel<DungeonHudPanel>() != null && DireDungeonManager.SelectedSquad != null
                                               && Me.MySquads.All(o => o.State.Action != SquadAction.NULL), 10f));
            Run("click NewPlayerGuidePanel.Hide");
        }

        public void Dispose()
        {
            Player.Execute("quit");
            Server.Dispose();
            Directory.Delete(_persistent, true);
        }

        protected static PitPlayer Me => ClientManager.MyPlayer;

        protected static PitSquad MySquad(string name) => Me.MySquads.First(o => o.Name == name);

        protected static PitFighter MyFighter(string name) => Me.Fighters.Values.First(o => o.Name == name);

        protected static T Panel<T>() where T : SbPanel
        {
            var panel = PanelManager.GetPanel<T>();
            return panel != null && panel.gameObject.activeSelf ? panel : null;
        }

        protected void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Player.Execute(command);
            }
            Player.RunFrames(2);
        }

        /// <summary>Clicks the squad's button in the dungeon hud (selects a squad of mine, inspects the others).</summary>
        protected void ClickSquad(string name)
        {
            var buttons = UnityEngine.Object.FindObjectsOfType<DungeonSquadListButton>();
            int index = Array.FindIndex(buttons, o => o.TextTitle.text == name);
            Assert.True(index >= 0, "no button of " + name);
            Run("click DungeonSquadListButton#" + (index + 1) + ".OnClick");
        }

        /// <summary>Selects my squad and opens its actions, or opens the actions of another squad on its node.</summary>
        protected void ShowActions(string mySquad, string squad = null)
        {
            ClickSquad(mySquad);
            ClickSquad(squad ?? mySquad);
            Assert.NotNull(Panel<SquadActionsPanel>());
        }

        protected string Requests()
        {
            lock (_requests)
            {
                return _printed.ToString();
            }
        }

        /// <summary>Waits for the server to print that request (the line's end: type and fields).</summary>
        protected void WaitForRequest(string request)
        {
            Assert.True(Player.WaitUntil(() => Requests().Split('\n').Any(o => o.TrimEnd().EndsWith(request)), 5f), request + " not sent:\n" + Requests());
        }

        protected void AssertNotSent(string type)
        {
            Player.Wait(0.3f);
            Assert.DoesNotContain("] " + type + " ", Requests());
        }

        protected string WaitForPopup()
        {
            Assert.True(Player.WaitUntil(() => Player.Popups.Count > 0, 5f), "no popup");
            return Player.Popups.Last();
        }
    }

    /// <summary>The dungeon jobs J44–J51 and their error paths.</summary>
    public class DungeonJobsTests : DungeonSession
    {
        [Fact]
        public void J44_DeploySquad_ThreeFightersPickedAtTheCheckpoint_AreSentAfterTheConfirm()
        {
            Run("click DungeonHudPanel.DirePanelBase_CreateSquad false", "click CheckpointButton.OnClick");
            Assert.Equal("Send Fighters to The Pit", Panel<BuildSquadPanel>().TitleText.text);

            for (int i = 0; i < 3; i++)
            {
                Run("click FighterButton#1.OnClick");
            }
            Assert.StartsWith("Deploy Squad | Tarn - Level 3 Templar\nKess - Level 1 Thief\nSable - Level 1 Cutthroat", WaitForPopup());
            Run("click PopupPanel.OnClick_Accept");

            WaitForRequest("SquadDeployRequest CheckpointDungeonId=" + Server.World.Dungeon.Id + " CheckpointX=5 CheckpointY=8 FighterIdA="
                + MyFighter("Tarn").Id + " FighterIdB=" + MyFighter("Kess").Id + " FighterIdC=" + MyFighter("Sable").Id);
        }

        [Theory]
        [InlineData("Kess,Sable", "Deploy Squad Failed | You must select at least 3 fighters!")]
        [InlineData("Kess,Sable,Borin", "Deploy Squad Failed | Borin is busy! (Deployed)")]
        [InlineData("many", "Create Squad Failed | You already have 5 squads!\n\n(5 Max)")]
        public void J44_DeploySquadErrors_ShowTheirPopup(string fighters, string popup)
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

            Assert.Equal(popup, WaitForPopup());
            AssertNotSent("SquadDeployRequest");
        }

        [Fact]
        public void J45_SelectSquad_FromMySquads_ShowsItsNodeAndInspectsItsFighters()
        {
            Run("click DungeonHudPanel.DirePanelBase_MySquads false");
            Assert.Equal("My Squads", Panel<SquadListPanel>().TitleText.text);
            int bravo = Array.FindIndex(UnityEngine.Object.FindObjectsOfType<DungeonSquadListButton>(),
                o => o.TextTitle.text == "Bravo" && o.GetComponentInParent<SquadListPanel>() != null);
            Run("click DungeonSquadListButton#" + (bravo + 1) + ".OnClick");

            Assert.Same(MySquad("Bravo"), DireDungeonManager.SelectedSquad);
            Assert.NotNull(Panel<DungeonHudPanel>());
            var hud = Player.Dump("DungeonHudPanel");
            Assert.Contains("RelicButtonPrefab(Clone)/TextTitle: Relic of Lesser Attack", hud);
            Assert.Contains("EnemyButtonPrefab(Clone)/TextTitle: Goblins", hud);

            ClickSquad("Bravo");
            Run("click SquadActionsPanel.OnClick_InspectFighters");
            WaitForRequest("InspectSquadRequest SquadId=" + MySquad("Bravo").Id);
            Assert.Equal("Bravo (Tester)", Panel<FighterListPanel>().TitleText.text);
        }

        [Fact]
        public void J46_MoveSquad_ByTheHudTheRelicAndANodeTap_ThenStop()
        {
            ClickSquad("Bravo");
            Run("click DungeonRelicListButton.OnClick", "click RelicActionsPanel.OnClick_ToggleMoveRelic", "click DungeonHudPanel.OnClick_West");
            WaitForRequest("SquadMoveRequest SquadId=" + MySquad("Bravo").Id + " NodeX=10 NodeY=8 MoveRelic=True");

            Run("click DungeonHudPanel.OnClick_CancelAction");
            WaitForRequest("SquadCancelActionRequest SquadId=" + MySquad("Bravo").Id);
            Assert.Null(MySquad("Bravo").State.MoveTarget);

            var tile = DireDungeonManager.GetAllNodeDisplays(false).First(o => o.Node.X == 8 && o.Node.Y == 8);
            DireDungeonManager.Instance.OnDungeonGridSelected(tile.Collider, PointerEventData.InputButton.Left);
            WaitForRequest("SquadMoveRequest SquadId=" + MySquad("Bravo").Id + " NodeX=8 NodeY=8 MoveRelic=False");
        }

        [Fact]
        public void J46_MoveSquad_ToNoNodeNextToIt_SendsNothing()
        {
            ClickSquad("Alpha");
            Run("click DungeonHudPanel.OnClick_North");

            Assert.Null(MySquad("Alpha").State.MoveTarget);
            AssertNotSent("SquadMoveRequest");
        }

        [Fact]
        public void J47_FollowSquad_PicksAGuildSquad()
        {
            ShowActions("Bravo");
            Run("click SquadActionsPanel.OnClick_ToggleFollow", "click DireButton#3.OnClick");
            Assert.Contains("ButtonTextWithSubtitle: Scouts", Player.Dump("SelectTextListPanel"));
            Run("click DireButton#1.OnClick");

            var scouts = MySquad("Alpha").Node.Squads.Values.First(o => o.Name == "Scouts");
            WaitForRequest("SquadFollowRequest SquadId=" + MySquad("Bravo").Id + " TargetId=" + scouts.Id);
            Assert.Same(scouts, MySquad("Bravo").State.FollowTarget);
        }

        [Fact]
        public void J48_AttackSquad_TheGoblinsBesideBravo()
        {
            ShowActions("Bravo", "Goblins");
            Run("click SquadActionsPanel.OnClick_Attack");

            var goblins = MySquad("Bravo").Node.Squads.Values.First(o => o.Name == "Goblins");
            WaitForRequest("SquadAttackRequest SquadId=" + MySquad("Bravo").Id + " EnemySquadId=" + goblins.Id);
        }

        [Fact]
        public void J48_AttackSquad_AFriend_Fails()
        {
            ShowActions("Alpha", "Scouts");
            Run("click SquadActionsPanel.OnClick_Attack");

            Assert.Equal("Attack Failed | You cannot attack a friend!", WaitForPopup());
            AssertNotSent("SquadAttackRequest");
        }

        [Theory]
        [InlineData("Search", "SquadSearchRequest")]
        [InlineData("Guard", "SquadGuardRequest")]
        [InlineData("ExitDungeon", "SquadExitRequest")]
        public void J49_J50_J51_SearchGuardOrLeave_WithAnIdleSquad(string action, string request)
        {
            ShowActions("Alpha");
            Run("click SquadActionsPanel.OnClick_" + action);

            WaitForRequest(request + " SquadId=" + MySquad("Alpha").Id);
        }

        [Theory]
        [InlineData("Search", "Search Failed | Your squad is busy!\nFighting")]
        [InlineData("ExitDungeon", "Exit Failed | Your squad is busy!\nFighting")]
        public void J49_J51_SearchOrLeave_WithAFightingSquad_Fails(string action, string popup)
        {
            ShowActions("Charlie");
            Run("click SquadActionsPanel.OnClick_" + action);

            Assert.Equal(popup, WaitForPopup());
        }

        [Fact]
        public void J50_Guard_WithoutPvP_OpensTheUnlockPvPPanel()
        {
            Me.PvPUnlocked = false;
            ShowActions("Alpha");
            Run("click SquadActionsPanel.OnClick_Guard");

            Assert.NotNull(Panel<UnlockPvPPanel>());
            AssertNotSent("SquadGuardRequest");
        }
    }
}
