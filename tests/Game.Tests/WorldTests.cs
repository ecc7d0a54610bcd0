using System;
using Xunit;

// The frog's world, played at the host's console from the main screen, past the tutorial: the stages, the weather,
// customisation, free credits, events, promotions.
public class WorldTests : PastTheTutorial
{
    // A double tap on a stage exchange button turns the world to the next stage; the saved stage (3, the east) is where the
    // game starts, and the right button turns it on to the south.
    [Fact]
    public void ADoubleTapTurnsTheWorldFromTheSavedStage()
    {
        string output = PlayPastTheTutorial(() => Prefs.SetString("Stage", "{\"currentStage\":3}"), 0, 0, 50, 200,
            "wait 2", "tap StageExchangeButtonRight", "tap StageExchangeButtonRight", "wait 2");
        Assert.Contains("stage 3 (East)", output);
        Assert.Equal(0f, new JSONObject(Prefs.GetString("Stage")).GetField("currentStage").n);
    }

    // The dashboard's weather view asks for the GPS; switched on where the phone is (PHONE_LOCATION), the place is read and
    // kept, its forecast is fetched, kept and becomes the weather, and the view asks no more. The next start keeps the GPS on
    // and reads the phone's new place.
    [Fact]
    public void SwitchingOnTheGpsInTheDashboardBringsTheForecast()
    {
        settings["PHONE_LOCATION"] = "48.137,11.575";
        string output = PlayPastTheTutorial(0, 420, "wait 1", "tap Button_Stage", "wait 2", "tap StartWeatherButton", "wait 1",
            "tap Button_EnableGps", "wait 2", "tap Button_Enable", "wait 2", "tap Button_Stage", "wait 2", "tap StartWeatherButton", "wait 1", "look");
        Assert.Equal(1, Prefs.GetInt("LocationService"));
        Assert.Contains(DateTime.Now.ToString("yyyy-MM-dd"), Prefs.GetString("CachedWeather"));
        Assert.Contains("s weather CONDITION_", output.Substring(output.LastIndexOf("tap Button_Enable")));
        Assert.DoesNotContain("Button_EnableGps", output.Substring(output.LastIndexOf("look")));
        Assert.Equal("{\"latitude\":48.137,\"longitude\":11.575}", Prefs.GetString("gps"));
        settings["PHONE_LOCATION"] = "-33.87,151.21";
        Play(150, "wait 2");
        Assert.Equal(1, Prefs.GetInt("LocationService"));
        Assert.Equal("{\"latitude\":-33.87,\"longitude\":151.21}", Prefs.GetString("gps"));
    }

    // The frog's hat bubble opens the hats; the wool cap (12003: 40 coins, against the cold) is bought and worn.
    [Fact]
    public void TheFrogWearsTheHatBoughtInItsCustomisation()
    {
        PlayPastTheTutorial(100, 450, "wait 1", "tap Button_Customization", "wait 2", "tap Button_CustomizationFrog", "wait 3",
            "tap Button_CustomizationFrogHat", "wait 2", "tap 02", "wait 2", "tap Button_Buy", "wait 3");
        Assert.Equal(60, Prefs.GetInt("Coins"));
        Assert.Equal(12003f, new JSONObject(Prefs.GetString("Customizations")).GetField("hat_id").n);
    }

    // From level 2 (its achievement's reward taken) the surroundings are customised: the big bubble of the stage's slot (1)
    // opens the big items, and the tree (22001: 100 coins) is bought and put up there.
    [Fact]
    public void TheTreeBoughtForTheStagesSlotStandsThere()
    {
        PlayPastTheTutorial(() =>
        {
            Prefs.SetInt("FrogLevel", 2);
            Prefs.SetString("Achievements", Prefs.GetString("Achievements").Replace("100001,\"achieved\":false,\"received\":false", "100001,\"achieved\":true,\"received\":true"));
        }, 150, 0, 50, 450, "wait 1", "tap Button_Customization", "wait 3",
            "tap Button_CustomizationLevel", "wait 3", "tap Button_CustomizationLevelBig", "wait 3", "tap Button_Buy", "wait 3");
        Assert.Equal(50, Prefs.GetInt("Coins"));
        Assert.Contains("{\"slotID\":1,\"itemID\":22001}", Prefs.GetString("EnvCustomizations"));
    }

    // The free credits' daily bonus brings the wheel of fortune, once a day: reopened, the panel no longer offers it.
    [Fact]
    public void TheDailyBonusIsTakenOnceADay()
    {
        string output = PlayPastTheTutorial(0, 400, "wait 1", "tap Button_FreeCredits", "wait 2", "tap Button_DailyBonus", "wait 3",
            "tap Button_FreeCredits", "wait 2", "look");
        Assert.DoesNotContain("Button_DailyBonus", output.Substring(output.LastIndexOf("look")));
        Assert.NotEqual(0f, new JSONObject(Prefs.GetString("DailyBonus")).GetField("lastTimeReceived").n);
    }

    // A new version's start during the game event (GameEvents.xml, the change log's showEvent): closing the change log brings
    // the event's bird, and a touch on it starts the event.
    [Fact]
    public void TheEventStartsWithItsBirdAfterTheChangeLog()
    {
        PlayPastTheTutorial(() => Prefs.SetInt("ChangeLogSeen", 0), 0, 0, 50, 250, "wait 1", "tap Button_Close", "wait 2",
            "touch Holi_Event_Bird(Clone)", "wait 2");
        Assert.Equal("Started", new JSONObject(Prefs.GetString("GameEvent")).GetField("state").str);
    }

    // The server's item promotion (data/server/Promotions.json: the ski goggles, 12501, for 20 coins instead of 40) shows the
    // promotion button; its panel shows the goggles and takes the player to them, bought at the promotion's price.
    [Fact]
    public void ThePromotionsItemIsBoughtAtItsPrice()
    {
        string output = PlayPastTheTutorial(100, 400, "wait 2", "tap Button_Promo", "wait 2", "look", "tap Button_Show", "wait 3",
            "tap Button_Buy", "wait 3");
        Assert.Contains("LabelItemname: Item.SkiGoggles.Title", output);
        Assert.Equal(80, Prefs.GetInt("Coins"));
        Assert.Equal(12501f, new JSONObject(Prefs.GetString("Customizations")).GetField("glasses_id").n);
    }

    // The app of the day (data/server/AppOfTheDay.json, the change log's showAppOfTheDay) in the free credits: opened, and the
    // player back in the game, its reward (25 coins) is announced and dropped into the scene.
    [Fact]
    public void TheAppOfTheDayPaysItsRewardWhenThePlayerComesBack()
    {
        string output = PlayPastTheTutorial(0, 400, "wait 1", "tap Button_FreeCredits", "wait 2", "tap Button_AppOfTheDay", "wait 1",
            "pause", "wait 1", "resume", "wait 4", "look");
        string look = output.Substring(output.LastIndexOf("look"));
        Assert.Contains("Label_Title: AppOfTheDayReward.Title | RewardLabel0: +25", look);
        Assert.Contains("CoinBag(Clone)", look);
    }
}
