using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The frog's needs fall with the time the app was away: NeedController.LoadValues ages hunger, fun and hygiene from
// the "timestamp" in the "Needs" PlayerPrefs entry (CalcNeedValue: up to 2 h v*m/600, up to 16 h v*m/3600 + 30 %,
// beyond v*m/4550 + 36 %, clamped to 0..100); energy only moves offline while asleep in a timebreaker.
public class NeedsTests : SaveGameTest
{
    // A first start (a host process: the in-process start of LaunchTests works once per test process) plays the
    // tutorial's first seconds and saves on quit. The test then sets the saved needs, moves the save back by
    // `away` (the needs' own timestamp and SaveController's SaveTime) and marks the tutorial done ("CheckPoint" 10,
    // past checkpoint 8). A second start shows the needs NeedController holds at t=10s: hunger, fun, hygiene, energy.
    float[] NeedsShownAfter(TimeSpan away, int hunger, int fun, int hygiene)
    {
        Assert.Contains("launcher raised LoadSavegame", HostProcess.Run(folder, 330));
        Prefs.Reload();
        string needs = Prefs.GetString("Needs");
        var saved = new JSONObject(needs);
        Assert.Equal(100f, saved.GetField("energy").n);
        foreach (var field in new[] { ("hunger", hunger), ("fun", fun), ("hygiene", hygiene),
            ("timestamp", Helpers.UnixTimestampFromDateTime(DateTime.Now - away)) })
            needs = Regex.Replace(needs, "\"" + field.Item1 + "\":[-0-9.]+", "\"" + field.Item1 + "\":" + field.Item2);
        Prefs.SetString("Needs", needs);
        Prefs.SetInt("SaveTime", Helpers.UnixTimestampFromDateTime(DateTime.Now - away));
        Prefs.SetInt("CheckPoint", 10);
        Prefs.Save();

        string output = HostProcess.Run(folder, 330);
        Assert.DoesNotContain("[Exception]", output);
        Match line = Regex.Match(output, @"Host: t=10s hunger=(\S+) fun=(\S+) hygiene=(\S+) energy=(\S+) .* tutorialCheckpoint=10");
        Assert.True(line.Success, output);
        return new[] { 1, 2, 3, 4 }.Select(i => float.Parse(line.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void ThreeHoursAfterTheSaveTheNextStartShowsHungerFunAndHygieneAtSixtyFivePercent()
    {
        float[] shown = NeedsShownAfter(TimeSpan.FromHours(3), 80, 60, 40);
        // 180 min lies in the 2 h..16 h band: v - 180 * v / 3600 - 0.3 * v = 0.65 v. LoadValues reads the timestamp
        // through a float (JSONObject.n), which blurs it by up to a minute or two: hence the tolerance.
        Assert.Equal(0.65f * 80f, shown[0], 0.1f);
        Assert.Equal(0.65f * 60f, shown[1], 0.1f);
        Assert.Equal(0.65f * 40f, shown[2], 0.1f);
        // Energy is aged offline only while asleep in a timebreaker; awake it keeps the saved 100.
        Assert.Equal(100f, shown[3]);
    }

    [Fact]
    public void AfterFourDaysAwayTheNeedsStopAtZero()
    {
        float[] shown = NeedsShownAfter(TimeSpan.FromDays(4), 90, 50, 70);
        // 5760 min: v - 5760 * v / 4550 - 0.36 * v is below 0 for any v, and CalcNeedValue clamps it to 0.
        Assert.Equal(new[] { 0f, 0f, 0f, 100f }, shown);
    }

    // The Debug build's cheat panel (tapped on the host's console) skips the tutorial: SkipTutorial writes checkpoint 10
    // with the starter coins and quits. The next start is past the tutorial, where NeedController's FixedUpdate lowers
    // the needs once a minute of real time while the game runs; the hygiene's fall keeps the dirt's reason (a bird's),
    // which only washing clears.
    [Fact]
    public void AfterTheCheatPanelSkipsTheTutorialTheNeedsFallWhileTheGameRuns()
    {
        string first = HostProcess.Run(folder, 3000, "tap Button_Cheat", "tap Btn_SkipTutorial");
        Assert.Matches(@"tap Btn_SkipTutorial\r?\n", first);
        Assert.DoesNotContain("played 3000 frames", first);
        Prefs.Reload();
        Assert.Equal(10, Prefs.GetInt("CheckPoint"));
        Prefs.SetString("Needs", Regex.Replace(Prefs.GetString("Needs"), "\"dirtReason\":[0-9]+", "\"dirtReason\":" + (int)NeedController.DirtReason.Bird));
        Prefs.Save();

        string second = HostProcess.Run(folder, 2130);
        Assert.DoesNotContain("[Exception]", second);
        float Hunger(int t) => float.Parse(Regex.Match(second, "Host: t=" + t + @"s hunger=(\S+) .* coins=250 tutorialCheckpoint=10").Groups[1].Value, CultureInfo.InvariantCulture);
        Assert.True(Hunger(70) < Hunger(10), second);
        Prefs.Reload();
        Assert.Equal((float)NeedController.DirtReason.Bird, new JSONObject(Prefs.GetString("Needs")).GetField("dirtReason").n);
    }
}
