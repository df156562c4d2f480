/*
 * Picks background music and ambient sound from the current battle or dungeon state and plays each
 * through a pair of audio sources that cross-fade. OnManagerStart launches two endless coroutines,
 * one for music and one for ambient, which wake about every half second. Each works out what
 * should play, mutes or fades out when volume is near zero or nothing applies, and calls
 * StartClipPlayback on a change. That method loads the clip from an asset bundle into the standby
 * source, cross-fades it in, then flips the A/B flag so the standby source becomes the active one.
 */
using NUtility.Shared.Logging;
using Brarator.Unity;
using Brarator.Unity.AssetBundles;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using UnityEngine;

public class DireMusicManager : SbManager<DireMusicManager>
{
  /// <summary>
  /// Delay between polling passes, and the wait while a UI load is pending.
  /// </summary>
  private const float AUDIO_POLL_TIME_SECONDS = 0.5f;
  /// <summary>
  /// Length of every cross-fade, and also the cooldown after a change before either loop will
  /// switch clips again.
  /// </summary>
  private const float WAIT_SECONDS_AFTER_CHANGE = 3;

  public AudioSource AudioMusicA;
  public AudioSource AudioMusicB;
  public AudioSource AudioAmbientA;
  public AudioSource AudioAmbientB;

  public MapRefContainer Ambient = new MapRefContainer();
  public string AudioFileTutorial = "BossBattle1";
  public string[] AudioFileDungeon = new[] { "dungeon1", "dungeon2", "dungeon3", "dungeon4", "dungeon5" };
  public string[] AudioFileBossBattle = new[] { "BossBattle1", "BossBattle2", "BossBattle3", "BossBattle4" };
  public string[] AudioFileBattleLoops = new[] { "NormalBattleLoop1", "NormalBattleLoop2", "NormalBattleLoop3" };

  /// <summary>
  /// Records which of each A/B pair is live; Null, the default before anything is set, is read as A
  /// by every getter.
  /// </summary>
  private AudioSourceFlag _activeMusicSource;
  private AudioSourceFlag _activeAmbientSource;
  /// <summary>
  /// Round-robin counters for GetNextSongFile: each pick increments one, and modulo wraps it, so
  /// dungeon index 6 gives 6 % 5 = 1, "dungeon2".
  /// </summary>
  private int _dungeonSongIndex = 0;
  private int _battleLoopSongIndex = 0;
  private int _bossSongIndex = 0;

  private AudioSource ActiveMusicSource
  {
    get { return _activeMusicSource == AudioSourceFlag.B ? AudioMusicB : AudioMusicA; }
    // Null or source A selects A; any other value selects B, so assigning the standby source flips
    // the pair.
    set { _activeMusicSource = value == null || value == AudioMusicA ? AudioSourceFlag.A : AudioSourceFlag.B; }
  }

  private AudioSource StandbyMusicSource
  {
    get { return _activeMusicSource == AudioSourceFlag.A || _activeMusicSource == AudioSourceFlag.Null ? AudioMusicB : AudioMusicA; }
  }

  private AudioSource ActiveAmbientSource
  {
    get { return _activeAmbientSource == AudioSourceFlag.A || _activeAmbientSource == AudioSourceFlag.Null ? AudioAmbientA : AudioAmbientB; }
    set { _activeAmbientSource = value == null || value == AudioAmbientA ? AudioSourceFlag.A : AudioSourceFlag.B; }
  }

  private AudioSource StandbyAmbientSource
  {
    get { return _activeAmbientSource == AudioSourceFlag.A || _activeAmbientSource == AudioSourceFlag.Null ? AudioAmbientB : AudioAmbientA; }
  }

  protected override void OnManagerAwake()
  {
    // Sets the music flag to A; the ambient flag stays Null, which its getters also treat as A.
    ActiveMusicSource = null;
    // Stops all four sources, zeroes their volume, destroys any clip they hold and disables them.
    ResetAudioSource(AudioMusicA);
    ResetAudioSource(AudioMusicB);
    ResetAudioSource(AudioAmbientA);
    ResetAudioSource(AudioAmbientB);
  }

