/*
 * Server-side contract with one Execute overload per client request type. Each overload gets the
 * session the request came in on and returns the result to reply with. ISbCloudServerSession
 * extends a network session with Send, so a result can be pushed back to that same client.
 */
using NUtility.Shared.Logging;
using NUtility.Shared.Network;

namespace Brarator.Cloud.Library
{
    /// <summary>
    /// Status of a client request as SbCloudClient sets it. A request is Pending once sent, and
    /// becomes Success or Failed when the server's reply arrives. It is Error when validation or
    /// the connection check fails locally, and Ignored when SetBlob skips a blob identical to the
    /// last one sent.
    /// </summary>
    public enum SbCloudRequestStatus
    {
        Error,
        Pending,
        Success,
        Ignored,
        Failed
    }

    public interface ISbCloudServer
    {
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestPlayerByCloudKey request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestInit request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestAddCloudKey request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreboardByPage request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreboardByPlayers request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreboardByCloudKeys request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestSetScore request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestSetBlob request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestBlob request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoresByPlayer request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoresByCloudKey request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreByCloudKey request);
        SbCloudRequestResult Execute(ISbCloudServerSession session, SbCloudRequestScoreByPlayer request);
        
    }

    /// <summary>
    /// Session type the server replies through.
    /// </summary>
    public interface ISbCloudServerSession : ISbNetSession
    {
        void Send(SbCloudRequestResult result);
    }
}
