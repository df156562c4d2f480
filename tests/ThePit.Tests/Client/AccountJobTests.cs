using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Network.Commands;
using ThePit.Tests.Jobs;
using UnityEngine;
using Xunit;

namespace ThePit.Tests.Client
{
    /// <summary>
    /// The account jobs from the client's start: the Unity player's boot scene, driven by its commands,
    /// against the stand-in game server on a free loopback port.
    /// </summary>
    public class AccountJobTests : ClientBoot
    {
        public AccountJobTests() : base(false)
        {
        }

        [Fact]
        public void LogIn_ShowsTheEulaFirst_ThenTheGameWithNameAndSilvers()
        {
            Boot();

            Run("type MotdPanel.SbAccountInput Tester", "type MotdPanel.SbPasswordInput tester123", "click MotdPanel.OnClick_Login");
            Assert.NotNull(Panel<EulaPanel>());
            Assert.Contains("End User License Agreement", Player.Dump("EulaPanel"));
            Assert.DoesNotContain("AccountLoginRequest", Requests());

            Run("click EulaPanel.OnClick_Accept", "click MotdPanel.OnClick_Login");
            Assert.True(Player.WaitUntil(() => Panel<MotdPanel>() == null && UiManager.Instance.StatusBarSilversText.text.Length > 0, 10f));

            var me = ClientManager.Client.MyPlayer;
            Assert.Equal("Tester", me.Name);
            Assert.Contains("AccountLoginRequest", Requests());
            Assert.Equal(me.Money.Value.ToString("#,0") + " Silvers", UiManager.Instance.StatusBarSilversText.text);
            Assert.True(Player.WaitUntil(() => !UiManager.IsLoadPending && Player.Dump(null).Contains("MyPlayerName: Tester"), 5f));

            // A second account on the same server (Tester's guild hall entrance in The Pit): its log-in logs no exception.
            Run("click DungeonHudPanel.DirePanelBase_LogOut false");
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                LogIn("Admin", "admin123");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.DoesNotContain("Exception", log.ToString());
        }

        [Fact]
        public void CreateAccount_FillsTheLoginFieldsAndTheAccountLogsIn()
        {
            Boot();

            Run("click MotdPanel.OnClick_NewAccount", "click EulaPanel.OnClick_Accept",
                "type NewAccountPanel.SbAccountName Newbie", "type NewAccountPanel.SbPassword1 pw12345",
                "type NewAccountPanel.SbPassword2 pw12345", "type NewAccountPanel.SbEmail new@pit.example",
                "click NewAccountPanel.OnClick_Submit");

            Assert.StartsWith("Success | Account Newbie created!", Popup(12f));
            Assert.Null(Panel<NewAccountPanel>());
            Assert.Equal("Newbie", Panel<MotdPanel>().AccountText);
            Run("click PopupPanel.OnClick_Okay");
            SubmitLogIn("Newbie", "pw12345");
            Assert.True(Player.WaitUntil(() => ClientManager.Client?.MyPlayer?.Name == "Newbie", 10f));
        }

        [Fact]
        public void ResetPassword_ShowsTheServersAnswer()
        {
            Boot();

            Run("click MotdPanel.OnClick_ForgotPassword", "type ResetPasswordPanel.Email tester@pit.example", "click ResetPasswordPanel.OnClick_Submit");

            Assert.Equal("Success | A password reset link was sent to tester@pit.example.", Popup(12f));
            Assert.Contains("AccountResetPasswordRequest", Requests());
            Assert.Null(Panel<ResetPasswordPanel>());
        }

