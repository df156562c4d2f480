using System.Linq;
using Brarator.Unity;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The super-user jobs from the client start as the stand-in's staff account (Admin); the same buttons as a normal player (Tester).
    /// </summary>
    public class SuperUserJobsTests
    {
        private static ClientBoot LoggedIn(string name, string password)
        {
            var client = new ClientBoot(true);
            client.LogIn(name, password);
            return client;
        }

        private static void OpenPlayerAdmin(ClientBoot client)
        {
            client.Run("click DungeonHudPanel.DirePanelBase_MyPlayer false", "click PlayerInspectPanel.OnClick_SuperUserActions");
        }

        [Fact]
        public void Player_admin_adds_money_after_confirm()
        {
            using (var client = LoggedIn("Admin", "admin123"))
            {
                OpenPlayerAdmin(client);
                client.Run("click PlayerSuperUserPanel.OnClick_SuperAddMoney", "click NumberEntryPanel.OnClick_5", "click NumberEntryPanel.OnClick_0",
                    "click NumberEntryPanel.OnClick_0", "click NumberEntryPanel.OnClick_Submit");

                Assert.Equal("Add Money | 500\n\nAdd this money to Admin?", client.WaitForPopup("Add Money"));
                client.Run("click PopupPanel.OnClick_Accept");
                Assert.Equal("SuperAddMoneyRequest PlayerId=" + ClientManager.MyPlayer.Id + " Amount=500", client.Request("SuperAddMoneyRequest"));
            }
        }

        [Fact]
        public void Admin_amount_out_of_range_is_ignored()
        {
            using (var client = LoggedIn("Admin", "admin123"))
            {
                OpenPlayerAdmin(client);
                client.Run("click PlayerSuperUserPanel.OnClick_SuperRemoveMoney");
                client.Run("10000000".Select(d => "click NumberEntryPanel.OnClick_" + d).ToArray());
                client.Run("click NumberEntryPanel.OnClick_Submit");
                client.Player.Wait(0.3f);

                Assert.Null(client.Panel<NumberEntryPanel>());
                Assert.Empty(client.Player.Popups);
                Assert.DoesNotContain("] Super", client.Requests());
            }
        }

        [Fact]
        public void Fighter_admin_clones_the_fighter()
        {
            using (var client = LoggedIn("Admin", "admin123"))
            {
                client.Run("click DungeonHudPanel.DirePanelBase_MyFighters false", "click FighterButton#1.OnClick", "click FighterInspectPanel.OnClick_ShowActions",
                    "click FighterActionsPanel.OnClick_SuperUser", "click FighterSuperUserPanel.OnClick_Clone");

                var fighter = PanelManager.GetPanel<FighterActionsPanel>().TitleText.text;
                Assert.Equal("SuperFighterCloneRequest FighterId=" + ClientManager.Client.Fighters.Values.Single(f => f.Name == fighter).Id,
                    client.Request("SuperFighterCloneRequest"));
            }
        }

        [Fact]
        public void Item_admin_clones_the_item()
        {
            using (var client = LoggedIn("Admin", "admin123"))
            {
                client.Run("click DungeonHudPanel.DirePanelBase_MyItems false", "click ItemButton#1.OnClick_Inspect",
                    "click ItemActionsPanel.OnClick_SuperUser", "click ItemSuperUserPanel.OnClick_Clone");

                var item = PanelManager.GetPanel<ItemActionsPanel>().TitleText.text;
                Assert.Equal("SuperItemCloneRequest ItemId=" + ClientManager.MyPlayer.Items.Values.Single(i => i.Name == item).Id,
                    client.Request("SuperItemCloneRequest"));
            }
        }

        [Fact]
        public void Guild_admin_clears_the_motd_after_confirm()
        {
            using (var client = LoggedIn("Admin", "admin123"))
            {
                client.Run("click DungeonHudPanel.DirePanelBase_Guilds false", "click GuildButton#2.OnClick");
                client.Run("click GuildActionsPanel.OnClick_SuperClearMOTD");

                Assert.StartsWith("Clear Guild MOTD | Really clear <", client.WaitForPopup("Clear Guild MOTD"));
                client.Run("click PopupPanel.OnClick_Accept");
                Assert.StartsWith("SuperGuildClearMotdRequest GuildId=", client.Request("SuperGuildClearMotdRequest"));
            }
        }

        [Fact]
        public void Super_user_actions_do_nothing_for_a_normal_player()
        {
            using (var client = LoggedIn("Tester", "tester123"))
            {
                OpenPlayerAdmin(client);
                client.Run("click PlayerSuperUserPanel.OnClick_SuperBan", "click PlayerSuperUserPanel.OnClick_SuperSilence",
                    "click PlayerSuperUserPanel.OnClick_SuperAddMoney", "click NumberEntryPanel.OnClick_5", "click NumberEntryPanel.OnClick_Submit",
                    "click DungeonHudPanel.DirePanelBase_MyFighters false", "click FighterButton#1.OnClick", "click FighterInspectPanel.OnClick_ShowActions",
                    "click FighterActionsPanel.OnClick_SuperUser", "click FighterSuperUserPanel.OnClick_Clone");
                client.Player.Wait(0.3f);

                Assert.NotNull(client.Panel<FighterSuperUserPanel>());
                Assert.Empty(client.Player.Popups);
                Assert.DoesNotContain("] Super", client.Requests());
            }
        }

        [Fact]
        public void Magical_spell_is_sent_as_typed()
        {
            using (var client = LoggedIn("Tester", "tester123"))
            {
                client.Run("click DungeonHudPanel.DirePanelBase_MyPlayer false", "click PlayerInspectPanel.OnClick_MagicalSpell",
                    "type TextEntryPanel.SbInput abracadabra", "click TextEntryPanel.OnClick_Submit");

                Assert.Equal("SubmitMagicalSpellRequest MagicalSpell=\"abracadabra\"", client.Request("SubmitMagicalSpellRequest"));
            }
        }

        [Fact]
        public void Empty_spell_fails()
        {
            using (var client = LoggedIn("Tester", "tester123"))
            {
                client.Run("click DungeonHudPanel.DirePanelBase_MyPlayer false", "click PlayerInspectPanel.OnClick_MagicalSpell",
                    "click TextEntryPanel.OnClick_Submit");

                Assert.StartsWith("Cast Spell Failed | That is not a magical spell!", client.WaitForPopup("Cast Spell Failed"));
                Assert.DoesNotContain("] SubmitMagicalSpellRequest", client.Requests());
            }
        }
    }
}
