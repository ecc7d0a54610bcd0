using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

// The host program itself, in its own process (a new start, as on the phone), with a test's PlayerPrefs and
// bundle cache in the given folder. Returns what it printed.
static class HostProcess
{
    // Once the game has loaded its save, the taps are typed on its console.
    public static string Run(string folder, int frames, params string[] taps) { return Run(folder, frames, null, taps); }

    // The same, with the frames after the load played without waiting for real time (what the game times by the
    // clock, such as the needs falling once a minute, then waits for real time).
    public static string Fast(string folder, int frames, params string[] taps)
    {
        return Run(folder, frames, new Dictionary<string, string> { ["HOST_PACE"] = "fast" }, taps);
    }

    // The same, with the given settings.
    public static string Run(string folder, int frames, IDictionary<string, string> settings, params string[] taps)
    {
        return Play(folder, frames, settings, OnLoad(taps));
    }

    // A copy of the game server's data folder (its saved users and their temporary files left out), for a test whose host starts serve what the test
    // changes (GAME_SERVER_DATA) without the tests beside it seeing the change.
    public static void CopyServerData(string into)
    {
        string data = GameServer.Server.FindDataPath();
        foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories).Where(file => !Path.GetFileName(file).StartsWith("users.json")))
        {
            string copy = Path.Combine(into, Path.GetRelativePath(data, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
    }

    // An answer to the host's lines that types the taps once the game has loaded its save.
    public static Func<string, IEnumerable<string>> OnLoad(params string[] taps)
    {
        bool typed = false;
        return line =>
        {
            if (typed || !line.Contains("launcher raised LoadSavegame")) return null;
            typed = true;
            return taps;
        };
    }

    // With the given settings; each line the host prints is handed to answer, whose lines are typed on its console.
    public static string Play(string folder, int frames, IDictionary<string, string> settings, Func<string, IEnumerable<string>> answer)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + typeof(Host.Program).Assembly.Location + "\" " + frames)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        start.Environment["UNITY_PLAYERPREFS"] = Path.Combine(folder, "PlayerPrefs.json");
        start.Environment["UNITY_CACHE_PATH"] = Path.Combine(folder, "bundles");
        if (settings != null) foreach (var setting in settings) start.Environment[setting.Key] = setting.Value;
        using (var host = Process.Start(start))
        {
            var error = host.StandardError.ReadToEndAsync();
            var output = new StringBuilder();
            string line;
            while ((line = host.StandardOutput.ReadLine()) != null)
            {
                output.AppendLine(line);
                IEnumerable<string> typed = answer(line);
                if (typed == null) continue;
                foreach (string command in typed) host.StandardInput.WriteLine(command);
                host.StandardInput.Flush();
            }
            host.WaitForExit();
            return output + error.Result;
        }
    }
}
