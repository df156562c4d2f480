/*
 * Provides a sound settings panel with five channels (music, ambient, UI, game and chat), each set
 * to one of four levels: OFF, LOW, MID or MAX. Every update pass reads the shared sound config and
 * marks as on only the toggle whose level matches that channel's stored value. Clicks go through
 * per-channel setters that change the same config object in place, then save it and notify the
 * audio manager. Escape and the back button both hide this panel and return to the settings panel.
 */
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no volume state of its own: the config object returned by SbConfigManager.GetSound is both
/// read for display and written by the setters.
/// </summary>
public class SettingsSoundPanel : DirePanelBase
{
    /// <summary>
    /// Foreground images, four per channel; each is paired with the text field of the same channel
    /// and level, and the pair is passed to SetUiToggleButton together.
    /// </summary>
    public Image MusicVolumeOffForeground;
    public Image MusicVolumeLowForeground;
    public Image MusicVolumeMidForeground;
    public Image MusicVolumeMaxForeground;
    
    public Image AmbientVolumeOffForeground;
    public Image AmbientVolumeLowForeground;
    public Image AmbientVolumeMidForeground;
    public Image AmbientVolumeMaxForeground;
    
    public Image UiVolumeOffForeground;
    public Image UiVolumeLowForeground;
    public Image UiVolumeMidForeground;
    public Image UiVolumeMaxForeground;
    
    public Image GameVolumeOffForeground;
    public Image GameVolumeLowForeground;
    public Image GameVolumeMidForeground;
    public Image GameVolumeMaxForeground;
    
    public Image ChatVolumeOffForeground;
    public Image ChatVolumeLowForeground;
    public Image ChatVolumeMidForeground;
    public Image ChatVolumeMaxForeground;
    
    /// <summary>
    /// Text fields matching the foregrounds above one for one, e.g. MusicVolumeLowText goes with
    /// MusicVolumeLowForeground.
    /// </summary>
    public TextMeshProUGUI MusicVolumeOffText;
    public TextMeshProUGUI MusicVolumeLowText;
    public TextMeshProUGUI MusicVolumeMidText;
    public TextMeshProUGUI MusicVolumeMaxText;
    
    public TextMeshProUGUI AmbientVolumeOffText;
    public TextMeshProUGUI AmbientVolumeLowText;
    public TextMeshProUGUI AmbientVolumeMidText;
    public TextMeshProUGUI AmbientVolumeMaxText;
    
    public TextMeshProUGUI UiVolumeOffText;
    public TextMeshProUGUI UiVolumeLowText;
    public TextMeshProUGUI UiVolumeMidText;
    public TextMeshProUGUI UiVolumeMaxText;

    public TextMeshProUGUI GameVolumeOffText;
    public TextMeshProUGUI GameVolumeLowText;
    public TextMeshProUGUI GameVolumeMidText;
    public TextMeshProUGUI GameVolumeMaxText;
    
