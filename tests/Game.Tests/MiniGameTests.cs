using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The mini games, started from the fun menu past the tutorial (the n-th game of the mini-game inventory) and played at the
// console; the pause panel's exit opens the game-over panel, whose exit pays the rewards. The high score is saved by game id.
public class MiniGameTests : PastTheTutorial
{
    string PlayMiniGame(int item, int frames, params string[] play) { return PlayMiniGame(() => { }, item, frames, play); }

    string PlayMiniGame(Action save, int item, int frames, params string[] play)
    {
        return PlayPastTheTutorial(save, 0, 0, 50, frames, Start(item).Concat(play)
            .Concat(new[] { "look", "tap BtnPause", "wait 1", "tap Button_Exit", "wait 0.75", "look", "wait 5.25", "look", "tap Button_Exit", "wait 3" }).ToArray());
    }

    // From the main screen: the fun menu's mini games, the item's game started.
    static string[] Start(int item)
    {
        return new[] { "wait 1", "tap Button_Fun", "wait 1", "tap Button_FunMiniGames", "wait 1", "tap 0" + item, "wait 1", "tap Button_Use", "wait 7" };
    }

    float HighScore(MiniGame game)
    {
        JSONObject scores = new JSONObject(Prefs.GetString("HighScores"));
        return scores.list.First(score => score.GetField("game_id").n == (int)game).GetField("highscore").n;
    }

    static string[] Repeat(int times, params string[] commands) { return Enumerable.Repeat(commands, times).SelectMany(c => c).ToArray(); }

    // Clap hands: a tap on the hand the frog holds out scores; a tap on the other one is a miss.
    [Fact]
    public void ClapHands()
    {
        string output = PlayMiniGame(1, 1150, Repeat(6, "tap TapColliderLeft", "tap TapColliderRight", "wait 0.4"));
        Assert.Contains("Minigame_GameOver(Clone)", output);
        Assert.True(HighScore(MiniGame.ClapHands) > 0, output);
        Assert.True(Need("fun") == 15f, "fun " + Need("fun"));
    }

    // Jump rope: a touch on the screen jumps; the rope passing under the jumping frog scores.
    [Fact]
    public void JumpRope()
    {
        PlayMiniGame(5, 1150, Repeat(8, "touch head_bone", "wait 0.75"));
        Assert.True(HighScore(MiniGame.JumpRope) >= 10);
        Assert.True(Need("fun") == 15f, "fun " + Need("fun"));
    }

    // Memory: all twelve cards are on the screen; two cards of a pair, tapped one after the other, score.
    [Fact]
    public void Memory()
    {
        string output = PlayMiniGame(3, 1350, Enumerable.Range(1, 11).SelectMany(card => new[] { "tap MemoryCard0", "wait 0.3", "tap MemoryCard" + card, "wait 0.8" }).ToArray());
        Assert.DoesNotContain("no object MemoryCard", output);
        Assert.True(HighScore(MiniGame.Memory) >= 10);
        Assert.True(Need("fun") == 15f, "fun " + Need("fun"));
    }

    // Catch the worm: the tutorial's good worm is touched once, its helmeted worm twice and its hedgehog (on the screen, a
    // miss if touched) not at all; then each good worm touched scores.
    [Fact]
    public void CatchTheWorm()
    {
        string output = PlayMiniGame(2, 1450, new[] { "wait 3", "touch WormGood(Clone)", "wait 3", "touch WormBad(Clone)", "wait 0.2", "touch WormBad(Clone)",
            "wait 1", "look", "wait 7" }.Concat(Repeat(8, "touch WormGood(Clone)", "wait 0.5")).ToArray());
        Assert.Contains("Hedgehog_WhackAMole_Pref(Clone)", output);
        Assert.True(HighScore(MiniGame.Worm) > 0);
        Assert.True(Need("fun") == 15f, "fun " + Need("fun"));
    }

    // The daily bonus of the free credits panel: a swipe spins the wheel of fortune, which slows down, stops and pays its
    // field's rewards (every field 10 XP), collected from the scene.
    [Fact]
    public void TheDailyWheelOfFortune()
    {
        string output = PlayPastTheTutorial(0, 1300, "wait 1", "tap Button_FreeCredits", "wait 3", "tap Button_DailyBonus", "wait 5", "swipe Wheel up",
            "wait 20", "touch CoinBag(Clone)", "touch XpStar(Clone)", "wait 10");
        Assert.Contains("WinIndex", output);
        Assert.True(Prefs.GetInt("CurrentXp") >= 10, output);
    }

    // Remember it: a tap on the memorize timer skips to the question; the 50:50 joker hides the wrong one of the two answers,
    // so that of the taps on both answers only the right one's is taken. In the next round Eckie's joker hints at an answer
    // and fades the others, which still take a tap (the hint may be wrong).
    [Fact]
    public void RememberIt()
    {
        string output = PlayMiniGame(7, 1500, "wait 2", "tap RememberTimer", "wait 3", "tap Joker_50", "wait 1", "tap Button_Answer1", "tap Button_Answer2",
            "wait 8", "tap NextQuestionButton", "wait 2", "tap RememberTimer", "wait 3", "tap Joker_Eckie", "wait 1", "look");
        string hinted = output.Substring(output.IndexOf("tap Joker_Eckie")).Split('\n').First(line => line.Contains("scene:"));
        Assert.Matches(@"Button_Answer1\b.*Button_Answer2\b", hinted);
        Assert.True(HighScore(MiniGame.RememberIt) > 0);
        Assert.True(Need("fun") == 15f, "fun " + Need("fun"));
    }

