using System.Diagnostics;
using System.IO;
using System.Text;

// The host program itself, in its own process (a new start, as on the phone), with a test's PlayerPrefs and
// bundle cache in the given folder; once the game has loaded its save, the taps are typed on its console.
// Returns what it printed.
static class HostProcess
{
    public static string Run(string folder, int frames, params string[] taps)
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
        using (var host = Process.Start(start))
        {
            var error = host.StandardError.ReadToEndAsync();
            var output = new StringBuilder();
            string line;
            while ((line = host.StandardOutput.ReadLine()) != null)
            {
                output.AppendLine(line);
                if (!line.Contains("launcher raised LoadSavegame")) continue;
                foreach (string tap in taps) host.StandardInput.WriteLine(tap);
                host.StandardInput.Close();
            }
            host.WaitForExit();
            return output + error.Result;
        }
    }
}
