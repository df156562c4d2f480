using System;
using System.Linq;
using System.Text.RegularExpressions;
using Brarator.Unity;
using TMPro;
using UnityEngine.EventSystems;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// Chat jobs from the client's start: the stand-in echoes each line as ShowChat.
    /// </summary>
    public class ChatJobsTests : ClientBoot
    {
        private ChatInputBar Input => Panel<ChatPanel>().Input;

        private void Say(string text)
        {
            Run("type ChatInputBar.InputControl " + text);
            Run("click " + Target<SbTextInput>(o => o == Input.InputControl) + ".Submit");
        }

        [Fact]
        public void Chat_OnTheGuildChannel_ShowsTheEchoedLine()
        {
            Run("click DungeonHudPanel.DirePanelBase_Chat false");
            Run("click ChatInputBar.OnClick_SelectChannel", "click SelectChatChannelPanel.OnClick_Guild");
            Assert.Equal("Guild Chat", Input.ChannelButtonText.text);
            Say("Hello guild!");

            Assert.Equal("ChatRequest Channel=Guild Text=\"Hello guild!\"", Request("ChatRequest"));
            Assert.Equal(string.Empty, Input.InputControl.Text);
            WaitForText("ChatPanel", "[GUILD] <link><#000000>[Tester]</color></link>: Hello guild!");
        }

        [Fact]
        public void PrivateChat_FromThePlayerList_ThenReplyAndLink()
        {
            Run("click DungeonHudPanel.DirePanelBase_Chat false");
            WaitForText("ChatPanel", "PlayerNameText: Wanderer");
            var wanderer = Object<ChatPanelPlayerButton>(o => o.PlayerNameText.text == "Wanderer");
            wanderer.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right });
            Assert.Equal("/Wanderer ", Input.InputControl.Text);
            Say("/Wanderer Fancy a raid?");
            Assert.Equal("ChatRequest Channel=World Text=\"/Wanderer Fancy a raid?\"", Request("ChatRequest"));
            WaitForText("ChatPanel", "[PRIVATE] <link><#000000>[Tester]</color></link>-><link><#000000>[Wanderer]</color></link>: Fancy a raid?");

            Run("click ChatInputBar.OnClick_Reply");
            Assert.Equal("/Wanderer ", Input.InputControl.Text);
            Run("click " + Target<ChatPanelPlayerButton>(o => o == wanderer) + ".OnClick", "click PlayerInspectPanel.OnClick_LinkInChat");
            Assert.Equal("/Wanderer  [PLAYER#" + Server.World.Wanderer.Id + "]", Input.InputControl.Text);
            Run("click " + Target<SbTextInput>(o => o == Input.InputControl) + ".Submit");
            Assert.True(Player.WaitUntil(() => DireChatManager.GetLastEvents(Input.Filters, 1).First().LinkObjects.Contains(ClientManager.Client.Players.Get(Server.World.Wanderer.Id)), 5f));
        }

        [Fact]
        public void ChatLinks_ClickedInTheLine_InspectThePlayerAndTheDungeon()
        {
            Run("click DungeonHudPanel.DirePanelBase_Chat false");
            Say("[PLAYER#" + Server.World.Wanderer.Id + "] [DUNGEON#" + Server.World.Dungeon.Id + "] https://pit.example/Guide?Id=7");
            WaitForText("ChatPanel", "[The Pit]");
            Func<ChatPanelLine, bool> sent = o => o.GetComponent<TextMeshProUGUI>().text.Contains("[The Pit]");
            var shown = Regex.Replace(Object(sent).GetComponent<TextMeshProUGUI>().text, "<[^>]+>", string.Empty);

            Run("click " + Target(sent) + ".OnPointerClick " + shown.IndexOf("[Wanderer]") + ", 0");
            Assert.Contains("PlayerName: Wanderer", Player.Dump("PlayerInspectPanel"));
            Run("click " + Target(sent) + ".OnPointerClick " + shown.IndexOf("[The Pit]") + ", 0");
            Assert.Contains("TitleText: The Pit", Player.Dump("DungeonActionsPanel"));
            Run("click " + Target(sent) + ".OnPointerClick " + shown.IndexOf("[LINK") + ", 0");
            Assert.Equal("https://pit.example/Guide?Id=7", Panel<WebBrowserPanel>().Url);
        }

        [Fact]
        public void Chat_OnTheBattleChannel_OutOfBattle_Fails()
        {
            Run("click DungeonHudPanel.DirePanelBase_Chat false");
            Run("click ChatInputBar.OnClick_SelectChannel", "click SelectChatChannelPanel.OnClick_Battle");
            Say("Anyone here?");

            Assert.Equal("Chat Message Failed | You are not in a battle!", Popup());
            Assert.DoesNotContain("ChatRequest", Requests());
        }
    }
}
