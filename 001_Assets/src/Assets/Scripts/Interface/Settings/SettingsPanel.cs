/*
 * Provides the main settings menu, which hides itself before opening the graphics, gameplay, sound
 * or debug subpanel. Each subpanel's back button returns here. The version text is set once at
 * start, and on each update the promo-code and buy-silvers buttons are shown or hidden from player
 * state and the local login count.
 */
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;

public class SettingsPanel : DirePanelBase
{
    public GameObject PromoCodeButton;
    public GameObject BuySilversButton;

    public TextMeshProUGUI VersionText;

    protected override void OnPanelAwake()
    {
        // The promo button is hidden at awake, so it stays hidden until the first update decides
        // whether to show it.
        SbBehaviour.Disable(PromoCodeButton);
    }

    protected override void OnPanelStart()
    {
        VersionText.text = SbConfigManager.ClientVersionIdentity;
    }

    protected override void OnPanelDestroy()
    {
        
    }

    protected override void OnPanelShow()
    {
        
    }

    protected override void OnPanelHide()
    {
        
    }

    protected override void OnPanelUpdate()
    {
        var player = ClientManager.MyPlayer;

        // The promo button is hidden when logged out, when ModStatus.RewardTier is above zero, or
        // on iOS.
        var promoDisabled = player == null || player.ModStatus.RewardTier > 0 || SbConfigManager.IS_iOS;
        SbBehaviour.SetEnabled(PromoCodeButton, !promoDisabled);

        // The "Buy Silvers" option is locked for new players
        var totalLogins = SbConfigManager.GetTotalLogins();
        // For example, a level 2 player on a third login qualifies through logins, and a level 5
        // player qualifies on a first login; without a player the button stays hidden.
        var buyableEnabled = player != null && (player.Level >= 5 || totalLogins >= 3);
        SbBehaviour.SetEnabled(BuySilversButton, buyableEnabled);
    }

    public void OnClick_Graphics()
    {
        Hide();
        PanelManager.ShowPanel<SettingsGraphicsPanel>();
    }

    public void OnClick_Gameplay()
    {
        Hide();
        PanelManager.ShowPanel<SettingsGameplayPanel>();
    }

    public void OnClick_Sound()
    {
        Hide();
        PanelManager.ShowPanel<SettingsSoundPanel>();
    }

    public void OnClick_Credits()
    {
        // The credits page is opened from GameCreditsUrl on the config manager instance.
        WebBrowserPanel.Show(SbManager<SbConfigManager>.Instance.GameCreditsUrl, false);
    }

    public void OnClick_KeyBindings()
    {
    }

    public void OnClick_Debug()
    {
        Hide();
        PanelManager.ShowPanel<SettingsDebugPanel>();
    }

    public void OnClick_EnterPromoCode()
    {
        var player = ClientManager.MyPlayer;
        if (player != null)
        {
            var panel = PanelManager.ShowPanel<TextEntryPanel>();
            // The callback passes the entered text straight to ClientManager.Client.DoPromoCode;
            // the logged-in check runs only when the panel opens, not when the code is submitted.
            panel.SetPromoCode("Enter Promo Code", "Promo Code", input => { ClientManager.Client.DoPromoCode(input); });
            panel.HideStatusBar = true;
        }
        else
        {
            UiManager.ShowMustLogin();
        }
    }
}
