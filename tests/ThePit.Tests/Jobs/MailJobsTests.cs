using System;
using System.Linq;
using ThePit.Logic.Players;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// Mail jobs from the client's start, and the errors of sending mail.
    /// </summary>
    public class MailJobsTests : ClientBoot
    {
        private MailItem Mail(string subject)
        {
            return OnServer.ServerMailbox.Values.First(o => o.Subject == subject);
        }

        private string Button(string subject)
        {
            return Target<MailListButton>(o => o.SubjectText.text == subject);
        }

        private void OpenMailbox()
        {
            Run("click DungeonHudPanel.DirePanelBase_MyMailbox false");
            WaitForText("MailListPanel", "Pit News #5");
        }

        private void Read(string subject)
        {
            OpenMailbox();
            Run("click " + Button(subject) + ".OnClick_Read");
            Assert.Equal("MailReadRequest MailId=" + Mail(subject).Id, Request("MailReadRequest"));
            WaitForText("ReadMailPanel", "Subject: " + subject);
        }

        [Fact]
        public void Mailbox_PagesThroughAndReadsAMail()
        {
            OpenMailbox();
            Assert.Contains("My Mailbox (19 New)", Player.Dump("MailListPanel"));
            Run("click MailListPanel.OnClick_PageForward");
            Assert.Equal("MailGetPageRequest Page=1", Request("MailGetPageRequest"));
            WaitForText("MailListPanel", "PageText: Page 2");
            Assert.Contains("SubjectText: Pit News #1\n", Player.Dump("MailListPanel"));
            Run("click MailListPanel.OnClick_PageBack");

            Read("Your winnings");
            var read = Player.Dump("ReadMailPanel");
            Assert.Contains("From: Rival\\nTo: Tester", read);
            Assert.Contains("Your share of the last raid.", read);
            Assert.Contains("AttachedSilversText: 500 Silvers", read);
            Run("click ReadMailPanel.OnClick_Sender");
            Assert.Equal("Rival", Panel<PlayerInspectPanel>().PlayerName.text);
        }

        [Fact]
        public void SendMail_ReplyWithSilvers_IsSentOnAccept()
        {
            Read("Your winnings");
            Run("click ReadMailPanel.OnClick_Reply");
            Assert.Equal("Re: Your winnings", Panel<CreateMailPanel>().SubjectText);
            Run("type CreateMailPanel.SbInputBody Thanks!", "click CreateMailPanel.OnClick_Silvers",
                "click NumberEntryPanel.OnClick_5", "click NumberEntryPanel.OnClick_0", "click NumberEntryPanel.OnClick_Submit",
                "click CreateMailPanel.OnClick_Submit");

            Assert.Equal("Send Mail | Send 50 Silvers to Rival?\n\n(10 Silvers fee) | Costs 60 Silvers", Popup());
            Assert.DoesNotContain("MailSendRequest", Requests());
            Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("MailSendRequest ReceiverId=" + Server.World.Rival.Id + " Subject=\"Re: Your winnings\" Body=\"Thanks!\" Silvers=50 ItemId=" + int.MinValue,
                Request("MailSendRequest"));
        }

        [Fact]
        public void GuildMail_ToFullMembers_IsSentOnAccept()
        {
            Run("click DungeonHudPanel.DirePanelBase_MyPlayer false", "click PlayerInspectPanel.OnClick_Guild", "click GuildActionsPanel.OnClick_MailGuild",
                "type CreateMailPanel.SbInputSubject Meeting", "type CreateMailPanel.SbInputBody Tavern at dusk.", "click CreateMailPanel.OnClick_MinGuildRank");
            Run("click " + Target<DireButton>(o => o.ButtonTextWithSubtitle.text == "All Full Members") + ".OnClick",
                "click CreateMailPanel.OnClick_Submit", "click SelectNumberPanel.OnClick_Submit 7");

            Assert.StartsWith("Expire in Days", Popup());
            Run("click PopupPanel.OnClick_Okay");
            Assert.Equal("Send Guild Mail | Send message to <Tester Guild>\nMinimum Guild Rank: Member\n\nExpire in 7 Day(s) | Costs 50 Silvers", Popup());
            Run("click PopupPanel.OnClick_Accept");
            var guild = OnServer.Guild;
            Assert.Equal("MailSendGuildRequest GuildId=" + guild.Id + " Subject=\"Meeting\" Body=\"Tavern at dusk.\" MinRank=Member ExpireInDays=7",
                Request("MailSendGuildRequest"));
        }

        [Fact]
        public void TakeAttachment_ClearsItAndShortensTheExpiry()
        {
            OpenMailbox();
            Run("click " + Button("Your winnings") + ".OnClick_TakeAttachment");

            var mail = Mail("Your winnings");
            Assert.Equal("MailTakeAttachmentRequest MailId=" + mail.Id, Request("MailTakeAttachmentRequest"));
            var taken = ClientManager.MyPlayer.ClientMailbox.Get(mail.Id);
            Assert.False(taken.HasAttachment);
            Assert.True(taken.ExpireTimeUtc <= DateTime.UtcNow.AddDays(3));
        }

        [Fact]
        public void DeleteMail_WithAnItem_AsksFirst()
        {
            OpenMailbox();
            Run("click " + Button("A gift") + ".OnClick_Delete");

            Assert.Equal("Delete Mail | Delete the attached item!?", Popup());
            Assert.DoesNotContain("MailDeleteRequest", Requests());
            Run("click PopupPanel.OnClick_Accept");
            Assert.Equal("MailDeleteRequest MailId=" + Mail("A gift").Id, Request("MailDeleteRequest"));
        }

        [Theory]
        [InlineData("Welcome to the Pit", "30000", "Send Mail Failed | That costs 30,010 Silvers!")]
        [InlineData("Guild meeting", "", "Send Mail Failed | You cannot send mail to yourself!")]
        [InlineData("Server maintenance", null, "Reply Failed | Mail was not sent by anyone to reply to!")]
        public void MailErrors_ShowTheirPopup_AndSendNothing(string subject, string silvers, string popup)
        {
            Read(subject);
            Run("click ReadMailPanel.OnClick_Reply");
            if (silvers != null)
            {
                Run("type CreateMailPanel.SbInputBody Hello");
                if (silvers.Length > 0)
                {
                    Run(new[] { "click CreateMailPanel.OnClick_Silvers" }.Concat(silvers.Select(o => "click NumberEntryPanel.OnClick_" + o))
                        .Append("click NumberEntryPanel.OnClick_Submit").ToArray());
                }
                Run("click CreateMailPanel.OnClick_Submit");
            }

            Assert.StartsWith(popup, Popup());
            Assert.Equal(silvers != null, Panel<CreateMailPanel>() != null);
            Assert.DoesNotContain("MailSendRequest", Requests());
        }

        [Fact]
        public void EmptyMail_ClosesThePanel_AndSendsNothing()
        {
            Read("Welcome to the Pit");
            Run("click ReadMailPanel.OnClick_Sender", "click PlayerInspectPanel.OnClick_SendMail");
            Assert.Equal("Send Mail To: Rival", Panel<CreateMailPanel>().TitleText.text);
            Run("click CreateMailPanel.OnClick_Submit");

            Assert.Null(Panel<CreateMailPanel>());
            Player.Wait(0.5f);
            Assert.Empty(Player.Popups);
            Assert.DoesNotContain("MailSendRequest", Requests());
        }
    }
}
