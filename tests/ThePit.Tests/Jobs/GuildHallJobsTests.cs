using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The guild-hall jobs from the client's start, and their error popups.
    /// </summary>
    public class GuildHallJobsTests : ClientBoot
    {
        private PitGuild MyGuild => OnServer.Guild;

        [Fact]
        public void PlaceTheGuildHall_WhereMySquadStands()
        {
            ShowActions("Alpha");
            Run("click SquadActionsPanel.OnClick_DeployGuildHall");

            Assert.Equal("Place Guild Hall | The Pit [8 / 9]\nPlace your Guild Hall here?\n(Guild Silvers) | Costs 25,000 Silvers", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Tester] GuildHallDeployRequest DungeonId=" + Server.World.Dungeon.Id + " NodeX=7 NodeY=8");
        }

        [Fact]
        public void PlaceTheGuildHall_WithoutEnoughGuildSilvers()
        {
            MyGuild.Money.Value = 20000;
            MyGuild.Money.SendTo(OnServer.MySession, new HashSet<ISbNetSendable>());
            Assert.True(Player.WaitUntil(() => ClientManager.MyGuild.Money.Value == 20000, 5f));
            ShowActions("Alpha");
            Run("click SquadActionsPanel.OnClick_DeployGuildHall");

            Assert.Equal("Place Guild Hall | Could not delpoy the Guild Hall!\n\nThat costs 25,000 Guild Silvers!\n\n<Tester Guild> only has 20,000 Guild Silvers!", Popup());
            Assert.DoesNotContain("GuildHallDeployRequest", Requests());
        }

        [Fact]
        public void RecallTheGuildHall()
        {
            Run("click DungeonHudPanel.DirePanelBase_Guilds true");
            Run("click " + Nth<GuildButton>(o => o.Title, "Tester Guild") + ".OnClick");
            Assert.Contains("TextLocation: - The Pit [6 / 8] -", Player.Dump("GuildActionsPanel"));
            Run("click GuildActionsPanel.OnClick_RecallGuildHall");

            Assert.StartsWith("Recall Guild Hall | All relics in the Guild Hall will be destroyed!", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Tester] GuildHallRecallRequest");
        }

        [Fact]
        public void EditTheHall_OpenClosePathSwapDestroyBuild()
        {
            ShowActions("Masons");
            Run("click SquadActionsPanel.OnClick_BuildGuildRoom");
            string at = "[Tester] GuildHallEditRequest DungeonId=" + MyGuild.GuildHallDungeon.Id + " NodeX=8 NodeY=8 ";
            var edits = new[]
            {
                ("OpenPath", "W", null, "Toggle Path West\n(Guild Silvers) | Costs 5,000 Silvers", "Edit=TogglePath Dir=W Map=NULL"),
                ("ClosePath", "E", null, "Toggle Path East\n(Guild Silvers) | Costs 5,000 Silvers", "Edit=TogglePath Dir=E Map=NULL"),
                ("SwapRoom", "E", null, "Swap Room East\n(Guild Silvers) | Costs 5,000 Silvers", "Edit=SwapRoom Dir=E Map=NULL"),
                ("DestroyRoom", "E", null, "Destroy Room East\n(Guild Silvers) | +80,000 Silvers", "Edit=DestroyRoom Dir=E Map=NULL"),
                ("BuildRoom", "S", "GuildHallCorridor", "Build Guild Hall Corridor South\n(Guild Silvers)", "Edit=BuildRoom Dir=S Map=GuildHallCorridor")
            };
            Run("click ModifyGuildHallPanel.OnClick_OpenPath");
            var directions = PanelManager.GetPanel<SelectDirectionPanel>();
            Assert.Equal("SW", string.Concat(new[] { directions.N, directions.S, directions.E, directions.W }.Select(o => o.activeSelf ? o.name[0].ToString() : string.Empty)));
            Run("click SelectDirectionPanel.Hide");
            foreach (var (action, dir, room, popup, request) in edits)
            {
                Run("click ModifyGuildHallPanel.OnClick_" + action, "click SelectDirectionPanel.OnClick_" + dir);
                if (room != null)
                {
                    Run("click SelectGuildHallRoomPanel.OnClick_" + room);
                }
                Assert.Equal("Edit Guild Hall | " + popup, Popup());
                Run("click PopupPanel.OnClick_Accept");
                Expect(at + request);
            }
        }

        [Fact]
        public void EditAHallThatIsNotMine()
        {
            // My squad Masons walks (on the server) into the Recruiters' hall before it is selected there.
            PitSquad masons = Server.World.Squads.Values.First(o => o.Player.Name == "Tester" && o.Name == "Masons");
            PitDungeon theirs = Server.World.Rival.Guild.GuildHallDungeon;
            masons.Node = null;
            masons.SetDungeon(theirs);
            masons.Node = theirs.GetCenterNode();
            ShowActions("Masons");
            Run("click SquadActionsPanel.OnClick_BuildGuildRoom", "click ModifyGuildHallPanel.OnClick_OpenPath", "click SelectDirectionPanel.OnClick_W");

            Assert.Equal("Edit Guild Hall Failed | Toggle Path West\nThis is not your Guild Hall!", Popup());
            Assert.DoesNotContain("GuildHallEditRequest", Requests());
        }
    }
}
