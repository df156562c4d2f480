using System;
using System.IO;
using System.Linq;
using Brarator.Unity;
using NUtility.Shared.Logging;
using ThePit.Stubs.Server;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The client's boot scene (stubs/UnityPlayer) against the stand-in server, both in-process, driven by the player's commands.
    /// </summary>
    internal sealed class SettingsPurchaseSuperUserBoot : IDisposable
    {
        private readonly StringWriter _printed = new StringWriter();
        private readonly TextWriter _output;

        public readonly PitServer Server;
        public readonly string DataPath;
        public UnityPlayer Player { get; private set; }

        public SettingsPurchaseSuperUserBoot(params string[] overrides)
        {
            _output = TextWriter.Synchronized(_printed);
            Server = new PitServer(new SbConsoleLogger(), _output, PitServerSettings.Load(Path.Combine(AppContext.BaseDirectory, "PitServer.settings")));
            Server.Start(0);
            DataPath = Path.Combine(Path.GetTempPath(), "thepit-jobs-" + Guid.NewGuid().ToString("N"));
            Start(overrides);
        }

        /// <summary>Starts the client (again), with the same persistent data.</summary>
        public void Start(params string[] overrides)
        {
            Player = UnityPlayer.Boot(Path.Combine(AppContext.BaseDirectory, "player.settings"),
                new[] { "persistentDataPath = " + DataPath, "SbConfigManager.LiveServerPort = " + Server.Port }.Concat(overrides).ToArray());
            Player.Wait(0.2f);
        }

        public void Quit()
        {
            Player.Execute("quit");
        }

        public void Dispose()
        {
            Quit();
            Server.Dispose();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        /// <summary>Runs the player's command lines, a frame after each.</summary>
        public void Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                Player.Execute(line);
                Player.RunFrames(1);
            }
        }

        public void LogIn(string name, string password)
        {
            Do("type MotdPanel.SbAccountInput " + name, "type MotdPanel.SbPasswordInput " + password, "click MotdPanel.OnClick_Login");
            if (IsShown<EulaPanel>())
            {
                Do("click EulaPanel.OnClick_Accept", "click MotdPanel.OnClick_Login");
            }
            Assert.True(Player.WaitUntil(() => ClientManager.MyPlayer != null, 10f), "not logged in");
            Player.Wait(0.2f);
        }

        public void CreateAccountAndLogIn(string name, string password)
        {
            Do("click MotdPanel.OnClick_NewAccount", "type NewAccountPanel.SbAccountName " + name, "type NewAccountPanel.SbPassword1 " + password,
                "type NewAccountPanel.SbPassword2 " + password, "type NewAccountPanel.SbEmail " + name + "@pit.example", "click NewAccountPanel.OnClick_Submit");
            WaitForPopup("Success");
            Do("click PopupPanel.OnClick_Accept");
            LogIn(name, password);
        }

        public bool IsShown<T>() where T : SbPanel
        {
            var panel = PanelManager.GetPanel<T>();
            return panel != null && panel.gameObject.activeInHierarchy;
        }

        /// <summary>The first popup shown whose text starts so ("title | text").</summary>
        public string WaitForPopup(string start)
        {
            string popup = null;
            Player.WaitUntil(() => (popup = Player.Popups.FirstOrDefault(p => p.StartsWith(start))) != null, 5f);
            Assert.True(popup != null, "no popup " + start + " in: " + string.Join(" / ", Player.Popups));
            return popup;
        }

        /// <summary>The line the server printed for the first request of that type, without the session tag.</summary>
        public string WaitForRequest(string type)
        {
            string line = null;
            Player.WaitUntil(() => (line = Requests().FirstOrDefault(l => l.StartsWith(type + " ") || l == type)) != null, 5f);
            Assert.True(line != null, "no " + type + " in: " + string.Join(" / ", Requests()));
            return line;
        }

        /// <summary>The requests the server printed, without the session tags.</summary>
        public string[] Requests()
        {
            lock (_output)
            {
                return _printed.ToString().Split('\n').Where(l => l.StartsWith("[")).Select(l => l.Substring(l.IndexOf("] ") + 2).Trim()).ToArray();
            }
        }
    }
}
