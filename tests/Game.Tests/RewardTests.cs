using System.Linq;
using UnityEngine;
using Xunit;

// The rewards that fall into the scene, collected by a touch.
public class RewardTests : PastTheTutorial
{
    // A spin of the frog drops its coin and an XP star (FeedbackAnimationController); a touch on each collects it at once.
    [Fact]
    public void ATouchCollectsTheCoinAndTheXpStarOfAGesture()
    {
        string output = PlayPastTheTutorial(10, 0, 100, 300, "wait 3", "swipe hips_bone right", "wait 2", "look",
            "touch Coin_SwipeBodyLeftRight10", "wait 0.5", "touch XpStar(Clone)", "wait 0.5", "look");
        string[] scenes = output.Split('\n').Where(line => line.Trim().StartsWith("scene:")).ToArray();
        Assert.Contains("Coin_SwipeBodyLeftRight10", scenes[0]);
        Assert.Contains("XpStar(Clone)", scenes[0]);
        Assert.DoesNotContain("Coin_SwipeBodyLeftRight10", scenes[1]);
        Assert.DoesNotContain("XpStar(Clone)", scenes[1]);
        Assert.Equal(11, PlayerPrefs.GetInt("Coins"));
    }
}