    public TextMeshProUGUI ChatVolumeOffText;
    public TextMeshProUGUI ChatVolumeLowText;
    public TextMeshProUGUI ChatVolumeMidText;
    public TextMeshProUGUI ChatVolumeMaxText;


    
    // Access
    //-----------------------------------------------------------------------------------------------------------------
    internal override void OnEscapePressed()
    {
        // Escape behaves exactly like the back button, so both paths hide this panel and reopen
        // SettingsPanel.
        OnClick_GoBackToSettings();
    }
    
    
    // Life
    //-----------------------------------------------------------------------------------------------------------------
    protected override void OnPanelAwake() { }
    /// <summary>
    /// These lifecycle hooks need no work because OnPanelUpdate redraws every toggle from the
    /// config on each call.
    /// </summary>
    protected override void OnPanelStart() { }
    protected override void OnPanelDestroy() { }
    protected override void OnPanelShow() { }
    protected override void OnPanelHide() { }
    /// <summary>
    /// Redraws all twenty toggles on every update, so a value changed elsewhere shows up without an
    /// explicit refresh. For each channel exactly one comparison can be true: with MusicVolume at
    /// MID only the Mid pair gets true, and Off, Low and Max get false. Each call passes false as
    /// the last argument.
    /// </summary>
    protected override void OnPanelUpdate()
    {
        var sound = SbConfigManager.GetSound();
        // With no sound config the method returns before touching any toggle, so they keep
        // whatever they showed last.
        if (sound == null) return; // Shouldn't happen.
        
        // Music
        UiManager.SetUiToggleButton(MusicVolumeOffForeground, MusicVolumeOffText,
            sound.MusicVolume == SbQualityLevel.OFF, false);
        UiManager.SetUiToggleButton(MusicVolumeLowForeground, MusicVolumeLowText,
            sound.MusicVolume == SbQualityLevel.LOW, false);
        UiManager.SetUiToggleButton(MusicVolumeMidForeground, MusicVolumeMidText,
            sound.MusicVolume == SbQualityLevel.MID, false);
        UiManager.SetUiToggleButton(MusicVolumeMaxForeground, MusicVolumeMaxText,
            sound.MusicVolume == SbQualityLevel.MAX, false);
        
        // Ambient
        UiManager.SetUiToggleButton(AmbientVolumeOffForeground, AmbientVolumeOffText,
            sound.AmbientVolume == SbQualityLevel.OFF, false);
        UiManager.SetUiToggleButton(AmbientVolumeLowForeground, AmbientVolumeLowText,
            sound.AmbientVolume == SbQualityLevel.LOW, false);
        UiManager.SetUiToggleButton(AmbientVolumeMidForeground, AmbientVolumeMidText,
            sound.AmbientVolume == SbQualityLevel.MID, false);
        UiManager.SetUiToggleButton(AmbientVolumeMaxForeground, AmbientVolumeMaxText,
            sound.AmbientVolume == SbQualityLevel.MAX, false);
       
        // UI
        UiManager.SetUiToggleButton(UiVolumeOffForeground, UiVolumeOffText,
            sound.UiVolume == SbQualityLevel.OFF, false);
        UiManager.SetUiToggleButton(UiVolumeLowForeground, UiVolumeLowText,
            sound.UiVolume == SbQualityLevel.LOW, false);
        UiManager.SetUiToggleButton(UiVolumeMidForeground, UiVolumeMidText,
            sound.UiVolume == SbQualityLevel.MID, false);
        UiManager.SetUiToggleButton(UiVolumeMaxForeground, UiVolumeMaxText,
            sound.UiVolume == SbQualityLevel.MAX, false);
       
        // Game
        UiManager.SetUiToggleButton(GameVolumeOffForeground, GameVolumeOffText,
            sound.GameVolume == SbQualityLevel.OFF, false);
        UiManager.SetUiToggleButton(GameVolumeLowForeground, GameVolumeLowText,
            sound.GameVolume == SbQualityLevel.LOW, false);
        UiManager.SetUiToggleButton(GameVolumeMidForeground, GameVolumeMidText,
            sound.GameVolume == SbQualityLevel.MID, false);
        UiManager.SetUiToggleButton(GameVolumeMaxForeground, GameVolumeMaxText,
            sound.GameVolume == SbQualityLevel.MAX, false);
       
        // Chat
        UiManager.SetUiToggleButton(ChatVolumeOffForeground, ChatVolumeOffText,
            sound.ChatVolume == SbQualityLevel.OFF, false);
        UiManager.SetUiToggleButton(ChatVolumeLowForeground, ChatVolumeLowText,
            sound.ChatVolume == SbQualityLevel.LOW, false);
        UiManager.SetUiToggleButton(ChatVolumeMidForeground, ChatVolumeMidText,
            sound.ChatVolume == SbQualityLevel.MID, false);
        UiManager.SetUiToggleButton(ChatVolumeMaxForeground, ChatVolumeMaxText,
            sound.ChatVolume == SbQualityLevel.MAX, false);
    }
    
    
    // Events
    //-----------------------------------------------------------------------------------------------------------------
    public void OnClick_GoBackToSettings()
    {
        // Hide runs before SettingsPanel is shown, so the two panels never stay open together.
        Hide();
        PanelManager.ShowPanel<SettingsPanel>();
    }
    
    
    // Clicks - Music
    //-----------------------------------------------------------------------------------------------------------------
    public void OnClick_SetMusicOFF()
    {
        // Each click handler only forwards a fixed level to its channel's setter, which decides
        // whether anything changes.
        SetMusicVolume(SbQualityLevel.OFF);
    }
    
    public void OnClick_SetMusicLOW()
    {
        SetMusicVolume(SbQualityLevel.LOW);
    }
    
    public void OnClick_SetMusicMID()
    {
        SetMusicVolume(SbQualityLevel.MID);
    }

    public void OnClick_SetMusicMAX()
    {
        SetMusicVolume(SbQualityLevel.MAX);
    }
    
    
    // Clicks - Ambient
    //-----------------------------------------------------------------------------------------------------------------
    public void OnClick_SetAmbientOFF()
    {
        SetAmbientVolume(SbQualityLevel.OFF);
    }
    
