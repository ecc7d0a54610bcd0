// Stand-in for the game engine's phone OS bridges, microphone and location service (UnityEngine), written for this project's scripts.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    // Answers what the callers need to run on (the current activity, its package name, the external storage);
    // any other call does nothing and gives default(T), or a plain object for AndroidJavaObject results so chained calls run.
    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) {}
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) {}
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
        public T Get<T>(string fieldName) { return Answer<T>(fieldName); }
        public void Set<T>(string fieldName, T val) {}
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
        public void SetStatic<T>(string fieldName, T val) {}
        public void Dispose() {}

        T Answer<T>(string member)
        {
            object value = null;
            switch (member)
            {
                case "currentActivity": value = new AndroidJavaObject("android.app.Activity"); break;
                case "getPackageName": value = Application.bundleIdentifier; break;
                case "getExternalStorageState": value = "mounted"; break;
                case "getExternalStorageDirectory": value = new AndroidJavaObject("java.io.File"); break;
                case "getPath":
                case "getAbsolutePath":
                    if (className == "java.io.File") value = Path.Combine(Application.persistentDataPath, "sdcard");
                    break;
            }
            if (value == null && typeof(T) == typeof(AndroidJavaObject)) value = new AndroidJavaObject("java.lang.Object");
            return value is T ? (T)value : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) {}
    }

    // The phone's one microphone: it hears the sound file (a 16-bit PCM WAV) that the setting MICROPHONE_FILE names, over and
    // over, and silence without one. A recording's clip holds what it heard; its position moves on with the game's time or
    // real time, whichever is further (the callers wait for it from frame to frame and within a frame), and a recording that
    // doesn't loop stops once its clip is full.
    public static class Microphone
    {
        public static string[] devices = { "Built-in Microphone" };
        static System.Diagnostics.Stopwatch s_clock;
        static AudioClip s_clip;
        static bool s_loop;
        static float s_startTime;

        static double Recorded { get { return Math.Max(s_clock.Elapsed.TotalSeconds, Time.time - s_startTime); } }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (frequency <= 0) frequency = 44100;
            s_clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            float[] heard = Heard(frequency);
            if (heard.Length > 0)
            {
                var data = new float[s_clip.samples];
                for (int i = 0; i < data.Length; i++) data[i] = heard[i % heard.Length];
                s_clip.SetData(data, 0);
            }
            s_loop = loop;
            s_clock = System.Diagnostics.Stopwatch.StartNew();
            s_startTime = Time.time;
            return s_clip;
        }

        public static void End(string deviceName) { s_clock = null; }

        public static bool IsRecording(string deviceName)
        {
            if (s_clock != null && !s_loop && Recorded * s_clip.frequency >= s_clip.samples) s_clock = null;
            return s_clock != null;
        }

        public static int GetPosition(string deviceName)
        {
            if (s_clock == null || s_clip == null || s_clip.samples == 0) return 0;
            long position = (long)(Recorded * s_clip.frequency);
            return (int)(s_loop ? position % s_clip.samples : Math.Min(position, s_clip.samples));
        }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }

        // The file's first channel at the recording's rate (nearest sample).
        static float[] Heard(int frequency)
        {
            string file = Environment.GetEnvironmentVariable("MICROPHONE_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return new float[0];
            byte[] bytes = File.ReadAllBytes(file);
            int channels = 1, rate = frequency, at = 12;
            while (at + 8 <= bytes.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, at, 4);
                int size = BitConverter.ToInt32(bytes, at + 4);
                if (id == "fmt ") { channels = Math.Max(1, (int)BitConverter.ToInt16(bytes, at + 10)); rate = Math.Max(1, BitConverter.ToInt32(bytes, at + 12)); }
                else if (id == "data")
                {
                    int frames = Math.Min(size, bytes.Length - at - 8) / (2 * channels);
                    int length = (int)((long)frames * frequency / rate);
                    var heard = new float[length];
                    for (int i = 0; i < length; i++)
                        heard[i] = BitConverter.ToInt16(bytes, at + 8 + (int)((long)i * rate / frequency) * 2 * channels) / 32768f;
                    return heard;
                }
                if (size < 0) break;
                at += 8 + size + (size & 1);
            }
            return new float[0];
        }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
        public float altitude;
        public float horizontalAccuracy;
        public float verticalAccuracy;
        public double timestamp;
    }

    // The phone's location service: the setting PHONE_LOCATION ("latitude,longitude") is where the phone is, and the user
    // allows the location there; without it the user has the location off.
    public class LocationService
    {
        static readonly string[] s_place = (Environment.GetEnvironmentVariable("PHONE_LOCATION") ?? "").Split(',');

        public bool isEnabledByUser { get { return s_place.Length == 2; } }
        public LocationServiceStatus status { get; private set; }

        public LocationInfo lastData
        {
            get
            {
                if (status != LocationServiceStatus.Running) return default(LocationInfo);
                return new LocationInfo
                {
                    latitude = float.Parse(s_place[0], CultureInfo.InvariantCulture), longitude = float.Parse(s_place[1], CultureInfo.InvariantCulture),
                    horizontalAccuracy = 10f, verticalAccuracy = 10f, timestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds
                };
            }
        }

        public void Start() { Start(10f, 10f); }
        public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }

        public void Stop() { status = LocationServiceStatus.Stopped; }
    }
}