    // A game played before to a score of 200 starts without its tutorial (the skateboard's also by its own flag).
    Action PlayedBefore(MiniGame game, int version)
    {
        return () =>
        {
            Prefs.SetString("HighScores", "[{\"game_id\":" + (int)game + ",\"highscore\":200,\"version\":" + version + "}]");
            Prefs.SetInt("TutorialSkateboardSeen", 1);
        };
    }

    // Soccer: a swipe shoots the ball towards where the finger ends; a shot past the keeper into the goal scores, a shot at
    // the keeper (from the second shot on, the ball's middle) is saved: no points, and a ball used.
    [Fact]
    public void Soccer()
    {
        string output = PlayMiniGame(PlayedBefore(MiniGame.Soccer, 2), 6, 1400, "wait 2", "swipe GoalpostLeft right", "wait 5", "look",
            "swipe Pref_Ball_Game up", "wait 5", "look", "swipe GoalpostRight left", "wait 4");
        var shots = Regex.Matches(output, @"PointCounter: (\d+) .*ItemCountLabel: (\d+)");
        Assert.True(int.Parse(shots[0].Groups[1].Value) > 0, output);
        Assert.Equal(shots[0].Groups[1].Value, shots[1].Groups[1].Value);
        Assert.Equal(int.Parse(shots[0].Groups[2].Value) - 1, int.Parse(shots[1].Groups[2].Value));
        Assert.Contains("Minigame_GameOver(Clone)", output);
        Assert.True(Need("fun") > 0f, output);
    }

    // Soccer's tutorial shoots its guided shots itself (the ball then rolls on, and is set back for the next); the player's
    // shots after it, into the goal past the keeper, each score.
    [Fact]
    public void SoccersShotsAfterItsTutorialScore()
    {
        string output = PlayMiniGame(6, 1900, "wait 32", "look", "swipe GoalpostLeft right", "wait 6", "look", "swipe GoalpostRight left", "wait 6", "look");
        int[] points = Regex.Matches(output, @"PointCounter: (\d+)").Select(match => int.Parse(match.Groups[1].Value)).ToArray();
        Assert.True(points[0] < points[1] && points[1] < points[2], output);
    }

    // Froggy jump, the first time: its tutorial waits for a touch button (held at once, the frog lands on two clouds together,
    // which lift the view once), then for the control switch (the tilt, 15 s), and after a tap back to the buttons for the frog
    // steered up the clouds to the sixth. Steered off the fifth, it falls: the miss is rescued by a balloon onto the lowest
    // cloud and the tutorial goes on, up the clouds again to its end. The game after it scores. Tilted to one side for good,
    // the frog misses the platforms and falls (when, the platforms' random layout decides: a look every 10 s): the third fall
    // ends the game by itself with the game-over panel, whose wheel button stays hidden; its exit pays the fun (the host's
    // needs line shows it, before the weather's illness may take it), and the player quits the app.
    [Fact]
    public void FroggyJump()
    {
        string[] play = Start(8).Concat(new[] { "hold TouchButtonLeft 1", "wait 6", "tap ChangeControlButton", "tilt left", "wait 1", "tilt right", "wait 1",
            "tilt flat", "wait 17.5", "tap ChangeControlButton", "wait 0.5", "hold TouchButtonLeft 0.5", "wait 0.5", "hold TouchButtonRight 0.83", "wait 0.7",
            "hold TouchButtonLeft 0.67", "wait 0.35", "hold TouchButtonRight 0.63", "wait 0.1", "hold TouchButtonLeft 0.27", "wait 0.1",
            "hold TouchButtonRight 0.8", "wait 8.9", "hold TouchButtonRight 0.15", "wait 0.95", "hold TouchButtonLeft 0.1", "wait 1.05",
            "hold TouchButtonRight 0.45", "wait 0.1", "hold TouchButtonRight 0.45", "wait 6", "look", "wait 12", "tap ChangeControlButton", "tilt right" }).ToArray();
        bool over = false, paid = false;
        string output = PlayPastTheTutorial(() => { }, 0, 0, 50, 12000, line =>
        {
            if (line.Contains("launcher raised LoadSavegame")) return play;
            if (over)
            {
                if (paid || !Regex.IsMatch(line, @" fun=[1-9]")) return null;
                paid = true;
                return new[] { "key back", "wait 1", "tap Button_Exit" };
            }
            if (line.Contains(" hunger=")) return new[] { "look" };
            if (!line.StartsWith("  panels:") || !line.Contains("Minigame_GameOver(Clone)")) return null;
            over = true;
            return new[] { "wait 6", "tap Button_Exit" };
        });
        Assert.DoesNotContain("no object ChangeControlButton", output);
        Assert.DoesNotContain("no object TouchButton", output);
        Assert.Contains("CenterOverlayLabel: Mini Game Ui Effects Tutorial End", output);
        Assert.Matches("PointCounter: [1-9]", output);
        Assert.True(over, output);
        Assert.DoesNotContain("Button_GoToWheelOfFortune", output);
        Assert.True(paid, output);
    }

    // Catch the fly on the skateboard: a finger held down charges the jump, lifted it jumps; a fly that meets the frog's body
    // is caught. One short jump as each of the first two waves comes (every 5.57 s; the two first patterns alternate, so one
    // brings its fly, not a wasp, first): the frog's body rises through the fly's height as it passes.
    [Fact]
    public void CatchTheFlyOnTheSkateboard()
    {
        string output = PlayMiniGame(PlayedBefore(MiniGame.SkateboardJump, 2), 4, 1390, Repeat(2, "hold head_bone 0.2", "wait 5.37"));
        Assert.Contains("Minigame_GameOver(Clone)", output);
        Assert.True(Need("fun") > 0f, output);
    }
}
