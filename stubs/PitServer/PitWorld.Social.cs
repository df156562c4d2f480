// Stand-in for the game server's world (stubs/PitServer): what the mail, chat and social jobs meet on log-in
// besides the rest of the world: a notice from the server (no sender), the guild mail the player sent to
// their own guild (so it comes from the player), a friend online to chat with, and a title of Rival's.
using ThePit.Logic.Players;

namespace ThePit.Stubs.Server
{
    public partial class PitWorld
    {
        #region Social

        private void AddSocial(PitPlayer player)
        {
            Wanderer.OnlineStatus.IsOnline = true;
            Rival.Titles.Add("Raid Leader");
            SendMail(player, null, "Server maintenance", "The Pit closes for maintenance at dawn.", 0, null);
            SendMail(player, player, "Guild meeting", "To all of " + player.Guild.Name + ": we meet at the tavern.", 0, null);
        }

        #endregion
    }
}
