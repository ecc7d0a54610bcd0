using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The start as the host plays it: the launcher downloads its content from the game server stand-in, the game
// content comes up and loads the save game, and the next start (a new process, as on the phone) loads what the
// first one saved.
[Collection("Engine")]
public class LaunchTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "launch-" + Guid.NewGuid().ToString("N"));
    readonly GameServer.Server server = new GameServer.Server();
    bool saveGameLoaded;

    public LaunchTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(folder, "PlayerPrefs.json"));
        Environment.SetEnvironmentVariable("UNITY_CACHE_PATH", Path.Combine(folder, "bundles"));
        PlayerPrefs.Reload();
        server.Start(0);
        server.MapHosts();
        LaunchController.LoadSavegame += OnLoadSavegame;
    }

    public void Dispose()
    {
        LaunchController.LoadSavegame -= OnLoadSavegame;
        Engine.Reset();
        server.Stop();
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", null);
        Environment.SetEnvironmentVariable("UNITY_CACHE_PATH", null);
        Directory.Delete(folder, true);
    }

    void OnLoadSavegame() { saveGameLoaded = true; }

    // Builds the launcher scene as the host does and plays frames until the game has loaded its save game.
    void StartGame()
    {
        Engine.Reset();
        saveGameLoaded = false;
        Host.Prefabs.RegisterAll();
        Host.Program.BuildLauncherScene();
        var clock = Stopwatch.StartNew();
        while (!saveGameLoaded && clock.Elapsed < TimeSpan.FromSeconds(60)) Engine.RunFrame();
        Assert.True(saveGameLoaded, "the game content never loaded its save game");
        Engine.RunFrames(30);
    }

    // One start in this process (the game's static events live for the process, as on the phone), so the first
    // start also plays the tutorial's first gesture: a swipe over the bundle that drops in opens it.
    [Fact]
    public void TheFirstSwipeOpensTheBundleAndTheNextStartLoadsTheSaveGame()
    {
        StartGame();
        Assert.Equal(0, Player.Instance.GetCoins());
        Assert.Equal(0, FirstThreeMinutesController.Instance.CurrentCheckPoint);
        for (int i = 0; i < 600 && GameObject.Find("Pref_Bundle(Clone)") == null; i++) Engine.RunFrame();
        Engine.RunFrames(60);

        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.BeginTouch(0, centre);
        for (int step = 1; step <= 5; step++) { Engine.RunFrame(); Input.MoveTouch(0, centre + new Vector2(step * 80, 0)); }
        Engine.RunFrame();
        Input.EndTouch(0);
        Engine.RunFrames(300);
        Assert.Equal(1, FirstThreeMinutesController.Instance.CurrentCheckPoint);
        Assert.Equal(50, Player.Instance.GetCoins());
        Engine.Quit();

        string output = HostProcess.Run(folder, 330);
        Assert.Contains("environment is already cached", output);
        Assert.Contains("launcher raised LoadSavegame", output);
        Assert.Contains(" coins=50 tutorialCheckpoint=1", output);
        Assert.DoesNotContain("[Exception]", output);
    }
}
