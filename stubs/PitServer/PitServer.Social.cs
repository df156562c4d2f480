// Stand-in for the game server (stubs/PitServer): a chat line "/Name text" is echoed back as a private
// message to that player, as the chat log and the reply list of the client show private chat.
using ThePit.Logic;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Stubs.Server
{
    public partial class PitServer
    {
        #region Chat

        private void SetPrivateTarget(ShowChatCommand command)
        {
            if (!command.Text.StartsWith("/"))
            {
                return;
            }
            int space = command.Text.IndexOf(' ');
            PitPlayer target = _world.FindPlayer(space < 0 ? command.Text.Substring(1) : command.Text.Substring(1, space - 1));
            if (target != null)
            {
                command.Channel = ChatFilterType.Private;
                command.Text = space < 0 ? string.Empty : command.Text.Substring(space + 1);
                command.SetTargetPlayer(target);
            }
        }

        #endregion
    }
}
