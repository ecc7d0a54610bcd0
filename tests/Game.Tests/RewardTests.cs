using System.Linq;
using Xunit;

// The rewards that fall into the scene, collected by a touch.
public class RewardTests : PastTheTutorial
{
    // A spin of the frog throws its coin up into the scene (FeedbackAnimationController); once it has come down onto the
    // screen, below the camera's triggers over the frog's head, a touch on it collects it at once.
    // The frog is clean, so that no trash lies in the scene.
    [Fact]
    public void ATouchCollectsTheCoinOfAGesture()
    {
        string output = PlayPastTheTutorial(() => SetNeed("hygiene", 100),
            10, 0, 100, 300, "wait 3", "swipe hips_bone right", "wait 4", "look", "touch Coin_SwipeBodyLeftRight10", "wait 0.5", "look");
        string[] scenes = output.Split('\n').Where(line => line.Trim().StartsWith("scene:")).ToArray();
        Assert.Contains("Coin_SwipeBodyLeftRight10", scenes[0]);
        Assert.DoesNotContain("Coin_SwipeBodyLeftRight10", scenes[1]);
        Assert.True(Prefs.GetInt("Coins") >= 11);   // the gesture's coin (a task may pay more)
    }
}
