using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using NUtility.Shared.Network;
using ThePit.Logic.Players;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// Social jobs from the client's start, and their errors.
    /// </summary>
    public class SocialJobsTests : ClientBoot
    {
        private void Search(string name)
        {
            Run("click DungeonHudPanel.DirePanelBase_Search false", "click SearchPanel.OnClick_PlayersByName", "type SelectAlphaNumericPanel.SbInput " + name);
            Run("click " + Target<SbTextInput>(o => o == Panel<SelectAlphaNumericPanel>().SbInput) + ".Submit");
        }

        private void Inspect(string name)
        {
            Search(name);
            Assert.Equal("PlayerSearchRequest Filter=\"" + name + "\" Page=0", Request("PlayerSearchRequest"));
            WaitForText("PlayerListPanel", "Title: " + name);
            Run("click " + Target<PlayerButton>(o => o.Title.text == name) + ".OnClick");
            Assert.Equal(name, Panel<PlayerInspectPanel>().PlayerName.text);
        }

        [Fact]
        public void FindPlayers_ByName_ListsThem()
        {
            Search("wan");

            Assert.Equal("PlayerSearchRequest Filter=\"wan\" Page=0", Request("PlayerSearchRequest"));
            WaitForText("PlayerListPanel", "Title: Wanderer");
            Assert.Contains("TitleText: Search Players", Player.Dump("PlayerListPanel"));
        }

        [Fact]
        public void InspectAPlayer_AndSetMyTitle()
        {
            Inspect("Rival");
            Assert.Equal("<Recruiters>", Panel<PlayerInspectPanel>().GuildTitle.text);

            Run("click DungeonHudPanel.DirePanelBase_MyPlayer false", "click PlayerInspectPanel.OnClick_Titles");
            var me = OnServer;
            Assert.Equal("InspectPlayerRequest PlayerId=" + me.Id, Request("InspectPlayerRequest"));
            Run("click " + Target<DireButton>(o => o.ButtonTextNoSubtitle.text == "Pit Fighter") + ".OnClick");
            Assert.Equal("SetTitleRequest PlayerId=" + me.Id + " Title=\"Pit Fighter\"", Request("SetTitleRequest"));
        }

        [Fact]
        public void FriendAndIgnore_AndTheFriendsList()
        {
            Inspect("Rival");
            Run("click PlayerInspectPanel.OnClick_ToggleWatched", "click PlayerInspectPanel.OnClick_ToggleIgnore");

            var rival = Server.World.Rival.Id;
            Assert.Equal("PlayerFriendRequest PlayerId=" + rival, Request("PlayerFriendRequest"));
            Assert.Equal("PlayerIgnoreRequest PlayerId=" + rival, Request("PlayerIgnoreRequest"));
            Run("click SearchPanel.OnClick_MyFriends");
            Assert.Contains("TitleText: My Friends List", Player.Dump("PlayerListPanel"));
            Assert.Contains("Title: Wanderer", Player.Dump("PlayerListPanel"));
        }

        [Fact]
        public void EmptyNameSearch_Fails()
        {
            Search("!!");

            Assert.Equal("Search Failed | Invalid Player Name Search", Popup());
            Assert.DoesNotContain("PlayerSearchRequest", Requests());
        }

        [Theory]
        [InlineData(false, "Friend Player Failed | You are already your own best friend!")]
        [InlineData(true, "Friend Player Failed | You are already friends with 30 players!")]
        public void FriendingYourself_OrWithAFullList_Fails(bool fullList, string popup)
        {
            if (fullList)
            {
                var me = OnServer;
                while (!me.Social.IsFriendsFull)
                {
                    me.Social.SetIsFriend(new PitPlayer(true) { Id = Server.World.NextId(), Name = "Fan" + me.Social.Friends.Count() }, true);
                }
                me.Social.SendTo(Server.Sessions.Single(), new HashSet<ISbNetSendable>());
                Assert.True(Player.WaitUntil(() => ClientManager.MyPlayer.Social.IsFriendsFull, 5f));
                Inspect("Rival");
            }
            else
            {
                Run("click DungeonHudPanel.DirePanelBase_MyPlayer false");
            }
            Run("click PlayerInspectPanel.OnClick_ToggleWatched");

            Assert.StartsWith(popup, Popup());
            Assert.DoesNotContain("PlayerFriendRequest", Requests());
        }
    }
}
