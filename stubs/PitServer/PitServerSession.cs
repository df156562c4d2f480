// Stand-in for the game server's client session (stubs/PitServer): one connected PitClient.
// Requests are decoded with PitRequestType's factory and queued for the server's loop.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Stubs.Server
{
    public class PitServerSession : SbServerSession, IServerSession
    {
        private static readonly PitRequestType.PitRequestFactory _factory = new PitRequestType.PitRequestFactory();
        private readonly IBinaryBuffer _readBuffer = new BinaryBuffer();
        private readonly Queue<ClientRequest> _requests = new Queue<ClientRequest>();
        private readonly IBraratorLogger _logger;
        private readonly PitServer _server;

        public PitServerSession(IBraratorLogger logger, Socket socket, PitServer server)
            : base(logger, socket, false, 40960)
        {
            _logger = logger;
            _server = server;
        }

        #region IServerSession

        public PitPlayer Player { get; set; }

        public PitDungeon Dungeon { get; set; }

        public PitBattle Battle { get; set; }

        public HashSet<DungeonNode> MyVisibleNodes { get; } = new HashSet<DungeonNode>();

        public HashSet<PitSquad> MyVisibleSquads { get; } = new HashSet<PitSquad>();

        public string Device { get; set; }

        public string Info { get; set; }

        public DateTime LastRequestUtc { get; set; }

        public ClientRequest GetNextRequest()
        {
            lock (_requests)
            {
                return _requests.Count > 0 ? _requests.Dequeue() : null;
            }
        }

        public void Popup(string title, string text, bool cache)
        {
            Send(ShowPopupCommand.Get(title, text, cache));
        }

        public void AuthFailed(string message)
        {
            Send(AuthFailedCommand.Get(message));
        }

        public void AuthSuccess(string message)
        {
            Send(AuthSuccessCommand.Get(message));
        }

        public bool CaresAboutEvents(PitFighter fighter)
        {
            return Player != null && Player.CaresAboutEvents(fighter);
        }

        public bool CaresAboutEvents(FighterInstance fighter)
        {
            return Player != null && Player.CaresAboutEvents(fighter);
        }

        public bool CaresAboutEvents(PitPlayer player)
        {
            return Player != null && Player.CaresAboutEvents(player);
        }

        public bool IsExplored(DungeonNode node)
        {
            return MyVisibleNodes.Contains(node);
        }

        /// <summary>
        /// Shows the node (after its portal's target dungeon) and the squads on it to this session; a permanent exploration
        /// is kept in the player's map.
        /// </summary>
        public void Explore(DungeonNode node, bool explorePermanent, HashSet<ISbNetSendable> tested)
        {
            node.Dungeon.SendTo(this, tested);
            node.PortalDestinationDungeon?.SendTo(this, tested);
            MyVisibleNodes.Add(node);
            Send(node.GetSetCommand(), tested);

            foreach (PitSquad squad in node.Squads.Values)
            {
                squad.SendTo(this, tested);
                MyVisibleSquads.Add(squad);
                Send(squad.GetSetNodeCommand(), tested);
                Send(squad.State.GetSetStateCommand(), tested);
            }

            if (explorePermanent && Player != null)
            {
                Player.Map.SetExplored(node, true);
            }
        }

        public bool Unexplore(DungeonNode node)
        {
            return MyVisibleNodes.Remove(node);
        }

        #endregion

        #region SbServerSession

        // A super-user's session owns every player and guild (PlayerSuperUserPanel shows and edits their money and caps).
        public override bool IsOwner(ISbNetSendable obj)
        {
            return Player != null && (obj == Player || obj == Player.Guild || Player.SuperUser);
        }

        protected override void OnData(byte[] data)
        {
            try
            {
                _readBuffer.Set(data, 0);
                var request = (ClientRequest) SbNetCommand.Create(_factory, _readBuffer);
                lock (_requests)
                {
                    _requests.Enqueue(request);
                }
                _server.Wake();
            }
            catch (Exception e)
            {
                _logger.E(this, nameof(OnData), e);
            }
        }

        protected override void OnDisconnect(SbNetDisconnectReason reason)
        {
            _server.OnDisconnect(this, reason);
        }

        #endregion
    }
}
