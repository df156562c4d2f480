/*
 * Supplies portrait sprites for players and fighters, fetching each image at most once per URL and
 * keeping it in memory while it is still being read. The static Get methods forward to the
 * singleton instance. Its lookups walk a fallback chain of URLs and ask GetCachedPortrait for each
 * entry. An unseen URL gets a new PortraitCache whose Load coroutine starts at once, and callers
 * receive the Default sprite until the texture arrives. Load prefers a copy in the Portraits
 * folder under persistent data; otherwise it downloads the image, shrinks anything wider or taller
 * than 256 pixels and writes the result back there. Each update drops entries unread for five
 * minutes, and startup deletes stored files created 48 or more hours earlier.
 */
using NUtility.Shared;
using Brarator.Unity;
using Brarator.Unity.AssetBundles;
using Brarator.Unity.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using UnityEngine;

public class DirePortraitManager : SbManager<DirePortraitManager>
{
    #region Cache Definition

    /// <summary>
    /// One entry per URL: holds the loaded sprite and the two flags that tell callers whether to
    /// wait, use it, or fall back to another URL.
    /// </summary>
    private class PortraitCache
    {
        public readonly string Url;

        /// <summary>
        /// Set at construction and refreshed only when a caller reads a non-null Value, so an entry
        /// that failed or never finished still expires five minutes after it was created.
        /// </summary>
        public float LastAccessTime = Time.time;

        public Sprite Value;

        /// <summary>
        /// The last path segment of the URL names the local copy inside the portrait folder, so two
        /// URLs ending in the same file name share one local file.
        /// </summary>
        private readonly string _fileName;

        private bool _isLoaded;

        private bool _isError;

        public PortraitCache(string url)
        {
            if (string.IsNullOrEmpty(url)) throw new ArgumentNullException("url");
            Url = url;

            _fileName = Path.GetFileName(url);
            // For example, a URL ending in a slash gives an empty file name and is rejected here.
            if (string.IsNullOrEmpty(_fileName)) throw new Exception("Bad file name: " + url);
        }

        /// <summary>
        /// Both flags start false, so a new entry reports loading until Load finishes; an error
        /// turns this false so the lookups move on to their next URL instead of waiting.
        /// </summary>
        public bool IsLoading
        {
            get { return !_isError && !_isLoaded; }
        }

        public bool IsExpired
        {
            // Example: last read at 100 s of game time, the entry counts as expired once Time.time
            // reaches 400 s.
            get { return Time.time - LastAccessTime >= 300.0f; } // 5 Minutes
        }

        /// <summary>
        /// Destroys the texture as well as the sprite wrapping it, since both are Unity objects
        /// that are not released by dropping the reference.
        /// </summary>
        public void Unload(bool isError)
        {
            Debug.Log("PortraitCache.Unload " + Url);

            _isError = isError;
            _isLoaded = false;
            if (Value == null) return;

            Destroy(Value.texture);
            if (Value != null) Destroy(Value);

            Value = null;
        }

