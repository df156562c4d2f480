/*
 * Shows the gameplay toggles for the logged-in player and flips them on click. On each update,
 * guild-invite and PvP state are read from ClientManager.MyPlayer, and chat, camera and auto-join
 * state from its Settings. Blood effects come from the local quality config. Chat, camera,
 * auto-join and profanity clicks mutate MyPlayer.Settings and then call DoSaveSettings. Guild
 * invites go through their own client request, PvP opens an unlock panel, and blood effects are
 * saved to local config. Every player-bound click shows the must-login prompt when there is no
 * client or no player.
 */
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;
using ThePit.Logic.Players;

public class SettingsGameplayPanel : DirePanelBase
{
    /// <summary>
    /// The whole blood-effects row, which is hidden on iOS until the player has logged in enough
    /// times.
    /// </summary>
    public GameObject BloodEffectsToggle;

    public TextMeshProUGUI IgnoreGuildInvitesText;
    public Image IgnoreGuildInvitesForeground;

    public TextMeshProUGUI ProfanityFilterText;
    public Image ProfanityFilterForeground;

    public TextMeshProUGUI ChatTimestampsText;
    public Image ChatTimestampsForeground;

    public TextMeshProUGUI CameraSnapbackText;
    public Image CameraSnapbackForeground;

    public TextMeshProUGUI AutoJoinBattlesText;
    public Image AutoJoinBattlesForeground;

    public TextMeshProUGUI UnlockPvPText;
    public Image UnlockPvPForeground;

    public TextMeshProUGUI BloodEffectsText;
    public Image BloodEffectsForeground;

    internal override void OnEscapePressed()
    {
        OnClick_GoBackToSettings();
    }

    protected override void OnPanelAwake()
    {
    }

    protected override void OnPanelStart()
    {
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
        // When nobody is logged in, settings is null and every toggle below renders as off instead
        // of throwing.
        var settings = player?.Settings;

        UiManager.SetUiToggleButton(IgnoreGuildInvitesForeground, IgnoreGuildInvitesText, player != null && player.IgnoreGuildInvites, true);
        UiManager.SetUiToggleButton(UnlockPvPForeground, UnlockPvPText, player != null && player.PvPUnlocked, true);

        UiManager.SetUiToggleButton(ProfanityFilterForeground, ProfanityFilterText, settings != null && settings.ProfanityFilter, false);
        UiManager.SetUiToggleButton(ChatTimestampsForeground, ChatTimestampsText, settings != null && settings.ChatTimestamps, false);
        UiManager.SetUiToggleButton(CameraSnapbackForeground, CameraSnapbackText, settings != null && settings.DungeonCameraSnapback, false);
        UiManager.SetUiToggleButton(AutoJoinBattlesForeground, AutoJoinBattlesText, settings != null && settings.AutoJoinBattles, false);

        // Outside iOS the blood toggle always shows; on iOS it needs more than two logins. For
        // example, a third login passes because 3 > 2, but a second does not.
        if (!SbConfigManager.IS_iOS || SbConfigManager.GetTotalLogins() > 2)
        {
            SbBehaviour.Enable(BloodEffectsToggle, false);
            var quality = SbConfigManager.GetQuality();
            // The stored flag is negative, so the button lights when NoBloodEffects is false,
            // meaning blood is shown; with a null quality config it renders off.
            UiManager.SetUiToggleButton(BloodEffectsForeground, BloodEffectsText, quality != null && quality.NoBloodEffects == false, true);
        }
        else
        {
            SbBehaviour.Disable(BloodEffectsToggle);
        }
    }

    public void OnClick_GoBackToSettings()
    {
        Hide();
        PanelManager.ShowPanel<SettingsPanel>();
    }

    public void OnClick_ToggleIgnoreGuildInvites()
    {
        var client = ClientManager.Client;
        if (client != null && client.MyPlayer != null)
        {
            // Nothing is flipped locally here; the label follows player.IgnoreGuildInvites on
            // later updates whenever that value changes.
            client.DoGuildToggleSeeInvites();
        }
        else
        {
            UiManager.ShowMustLogin();
        }
    }
    
    public void OnClick_ToggleFilterProfanity()
    {
        var client = ClientManager.Client;
        if (client != null && client.MyPlayer != null)
        {
            // The value is flipped in MyPlayer.Settings first, so the next update shows it, and
            // DoSaveSettings is called afterward; the three toggles below follow the same pattern.
            client.MyPlayer.Settings.ProfanityFilter = !client.MyPlayer.Settings.ProfanityFilter;
            client.DoSaveSettings();
        }
        else
        {
            UiManager.ShowMustLogin();
        }
    }

    public void OnClick_ToggleChatTimestamps()
    {
        var client = ClientManager.Client;
        if (client != null && client.MyPlayer != null)
        {
            client.MyPlayer.Settings.ChatTimestamps = !client.MyPlayer.Settings.ChatTimestamps;
            client.DoSaveSettings();
        }
        else
        {
            UiManager.ShowMustLogin();
        }
    }

    public void OnClick_ToggleDungeonCameraSnapback()
    {
        var client = ClientManager.Client;
        if (client != null && client.MyPlayer != null)
        {
            client.MyPlayer.Settings.DungeonCameraSnapback = !client.MyPlayer.Settings.DungeonCameraSnapback;
            client.DoSaveSettings();
        }
        else
        {
            UiManager.ShowMustLogin();
        }
    }

    public void OnClick_ToggleAutoJoinBattles()
    {
        var client = ClientManager.Client;
        if (client != null && client.MyPlayer != null)
        {
            client.MyPlayer.Settings.AutoJoinBattles = !client.MyPlayer.Settings.AutoJoinBattles;
            client.DoSaveSettings();
        }
        else
        {
            UiManager.ShowMustLogin();
        }
    }

    public void OnClick_ToggleUnlockPvP()
    {
        var client = ClientManager.Client;
        if (client != null && client.MyPlayer != null)
        {
            // Once unlocked, the button only shows an information popup and never re-locks PvP, so
            // the toggle works in one direction only.
            if (client.MyPlayer.PvPUnlocked)
            {
                PopupManager.Show("PvP Unlocked", "Player vs Player is already unlocked!");
            }
            else
            {
                PanelManager.ShowPanel<UnlockPvPPanel>();
            }
        }
        else
        {
            UiManager.ShowMustLogin();
        }
    }

    public void OnClick_ToggleBloodEffects()
    {
        var quality = SbConfigManager.GetQuality();
        // Flipping NoBloodEffects inverts what the button shows; Save is called but
        // ApplyQualitySettings is not, unlike the shadow and effect toggles on the graphics panel.
        quality.NoBloodEffects = !quality.NoBloodEffects;
        
        SbConfigManager.Save();
    }
}
