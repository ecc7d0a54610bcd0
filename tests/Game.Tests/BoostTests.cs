using System.Linq;
using Xunit;

// The bonus boost past the tutorial: its mini game, its end and what follows it.
public class BoostTests : PastTheTutorial
{
    // With hunger and hygiene full and fun at 94.5, a spin of the frog fills the needs and starts the boost; a mini game started
    // while it is active is the boost mini game (its start shows BoostMode.MiniGame), played to its game-over panel. When the
    // boost's five minutes are over it cools down, and at level 5 the app rating asks (Panel_AppRating; 10 s later, and again
    // every 10 s while another panel is in the way: a look every 10 s). The player closes it and quits the app.
    [Fact]
    public void TheBoostMiniGameIsPlayedAndTheBoostsEndAsksForARating()
    {
        var clap = Enumerable.Repeat(new[] { "tap TapColliderLeft", "tap TapColliderRight", "wait 0.4" }, 4).SelectMany(c => c);
        string[] play = new[] { "wait 3", "swipe hips_bone right", "wait 35", "tap Button_Fun", "wait 1", "tap Button_FunMiniGames", "wait 1",
            "tap 01", "wait 1", "tap Button_Use", "wait 11" }.Concat(clap).Concat(new[] { "look", "tap BtnPause", "wait 1", "tap Button_Exit",
            "wait 6", "tap Button_Exit" }).ToArray();
        bool asked = false;
        string output = PlayPastTheTutorial(() =>
        {
            Prefs.SetInt("FrogLevel", 5);
            SetNeed("hunger", 100);
            SetNeed("hygiene", 100);
            SetNeed("fun", 94.5f);
        }, 0, 0, 100, 12000, line =>
        {
            if (line.Contains("launcher raised LoadSavegame")) return play;
            if (asked) return null;
            if (line.Contains(" hunger=")) return new[] { "look" };
            if (!line.StartsWith("  panels:") || !line.Contains("Panel_AppRating(Clone)")) return null;
            asked = true;
            return new[] { "tap Button_Close", "wait 1", "key back", "wait 1", "tap Button_Exit" };
        });
        Assert.Contains("CenterOverlayLabel: Boost Mode Mini Game", output);
        Assert.Contains("\"game_id\":18001", Prefs.GetString("HighScores"));
        Assert.True(asked, output);
    }
}
