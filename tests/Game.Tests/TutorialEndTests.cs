using Xunit;

// The tutorial's end played at the host's console from a save game at checkpoint 6.
public class TutorialEndTests : SaveGameTest
{
    // The XP star collected brings the level up (level 1, whose reward is the suit 14003) and its closed panel the name
    // panel (7); the photo saved brings the snow (8), where the medicine, the suit and the GPS panel end the tutorial (9).
    [Fact]
    public void FromCheckpointSixTheLevelUpNameMedicineSuitAndGpsEndTheTutorial()
    {
        Play(40);
        Prefs.SetInt("CheckPoint", 6);
        Prefs.Save();
        Play(4500, "wait 10", "touch TutorialStarXp", "wait 13", "tap Button_Close", "wait 6", "tap FrognameInput", "type Hopper",
            "wait 3", "tap Button_TakePhoto", "wait 5", "tap Button_SaveScreenshot", "wait 40", "tap Button_Hygiene", "wait 2",
            "tap Button_HygieneMedicine", "wait 2", "tap Button_Buy", "wait 8", "tap Button_Customization", "wait 2",
            "tap Button_CustomizationFrog", "wait 2", "tap Button_CustomizationFrogClothes", "wait 2", "tap Button_Use", "wait 12",
            "tap Button_Enable", "wait 12");
        Assert.Equal(9, Prefs.GetInt("CheckPoint"));
        Assert.Equal(1, Prefs.GetInt("FrogLevel"));
        Assert.Equal(14003f, new JSONObject(Prefs.GetString("Customizations")).GetField("body_id").n);
        Assert.Equal(1, Prefs.GetInt("LocationService"));
    }
}
