using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// A test's own save game: its PlayerPrefs and bundle cache in a folder of its own, which the host's starts use and the
// test reads back.
public abstract class SaveGameTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));

    // The save game that the host's starts write in the folder.
    protected readonly SavedPrefs Prefs;

    // The settings of the test's host starts (besides the folder's): the fast pace, and what a test adds (FACEBOOK_USER, …).
    protected readonly Dictionary<string, string> settings = new Dictionary<string, string> { ["HOST_PACE"] = "fast" };

    protected SaveGameTest() { Prefs = new SavedPrefs(Path.Combine(folder, "PlayerPrefs.json")); }

    public void Dispose() { Directory.Delete(folder, true); }

    // A start of the host that plays the commands once the save game is loaded, without an exception; the PlayerPrefs are
    // read back afterwards.
    protected string Play(int frames, params string[] commands) { return Play(frames, HostProcess.OnLoad(commands)); }

    // The same, with each line the host prints handed to answer, whose lines are typed on its console.
    protected string Play(int frames, Func<string, IEnumerable<string>> answer)
    {
        string output = HostProcess.Play(folder, frames, settings, answer);
        Assert.DoesNotContain("[Exception]", output);
        Prefs.Reload();
        return output;
    }
}
