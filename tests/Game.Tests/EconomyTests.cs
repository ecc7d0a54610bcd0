using Xunit;

// The shops, levels, evolution, achievements and quests, played at the host's console from the main screen, past the tutorial.
public class EconomyTests : PastTheTutorial
{
    // Without the karma for the energy potion (2 karma), Panel_NotEnoughKarma's shop button opens the karma shop; a karma pack
    // is bought through IABController and the billing stand-in, which answers unpaid, and Panel_IABFeedback says so.
    [Fact]
    public void WithoutKarmaTheKarmaShopOpensAndItsPurchaseIsUnpaid()
    {
        string output = PlayPastTheTutorial(0, 0, 50, 450, "wait 1", "tap Button_Energie", "wait 2", "tap Button_EnergyPotion", "wait 3",
            "tap Button_GoToShop", "wait 3", "look", "tap 01", "wait 3", "look");
        Assert.Contains("LabelCategoryTitle: InAppShop.Diamondpack", output);
        Assert.Contains("Panel_IABFeedback(Clone)", output);
        Assert.Contains("TitleLabel: In App Feedback Error Title", output);
        Assert.Equal(0, Prefs.GetInt("Gems"));
    }

    // The dragonfly (10003) is locked until level 5; its unlock button unlocks it early for its unlock value (3 karma), and the
    // frog eats it: the item is saved unlocked.
    [Fact]
    public void TheUnlockButtonUnlocksALockedItemForKarma()
    {
        PlayPastTheTutorial(100, 5, 50, 400, "wait 1", "tap Button_Food", "wait 3", "tap 03", "wait 2", "tap Button_Unlock", "wait 4");
        Assert.Equal(2, Prefs.GetInt("Gems"));
        Assert.Equal(100, Prefs.GetInt("Coins"));
        Assert.Contains("{\"id\":10003,\"amount\":1,\"locked\":false", Prefs.GetString("Items"));
    }

    // The beetle (10004) is unlocked by the hunger upgrade 30002 (100 coins): the item info bar's upgrade button buys the
    // upgrade, which unlocks the beetle; both are saved.
    [Fact]
    public void AnUpgradeIsBoughtAndUnlocksItsItem()
    {
        PlayPastTheTutorial(120, 0, 50, 300, "wait 1", "tap Button_Food", "wait 3", "tap 04", "wait 1", "tap Button_Upgrade", "wait 4");
        Assert.Equal(20, Prefs.GetInt("Coins"));
        Assert.Equal("{\"Hunger\":[30002],\"Hygiene\":[],\"Fun\":[]}", Prefs.GetString("NeedUpgradesDone"));
        Assert.Contains("{\"id\":10004,\"amount\":1,\"locked\":false", Prefs.GetString("Items"));
    }

    // The coin button opens the shop's coin packs, which are bought with karma: the first (500 coins for 5 karma).
    [Fact]
    public void ACoinPackIsBoughtWithKarma()
    {
        PlayPastTheTutorial(0, 10, 50, 250, "wait 1", "tap Button_Coins", "wait 2", "tap 01", "wait 2");
        Assert.Equal(500, Prefs.GetInt("Coins"));
        Assert.Equal(5, Prefs.GetInt("Gems"));
    }

    // The full energy drops an XP star (NeedController: 5 XP for a full need); a touch on it fills the last XP of level 1: the road map and the level-up screen open, and its close button
    // places the level's reward (Levels.xml: 50 coins, 1 karma) in the scene, where a touch collects it (the bag's coins
    // fly to the counter after their timeout). The litter was laid out just now (TrashController does so once in 240 minutes, and
    // the save keeps only the time), so none (which pays when cleared) lies under the touch.
    [Fact]
    public void TheLevelUpScreenPaysTheLevelsReward()
    {
        string output = PlayPastTheTutorial(() =>
        {
            Prefs.SetInt("FrogLevel", 1);
            Prefs.SetInt("CurrentXp", 49);
            Prefs.SetString("Trash", "{\"lastTrashRewardTime\":" + Helpers.UnixTimestampFromDateTime(System.DateTime.Now) + "}");
        }, 100, 0, 100, 920,
            "wait 2", "touch XpStar(Clone)", "wait 14", "look", "tap Button_Close", "wait 5", "touch CoinBag(Clone)", "touch KarmaHeart(Clone)", "wait 9");
        Assert.Contains("Panel_LevelUp(Clone)", output);
        Assert.Equal(2, Prefs.GetInt("FrogLevel"));
        Assert.Equal(150, Prefs.GetInt("Coins"));
        Assert.Equal(1, Prefs.GetInt("Gems"));
    }

