using System;
using System.Linq;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The guild jobs from the client's start, and their error popups.
    /// </summary>
    public class GuildJobsTests : ClientBoot
    {
        public GuildJobsTests() : base(true)
        {
        }

        private void ShowGuild(string name)
        {
            Run("click DungeonHudPanel.DirePanelBase_Guilds true");
            WaitForText("GuildListPanel", name);
            Run("click " + Nth<GuildButton>(o => o.Title, name) + ".OnClick");
        }

        private void InspectMember(string guild, string member)
        {
            ShowGuild(guild);
            Run("click GuildActionsPanel.OnClick_Members");
            WaitForText("PlayerListPanel", "Title: " + member);
            Run("click " + Nth<PlayerButton>(o => o.Title, member) + ".OnClick");
        }

        [Fact]
        public void BrowseGuilds_RecruitingOnly_ThenTheMembersOfOne()
        {
            LogIn("Tester", "tester123");
            Run("click DungeonHudPanel.DirePanelBase_Guilds true", "click GuildListPanel.OnClick_RelicsOnlyToggle");
            Assert.DoesNotContain("Recruiters", Player.Dump("GuildListPanel"));
            Run("click GuildListPanel.OnClick_RelicsOnlyToggle", "click GuildListPanel.OnClick_RecruitingOnlyToggle");
            Assert.Contains("Title: Recruiters", Player.Dump("GuildListPanel"));

            Run("click " + Nth<GuildButton>(o => o.Title, "Recruiters") + ".OnClick", "click GuildActionsPanel.OnClick_Members");

            Assert.Contains("TextTitle: <Recruiters>", Player.Dump("GuildActionsPanel"));
            Expect("InspectGuildMembersRequest GuildId=" + Server.World.FindPlayer("Rival").Guild.Id);
            WaitForText("PlayerListPanel", "Title: Rival");
            Assert.Contains("Members of Recruiters", Player.Dump("PlayerListPanel"));
        }

        [Fact]
        public void CreateGuild_ConfirmsTheCost()
        {
            LogIn("Wanderer", "wanderer123");
            Run("click DungeonHudPanel.DirePanelBase_Guilds true", "click GuildListPanel.OnClick_CreateGuild",
                "type TextEntryPanel.SbInput Night Owls", "click TextEntryPanel.OnClick_Submit");

            Assert.Equal("Create Guild | <Night Owls>\nCreate a new guild? | Costs 50,000 Silvers", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Wanderer] GuildCreateRequest Name=\"Night Owls\"");
        }

        [Fact]
        public void CreateGuild_TakenName()
        {
            LogIn("Wanderer", "wanderer123");
            Run("click DungeonHudPanel.DirePanelBase_Guilds true", "click GuildListPanel.OnClick_CreateGuild",
                "type TextEntryPanel.SbInput recruiters", "click TextEntryPanel.OnClick_Submit");

            Assert.StartsWith("Create Guild Failed | A guild named 'Recruiters' already exists!", Popup());
            Assert.DoesNotContain("GuildCreateRequest", Requests());
        }

        [Fact]
        public void JoinARecruitingGuild()
        {
            LogIn("Wanderer", "wanderer123");
            ShowGuild("Recruiters");
            Run("click GuildActionsPanel.OnClick_JoinGuild");

            Assert.Equal("Join Guild | <Recruiters>\nJoin this guild?", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Wanderer] GuildJoinRequest GuildId=" + Server.World.FindPlayer("Rival").Guild.Id);
        }

        [Fact]
        public void LeaveMyGuild()
        {
            LogIn("Tester", "tester123");
            ShowGuild("Tester Guild");
            Run("click GuildActionsPanel.OnClick_LeaveGuild");

            Assert.Equal("Abandon Guild | Do you want to abandon your guild?", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Tester] GuildLeaveRequest");
        }

        [Theory]
        [InlineData("Tester", "tester123", "join", "Join Guild Failed | You are already in a guild!")]
        [InlineData("Wanderer", "wanderer123", "leave", "Leave Guild Failed | You are not in a guild!")]
        public void JoinWhileInAGuild_LeaveWithNone(string account, string password, string action, string popup)
        {
            LogIn(account, password);
            if (action == "join")
            {
                ShowGuild("Recruiters");
                Run("click GuildActionsPanel.OnClick_JoinGuild");
            }
            else
            {
                Run("click DungeonHudPanel.DirePanelBase_Guilds true", "click GuildListPanel.OnClick_LeaveGuild");
            }

            Assert.Equal(popup, Popup());
            Assert.DoesNotContain("GuildJoinRequest", Requests());
            Assert.DoesNotContain("GuildLeaveRequest", Requests());
        }

        [Fact]
        public void InviteReachesTheInvitee_WhoAccepts_ThenBlockInvites()
        {
            var invitee = new Invitee();
            var wanderer = new PitClient(new SbConsoleLogger(), invitee, "127.0.0.1", Server.Port);
            try
            {
                LogIn("Tester", "tester123");
                wanderer.DoLogin("Wanderer", "wanderer123", "device", "info");
                Assert.True(Player.WaitUntil(() => { wanderer.OnUpdate(); return wanderer.MyPlayer != null; }, 10f));

                Run("click DungeonHudPanel.DirePanelBase_Search true", "click SearchPanel.OnClick_MyFriends");
                Run("click " + Nth<PlayerButton>(o => o.Title, "Wanderer") + ".OnClick", "click PlayerInspectPanel.OnClick_InviteToGuild");
                Expect("[Tester] GuildInviteRequest PlayerId=" + IdOf("Wanderer"));

                Assert.True(Player.WaitUntil(() => { wanderer.OnUpdate(); return invitee.Prompt != null; }, 5f), "no invite");
                Assert.Equal("Guild Invite: Tester Guild has sent you a guild invite!", invitee.Prompt.Title + ": " + invitee.Prompt.Text);
                invitee.Prompt.Accept(wanderer);
                Expect("[Wanderer] GuildInviteAcceptRequest GuildId=" + ClientManager.MyPlayer.Guild.Id);

                Run("click PlayerInspectPanel.OnClick_ToggleSeeGuildInvites");
                Expect("[Tester] GuildToggleSeeInvitesRequest");
                Assert.True(ClientManager.MyPlayer.IgnoreGuildInvites);
            }
            finally
            {
                wanderer.Disconnect(SbNetDisconnectReason.Purposefully);
            }
        }

        private class Invitee : IPitConsumer
        {
            public ShowAcceptDeclineEventArgs Prompt;

            public void FireEvent(GameEventArgs e)
            {
                Prompt = e as ShowAcceptDeclineEventArgs ?? Prompt;
            }
        }

        [Fact]
        public void PromoteToLeader_PurgeTheInactive()
        {
            LogIn("Tester", "tester123");
            InspectMember("Tester Guild", "Dagny");
            Run("click PlayerInspectPanel.OnClick_GuildPromote");

            Assert.EndsWith("You are about to abandon guild ownership!\n\nReally make Dagny the new Leader?", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Tester] GuildPromoteRequest PlayerId=" + IdOf("Dagny"));

            ShowGuild("Tester Guild");
            Run("click GuildActionsPanel.OnClick_PurgeInactive");
            Assert.Equal("Kick Guild Member | Kick Tobias from your guild?\nRank: Member\nLast Online: 9 Day(s)", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Tester] GuildKickRequest PlayerId=" + IdOf("Tobias"));
        }

        [Theory]
        [InlineData("OnClick_GuildPromote", "Promote Failed | Rival is already the highest rank!")]
        [InlineData("OnClick_GuildDemote", "Demote Failed | Leaders cannot be demoted!\nThey must promote someone else to leader!")]
        public void PromotePastTheTop_DemoteTheLeader(string button, string popup)
        {
            LogIn("Admin", "admin123");
            InspectMember("Recruiters", "Rival");
            Run("click PlayerInspectPanel." + button);

            Assert.Equal(popup, Popup());
            Assert.DoesNotContain("GuildPromoteRequest", Requests());
            Assert.DoesNotContain("GuildDemoteRequest", Requests());
        }

        [Fact]
        public void SetTheMotd_OpenRecruitment()
        {
            LogIn("Tester", "tester123");
            ShowGuild("Tester Guild");
            Assert.Contains("PrivateMotd: -=[ Private MOTD ]=-\\nMeet at the tavern.", Player.Dump("GuildActionsPanel"));

            Run("click GuildActionsPanel.OnClick_SetPublicMotd", "type TextEntryPanel.SbInput   Raid at dawn!  ", "click TextEntryPanel.OnClick_Submit");
            Expect("[Tester] GuildSetMotdRequest PublicMotd=\"Raid at dawn!\" PrivateMotd=\"Meet at the tavern.\"");

            Run("click GuildActionsPanel.OnClick_ToggleRecruitment");
            Assert.Equal("Open Recruitment | Allow anyone to join your guild?", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Tester] GuildRecruitmentToggleRequest");
        }

        [Fact]
        public void DonateSilvers_TypedOnTheKeys()
        {
            LogIn("Tester", "tester123");
            ShowGuild("Tester Guild");
            Run("click GuildActionsPanel.OnClick_DonateSilvers");
            foreach (var key in new[] { "Alpha2", "Alpha5", "Alpha0", "Return" })
            {
                Run("key " + key);
            }

            Assert.Equal("Guild Deposit | Donate 250 Silvers to <Tester Guild> | Costs 250 Silvers", Popup());
            Run("click PopupPanel.OnClick_Accept");
            Expect("[Tester] GuildDepositRequest Silvers=250");
        }

        [Theory]
        [InlineData("", null)]
        [InlineData("99999", "Guild Deposit Failed | That costs 99,999 Silvers!\n(You only have 25,000) | Costs 99,999 Silvers")]
        public void DonateNothing_OrMoreThanIHave(string digits, string popup)
        {
            LogIn("Tester", "tester123");
            ShowGuild("Tester Guild");
            Run("click GuildActionsPanel.OnClick_DonateSilvers");
            Run(digits.Select(o => "click NumberEntryPanel.OnClick_" + o).Append("click NumberEntryPanel.OnClick_Submit").ToArray());
            Player.Wait(0.5f);

            Assert.Equal(popup, Player.Popups.LastOrDefault());
            Assert.DoesNotContain("GuildDepositRequest", Requests());
        }
    }
}