  protected override void OnManagerStart()
  {
    // The two loops run independently and never end; both sleep until the asset bundle manager is
    // ready.
    StartCoroutine(DoMusicLoop());
    StartCoroutine(DoAmbientLoop());

    // Cleanup old music from the documents folder
    var oldLocalMusicFolder = System.IO.Path.Combine(Application.persistentDataPath, "Music");
    IBraratorLogger logger = SbLogManager.GetLogger();
    NUtility.Shared.NFileHelper.TryDeleteFolder(logger, oldLocalMusicFolder, true, false);
  }

  protected override void OnManagerDestroy()
  {
  }

  protected override void OnManagerUpdate()
  {
  }

  private IEnumerator DoAmbientLoop()
  {
    float nextTestTime = float.MinValue;
    string lastFileName = null;

    while (true)
    {
      // This gets set to null in certain cases...not sure why
      while (null == SbManager<AssetBundleManager>.Instance || SbManager<AssetBundleManager>.Instance.status == AssetBundleManager.AssetBundleManagerStatus.NotInitialized)
      {
        yield return new WaitForEndOfFrame();
      }

      while(UiManager.IsLoadPending)
      {
        yield return new WaitForSeconds(AUDIO_POLL_TIME_SECONDS);
      }

      // This extra wait runs on every pass, including passes that end in continue, so a pass
      // happens at most about twice a second.
      yield return new WaitForSeconds(AUDIO_POLL_TIME_SECONDS);

      AudioSource activeSource = ActiveAmbientSource;
      if (activeSource == null)
      {
        continue;
      }

      GetCurrentAmbient(out MapType map, out MapWeather weather);
      float volume = SbConfigManager.GetAmbientVolume();
      
      // A volume of 0.01 or less counts as muted; an unknown map or weather means no ambient
      // applies.
      if (volume <= 0.01f|| map == MapType.NULL || weather == MapWeather.NULL)
      {
        // Clearing the name lets a later return to the same map and weather start the clip again.
        lastFileName = null;

        // When muted, or when nothing is audible anyway, the source resets at once; otherwise the
        // current sound fades to zero over three seconds with no incoming source.
        if (volume <= 0.01f || !IsPlaying(activeSource))
        {
          ResetAudioSource(activeSource);
        }
        else
        {
          yield return ClipCrossFade_Coroutine(activeSource, null, 0, WAIT_SECONDS_AFTER_CHANGE);
        }
      }
      else
      {
        // While paused the volume is zeroed but the clip is kept, so the next pass after resuming
        // restores the configured volume.
        if (SbManager<ClientManager>.Instance == null || SbManager<ClientManager>.Instance.IsAppPaused)
        {
          activeSource.volume = 0;
          continue;
        }

        activeSource.volume = volume;
        // Blocks switching for three seconds after the last change.
        if (Time.time < nextTestTime)
        {
          continue;
        }

        string fileName = Ambient.Get(map).Get(weather);

        // The same clip keeps playing; a clip that has stopped or reached its end is restarted.
        if (fileName == lastFileName && IsPlaying(activeSource))
        {
          continue;
        }

        lastFileName = fileName;

        // Start crossfade
        yield return StartClipPlayback(fileName, AudioSourceType.Ambient, volume);

        // StartClipPlayback has already flipped the flag, so this names the newly faded-in source
        // whenever the swap happened.
        ActiveAmbientSource.loop = true;
        nextTestTime = Time.time + WAIT_SECONDS_AFTER_CHANGE;
      }
    }
  }

  /// <summary>
  /// NULL, or any mode not listed, yields null, and DoMusicLoop then skips the pass.
  /// </summary>
  private string GetNextSongFile(DireSongMode mode)
  {
    switch (mode)
    {
      case DireSongMode.Dungeon:
        return AudioFileDungeon[_dungeonSongIndex++ % AudioFileDungeon.Length];

      case DireSongMode.BossBattle:
        return AudioFileBossBattle[_bossSongIndex++ % AudioFileBossBattle.Length];

      case DireSongMode.BattleLoop:
        return AudioFileBattleLoops[_battleLoopSongIndex++ % AudioFileBattleLoops.Length];

      case DireSongMode.Tutorial:
        return AudioFileTutorial;

    }

    return null;
  }

