using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Brarator.Unity;
using NUtility.Shared.Logging;
using ThePit.Logic;
using ThePit.Logic.Network.Commands;
using ThePit.Stubs.Server;
using UnityEngine;
using Xunit;

namespace ThePit.Tests.Client
{
    /// <summary>
    /// The account jobs J01–J04 from the client's start: the Unity player's boot scene, driven by its commands,
    /// against the stand-in game server on a free loopback port.
    /// </summary>
    public class AccountJobTests : IDisposable
    {
        private readonly StringWriter _printed = new StringWriter();
        private readonly TextWriter _requests;
        private readonly PitServer _server;
        private readonly string _persistent = Path.Combine(Path.GetTempPath(), "ThePit.Tests", Guid.NewGuid().ToString("N"));
        private UnityPlayer _player;

        public AccountJobTests()
        {
            var settings = new PitServerSettings();
            settings.Accounts.Add(new[] { "Tester", "tester123", "tester@pit.example" });
            _requests = TextWriter.Synchronized(_printed);
            _server = new PitServer(new SbConsoleLogger(), _requests, settings);
            _server.Start(0);
        }

        public void Dispose()
        {
            _player?.Execute("quit");
            _server.Dispose();
            if (Directory.Exists(_persistent))
            {
                Directory.Delete(_persistent, true);
            }
        }

        private void Boot(int port)
        {
            _player = UnityPlayer.Boot(Path.Combine(AppContext.BaseDirectory, "player.settings"),
                "SbConfigManager.LiveServerPort = " + port, "persistentDataPath = " + _persistent);
            Assert.True(_player.WaitUntil(() => Panel<MotdPanel>()?.MotdText.text.StartsWith("Welcome") == true, 5f));
        }

