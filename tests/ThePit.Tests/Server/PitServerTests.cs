using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Players;
using ThePit.Stubs.Server;
using Xunit;

namespace ThePit.Tests.Server
{
    /// <summary>
    /// PitClient (004) against the stand-in server over loopback: J01 log in, J02 create account, J03 reset password.
    /// </summary>
    public class PitServerTests : IPitConsumer, IDisposable
    {
        private readonly StringWriter _printed = new StringWriter();
        private readonly TextWriter _output;
        private readonly List<GameEventArgs> _events = new List<GameEventArgs>();
        private readonly PitServer _server;
        private PitClient _client;

        public PitServerTests()
        {
            var settings = new PitServerSettings { StaffAccount = "Admin" };
            settings.Accounts.Add(new[] { "Tester", "tester123", "tester@pit.example" });
            _output = TextWriter.Synchronized(_printed);
            _server = new PitServer(new SbConsoleLogger(), _output, settings);
            _server.Start(0);
        }

        public void Dispose()
        {
            _client?.Disconnect(SbNetDisconnectReason.Purposefully);
            _server.Dispose();
        }

        public void FireEvent(GameEventArgs e)
        {
            _events.Add(e);
        }

        private void Connect()
        {
            _client = new PitClient(new SbConsoleLogger(), this, "127.0.0.1", _server.Port);
            WaitFor(() => _client.IsConnected);
        }

