using System.Diagnostics;
using System.IO;

// The host program itself, in its own process (a new start, as on the phone), with a test's PlayerPrefs and
// bundle cache in the given folder; returns what it printed.
static class HostProcess
{
    public static string Run(string folder, int frames)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + typeof(Host.Program).Assembly.Location + "\" " + frames)
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        start.Environment["UNITY_PLAYERPREFS"] = Path.Combine(folder, "PlayerPrefs.json");
        start.Environment["UNITY_CACHE_PATH"] = Path.Combine(folder, "bundles");
        using (var host = Process.Start(start))
        {
            var error = host.StandardError.ReadToEndAsync();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output + error.Result;
        }
    }
}
