// Stand-in for the game engine's web requests, caching and asset bundles (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's web requests, form encoding, bundle cache and asset bundles. A WWW
    /// either reads a file URL at once or sends its request on a background task through one shared
    /// HttpClient, and counts itself in flight meanwhile. It stores the bytes or the error, runs an
    /// optional callback, and only then reports done. LoadFromCacheOrDownload uses that callback to
    /// save successful downloads under a SHA-1 of the URL with the version as file name.
    /// AssetBundle opens the bytes as a zip archive and turns its entries into assets on first
    /// lookup.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Both start finished (true and 1) and any caller can set them, whereas Unity's isDone and
        /// progress are read-only and follow the real operation.
        /// </summary>
        public bool isDone { get; set; } = true;
        public float progress { get; set; } = 1f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public class WWW : IDisposable
    {
        // Hosts (or host:port) whose URLs go to another address instead, e.g. "assets.example.com" -> "127.0.0.1:8080":
        // https://assets.example.com/a/b is then requested as http://127.0.0.1:8080/a/b. Starts from UNITY_HOST_MAP ("h1=addr;h2=addr").
        public static readonly Dictionary<string, string> HostMappings = ReadHostMap();

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, ConnectTimeout = TimeSpan.FromSeconds(10) }) { Timeout = TimeSpan.FromSeconds(60) };

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        // The requests still on their way to their server (a host waits for them, the game's last upload at its quit, before it
        // stops the server stand-in, which outlives the phone).
        static int s_inFlight;
        public static int RequestsInFlight { get { return s_inFlight; } }
        volatile bool done;
        float progressValue;
        byte[] data = new byte[0];
        AssetBundle bundle;
        Action<WWW> onDone;

        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url) : this(url, (byte[])null, null) {}
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) {}
        public WWW(string url, byte[] postData) : this(url, postData, null) {}
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) {}

        WWW(string url, byte[] postData, Dictionary<string, string> headers, Action<WWW> onDone)
        {
            this.url = url;
            this.onDone = onDone;
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) { Finish(null, "Invalid URL: " + url); return; }
            if (uri.IsFile) { ReadFile(uri.LocalPath); return; }
            Interlocked.Increment(ref s_inFlight);
            Task.Run(async () => { try { await Request(Map(uri), postData, headers); } finally { Interlocked.Decrement(ref s_inFlight); } });
        }

        WWW() {}

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : progressValue; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] d = bytes;
                bool bom = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(d, 3, d.Length - 3) : Encoding.UTF8.GetString(d);
            }
        }

        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && error == null)
                {
                    bundle = AssetBundle.CreateFromMemoryImmediate(data);
                    if (bundle != null) bundle.name = BundleName(url);
                    else Debug.LogError("WWW: the data at " + url + " is not an asset bundle");
                }
                return bundle;
            }
        }

        public void Dispose() { if (!done) cancel.Cancel(); }

        void ReadFile(string path)
        {
            try { Finish(File.ReadAllBytes(path), null); }
            catch (Exception e) { Finish(null, (e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + path : e.Message)); }
        }

        async Task Request(Uri uri, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
                {
                    string contentType = "application/x-www-form-urlencoded";
                    if (headers != null)
                        foreach (var h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        foreach (var h in response.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in response.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                        long total = response.Content.Headers.ContentLength ?? -1;
                        var buffer = new MemoryStream();
                        using (var stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                        {
                            var chunk = new byte[81920];
                            int n;
                            while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                if (total > 0) progressValue = Math.Min(0.99f, (float)buffer.Length / total);
                            }
                        }
                        string failure = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                        Finish(buffer.ToArray(), failure);
                    }
                }
            }
            catch (Exception e)
            {
                Finish(null, e is OperationCanceledException && !cancel.IsCancellationRequested ? "Request timeout" : e.Message);
            }
        }

        void Finish(byte[] result, string failure)
        {
            data = result ?? new byte[0];
            error = failure;
            if (onDone != null)
            {
                try { onDone(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
            done = true;
        }

        static Uri Map(Uri uri)
        {
            string address;
            lock (HostMappings)
            {
                if (!HostMappings.TryGetValue(uri.Authority, out address) && !HostMappings.TryGetValue(uri.Host, out address)) return uri;
            }
            return new Uri("http://" + address.TrimEnd('/') + uri.PathAndQuery);
        }

        static Dictionary<string, string> ReadHostMap()
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string setting = System.Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? string.Empty;
            foreach (string part in setting.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0) map[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
            }
            return map;
        }

        static string BundleName(string url)
        {
            string path = url;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri)) path = uri.IsFile ? uri.LocalPath : uri.AbsolutePath;
            return Path.GetFileNameWithoutExtension(path.TrimEnd('/'));
        }

        /// <summary>
        /// crc is ignored in this stub, while Unity checks a nonzero crc against the bundle and
        /// reports an error on a mismatch.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0)
        {
            string file = Caching.FileFor(url, version);
            if (File.Exists(file))
            {
                var cached = new WWW { url = url };
                cached.Finish(File.ReadAllBytes(file), null);
                return cached;
            }
            return new WWW(url, null, null, w =>
            {
                if (w.error != null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, w.data);
                File.WriteAllText(Path.Combine(Path.GetDirectoryName(file), "url"), url);
            });
        }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(((int)b).ToString("X2"));
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.IndexOf('%') < 0 && s.IndexOf('+') < 0) return s;
            var bytes = new List<byte>();
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '%' && i + 2 < s.Length && Hex(s[i + 1]) >= 0 && Hex(s[i + 2]) >= 0)
                {
                    bytes.Add((byte)((Hex(s[i + 1]) << 4) | Hex(s[i + 2])));
                    i += 2;
                    continue;
                }
                if (bytes.Count > 0) { sb.Append(e.GetString(bytes.ToArray())); bytes.Clear(); }
                sb.Append(c == '+' ? ' ' : c);
            }
            if (bytes.Count > 0) sb.Append(e.GetString(bytes.ToArray()));
            return sb.ToString();
        }

        static int Hex(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public static class Caching
    {
        // Folder of the cached bundles: UNITY_CACHE_PATH, else under Application.temporaryCachePath.
        public static string CachePath
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("UNITY_CACHE_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Application.temporaryCachePath, "AssetBundles") : path;
            }
        }

        /// <summary>
        /// Always true in this stub, unlike Unity, where ready reports whether the cache system has
        /// finished starting up.
        /// </summary>
        public static bool ready { get { return true; } }

        public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }

        public static bool CleanCache()
        {
            try { if (Directory.Exists(CachePath)) Directory.Delete(CachePath, true); return true; }
            catch (Exception e) { Debug.LogError("Caching: " + e.Message); return false; }
        }

        internal static string FileFor(string url, int version)
        {
            string key = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url ?? string.Empty))).ToLowerInvariant();
            return Path.Combine(CachePath, key, version + ".bundle");
        }
    }

    // A bundle is a zip archive of asset files; names also resolve to assets registered for the bundle or through Resources.Register.
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        ZipArchive archive;

        // Host and tests: the asset that assetName gives in the bundle named bundleName (the file name of its URL, without extension).
        public static void Register(string bundleName, string assetName, Object asset)
        {
            lock (registered) registered[bundleName + "/" + assetName] = asset;
        }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            try { return new AssetBundle { archive = new ZipArchive(new MemoryStream(binary, false), ZipArchiveMode.Read) }; }
            catch (Exception) { return null; }
        }

        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var bundle = CreateFromMemoryImmediate(File.ReadAllBytes(path));
            if (bundle != null) bundle.name = Path.GetFileNameWithoutExtension(path);
            return bundle;
        }

        public static AssetBundle LoadFromFile(string path) { return CreateFromFile(path); }
        public static AssetBundle LoadFromMemory(byte[] binary) { return CreateFromMemoryImmediate(binary); }

        public Object mainAsset
        {
            // The first zip entry serves as the main asset here, whereas Unity's main asset is the
            // one chosen when the bundle was built.
            get { return archive != null && archive.Entries.Count > 0 ? Load(Path.GetFileNameWithoutExtension(archive.Entries[0].FullName)) : null; }
        }

        public bool Contains(string name) { return !ReferenceEquals(Find(name), null); }

        public Object Load(string name) { return Find(name); }
        public Object Load(string name, Type type) { return Resources.OfType(Find(name), type); }
        public T Load<T>(string name) where T : Object { return Find(name) as T; }
        public Object LoadAsset(string name) { return Find(name); }
        public Object LoadAsset(string name, Type type) { return Resources.OfType(Find(name), type); }
        public T LoadAsset<T>(string name) where T : Object { return Find(name) as T; }

        public Object[] LoadAll() { return LoadAll(typeof(Object)); }
        public Object[] LoadAllAssets() { return LoadAll(typeof(Object)); }
        public Object[] LoadAllAssets(Type type) { return LoadAll(type); }

        public Object[] LoadAll(Type type)
        {
            var result = new List<Object>();
            if (archive == null) return result.ToArray();
            foreach (var entry in archive.Entries)
            {
                if (entry.FullName.EndsWith("/")) continue;
                Object asset = Resources.OfType(Find(entry.FullName), type);
                if (!ReferenceEquals(asset, null)) result.Add(asset);
            }
            return result.ToArray();
        }

        public string[] GetAllAssetNames()
        {
            var names = new List<string>();
            if (archive != null) foreach (var entry in archive.Entries) if (!entry.FullName.EndsWith("/")) names.Add(entry.FullName);
            return names.ToArray();
        }

        /// <summary>
        /// unloadAllLoadedObjects is ignored, so assets already handed out stay alive, while Unity
        /// destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (loaded) loaded.Clear();
            if (archive != null) archive.Dispose();
            archive = null;
        }

        Object Find(string assetName)
        {
            if (string.IsNullOrEmpty(assetName)) return null;
            Object asset;
            lock (registered) registered.TryGetValue(name + "/" + assetName, out asset);
            if (ReferenceEquals(asset, null)) asset = Resources.FindRegistered(assetName);
            if (!ReferenceEquals(asset, null)) return asset;
            lock (loaded)
            {
                if (loaded.TryGetValue(assetName, out asset)) return asset;
                ZipArchiveEntry entry = Entry(assetName);
                if (entry == null) return null;
                byte[] content;
                using (var stream = entry.Open()) { var copy = new MemoryStream(); stream.CopyTo(copy); content = copy.ToArray(); }
                string ext = Path.GetExtension(entry.Name);
                asset = Resources.CreateAsset(Path.GetFileNameWithoutExtension(entry.Name), ext, content);
                loaded[assetName] = asset;
                return asset;
            }
        }

        // Matches the entry's path or file name, with or without its extension.
        ZipArchiveEntry Entry(string assetName)
        {
            if (archive == null) return null;
            string wanted = assetName.Replace('\\', '/');
            foreach (var entry in archive.Entries)
            {
                string full = entry.FullName;
                if (full.EndsWith("/")) continue;
                string noExt = full.Substring(0, full.Length - Path.GetExtension(full).Length);
                if (string.Equals(full, wanted, StringComparison.OrdinalIgnoreCase) || string.Equals(noExt, wanted, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(entry.Name, wanted, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(entry.Name), wanted, StringComparison.OrdinalIgnoreCase))
                    return entry;
            }
            return null;
        }
    }
}
