// Stand-in for the game's server (stubs/PitServer), which can't be had and is not rebuilt.
// It speaks the project's own protocol (PitRequestType's factory, ThePit's command classes), keeps
// accounts in memory, sends a small world on log-in and answers read-only queries from it.
// Every request is printed on one line; requests that change state are printed and, but for a few (see the README), not played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Stubs.Server
{
    public partial class PitServer : IPitServer, IDisposable
    {
        public const int SERVER_ID = 1;
        public const int PAGE_SIZE = 10;

        private class Account
        {
            public string Name;
            public string Password;
            public string Email;
            public PitPlayer Player;
            public bool Created;
        }

        #region Fields

        private readonly IBraratorLogger _logger;
        private readonly TextWriter _output;
        private readonly PitServerSettings _settings;
        private readonly PitWorld _world;
        private readonly List<Account> _accounts = new List<Account>();
        private readonly List<PitServerSession> _sessions = new List<PitServerSession>();
        private readonly AutoResetEvent _wake = new AutoResetEvent(false);
        private readonly object _sync = new object();
        private TcpAcceptor _acceptor;
        private Thread _thread;
        private volatile bool _stopped;

        #endregion

        #region Ctor

        public PitServer(IBraratorLogger logger, TextWriter output, PitServerSettings settings)
        {
            _logger = logger;
            _output = output;
            _settings = settings;

            PitConstants.ServerId = SERVER_ID;
            _world = new PitWorld();

            foreach (string[] values in settings.Accounts)
            {
                _accounts.Add(new Account { Name = values[0], Password = values[1], Email = values[2] });
            }
        }

        #endregion

        #region Properties

        public IBraratorLogger Logger => _logger;

        public PitWorld World => _world;

        public int Port => _acceptor.Port;

        public PitServerSession[] Sessions
        {
            get
            {
                lock (_sessions)
                {
                    return _sessions.ToArray();
                }
            }
        }

        #endregion

        #region Run

        /// <summary>
        /// Listens on 127.0.0.1:port (0 = a free port) and runs the request loop on its own thread.
        /// </summary>
        public void Start(int port)
        {
            _acceptor = new TcpAcceptor(_logger, port, OnAccept);
            _thread = new Thread(Run) { IsBackground = true, Name = "PitServer" };
            _thread.Start();
        }

        public void Dispose()
        {
            _stopped = true;
            _wake.Set();
            _acceptor?.Dispose();
            foreach (PitServerSession session in Sessions)
            {
                session.Disconnect(SbNetDisconnectReason.Shutdown);
            }
        }

        internal void Wake()
        {
            _wake.Set();
        }

        internal void OnDisconnect(PitServerSession session, SbNetDisconnectReason reason)
        {
            Print(session, "Disconnected (" + reason + ")");
            lock (_sessions)
            {
                _sessions.Remove(session);
            }
            lock (_sync)
            {
                PitPlayer player = session.Player;
                if (player != null && player.MySession == session)
                {
                    player.MySession = null;
                    player.OnlineStatus.IsOnline = false;
                }
            }
        }

        private SbServerSession OnAccept(System.Net.Sockets.Socket socket)
        {
            var session = new PitServerSession(_logger, socket, this);
            lock (_sessions)
            {
                _sessions.Add(session);
            }
            return session;
        }

        private void Run()
        {
            while (!_stopped)
            {
                _wake.WaitOne(100);
                foreach (PitServerSession session in Sessions)
                {
                    ClientRequest request = session.GetNextRequest();
                    while (request != null && !_stopped)
                    {
                        Dispatch(session, request);
                        request = session.GetNextRequest();
                    }
                }
            }
        }

        private void Dispatch(PitServerSession session, ClientRequest request)
        {
            Print(session, Describe(request));
            lock (_sync)
            {
                try
                {
                    session.LastRequestUtc = DateTime.UtcNow;
                    request.Execute(this, session);
                }
                catch (Exception e)
                {
                    _logger.E(this, nameof(Dispatch), e);
                }
            }
        }

        private void Print(IServerSession session, string text)
        {
            string who = session.Player == null ? session.RemoteIdentity : session.Player.Name;
            lock (_output)
            {
                _output.WriteLine("[" + who + "] " + text);
                _output.Flush();
            }
        }

        /// <summary>
        /// The request's type and its public fields and properties, on one line.
        /// </summary>
        private static string Describe(ClientRequest request)
        {
            var parts = new List<string> { request.GetType().Name };
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            foreach (MemberInfo member in request.GetType().GetMembers(flags))
            {
                if (member.DeclaringType == typeof(SbNetCommand) || member.DeclaringType == typeof(ClientRequest))
                {
                    continue;
                }
                object value;
                if (member is FieldInfo field)
                {
                    value = field.GetValue(request);
                }
                else if (member is PropertyInfo property && property.GetIndexParameters().Length == 0)
                {
                    value = property.GetValue(request);
                }
                else
                {
                    continue;
                }
                if (member.Name == nameof(SbNetCommand.TypeIdentityByte) || member.Name == nameof(SbNetCommand.Cache))
                {
                    continue;
                }
                parts.Add(member.Name + "=" + Format(value));
            }
            return string.Join(" ", parts);
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case byte[] bytes:
                    return "byte[" + bytes.Length + "]";
                case string text:
                    return "\"" + text.Replace("\n", "\\n") + "\"";
                case Array array:
                    return "[" + string.Join(",", array.Cast<object>()) + "]";
                default:
                    return value.ToString();
            }
        }

        #endregion

        #region Accounts

        public void Execute(IServerSession session, AccountLoginRequest request)
        {
            session.Send(SyncCommand.Get());

            string[] values = NCrypt.Deserialize(request.Blob, _settings.PrivateKey);
            Account account = FindAccount(values[0]);
            if (account == null)
            {
                session.AuthFailed("There is no account named " + values[0] + "!");
                return;
            }
            if (account.Password != values[1])
            {
                session.AuthFailed("Wrong password for " + account.Name + "!");
                return;
            }
            session.Device = values[2];
            session.Info = values[3];

            if (account.Player == null)
            {
                PitConstants.ServerId = SERVER_ID;
                bool staff = string.Equals(account.Name, _settings.StaffAccount, StringComparison.OrdinalIgnoreCase);
                account.Player = _world.FindPlayer(account.Name) ?? _world.CreateAccountPlayer(account.Name, staff);
                // an account made from the client is a new player: PvP not unlocked yet
                account.Player.PvPUnlocked = !account.Created;
            }
            PitPlayer player = account.Player;
            player.MySession = session;
            player.OnlineStatus.IsOnline = true;

            session.AuthSuccess(string.Empty);
            SendWorld(session, player);
        }

        public void Execute(IServerSession session, AccountCreateRequest request)
        {
            session.Send(SyncCommand.Get());

            string[] values = NCrypt.Deserialize(request.Blob, _settings.PrivateKey);
            if (FindAccount(values[0]) != null || _world.FindPlayer(values[0]) != null)
            {
                session.AuthFailed("The account name " + values[0] + " is taken!");
                return;
            }
            _accounts.Add(new Account { Name = values[0], Password = values[1], Email = values[2], Created = true });
            session.AuthSuccess("Account " + values[0] + " created!\n\nYou can log in now.");
        }

        public void Execute(IServerSession session, AccountResetPasswordRequest request)
        {
            session.Send(SyncCommand.Get());

            string[] values = NCrypt.Deserialize(request.Blob, _settings.PrivateKey);
            Account account = _accounts.FirstOrDefault(o => string.Equals(o.Email, values[0], StringComparison.OrdinalIgnoreCase));
            if (account == null)
            {
                session.AuthFailed("No account uses the e-mail " + values[0] + "!");
                return;
            }
            session.AuthSuccess("A password reset link was sent to " + account.Email + ".");
        }

        private Account FindAccount(string nameOrEmail)
        {
            return _accounts.FirstOrDefault(o => string.Equals(o.Name, nameOrEmail, StringComparison.OrdinalIgnoreCase)
                                              || string.Equals(o.Email, nameOrEmail, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The player and what is theirs, then the quests, the dungeon they are in and their mailbox.
        /// </summary>
        private void SendWorld(IServerSession session, PitPlayer player)
        {
            var tested = new HashSet<ISbNetSendable>();
            player.SendTo(session, tested);
            player.Titles.SendTo(session, tested);
            player.Keychain.SendTo(session, tested);
            session.Send(LoginSuccessCommand.Get(player.Id));

            foreach (PitFighter fighter in player.Fighters.Values)
            {
                fighter.SendTo(session, tested);
            }
            foreach (PitItem item in player.Items.Values)
            {
                item.SendTo(session, tested);
            }
            foreach (PitPlayer member in player.Guild?.Members.Values ?? Enumerable.Empty<PitPlayer>())
            {
                member.SendTo(session, tested);
            }
            foreach (PitQuest quest in _world.Quests.Values)
            {
                quest.SendTo(session, tested);
            }

            EnterDungeon(session, _world.Dungeon, tested);
            SendGuildWorld(session, player, tested);

            session.Send(ClearMailboxCommand.Get(player.ServerMailbox.NewMailCount));
            SendMailboxPage(session, 0);
        }

        /// <summary>
        /// The dungeon and its entering, then every room of it, explored for good.
        /// </summary>
        private static void EnterDungeon(IServerSession session, PitDungeon dungeon, HashSet<ISbNetSendable> tested)
        {
            session.Dungeon = dungeon;
            dungeon.SendTo(session, tested);
            session.Send(DungeonEnterCommand.Get(dungeon));
            foreach (DungeonNode node in dungeon.Nodes.Where(o => !o.IsDisabled))
            {
                session.Explore(node, true, tested);
            }
        }

        #endregion

        #region Read-only queries

        public void Execute(IServerSession session, PlayerRequest request)
        {
            _world.FindPlayer(request.Name)?.SendTo(session, new HashSet<ISbNetSendable>());
        }

        public void Execute(IServerSession session, InspectPlayerRequest request)
        {
            if (!_world.Players.TryGetValue(request.PlayerId, out PitPlayer player))
            {
                return;
            }
            var tested = new HashSet<ISbNetSendable>();
            player.SendTo(session, tested);
            player.Titles.SendTo(session, tested);
            player.Keychain.SendTo(session, tested);
            foreach (PitFighter fighter in player.Fighters.Values)
            {
                fighter.SendTo(session, tested);
            }
        }

        public void Execute(IServerSession session, InspectGuildMembersRequest request)
        {
            if (!_world.Guilds.TryGetValue(request.GuildId, out PitGuild guild))
            {
                return;
            }
            var tested = new HashSet<ISbNetSendable>();
            guild.SendTo(session, tested);
            foreach (PitPlayer member in guild.Members.Values)
            {
                member.SendTo(session, tested);
            }
        }

        public void Execute(IServerSession session, InspectSquadRequest request)
        {
            if (!_world.Squads.TryGetValue(request.SquadId, out PitSquad squad))
            {
                return;
            }
            var tested = new HashSet<ISbNetSendable>();
            squad.SendTo(session, tested);
            foreach (PitFighter fighter in squad.Fighters)
            {
                fighter.SendTo(session, tested);
            }
        }

        public void Execute(IServerSession session, InspectQuestRequest request)
        {
            if (_world.Quests.TryGetValue(request.QuestId, out PitQuest quest))
            {
                session.Send(quest.GetStoryCommand());
            }
        }

        public void Execute(IServerSession session, PlayerSearchRequest request)
        {
            PitPlayer[] found = _world.Players.Values
                .Where(o => o.Name.IndexOf(request.Filter, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(o => o.Name)
                .ToArray();
            if (found.Length == 0)
            {
                session.Send(SearchResultPlayersCommand.GetNull(0));
                return;
            }
            byte maxPage = (byte) ((found.Length - 1) / PAGE_SIZE);
            byte page = Math.Min(request.Page, maxPage);
            PitPlayer[] values = found.Skip(page * PAGE_SIZE).Take(PAGE_SIZE).ToArray();

            SendFound(session, values);
            session.Send(SearchResultPlayersCommand.Get(page, maxPage, values));
        }

        public void Execute(IServerSession session, SearchRequestFighters request)
        {
            PitFighter[] values = _world.Fighters.Values.Where(o => o.SalePrice > 0 && request.IsValid(o))
                .OrderBy(o => o, request.Sort.GetCompareForFighters())
                .Skip(request.Page * PAGE_SIZE).Take(PAGE_SIZE).ToArray();
            if (values.Length == 0)
            {
                session.Send(SearchResultNullCommand.Get(request.Page));
                return;
            }
            SendFound(session, values);
            session.Send(SearchResultFightersCommand.Get(request.Page, values));
        }

        public void Execute(IServerSession session, SearchRequestItems request)
        {
            PitItem[] values = _world.Items.Values.Where(o => o.SalePrice > 0 && request.IsValid(o)
                                                          && (request.Category == ItemCategory.NULL || o.Category == request.Category))
                .OrderBy(o => o, request.Sort.GetCompareForItems())
                .Skip(request.Page * PAGE_SIZE).Take(PAGE_SIZE).ToArray();
            if (values.Length == 0)
            {
                session.Send(SearchResultNullCommand.Get(request.Page));
                return;
            }
            SendFound(session, values);
            session.Send(SearchResultItemsCommand.Get(request.Page, values));
        }

        public void Execute(IServerSession session, MailGetPageRequest request)
        {
            SendMailboxPage(session, request.Page);
        }

        public void Execute(IServerSession session, MailReadRequest request)
        {
            MailItem mail = session.Player?.ServerMailbox.Get(request.MailId);
            if (mail == null)
            {
                return;
            }
            mail.IsNew = false;
            session.Player.ServerMailbox.OnChanged();
            session.Send(ShowMailCommand.Get(mail.Id, mail.BodyTemp));
        }

        public void Execute(IServerSession session, ChatRequest request)
        {
            if (session.Player == null)
            {
                return;
            }
            ShowChatCommand command = ShowChatCommand.Get(request.Channel, request.Text, session.Player);
            command.SetSourcePlayer(session.Player);
            SetPrivateTarget(command);
            session.Send(command);
        }

        private void SendMailboxPage(IServerSession session, byte page)
        {
            ServerPlayerMailbox mailbox = session.Player?.ServerMailbox;
            if (mailbox == null)
            {
                return;
            }
            SetMailboxPageCommand command = mailbox.GetPageCommand(page) ?? new SetMailboxPageCommand { Page = page, Values = new MailItem[0] };

            var tested = new HashSet<ISbNetSendable>();
            foreach (MailItem mail in command.Values)
            {
                mail.Sender?.SendTo(session, tested);
                mail.AttachedItem?.SendTo(session, tested);
            }
            session.Send(command);
        }

        // The search results first, then the command that lists them (as the client looks each one up).
        private static void SendFound(IServerSession session, IEnumerable<ISbNetSendable> values)
        {
            var tested = new HashSet<ISbNetSendable>();
            foreach (ISbNetSendable value in values)
            {
                value.SendTo(session, tested);
            }
        }

        #endregion

        #region Broadcast

        public void Send(ISbNetCommand command)
        {
            foreach (PitServerSession session in Sessions)
            {
                session.Send(command);
            }
        }

        public void Send(ISbNetSendable obj)
        {
            foreach (PitServerSession session in Sessions)
            {
                session.Send(obj);
            }
        }

        public void Send(ChatFilterType channel, string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null)
        {
            Send(ShowChatCommand.Get(channel, text, contextA, contextB, contextC));
        }

        public void SendToWhoCares(PitPlayer source, ChatFilterType channel, string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null)
        {
            SendToWhoCares(source, ShowChatCommand.Get(channel, text, contextA, contextB, contextC));
        }

        public void SendToWhoCares(PitPlayer source, ShowChatCommand command)
        {
            foreach (PitServerSession session in Sessions.Where(o => o.CaresAboutEvents(source)))
            {
                session.Send(command);
            }
        }

        public void PublishChange(ISbNetSendable obj)
        {
            Send(obj);
        }

        public void OnNodeChanged(DungeonNode node)
        {
            foreach (PitServerSession session in Sessions.Where(o => o.IsExplored(node)))
            {
                session.Send(node.GetSetCommand());
            }
        }

        #endregion
    }
}