  private IEnumerator DoMusicLoop()
  {
    float nextTestTime = float.MinValue;
    DireSongMode lastMode = DireSongMode.NULL;

    while (true)
    {
      // This gets set to null in certain cases...not sure why
      while (null == SbManager<AssetBundleManager>.Instance || SbManager<AssetBundleManager>.Instance.status == AssetBundleManager.AssetBundleManagerStatus.NotInitialized)
      {
        yield return new WaitForEndOfFrame();
      }

      while (UiManager.IsLoadPending)
      {
        yield return new WaitForSeconds(AUDIO_POLL_TIME_SECONDS);
      }

      yield return new WaitForSeconds(AUDIO_POLL_TIME_SECONDS);

      AudioSource activeSource = ActiveMusicSource;
      if (activeSource == null)
      {
        continue;
      }

      DireSongMode mode = GetCurrentSongMode();
      float volume = SbConfigManager.GetMusicVolume();
      
      if (volume <= 0.01f || mode == DireSongMode.NULL)
      {
        lastMode = DireSongMode.NULL;

        if (volume <= 0.01f || !IsPlaying(activeSource))
        {
          ResetAudioSource(activeSource);
        }
        else
        {
          yield return ClipCrossFade_Coroutine(activeSource, null, 0, WAIT_SECONDS_AFTER_CHANGE);
        }
      }
      else
      {
        if (SbManager<ClientManager>.Instance == null || SbManager<ClientManager>.Instance.IsAppPaused)
        {
          activeSource.volume = 0;
          continue;
        }

        activeSource.volume = volume;

        if (Time.time < nextTestTime)
        {
          continue;
        }

        // Compares modes rather than files, so a track runs to its end; when a non-looping dungeon
        // track finishes, IsPlaying fails and the next dungeon file in turn is chosen.
        if (lastMode == mode && IsPlaying(activeSource))
        {
          continue;
        }

        lastMode = mode;

        string fileName = GetNextSongFile(mode);
        if (string.IsNullOrEmpty(fileName))
        {
          continue;
        }

        // Start crossfade
        yield return StartClipPlayback(fileName, AudioSourceType.Music, volume);

        // Only battle loops repeat; other modes move to their next track once the current one
        // ends.
        ActiveMusicSource.loop = mode == DireSongMode.BattleLoop;
        nextTestTime = Time.time + WAIT_SECONDS_AFTER_CHANGE;
      }
    }
  }

  private IEnumerator StartClipPlayback(string clipName, AudioSourceType sourceType, float targetVolume)
  {
    Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Start playback for clip [" + clipName + "]"));
    // Playback starts at the end of a frame rather than within the calling pass.
    yield return new WaitForEndOfFrame();

    AudioSource activeSource;
    AudioSource standbySource;

    if (sourceType == AudioSourceType.Music)
    {
      // Music
      activeSource = ActiveMusicSource;
      standbySource = StandbyMusicSource;
    }
    else
    {
      // Ambient
      activeSource = ActiveAmbientSource;
      standbySource = StandbyAmbientSource;
    }

    // Matches by clip name, so asking for the clip the active source is already playing does
    // nothing.
    if (null != activeSource.clip && clipName == activeSource.clip.name && IsPlaying(activeSource))
    {
      Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Music clip [" + clipName + "] is already playing"));
      yield break;
    }

    Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Starting music clip playback [" + clipName + "]; current active source is [" + activeSource + "]"));
    // The bundle is looked up by the clip name, and the clip is later read from it under that same
    // name.
    var req = SbManager<AssetBundleManager>.Instance.LoadAssetBundle(clipName);

    Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Loading AssetBundle [" + clipName + "]"));
    if (req == null)
    {
      Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Unable to load clip AssetBundle [" + clipName + "]"));
      yield break;
    }

    while (!req.isDone)
    {
      yield return new WaitForEndOfFrame();
    }

    // On a failed load or a missing asset the method exits with no swap, and the caller still sets
    // loop and the cooldown on the source that remains active.
    if (!req.TryGetAsset<AudioClip>(clipName, out AudioClip clip))
    {
      Debug.Log(SbUnityLogger.LogFormat("Error loading clip: " + clipName));
      yield break;
    }

    standbySource.clip = clip;

    // Fades the old source down to zero and the new one up to targetVolume, then resets the old
    // source.
    yield return ClipCrossFade_Coroutine(activeSource, standbySource, targetVolume, WAIT_SECONDS_AFTER_CHANGE);

    if (sourceType == AudioSourceType.Music)
    {
      // Music
      ActiveMusicSource = StandbyMusicSource;
    }
    else
    {
      // Ambient
      ActiveAmbientSource = StandbyAmbientSource;
    }

    Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Unloading AssetBundle [" + clipName + "]"));
    SbManager<AssetBundleManager>.Instance.UnloadAssetBundle(clipName, false);
  }

