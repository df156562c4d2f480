using System;
using System.IO;
using System.Linq;
using Brarator.Unity;
using NUtility.Shared.Logging;
using ThePit.Stubs.Server;
using UnityEngine;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The start of the mail, chat, social and quest jobs: the Unity player's boot scene logged in as Tester
    /// against the stand-in game server on a free loopback port, driven by the player's commands.
    /// </summary>
    public abstract class MailChatSocialBase : IDisposable
    {
        private readonly StringWriter _printed = new StringWriter();
        private readonly TextWriter _requests;
        private readonly string _persistent = Path.Combine(Path.GetTempPath(), "ThePit.Tests", Guid.NewGuid().ToString("N"));
        private int _popupsSeen;
        protected readonly PitServer Server;
        protected readonly UnityPlayer Player;

        protected MailChatSocialBase()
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
            Assert.True(Player.WaitUntil(() => ClientManager.Client?.MyPlayer?.ClientMailbox.NewMailCount > 0 && !UiManager.IsLoadPending, 10f));
        }

        public void Dispose()
        {
            Player.Execute("quit");
            Server.Dispose();
            if (Directory.Exists(_persistent))
            {
                Directory.Delete(_persistent, true);
            }
        }

        protected void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Player.Execute(command);
            }
            Player.RunFrames(2);
        }

        protected static T Panel<T>() where T : SbPanel
        {
            var panel = PanelManager.GetPanel<T>();
            return panel != null && panel.gameObject.activeSelf ? panel : null;
        }

        /// <summary>The player's target for the active T the test picks: "T#N".</summary>
        protected static string Target<T>(Func<T, bool> pick) where T : Component
        {
            var found = UnityEngine.Object.FindObjectsOfType<Component>().OfType<T>().ToList();
            return typeof(T).Name + "#" + (found.IndexOf(Object(pick)) + 1);
        }

        protected static T Object<T>(Func<T, bool> pick) where T : Component
        {
            var found = UnityEngine.Object.FindObjectsOfType<T>().Where(pick).ToList();
            Assert.Single(found);
            return found[0];
        }

        protected void WaitForText(string panel, string text)
        {
            Assert.True(Player.WaitUntil(() => Player.Dump(null).Contains("[" + panel + "]") && Player.Dump(panel).Contains(text), 5f), panel + " shows no " + text);
        }

        /// <summary>The next popup shown, as "title | text | …".</summary>
        protected string Popup()
        {
            Assert.True(Player.WaitUntil(() => Player.Popups.Count > _popupsSeen, 5f), "no popup");
            _popupsSeen = Player.Popups.Count;
            return Player.Popups.Last();
        }

        /// <summary>The last request of that type the server printed, without the player's name.</summary>
        protected string Request(string type)
        {
            Assert.True(Player.WaitUntil(() => Requests().Contains("] " + type + " "), 5f), "no " + type);
            var line = Requests().Split('\n').Last(o => o.Contains("] " + type + " "));
            return line.Substring(line.IndexOf("] ") + 2).TrimEnd();
        }

        protected string Requests()
        {
            lock (_requests)
            {
                return _printed.ToString();
            }
        }
    }
}
