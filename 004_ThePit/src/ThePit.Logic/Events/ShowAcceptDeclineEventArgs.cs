/*
 * Describes an accept/decline prompt made of a cost, a title, body text and two prepared client
 * requests. Accept and Decline send the matching request over the client's network connection. The
 * log line shows only the title and text.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Network;

namespace ThePit.Logic.Events
{
    public class ShowAcceptDeclineEventArgs : GameEventArgs
    {
        public readonly int Cost;
        public readonly string Title;
        public readonly string Text;
        public readonly ClientRequest AcceptRequest;
        public readonly ClientRequest DeclineRequest;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ShowAcceptDeclineEventArgs(int cost, string title, string text, ClientRequest acceptRequest, ClientRequest declineRequest)
        {
            Cost = cost;
            Title = title;
            Text = text;
            AcceptRequest = acceptRequest;
            DeclineRequest = declineRequest;
        }

        public void Accept(IPitClient client)
        {
            // Nothing is sent when the client or this choice's request is null, so a prompt can
            // leave either side without a request.
            if (client != null && AcceptRequest != null) client.Net.Send(AcceptRequest);
        }

        public void Decline(IPitClient client)
        {
            if (client != null && DeclineRequest != null) client.Net.Send(DeclineRequest);
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("[ACCEPT/DECLINE] ");
            sb.Append(Title);
            sb.Append(": ");
            sb.Append(Text);
        }
    }
}
