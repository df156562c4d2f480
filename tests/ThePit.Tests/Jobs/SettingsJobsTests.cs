using System.IO;
using Brarator.Unity;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// The settings jobs from the client start: gameplay settings, unlock PvP, local settings and help links, promo code.
    /// </summary>
    public class SettingsJobsTests
    {
        [Fact]
        public void Gameplay_toggle_sends_the_changed_settings()
        {
            using (var client = new ClientBoot(true))
            {
                client.LogIn("Tester", "tester123");
                client.Run("click DungeonHudPanel.DirePanelBase_Settings false", "click SettingsPanel.OnClick_Gameplay",
                    "click SettingsGameplayPanel.OnClick_ToggleChatTimestamps");

                Assert.Equal("SetSettingsRequest ProfanityFilter=True ChatTimestamps=False DungeonCameraSnapback=True AutoJoinBattles=True",
                    client.Request("SetSettingsRequest"));
            }
        }

        [Theory]
        [InlineData("SettingsGameplayPanel.OnClick_ToggleFilterProfanity")]
        [InlineData("SettingsPanel.OnClick_EnterPromoCode")]
        public void Settings_without_login_ask_to_log_in(string button)
        {
            using (var client = new ClientBoot(true))
            {
                client.Run("click MotdPanel.DirePanelBase_Settings false");
                if (button.StartsWith("SettingsGameplayPanel"))
                {
                    client.Run("click SettingsPanel.OnClick_Gameplay");
                }
                client.Run("click " + button);

                Assert.StartsWith("Login Required | Please log in to the game first!", client.WaitForPopup("Login Required"));
                Assert.Empty(client.Requests());
            }
        }

        [Fact]
        public void Unlock_PvP_is_confirmed_then_sent()
        {
            using (var client = new ClientBoot(true))
            {
                client.CreateAccountAndLogIn("Newbie", "newbie123");
                client.Run("click DungeonHudPanel.DirePanelBase_Settings false", "click SettingsPanel.OnClick_Gameplay",
                    "click SettingsGameplayPanel.OnClick_ToggleUnlockPvP", "click UnlockPvPPanel.OnClick_UnlockPvP");

                Assert.Equal("Unlock PvP | Unlock Player vs Player on this account? | Costs 3,000 Silvers", client.WaitForPopup("Unlock PvP"));
                client.Run("click PopupPanel.OnClick_Accept");
                Assert.Equal("UnlockPvPRequest", client.Request("UnlockPvPRequest"));
            }
        }

        [Theory]
        [InlineData(false, 25000, "PvP Unlocked | Player vs Player is already unlocked!")]
        [InlineData(true, 2999, "Unlock PvP | That costs 3,000 Silvers!\n(You only have 2,999)")]
        public void Unlock_PvP_twice_or_without_silvers_is_refused(bool newAccount, int money, string popup)
        {
            using (var client = new ClientBoot(true))
            {
                if (newAccount)
                {
                    client.CreateAccountAndLogIn("Newbie", "newbie123");
                }
                else
                {
                    client.LogIn("Tester", "tester123");
                }
                ClientManager.MyPlayer.Money.Value = money;
                client.Run("click DungeonHudPanel.DirePanelBase_Settings false", "click SettingsPanel.OnClick_Gameplay", "click SettingsGameplayPanel.OnClick_ToggleUnlockPvP");
                if (client.Panel<UnlockPvPPanel>() != null)
                {
                    client.Run("click UnlockPvPPanel.OnClick_UnlockPvP");
                }

                client.WaitForPopup(popup);
                client.Player.Wait(0.3f);
                Assert.DoesNotContain("UnlockPvPRequest", client.Requests());
            }
        }

        [Fact]
        public void Local_settings_are_saved_and_read_back_on_the_next_start()
        {
            using (var client = new ClientBoot(true))
            {
                client.Run("click MotdPanel.DirePanelBase_Settings false",
                    "click SettingsPanel.OnClick_Sound", "click SettingsSoundPanel.OnClick_SetMusicLOW", "click SettingsSoundPanel.OnClick_GoBackToSettings",
                    "click SettingsPanel.OnClick_Graphics", "click SettingsGraphicsPanel.OnClick_ToggleShadows", "click SettingsGraphicsPanel.OnClick_GoBackToSettings",
                    "click SettingsPanel.OnClick_Debug", "click SettingsDebugPanel.OnClick_DebugFpsCounter");
                client.Quit();
                Assert.Contains("<MusicVolume>LOW</MusicVolume>", File.ReadAllText(Path.Combine(client.DataPath, "config.xml")));

                client.Boot();
                Assert.Equal(SbQualityLevel.LOW, SbConfigManager.GetSound().MusicVolume);
                Assert.True(SbConfigManager.GetQuality().Shadows);
                Assert.True(SbConfigManager.GetConfig().ShowDebugInfo);

                client.Run("click MotdPanel.DirePanelBase_Help false", "click HelpPanel.OnClick_Wiki");
                Assert.EndsWith("/help.txt", PanelManager.GetPanel<WebBrowserPanel>().UrlText.text);
            }
        }

        [Fact]
        public void Promo_code_is_sent_as_typed()
        {
            using (var client = new ClientBoot(true))
            {
                client.LogIn("Tester", "tester123");
                client.Run("click DungeonHudPanel.DirePanelBase_Settings false", "click SettingsPanel.OnClick_EnterPromoCode",
                    "type TextEntryPanel.SbInput SILVER2024", "click TextEntryPanel.OnClick_Submit");

                Assert.Equal("SubmitPromoCodeRequest PromoCode=\"SILVER2024\"", client.Request("SubmitPromoCodeRequest"));
            }
        }
    }
}
