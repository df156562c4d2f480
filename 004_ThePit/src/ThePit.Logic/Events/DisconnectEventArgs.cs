/*
 * Signals that a client disconnected as a Debug-filtered game event, keeping both the client and
 * the network layer's disconnect reason.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class DisconnectEventArgs : GameEventArgs
    {
        public readonly IPitClient Client;
        public readonly SbNetDisconnectReason Reason;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public DisconnectEventArgs(IPitClient client, SbNetDisconnectReason reason)
        {
            Client = client;
            Reason = reason;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // String concatenation writes the reason enum by its member name after the fixed
            // prefix.
            sb.Append("Disconnected: " + Reason);
        }
    }
}
