/*
 * Abstract base for game events: each supplies a chat filter and log-message writer.
 */
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
	public abstract class GameEventArgs
	{
		public bool DelayPrint;

		public abstract ChatFilterType Filter { get; }

		public abstract void GetLogMessage(IPitClient client, IGameEventStringBuilder sb);
	}
}