        private void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                _player.Execute(command);
            }
            _player.RunFrames(2);
        }

        private static T Panel<T>() where T : SbPanel
        {
            var panel = PanelManager.GetPanel<T>();
            return panel != null && panel.gameObject.activeSelf ? panel : null;
        }

        private string WaitForPopup()
        {
            Assert.True(_player.WaitUntil(() => _player.Popups.Count > 0, 12f), "no popup");
            return _player.Popups.Last();
        }

        private void LogIn(string account, string password)
        {
            Run("type MotdPanel.SbAccountInput " + account, "type MotdPanel.SbPasswordInput " + password, "click MotdPanel.OnClick_Login");
            if (Panel<EulaPanel>() != null)
            {
                Run("click EulaPanel.OnClick_Accept", "click MotdPanel.OnClick_Login");
            }
        }

        private string Requests()
        {
            lock (_requests)
            {
                return _printed.ToString();
            }
        }

        [Fact]
        public void J01_LogIn_ShowsTheEulaFirst_ThenTheGameWithNameAndSilvers()
        {
            Boot(_server.Port);

            Run("type MotdPanel.SbAccountInput Tester", "type MotdPanel.SbPasswordInput tester123", "click MotdPanel.OnClick_Login");
            Assert.NotNull(Panel<EulaPanel>());
            Assert.Contains("End User License Agreement", _player.Dump("EulaPanel"));
            Assert.DoesNotContain("AccountLoginRequest", Requests());

            Run("click EulaPanel.OnClick_Accept", "click MotdPanel.OnClick_Login");
            Assert.True(_player.WaitUntil(() => Panel<MotdPanel>() == null && UiManager.Instance.StatusBarSilversText.text.Length > 0, 10f));

            var me = ClientManager.Client.MyPlayer;
            Assert.Equal("Tester", me.Name);
            Assert.Contains("AccountLoginRequest", Requests());
            Assert.Equal(me.Money.Value.ToString("#,0") + " Silvers", UiManager.Instance.StatusBarSilversText.text);
            Assert.True(_player.WaitUntil(() => !UiManager.IsLoadPending && _player.Dump(null).Contains("MyPlayerName: Tester"), 5f));
        }

        [Fact]
        public void J02_CreateAccount_FillsTheLoginFieldsAndTheAccountLogsIn()
        {
            Boot(_server.Port);

            Run("click MotdPanel.OnClick_NewAccount", "click EulaPanel.OnClick_Accept",
                "type NewAccountPanel.SbAccountName Newbie", "type NewAccountPanel.SbPassword1 pw12345",
                "type NewAccountPanel.SbPassword2 pw12345", "type NewAccountPanel.SbEmail new@pit.example",
                "click NewAccountPanel.OnClick_Submit");

            Assert.StartsWith("Success | Account Newbie created!", WaitForPopup());
            Assert.Null(Panel<NewAccountPanel>());
            Assert.Equal("Newbie", Panel<MotdPanel>().AccountText);
            Run("click PopupPanel.OnClick_Okay");
            LogIn("Newbie", "pw12345");
            Assert.True(_player.WaitUntil(() => ClientManager.Client?.MyPlayer?.Name == "Newbie", 10f));
        }

        [Fact]
        public void J03_ResetPassword_ShowsTheServersAnswer()
        {
            Boot(_server.Port);

            Run("click MotdPanel.OnClick_ForgotPassword", "type ResetPasswordPanel.Email tester@pit.example", "click ResetPasswordPanel.OnClick_Submit");

            Assert.Equal("Success | A password reset link was sent to tester@pit.example.", WaitForPopup());
            Assert.Contains("AccountResetPasswordRequest", Requests());
            Assert.Null(Panel<ResetPasswordPanel>());
        }

        [Fact]
        public void J04_RememberedPassword_LogOutBackToTheMotd_ThenExit()
        {
            Boot(_server.Port);
            LogIn("Tester", "tester123");
            Assert.True(_player.WaitUntil(() => ClientManager.Client?.MyPlayer != null, 10f));
            Assert.DoesNotContain("tester123", File.ReadAllText(Path.Combine(_persistent, "lp")));

            Run("click DungeonHudPanel.DirePanelBase_LogOut false");
            Assert.True(_player.WaitUntil(() => Panel<MotdPanel>() != null, 2f));
            Assert.Null(ClientManager.Client);
            Assert.Equal("tester123", Panel<MotdPanel>().PasswordText);
            Run("click MotdPanel.OnClick_RememberPassword");
            Assert.Equal(string.Empty, SbConfigManager.GetLastPassword());

            Run("click PopupPanel.OnClick_Okay", "click MotdPanel.DirePanelBase_ExitGame false");
            Assert.Contains("Log out and exit the game?", WaitForPopup());
            Run("click PopupPanel.OnClick_Accept");
            Assert.True(EngineLoop.HasQuit);
        }

        [Theory]
        [InlineData("login", "a", "tester123", "Invalid Account Name")]
        [InlineData("login", "Tester", "short", "Invalid Password")]
        [InlineData("login", "Tester", "wrong99", "Brarator Account | Wrong password for Tester!")]
        [InlineData("noserver", "Tester", "tester123", "Connection Failed")]
        [InlineData("newer", "Tester", "tester123", "Client Version Mismatch")]
        [InlineData("create", "Newbie", "pw12345 pw54321 new@pit.example", "Password Match Fail")]
        [InlineData("create", "Newbie", "pw12345 pw12345 nope", "Invalid Email")]
        [InlineData("create", "New bie", "pw12345 pw12345 new@pit.example", "Invalid Account Name")]
        [InlineData("create", "Newbie", "secrets secrets new@pit.example", "Invalid Password")]
        [InlineData("reset", "tester", "", "Invalid Email")]
        public void AccountErrors_ShowTheirPopup(string job, string account, string passwords, string popup)
        {
            int port = _server.Port;
            if (job == "noserver")
            {
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            Boot(port);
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
                    LogIn(account, passwords);
                    break;
            }
            if (job == "newer")
            {
                Assert.True(_player.WaitUntil(() => ClientManager.Client?.MyPlayer != null, 10f));
                new SyncCommand { ServerNetworkVersion = (short)(PitConstants.SERVER_NETWORK_VERSION + 1) }.Execute(ClientManager.Client);
            }

            Assert.StartsWith(popup, WaitForPopup());
            Assert.Null(ClientManager.Client?.MyPlayer);
        }
    }
}
