// The start: does what the engine's player does for this game, and no more: builds the launcher scene and plays frames.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 && int.TryParse(args[0], out int n) ? n : int.MaxValue;
            var launcher = new GameObject("Launcher");
            Type launchController = Type.GetType("LaunchController, Game");
            if (launchController != null) launcher.AddComponent(launchController);
            else Debug.LogWarning("LaunchController is not in the build yet: the launcher scene is empty.");
            int played = 0;
            while (played < frames && !Application.quitRequested)
            {
                Engine.RunFrame();
                played++;
            }
            Engine.Quit();
            Console.WriteLine("Host: played " + played + " frames, " + Time.time.ToString("0.0") + " s of game time.");
            return 0;
        }
    }
}
