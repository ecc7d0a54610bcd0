// Stand-in for the game engine's phone OS bridges, microphone and location service (UnityEngine), written for this project's scripts.
using System;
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

    public static class Microphone
    {
        public static string[] devices = new string[0];
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) { return null; }
        public static void End(string deviceName) {}
        public static bool IsRecording(string deviceName) { return false; }
        public static int GetPosition(string deviceName) { return 0; }
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }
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

    public class LocationService
    {
        // Tests: whether the user allows location (off by default) and the position reported once started.
        public static bool UserEnabled = false;
        public static LocationInfo Position = new LocationInfo { latitude = 52.52f, longitude = 13.405f, altitude = 34f, horizontalAccuracy = 10f, verticalAccuracy = 10f };

        public bool isEnabledByUser { get { return UserEnabled; } }
        public LocationServiceStatus status { get; private set; }

        public LocationInfo lastData
        {
            get
            {
                LocationInfo info = Position;
                info.timestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                return status == LocationServiceStatus.Running ? info : default(LocationInfo);
            }
        }

        public void Start() { Start(10f, 10f); }
        public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            status = UserEnabled ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }

        public void Stop() { status = LocationServiceStatus.Stopped; }
    }
}
