using System;
using System.IO;
using Xunit;

// The game server's compensations and the local offer, played at the host's console past the tutorial.
public class EventTests : PastTheTutorial
{
    // A compensation that the game server's data holds (its own copy of data/server with the entry in Compensations.json) is
    // shown at the next start, its coins paid.
    [Fact]
    public void TheServersCompensationIsShownAndPaid()
    {
        string served = Path.Combine(folder, "served");
        HostProcess.CopyServerData(served);
        settings["GAME_SERVER_DATA"] = served;
        string output = PlayPastTheTutorial(() => File.WriteAllText(Path.Combine(served, "Compensations.json"),
            "[{\"key\":\"c1\",\"rewardType\":\"coins\",\"rewardValue\":100}]"), 0, 0, 50, 150, "wait 2", "look", "tap Button_Close", "wait 1");
        Assert.Contains("Panel_Compensation(Clone)", output);
        Assert.Contains("CoinsLabel: +100", output);
        Assert.Equal(100, Prefs.GetInt("Coins"));
    }

    // Reaching level 5 (an XP star's last XP of level 4) makes the local offer: after the level-up screen its panel shows the
    // freshman pack's item, the straw hat.
    [Fact]
    public void LevelFiveMakesTheLocalOffer()
    {
        string output = PlayPastTheTutorial(() => { Prefs.SetInt("FrogLevel", 4); Prefs.SetInt("CurrentXp", 299); }, 0, 0, 100, 700,
            "wait 2", "touch XpStar(Clone)", "wait 14", "tap Button_Close", "wait 5", "look");
        string look = output.Substring(output.LastIndexOf("look"));
        Assert.Contains("Panel_LocalOffer(Clone)", look);
        Assert.Contains("LabelItemname: Item.StrawHat.Title", look);
    }
}
