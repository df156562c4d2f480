// Stand-in for the game server's world (stubs/PitServer): what the mail, chat, social and quest jobs meet on
// log-in besides the rest of the world: a notice from the server (no sender), the guild mail the player sent to
// their own guild (so it comes from the player), a friend online to chat with, a title of Rival's, the solo
// quest under way and the guild quest done.
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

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
            player.QuestTracker.Set(Quests.Values.First(o => o.QuestType == PitQuestType.Solo), FighterAiType.Minion, 4);
            player.Guild.QuestTracker.Complete(Quests.Values.First(o => o.QuestType == PitQuestType.Guild));
        }

        #endregion
    }
}
