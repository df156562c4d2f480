/*
 * Requests a popup with a title and body text, raised as a Debug-filtered game event; its log line
 * shows both after a fixed popup tag.
 */
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class ShowPopupEventArgs : GameEventArgs
    {
        public readonly string Title;
        public readonly string Text;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ShowPopupEventArgs(string title, string text)
        {
            Title = title;
            Text = text;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("[POPUP] ");
            sb.Append(Title);
            sb.Append(": ");
            sb.Append(Text);
        }
    }
}
