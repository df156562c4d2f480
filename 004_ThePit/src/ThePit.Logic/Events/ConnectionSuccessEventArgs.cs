/*
 * Signals a successful connection as a Debug-filtered game event that keeps the connected client;
 * its log line is fixed text that does not depend on either client.
 */
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class ConnectionSuccessEventArgs : GameEventArgs
    {
        public readonly IPitClient Client;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ConnectionSuccessEventArgs(IPitClient client)
        {
            Client = client;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("Connection Success!");
        }
    }
}
