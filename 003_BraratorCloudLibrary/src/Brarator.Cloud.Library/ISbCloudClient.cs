/*
 * Declares the client contract for a cloud service that holds players, named scores and indexed
 * byte blobs, plus the time filter for paged scoreboards. Init opens the connection and queues the
 * init request carrying the key, name and secret. Every other call returns a request object whose
 * status and result are filled in later, so callers poll it instead of blocking.
 */
using System;
using NUtility.Shared.Network;

namespace Brarator.Cloud.Library
{
    /// <summary>
    /// Time window for a paged scoreboard; the client only copies it into
    /// SbCloudRequestScoreboardByPage and never interprets it.
    /// </summary>
    public enum CloudTimeFilter
    {
        All,
        Day,
        Week,
        Month,
        Year
    }

    public interface ISbCloudClient : IDisposable
    {
        bool IsConnected { get; }
        bool IsConnecting { get; }
        bool IsInitialized { get; }
        SbCloudPlayer MyPlayer { get; }

        void Disconnect();
        void Disconnect(SbNetDisconnectReason reason);
        SbCloudRequestInit Init(string hostname, int port, string myCloudKey, string myPlayerName, string mySecret);
        SbCloudRequestPlayerByCloudKey GetPlayer(string cloudKey);
        SbCloudRequestScoresByCloudKey GetAllScores(string cloudKey);
        SbCloudRequestScoresByPlayer GetAllScores(SbCloudPlayer player);
        SbCloudRequestScoreboardByPage GetScoreboard(string scoreName, int index, int count, CloudTimeFilter filter);
        SbCloudRequestScoreboardByCloudKeys GetScoreboard(string scoreName, string[] cloudKeys);
        SbCloudRequestScoreboardByPlayers GetScoreboard(string scoreName, SbCloudPlayer[] players);
        SbCloudRequestScoreByCloudKey GetScore(string scoreName, string cloudKey);
        SbCloudRequestScoreByPlayer GetScore(string scoreName, SbCloudPlayer player);
        /// <summary>
        /// This overload has no player argument and looks up the caller's own score through
        /// MyPlayer.
        /// </summary>
        SbCloudRequestScoreByPlayer GetScore(string scoreName);
        SbCloudRequestAddCloudKey AddCloudKey(string newCloudKey);
        SbCloudRequestSetScore SetScore(string scoreName, int value);
        SbCloudRequestSetBlob SetBlob(int blobIndex, byte[] blob);
        SbCloudRequestBlob TryGetBlob(int blobIndex, int lastKnownBlobId);
    }
}
