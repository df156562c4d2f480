using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// Quest job J55 from the client's start: the quest list by kind, and a story asked of the server once.
    /// </summary>
    public class QuestJobsTests : MailChatSocialBase
    {
        [Fact]
        public void J55_QuestsByKind_AndAStoryAskedOnce()
        {
            Run("click DungeonHudPanel.DirePanelBase_MyQuests false");
            Assert.Contains("QuestNameText: Clear the Cellar", Player.Dump("QuestListPanel"));
            Assert.DoesNotContain("Hold the Line", Player.Dump("QuestListPanel"));
            Run("click QuestListPanel.OnClick_ToggleGuild");
            Assert.Contains("QuestNameText: Hold the Line", Player.Dump("QuestListPanel"));
            Run("click QuestListPanel.OnClick_ToggleCommunity");
            Assert.Contains("QuestNameText: The Long Crusade", Player.Dump("QuestListPanel"));

            Run("click QuestButton#1.OnClick", "click QuestInspectPanel.OnClick_Story");
            var quest = Server.World.Quests.Values.Single(o => o.Name == "The Long Crusade");
            Assert.Equal("InspectQuestRequest QuestId=" + quest.Id, Request("InspectQuestRequest"));
            WaitForText("StoryPanel", "StoryText: " + quest.Story);
            Run("click StoryPanel.OnClick_Close", "click QuestInspectPanel.OnClick_Story");
            Assert.Contains("StoryText: " + quest.Story, Player.Dump("StoryPanel"));
            Assert.Single(Regex.Matches(Requests(), "InspectQuestRequest"));
        }
    }
}
