/*
 * Wraps an authentication failure message as a game event on the Debug chat filter; its log line
 * is the message after a fixed failure prefix.
 */
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class AuthFailedEventArgs : GameEventArgs
    {
        public readonly string Message;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public AuthFailedEventArgs(string message)
        {
            Message = message;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("Authentication Failed: " + Message);
        }
    }
}
