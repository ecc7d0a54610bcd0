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

            int played = 0;
            var clock = Stopwatch.StartNew();
            while (played < frames && !Application.quitRequested)
            {
                Engine.RunFrame();
                played++;
                // The phone plays its frames in real time.
                int ahead = (int)(played * Engine.FrameStep * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
            Engine.Quit();
            PlayerPrefs.Save();
            server.Stop();
            Console.WriteLine("Host: played " + played + " frames, " + Time.time.ToString("0.0") + " s of game time.");
            return 0;
        }

        // The launcher scene: the GameObject with LaunchController and the launcher UI its inspector fields point at.
        public static LaunchController BuildLauncherScene()
        {
            var launcherUi = new GameObject("LauncherUI");
            UILabel Label(string name) { return Prefabs.Child(launcherUi, name).AddComponent<UILabel>(); }

            var launcher = new GameObject("Launcher");
            launcher.SetActive(false);
            var controller = launcher.AddComponent<LaunchController>();
            controller.ReleaseId = "1.0.0";
            controller.BuildVersion = 1;
            controller.ApplyPresets(Enums.AppState.Debug);
            controller.LauncherUI = launcherUi;
            controller.RetryButton = Prefabs.Child(launcherUi, "RetryButton");
            controller.RetryButton.SetActive(false);
            controller.ProgressLabel = Label("ProgressLabel");
            controller.SpeedLabel = Label("SpeedLabel");
            controller.InfoLabel = Label("InfoLabel");
            controller.TippLabel = Label("TippLabel");
            controller.VersionLabel = Label("VersionLabel");
            controller.ProgressSprite = Prefabs.Child(launcherUi, "ProgressSprite").AddComponent<UITexture>();
            launcher.SetActive(true);
            return controller;
        }
    }
}
