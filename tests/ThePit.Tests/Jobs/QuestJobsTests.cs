using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The quest job from the client's start: the quest list by kind, under way and done, and a story asked of the server once.
    /// </summary>
    public class QuestJobsTests : ClientBoot
    {
        private static string[] Listed()
        {
            return UnityEngine.Object.FindObjectsOfType<QuestButton>().Select(o => o.QuestNameText.text).ToArray();
        }

        [Fact]
        public void QuestsByKind_AndAStoryAskedOnce()
        {
            Run("click DungeonHudPanel.DirePanelBase_MyQuests false");
            Assert.Equal(new[] { "Clear the Cellar" }, Listed());
            Assert.Contains("MinionText: Minion Wins\\n4 / 10", Player.Dump("QuestListPanel"));
            Run("click QuestListPanel.OnClick_ToggleGuild");
            Assert.Empty(Listed());
            Run("click QuestListPanel.OnClick_ToggleComplete");
            Assert.Equal(new[] { "Hold the Line" }, Listed());
            Run("click QuestListPanel.OnClick_ToggleInProgress");
            Assert.Equal(new[] { "Clear the Cellar" }, Listed());
            Run("click QuestListPanel.OnClick_ToggleCommunity");
            Assert.Equal(new[] { "The Long Crusade" }, Listed());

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
