// Stand-in for Unity's downloads and bundles (Unity engine): WWW and Networking.UnityWebRequest really
// read file:// and http(s):// URLs; Caching keeps downloaded bundles in a folder; Hash128.
// AssetBundle reads a plain text bundle file (see AssetBundle below) whose assets are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        private readonly string _hex;

        private Hash128(string hex)
        {
            _hex = hex;
        }

        public static Hash128 Parse(string hashString)
        {
            var hex = new string((hashString ?? string.Empty).ToLowerInvariant().Where(Uri.IsHexDigit).Take(32).ToArray());
            return new Hash128(hex.PadLeft(32, '0'));
        }

        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);

        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);

        public bool Equals(Hash128 other) => ToString() == other.ToString();

        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() => _hex ?? new string('0', 32);
    }

    // The transfer under WWW and UnityWebRequest: a file read or an HTTP request on a worker thread.
    internal sealed class WebFetch
    {
        private static readonly HttpClient _http = new HttpClient();

        private WebFetch(string url, byte[] postData, int timeoutSeconds, string cachePath)
        {
            Url = url;
            Task = System.Threading.Tasks.Task.Run(() => Run(postData, timeoutSeconds, cachePath));
        }

        public string Url { get; }

        public Task Task { get; }

        public byte[] Data { get; private set; }

        public string Error { get; private set; }

        public bool IsDone => Task.IsCompleted;

        /// <summary>Starts the transfer; with a cache path (a versioned bundle) the cached copy is read, or the download is stored there.</summary>
        public static WebFetch Start(string url, byte[] postData, int timeoutSeconds, string cachePath = null)
        {
            return new WebFetch(url, postData, timeoutSeconds, Caching.enabled ? cachePath : null);
        }

        private async Task Run(byte[] postData, int timeoutSeconds, string cachePath)
        {
            try
            {
                if (cachePath != null && File.Exists(cachePath))
                {
                    Data = File.ReadAllBytes(cachePath);
                    return;
                }
                await Fetch(postData, timeoutSeconds);
                if (cachePath != null && Error == null)
                {
                    Caching.Store(cachePath, Data);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Error = ex.Message;
            }
        }

        private async Task Fetch(byte[] postData, int timeoutSeconds)
        {
            try
            {
                var uri = new Uri(Url);
                if (uri.IsFile)
                {
                    Data = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
                using (var cancel = new System.Threading.CancellationTokenSource())
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    if (timeoutSeconds > 0)
                    {
                        cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                    }
                    using (var response = await _http.SendAsync(request, cancel.Token))
                    {
                        Data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Error = "Request timeout";
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is UriFormatException || ex is HttpRequestException)
            {
                Error = ex is FileNotFoundException || ex is DirectoryNotFoundException ? "Couldn't open file " + Url : ex.Message;
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly WebFetch _fetch;
        private AssetBundle _assetBundle;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        private WWW(string url, byte[] postData, string cachePath)
        {
            this.url = url;
            _fetch = WebFetch.Start(url, postData, 0, cachePath);
        }

        /// <summary>Reads the bundle from the cache when this version is there; else downloads it and caches it.</summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return LoadFromCacheOrDownload(url, hash, 0);
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
        {
            return new WWW(url, null, Caching.PathOf(url, hash));
        }

        public string url { get; }

        public bool isDone => _fetch.IsDone;

        public float progress => isDone ? 1f : 0f;

        public override bool keepWaiting => !isDone;

        public string error => isDone ? _fetch.Error : null;

        public byte[] bytes => isDone && _fetch.Data != null ? _fetch.Data : new byte[0];

        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>A blank texture of the downloaded image's size (an 8x8 one when the bytes are no image, as in Unity).</summary>
        public Texture2D texture => PngImage.BlankOfSize(bytes) ?? new Texture2D(8, 8);

        public AssetBundle assetBundle => _assetBundle ?? (_assetBundle = AssetBundle.LoadFromMemory(bytes));

        public void Dispose()
        {
        }
    }

    public static class Caching
    {
        private static string Folder => Path.Combine(Application.persistentDataPath, "UnityCache");

        public static bool enabled { get; set; } = true;

        public static bool ready => true;

        public static int expirationDelay { get; set; } = 150 * 24 * 3600;

        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;

        public static long spaceOccupied => Directory.Exists(Folder) ? new DirectoryInfo(Folder).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0L;

        public static long spaceFree => Math.Max(0L, maximumAvailableDiskSpace - spaceOccupied);

        public static bool IsVersionCached(string url, Hash128 hash) => File.Exists(PathOf(url, hash));

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            return true;
        }

        internal static string PathOf(string url, Hash128 hash)
        {
            var name = Path.GetFileName(url.Split('?')[0]);
            return Path.Combine(Folder, name, hash.ToString());
        }

        internal static void Store(string path, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }
    }

    /// <summary>
    /// A bundle is a plain UTF-8 text file: a first line "UnityStandIn AssetBundle", then lines
    /// "name: bundle", "asset: path/of/asset.prefab" (one per asset) and, in the manifest bundle,
    /// "bundle: name hash [dependency,dependency]". Each asset loads as a blank placeholder of the type asked for.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        internal const string Header = "UnityStandIn AssetBundle";

        private readonly List<string> _assets = new List<string>();
        private readonly AssetBundleManifest _manifest = new AssetBundleManifest();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var lines = Encoding.UTF8.GetString(binary ?? new byte[0]).Split('\n').Select(l => l.Trim()).ToArray();
            if (lines.Length == 0 || lines[0] != Header)
            {
                Debug.LogError("Unable to read header from archive file: not an asset bundle");
                return null;
            }
            var bundle = new AssetBundle();
            foreach (var line in lines.Skip(1))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                var value = line.Substring(colon + 1).Trim();
                switch (line.Substring(0, colon).Trim())
                {
                    case "name":
                        bundle.name = value;
                        break;
                    case "asset":
                        bundle._assets.Add(value);
                        break;
                    case "bundle":
                        bundle._manifest.Add(value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                        break;
                }
            }
            return bundle;
        }

        /// <summary>The asset as a blank placeholder of type T, or null when the bundle has no asset of that name.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (_isDestroyed)
            {
                return null;
            }
            if (typeof(T) == typeof(AssetBundleManifest) && _manifest.HasBundles && name == "AssetBundleManifest")
            {
                return (T)(Object)_manifest;
            }
            var path = Find(name);
            return path == null ? null : (T)Placeholder(typeof(T), Path.GetFileNameWithoutExtension(path));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _isDestroyed = true;
        }

        private string Find(string name)
        {
            return _assets.FirstOrDefault(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase)
                                               || string.Equals(Path.GetFileNameWithoutExtension(a), name, StringComparison.OrdinalIgnoreCase)
                                               || string.Equals(Path.GetFileName(a), name, StringComparison.OrdinalIgnoreCase));
        }

        private static Object Placeholder(Type type, string name)
        {
            Object asset;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                asset = GameObject.CreateAsset(name);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                asset = GameObject.CreateAsset(name).AddComponent(type);
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                asset = new Texture2D(1, 1);
            }
            else if (type == typeof(Sprite))
            {
                asset = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Material))
            {
                asset = new Material(Shader.Find("Standard"));
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.name = name;
            return asset;
        }
    }

    public sealed class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, (Hash128 Hash, string[] Dependencies)> _bundles = new Dictionary<string, (Hash128, string[])>();

        internal bool HasBundles => _bundles.Count > 0;

        internal void Add(string[] parts)
        {
            if (parts.Length == 0)
            {
                return;
            }
            var hash = parts.Length > 1 ? Hash128.Parse(parts[1]) : default(Hash128);
            var dependencies = parts.Length > 2 ? parts[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            _bundles[parts[0]] = (hash, dependencies);
        }

        public string[] GetAllAssetBundles() => _bundles.Keys.ToArray();

        public Hash128 GetAssetBundleHash(string assetBundleName) => _bundles.TryGetValue(assetBundleName, out var b) ? b.Hash : default(Hash128);

        public string[] GetDirectDependencies(string assetBundleName) => _bundles.TryGetValue(assetBundleName, out var b) ? (string[])b.Dependencies.Clone() : new string[0];
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal WebFetch Fetch;

        public byte[] data => Fetch != null && Fetch.IsDone ? Fetch.Data : null;

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private AssetBundle _bundle;

        public AssetBundle assetBundle => _bundle ?? (data == null ? null : _bundle = AssetBundle.LoadFromMemory(data));

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
        }
    }

    public sealed class UnityWebRequest : IDisposable
    {
        private WebFetch _fetch;
        private readonly byte[] _postData;
        private string _cachePath;

        private UnityWebRequest(string url, DownloadHandler handler, byte[] postData)
        {
            this.url = url;
            downloadHandler = handler;
            _postData = postData;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, new DownloadHandler(), null);

        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri, new DownloadHandlerAssetBundle(), null);

        /// <summary>A versioned bundle: read from the cache when this version is there, else downloaded into it.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            var request = GetAssetBundle(uri);
            request._cachePath = Caching.PathOf(uri, hash);
            return request;
        }

        public string url { get; }

        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; }

        public bool isDone => _fetch != null && _fetch.IsDone;

        public bool isError => isDone && _fetch.Error != null;

        public string error => isDone ? _fetch.Error : null;

        /// <summary>Starts the transfer; the operation is done on the first frame after the transfer ends.</summary>
        public AsyncOperation Send()
        {
            _fetch = WebFetch.Start(url, _postData, timeout, _cachePath);
            downloadHandler.Fetch = _fetch;
            var operation = new AsyncOperation();
            _fetch.Task.ContinueWith(_ => EngineLoop.Post(operation.Complete));
            return operation;
        }

        public void Dispose()
        {
        }
    }
}
