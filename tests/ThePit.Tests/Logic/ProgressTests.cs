using System;
using ThePit.Logic;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using Xunit;

namespace ThePit.Tests.Logic
{
    /// <summary>Timers (PitTimeComponent) and quest progress (QuestTracker).</summary>
    public class ProgressTests
    {
        [Theory]
        [InlineData(60, 15, 0, true, 0.75f, 15)]
        [InlineData(60, 0, 30, true, 0.5f, 30)]
        [InlineData(60, 0, 120, false, 1f, 0)]
        [InlineData(0.05, 0.05, 0, false, 1f, 0)]
        public void ATimerCountsDownAndReportsHowMuchIsDone(double total, double remaining, double startedSecondsAgo, bool active, float done, float left)
        {
            var timer = new PitTimeComponent();
            if (startedSecondsAgo > 0)
                timer.Set(DateTime.UtcNow.AddSeconds(-startedSecondsAgo), total);
            else
                timer.Set(total, remaining);

            Assert.Equal(active, timer.IsActive);
            Assert.Equal(done, timer.PercentComplete, 2);
            Assert.Equal(left, timer.RemainingSeconds, 0);
        }

        [Fact]
        public void QuestProgressCountsKillsUpToTheRequirements()
        {
            PitConstants.ServerId = 1; // read by the chat link and armory url an id sets; the Sync command sets it in the game
            var quest = new PitQuest { Id = 5, QuestType = PitQuestType.Solo, RequiredMinion = 2, RequiredOfficer = 1 };
            var player = new PitPlayer(false);
            QuestTracker tracker = player.QuestTracker;

            Assert.True(tracker.CanIncrement(quest, FighterAiType.Minion));
            Assert.False(tracker.CanIncrement(quest, FighterAiType.Leader));
            Assert.Equal(1, tracker.Increment(quest, FighterAiType.Minion));
            Assert.Equal(2, tracker.Increment(quest, FighterAiType.Minion));
            Assert.False(tracker.CanIncrement(quest, FighterAiType.Minion));
            Assert.False(tracker.HasRequirements(quest));
            Assert.Equal(200f / 3, quest.GetPercentComplete(player.GetProgress(quest)), 3);

            tracker.Increment(quest, FighterAiType.Officer);
            Assert.True(tracker.HasRequirements(quest));
            Assert.False(player.IsQuestComplete(quest));
            tracker.Complete(quest);
            Assert.True(player.IsQuestComplete(quest));
            Assert.False(tracker.CanIncrement(quest, FighterAiType.Officer));
            Assert.Equal(100f, quest.GetPercentComplete(tracker.Get(quest)));

            tracker.Set(quest, FighterAiType.Minion, 0);
            Assert.False(tracker.Contains(quest));
            Assert.Equal(0, tracker.Get(quest, FighterAiType.Minion));
            Assert.Throws<ArgumentNullException>(() => tracker.Increment(null, FighterAiType.Minion));
        }
    }
}
