using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarator.Unity;
using NUtility.Shared.Logging;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using ThePit.Stubs.Server;
using TMPro;
using UnityEngine;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The client's boot scene (stubs/UnityPlayer) against the stand-in server (stubs/PitServer, its PitServer.settings
    /// accounts: Admin the staff member, Tester, Wanderer) on a free loopback port, both in-process, driven by the player's
    /// commands. New, it is logged in as Tester with the world in; as a class fixture, Start() begins each test.
    /// </summary>
    public class ClientBoot : IDisposable
    {
        private readonly StringWriter _printed = new StringWriter();
        private readonly TextWriter _requests;
        private readonly Dictionary<string, int> _read = new Dictionary<string, int>();
        private int _requestMark;
        private int _popupMark;

        public readonly PitServer Server;
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "ThePit.Tests", Guid.NewGuid().ToString("N"));
        public UnityPlayer Player { get; private set; }

        /// <summary>Logged in as Tester, with its items, squads and mail in.</summary>
        public ClientBoot() : this(true)
        {
            SubmitLogIn("Tester", "tester123");
            Assert.True(Player.WaitUntil(() => LoggedIn("Tester") && Me.ClientMailbox.NewMailCount > 0 && Me.Items.Count > 0 && Panel<DungeonHudPanel>() != null
                                               && DireDungeonManager.SelectedSquad != null && Me.MySquads.All(o => o.State.Action != SquadAction.NULL), 10f), "not logged in");
        }

        /// <summary>The server, and the client at its first screen if boot (the overrides after the player's settings).</summary>
        internal ClientBoot(bool boot, params string[] overrides)
        {
            _requests = TextWriter.Synchronized(_printed);
            Server = new PitServer(new SbConsoleLogger(), _requests, PitServerSettings.Load(Path.Combine(AppContext.BaseDirectory, "PitServer.settings")));
            Server.Start(0);
            if (boot)
            {
                Boot(overrides);
            }
        }

        /// <summary>The player as the client holds it.</summary>
        public static PitPlayer Me => ClientManager.MyPlayer;

        /// <summary>The logged-in player as the server holds it.</summary>
        public PitPlayer OnServer => Server.World.FindPlayer(Me.Name);

        public void Dispose()
        {
            Quit();
            Server.Dispose();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        #region Boot and log-in

        /// <summary>Starts the client (again, with the same persistent data) and waits for the MOTD's welcome.</summary>
        public void Boot(params string[] overrides)
        {
            Player = UnityPlayer.Boot(Path.Combine(AppContext.BaseDirectory, "player.settings"),
                new[] { "persistentDataPath = " + DataPath, "SbConfigManager.LiveServerPort = " + Server.Port }.Concat(overrides).ToArray());
            Assert.True(Player.WaitUntil(() => Panel<MotdPanel>()?.MotdText.text.StartsWith("Welcome") == true, 5f));
        }

        public void Quit()
        {
            Player?.Execute("quit");
        }

        /// <summary>Types the account and clicks login, accepting the EULA where it shows; does not wait for the answer.</summary>
        public void SubmitLogIn(string name, string password)
        {
            RunAtOnce("type MotdPanel.SbAccountInput " + name, "type MotdPanel.SbPasswordInput " + password, "click MotdPanel.OnClick_Login");
            if (Panel<EulaPanel>() != null)
            {
                RunAtOnce("click EulaPanel.OnClick_Accept", "click MotdPanel.OnClick_Login");
            }
        }

        public void LogIn(string name, string password)
        {
            SubmitLogIn(name, password);
            Assert.True(Player.WaitUntil(() => LoggedIn(name), 10f), "not logged in");
            Player.RunFrames(5);
        }

        private bool LoggedIn(string name)
        {
            return Me != null && !UiManager.IsLoadPending && Player.Dump(null).Contains("MyPlayerName: " + name);
        }

        public void CreateAccountAndLogIn(string name, string password)
        {
            Run("click MotdPanel.OnClick_NewAccount", "type NewAccountPanel.SbAccountName " + name, "type NewAccountPanel.SbPassword1 " + password,
                "type NewAccountPanel.SbPassword2 " + password, "type NewAccountPanel.SbEmail " + name + "@pit.example", "click NewAccountPanel.OnClick_Submit");
            WaitForPopup("Success");
            Run("click PopupPanel.OnClick_Accept");
            LogIn(name, password);
        }

        /// <summary>For a boot shared by the tests of a class: closes what the last test left open (popups declined) and marks
        /// where this test's requests and popups begin.</summary>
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
            _read.Clear();
            lock (_requests)
            {
                _requestMark = _printed.GetStringBuilder().Length;
            }
        }

        #endregion

        #region Commands and what shows

        /// <summary>Runs the player's command lines, a frame after each and one more after the last.</summary>
        public void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Player.Execute(command);
                Player.RunFrames(1);
            }
            Player.RunFrames(1);
        }

        /// <summary>Runs the command lines in one frame, then two frames: what a field holds as typed, before its next frame.</summary>
        public void RunAtOnce(params string[] commands)
        {
            foreach (var command in commands)
            {
                Player.Execute(command);
            }
            Player.RunFrames(2);
        }

        /// <summary>The panel if it shows, else null.</summary>
        public T Panel<T>() where T : SbPanel
        {
            var panel = PanelManager.GetPanel<T>();
            return panel != null && panel.gameObject.activeSelf ? panel : null;
        }

        /// <summary>"T#N", as the click command takes it, for the first active T the test picks.</summary>
        public string Nth<T>(Func<T, bool> pick) where T : Component
        {
            var all = UnityEngine.Object.FindObjectsOfType<T>().ToList();
            int index = all.FindIndex(o => pick(o));
            Assert.True(index >= 0, "no " + typeof(T).Name + " as picked");
            return typeof(T).Name + "#" + (index + 1);
        }

        /// <summary>"T#N" for the active T whose text is shown by the given field.</summary>
        public string Nth<T>(Func<T, TextMeshProUGUI> text, string shown) where T : Component
        {
            return Nth<T>(o => text(o).text == shown);
        }

        /// <summary>"T#N" for the only active T the test picks.</summary>
        public string Target<T>(Func<T, bool> pick) where T : Component
        {
            var found = Object(pick);
            return Nth<T>(o => o == found);
        }

        public T Object<T>(Func<T, bool> pick) where T : Component
        {
            var found = UnityEngine.Object.FindObjectsOfType<T>().Where(pick).ToList();
            Assert.Single(found);
            return found[0];
        }

        /// <summary>"T#N" for the button T inside panel P that shows this text.</summary>
        public string Button<T, P>(string text) where T : Component where P : SbPanel
        {
            return Nth<T>(b => b.GetComponentInParent<P>() != null
                               && b.GetComponentsInChildren<TMP_Text>().Any(t => t.text == text || t.text.StartsWith(text + ",")));
        }

        public void WaitForText(string panel, string text)
        {
            Assert.True(Player.WaitUntil(() => Player.Dump(null).Contains("[" + panel + "]") && Player.Dump(panel).Contains(text), 5f), panel + " shows no " + text);
        }

        /// <summary>The newest popup shown since the last one read ("title | text | …").</summary>
        public string Popup(float seconds = 5f)
        {
            Assert.True(Player.WaitUntil(() => Player.Popups.Count > _popupMark, seconds), "no popup");
            _popupMark = Player.Popups.Count;
            return Player.Popups.Last();
        }

        public bool NoPopup => Player.Popups.Count == _popupMark;

        /// <summary>The first popup shown whose text starts so.</summary>
        public string WaitForPopup(string start)
        {
            string popup = null;
            Player.WaitUntil(() => (popup = Player.Popups.FirstOrDefault(p => p.StartsWith(start))) != null, 5f);
            Assert.True(popup != null, "no popup " + start + " in: " + string.Join(" / ", Player.Popups));
            return popup;
        }

        #endregion

        #region Requests the server printed

        /// <summary>The lines the server printed ("[player] type fields"), since the test began.</summary>
        public string Requests()
        {
            lock (_requests)
            {
                return _printed.ToString().Substring(_requestMark);
            }
        }

        /// <summary>The newest request of that type not read yet, without the player's name.</summary>
        public string Request(string type)
        {
            string[] found = null;
            int read = _read.TryGetValue(type, out int count) ? count : 0;
            Assert.True(Player.WaitUntil(() => (found = Lines(type)).Length > read, 5f), "no " + type + " in:\n" + Requests());
            _read[type] = found.Length;
            return found[found.Length - 1];
        }

        /// <summary>Waits for a line the server printed that ends so (the type and fields, with the player's name if given).</summary>
        public void Expect(string request)
        {
            Assert.True(Player.WaitUntil(() => Requests().Split('\n').Any(o => o.TrimEnd().EndsWith(request)), 5f), "not sent: " + request + " in:\n" + Requests());
        }

        /// <summary>Whether a request of that type was sent, after a moment for it to arrive.</summary>
        public bool Sent(string type)
        {
            Player.Wait(0.3f);
            return Lines(type).Length > 0;
        }

        private string[] Lines(string type)
        {
            return Requests().Split('\n').Where(o => o.Contains("] ")).Select(o => o.Substring(o.IndexOf("] ") + 2).TrimEnd())
                .Where(o => o == type || o.StartsWith(type + " ")).ToArray();
        }

        #endregion

        #region The world

        public PitSquad MySquad(string name) => Me.MySquads.First(o => o.Name == name);

        public PitFighter MyFighter(string name) => Me.Fighters.Values.First(o => o.Name == name);

        public int IdOf(string name)
        {
            return Server.World.FindPlayer(name).Id;
        }

        /// <summary>Changes the player on the server and sends the change, as the server does after a rule played.</summary>
        public void Change(Action<PitPlayer> change)
        {
            var me = OnServer;
            change(me);
            Server.PublishChange(me.Caps);
            Server.PublishChange(me.Money);
            Player.Wait(0.3f);
        }

        /// <summary>Clicks the squad's button in the dungeon hud (selects a squad of mine, inspects the others).</summary>
        public void ClickSquad(string name)
        {
            Run("click " + Nth<DungeonSquadListButton>(o => o.TextTitle.text == name) + ".OnClick");
        }

        /// <summary>Selects my squad and opens its actions, or opens the actions of another squad on its node.</summary>
        public void ShowActions(string mySquad, string squad = null)
        {
            ClickSquad(mySquad);
            Assert.True(Player.WaitUntil(() => DireDungeonManager.SelectedSquad == MySquad(mySquad), 5f));
            ClickSquad(squad ?? mySquad);
            Assert.NotNull(Panel<SquadActionsPanel>());
        }

        #endregion
    }
}
