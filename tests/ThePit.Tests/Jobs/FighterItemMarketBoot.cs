using System;
using System.IO;
using System.Linq;
using Brarator.Unity;
using NUtility.Shared.Logging;
using ThePit.Logic.Players;
using ThePit.Stubs.Server;
using TMPro;
using UnityEngine;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// One boot of the Unity player, logged in as Tester against the stand-in server, shared by the tests of a class
    /// (the server plays no rules, so the world stays as it was sent). Each test starts with no panel but the dungeon's HUD.
    /// </summary>
    public sealed class FighterItemMarketBoot : IDisposable
    {
        private readonly StringWriter _printed = new StringWriter();
        private readonly TextWriter _requests;
        private readonly string _persistent = Path.Combine(Path.GetTempPath(), "ThePit.Tests", Guid.NewGuid().ToString("N"));
        private int _requestMark;
        private int _popupMark;

        public FighterItemMarketBoot()
        {
            var settings = new PitServerSettings();
            settings.Accounts.Add(new[] { "Tester", "tester123", "tester@pit.example" });
            _requests = TextWriter.Synchronized(_printed);
            Server = new PitServer(new SbConsoleLogger(), _requests, settings);
            Server.Start(0);
            Player = UnityPlayer.Boot(Path.Combine(AppContext.BaseDirectory, "player.settings"),
                "SbConfigManager.LiveServerPort = " + Server.Port, "persistentDataPath = " + _persistent);
            Assert.True(Player.WaitUntil(() => PanelManager.GetPanel<MotdPanel>()?.MotdText.text.Length > 0, 5f));
            Run("type MotdPanel.SbAccountInput Tester", "type MotdPanel.SbPasswordInput tester123", "click MotdPanel.OnClick_Login",
                "click EulaPanel.OnClick_Accept", "click MotdPanel.OnClick_Login");
            Assert.True(Player.WaitUntil(() => ClientManager.MyPlayer?.Items.Count > 0 && !UiManager.IsLoadPending, 10f));
            Me = Server.World.FindPlayer("Tester");
        }

        public PitServer Server { get; }

        public UnityPlayer Player { get; }

        /// <summary>Tester as the server holds it.</summary>
        public PitPlayer Me { get; }

        public void Dispose()
        {
            Player.Execute("quit");
            Server.Dispose();
            Directory.Delete(_persistent, true);
        }

        /// <summary>Closes what the last test left open (popups declined) and marks where this test's requests and popups begin.</summary>
        public void Start()
        {
            for (int i = 0; i < 20 && PanelManager.GetPanel<PopupPanel>().gameObject.activeSelf; i++)
            {
                Run("click PopupPanel.OnClick_Cancel");
            }
            PanelManager.HideNonCriticalPanels();
            PanelManager.ShowPanel<DungeonHudPanel>();
            Player.RunFrames(2);
            _popupMark = Player.Popups.Count;
            lock (_requests)
            {
                _requestMark = _printed.GetStringBuilder().Length;
            }
        }

        public void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Player.Execute(command);
                Player.RunFrames(2);
            }
        }

        /// <summary>The button (Class#N, as the player's click takes it) of type T inside panel P that shows this text.</summary>
        public string Button<T, P>(string text) where T : Component where P : SbPanel
        {
            var all = UnityEngine.Object.FindObjectsOfType<Component>().OfType<T>().ToList();
            int index = all.FindIndex(b => b.GetComponentInParent<P>() != null
                                           && b.GetComponentsInChildren<TMP_Text>().Any(t => t.text == text || t.text.StartsWith(text + ",")));
            Assert.True(index >= 0, "no " + typeof(T).Name + " showing " + text);
            return typeof(T).Name + "#" + (index + 1);
        }

        /// <summary>The next popup this test shows ("texts | joined").</summary>
        public string Popup()
        {
            Assert.True(Player.WaitUntil(() => Player.Popups.Count > _popupMark, 5f), "no popup");
            return Player.Popups[_popupMark++];
        }

        public bool NoPopup => Player.Popups.Count == _popupMark;

        /// <summary>The next line the server printed for a request of this type, since the test began.</summary>
        public string Request(string type)
        {
            string line = null;
            Assert.True(Player.WaitUntil(() => (line = Requests().FirstOrDefault(o => o.Contains("] " + type))) != null, 5f), "no " + type);
            lock (_requests)
            {
                _requestMark = _printed.ToString().IndexOf(line, _requestMark, StringComparison.Ordinal) + line.Length;
            }
            return line.Substring(line.IndexOf(type, StringComparison.Ordinal));
        }

        public bool Sent(string type)
        {
            Player.RunFrames(5);
            return Requests().Any(o => o.Contains("] " + type));
        }

        /// <summary>Changes Tester on the server and sends the change, as the server does after a rule played.</summary>
        public void Change(Action<PitPlayer> change)
        {
            change(Me);
            Server.PublishChange(Me.Caps);
            Server.PublishChange(Me.Money);
            Player.Wait(0.3f);
        }

        private string[] Requests()
        {
            lock (_requests)
            {
                return _printed.ToString().Substring(_requestMark).Split('\n');
            }
        }
    }
}