        /// <summary>
        /// Makes one WWW request. On success it sets Value and _isLoaded; on any failure it deletes
        /// the local copy and marks the entry as an error. An errored entry keeps returning no
        /// sprite until it expires and a later request creates a fresh entry that loads again.
        /// </summary>
        public IEnumerator Load(string portraitFolder)
        {
            Debug.Log("PortraitCache.Load: " + Url);

            ///////////////////////////////
            // PHASE 0: Clear Error State

            _isError = false;
            _isLoaded = false;

            ///////////////////////////////
            // PHASE 1: Is this a remote or local file?

            var localFilePath = Path.Combine(portraitFolder, _fileName);
            var loadFromFile = File.Exists(localFilePath);

            if (loadFromFile)
            {
                Debug.Log("PortraitCache.Load: Loading local file from " + localFilePath);
            }
            else
            {
                Debug.Log("PortraitCache.Load: Downloading remote file (" + _fileName + ")");
            }

            ///////////////////////////////
            // PHASE 2: Load

            var logger = SbLogManager.GetLogger();

            var urlPath = loadFromFile ? "file:///" + localFilePath : Url.ToLower();
            var www = new WWW(urlPath);
            Texture2D t2d = null;

            yield return www;

            // Handle IO Error
            if (www.error != null)
            {
                Debug.LogError("PortraitCache.Load: Load Failed! (" + _fileName + ") -- " + www.error);
                // Removing a local file that failed to load means the next attempt for this file
                // name downloads it again.
                if (loadFromFile) NFileHelper.TryDeleteFile(logger, localFilePath);
                Unload(true);
            }
            // Handle Texture Error
            else if ((t2d = www.texture) == null)
            {
                Debug.LogError("PortraitCache.Load: Load Failed! Texture was NULL! (" + _fileName + ")");
                if (loadFromFile) NFileHelper.TryDeleteFile(logger, localFilePath);
                Unload(true);
            }
            else
            {
                // Example: a 512 by 256 download is too big and is rescaled to the fixed 256 by
                // 256 target; a 256 by 256 image is kept as is.
                var isTooBig = t2d.width > 256 || t2d.height > 256;
                if (isTooBig)
                {
                    Debug.LogWarning("PortraitCache.Load: Resizing texture. (" + _fileName + ")");
                    FileHelper.RescaleTexture(t2d, 256, 256, FilterMode.Trilinear);
                }

                ///////////////////////////////
                // Save to local file!

                if (isTooBig || !loadFromFile)
                {
                    Debug.Log("PortraitCache.Load: Download success. Saving to local file. (" + _fileName + ")");

                    if (!Directory.Exists(portraitFolder)) Directory.CreateDirectory(portraitFolder);
                    if (isTooBig)
                    {
                        var bytes = t2d.EncodeToJPG(75);
                        NFileHelper.TrySaveFile(logger, localFilePath, bytes);
                    }
                    else
                    {
                        NFileHelper.TrySaveFile(logger, localFilePath, www.bytes);
                    }
                }
                else
                {
                    Debug.Log("PortraitCache.Load: Load success from local file (" + _fileName + ")");
                }


                ///////////////////////////////
                // Finally assign the sprite...

                Value = FileHelper.CreateSprite(t2d);
                _isLoaded = true;
            }

            // Disposed only after the texture and bytes have been taken from it.
            www.Dispose();
        }
    }

    #endregion

    #region Static Getters

    public Sprite Default;

    private string _portraitFolder;

    /// <summary>
    /// Keyed by the URL string exactly as given; entries leave only through TryExpirePortraits.
    /// </summary>
    private readonly Dictionary<string, PortraitCache> _portraitsByUrl = new Dictionary<string, PortraitCache>();

    #endregion Static Getters

    protected override void OnManagerAwake()
    {
        // Set here before any lookup can start a Load, because Load combines this folder with the
        // file name.
        _portraitFolder = Path.Combine(Application.persistentDataPath, "Portraits");
        PurgeOldPortraits(_portraitFolder);
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
        TryExpirePortraits();
    }

    private void TryExpirePortraits()
    {
        // Cheap check so that the usual frame, with nothing expired, allocates no array.
        if (!_portraitsByUrl.Values.Any(o => o.IsExpired)) return;

        // Copied to an array first because removing from the dictionary while enumerating its
        // Values would throw.
        var portraitsToLose = _portraitsByUrl.Values.Where(o => o.IsExpired).ToArray();
        foreach (var cache in portraitsToLose)
        {
            _portraitsByUrl.Remove(cache.Url);
            cache.Unload(false);
        }
    }

