using System.Collections.Generic;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using Xunit;

namespace ThePit.Tests.Logic
{
    /// <summary>ChatLinkHelper: the link an object writes and the links found in chat text.</summary>
    public class ChatLinkTests
    {
        private class Recorder : IChatLinkHandler
        {
            public readonly List<string> Found = new List<string>();
            public void OnUrl(string url, int index, int length) => Found.Add("url " + url + " @" + index + "+" + length);
            public void OnPlayer(int id, int index, int length) => Found.Add("player " + id + " @" + index + "+" + length);
            public void OnFighter(int id, int index, int length) => Found.Add("fighter " + id + " @" + index + "+" + length);
            public void OnItem(int id, int index, int length) => Found.Add("item " + id + " @" + index + "+" + length);
            public void OnGuild(int id, int index, int length) => Found.Add("guild " + id + " @" + index + "+" + length);
            public void OnDungeon(int id, int index, int length) => Found.Add("dungeon " + id + " @" + index + "+" + length);
            public void OnQuest(int id, int index, int length) => Found.Add("quest " + id + " @" + index + "+" + length);
            public void OnSquad(int id, int index, int length) => Found.Add("squad " + id + " @" + index + "+" + length);
        }

        [Fact]
        public void EachObjectWritesItsOwnLink()
        {
            PitConstants.ServerId = 1; // read by the armory url an id sets; the Sync command sets it in the game
            Assert.Equal("[PLAYER#3]", new PitPlayer(false) { Id = 3 }.ChatLink);
            Assert.Equal("[FIGHTER#4]", new PitFighter(false) { Id = 4 }.ChatLink);
            Assert.Equal("[ITEM#5]", new WeaponItem { Id = 5 }.ChatLink);
            Assert.Equal("[GUILD#6]", new PitGuild { Id = 6 }.ChatLink);
            Assert.Equal("[DUNGEON#7]", new PitDungeon(false) { Id = 7 }.ChatLink);
            Assert.Equal("[SQUAD#8]", ChatLinkHelper.GetLink(new PitSquad(false) { Id = 8 }));
        }

        [Theory]
        [InlineData("see [item#12] and [PLAYER#3]!", false, "player 3 @18+10|item 12 @4+9")]
        [InlineData("[QUEST#1] [SQUAD#2] [DUNGEON#3] [GUILD#4] [FIGHTER#5]", false, "fighter 5 @42+11|guild 4 @32+9|dungeon 3 @20+11|quest 1 @0+9|squad 2 @10+9")]
        [InlineData("[ITEM#x] [ITEM#7]", false, "")]
        [InlineData("[ITEM#1][ITEM#2][ITEM#3][ITEM#4][ITEM#5][ITEM#6][ITEM#7][ITEM#8][ITEM#9]", false,
            "item 1 @0+8|item 2 @8+8|item 3 @16+8|item 4 @24+8|item 5 @32+8|item 6 @40+8|item 7 @48+8|item 8 @56+8")]
        [InlineData("go to https://pit.example/x now [ITEM#2]", true, "url https://pit.example/x @6+21|item 2 @32+8")]
        [InlineData("go to https://pit.example/x now", false, "")]
        public void DiscoverFindsUpToEightLinksAndOptionallyUrls(string text, bool testUrls, string found)
        {
            var recorder = new Recorder();
            ChatLinkHelper.Discover(text, recorder, testUrls);
            Assert.Equal(found, string.Join("|", recorder.Found));
        }
    }
}
