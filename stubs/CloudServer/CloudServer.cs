// Stand-in for the Brarator Cloud server (the real one can't be had): players by cloud key, scores,
// scoreboards and blobs of each game, kept in memory only, for the library's example and tests.
using System;
using System.Collections.Generic;
using Brarator.Cloud.Library;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;

namespace Brarator.Cloud.Server
{
    public class CloudServer : ISbCloudServer, IDisposable
    {
        private class CloudAccount
        {
            public string GameName;
            public string Secret;
            public SbCloudPlayer Player;
            public readonly Dictionary<string, SbCloudPlayerScore> Scores = new Dictionary<string, SbCloudPlayerScore>();
            public readonly Dictionary<int, SbCloudBlob> Blobs = new Dictionary<int, SbCloudBlob>();
        }

        private readonly object _lock = new object();
        private readonly Dictionary<(string, string), CloudAccount> _accountsByKey = new Dictionary<(string, string), CloudAccount>();
        private readonly Dictionary<int, CloudAccount> _accountsById = new Dictionary<int, CloudAccount>();
        private int _nextPlayerId = 1;
        private int _nextBlobId = 1;
        private readonly IBraratorLogger _logger;
        private TcpAcceptor _acceptor;

        public CloudServer(IBraratorLogger logger)
        {
            _logger = logger;
        }

        public int Port
        {
            get { return _acceptor == null ? 0 : _acceptor.Port; }
        }

        // port 0 takes a free one (see Port)
        public void Listen(int port)
        {
            _acceptor = new TcpAcceptor(_logger, port, socket => new CloudServerSession(_logger, socket, this));
        }

        public void Dispose()
        {
            if (_acceptor != null)
                _acceptor.Dispose();
        }

        #region Lookup

        private CloudAccount Find(string gameName, string cloudKey)
        {
            CloudAccount account;
            return _accountsByKey.TryGetValue((gameName, cloudKey), out account) ? account : null;
        }

        private CloudAccount Find(string gameName, int playerId)
        {
            CloudAccount account;
            return _accountsById.TryGetValue(playerId, out account) && account.GameName == gameName ? account : null;
        }

        private CloudAccount Authenticate(string gameName, string cloudKey, string secret)
        {
            var account = Find(gameName, cloudKey);
            return account != null && account.Secret == secret ? account : null;
        }

        private static DateTime GetSince(CloudTimeFilter filter)
        {
            var now = DateTime.UtcNow;
            switch (filter)
            {
                case CloudTimeFilter.Day: return now.AddDays(-1);
                case CloudTimeFilter.Week: return now.AddDays(-7);
                case CloudTimeFilter.Month: return now.AddMonths(-1);
                case CloudTimeFilter.Year: return now.AddYears(-1);
                default: return DateTime.MinValue;
            }
        }

        // every score of this name set since the filter's start, high to low, each a copy holding its rank
        private List<SbCloudPlayerScore> GetBoard(string gameName, string scoreName, CloudTimeFilter filter)
        {
            var since = GetSince(filter);
            var board = new List<SbCloudPlayerScore>();
            foreach (var account in _accountsById.Values)
            {
                SbCloudPlayerScore score;
                if (account.GameName == gameName && account.Scores.TryGetValue(scoreName, out score) && score.TimeUtc >= since)
                    board.Add(score);
            }
            board.Sort();

            var ranked = new List<SbCloudPlayerScore>(board.Count);
            for (int i = 0; i < board.Count; i++)
                ranked.Add(new SbCloudPlayerScore { Player = board[i].Player, Value = board[i].Value, TimeUtc = board[i].TimeUtc, Rank = i + 1 });
            return ranked;
        }

        private SbCloudPlayerScore GetRankedScore(CloudAccount account, string scoreName)
        {
            return GetBoard(account.GameName, scoreName, CloudTimeFilter.All).Find(s => s.Player.Id == account.Player.Id);
        }

        private SbCloudResultGotScores GetScores(int requestId, CloudAccount account)
        {
            var names = new List<string>(account.Scores.Keys);
            var scores = new List<SbCloudPlayerScore>(names.Count);
            foreach (var name in names)
                scores.Add(GetRankedScore(account, name));
            return new SbCloudResultGotScores(requestId, names, scores);
        }

        private SbCloudResultGotScoreboard GetScoreboard(int requestId, string gameName, string scoreName, HashSet<int> playerIds)
        {
            var board = GetBoard(gameName, scoreName, CloudTimeFilter.All);
            board.RemoveAll(s => !playerIds.Contains(s.Player.Id));
            return new SbCloudResultGotScoreboard(requestId, scoreName, board);
        }

        #endregion

        #region ISbCloudServer

