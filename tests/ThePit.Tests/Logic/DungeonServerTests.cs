using System;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using Xunit;

namespace ThePit.Tests.Logic
{
    /// <summary>Who may enter a dungeon, and the checks a loaded spawn point passes.</summary>
    public class DungeonServerTests
    {
        [Theory]
        [InlineData("nobody", false, null, false)]
        [InlineData("ai", true, "Red Key", true)]
        [InlineData("staff", true, null, true)]
        [InlineData("player", false, null, true)]
        [InlineData("player", false, "Red Key", false)]
        [InlineData("keyHolder", false, "Red Key", true)]
        [InlineData("keyHolder", true, null, false)]
        [InlineData("listed", true, null, true)]
        [InlineData("listedGuild", true, null, true)]
        public void HasAccessLetsInAiStaffKeyHoldersAndTheWhitelisted(string who, bool locked, string gateKey, bool access)
        {
            var server = new PitDungeon(true).Server;
            server.IsLocked = locked;
            server.RequiredGateKey = gateKey;
            server.AccessWhitelist = "Someone, ALICE ";
            server.GuildWhitelist = "the band";

            PitPlayer player = who == "nobody" ? null : new PitPlayer(true) { Name = who == "listed" ? "Alice" : "Bob" };
            if (who == "ai")
                player.Faction = DireFaction.Pirates;
            if (who == "staff")
                player.SuperUser = true;
            if (who == "keyHolder")
                player.Keychain.Add("Red Key");
            if (who == "listedGuild")
                player.Guild = new PitGuild { Name = "The Band" };

            Assert.Equal(access, server.HasAccess(player));
        }

        [Theory]
        [InlineData("faction", "Invalid spawn point (Bad Faction) at Node 1")]
        [InlineData("aiType", "Invalid spawn point (Bad AI Type) at Node 1")]
        [InlineData("shortTitle", "Invalid OnKillTitle (Too Short) on Node 1 (Ab)")]
        [InlineData("longTitle", "Invalid OnKillTitle (Too Long) on Node 1 (Slayer of the endless pit)")]
        [InlineData("minionKey", "Invalid OnKillGateKey (Officer+ Required) on Node 1(Red key)")]
        [InlineData("shortLeaderName", "Invalid LeaderNameOverride (Too Short) on Node 1 (A)")]
        [InlineData("leaderSex", "Invalid LeaderSexOverride (Succubus cannot be Male) on Node 1")]
        [InlineData("minionSex", "Invalid MinionSexOverride (GiantFire cannot be Female) on Node 1")]
        public void ValidateRejectsABadSpawnPoint(string fault, string message)
        {
            var spawn = new PitSpawnPoint { Faction = DireFaction.Pirates, AiType = FighterAiType.Officer, OnKillTitle = "slayer" };
            switch (fault)
            {
                case "faction": spawn.Faction = DireFaction.NULL; break;
                case "aiType": spawn.AiType = FighterAiType.NULL; break;
                case "shortTitle": spawn.OnKillTitle = "ab"; break;
                case "longTitle": spawn.OnKillTitle = "slayer of the endless pit"; break;
                case "minionKey": spawn.AiType = FighterAiType.Minion; spawn.OnKillGateKey = "red key"; break;
                case "shortLeaderName": spawn.LeaderNameOverride = "a"; break;
                case "leaderSex": spawn.LeaderRaceOverride = RaceType.Succubus; spawn.LeaderSexOverride = SexType.Male; break;
                case "minionSex": spawn.MinionRaceOverride = RaceType.GiantFire; spawn.MinionSexOverride = SexType.Female; break;
            }
            Assert.Equal(message, Assert.Throws<Exception>(() => spawn.Validate("Node 1")).Message);
        }

        [Theory]
        [InlineData(FighterAiType.Officer, 0, 1, "Slayer")]
        [InlineData(FighterAiType.Minion, 40, 16, null)]
        public void ValidateTidiesAGoodSpawnPoint(FighterAiType aiType, int wander, int wanderAfter, string titleAfter)
        {
            var spawn = new PitSpawnPoint { Faction = DireFaction.Pirates, AiType = aiType, MaxWanderDistance = wander, OnKillTitle = "slayer",
                LeaderRaceOverride = RaceType.Succubus, LeaderSexOverride = SexType.Female };
            spawn.Validate("Node 1");
            Assert.Equal(wanderAfter, spawn.MaxWanderDistance);
            Assert.Equal(titleAfter, spawn.OnKillTitle);
        }
    }
}
