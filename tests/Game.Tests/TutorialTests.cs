using System.Linq;
using Xunit;

// The tutorial played at the host's console by a new player, and from a checkpoint that a save game resumes.
public class TutorialTests : SaveGameTest
{
    // From a clean start: a touch opens the bundle (checkpoint 1), a press and release cuddles the frog (2), the food
    // button, the buy button and the menu's back button feed the hungry frog (3), a tap on the bubble brings the hygiene
    // button, and the sponge scrubbed over the frog and the back button wash it (4); a tap on the bubble and a tickle
    // drop a fun ball, whose touch fills the fun (5): the needs are full, the boost shows, and the fun button's mini game
    // (clap hands), played to its game-over panel and left by its exit, ends the step (6).
    [Fact]
    public void ANewPlayerCaresForTheFrogAndPlaysTheBoostMiniGame()
    {
        var clap = Enumerable.Repeat(new[] { "tap TapColliderLeft", "tap TapColliderRight", "wait 0.4" }, 8).SelectMany(c => c);
        string output = Play(6250, new[] { "wait 12", "touch Pref_Bundle(Clone)", "wait 8", "press head_bone", "wait 3", "release",
            "wait 30", "tap Button_Food", "wait 2", "tap Button_Buy", "wait 6", "tap Button_Back", "wait 20", "tap BubblePanel", "wait 14",
            "tap Button_Hygiene", "wait 2", "tap Button_HygieneSponge", "wait 2", "drag DragItem hips_bone 6", "wait 2", "tap Button_Back",
            "wait 20", "tap BubblePanel", "wait 10", "hold head_bone 2", "wait 5", "touch mini_0", "wait 20", "tap Button_Fun", "wait 2",
            "tap Button_FunMiniGames", "wait 2", "tap Button_Use", "wait 10" }.Concat(clap).Concat(new[] { "wait 15", "tap Button_Exit", "wait 5" }).ToArray());
        Assert.Contains("tutorialCheckpoint=5", output);
        Assert.Equal(6, Prefs.GetInt("CheckPoint"));
    }

    // Resumed at checkpoint 7: the name typed into the name panel names the frog, and the photo taken and saved ends the
    // step (checkpoint 8, with its 50 coins).
    [Fact]
    public void TheFrogIsNamedAndPhotographedAtCheckpointSeven()
    {
        Play(330);
        Prefs.SetInt("CheckPoint", 7);
        Prefs.Save();
        Play(600, "wait 5", "tap FrognameInput", "type Hopper", "wait 3", "tap Button_TakePhoto", "wait 5", "tap Button_SaveScreenshot", "wait 3");
        Assert.Equal("Hopper", Prefs.GetString("Frogname"));
        Assert.Equal(8, Prefs.GetInt("CheckPoint"));
    }
}