    public void OnClick_SetAmbientLOW()
    {
        SetAmbientVolume(SbQualityLevel.LOW);
    }
    
    public void OnClick_SetAmbientMID()
    {
        SetAmbientVolume(SbQualityLevel.MID);
    }
    
    public void OnClick_SetAmbientMAX()
    {
        SetAmbientVolume(SbQualityLevel.MAX);
    }
    
    
    // Clicks - UI
    //-----------------------------------------------------------------------------------------------------------------
    public void OnClick_SetUiOFF()
    {
        SetUiVolume(SbQualityLevel.OFF);
    }
    
    public void OnClick_SetUiLOW()
    {
        SetUiVolume(SbQualityLevel.LOW);
    }
    
    public void OnClick_SetUiMID()
    {
        SetUiVolume(SbQualityLevel.MID);
    }
    
    public void OnClick_SetUiMAX()
    {
        SetUiVolume(SbQualityLevel.MAX);
    }
    
    
    // Clicks - Game
    //-----------------------------------------------------------------------------------------------------------------
    public void OnClick_SetGameOFF()
    {
        SetGameVolume(SbQualityLevel.OFF);
    }
    
    public void OnClick_SetGameLOW()
    {
        SetGameVolume(SbQualityLevel.LOW);
    }
    
    public void OnClick_SetGameMID()
    {
        SetGameVolume(SbQualityLevel.MID);
    }
    
    public void OnClick_SetGameMAX()
    {
        SetGameVolume(SbQualityLevel.MAX);
    }
    
    
    // Clicks - Chat
    //-----------------------------------------------------------------------------------------------------------------
    public void OnClick_SetChatOFF()
    {
        SetChatVolume(SbQualityLevel.OFF);
    }
    
    public void OnClick_SetChatLOW()
    {
        SetChatVolume(SbQualityLevel.LOW);
    }
    
    public void OnClick_SetChatMID()
    {
        SetChatVolume(SbQualityLevel.MID);
    }
    
    public void OnClick_SetChatMAX()
    {
        SetChatVolume(SbQualityLevel.MAX);
    }
    
    
    // Actions
    //-----------------------------------------------------------------------------------------------------------------
    public void SetMusicVolume(SbQualityLevel value)
    {
        // The returned object is changed in place, so the assignment below is what ApplyChanges
        // later saves.
        var sound = SbConfigManager.GetSound();
        if (sound == null) return; // Shouldn't happen.

        // Nothing to do.
        if (sound.MusicVolume == value) return;
        // Reached only when the level really changes. From LOW, clicking LOW returns above with no
        // save or audio call, while clicking MAX stores MAX, saves and notifies.
        sound.MusicVolume = value;
        
        ApplyChanges();
    }
    
    public void SetAmbientVolume(SbQualityLevel value)
    {
        // Same pattern as SetMusicVolume, applied to the ambient channel.
        var sound = SbConfigManager.GetSound();
        if (sound == null) return; // Shouldn't happen.

        // Nothing to do.
        if (sound.AmbientVolume == value) return;
        sound.AmbientVolume = value;
        
        ApplyChanges();
    }
    
    public void SetUiVolume(SbQualityLevel value)
    {
        // Same pattern for the UI channel: return on a missing config or an unchanged value,
        // otherwise store, save and notify.
        var sound = SbConfigManager.GetSound();
        if (sound == null) return; // Shouldn't happen.

        // Nothing to do.
        if (sound.UiVolume == value) return;
        sound.UiVolume = value;
        
        ApplyChanges();
    }
    
    public void SetGameVolume(SbQualityLevel value)
    {
        // Same pattern for the game channel.
        var sound = SbConfigManager.GetSound();
        if (sound == null) return; // Shouldn't happen.

        // Nothing to do.
        if (sound.GameVolume == value) return;
        sound.GameVolume = value;
        
        ApplyChanges();
    }
    
    public void SetChatVolume(SbQualityLevel value)
    {
        // Same pattern for the chat channel.
        var sound = SbConfigManager.GetSound();
        if (sound == null) return; // Shouldn't happen.

        // Nothing to do.
        if (sound.ChatVolume == value) return;
        sound.ChatVolume = value;
        
        ApplyChanges();
    }

    /// <summary>
    /// Static because it uses no panel state. Every setter calls it only after changing a value, so
    /// repeated clicks on the current level never save or notify.
    /// </summary>
    static void ApplyChanges()
    {
        // Writes the config first, then tells the audio manager that a volume changed.
        SbConfigManager.Save();
        DireAudioManager.OnVolumeChanged();
    }
}
