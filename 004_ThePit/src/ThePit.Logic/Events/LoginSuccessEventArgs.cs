/*
 * Announces a completed login as a game event on the MinorEvent filter rather than Debug, and
 * greets the logged-in player.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
    public class LoginSuccessEventArgs : GameEventArgs
    {
        public readonly PitPlayer MyPlayer;

        public override ChatFilterType Filter { get { return ChatFilterType.MinorEvent; } }

        public LoginSuccessEventArgs(PitPlayer myPlayer)
        {
            MyPlayer = myPlayer;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("Login Success!");
            sb.Append(" Welcome ");
            // With SimpleEventStringBuilder this writes the player's name, or a question mark when
            // the player is null.
            sb.Append(MyPlayer);
            sb.Append("!");
        }
    }
}