  /// <summary>
  /// A running battle takes priority; otherwise the selected squad's dungeon node supplies map and
  /// weather, and NULL for both when there is none.
  /// </summary>
  private static void GetCurrentAmbient(out MapType map, out MapWeather weather)
  {
    PitBattle battle = ClientManager.Battle;
    if (battle != null)
    {
      map = battle.Map.Type;
      weather = battle.Map.Weather;
      return;
    }

    DungeonNode dungeonNode = DireDungeonManager.SelectedSquad?.Node;
    map = dungeonNode?.Map ?? MapType.NULL;
    weather = dungeonNode?.Weather ?? MapWeather.NULL;
  }

  private static DireSongMode GetCurrentSongMode()
  {
    PitBattle battle = ClientManager.Battle;
    if (battle == null)
    {
      return DireSongMode.Dungeon;
    }

    if (battle.IsTutorial)
    {
      return DireSongMode.Tutorial;
    }

    IEnumerable<FighterInstance> fighters = battle.Fighters.Values;
    // Any fighter whose AiType ranks at or above Leader in the enum order makes this a boss
    // battle.
    return fighters.Any(o => o.AiType >= FighterAiType.Leader) ? DireSongMode.BossBattle : DireSongMode.BattleLoop;
  }

  private static bool IsPlaying(AudioSource source)
  {
    if (source.clip == null)
    {
      return false;
    }

    if (!source.isPlaying)
    {
      return false;
    }

    if (source.clip.length <= 0.01f)
    {
      return false;
    }

    // A playhead at or past the clip length counts as finished even if isPlaying is still true.
    if (source.time >= source.clip.length)
    {
      return false;
    }

    return true;
  }

  private static IEnumerator ClipCrossFade_Coroutine(AudioSource from, AudioSource to, float targetVolume, float duration)
  {
    // Unscaled time keeps the fade running at real speed whatever the time scale.
    float startTime = Time.unscaledTime;
    float fromStartVol = 1f;
    float toStartVol = 0;

    // The incoming source starts only if it has a clip and is silent; it fades up from its current
    // volume, which is 0 after a reset.
    if (null != to && null != to.clip && !to.isPlaying)
    {
      to.enabled = true;
      to.Play();
      toStartVol = to.volume;
    }

    if (null != from && null != from.clip)
    {
      fromStartVol = from.volume;
    }

    string fromName = null != from && null != from.clip ? from.clip.name : "null";
    string toName = null != to && null != to.clip ? to.clip.name : "null";

    Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.ClipCrossFade_Coroutine", "Starting cross-fade from [" + fromName + "] to [" + toName + "]"));

    while ((Time.unscaledTime - startTime) < duration)
    {
      // At 1.5 seconds of a 3-second fade this is 0.5, so an outgoing volume of 0.8 is set to 0.4.
      float elapsed = (Time.unscaledTime - startTime) / duration;

      if (null != from && null != from.clip)
      {
        from.volume = Mathf.Lerp(fromStartVol, 0, elapsed);
      }

      if (null != to && null != to.clip)
      {
        to.volume = Mathf.Lerp(toStartVol, targetVolume, elapsed);
      }

      // The loop exits before the fraction reaches 1, leaving the incoming volume just under
      // target until a polling loop sets the full value.
      yield return null;
    }

    if (null != from)
    {
      ResetAudioSource(from);
    }
  }

  private static void ResetAudioSource(AudioSource source)
  {
    source.Stop();
    source.volume = 0;

    if (null != source.clip)
    {
      AudioClip oldClip = source.clip;

      // The source gives up its reference before the clip is destroyed, and passing true also
      // allows asset objects to be destroyed.
      source.clip = null;
      DestroyImmediate(oldClip, true);
    }

    source.enabled = false;
  }

  private enum AudioSourceFlag
  {
    Null = 0,
    A,
    B
  }

  private enum AudioSourceType
  {
    Music,
    Ambient
  }

  private enum DireSongMode
  {
    NULL,
    Dungeon,
    BattleLoop,
    BossBattle,
    Tutorial
  }
}
