// Stand-in for the game engine's application, screen and device info (UnityEngine), written for this project's scripts.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum SystemLanguage { English, French, German, Italian, Portuguese, Russian, Spanish, Unknown }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isEditor = false;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static string version = "1.0";
        public static string bundleIdentifier = "com.example.petgame";
        public static string loadedLevelName = "Launcher";

        // Set by Quit(); the frame loop reads it to stop.
        public static bool quitRequested;
        // Called with the level name by LoadLevelAdditiveAsync, so the host can build that level's objects.
        public static Action<string> levelLoader;

        public static string persistentDataPath
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string root = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                    path = Path.Combine(root, "PetGame");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get { string path = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(path); return path; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>
        /// Only logs the URL in this stub, where Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { quitRequested = true; }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            loadedLevelName = levelName;
            if (levelLoader != null) levelLoader(levelName);
            return new AsyncOperation();
        }

        /// <summary>
        /// Unity loads by build index, but this stub turns the index into its decimal string and
        /// treats that as a level name, so levelLoader receives, for example, "2".
        /// </summary>
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadLevelAdditiveAsync(index.ToString()); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable values in this stub, while Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class SystemInfo
    {
        public static string deviceModel = "samsung GT-I9505";
        public static string deviceUniqueIdentifier = MakeDeviceId();
        public static string graphicsDeviceName = "Adreno (TM) 320";
        public static string graphicsDeviceVendor = "Qualcomm";
        public static string graphicsDeviceVersion = "OpenGL ES 3.0";
        public static int graphicsMemorySize = 512;
        public static string operatingSystem = "Android OS 4.4.2 / API-19";
        public static int processorCount = 4;
        public static string processorType = "ARMv7 VFPv3 NEON";
        public static int systemMemorySize = 1837;

        static string MakeDeviceId()
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(System.Environment.MachineName + "/" + System.Environment.UserName));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }

    public class CrashReport
    {
        public static CrashReport[] reports = new CrashReport[0];
        public string text;
        public DateTime time;
    }
}