        private void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Thread.Sleep(10);
                _client?.OnUpdate();
            }
        }

        private T WaitForEvent<T>() where T : GameEventArgs
        {
            WaitFor(() => _events.OfType<T>().Any());
            return _events.OfType<T>().First();
        }

        private string Printed()
        {
            lock (_output)
            {
                return _printed.ToString();
            }
        }

        private void LogIn()
        {
            Connect();
            _client.DoLogin("Tester", "tester123", "device", "info");
            WaitForEvent<LoginSuccessEventArgs>();
            int newestMail = _server.World.FindPlayer("Tester").ServerMailbox.Values.First().Id;
            WaitFor(() => _client.MyPlayer.ClientMailbox.Get(newestMail) != null);
        }

        [Theory]
        [InlineData("create", "Newbie", "pw12345", typeof(AuthSuccessEventArgs), "Account Newbie created!\n\nYou can log in now.")]
        [InlineData("create", "tester", "pw12345", typeof(AuthFailedEventArgs), "The account name tester is taken!")]
        [InlineData("login", "Tester", "wrong99", typeof(AuthFailedEventArgs), "Wrong password for Tester!")]
        [InlineData("login", "Nobody", "pw12345", typeof(AuthFailedEventArgs), "There is no account named Nobody!")]
        [InlineData("reset", "tester@pit.example", null, typeof(AuthSuccessEventArgs), "A password reset link was sent to tester@pit.example.")]
        [InlineData("reset", "nobody@pit.example", null, typeof(AuthFailedEventArgs), "No account uses the e-mail nobody@pit.example!")]
        public void Account_requests_are_answered_with_auth_text(string action, string name, string password, Type expected, string text)
        {
            Connect();
            switch (action)
            {
                case "create":
                    _client.DoCreateAccount(name, password, "new@pit.example", "device", "info");
                    break;
                case "login":
                    _client.DoLogin(name, password, "device", "info");
                    break;
                default:
                    _client.DoResetPassword(name, "device", "info");
                    break;
            }

            WaitFor(() => _events.Any(o => o is AuthSuccessEventArgs || o is AuthFailedEventArgs));
            GameEventArgs answer = _events.First(o => o is AuthSuccessEventArgs || o is AuthFailedEventArgs);
            Assert.IsType(expected, answer);
            Assert.Equal(text, answer is AuthFailedEventArgs failed ? failed.Message : ((AuthSuccessEventArgs) answer).Message);
            Assert.Null(_client.MyPlayer);
        }

        [Fact]
        public void A_created_account_logs_in()
        {
            Connect();
            _client.DoCreateAccount("Newbie", "pw12345", "new@pit.example", "device", "info");
            WaitForEvent<AuthSuccessEventArgs>();
            _client.DoLogin("new@pit.example", "pw12345", "device", "info");

            WaitForEvent<LoginSuccessEventArgs>();
            Assert.Equal("Newbie", _client.MyPlayer.Name);
            Assert.Same(_client.MyPlayer, _client.Players.GetByName("newbie"));
        }

        [Fact]
        public void Log_in_sends_the_world_into_the_client()
        {
            LogIn();

            PitPlayer me = _client.MyPlayer;
            Assert.Equal(25000, me.Money.Value);
            Assert.Equal(PlayerCaps.ITEM_STARTING_MAX, me.Caps.Items);
            Assert.Contains("Newcomer", me.Titles.Values);
            Assert.Contains("Bronze Key", me.Keychain.Values);
            Assert.Equal("Wanderer", Assert.Single(me.Social.Friends).Name);
            Assert.False(me.SuperUser);

            PitFighter[] mine = _client.Fighters.Values.Where(o => o.Player == me).ToArray();
            Assert.Equal(13, mine.Length);
            Assert.Equal(7, mine.Select(o => o.Type).Distinct().Count());
            PitFighter hero = mine.Single(o => o.Type == FighterType.Hero);
            Assert.Equal(RaceType.Human, hero.Race);
            Assert.NotNull(hero.Equipment.MainHand);
            Assert.NotNull(hero.Equipment.Armor);
            Assert.NotNull(hero.Equipment.Trinket);

            PitItem[] items = me.Items.Values.ToArray();
            Assert.Contains(items, o => o is WeaponItem);
            Assert.Contains(items, o => o is ArmorItem);
            Assert.Contains(items, o => o is TrinketItem);
            Assert.Contains(items, o => o is ConsumableItem c && c.Type == ConsumableType.XpPotion);
            Assert.Contains(items, o => o is ConsumableItem c && c.Type == ConsumableType.RepairKit);

            Assert.Equal("Tester Guild", me.Guild.Name);
            Assert.Equal(5, me.Guild.Members.Count);
            Assert.Same(me.Guild, _client.Guilds.Get(me.Guild.Id));

            Assert.Equal("The Pit", _client.MyDungeon.Name);
            Assert.Contains(_client.MyDungeon, _client.Dungeons.Values);
            Assert.Single(me.Map.Checkpoints);
            Assert.True(_client.MyDungeon.GetNode(8, 8).HasExit);
            Assert.Equal(new[] { "Alpha", "Bravo", "Charlie", "Goblins", "Guards", "Masons", "Raiders", "Ratmen", "Scouts" }, _client.Squads.Values.Select(o => o.Name).OrderBy(o => o));
            Assert.Equal(3, _client.Squads.Values.Single(o => o.Name == "Alpha").FighterCount);
            Assert.Equal(3, _client.Quests.Values.Count());

            MailItem gift = _server.World.Players[me.Id].ServerMailbox.Values.Single(o => o.ItemId != int.MinValue);
            Assert.Equal("Gift Sword", _client.MyPlayer.ClientMailbox.Get(gift.Id).AttachedItem.Name);
        }

        [Fact]
        public void The_staff_account_is_a_super_user()
        {
            Connect();
            _client.DoCreateAccount("Admin", "admin123", "admin@pit.example", "device", "info");
            WaitForEvent<AuthSuccessEventArgs>();
            _client.DoLogin("Admin", "admin123", "device", "info");
            WaitForEvent<LoginSuccessEventArgs>();

            Assert.True(_client.MyPlayer.SuperUser);
        }

        [Fact]
        public void A_newer_server_network_version_disconnects()
        {
            Connect();
            WaitFor(() => _server.Sessions.Length == 1);
            _server.Sessions[0].Send(new SyncCommand { ServerNetworkVersion = (short) (PitConstants.SERVER_NETWORK_VERSION + 1), ServerId = 1 });

            Assert.Equal(SbNetDisconnectReason.ServerNetworkVersionDifferent, WaitForEvent<DisconnectEventArgs>().Reason);
            Assert.False(_client.IsConnected);
        }

        [Fact]
        public void Chat_comes_back_as_show_chat()
        {
            LogIn();
            _client.DoChat(ChatFilterType.World, "hello pit");

            ShowChatEventArgs chat = WaitForEvent<ShowChatEventArgs>();
            Assert.Equal(ChatFilterType.World, chat.Channel);
            Assert.Equal("hello pit", chat.OriginalText);
            Assert.Same(_client.MyPlayer, chat.Source);
        }

        [Fact]
        public void A_state_change_reaches_the_server_with_its_fields()
        {
            LogIn();
            PitItem item = _client.MyPlayer.Items.Values.First();
            _client.Net.Send(ItemScrapRequest.Get(item));

            WaitFor(() => Printed().Contains("ItemScrapRequest"));
            Assert.Contains("[Tester] ItemScrapRequest ItemId=" + item.Id, Printed());
            Assert.Equal(25000, _server.World.Players[_client.MyPlayer.Id].Money.Value);
        }
    }
}
