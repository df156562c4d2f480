/*
 * Client-side game controller that checks player actions locally, shows popups and confirmations,
 * and turns accepted actions into requests for the server session. The constructor starts an
 * asynchronous TCP connect, and `_net` is assigned only once the session reports itself connected.
 * After that, the host calls OnUpdate repeatedly; each call drains UI events, runs every pending
 * server command against this client, and sends at most one deferred query. Most Do methods follow
 * one pattern: guard on local state, show a failure popup, or queue either an accept/decline
 * prompt carrying a prepared request or a direct send. Events reach the UI only through the locked
 * `_events` queue, which OnUpdate drains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Client
{
    /// <summary>
    /// Acts as both the client API the UI calls and an IPitConsumer, so server commands can call
    /// FireEvent on it. It relays those events to the wrapped `_ui` consumer on the next drain.
    /// </summary>
    public class PitClient : IPitClient, IPitConsumer
    {
        /// <summary>
        /// Logger passed in by the constructor; required non-null and used for connection progress
        /// and for exceptions caught while running commands or firing events.
        /// </summary>
        private readonly IBraratorLogger _logger;
        /// <summary>
        /// The UI consumer that receives every event; FireQueuedEvents is the only place events are
        /// handed to it.
        /// </summary>
        private readonly IPitConsumer _ui;
        /// <summary>
        /// Server session; stays null until OnConnectionSuccess sees the session connected, so
        /// IsConnected is false before then.
        /// </summary>
        private ClientSession _net;
        /// <summary>
        /// One-way flag set by Disconnect; nothing in this class resets it, so a disconnected
        /// instance reports not connected for the rest of its life.
        /// </summary>
        private bool _disconnected;

        
        /// <summary>
        /// Deferred query sent at the end of OnUpdate and then cleared. Several Inspect or
        /// player-search calls in one frame overwrite each other, so only the last one is sent.
        /// </summary>
        private ClientRequest _nextQuery;
        /// <summary>
        /// The most recent shop search, kept so DoShopSearchPage can resend it with another page
        /// number.
        /// </summary>
        private SearchRequest _lastSearch;

        /// <summary>
        /// Client-side caches of game objects, exposed through the properties below; this class
        /// only reads them, for example the guild name check in DoGuildCreate.
        /// </summary>
        private readonly PitClientDictionary<PitFighter> _fighters = new PitClientDictionary<PitFighter>();
        private readonly PitClientPlayerDictionary _players = new PitClientPlayerDictionary();
        private readonly PitClientDictionary<PitItem> _items = new PitClientDictionary<PitItem>();
        private readonly PitClientDictionary<PitGuild> _guilds = new PitClientDictionary<PitGuild>();
        private readonly PitClientDictionary<PitDungeon> _dungeons = new PitClientDictionary<PitDungeon>();
        private readonly PitClientDictionary<PitSquad> _squads = new PitClientDictionary<PitSquad>();
        private readonly PitClientDictionary<PitQuest> _quests = new PitClientDictionary<PitQuest>();

        /// <summary>
        /// Pending UI events. Access is locked because FireEvent can be called from outside
        /// OnUpdate, such as the connection callbacks.
        /// </summary>
        private readonly Queue<GameEventArgs> _events = new Queue<GameEventArgs>();
        
        /// <summary>
        /// Normalized player names already requested by GetPlayer. Names are never removed here, so
        /// each name is requested at most once per client instance.
        /// </summary>
        private readonly HashSet<string> _requestedPlayers = new HashSet<string>();

        /// <summary>
        /// Change id of the last settings sent by DoSaveSettings. It starts at int.MinValue, so the
        /// first save goes out unless the settings' LastChangedId is int.MinValue.
        /// </summary>
        private int _lastSettingsChangeId = int.MinValue;

        /// <summary>
        /// Per-frame pump. It fires events queued since the last call, then stops if not connected,
        /// so disconnect and connect-failure events still reach the UI.
        /// </summary>
        public void OnUpdate()
        {
            FireQueuedEvents();

            if (!IsConnected)
            {
                return;
            }

            {
                // Each command is executed, recycled in finally even when Execute throws, and
                // followed by an event drain, so the UI sees each command's events before the next
                // command runs.
                ServerCommand nextCommand = _net.GetNextCommand();

                while (nextCommand != null)
                {
                    try
                    {
                        nextCommand.Execute(this);
                    }
                    catch (Exception ex)
                    {
                        // A failing command is logged and skipped, and processing continues with
                        // the next command instead of leaving the frame.
                        _logger.E(this, "OnUpdate", ex);
                    }
                    finally
                    {
                        nextCommand.Recycle();
                    }
                    FireQueuedEvents();

                    // The session is re-read through the null-conditional operator, so a null
                    // session simply ends the loop.
                    nextCommand = _net?.GetNextCommand();
                }
            }

            // Catches events queued after the last command, or queued on the connected path when
            // no commands arrived.
            FireQueuedEvents();

            // Sends the single deferred query, if any, after all commands for this frame have been
            // handled.
            if (_nextQuery != null)
            {
                _net.Send(_nextQuery);
                _nextQuery = null;
            }
        }

        /// <summary>
        /// Only enqueues; the event reaches the UI on the next FireQueuedEvents call from OnUpdate,
        /// never synchronously.
        /// </summary>
        public void FireEvent(GameEventArgs e)
        {
            lock (_events)
            {
                _events.Enqueue(e);
            }
        }

        /// <summary>
        /// Drains the queue one event at a time, taking the lock only per dequeue, so the UI can
        /// call FireEvent while handling an event without deadlocking; events added during the
        /// drain are delivered in the same pass.
        /// </summary>
        private void FireQueuedEvents()
        {
            GameEventArgs nextEvent = GetNextEvent();

            while (nextEvent != null)
            {
                try
                {
                    _ui.FireEvent(nextEvent);
                }
                catch (Exception ex)
                {
                    // An exception from the UI handler is logged, and the remaining events are
                    // still delivered.
                    _logger.E(this, "FireEvents", ex);
                }
                nextEvent = GetNextEvent();
            }
        }

        /// <summary>
        /// Returns null when the queue is empty, which is what ends the drain loop.
        /// </summary>
        private GameEventArgs GetNextEvent()
        {
            GameEventArgs queuedEvent;
            lock (_events)
            {
                queuedEvent = _events.Count == 0 ? null : _events.Dequeue();
            }
            return queuedEvent;
        }

        /// <summary>
        /// Queues a not-enough-money popup; text is optional extra detail shown with the cost.
        /// </summary>
        public void ShowNotEnoughMoney(string title, int cost, string text = null)
        {
            var args = new ShowNotEnoughMoneyPopupEventArgs(title, text, cost);
            FireEvent(args);
        }

        /// <summary>
        /// Builds the guild-funds popup text. With a cost of 1500, the "#,0" format renders
        /// "1,500", using the current culture's group separator.
        /// </summary>
        public void ShowNotEnoughGuildMoney(string title, int cost, string description)
        {
            // MyPlayer may be null here; the null-conditional makes that the same as having no
            // guild.
            PitGuild guild = MyPlayer?.Guild;
            string text;
            if (guild == null)
            {
                text = description + "\n\nThat costs " + cost.ToString("#,0") + " Guild Silvers!\n\nYou are not in a guild!";
            }
            else
            {
                text = description + "\n\nThat costs " + cost.ToString("#,0") + " Guild Silvers!\n\n<" + guild.Name + "> only has " + guild.Money.Value.ToString("#,0") + " Guild Silvers!";
            }
            ShowPopup(title, text);
        }

        public void ShowUnlockPvPPopup()
        {
            var args = new ShowUnlockPvPPopupEventArgs();
            FireEvent(args);
        }


        public void ShowPopup(string title, string text)
        {
            var args = new ShowPopupEventArgs(title, text);
            FireEvent(args);
        }

        /// <summary>
        /// Queues a confirmation carrying the request to send if accepted and an optional request
        /// for decline. The cost is passed for display; callers pass 0 for free actions and, in
        /// DoItemScrap, a negative value.
        /// </summary>
        public void ShowAcceptDecline(int cost, string title, string text, ClientRequest acceptRequest, ClientRequest declineRequest = null)
        {
            var args = new ShowAcceptDeclineEventArgs(cost, title, text, acceptRequest, declineRequest);
            FireEvent(args);
        }

        /// <summary>
        /// Returns a cached player by name, or null while a lookup is pending. The first miss for a
        /// name sends one PlayerRequest; later misses return null without sending until the player
        /// is in `_players`.
        /// </summary>
        public PitPlayer GetPlayer(string name)
        {
            // Normalizes the name first, so the cache lookup and the pending set use the same key
            // for differently typed versions of one name.
            name = PitClientPlayerDictionary.PrepareName(name);

            if (_players.TryGetByName(name, out PitPlayer player))
            {
                return player;
            }
            if (_requestedPlayers.Contains(name))
            {
                return null;
            }
            // The name is marked before sending, so repeated calls in the same frame do not send
            // duplicate requests.
            _requestedPlayers.Add(name);

            var request = PlayerRequest.Get(name);
            _net.Send(request);

            return null;
        }

        /// <summary>
        /// Asks for confirmation only when the player can afford the unlock; the compare is
        /// inclusive, so exactly enough money is enough.
        /// </summary>
        public void DoUnlockPvP()
        {
            if (MyPlayer == null)
            {
                return;
            }
            
            if (SilverCost.UNLOCK_PVP <= MyPlayer.Money.Value)
            {
                var request = UnlockPvPRequest.Get();
                ShowAcceptDecline(SilverCost.UNLOCK_PVP, "Unlock PvP", "Unlock Player vs Player on this account?", request);
            }
            else
            {
                ShowNotEnoughMoney("Unlock PvP", SilverCost.UNLOCK_PVP);
            }
        }

        /// <summary>
        /// Deferred: the request is only stored and is sent by OnUpdate; a later Inspect call in
        /// the same frame replaces it.
        /// </summary>
        public void InspectPlayer(PitPlayer player)
        {
            _nextQuery = InspectPlayerRequest.Get(player);
        }

        public void InspectGuildMembers(PitGuild guild)
        {
            _nextQuery = InspectGuildMembersRequest.Get(guild);
        }

        public void InspectSquad(PitSquad squad)
        {
            _nextQuery = InspectSquadRequest.Get(squad);
        }

        /// <summary>
        /// Uses the quest's Story as a small state machine. Empty means not loaded, so the
        /// placeholder text is written and a request is deferred. The placeholder means loading is
        /// in progress, so the call does nothing. Any other text is shown.
        /// </summary>
        public void InspectQuest(PitQuest quest)
        {
            // While the placeholder is present, repeated clicks send nothing more until the Story
            // is replaced.
            if (string.Equals(quest.Story, "Opening Story..."))
            {
                return;
            }
            if (string.IsNullOrEmpty(quest.Story))
            {
                quest.Story = "Opening Story...";

                _nextQuery = InspectQuestRequest.Get(quest);
                return;
            }
            FireEvent(new ShowQuestStoryEventArgs(quest.Story));
        }

        /// <summary>
        /// Refuses self-ignore, and refuses new ignores when the list is full. Un-ignoring a player
        /// already ignored is still allowed when full, because the full check requires the player
        /// not to be ignored yet.
        /// </summary>
        public void ToggleIgnore(PitPlayer player)
        {
            if (player == MyPlayer)
            {
                ShowPopup("Ignore Player Failed", "You cannot ignore yourself!\n\nWell.. You can, I guess, but that isn't very healthy.");
                return;
            }

            PlayerSocial social = MyPlayer.Social;
            if (social.IsIgnoredFull && !social.IsIgnored(player))
            {
                string text = "You are already ignoring " + 30 + " players!\nUn-ignore someone else first!";
                ShowPopup("Ignore Player Failed", text);
                return;
            }

            // The same request is used to add or remove an ignore; the client only decides whether
            // to send it.
            var request = PlayerIgnoreRequest.Get(player);
            _net.Send(request);
        }

        /// <summary>
        /// Mirrors ToggleIgnore for friends: self is refused, and a full list only blocks adding
        /// someone who is not already a friend.
        /// </summary>
        public void ToggleFriend(PitPlayer player)
        {
            if (player == MyPlayer)
            {
                ShowPopup("Friend Player Failed", "You are already your own best friend!\n\n...and that is kind of sad...");
                return;
            }

            PlayerSocial social = MyPlayer.Social;
            if (social.IsFriendsFull && !social.IsFriend(player))
            {
                string text = "You are already friends with " + 30 + " players!\nUn-friend someone else first!";
                ShowPopup("Friend Player Failed", text);
                return;
            }

            var request = PlayerFriendRequest.Get(player);
            _net.Send(request);
        }        

        /// <summary>
        /// Sends settings only when their LastChangedId differs from the last one sent, so calling
        /// this often, for example on every close of a settings screen, sends nothing when nothing
        /// changed.
        /// </summary>
        public void DoSaveSettings()
        {
            if (MyPlayer == null)
            {
                return;
            }
            PlayerSettings settings = MyPlayer.Settings;
            if (_lastSettingsChangeId == settings.LastChangedId)
            {
                return;
            }
            // The id is recorded before sending, so a save that fails on the wire is not retried
            // until the settings change again.
            _lastSettingsChangeId = settings.LastChangedId;
            
            var request = SetSettingsRequest.Get(settings);
            _net.Send(request);
        }

        /// <summary>
        /// Normalizes the search text; an empty result after preparation shows a popup instead of
        /// sending. Valid searches are deferred through `_nextQuery` like the Inspect calls.
        /// </summary>
        public void DoQueryPlayers(string filter, int page)
        {
            filter = PitUtility.PreparePlayerNameSearch(filter);

            if (string.IsNullOrEmpty(filter))
            {
                ShowPopup("Search Failed", "Invalid Player Name Search");
                return;
            }

            _nextQuery = PlayerSearchRequest.Get(filter, page);
        }

        /// <summary>
        /// Offers the next item-storage cap if the cap can grow and the player can pay. With
        /// showOnlyOnSuccess true, both failure popups are suppressed, so TestCanAddItems can show
        /// its own message and offer the upgrade only when it is possible.
        /// </summary>
        public void DoIncreaseCapItems(bool showOnlyOnSuccess = false)
        {
            PlayerCaps caps = MyPlayer.Caps;
            if (caps.CanIncreaseItems)
            {
                int nextCap = caps.NextItemsCap;
                int increaseCost = caps.IncreaseItemsCost;

                // Inclusive money check: a player holding exactly the increase cost is offered the
                // upgrade.
                if (MyPlayer.Money.Value >= increaseCost)
                {
                    var request = CapIncreaseItemsRequest.Get();
                    string text = "Increase your item storage max to " + nextCap + "?";
                    ShowAcceptDecline(increaseCost, "Increase Item Max", text, request);
                }
                else if (!showOnlyOnSuccess)
                {
                    ShowNotEnoughMoney("Increase Item Max", increaseCost, "Next Item Storage Max = " + nextCap);
                }
            }
            else if (!showOnlyOnSuccess)
            {
                ShowPopup("Increase Max Failed", "Item storage cap is already at max! (" + caps.Items + ")");
            }
        }

        /// <summary>
        /// Fighter-storage twin of DoIncreaseCapItems, with the same showOnlyOnSuccess rule for
        /// suppressing failure popups.
        /// </summary>
        public void DoIncreaseCapFighters(bool showOnlyOnSuccess = false)
        {
            PlayerCaps caps = MyPlayer.Caps;
            if (caps.CanIncreaseFighters)
            {
                int nextCap = caps.NextFightersCap;
                int increaseCost = caps.IncreaseFightersCost;

                if (MyPlayer.Money.Value >= increaseCost)
                {
                    var request = CapIncreaseFightersRequest.Get();
                    string text = "Increase your fighter storage max to " + nextCap + "?";
                    ShowAcceptDecline(increaseCost, "Increase Fighter Max", text, request);
                }
                else if (!showOnlyOnSuccess)
                {
                    ShowNotEnoughMoney("Increase Fighter Max", increaseCost, "Next Fighter Storage Max = " + nextCap);
                }
            }
            else if (!showOnlyOnSuccess)
            {
                ShowPopup("Increase Max Failed", "Fighter storage cap is already at max! (" + caps.Fighters + ")");
            }
        }

        /// <summary>
        /// Unlike the game actions, the account calls throw when not connected instead of showing a
        /// popup, so callers must check IsConnected first.
        /// </summary>
        public void DoLogin(string name, string password, string device, string info)
        {
            if (!IsConnected)
            {
                throw new Exception("Not Connected");
            }
            _net.Login(name, password, device, info);
        }

        public void DoCreateAccount(string name, string password, string email, string device, string info)
        {
            if (!IsConnected)
            {
                throw new Exception("Not Connected");
            }
            _net.CreateAccount(name, password, email, device, info);
        }

        public void DoResetPassword(string email, string device, string info)
        {
            if (!IsConnected)
            {
                throw new Exception("Not Connected");
            }
            _net.ResetPassword(email, device, info);
        }

        /// <summary>
        /// Sends the promo code as given, with no local checks or confirmation.
        /// </summary>
        public void DoPromoCode(string promoCode)
        {
            var request = SubmitPromoCodeRequest.Get(promoCode);
            _net.Send(request);
        }
        
        /// <summary>
        /// Accepts 1 to 64 characters; a null, empty or longer spell shows a popup and sends
        /// nothing.
        /// </summary>
        public void DoMagicalSpell(string magicalSpell)
        {
            if (!string.IsNullOrEmpty(magicalSpell) && magicalSpell.Length <= 64)
            {
                var request = SubmitMagicalSpellRequest.Get(magicalSpell);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Cast Spell Failed", "That is not a magical spell!\n\nYou tempt fate with your bumbling foolishness!");
            }
        }

        /// <summary>
        /// Text starting with "/" or ":" skips the channel checks and is sent on whatever channel
        /// was given. Other text must match state: battle and team need a battle, guild needs a
        /// guild, dungeon needs a dungeon.
        /// </summary>
        public void DoChat(ChatFilterType channel, string text)
        {
            // Preparation can reduce the input to empty, in which case nothing is sent and no
            // popup is shown.
            text = PitUtility.PrepareChatInput(text);
            
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (!text.StartsWith("/") && !text.StartsWith(":"))
            {
                switch (channel)
                {
                    // These channels need no local state, so the message goes straight through.
                    case ChatFilterType.World:
                    case ChatFilterType.Market:
                    case ChatFilterType.MinorEvent:
                        break;
                    case ChatFilterType.Battle:
                    case ChatFilterType.Team:
                        if (MyBattle == null)
                        {
                            ShowPopup("Chat Message Failed", "You are not in a battle!");
                            return;
                        }
                        break;
                    case ChatFilterType.Guild:
                        if (MyPlayer.Guild == null)
                        {
                            ShowPopup("Chat Message Failed", "You are not in a guild!");
                            return;
                        }
                        break;
                    case ChatFilterType.Dungeon:
                        if (MyDungeon == null)
                        {
                            ShowPopup("Chat Message Failed", "You are not in a dungeon!");
                            return;
                        }
                        break;
                    // An unknown channel throws only for plain text; a command on an unknown
                    // channel is still sent.
                    default:
                        throw new Exception("Bad Chat Channel: " + channel);
                }
            }
            var request = ChatRequest.Get(channel, text);
            _net.Send(request);
        }

        /// <summary>
        /// Returns true while fighter storage has room. When full, it shows the count and cap, then
        /// offers a cap increase silently, so the user sees either nothing more or an upgrade
        /// prompt.
        /// </summary>
        private bool TestCanAddFighters()
        {
            if (!MyPlayer.Fighters.IsFull)
            {
                return true;
            }
            string text = "You already own " + MyPlayer.Fighters.Count
             + " fighters!\n(" + MyPlayer.Caps.Fighters + " Max)"
             + "\nIncrease your storage max or dismiss one first!";
            ShowPopup("Add Fighter Failed", text);
            DoIncreaseCapFighters(showOnlyOnSuccess: true);
            return false;
        }

        /// <summary>
        /// Item-storage version of TestCanAddFighters: returns true if not full, otherwise explains
        /// and offers a cap increase with failure popups suppressed.
        /// </summary>
        private bool TestCanAddItems()
        {
            if (!MyPlayer.Items.IsFull) {
                return true;
            }
            string text = "Your inventory already has " + MyPlayer.Items.Count
             + " items!\n(" + MyPlayer.Caps.Items + " Max)"
             + "\nIncrease your storage max or scrap one first!";
            ShowPopup("Add Item Failed", text);

            DoIncreaseCapItems(showOnlyOnSuccess: true);
            return false;
        }

        /// <summary>
        /// Validates and confirms a mail send, and returns false only when it refused. The fee is 0
        /// when the receiver is staff, otherwise depends on whether an item is attached. For
        /// example, with 500 silvers and a fee of 10, the total is 510 and must not exceed the
        /// player's money.
        /// </summary>
        public bool DoMailSend(PitPlayer receiver, string subject, string body, int silvers, PitItem item)
        {            
            int fee = (receiver.StaffMember ? 0 : item == null ? SilverCost.SEND_MAIL_FEE_NO_ITEM : SilverCost.SEND_MAIL_FEE_WITH_ITEM);
            int total = silvers + fee;

            if (total > MyPlayer.Money.Value)
            {
                // Shows the fee breakdown only when silvers are being sent, since otherwise the
                // total is just the fee.
                if (silvers > 0)
                {
                    ShowNotEnoughMoney("Send Mail Failed", total, "(+" + fee + " Silvers fee)");
                }
                else
                {
                    ShowNotEnoughMoney("Send Mail Failed", total);
                }
                return false;
            }

            string reason;
            // Game-rule checks run after the money check, so a player short of money sees the
            // money popup even if other rules would also fail.
            if (!MyPlayer.CanSendMail(receiver, silvers, item, out reason))
            {
                ShowPopup("Send Mail Failed", reason);
                return false;
            }
            string text;            
            if (silvers > 0 && item != null)
            {
                text = "Send " + silvers.ToString("#,0") + " Silvers and an item to " + receiver.Name + "?";
            }
            else if (silvers > 0)
            {
                text = "Send " + silvers.ToString("#,0") + " Silvers to " + receiver.Name + "?";
            }
            else if (item != null)
            {
                text = "Send an item to " + receiver.Name + "?";
            }
            else
            {
                text = "Send message to " + receiver.Name + "?";
            }
            
            // The confirmation text is built before subject and body are prepared, so it describes
            // the attachments and fee, not the message content.
            text += "\n\n(" + fee + " Silvers fee)";

            subject = PitUtility.PrepareMailSubject(subject);
            body = PitUtility.PrepareMailBody(body);

            // A message left with no subject, no body, no silvers and no item returns true without
            // sending or showing anything.
            if (string.IsNullOrEmpty(subject) && string.IsNullOrEmpty(body) && silvers <= 0 && item == null)
            {
                return true;
            }

            var request = MailSendRequest.Get(receiver, subject, body, silvers, item);
            // The confirmation shows the total, silvers plus fee, as its cost.
            ShowAcceptDecline(total, "Send Mail", text, request);
            return true;
        }

        /// <summary>
        /// Guild mail costs a flat fee. Money is checked before permission, and an empty subject
        /// and body after preparation returns true without a request.
        /// </summary>
        public bool DoMailSendGuild(PitGuild guild, string subject, string body, GuildRankType minRank, int expireInDays)
        {
            if (SilverCost.SEND_MAIL_FEE_GUILD > MyPlayer.Money.Value)
            {
                ShowNotEnoughMoney("Guild Mail Failed", SilverCost.SEND_MAIL_FEE_GUILD);
                return false;
            }

            if (!MyPlayer.CanSendGuildMail(guild, out string reason))
            {
                ShowPopup("Guild Mail Failed", reason);
                return false;
            }

            string text;
            // A rank above NULL adds a minimum-rank line, so NULL means no rank restriction in the
            // text.
            if (minRank > GuildRankType.NULL)
            {
                text = "Send message to <" + guild.Name + ">" + "\n" + "Minimum Guild Rank: " + minRank;
            }
            else
            {
                text = "Send message to <" + guild.Name + ">";
            }
            text += "\n\n" + "Expire in " + expireInDays + " Day(s)";

            subject = PitUtility.PrepareMailSubject(subject);
            body = PitUtility.PrepareMailBody(body);

            if (string.IsNullOrEmpty(subject) && string.IsNullOrEmpty(body))
            {
                return true;
            }

            var request = MailSendGuildRequest.Get(guild, subject, body, minRank, expireInDays);
            ShowAcceptDecline(SilverCost.SEND_MAIL_FEE_GUILD, "Send Guild Mail", text, request);
            return true;
        }

        /// <summary>
        /// Staff-only broadcast; non-staff callers get false with no popup. Unlike the other mail
        /// sends, both subject and body must be non-empty, and either one empty is refused.
        /// </summary>
        public bool DoMailSendEveryone(string subject, string body, int expireInDays)
        {
            if (!MyPlayer.StaffMember)
            {
                return false;
            }

            subject = PitUtility.PrepareMailSubject(subject);
            body = PitUtility.PrepareMailBody(body);

            if (string.IsNullOrEmpty(subject) || string.IsNullOrEmpty(body))
            {
                ShowPopup("DM Mail Failed", "You cannot have an empty Subject or Body!");
                return false;
            }

            var request = MailSendEveryoneRequest.Get(subject, body, expireInDays);

            string text = "'" + subject + "'" + "\n" + "Expire in " + expireInDays + " Day(s)" + "\n" + "Send this to every player in the game?";

            // Broadcast confirmation with a cost of 0; the text names the subject and expiry.
            ShowAcceptDecline(0, "Mail Everyone", text, request);
            return true;
        }

        /// <summary>
        /// Returns the cached page, or null for a page above 13. On a cache miss, it installs an
        /// empty array and requests the page, so later calls return that empty array without
        /// another request until the page is replaced.
        /// </summary>
        public MailItem[] GetMailboxPage(byte page)
        {
            if (page > 13)
            {
                return null;
            }

            ClientPlayerMailbox clientMailbox = MyPlayer.ClientMailbox;
            MailItem[] items = clientMailbox.GetPage(page);

            if (items == null)
            {
                // Caching the placeholder before sending is what prevents a request per frame
                // while the reply is pending.
                items = new MailItem[0];
                clientMailbox.SetPage(page, items);

                var request = MailGetPageRequest.Get(page);
                _net.Send(request);
            }
            return items;
        }

        /// <summary>
        /// Marks the mail as read locally and shows its body. It uses, in order: the mailbox body
        /// cache, then an already known BodyTemp, and otherwise sets the loading text and requests
        /// the body.
        /// </summary>
        public void DoMailRead(MailItem mail)
        {
            if (mail == null)
            {
                return;
            }

            ClientPlayerMailbox clientMailbox = MyPlayer.ClientMailbox;
            if (mail.IsNew)
            {
                mail.IsNew = false;
                // The new-mail counter is decremented only when positive, so it does not go below
                // zero even if the counts disagree.
                if (clientMailbox.NewMailCount > 0)
                {
                    clientMailbox.NewMailCount--;
                }
            }

            string body = clientMailbox.GetBody(mail.Id);
            if (string.IsNullOrEmpty(body))
            {
                // "Loading..." is the same text passed to SetBody below just before the read
                // request, so a second read while waiting does nothing.
                if (mail.BodyTemp == "Loading...")
                {
                    return;
                }

                if (mail.BodyTemp != null)
                {
                    var args = new ShowMailEventArgs(mail);
                    FireEvent(args);
                }
                else
                {
                    mail.SetBody("Loading...");

                    var request = MailReadRequest.Get(mail);
                    _net.Send(request);
                }
            }
            else
            {
                // A cached body is copied onto the mail before the show event, so the UI shows it
                // without a server round trip.
                mail.SetBody(body);

                var args = new ShowMailEventArgs(mail);
                FireEvent(args);
            }
        }

        /// <summary>
        /// Clears the new flag and counter like DoMailRead, then deletes. Mail with attachments
        /// asks for confirmation naming what would be lost, and plain mail is deleted at once.
        /// </summary>
        public void DoMailDelete(MailItem mail)
        {
            if (mail == null)
            {
                return;
            }

            ClientPlayerMailbox clientMailbox = MyPlayer.ClientMailbox;
            if (mail.IsNew)
            {
                mail.IsNew = false;
                if (clientMailbox.NewMailCount > 0)
                {
                    clientMailbox.NewMailCount--;
                }
            }

            var request = MailDeleteRequest.Get(mail);

            if (mail.HasAttachment)
            {
                string text;
                // In this check, an ItemId of int.MinValue means no attached item, so
                // HasAttachment with no positive Silvers falls through to the item-only text.
                if (mail.Silvers > 0 && mail.ItemId != int.MinValue)
                {
                    text = "Delete the Silvers and attached item?!";
                }
                else if (mail.Silvers > 0)
                {
                    text = "Delete the attached Silvers?!";
                }
                else
                {
                    text = "Delete the attached item!?";
                }
                ShowAcceptDecline(0, "Delete Mail", text, request);
            }
            else
            {
                _net.Send(request);
            }
        }

        /// <summary>
        /// Takes an attachment, first requiring item room when an item is attached. Silvers alone
        /// need no room.
        /// </summary>
        public void DoMailTakeAttachment(MailItem mail)
        {
            if (mail == null)
            {
                return;
            }

            if (mail.AttachedItem != null && !TestCanAddItems())
            {
                return;
            }

            string reason;
            if (MyPlayer.CanTakeAttachment(mail, out reason))
            {
                // Optimistically remove it client side
                mail.Silvers = 0;
                // Clears the attachment locally before the server replies, setting ItemId to the
                // same int.MinValue value that DoMailDelete treats as no item.
                mail.ItemId = int.MinValue;
                mail.SetAttachedItem(null);

                // Caps the expiry at three days from now: mail due in ten days now expires in
                // three, while mail due in one day keeps its time.
                DateTime nowPlus3Days = DateTime.UtcNow.AddDays(3d);
                if (nowPlus3Days < mail.ExpireTimeUtc)
                {
                    mail.ExpireTimeUtc = nowPlus3Days;
                }

                var request = MailTakeAttachmentRequest.Get(mail);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Take Attachment Failed", reason);
            }
        }


        /// <summary>
        /// Selects one of the player's own squads. A null squad or another player's squad is
        /// ignored, and during a tutorial battle the tutorial popup is shown instead.
        /// </summary>
        public void DoSquadSelect(PitSquad squad)
        {
            if (TestInTutorialBattle())
            {
                return;
            }
            if (squad == null || squad.Player != MyPlayer)
            {
                return;
            }
            var request = SquadSelectRequest.Get(squad);
            _net.Send(request);
        }

        /// <summary>
        /// Wraps the three fighters in an array for the shared squad rule check; on failure it
        /// shows the reason and returns false.
        /// </summary>
        private bool ValidateSquad(PitFighter fighterA, PitFighter fighterB, PitFighter fighterC)
        {
            var fighters = new PitFighter[]
            {
                fighterA,
                fighterB,
                fighterC
            };
            if (PitUtility.ValidateSquad(3, 3, true, MyPlayer, fighters, out string reason))
            {
                return true;
            }
            ShowPopup("Deploy Squad Failed", reason);
            return false;
        }

        /// <summary>
        /// Deploy checks run in order: checkpoint explored, player allowed to deploy there, then
        /// squad validity. The first failure shows its popup and stops.
        /// </summary>
        public void DoDeploySquad(DungeonNode checkpoint, PitFighter fighterA, PitFighter fighterB, PitFighter fighterC)
        {
            if (!MyPlayer.Map.ContainsCheckpoint(checkpoint))
            {
                ShowPopup("Deploy Squad Failed", "You have not explored that checkpoint!");
                return;
            }
            if (!MyPlayer.CanDeploySquad(checkpoint, out string reason))
            {
                ShowPopup("Deploy Squad Failed", reason);
                return;
            }
            
            if (!ValidateSquad(fighterA, fighterB, fighterC))
            {
                return;
            }


            // The confirmation lists each fighter's name, level and class name for its race, then
            // the target dungeon name.
            string text = fighterA.Name + " - Level " + fighterA.Level + " " + fighterA.Type.GetName(fighterA.Race) + "\n"
                        + fighterB.Name + " - Level " + fighterB.Level + " " + fighterB.Type.GetName(fighterB.Race) + "\n"
                        + fighterC.Name + " - Level " + fighterC.Level + " " + fighterC.Type.GetName(fighterC.Race) + "\n\n"
                        + "Send these fighters to " + checkpoint.Dungeon.Name + "?";

            var request = SquadDeployRequest.Get(checkpoint, fighterA, fighterB, fighterC);
            ShowAcceptDecline(0, "Deploy Squad", text, request);
        }

        /// <summary>
        /// Attacking a player squad needs PvP unlocked, while AI squads do not. If any fighter has
        /// damaged equipment, a warning prompt holds the request; otherwise it is sent at once.
        /// </summary>
        public void DoSquadAttack(PitSquad mySquad, PitSquad enemy)
        {
            if (!enemy.IsAI && !MyPlayer.PvPUnlocked)
            {
                ShowUnlockPvPPopup();
                return;
            }
            {
                if (MyPlayer.CanSquadAttack(mySquad, enemy, out string reason))
                {
                    var request = SquadAttackRequest.Get(mySquad, enemy);
                    // Counts fighters with damaged gear, not damaged items; 1 selects the singular
                    // warning and 2 or more the plural.
                    int numDamaged = mySquad.Fighters.Count(o => o.Equipment.GetHasDamaged());
                    if (numDamaged > 0)
                    {
                        string text = numDamaged > 1
                            ? "Some of your fighters have damaged equipment!\nDamaged items do not give any bonus!\n\nDo you still wish to attack?"
                            : "One of your fighters has damaged equipment!\nDamaged items do not give any bonus!\n\nDo you still wish to attack?"
                            ;
                        ShowAcceptDecline(0, "Damaged Gear Warning", text, request);
                    }
                    else
                    {
                        _net.Send(request);
                    }
                }
                else
                {
                    ShowPopup("Attack Failed", reason);
                }
            }
        }

        /// <summary>
        /// Clears the squad's local move and follow targets before sending, so the client stops
        /// showing movement even before the server answers.
        /// </summary>
        public void DoSquadExit(PitSquad mySquad)
        {
            if (MyPlayer.CanSquadExit(mySquad, out string reason))
            {
                SquadState state = mySquad.State;
                state.SetMoveTarget(null, false);
                state.SetFollowTarget(null);

                var request = SquadExitRequest.Get(mySquad);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Exit Failed", reason);
            }
        }

        /// <summary>
        /// Guarding needs PvP unlocked for every squad; only the move target is cleared locally
        /// before sending.
        /// </summary>
        public void DoSquadGuard(PitSquad mySquad)
        {
            if (!MyPlayer.PvPUnlocked)
            {
                ShowUnlockPvPPopup();
                return;
            }
            if (MyPlayer.CanSquadGuard(mySquad, out string reason))
            {
                mySquad.State.SetMoveTarget(null, false);

                var request = SquadGuardRequest.Get(mySquad);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Guard Failed", reason);
            }
        }

        /// <summary>
        /// Returns false with no request for another player's squad, or when SetMoveTarget rejects
        /// the node. The local move target is set before the request is sent.
        /// </summary>
        public bool DoSquadMove(PitSquad mySquad, DungeonNode node, bool moveRelic)
        {
            if (mySquad.Player != MyPlayer)
            {
                return false;
            }

            if (!mySquad.State.SetMoveTarget(node, moveRelic))
            {
                return false;
            }
            var request = SquadMoveRequest.Get(mySquad, node, moveRelic);
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// Follow targets allowed: null, which clears following; the player's own squads; squads of
        /// the player's guild; and non-AI squads of friends. Anything else shows the enemy popup.
        /// </summary>
        public bool DoSquadFollow(PitSquad mySquad, PitSquad target)
        {
            if (mySquad.Player != MyPlayer)
            {
                return false;
            }
            if (target != null)
            {
                if (target.Player != MyPlayer)
                {
                    // A null target guild never counts as the same guild, so two guildless players
                    // fall through to the friend check.
                    if (target.Guild == null || target.Guild != MyPlayer.Guild)
                    {
                        if (target.IsAI || !MyPlayer.Social.IsFriend(target.Player))
                        {
                            ShowPopup("Follow Failed", "You cannot follow an enemy squad!");
                            return false;
                        }
                    }
                }
            }

            // SetFollowTarget returning false stops here, so no request is sent when the local
            // state refuses the target.
            if (!mySquad.State.SetFollowTarget(target))
            {
                return false;
            }
            var request = SquadFollowRequest.Get(mySquad, target);
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// Searching is checked by the player's rules; a refusal shows the reason.
        /// </summary>
        public void DoSquadSearch(PitSquad mySquad)
        {
            if (MyPlayer.CanSquadSearch(mySquad, out string reason))
            {
                var request = SquadSearchRequest.Get(mySquad);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Search Failed", reason);
            }
        }

        /// <summary>
        /// Cancelling is silent on refusal: another player's squad, or a state that cannot cancel,
        /// returns with no popup. Follow and move targets are cleared, and the squad goes idle
        /// locally before the server is told.
        /// </summary>
        public void DoSquadCancelAction(PitSquad mySquad)
        {
            if (mySquad.Player != MyPlayer)
            {
                return;
            }
            SquadState state = mySquad.State;
            if (!state.CanCancelAction)
            {
                return;
            }

            state.SetFollowTarget(null);
            state.SetMoveTarget(null, false);
            state.GoIdle();

            var request = SquadCancelActionRequest.Get(mySquad);
            _net.Send(request);
        }

        /// <summary>
        /// Joining the battle the player is already in does nothing. Otherwise a tutorial battle
        /// blocks joining with its popup.
        /// </summary>
        public void DoBattleJoin(int battleId)
        {
            if (MyBattle != null && MyBattle.Id == battleId)
            {
                return;
            }
            if (TestInTutorialBattle())
            {
                return;
            }

            var request = BattleJoinRequest.Get(battleId);
            _net.Send(request);
        }

        /// <summary>
        /// Sends a fighter's battle action only when every local check passes. Guard failures
        /// return silently, but an action the fighter's type can never do, or a battle action not
        /// in its current list, throws.
        /// </summary>
        public void DoBattleAction(FighterInstance fighter, FighterAction action)
        {
            if (fighter == null || MyBattle == null)
            {
                return;
            }
            if (!fighter.CanTakeAction || fighter.Player != MyPlayer)
            {
                return;
            }
            // Only the battle's active fighter may act, so input for other fighters is ignored.
            if (MyBattle.ActiveFighter != fighter)
            {
                return;
            }
            BattleNode node = fighter.MyLoc;
            if (node == null)
            {
                return;
            }

            // Moves need an existing neighbour node in that direction that is not naturally
            // blocked, and offhand actions need an offhand. Other actions skip this switch.
            switch (action)
            {
                case FighterAction.MoveN:
                    if (node.N == null || node.N.IsNaturalBlocked)
                    {
                        return;
                    }
                    break;
                case FighterAction.MoveS:
                    if (node.S == null || node.S.IsNaturalBlocked)
                    {
                        return;
                    }
                    break;
                case FighterAction.MoveE:
                    if (node.E == null || node.E.IsNaturalBlocked)
                    {
                        return;
                    }
                    break;
                case FighterAction.MoveW:
                    if (node.W == null || node.W.IsNaturalBlocked)
                    {
                        return;
                    }
                    break;
                case FighterAction.UseOffhand:
                case FighterAction.UseOffhand_Alt:
                    if (fighter.Offhand == null)
                    {
                        return;
                    }
                    break;
            }
            if (!action.CanDoAction(fighter.Type))
            {
                throw new Exception("Fighter tried to do invalid ACTION " + fighter + " " + action);
            }
            if (action.IsBattleAction())
            {
                IEnumerable<BattleAction> battleActions = BattleHelper.GetBattleActions(fighter);
                if (battleActions.All(o => o.Action != action))
                {
                    throw new Exception("Fighter tried to do invalid BATTLE ACTION " + fighter + " " + action);
                }
            }

            // Set before sending so the UI can mark the action as pending until the server
            // responds.
            fighter.ClientActionIsPending = true;

            {
                var request = BattleActionRequest.Get(fighter, action);
                _net.Send(request);
            }
        }

        /// <summary>
        /// True only for a tutorial battle where the player has a team, that is MyTeamId is not
        /// int.MinValue. Then it shows the tutorial popup, and callers abort.
        /// </summary>
        private bool TestInTutorialBattle()
        {
            if (MyBattle == null || !MyBattle.IsTutorial || MyBattle.MyTeamId == int.MinValue)
            {
                return false;
            }

            ShowPopup("Exit Tutorial", "Defeat the tutorial enemy first!\n\nWrite to support@game-studio.example for help!");
            return true;
        }

        /// <summary>
        /// Handles leaving a battle. Without giving up, it exits normally, with a confirmation when
        /// any of the player's fighters is still active. Giving up with no active fighters also
        /// exits normally. Giving up with an active hardcore fighter is refused; otherwise a
        /// give-up confirmation is shown.
        /// </summary>
        public void DoBattleExit(bool giveUp)
        {
            if (MyBattle == null)
            {
                return;
            }

            if (TestInTutorialBattle())
            {
                return;
            }

            // May return null when the player has no fighters in this battle; each branch below
            // handles null.
            HashSet<FighterInstance> fighters = MyBattle.Fighters.GetFightersByPlayer(MyPlayer);

            if (!giveUp || fighters == null || !fighters.Any(o => o.IsCombatActive))
            {
                var request = BattleExitRequest.Get(false);

                if (fighters != null)
                {
                    // Reached when not giving up, or giving up with nothing active. Only the first
                    // case can have active fighters, so only that path asks about AI takeover.
                    if (fighters.Any(o => o.IsCombatActive))
                    {
                        ShowAcceptDecline(0, "Exit Battle", "The AI will take over until you return!\n\nExit to the world map?", request);
                        return;
                    }
                }
                _net.Send(request);
            }
            else if (fighters.Any(o => o.IsHardcore && o.IsCombatActive))
            {
                ShowPopup("Give Up Failed", "You cannot give up with a living hardcore fighter!");
            }
            else
            {
                var request = BattleExitRequest.Get(true);
                ShowAcceptDecline(0, "Give Up", "Abandon this battle?\n\nGear will be damaged and no XP is gained!", request);
            }
        }

        /// <summary>
        /// Sends the exit only while the client thinks the player is in a dungeon.
        /// </summary>
        public void DoDungeonExit()
        {
            if (MyDungeon == null)
            {
                return;
            }

            var request = DungeonExitRequest.Get();
            _net.Send(request);
        }

        /// <summary>
        /// Checks item room, then the creation rules. Free items are offered at cost 0 while any
        /// remain; otherwise the normal price is charged if affordable.
        /// </summary>
        public void DoCreateBasicItem(int level, WeaponType weapon, ArmorType armor, EnchantType enchant)
        {
            if (!TestCanAddItems())
            {
                return;
            }

            if (!MyPlayer.CanGetBasicItem(level, weapon, armor, enchant, out string reason))
            {
                ShowPopup("Create Basic Item Failed", reason);
                return;
            }

            // Names the item after the weapon when one is chosen, else after the armor;
            // WeaponType.NULL means armor.
            string text = "Common Level " + level + " [" + (weapon != WeaponType.NULL ? weapon.GetName(enchant) : armor.GetName()) + "]";

            var request = CreateBasicItemRequest.Get(level, weapon, armor, enchant);

            PlayerMoney money = MyPlayer.Money;
            if (money.FreeBasicItems > 0)
            {
                string text2 = text + "\n\n" + "You can create " + money.FreeBasicItems + " more free items!" + "\n" + "(Normal cost is " + SilverCost.GET_BASIC_ITEM.ToString("#,0") + " Silvers)";
                ShowAcceptDecline(0, "Create Basic Item", text2, request);
            }
            else if (money.Value >= SilverCost.GET_BASIC_ITEM)
            {
                ShowAcceptDecline(SilverCost.GET_BASIC_ITEM, "Create Basic Item", text, request);
            }
            else
            {
                ShowNotEnoughMoney("Create Basic Item", SilverCost.GET_BASIC_ITEM);
            }
        }

        /// <summary>
        /// Returns true without a request when the item is already on this fighter. The bind
        /// warning is shown when the item is not NoDrop; NoDrop items are sent directly.
        /// </summary>
        public bool DoItemEquipSwap(PitFighter fighter, EquipmentItem item, EquipmentSlot slot)
        {
            if (fighter.Equipment.Contains(item))
            {
                return true;
            }

            if (!MyPlayer.CanEquipItemSwap(fighter, item, slot, out string reason))
            {
                ShowPopup("Equip Fighter Failed", reason);
                return false;
            }

            {
                var request = ItemEquipSwapRequest.Get(fighter, item, slot);
                if (!item.NoDrop)
                {
                    const string text = "Using this item will bind it to your account!\nBound items cannot be traded or sold!";
                    ShowAcceptDecline(0, "Bind Item Warning", text, request);
                }
                else
                {
                    _net.Send(request);
                }

                // The level warning is queued right after the bind prompt or send, so it appears
                // whether or not the bind prompt is later accepted.
                PitDungeon dungeon = fighter.MyDungeon;
                if (dungeon != null && item.Level > dungeon.MaxItemLevel)
                {
                    string text2 = "You equipped a Level " + item.Level + " item!" + "\n" + "This dungeon only allows items Level " + dungeon.MaxItemLevel + " and below!" + "\n" + "You will not be able to fight with it here!";
                    ShowPopup("Item Power Warning", text2);
                }
            }
            return true;
        }

        /// <summary>
        /// Unequipping needs inventory room first, because the item returns to storage.
        /// </summary>
        public bool DoItemUnequip(PitFighter fighter, EquipmentSlot slot)
        {
            if (!TestCanAddItems())
            {
                return false;
            }

            if (!MyPlayer.CanUnequipItem(fighter, slot, out EquipmentItem item, out string reason))
            {
                ShowPopup("Unequip Item Failed", reason);
                return false;
            }

            var request = ItemUnequipRequest.Get(fighter, slot);
            _net.Send(request);
            return true;
        }

        /// <summary>
        /// Buying requires room, a positive sale price and an item held in some player's inventory.
        /// Items failing the price or location test are ignored with no popup.
        /// </summary>
        public void DoItemBuy(PitItem item)
        {
            if (!TestCanAddItems())
            {
                return;
            }

            int value = item.SalePrice;
            if (value <= 0 || item.Location.Player == null)
            {
                return;
            }

            if (MyPlayer.Money.Value >= value)
            {
                string popupDescription = GetPopupDescription(item);

                var request = ItemBuyRequest.Get(item);
                ShowAcceptDecline(value, "Buy Item", popupDescription, request);
            }
            else
            {
                ShowNotEnoughMoney("Buy Item", value);
            }
        }

        /// <summary>
        /// The confirmation is given the negated scrap value as its cost; for a scrap value of 200,
        /// the prompt receives -200.
        /// </summary>
        public bool DoItemScrap(PitItem item)
        {
            if (!MyPlayer.CanScrapItem(item, out string reason))
            {
                ShowPopup("Scrap Item Failed", reason);
                return false;
            }

            int silvers = item.ScrapValue;
            string popupDescription = GetPopupDescription(item);

            var request = ItemScrapRequest.Get(item);
            ShowAcceptDecline(-silvers, "Scrap Item", popupDescription, request);
            return true;
        }

        /// <summary>
        /// Rule check first, then a non-positive unbind cost returns false silently; otherwise
        /// money decides between the prompt and the not-enough-money popup.
        /// </summary>
        public bool DoItemUnbind(PitItem item)
        {
            if (!MyPlayer.CanUnbindItem(item, out string reason))
            {
                ShowPopup("Unbind Item Failed", reason);
                return false;
            }

            int value = item.UnbindCost;
            if (value <= 0)
            {
                return false;
            }

            if (MyPlayer.Money.Value >= value)
            {
                string popupDescription = GetPopupDescription(item);

                var request = ItemUnbindRequest.Get(item);
                ShowAcceptDecline(value, "Unbind Item", popupDescription, request);
                return true;
            }

            ShowNotEnoughMoney("Unbind Item Failed", value);
            return false;
        }

        /// <summary>
        /// A positive price asks for confirmation; a price of 0 or less is sent at once, without a
        /// prompt, once the rule check allows it.
        /// </summary>
        public void DoItemSetSalePrice(PitItem item, int price)
        {
            if (!MyPlayer.CanSetSalePrice(item, price, out string reason))
            {
                ShowPopup("Sell Item Failed", reason);
                return;
            }
            {
                var request = ItemSetSalePriceRequest.Get(item, price);

                if (price > 0)
                {
                    string text = GetPopupDescription(item)
                                  + "\n\n"
                                  + "Set sale price to " + price.ToString("#,0") + " Silvers?";
                    ShowAcceptDecline(0, "Set Item Sale Price", text, request);
                }
                else
                {
                    _net.Send(request);
                }
            }
        }

        /// <summary>
        /// Repair checks run in order: max condition above 0, not already full, repairable now, and
        /// a positive cost and amount. The first failure shows its own message.
        /// </summary>
        public bool DoItemRepair(PitItem item)
        {
            if (item.MaxCondition <= 0)
            {
                ShowPopup("Repair Failed", "This item is damaged beyond repair!" + "\n" + "(Max Condition is 0)");
                return false;
            }

            if (item.Condition >= item.MaxCondition)
            {
                ShowPopup("Repair Failed", "This item is already fully repaired!");
                return false;
            }

            if (!item.CanRepair)
            {
                ShowPopup("Repair Failed", "You cannot repair that right now!");
                return false;
            }

            // Cost and repair amount come from the item; either being 0 or less is treated as not
            // repairable.
            item.GetRepairConditionCost(out int cost, out int repairAmount);

            if (cost <= 0 || repairAmount <= 0)
            {
                ShowPopup("Repair Failed", "This item cannot be repaired!");
                return false;
            }

            if (MyPlayer.Money.Value >= cost)
            {
                string popupDescription = GetPopupDescription(item);

                var request = ItemRepairRequest.Get(item);

                // The text promises a repair to full max condition, whatever repairAmount was
                // returned.
                ShowAcceptDecline(cost, "Repair Item", popupDescription + "\n\nRepair item condition to " + item.MaxCondition + " / " + item.MaxCondition + "?", request);
                return true;
            }

            ShowNotEnoughMoney("Repair Item", cost);
            return false;
        }

        /// <summary>
        /// Target may be null, meaning the item is used without a target; that also picks the
        /// shorter confirmation text.
        /// </summary>
        public bool DoItemConsume(ConsumableItem item, PitObject target)
        {
            if (!MyPlayer.CanUseItem(item, target, out string reason))
            {
                ShowPopup("Use Item Failed", reason);
                return false;
            }

            string text = target == null ? "Use " + item.Name + "?" : "Use " + item.Name + " on " + target.Name + "?";

            var request = ItemConsumeRequest.Get(item, target);
            ShowAcceptDecline(0, "Use Item", text, request);
            return true;
        }


        /// <summary>
        /// The enhance cost depends only on the relic's rarity and is checked after the rule check.
        /// The prompt says whether the relic is applied fresh or replaces an existing bonus.
        /// </summary>
        public void DoItemEnhance(EquipmentItem item, DungeonRelic relic)
        {
            if (!MyPlayer.CanEnhanceItem(item, relic, out string reason))
            {
                ShowPopup("Enhance Item Failed", reason);
                return;
            }
            int cost = SilverCost.GetRelicEnhanceCost(relic.Rarity);
            if (MyPlayer.Money.Value < cost)
            {
                ShowNotEnoughMoney("Enhance Item", cost, "Item Bonus: " + relic.BonusDescription);
                return;
            }

            string text = GetPopupDescription(item);
            DungeonRelic oldRelic = item.Stats.RelicBonus;
            if (oldRelic == null)
            {
                text += "\n\n" + "Apply Relic Bonus of " + relic.BonusDescription + "?";
            }
            else
            {
                text += "\n\n" + "Replace Relic Bonus with " + relic.BonusDescription + "?" + "\n" + "(Currently " + oldRelic.BonusDescription + ")";
            }

            var request = ItemEnhanceRequest.Get(item, relic);
            ShowAcceptDecline(cost, "Enhance Item", text, request);
        }

        /// <summary>
        /// Repair-all asks the fighter for the total cost and the count. A zero count or cost means
        /// nothing to repair; the text is singular for exactly one item.
        /// </summary>
        public void DoFighterRepairAll(PitFighter fighter)
        {
            fighter.GetRepairAllCost(out int cost, out int repairCount);
            if (repairCount <= 0 || cost <= 0)
            {
                ShowPopup("Repair All Items", "No equipped gear need to be repaired!");
                return;
            }
            if (MyPlayer.Money.Value < cost)
            {
                ShowNotEnoughMoney("Repair All Items", cost);
                return;
            }

            var request = FighterRepairRequest.Get(fighter);
            string text = repairCount == 1 ? "Repair 1 item?" : "Repair " + repairCount + " items?";
            ShowAcceptDecline(cost, "Repair All Items", text, request);
        }

        /// <summary>
        /// Rules first, then money. The prompt warns that base stats are re-rolled while rarity
        /// stays.
        /// </summary>
        public void DoFighterReRollStats(PitFighter fighter)
        {
            if (!MyPlayer.CanReRollStats(fighter, out string reason))
            {
                ShowPopup("Re-Roll Fighter Stats", reason);
                return;
            }

            if (MyPlayer.Money.Value >= SilverCost.REROLL_FIGHTER_STATS)
            {
                var request = FighterReRollStatsRequest.Get(fighter);
                string text = "Your fighter's BASE STATS will be re-rolled!" + "\n\n"
                              + "This does NOT change fighter rarity! (Common, Rare, etc)" + "\n\n"
                              + "The new stats might be worse! Are you sure?";
                ShowAcceptDecline(SilverCost.REROLL_FIGHTER_STATS, "Re-Roll Fighter Stats", text, request);
            }
            else
            {
                ShowNotEnoughMoney("Re-Roll Fighter Stats", SilverCost.REROLL_FIGHTER_STATS);
            }
        }

        /// <summary>
        /// Storage room comes first; hardcore and normal hires have separate prices and texts, and
        /// hardcore uses the shared warning constant.
        /// </summary>
        public void DoFighterHire(FighterType type, bool isHardcore)
        {
            if (!TestCanAddFighters())
            {
                return;
            }

            int cost = isHardcore ? SilverCost.HIRE_HARDCORE_FIGHTER : SilverCost.HIRE_NORMAL_FIGHTER;

            if (MyPlayer.Money.Value >= cost)
            {
                string title = isHardcore ? "Hire Hardcore " + type : "Hire Normal Fighter";
                string text = isHardcore ? PitConstants.HARDCORE_WARNING : "Hire a normal Level 1 " + type + "?";

                var request = FighterHireRequest.Get(type, isHardcore);
                ShowAcceptDecline(cost, title, text, request);
            }
            else
            {
                ShowNotEnoughMoney("Hire Fighter", cost);
            }
        }

        /// <summary>
        /// Only fighters whose status is NULL can be bought; any other status names the status in
        /// the busy popup.
        /// </summary>
        public void DoFighterBuy(PitFighter fighter)
        {
            if (!TestCanAddFighters())
            {
                return;
            }

            if (fighter.Status != FighterStatusType.NULL)
            {
                ShowPopup("Hire Fighter Failed", "Fighter is busy! (" + fighter.Status.GetName() + ")");
                return;
            }

            int value = fighter.SalePrice;
            if (value <= 0)
            {
                ShowPopup("Hire Fighter", "This fighter is not for sale!");
                return;
            }

            if (MyPlayer.Money.Value >= value)
            {
                string popupDescription = GetPopupDescription(fighter);

                var request = FighterBuyRequest.Get(fighter);
                ShowAcceptDecline(value, "Hire Fighter", popupDescription, request);
            }
            else
            {
                ShowNotEnoughMoney("Hire Fighter", value);
            }
        }

        public bool DoFighterDismiss(PitFighter fighter)
        {
            if (!MyPlayer.CanDismissFighter(fighter, out string reason))
            {
                ShowPopup("Abandon Fighter Failed", reason);
                return false;
            }

            string text = GetPopupDescription(fighter) + "\n\nDo you want to abandon this fighter?";

            var request = FighterDismissRequest.Get(fighter);
            ShowAcceptDecline(0, "Abandon Fighter", text, request);
            return true;
        }

        /// <summary>
        /// Toggling the helm is open to super users, or to fighters whose vanity is shown.
        /// </summary>
        public void DoFighterToggleHelm(PitFighter fighter)
        {
            if (MyPlayer.SuperUser || fighter.Visuals.ShowVanity)
            {
                var request = FighterToggleHelmRequest.Get(fighter);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Toggle Helm Failed", "You must first turn on this fighter's vanity!");
            }
        }

        /// <summary>
        /// Races with a required sex cannot toggle at all, even for super users; otherwise the same
        /// vanity rule as the helm applies.
        /// </summary>
        public void DoFighterToggleSex(PitFighter fighter)
        {
            if (fighter.Race.GetRequiredSex() != SexType.NULL)
            {
                ShowPopup("Sex Change Failed", "" + fighter.Race.GetName() + " fighters cannot change sex!");
                return;
            }
            if (MyPlayer.SuperUser || fighter.Visuals.ShowVanity)
            {
                var request = FighterToggleSexRequest.Get(fighter);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Sex Change Failed", "You must first turn on this fighter's vanity!");
            }
        }

        /// <summary>
        /// Turning forced AI control on asks for confirmation, and turning it off sends at once.
        /// Only super users can change other players' fighters.
        /// </summary>
        public void DoFighterToggleAi(PitFighter fighter)
        {
            if (!MyPlayer.SuperUser && fighter.Player != MyPlayer)
            {
                return;
            }

            var request = FighterToggleAiRequest.Get(fighter);
            if (!fighter.AiControl)
            {
                const string text = "The computer only controls your fighters while you're away.\n"
                                    + "This option forces it to always take control.\n"
                                    + "(Even if you are online in the same battle)"
                                    + "\n\n"
                                    + "Do you want to turn this on?";
                ShowAcceptDecline(0, "Fighter AI Control", text, request);
            }
            else
            {
                _net.Send(request);
            }
        }

        /// <summary>
        /// Turning vanity off is free but confirmed, and refused for the player's hero. Turning it
        /// on costs SHOW_VANITY and needs that much money.
        /// </summary>
        public void DoFighterToggleVanity(PitFighter fighter)
        {
            if (fighter.Visuals.ShowVanity)
            {
                if (fighter == MyPlayer.Fighters.MyHero)
                {
                    ShowPopup("Remove Vanity Failed", "You cannot turn off vanity on your hero!");
                    return;
                }
                string text = "It costs " + SilverCost.SHOW_VANITY.ToString("#,0") + " Silvers to turn this back on!\nAre you sure you want to turn it off?";

                var request = FighterToggleVanityRequest.Get(fighter);
                ShowAcceptDecline(0, "Remove Vanity", text, request);
            }
            else
            {
                if (MyPlayer.Money.Value >= SilverCost.SHOW_VANITY)
                {
                    var request = FighterToggleVanityRequest.Get(fighter);
                    ShowAcceptDecline(SilverCost.SHOW_VANITY, "Fighter Vanity", "Turn on this fighter's vanity effects?", request);
                }
                else
                {
                    ShowNotEnoughMoney("Fighter Vanity", SilverCost.SHOW_VANITY);
                }
            }
        }

        /// <summary>
        /// A random rename is charged RENAME_FIGHTER after the rule check and money check.
        /// </summary>
        public void DoFighterRename(PitFighter fighter)
        {
            if (!MyPlayer.CanRandomRename(fighter, out string reason))
            {
                ShowPopup("Rename Failed", reason);
                return;
            }
            if (MyPlayer.Money.Value >= SilverCost.RENAME_FIGHTER)
            {
                string text = GetPopupDescription(fighter) + "\n\nGenerate a new random name for this fighter?";

                var request = FighterRandomNameRequest.Get(fighter);
                ShowAcceptDecline(SilverCost.RENAME_FIGHTER, "Rename Fighter", text, request);
            }
            else
            {
                ShowNotEnoughMoney("Rename Fighter", SilverCost.RENAME_FIGHTER);
            }
        }

        /// <summary>
        /// Same confirm-or-send split as DoItemSetSalePrice: prices above 0 are confirmed, others
        /// are sent directly.
        /// </summary>
        public void DoFighterSetSalePrice(PitFighter fighter, int price)
        {
            if (!MyPlayer.CanSetSalePrice(fighter, price, out string reason))
            {
                ShowPopup("Sell Fighter Failed", reason);
                return;
            }
            {
                var request = FighterSetSalePriceRequest.Get(fighter, price);

                if (price > 0)
                {
                    string text = GetPopupDescription(fighter)
                                  + "\n\n"
                                  + "Set sale price to " + price.ToString("#,0") + " Silvers?";
                    ShowAcceptDecline(0, "Set Fighter Sale Price", text, request);
                }
                else
                {
                    _net.Send(request);
                }
            }
        }

        /// <summary>
        /// Ascending is free but always confirmed once allowed; the prompt spells out the level
        /// reset and the bonuses.
        /// </summary>
        public void DoFighterAscend(PitFighter fighter)
        {
            if (!MyPlayer.CanAscend(fighter, out string reason))
            {
                ShowPopup("Ascend Failed", reason);
                return;
            }
            {
                var request = FighterAscendRequest.Get(fighter);
                const string text = "Your fighter will be Level 1 again! All XP is lost!"
                                    + "\n\n" +
                                    "Ascend adds +1 Fighter Rarity Rank, +10 Max Health," + "\n" + "and all non-resist stats are increased by +0.1";
                ShowAcceptDecline(0, "Ascend", text, request);
            }
        }

        /// <summary>
        /// The money check only gates sending. No confirmation is shown, and the portrait data is
        /// passed on unchanged.
        /// </summary>
        public void DoFighterSetPortrait(PitFighter fighter, byte[] data)
        {
            if (!MyPlayer.SuperUser && fighter.Player != MyPlayer)
            {
                return;
            }

            if (MyPlayer.Money.Value >= SilverCost.SET_PORTRAIT)
            {
                var request = FighterSetPortraitRequest.Get(fighter, data);
                _net.Send(request);
            }
            else
            {
                ShowNotEnoughMoney("Set Portrait", SilverCost.SET_PORTRAIT);
            }
        }

        /// <summary>
        /// Fighter version of DoItemEnhance: the same rarity-based cost and the same
        /// apply-or-replace text.
        /// </summary>
        public void DoFighterEnhance(PitFighter fighter, DungeonRelic relic)
        {
            if (!MyPlayer.CanEnhanceFighter(fighter, relic, out string reason))
            {
                ShowPopup("Enhance Fighter Failed", reason);
                return;
            }

            int cost = SilverCost.GetRelicEnhanceCost(relic.Rarity);
            if (MyPlayer.Money.Value < cost)
            {
                ShowNotEnoughMoney("Enhance Fighter", cost, "Fighter Bonus: " + relic.BonusDescription);
                return;
            }

            string text = GetPopupDescription(fighter);
            DungeonRelic oldRelic = fighter.Stats.RelicBonus;
            if (oldRelic == null)
            {
                text += "\n\n" + "Apply Relic Bonus of " + relic.BonusDescription + "?";
            }
            else
            {
                text += "\n\n" + "Replace Relic Bonus with " + relic.BonusDescription + "?" + "\n" + "(Currently " + oldRelic.BonusDescription + ")";
            }

            var request = FighterEnhanceRequest.Get(fighter, relic);
            ShowAcceptDecline(cost, "Enhance Fighter", text, request);
        }

        /// <summary>
        /// Guild creation checks in order: not already in a guild, a valid prepared name, no known
        /// guild with the same name ignoring case, then money.
        /// </summary>
        public void DoGuildCreate(string name)
        {
            if (MyPlayer.Guild != null)
            {
                ShowPopup("Create Guild Failed", "You are already in a guild!");
                return;
            }
            name = PitUtility.PrepareName(name);

            if (!PitUtility.IsGuildNameValid(name, out string reason))
            {
                ShowPopup("Create Guild Failed", reason);
                return;
            }

            // The duplicate check only sees guilds in the client's cache, so the server may still
            // refuse a name.
            if (Guilds.Values.Any(o => o.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                ShowPopup("Create Guild Failed", "A guild named '" + name + "' already exists!");
                return;
            }

            if (MyPlayer.Money.Value >= SilverCost.CREATE_GUILD)
            {
                string text = "<" + name + ">" + "\n" + "Create a new guild?";

                var request = GuildCreateRequest.Get(name);
                ShowAcceptDecline(SilverCost.CREATE_GUILD, "Create Guild", text, request);
            }
            else
            {
                ShowNotEnoughMoney("Create Guild", SilverCost.CREATE_GUILD);
            }
        }

        /// <summary>
        /// Joining needs no current guild, open recruitment and free space; the full popup shows
        /// the member max next to the barracks count.
        /// </summary>
        public void DoGuildJoin(PitGuild guild)
        {
            if (MyPlayer.Guild != null)
            {
                ShowPopup("Join Guild Failed", "You are already in a guild!");
                return;
            }
            if (!guild.OpenRecruitment)
            {
                ShowPopup("Join Guild Failed", "Recruitment is currently closed!");
                return;
            }
            if (guild.IsFull)
            {
                string text = guild.Name + " is full!" + "\n\n" + guild.MemberMax + " Players Max\n(" + guild.Stats.GuildHallCountBarracks + " Guild Hall Barracks)";
                ShowPopup("Join Guild Failed", text);
                return;
            }

            {
                var request = GuildJoinRequest.Get(guild);
                string text = "<" + guild.Name + ">" + "\n" + "Join this guild?";
                ShowAcceptDecline(0, "Join Guild", text, request);
            }
        }

        public void DoGuildKick(PitPlayer player)
        {
            if (!MyPlayer.CanGuildAction(player, out string reason))
            {
                ShowPopup("Kick Failed", reason);
                return;
            }

            var request = GuildKickRequest.Get(player);
            string text = "Kick " + player.Name + " from your guild?" + "\n" + "Rank: " + player.GuildRank + "\n" + "Last Online: " + player.Stats.LastOnlineDays + " Day(s)";
            ShowAcceptDecline(0, "Kick Guild Member", text, request);
        }

        /// <summary>
        /// Promotion targets rank + 1. Reaching Leader warns about handing over ownership, reaching
        /// Commander warns about control, and lower ranks get a plain prompt. Leaders are refused
        /// before the permission check.
        /// </summary>
        public void DoGuildPromote(PitPlayer player)
        {
            if (player.GuildRank >= GuildRankType.Leader)
            {
                ShowPopup("Promote Failed", player.Name + " is already the highest rank!");
                return;
            }

            if (!MyPlayer.CanGuildAction(player, out string reason))
            {
                ShowPopup("Promote Failed", reason);
                return;
            }
            var request = GuildPromoteRequest.Get(player);
            // For a Recruit the next rank is the enum value after Recruit; the thresholds below
            // compare with >=, so any rank at or above Leader takes the ownership warning.
            GuildRankType newRank = (GuildRankType)((int)player.GuildRank + 1);
            if (newRank >= GuildRankType.Leader)
            {
                string text = "!!!" + "  " + "WARNING" + "  " + "!!!" + "\n\n" + "You are about to abandon guild ownership!" + "\n\n" + "Really make " + player.Name + " the new Leader?";
                ShowAcceptDecline(0, "Promote Leader", text, request);
            }
            else if (newRank >= GuildRankType.Commander)
            {
                const string text = "!!!" + "  " + "WARNING" + "  " + "!!!" + "\n\nCommanders have full control of the guild!\nThey can cause economic and strategic harm!\nOnly promote trusted friends!";
                ShowAcceptDecline(0, "Promote Commander", text, request);
            }
            else
            {
                string text = "Promote " + player.Name + " to " + newRank + "?";
                ShowAcceptDecline(0, "Promote Guild Member", text, request);
            }
        }

        /// <summary>
        /// Demotion refuses the lowest rank and Leaders before the permission check; the prompt
        /// names rank - 1 as the new rank.
        /// </summary>
        public void DoGuildDemote(PitPlayer player)
        {
            if (player.GuildRank <= GuildRankType.Recruit)
            {
                ShowPopup("Demote Failed", player.Name + " is already the lowest rank!");
                return;
            }

            if (player.GuildRank >= GuildRankType.Leader)
            {
                ShowPopup("Demote Failed", "Leaders cannot be demoted!\nThey must promote someone else to leader!");
                return;
            }

            if (!MyPlayer.CanGuildAction(player, out string reason))
            {
                ShowPopup("Demote Failed", reason);
                return;
            }
            {
                var request = GuildDemoteRequest.Get(player);
                GuildRankType newRank = (GuildRankType)((int)player.GuildRank - 1);
                string text = "Demote " + player.Name + " to " + newRank + "?";
                ShowAcceptDecline(0, "Demote Guild Member", text, request);
            }
        }

        /// <summary>
        /// Placement is paid from guild silvers, not the player's; a shortfall uses the guild-money
        /// popup.
        /// </summary>
        public void DoGuildHallDeploy(DungeonNode publicEntrancePortalNode)
        {
            if (!MyPlayer.CanDeployGuildHallClient(publicEntrancePortalNode, out string reason))
            {
                ShowPopup("Place Guild Hall Failed", reason);
                return;
            }
            GuildMoney money = MyPlayer.Guild.Money;
            if (money.Value >= SilverCost.DEPLOY_GUILD_HALL)
            {
                var request = GuildHallDeployRequest.Get(publicEntrancePortalNode);
                string text = publicEntrancePortalNode.FullName + "\nPlace your Guild Hall here?" + "\n(Guild Silvers)";
                ShowAcceptDecline(SilverCost.DEPLOY_GUILD_HALL, "Place Guild Hall", text, request);
            }
            else
            {
                ShowNotEnoughGuildMoney("Place Guild Hall", SilverCost.DEPLOY_GUILD_HALL, "Could not delpoy the Guild Hall!");
            }
        }

        /// <summary>
        /// Both messages are prepared before sending; no confirmation is shown.
        /// </summary>
        public void DoGuildSetMotd(string publicMotd, string privateMotd)
        {
            if (!MyPlayer.CanSetGuildMotd(out string reason))
            {
                ShowPopup("Set Guild MOTD", reason);
                return;
            }

            publicMotd = PitUtility.PrepareGuildMotd(publicMotd);
            privateMotd = PitUtility.PrepareGuildMotd(privateMotd);

            var request = GuildSetMotdRequest.Get(publicMotd, privateMotd);
            _net.Send(request);
        }

        /// <summary>
        /// Recall is free but confirmed, because of the relic loss stated in the prompt.
        /// </summary>
        public void DoGuildHallRecall()
        {
            if (!MyPlayer.CanRecallGuildHall(out string reason))
            {
                ShowPopup("Recall Guild Hall Failed", reason);
                return;
            }

            var request = GuildHallRecallRequest.Get();
            const string text = "All relics in the Guild Hall will be destroyed!\nRecall the Guild Hall?";
            ShowAcceptDecline(0, "Recall Guild Hall", text, request);
        }

        public void DoGuildInvite(PitPlayer player)
        {
            if (MyPlayer.CanGuildInvite(player, out string reason))
            {
                var request = GuildInviteRequest.Get(player);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Guild Invite Failed", reason);
            }
        }

        public void DoGuildLeave()
        {
            if (MyPlayer.Guild != null)
            {
                {
                    var request = GuildLeaveRequest.Get();
                    const string text = "Do you want to abandon your guild?";
                    ShowAcceptDecline(0, "Abandon Guild", text, request);
                }
            }
            else
            {
                ShowPopup("Leave Guild Failed", "You are not in a guild!");
            }
        }

        /// <summary>
        /// Flips the local flag before sending, so the UI updates at once.
        /// </summary>
        public void DoGuildToggleSeeInvites()
        {
            MyPlayer.IgnoreGuildInvites = !MyPlayer.IgnoreGuildInvites;

            var request = GuildToggleSeeInvitesRequest.Get();
            _net.Send(request);
        }

        /// <summary>
        /// Needs a guild and rank Commander or higher. Closing recruitment is sent at once, and
        /// opening it is confirmed.
        /// </summary>
        public void DoGuildToggleRecruitment()
        {
            PitGuild guild = MyPlayer.Guild;
            if (guild != null && MyPlayer.GuildRank >= GuildRankType.Commander)
            {
                var request = GuildRecruitmentToggleRequest.Get();

                if (guild.OpenRecruitment)
                {
                    _net.Send(request);
                }
                else
                {
                    const string text = "Allow anyone to join your guild?";

                    ShowAcceptDecline(0, "Open Recruitment", text, request);
                }
            }
            else
            {
                ShowPopup("Recruitment Failed", "You are not a guild leader!");
            }
        }

        /// <summary>
        /// The edit description is built before the rule check, so refusal popups include what was
        /// attempted. The cost is compared to guild silvers inclusively.
        /// </summary>
        public void DoGuildHallEdit(DungeonNode node, GuildHallEdit edit, Direction dir, MapType map)
        {
            string popupDescription = edit.GetDescription(dir, map);
            if (!MyPlayer.CanEditGuildHall(node, edit, dir, map, out string reason))
            {
                ShowPopup("Edit Guild Hall Failed", popupDescription + "\n" + reason);
                return;
            }
            int cost = edit.GetCost(node, dir, map);
            int money = MyPlayer.Guild.Money.Value;
            if (cost <= money)
            {
                var request = GuildHallEditRequest.Get(node, edit, dir, map);
                ShowAcceptDecline(cost, "Edit Guild Hall", popupDescription + "\n" + "(Guild Silvers)", request);
            }
            else
            {
                ShowNotEnoughGuildMoney("Edit Guild Hall Failed", cost, popupDescription);
            }
        }

        /// <summary>
        /// Zero or negative deposits are ignored silently; the rest need a guild and enough
        /// personal silvers.
        /// </summary>
        public void DoGuildDeposit(int silvers)
        {
            if (silvers <= 0)
            {
                return;
            }

            if (MyPlayer.Guild == null)
            {
                ShowPopup("Guild Deposit Failed", "You are not in a guild!");
                return;
            }
            if (silvers > MyPlayer.Money.Value)
            {
                ShowNotEnoughMoney("Guild Deposit Failed", silvers);
                return;
            }

            var request = GuildDepositRequest.Get(silvers);
            string text = "Donate " + silvers.ToString("#,0") + " Silvers to <" + MyPlayer.Guild.Name + ">";
            ShowAcceptDecline(silvers, "Guild Deposit", text, request);
        }

        /// <summary>
        /// The super-user actions below return silently for non-super users. Some confirm first,
        /// and others send at once.
        /// </summary>
        public void DoSuperSetCaps(PitPlayer player, int fighters, int items)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            var request = SuperSetCapsRequest.Get(player, fighters, items);
            string text = player.Name + "\n\n" + fighters + " Fighters / " + items + " Items";
            ShowAcceptDecline(0, "Set Caps ", text, request);
        }

        /// <summary>
        /// Amounts must be between 1 and SILVERS_MAX_AMT inclusive; anything else is ignored with
        /// no popup.
        /// </summary>
        public void DoSuperAddMoney(PitPlayer player, int amount)
        {
            if (!MyPlayer.SuperUser || amount <= 0 || amount > PitConstants.SILVERS_MAX_AMT)
            {
                return;
            }
            var request = SuperAddMoneyRequest.Get(player, amount);

            string text = amount.ToString("#,0") + "\n\nAdd this money to " + player.Name + "?";
            ShowAcceptDecline(0, "Add Money", text, request);
        }

        public void DoSuperRemoveMoney(PitPlayer player, int amount)
        {
            if (!MyPlayer.SuperUser || amount <= 0 || amount > PitConstants.SILVERS_MAX_AMT)
            {
                return;
            }
            var request = SuperRemoveMoneyRequest.Get(player, amount);

            string text = amount.ToString("#,0") + "\n\nRemove this money from " + player.Name + "?";
            ShowAcceptDecline(0, "Remove Money", text, request);
        }

        public void DoSuperSilence(PitPlayer player)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            var request = SuperSilenceRequest.Get(player);
            _net.Send(request);
        }

        public void DoSuperBan(PitPlayer player)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            var request = SuperBanRequest.Get(player);
            _net.Send(request);
        }


        /// <summary>
        /// The title is prepared before the super-user check. Empty or already present titles
        /// return silently, and an invalid title shows the reason.
        /// </summary>
        public void DoSuperAddTitle(PitPlayer player, string title)
        {
            title = PitUtility.PrepareName(title, true);

            if (!MyPlayer.SuperUser || string.IsNullOrEmpty(title))
            {
                return;
            }
            if (player.Titles.Contains(title))
            {
                return;
            }

            if (!PitUtility.IsPlayerTitleValid(title, out string reason))
            {
                ShowPopup("Add Title Failed", reason);
                return;
            }
            var request = SuperAddTitleRequest.Get(player, title);
            string text = "'" + title + "'\n\n" + "Add this title to " + player.Name + "?";
            ShowAcceptDecline(0, "Add Title", text, request);
        }

        /// <summary>
        /// Removal works on the exact title string, without preparation, and reports a title the
        /// player does not have.
        /// </summary>
        public void DoSuperRemoveTitle(PitPlayer player, string title)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            if (!player.Titles.Contains(title))
            {
                ShowPopup("Remove Title Failed", "Title not found: " + title);
                return;
            }
            var request = SuperRemoveTitleRequest.Get(player, title);

            string text = "'" + title + "'\n\n" + "Remove this title from " + player.Name + "?";
            ShowAcceptDecline(0, "Remove Title", text, request);
        }

        /// <summary>
        /// Forced joining is ignored for a null guild or the current guild. Leaving a current guild
        /// is confirmed, and a guildless super user joins at once.
        /// </summary>
        public void DoSuperJoinGuild(PitGuild guild)
        {
            if (!MyPlayer.SuperUser || guild == null || MyPlayer.Guild == guild)
            {
                return;
            }

            var request = SuperJoinGuildRequest.Get(guild);

            if (MyPlayer.Guild != null)
            {
                string text = "You will leave " + MyPlayer.Guild.Name + "\nReally join " + guild.Name + "?";
                ShowAcceptDecline(0, "Force Join Guild", text, request);
            }
            else
            {
                _net.Send(request);
            }
        }

        /// <summary>
        /// The three DoSuperSetName overloads share a shape: prepare the name, validate it for its
        /// kind, then confirm a prompt showing old and new names.
        /// </summary>
        public void DoSuperSetName(PitGuild guild, string name)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            name = PitUtility.PrepareName(name);
            if (PitUtility.IsGuildNameValid(name, out string reason))
            {
                var request = SuperGuildSetNameRequest.Get(guild, name);
                string text = "'" + guild.Name + "'\nWILL BE CHANGED TO\n'" + name + "'";
                ShowAcceptDecline(0, "Change Guild Name", text, request);
            }
            else
            {
                ShowPopup("Change Guild Name Failed", reason);
            }
        }

        public void DoSuperClearMotd(PitGuild guild)
        {
            if (guild == null || !MyPlayer.SuperUser)
            {
                return;
            }

            string text = "Really clear <" + guild.Name + "> MOTD?";
            var request = SuperGuildClearMotdRequest.Get(guild);
            ShowAcceptDecline(0, "Clear Guild MOTD", text, request);
        }

        public void DoSuperSetName(PitFighter fighter, string name)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            name = PitUtility.PrepareName(name);
            if (PitUtility.IsFighterNameValid(name, out string reason))
            {
                var request = SuperFighterSetNameRequest.Get(fighter, name);
                string text = "'" + fighter.Name + "'\nWILL BE CHANGED TO\n'" + name + "'";
                ShowAcceptDecline(0, "Change Fighter Name", text, request);
            }
            else
            {
                ShowPopup("Change Fighter Name Failed", reason);
            }
        }

        public void DoSuperSetName(PitItem item, string name)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            name = PitUtility.PrepareName(name);
            if (PitUtility.IsItemNameValid(name, out string reason))
            {
                var request = SuperItemSetNameRequest.Get(item, name);
                string text = "'" + item.Name + "'\nWILL BE CHANGED TO\n'" + name + "'";
                ShowAcceptDecline(0, "Change Item Name", text, request);
            }
            else
            {
                ShowPopup("Change Item Name Failed", reason);
            }
        }

        public void DoSuperClone(PitFighter fighter)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            var request = SuperFighterCloneRequest.Get(fighter);
            _net.Send(request);
        }

        public void DoSuperClone(PitItem item)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            var request = SuperItemCloneRequest.Get(item);
            _net.Send(request);
        }

        public void DoSuperEnhance(PitFighter fighter, DungeonRelic relic)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            var request = SuperFighterEnhanceRequest.Get(fighter, relic);
            _net.Send(request);
        }

        public void DoSuperEnhance(EquipmentItem item, DungeonRelic relic)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            var request = SuperItemEnhanceRequest.Get(item, relic);
            _net.Send(request);
        }

        /// <summary>
        /// Moving a fighter requires status NULL, the same idle rule as DoFighterBuy.
        /// </summary>
        public void DoSuperMove(PitFighter fighter, string playerName)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            if (fighter.Status == FighterStatusType.NULL)
            {
                var request = SuperFighterMoveRequest.Get(fighter, playerName);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Move Fighter Failed", "Fighter is busy! (" + fighter.Status.GetName() + ")");
            }
        }

        /// <summary>
        /// Only items held in a player's inventory can be moved.
        /// </summary>
        public void DoSuperMove(PitItem item, string playerName)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            if (item.Location.Player != null)
            {
                var request = SuperItemMoveRequest.Get(item, playerName);
                _net.Send(request);
            }
            else
            {
                ShowPopup("Move Item Failed", "Item must be in a player's inventory!");
            }
        }

        /// <summary>
        /// Resist stats are refused locally; every other stat value is sent unchanged.
        /// </summary>
        public void DoSuperModStat(PitFighter fighter, StatType stat, float value)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            if (stat.IsResist())
            {
                ShowPopup("Modify Failed", stat.GetName() + " cannot be changed!");
                return;
            }

            var request = SuperFighterModStatRequest.Get(fighter, stat, value);
            _net.Send(request);
        }

        public void DoSuperModType(PitFighter fighter, FighterType type, bool isHardcore)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            var request = SuperFighterModTypeRequest.Get(fighter, type, isHardcore);
            _net.Send(request);
        }

        public void DoSuperModRace(PitFighter fighter, RaceType race)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            var request = SuperFighterModRaceRequest.Get(fighter, race);
            _net.Send(request);
        }

        public void DoSuperModLevel(PitFighter fighter, int level)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            var request = SuperFighterModLevelRequest.Get(fighter, level);
            _net.Send(request);
        }

        public void DoSuperModStat(EquipmentItem item, StatType stat, float value)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }

            if (stat.IsResist())
            {
                ShowPopup("Modify Failed", stat.GetName() + " cannot be changed!");
                return;
            }
            var request = SuperItemModStatRequest.Get(item, stat, value);
            _net.Send(request);
        }

        public void DoSuperModRarity(PitItem item, RarityType rarity)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            var request = SuperItemModRarityRequest.Get(item, rarity);
            _net.Send(request);
        }

        public void DoSuperModRarity(PitFighter fighter, RarityType rarity)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            var request = SuperFighterModRarityRequest.Get(fighter, rarity);
            _net.Send(request);
        }

        public void DoSuperModLevel(PitItem item, int level)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            var request = SuperItemModLevelRequest.Get(item, level);
            _net.Send(request);
        }

        public void DoSuperModEnchant(EquipmentItem item, EnchantType enchant)
        {
            if (!MyPlayer.SuperUser)
            {
                return;
            }
            var request = SuperItemModEnchantRequest.Get(item, enchant);
            _net.Send(request);
        }

        /// <summary>
        /// Players may set their own title, and super users anyone's. The title must be owned, and
        /// setting the current title again sends nothing.
        /// </summary>
        public void DoSetTitle(PitPlayer player, string title)
        {
            if (MyPlayer != player && !MyPlayer.SuperUser)
            {
                return;
            }
            if (!player.Titles.Contains(title))
            {
                return;
            }

            if (string.Equals(player.MyTitle, title))
            {
                return;
            }
            var request = SetTitleRequest.Get(player, title);
            _net.Send(request);
        }


        /// <summary>
        /// The Get call takes skin color, hair color, then hair type, the reverse of this method's
        /// first three byte parameters, so any change to either signature must keep them matched.
        /// Non-hero fighters cost MODIFY_FIGHTER with confirmation; heroes and super users send
        /// free.
        /// </summary>
        public void DoFighterApplyVisualChanges(PitFighter fighter, byte hairType, byte hairColor, byte skinColor, FighterPortraitPedestal pedestal, byte pose, byte portraitBackground)
        {
            if (!MyPlayer.SuperUser && fighter.Player != MyPlayer)
            {
                return;
            }
            var request = FighterSetVisualsRequest.Get(fighter, skinColor, hairColor, hairType, pedestal, pose, portraitBackground);

            if (!MyPlayer.SuperUser && fighter.Type != FighterType.Hero)
            {
                if (MyPlayer.Money.Value >= SilverCost.MODIFY_FIGHTER)
                {
                    ShowAcceptDecline(SilverCost.MODIFY_FIGHTER, "Change Fighter", "Apply all visual changes?", request);
                }
                else
                {
                    ShowNotEnoughMoney("Change Fighter", SilverCost.MODIFY_FIGHTER);
                }
            }
            else
            {
                _net.Send(request);
            }
        }

        public void DoShopSearchFighters(SearchSortOrder sort, FighterType type, RarityType rarity, bool nonHumansOnly, int minLvl, int maxLvl, int minPrice, int maxPrice, bool hardcore)
        {
            // Levels are cast to byte in the default unchecked context, so 300 becomes 44; the
            // request is stored for later paging before it is sent.
            _lastSearch = SearchRequestFighters.Get(sort, type, rarity, nonHumansOnly, (byte)minLvl, (byte)maxLvl, minPrice, maxPrice, hardcore);
            _net.Send(_lastSearch);
        }

        public void DoShopSearchItems(SearchSortOrder sort, RarityType rarityRequirement, ItemCategory category, FighterType fighterRequirement, StatType statRequirement, int minLvl, int maxLvl, int minPrice, int maxPrice)
        {
            _lastSearch = SearchRequestItems.Get(sort, rarityRequirement, category, fighterRequirement, statRequirement, (byte)minLvl, (byte)maxLvl, minPrice, maxPrice);
            _net.Send(_lastSearch);
        }

        /// <summary>
        /// Resends the last search with a new page number; it throws if no search was made and
        /// ignores pages outside 0 to 255.
        /// </summary>
        public void DoShopSearchPage(int pageNumber)
        {
            if (_lastSearch == null)
            {
                throw new Exception("No search has been performed");
            }

            if (pageNumber < 0 || pageNumber > byte.MaxValue)
            {
                return;
            }

            // Cache is cleared before reuse so the resent request carries only the new page.
            _lastSearch.Cache = null;
            _lastSearch.Page = (byte)pageNumber;

            _net.Send(_lastSearch);
        }

        /// <summary>
        /// Shared popup header for items: the bracketed name, then level, rarity name and category
        /// description.
        /// </summary>
        public static string GetPopupDescription(PitItem item)
        {
            return "[" + item.Name + "]"
                   + "\n"
                   + "Level " + item.Level + " " + item.Rarity.GetItemName() + " " + item.GetCategoryDescription();
        }

        /// <summary>
        /// Fighters with an AI type above NULL show that AI type instead of rarity; hardcore
        /// fighters get a suffix on the race and class text.
        /// </summary>
        public static string GetPopupDescription(PitFighter fighter)
        {
            string raceClass = fighter.Race.GetName() + " " + fighter.Type.GetName(fighter.Race);
            if (fighter.IsHardcore)
            {
                raceClass += " (Hardcore)";
            }
            return fighter.AiType > FighterAiType.NULL
                ? fighter.Name + "\nLevel " + fighter.Level + " " + raceClass + " " + fighter.AiType
                : fighter.Name + "\n" + fighter.Rarity.GetFighterName() + " Level " + fighter.Level + " " + raceClass;
        }

        #region Properties

        /// <summary>
        /// True only after the session is assigned, while it reports connected, and before
        /// Disconnect was called.
        /// </summary>
        public bool IsConnected => !_disconnected && _net != null && _net.IsConnected;

        public IBraratorLogger Logger => _logger;

        public ISbNetSession Net => _net;

        public PitPlayer MyPlayer { get; set; }

        public PitDungeon MyDungeon { get; set; }

        public PitBattle MyBattle { get; set; }

        public PitClientDictionary<PitFighter> Fighters
        {
            get
            {
                return _fighters;
            }
        }

        public PitClientPlayerDictionary Players
        {
            get
            {
                return _players;
            }
        }

        public PitClientDictionary<PitItem> Items
        {
            get
            {
                return _items;
            }
        }

        public PitClientDictionary<PitGuild> Guilds
        {
            get
            {
                return _guilds;
            }
        }

        public PitClientDictionary<PitDungeon> Dungeons
        {
            get
            {
                return _dungeons;
            }
        }

        public PitClientDictionary<PitSquad> Squads
        {
            get
            {
                return _squads;
            }
        }

        public PitClientDictionary<PitQuest> Quests
        {
            get
            {
                return _quests;
            }
        }
        #endregion

        #region Client Net Handler
        /// <summary>
        /// Both dependencies are required. The connect is started here and finishes through
        /// OnConnectionSuccess or OnConnectionFailed, so the client is not usable until the
        /// connection success event is seen.
        /// </summary>
        public PitClient(IBraratorLogger logger, IPitConsumer ui, string ip, int port)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }
            if (ui == null)
            {
                throw new ArgumentNullException(nameof(ui));
            }
            _logger = logger;
            _ui = ui;

            _logger.I(this, nameof(PitClient), "Creating TcpConnector: " + ip + ":" + port);

            TcpConnector.Connect(logger, OnConnectionSuccess, OnConnectionFailed, ip, port, 6000);
        }

        /// <summary>
        /// A failed connect is handled through Disconnect, so the UI gets a DisconnectEventArgs
        /// with ConnectTimeout.
        /// </summary>
        private void OnConnectionFailed(TcpConnector connector)
        {
            _logger.I(this, nameof(OnConnectionFailed), "Failed to connect...");
            Disconnect(SbNetDisconnectReason.ConnectTimeout);
        }

        /// <summary>
        /// Polls every 20 ms until the new session reports connected, which the log calls receiving
        /// the IV. If Disconnect runs first, the session is torn down and `_net` stays null.
        /// </summary>
        private void OnConnectionSuccess(Socket socket, TcpConnector connector)
        {
            _logger.I(this, nameof(OnConnectionSuccess), "Connection Success. Waiting for IV...");
            var net = new ClientSession(_logger, socket, this);

            while (!net.IsConnected)
            {
                if (_disconnected)
                {
                    _logger.I(this, nameof(OnConnectionSuccess), "...No IV");
                    net.Disconnect(SbNetDisconnectReason.ConnectTimeout);
                    return;
                }
                System.Threading.Thread.Sleep(20);
            }
            _logger.I(this, nameof(OnConnectionSuccess), "...Got IV");

            // `_net` is assigned only after the handshake completes, so IsConnected cannot turn
            // true on a half-open session.
            _net = net;
            FireEvent(new ConnectionSuccessEventArgs(this));
        }

        /// <summary>
        /// Idempotent: later calls return at once, so only the first reason is used and reported.
        /// It closes the session if there is one, resets the shared server id to int.MinValue, and
        /// queues the disconnect event for the next OnUpdate.
        /// </summary>
        public void Disconnect(SbNetDisconnectReason reason)
        {
            if (_disconnected)
            {
                return;
            }
            _disconnected = true;

            _net?.Disconnect(reason);

            PitConstants.ServerId = int.MinValue;

            FireEvent(new DisconnectEventArgs(this, reason));
        }
        #endregion

    }
}