    // A frog growing into a Knirps (its evolution timer running) shows the evolution button; its panel skips the wait for
    // 2 karma (Levels.xml) and the frog grows at once.
    [Fact]
    public void TheEvolutionIsSkippedForKarma()
    {
        PlayPastTheTutorial(() => { Prefs.SetInt("FrogLevel", 2); Prefs.SetString("FrogEvolution", "{\"InEvolution\":true,\"Start\":" + Helpers.UnixTimestampFromDateTime(System.DateTime.Now) + ",\"State\":2}"); },
            0, 5, 50, 450, "wait 1", "tap Button_Food", "wait 2", "key back", "wait 3", "tap PanelEvolutionButton", "wait 3", "tap Button_Skip", "wait 4");
        Assert.Equal(3, Prefs.GetInt("Gems"));
        Assert.Equal((int)Evolution.Knirbs, Prefs.GetInt("EvolutionState"));
    }

    // A frog of level 1 has reached its first achievement (100000); the achievements panel's FrogLife card lists it and its
    // reward button pays it out.
    [Fact]
    public void AnAchievementsRewardIsCollected()
    {
        string output = PlayPastTheTutorial(() => { Prefs.SetInt("FrogLevel", 1); Prefs.SetInt("ShowAchievementButton", 1); }, 0, 0, 50, 400,
            "wait 1", "tap Button_Food", "wait 2", "key back", "wait 3", "tap Button_Achievements", "wait 2", "tap AchievementCategory(Clone)", "wait 1",
            "tap Button_GetReward", "wait 2");
        Assert.Contains("tap Button_GetReward\n", output.Replace("\r", ""));
        Assert.Matches("\"id\":100000,\"achieved\":true,\"received\":true", Prefs.GetString("Achievements"));
    }

    // The tutorial quest's rows name the category that each task's button goes to (the fly's food, the tickle's gestures).
    // Its second task (the tickle) is skipped from its row for its karma (1), through the ask panel; done, its
    // row offers no skip, so it is not charged again. Feeding the fly twice solves the first task: the quest's end panel opens,
    // and its button pays the quest and loads the next one (quest 0 -> 1).
    [Fact]
    public void AQuestMovesOnWhenItsTasksAreDone()
    {
        string output = PlayPastTheTutorial(100, 5, 50, 1150, "wait 1", "tap Button_Food", "wait 3", "key back", "wait 3", "tap Button_TaskQuest", "wait 2",
            "tap Button_StartQuest", "wait 2", "look", "tap Button_SkipTask#2", "wait 2", "tap Button_SkipTask", "wait 3", "tap Button_SkipTask#2", "tap Button_Close", "wait 2",
            "tap Button_Food", "wait 3", "tap Button_Buy", "wait 3", "tap Button_Buy", "wait 3", "key back", "wait 6", "look", "tap Button_CloseQuestEnd", "wait 3");
        Assert.Contains("ToCategoryLabel: Task To Category Button Food Item | AmountLabel: 0/2", output);
        Assert.Contains("ToCategoryLabel: Task To Category Button Gestures", output);
        Assert.Contains("no object Button_SkipTask#2 on the screen", output);
        Assert.Equal(4, Prefs.GetInt("Gems"));
        Assert.Contains("Panel_TaskQuestEnd(Clone)", output);
        Assert.Equal(1, Prefs.GetInt("Quest"));
    }

    // A frog out of energy is in the timebreaker; sent to sleep in its shelter, the timebreaker's screen offers the skip by
    // karma (3 karma), which fills the energy and ends the timebreaker.
    [Fact]
    public void TheTimebreakerIsSkippedForKarma()
    {
        PlayPastTheTutorial(0, 5, 0, 500, "wait 4", "tap Button_Energie", "wait 2", "tap Button_EnergyShelter", "wait 3", "tap Button_Use", "wait 4",
            "tap timebreakerKarmaSkipButton", "wait 3");
        Assert.Equal(2, Prefs.GetInt("Gems"));
        Assert.Equal(100f, Need("energy"));
        Assert.Contains("\"Timebreak\":false", Prefs.GetString("Timebreaker"));
    }

    // With hunger and hygiene full, the fun that a spin of the frog pays (its fun ball) fills the third need: the bonus boost
    // starts (BonusBoostController), and once the screen is free it is active, which the save game keeps.
    [Fact]
    public void FillingTheNeedsStartsTheBonusBoost()
    {
        PlayPastTheTutorial(() =>
        {
            Prefs.SetInt("FrogLevel", 3);
            SetNeed("hunger", 100);
            SetNeed("hygiene", 100);
            SetNeed("fun", 94.5f);
        }, 0, 0, 100, 600, "wait 3", "swipe hips_bone right", "wait 14");
        Assert.Contains("\"actualBonusBoostMode\":3", Prefs.GetString("BonusBoostMode"));
    }

    // The Debug build's cheat panel: karma +100, then level 25 with its quest (56), a level that Levels.xml holds as the cheats
    // name it, each without throwing.
    [Fact]
    public void TheCheatPanelsButtonsDoWhatTheySay()
    {
        PlayPastTheTutorial(0, 20, 50, 330, "wait 2", "tap Button_Cheat", "wait 3", "tap Btn_Karma_Add", "wait 3", "tap Btn_Level25", "wait 2");
        Assert.Equal(120, Prefs.GetInt("Gems"));
        Assert.Equal(25, Prefs.GetInt("FrogLevel"));
        Assert.Equal(56, Prefs.GetInt("Quest"));
    }
}