        [Fact]
        public void RememberedPassword_LogOutBackToTheMotd_ThenExit()
        {
            Boot();
            SubmitLogIn("Tester", "tester123");
            Assert.True(Player.WaitUntil(() => ClientManager.Client?.MyPlayer != null, 10f));
            Assert.DoesNotContain("tester123", File.ReadAllText(Path.Combine(DataPath, "lp")));

            Run("click DungeonHudPanel.DirePanelBase_LogOut false");
            Assert.True(Player.WaitUntil(() => Panel<MotdPanel>() != null, 2f));
            Assert.Null(ClientManager.Client);
            Assert.Equal("tester123", Panel<MotdPanel>().PasswordText);
            Run("click MotdPanel.OnClick_RememberPassword");
            Assert.Equal(string.Empty, SbConfigManager.GetLastPassword());

            Run("click PopupPanel.OnClick_Okay", "click MotdPanel.DirePanelBase_ExitGame false");
            Assert.Contains("Log out and exit the game?", Popup(12f));
            Run("click PopupPanel.OnClick_Accept");
            Assert.True(EngineLoop.HasQuit);
        }

        [Fact]
        public void AppPaused_DisconnectsAfterTwoMinutes()
        {
            Boot();
            LogIn("Tester", "tester123");
            Run("click DungeonHudPanel.DirePanelBase_MyFighters false", "pause on");
            var logged = SbLogManager.Instance.Entries.Count();
            EngineLoop.RunFrame(119f);
            Player.RunFrames(2);
            Assert.NotNull(ClientManager.Client);
            EngineLoop.RunFrame(2f);
            // The game takes the long frames for a slow device and first lowers the quality settings.
            Run("click PopupPanel.OnClick_Okay");
            Assert.Equal("Disconnected | Connection to the server lost!\n\n(Reason: Inactive)", WaitForPopup("Disconnected"));
            // The panels of the game closed with the connection (they read the player every frame).
            Assert.Null(Panel<FighterListPanel>());
            Assert.DoesNotContain(SbLogManager.Instance.Entries.Skip(logged), o => o.stackTrace != null);
        }

        [Theory]
        [InlineData("login", "a", "tester123", "Invalid Account Name")]
        [InlineData("login", "Tester", "short", "Invalid Password")]
        [InlineData("login", "Tester", "wrong99", "Brarator Account | Wrong password for Tester!")]
        [InlineData("noserver", "Tester", "tester123", "Connection Failed")]
        [InlineData("newer", "Tester", "tester123", "Client Version Mismatch")]
        [InlineData("create", "Newbie", "pw12345 pw54321 new@pit.example", "Password Match Fail")]
        [InlineData("create", "Newbie", "pw12345 pw12345 nope", "Invalid Email")]
        [InlineData("create", "N", "pw12345 pw12345 new@pit.example", "Invalid Account Name")]
        [InlineData("create", "Newbie", "secrets secrets new@pit.example", "Invalid Password")]
        [InlineData("reset", "tester", "", "Invalid Email")]
        public void AccountErrors_ShowTheirPopup(string job, string account, string passwords, string popup)
        {
            int port = Server.Port;
            if (job == "noserver")
            {
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            Boot("SbConfigManager.LiveServerPort = " + port);
            var p = passwords.Split(' ');
            switch (job)
            {
                case "create":
                    Run("click MotdPanel.OnClick_NewAccount", "click EulaPanel.OnClick_Accept", "type NewAccountPanel.SbAccountName " + account,
                        "type NewAccountPanel.SbPassword1 " + p[0], "type NewAccountPanel.SbPassword2 " + p[1], "type NewAccountPanel.SbEmail " + p[2],
                        "click NewAccountPanel.OnClick_Submit");
                    break;
                case "reset":
                    Run("click MotdPanel.OnClick_ForgotPassword", "type ResetPasswordPanel.Email " + account, "click ResetPasswordPanel.OnClick_Submit");
                    break;
                default:
                    SubmitLogIn(account, passwords);
                    break;
            }
            if (job == "newer")
            {
                Assert.True(Player.WaitUntil(() => ClientManager.Client?.MyPlayer != null, 10f));
                new SyncCommand { ServerNetworkVersion = (short)(PitConstants.SERVER_NETWORK_VERSION + 1) }.Execute(ClientManager.Client);
            }

            Assert.StartsWith(popup, Popup(12f));
            Assert.Null(ClientManager.Client?.MyPlayer);
        }
    }
}
