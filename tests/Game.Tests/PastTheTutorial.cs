using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

// A save game past the tutorial, and the host's next start played from the main screen at its console, with the test's
// PlayerPrefs read back afterwards.
public abstract class PastTheTutorial : SaveGameTest
{
    // A first start writes the save game; the test then marks the tutorial done (CheckPoint 10) and this version's change
    // log seen, gives the player coins and karma ("Gems") and sets the saved energy. The next start plays the commands
    // once the save game is loaded.
    protected string PlayPastTheTutorial(int coins, int frames, params string[] commands) { return PlayPastTheTutorial(coins, 0, 50, frames, commands); }

    protected string PlayPastTheTutorial(int coins, int karma, int energy, int frames, params string[] commands)
    {
        return PlayPastTheTutorial(() => { }, coins, karma, energy, frames, commands);
    }

    // The same, with more of the save game set (or the above overridden) by the test.
    protected string PlayPastTheTutorial(Action save, int coins, int karma, int energy, int frames, params string[] commands)
    {
        return PlayPastTheTutorial(save, coins, karma, energy, frames, HostProcess.OnLoad(commands));
    }

    // The same, with each line the host prints handed to answer, whose lines are typed on its console.
    protected string PlayPastTheTutorial(Action save, int coins, int karma, int energy, int frames, Func<string, IEnumerable<string>> answer)
    {
        Assert.Contains("launcher raised LoadSavegame", HostProcess.Run(folder, 120, settings));
        Prefs.Reload();
        Prefs.SetInt("CheckPoint", 10);
        Prefs.SetInt("ChangeLogSeen", CurrentBundleVersion.Version);
        Prefs.SetInt("Coins", coins);
        Prefs.SetInt("Gems", karma);
        SetNeed("energy", energy);
        save();
        Prefs.Save();
        return Play(frames, answer);
    }

    protected float Need(string name) { return new JSONObject(Prefs.GetString("Needs")).GetField(name).n; }

    // A need's value in the save game.
    protected void SetNeed(string name, float value)
    {
        Prefs.SetString("Needs", Regex.Replace(Prefs.GetString("Needs"), "\"" + name + "\":[-0-9.]+", "\"" + name + "\":" + value.ToString(CultureInfo.InvariantCulture)));
    }
}