        // One request at a time: the sessions' network threads share the accounts and the boards.
        internal SbCloudRequestResult Answer(CloudServerSession session, SbCloudRequest request)
        {
            lock (_lock)
            {
                return request.Execute(this, session);
            }
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestInit request)
        {
            var account = Find(request.GameName, request.CloudKey);
            if (account == null)
            {
                account = new CloudAccount
                {
                    GameName = request.GameName,
                    Secret = request.Secret,
                    Player = new SbCloudPlayer { Id = _nextPlayerId++, Name = request.PlayerName }
                };
                _accountsByKey[(request.GameName, request.CloudKey)] = account;
                _accountsById[account.Player.Id] = account;
            }
            else if (account.Secret != request.Secret)
            {
                return new SbCloudResultFailed(request.RequestId, "Wrong secret for this cloud key");
            }

            ((CloudServerSession)session).Player = account.Player;
            return new SbCloudResultGotPlayer(request.RequestId, account.Player);
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestAddCloudKey request)
        {
            var account = Authenticate(request.GameName, request.ExistingCloudKey, request.Secret);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Wrong cloud key or secret");

            var owner = Find(request.GameName, request.NewCloudKey);
            if (owner != null && owner != account)
                return new SbCloudResultFailed(request.RequestId, "Cloud key belongs to another player");

            _accountsByKey[(request.GameName, request.NewCloudKey)] = account;
            return new SbCloudResultSuccess(request.RequestId);
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestPlayerByCloudKey request)
        {
            var account = Find(request.GameName, request.CloudKey);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Unknown cloud key");
            return new SbCloudResultGotPlayer(request.RequestId, account.Player);
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestSetScore request)
        {
            var account = Authenticate(request.GameName, request.CloudKey, request.Secret);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Wrong cloud key or secret");

            account.Scores[request.ScoreName] = new SbCloudPlayerScore { Player = account.Player, Value = request.Value, TimeUtc = DateTime.UtcNow };
            return new SbCloudResultSuccess(request.RequestId);
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreByPlayer request)
        {
            var account = Find(request.GameName, request.PlayerId);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Unknown player");
            return new SbCloudResultGotScore(request.RequestId, request.ScoreName, GetRankedScore(account, request.ScoreName));
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreByCloudKey request)
        {
            var account = Find(request.GameName, request.CloudKey);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Unknown cloud key");
            return new SbCloudResultGotScore(request.RequestId, request.ScoreName, GetRankedScore(account, request.ScoreName));
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoresByPlayer request)
        {
            var account = Find(request.GameName, request.PlayerId);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Unknown player");
            return GetScores(request.RequestId, account);
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoresByCloudKey request)
        {
            var account = Find(request.GameName, request.CloudKey);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Unknown cloud key");
            return GetScores(request.RequestId, account);
        }

        // a page is the ranks Index + 1 to Index + Count of the filtered board
        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreboardByPage request)
        {
            var board = GetBoard(request.GameName, request.ScoreName, request.Filter);
            var index = Math.Min(request.Index, board.Count);
            var page = board.GetRange(index, Math.Min(request.Count, board.Count - index));
            return new SbCloudResultGotScoreboard(request.RequestId, request.ScoreName, page);
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreboardByCloudKeys request)
        {
            var ids = new HashSet<int>();
            foreach (var key in request.CloudKeys)
            {
                var account = Find(request.GameName, key);
                if (account != null)
                    ids.Add(account.Player.Id);
            }
            return GetScoreboard(request.RequestId, request.GameName, request.ScoreName, ids);
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreboardByPlayers request)
        {
            return GetScoreboard(request.RequestId, request.GameName, request.ScoreName, new HashSet<int>(request.PlayerIds));
        }

        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestSetBlob request)
        {
            var account = Authenticate(request.GameName, request.CloudKey, request.Secret);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Wrong cloud key or secret");

            // the data stays compressed as the client sent it, and goes back so
            var blob = new SbCloudBlob { Index = request.BlobIndex, Data = request.Blob, LastId = _nextBlobId++ };
            account.Blobs[blob.Index] = blob;
            return new SbCloudResultSetBlob(request.RequestId, blob.LastId);
        }

        // Blob null: nothing at the index newer than the caller's last known blob
        public SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestBlob request)
        {
            var account = Authenticate(request.GameName, request.CloudKey, request.Secret);
            if (account == null)
                return new SbCloudResultFailed(request.RequestId, "Wrong cloud key or secret");

            SbCloudBlob blob;
            if (!account.Blobs.TryGetValue(request.BlobIndex, out blob) || blob.LastId == request.LastKnownBlobId)
                return new SbCloudResultGotBlob(request.RequestId, null);
            return new SbCloudResultGotBlob(request.RequestId, blob);
        }

        #endregion
    }
}
