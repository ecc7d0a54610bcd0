// The start: does what the engine's player does for this game, and no more: starts the game server stand-in,
// builds the launcher scene, registers the prefabs the code loads by name, and plays frames.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 && int.TryParse(args[0], out int n) ? n : int.MaxValue;
            int port = int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int p) ? p : 0;

            var server = new GameServer.Server();
            server.Start(port);
            server.MapHosts();
            Console.WriteLine("Host: game server stand-in at " + server.BaseUrl);

            Prefabs.RegisterAll();
            BuildLauncherScene();
            Phone.ReadConsole();

            // HOST_PACE=fast (the tests): once the game has loaded its save, frames are played four times as fast as real time, so
            // that what the game times by the clock (a button's lock, a double tap) still takes its share of the frames.
            const float FastPace = 4f;
            bool fast = Environment.GetEnvironmentVariable("HOST_PACE") == "fast";
            int played = 0, fastFrom = -1;
            long fastAt = 0;
            var clock = Stopwatch.StartNew();
            while (played < frames && !Application.quitRequested)
            {
                Phone.BeforeFrame();
                Engine.RunFrame();
                AfterFrame();
                played++;
                // The phone plays its frames in real time (the launcher's downloads take real time too).
                if (fast && s_loaded && fastFrom < 0) { fastFrom = played; fastAt = clock.ElapsedMilliseconds; }
                long due = fastFrom < 0 ? (long)(played * Engine.FrameStep * 1000) : fastAt + (long)((played - fastFrom) * Engine.FrameStep * 1000 / FastPace);
                int ahead = (int)(due - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
                // A fast host that falls behind (the machine busy) goes on from where it is, never faster than its pace.
                else if (fastFrom >= 0) fastAt -= ahead;
            }
            Engine.Quit();
            PlayerPrefs.Save();
            // The game server outlives the phone: the requests the game sent last (the cloud save's upload at its quit) reach it.
            for (int wait = 0; wait < 100 && WWW.RequestsInFlight > 0; wait++) Thread.Sleep(50);
            server.Stop();
            Console.WriteLine("Host: played " + played + " frames, " + Time.time.ToString("0.0") + " s of game time.");
            return 0;
        }

        // The scene's main camera (tag "MainCamera"): SoundController.Awake hangs its audio sources under Camera.main,
        // SaveController.LoadGameData and the menus use MenuCamera.Instance (its InitAwake reads the Animator),
        // CameraPathController/MainMenuController switch the camera's ScreenTransition and FreezeBackground effects
        // (off until they are used); FrustumCollisionDetector and Ball read the view's edge planes by tag.
        static void BuildMainCamera()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.SetActive(false);
            // It starts where MenuCamera's start pose has it, looking at the frog.
            camera.transform.position = Prefabs.StartPosition;
            camera.transform.eulerAngles = Prefabs.StartRotation;
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            camera.AddComponent<Animator>();
            camera.AddComponent<MenuCamera>();
            camera.AddComponent<ScreenTransition>().enabled = false;
            camera.AddComponent<FreezeBackground>().enabled = false;
            foreach (string edge in new[] { "Top", "Left", "Right", "Bottom" })
            {
                GameObject plane = Prefabs.Child(camera, "CollisionPlane" + edge);
                plane.tag = edge;
                plane.AddComponent<BoxCollider>().isTrigger = true;
            }
            camera.SetActive(true);
        }

        // What the launcher shows (its info and progress labels) and the game's start events, as the player would see them.
        static LaunchController s_launcher;
        static bool s_loaded;
        static string s_launcherText;
        static void WatchLaunch(LaunchController launcher)
        {
            s_launcher = launcher;
            int saveTime = PlayerPrefs.GetInt("SaveTime", 0);
            Console.WriteLine("Host: PlayerPrefs " + PlayerPrefs.FilePath + ": " + (saveTime == 0 ? "no save game (clean start)"
                : "save game of " + DateTimeOffset.FromUnixTimeSeconds(saveTime).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss")));
            LaunchController.InitAwake += () => Console.WriteLine("Host: t=" + Time.time.ToString("0.0") + "s launcher raised InitAwake");
            LaunchController.LoadSavegame += () =>
            {
                s_loaded = true;
                Console.WriteLine("Host: t=" + Time.time.ToString("0.0") + "s launcher raised LoadSavegame");
            };
        }

        // Every 10 s of game time, one line with the frog's needs as the game's own NeedController holds them.
        static float s_nextNeedsLine = 10f;
        public static void AfterFrame()
        {
            if (s_launcher != null && s_launcher.InfoLabel != null)
            {
                string text = s_launcher.InfoLabel.text;
                if (text != s_launcherText && !string.IsNullOrEmpty(text)) Console.WriteLine("Host: t=" + Time.time.ToString("0.0") + "s launcher shows: " + text);
                s_launcherText = text;
            }
            if (Time.time < s_nextNeedsLine) return;
            s_nextNeedsLine += 10f;
            NeedController needs = NeedController.Instance;
            if (needs == null) { Console.WriteLine("Host: t=" + Time.time.ToString("0") + "s (no NeedController yet)"); return; }
            Console.WriteLine("Host: t=" + Time.time.ToString("0") + "s hunger=" + needs.GetHunger().ToString("0.00") + " fun=" + needs.GetFun().ToString("0.00")
                + " hygiene=" + needs.GetHygiene().ToString("0.00") + " energy=" + needs.Energy.ToString("0.00") + " mood=" + needs.GetMood().ToString("0.0")
                + " coins=" + (Player.Instance != null ? Player.Instance.GetCoins().ToString() : "?")
                + " tutorialCheckpoint=" + (FirstThreeMinutesController.Instance != null ? FirstThreeMinutesController.Instance.CurrentCheckPoint.ToString() : "?"));
        }

        // The launcher scene: the GameObject with LaunchController and the launcher UI its inspector fields point at.
        public static LaunchController BuildLauncherScene()
        {
            var launcherUi = new GameObject("LauncherUI");
            launcherUi.AddComponent<UIRoot>();
            UILabel Label(string name) { return Prefabs.Child(launcherUi, name).AddComponent<UILabel>(); }

            var launcher = new GameObject("Launcher");
            launcher.SetActive(false);
            var controller = launcher.AddComponent<LaunchController>();
            controller.ReleaseId = "1.0.0";
            controller.BuildVersion = 1;
            controller.ApplyPresets(Enums.AppState.Debug);
            controller.LauncherUI = launcherUi;
            // LauncherButtons tells the retry button by its name; it shows when the content could not be had.
            controller.RetryButton = Prefabs.Child(launcherUi, "LauncherButtonRetry");
            controller.RetryButton.AddComponent<BoxCollider>();
            controller.RetryButton.AddComponent<LauncherButtons>();
            controller.RetryButton.SetActive(false);
            controller.ProgressLabel = Label("ProgressLabel");
            controller.SpeedLabel = Label("SpeedLabel");
            controller.InfoLabel = Label("InfoLabel");
            controller.TippLabel = Label("TippLabel");
            controller.VersionLabel = Label("VersionLabel");
            controller.ProgressSprite = Prefabs.Child(launcherUi, "ProgressSprite").AddComponent<UITexture>();
            BuildMainCamera();
            WatchLaunch(controller);
            launcher.SetActive(true);
            return controller;
        }
    }
}
