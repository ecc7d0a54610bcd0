using System;
using System.IO;
using UnityEngine;
using Xunit;

// A test's own save game: its PlayerPrefs and bundle cache in a folder of its own, which the host's starts use and the
// test reads back.
public abstract class SaveGameTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));

    protected SaveGameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(folder, "PlayerPrefs.json"));
        PlayerPrefs.Reload();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", null);
        Directory.Delete(folder, true);
    }

    // A start of the host that plays the commands once the save game is loaded, without an exception; the PlayerPrefs are
    // read back afterwards.
    protected string Play(int frames, params string[] commands)
    {
        string output = HostProcess.Fast(folder, frames, commands);
        Assert.DoesNotContain("[Exception]", output);
        PlayerPrefs.Reload();
        return output;
    }
}