    /// <summary>
    /// Prefers the last hero's portrait. If that one is still loading, Default is returned rather
    /// than briefly showing the player's own portrait; only when it has failed does the lookup fall
    /// back to GetPortraitUrl.
    /// </summary>
    private Sprite InternalGet(PitPlayer player)
    {
        // Try to use the last hero's portrait...
        var lastHeroUrl = player.GetLastHeroPortraitUrl();
        if (!string.IsNullOrEmpty(lastHeroUrl))
        {
            var heroCache = GetCachedPortrait(lastHeroUrl);
            if (heroCache.Value != null)
            {
                // Reading refreshes the five-minute expiry clock.
                heroCache.LastAccessTime = Time.time;
                return heroCache.Value;
            }

            if (heroCache.IsLoading) return Default;
        }

        var portraitCache = GetCachedPortrait(player.GetPortraitUrl());
        if (portraitCache.Value == null) return Default;
        portraitCache.LastAccessTime = Time.time;
        return portraitCache.Value;
    }

    /// <summary>
    /// Same pattern as the player lookup, over three URLs in order: active, previous, then default.
    /// A still-loading earlier URL yields Default instead of moving on down the chain.
    /// </summary>
    private Sprite InternalGet(PitFighter fighter)
    {
        var visuals = fighter.Visuals;

        // Try to use the current portrait...
        if (visuals.HasActivePortrait)
        {
            var costumeCache = GetCachedPortrait(visuals.GetActivePortraitUrl());
            if (costumeCache.Value != null)
            {
                costumeCache.LastAccessTime = Time.time;
                return costumeCache.Value;
            }

            if (costumeCache.IsLoading) return Default;
        }

        // Try to fallback to the previous portrait...
        if (visuals.HasFallbackPortrait)
        {
            var costumeCache = GetCachedPortrait(visuals.GetPreviousPortraitUrl());
            if (costumeCache.Value != null)
            {
                costumeCache.LastAccessTime = Time.time;
                return costumeCache.Value;
            }

            if (costumeCache.IsLoading) return Default;
        }

        // Otherwise load up the default...
        {
            var costumeCache = GetCachedPortrait(visuals.GetDefaultPortraitUrl());
            if (costumeCache.Value == null) return Default;
            costumeCache.LastAccessTime = Time.time;
            return costumeCache.Value;
        }
    }

    /// <summary>
    /// The entry is stored before its Load starts, so repeated calls while it downloads reuse it
    /// instead of starting a second request. The coroutine runs on this manager.
    /// </summary>
    private PortraitCache GetCachedPortrait(string url)
    {
        PortraitCache cache;
        if (_portraitsByUrl.TryGetValue(url, out cache)) return cache;

        cache = new PortraitCache(url);
        _portraitsByUrl[url] = cache;

        StartCoroutine(cache.Load(_portraitFolder));

        return cache;
    }

    /// <summary>
    /// Judges age by file creation time. For example, a file created 50 hours ago is deleted, one
    /// created 47.9 hours ago is kept. Any exception is logged and startup continues.
    /// </summary>
    private static void PurgeOldPortraits(string portraitFolder)
    {
        try
        {
            // Bad directory?
            if (!Directory.Exists(portraitFolder)) return;

            var files = Directory.GetFiles(portraitFolder);
            var utcNow = DateTime.UtcNow;
            foreach (var file in files)
            {
                var fileTimeUtc = File.GetCreationTimeUtc(file);
                var diffHours = (utcNow - fileTimeUtc).TotalHours;

                // Does it need to be purged?
                if (diffHours < 48) continue;
                {
                    Debug.LogWarning("DirePortraitManager.PurgeOldPortraits: " + diffHours.ToString("0.0") + " Hours - " + file);
                    var logger = SbLogManager.GetLogger();
                    NFileHelper.TryDeleteFile(logger, file);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    #region Static Functions

    /// <summary>
    /// Returns null, not Default, when no manager instance exists.
    /// </summary>
    public static Sprite Get(PitPlayer player)
    {
        if (Instance == null) return null;
        return Instance.InternalGet(player);
    }

    public static Sprite Get(PitFighter fighter)
    {
        if (Instance == null) return null;
        return Instance.InternalGet(fighter);
    }

    #endregion Static Functions
}
