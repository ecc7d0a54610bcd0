// Stand-in for the game engine's resources and asset types (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's asset loading. Load looks first among assets the host has registered, then
    /// reads &lt;DataPath&gt;/&lt;path&gt; with the first listed extension that exists, unlike
    /// Unity, which loads from the built Resources folders. File results are cached under the
    /// normalized path, and that path is matched case-insensitively. Images and sounds built from
    /// files are placeholders: a texture takes only its size from the file header, and an audio
    /// clip is silent.
    /// </summary>
    public enum TextureFormat { Alpha8, ARGB4444, RGB24, RGBA32, ARGB32, RGB565, DXT1, DXT5, PVRTC_RGB4, PVRTC_RGBA4, ETC_RGB4 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, RGB565, ARGB4444, ARGB1555, Default }

    public static class Resources
    {
        // Folder that Load reads files from (<DataPath>/<path>.<ext>); null for none.
        public static string DataPath = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES");

        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly string[] Extensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".png", ".jpg", ".jpeg", ".wav", ".ogg", ".mp3" };

        // Host and tests: make an asset (a prefab GameObject, a Material, ...) loadable under a path.
        public static void Register(string path, Object asset)
        {
            lock (registered) registered[Normalize(path)] = asset;
        }

        public static void ClearRegistered()
        {
            lock (registered) registered.Clear();
            lock (loaded) loaded.Clear();
        }

        internal static Object FindRegistered(string path)
        {
            Object asset;
            lock (registered) return registered.TryGetValue(Normalize(path), out asset) ? asset : null;
        }

        static string Normalize(string path) { return (path ?? string.Empty).Replace('\\', '/').Trim('/'); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = FindRegistered(path) ?? LoadFile(Normalize(path));
            return OfType(asset, systemTypeInstance);
        }

        internal static Object OfType(Object asset, Type type)
        {
            if (ReferenceEquals(asset, null)) return null;
            return type == null || type.IsInstanceOfType(asset) ? asset : null;
        }

        static Object LoadFile(string path)
        {
            if (string.IsNullOrEmpty(DataPath) || path.Length == 0) return null;
            lock (loaded)
            {
                Object asset;
                if (loaded.TryGetValue(path, out asset)) return asset;
                foreach (string ext in Extensions)
                {
                    string file = Path.Combine(DataPath, path + ext);
                    if (!File.Exists(file)) continue;
                    asset = CreateAsset(Path.GetFileName(path), ext, File.ReadAllBytes(file));
                    loaded[path] = asset;
                    return asset;
                }
                return null;
            }
        }

        // A TextAsset, Texture2D or AudioClip from a file's bytes, by its extension.
        internal static Object CreateAsset(string name, string extension, byte[] data)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".png": case ".jpg": case ".jpeg":
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(data);
                    texture.name = name;
                    return texture;
                case ".wav": case ".ogg": case ".mp3":
                    return AudioClip.FromFile(name, extension, data);
                default:
                    return new TextAsset(data) { name = name };
            }
        }

        /// <summary>
        /// This stub only drops a file-loaded asset from the cache, so a later Load of that path
        /// reads the file again and returns a new object; Unity frees the asset's memory instead.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            lock (loaded)
            {
                foreach (var pair in loaded)
                    if (ReferenceEquals(pair.Value, assetToUnload)) { loaded.Remove(pair.Key); break; }
            }
        }

        /// <summary>
        /// Unity unloads assets that nothing references and finishes over time. This stub forgets
        /// every file-loaded asset at once, whether or not it is still in use, and returns a new
        /// AsyncOperation.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            lock (loaded) loaded.Clear();
            return new AsyncOperation();
        }
    }

    public class TextAsset : Object
    {
        byte[] data;

        public TextAsset() : this(string.Empty) {}
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? string.Empty); }
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }

        public byte[] bytes { get { return data; } }

        public string text
        {
            get
            {
                bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
            }
        }

        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public int anisoLevel = 1;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format;
        public bool mipmap;
        byte[] imageBytes;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {}

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            this.mipmap = mipmap;
        }

        /// <summary>
        /// Both overloads are empty in this stub; Unity uploads the texture's changed pixels to the
        /// GPU here.
        /// </summary>
        public void Apply() {}
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) {}
        /// <summary>
        /// Unity copies pixels from the active render target into the texture. This stub copies
        /// nothing and only drops any stored PNG, so EncodeToPNG falls back to a blank image.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { imageBytes = null; }
        public bool Resize(int width, int height) { this.width = width; this.height = height; imageBytes = null; return true; }

        // Takes the size from a PNG or JPEG header; the pixels themselves are not decoded.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            width = w;
            height = h;
            // Only a PNG's bytes are kept. After a JPEG, EncodeToPNG gives a blank image of the
            // same size, where Unity would encode the decoded pixels.
            imageBytes = data[0] == 0x89 ? (byte[])data.Clone() : null;
            return true;
        }

        // The loaded PNG as it came, else a black image of this size.
        public byte[] EncodeToPNG()
        {
            if (imageBytes != null) return (byte[])imageBytes.Clone();
            // Every pixel byte is zero, so for the four-channel formats the image is also fully
            // transparent. Unity encodes the texture's real pixels instead.
            return Png.Encode(Math.Max(1, width), Math.Max(1, height), format == TextureFormat.RGB24 || format == TextureFormat.RGB565);
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    byte marker = d[i + 1];
                    int length = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    static class Png
    {
        static uint[] crcTable;

        public static byte[] Encode(int width, int height, bool rgb)
        {
            int bpp = rgb ? 3 : 4;
            var raw = new byte[(width * bpp + 1) * height];
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
            var ihdr = new byte[13];
            PutInt(ihdr, 0, width);
            PutInt(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(rgb ? 2 : 6);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutInt(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] b, int offset, int count)
        {
            if (crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            for (int i = offset; i < offset + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTextureFormat format;
        public int antiAliasing = 1;
        public bool isPowerOfTwo;
        bool created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) {}

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>
        /// This stub only sets a flag here; Unity allocates the render target on the GPU.
        /// </summary>
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() { return created; }
    }

    public class AudioClip : Object
    {
        float[] data;
        public int samples;
        public int channels = 1;
        public int frequency = 44100;

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>
        /// The _3D and stream arguments are ignored in this stub.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, false, stream);
        }

        float[] Data { get { return data ?? (data = new float[Math.Max(0, samples * channels)]); } }

        public bool GetData(float[] target, int offsetSamples)
        {
            float[] source = Data;
            int start = offsetSamples * channels;
            for (int i = 0; i < target.Length; i++)
                target[i] = source.Length == 0 ? 0f : source[(start + i) % source.Length];
            return true;
        }

        // One channel's sample at an index, taken round the clip as a looping source plays it.
        internal float Sample(long index, int channel)
        {
            float[] source = Data;
            if (source.Length == 0) return 0f;
            long at = (index * channels + channel) % source.Length;
            return source[at < 0 ? at + source.Length : at];
        }

        public bool SetData(float[] source, int offsetSamples)
        {
            float[] target = Data;
            int start = offsetSamples * channels;
            for (int i = 0; i < source.Length && target.Length > 0; i++)
                target[(start + i) % target.Length] = source[i];
            return true;
        }

        // A silent placeholder; for a WAV file its length is read from the header, otherwise one second.
        internal static AudioClip FromFile(string name, string extension, byte[] bytes)
        {
            var clip = new AudioClip { name = name, samples = 44100 };
            if (extension.ToLowerInvariant() != ".wav" || bytes.Length < 44) return clip;
            int at = 12;
            int blockAlign = 0;
            while (at + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, at, 4);
                int size = BitConverter.ToInt32(bytes, at + 4);
                if (id == "fmt " && at + 24 <= bytes.Length)
                {
                    clip.channels = Math.Max(1, (int)BitConverter.ToInt16(bytes, at + 10));
                    clip.frequency = Math.Max(1, BitConverter.ToInt32(bytes, at + 12));
                    blockAlign = BitConverter.ToInt16(bytes, at + 20);
                }
                else if (id == "data" && blockAlign > 0)
                {
                    clip.samples = Math.Max(0, size) / blockAlign;
                    break;
                }
                if (size < 0) break;
                at += 8 + size + (size & 1);
            }
            return clip;
        }
    }
}
