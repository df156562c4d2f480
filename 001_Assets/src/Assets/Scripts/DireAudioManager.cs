/*
 * Plays interface sounds and applies saved volume settings to MasterAudio buses. On wake it
 * subscribes to button click events and plays the configured click group. On start it pushes the
 * saved game and UI volumes onto the buses.
 */
using System;
using DarkTonic.MasterAudio;
using Brarator.Unity;
using ThePit.Logic;
using UnityEngine.UI;

public class DireAudioManager : SbManager<DireAudioManager>
{
	/// <summary>
	/// Sound group names chosen in the Inspector through the SoundGroup attribute; an empty name
	/// makes TryPlaySound do nothing.
	/// </summary>
	[SoundGroup]
	public string UiButtonClickGroup;
	[SoundGroup]
	public string UiSbPanelShowGroup;
	[SoundGroup]
	public string UiSbPanelHideGroup;
    [SoundGroup]
    public string UiGotSilvers;
    [SoundGroup]
    public string UiEquip;

    protected override void OnManagerAwake()
    {
        MessageManager.Subscribe<UiButtonClickEventArgs>(this, _ => TryPlaySound(UiButtonClickGroup));
    }

    protected override void OnManagerStart()
    {
        OnVolumeChanged();
    }

    protected override void OnManagerDestroy()
    {
        
    }

    protected override void OnManagerUpdate()
    {
    }

    /// <summary>
    /// Public and static so it can be called again when settings change. Game volume drives both
    /// effect buses and UI volume drives the UI bus, with negative values clamped to zero.
    /// </summary>
    public static void OnVolumeChanged()
    {
        var sfx = SbConfigManager.GetGameVolume();
        var ui = SbConfigManager.GetUiVolume();

        MasterAudio.SetBusVolumeByName("SFXPC", sfx <= 0 ? 0 : sfx);
        MasterAudio.SetBusVolumeByName("SFXWeapon", sfx <= 0 ? 0 : sfx);
        MasterAudio.SetBusVolumeByName("UI", ui <= 0 ? 0 : ui);
    }

    private static void TryPlaySound(string soundName)
	{
        if (!String.IsNullOrEmpty(soundName))
        {
            MasterAudio.PlaySound(soundName);
		}
	}

    /// <summary>
    /// Plays a sound group named after the chat filter value at the chat volume, skipping it when
    /// that volume is zero or less. Other filter values play nothing.
    /// </summary>
    private static void PlayChatSound(ChatFilterType type)
    {
        switch (type)
        {
            case ChatFilterType.Debug:
            case ChatFilterType.World:
            case ChatFilterType.Private:
            case ChatFilterType.Guild:
            case ChatFilterType.Battle:
            case ChatFilterType.Dungeon:
            case ChatFilterType.Market:
            case ChatFilterType.Team:
                {
                    var volume = SbConfigManager.GetChatVolume();
                    if (volume > 0f)
                    {
                        MasterAudio.PlaySound(type.ToString(), volume);
                    }
                }
                break;
        }
    }
}
