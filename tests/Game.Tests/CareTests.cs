using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The frog's care, played at the host's console from the main screen, past the tutorial.
public class CareTests : PastTheTutorial
{
    // Button_Food opens the food inventory on its first item, the fly (10001: 10 coins, hunger +20); Button_Buy buys it and
    // the frog eats it, and so does a drag of the item onto the frog's head.
    [Fact]
    public void TheFoodButtonAndTheBuyButtonFeedTheFrog()
    {
        string output = PlayPastTheTutorial(100, 450, "wait 1", "tap Button_Food", "wait 4", "look", "tap Button_Buy", "wait 3",
            "drag DragItem head_bone", "wait 3");
        Assert.Contains("ItemName: Item.Fly.Title", output);
        Assert.Equal(80, Prefs.GetInt("Coins"));
        Assert.InRange(Need("hunger"), 88f, 92f);
    }

    // The energy menu's potion (24016: 2 karma, energy +100) fills the energy at once.
    [Fact]
    public void TheEnergyPotionFillsTheEnergy()
    {
        PlayPastTheTutorial(0, 5, 40, 330, "wait 1", "tap Button_Energie", "wait 2", "tap Button_EnergyPotion", "wait 3");
        Assert.Equal(3, Prefs.GetInt("Gems"));
        Assert.Equal(100f, Need("energy"));
    }

    // The energy menu's shelter (25001, the one in use) puts the frog to sleep in it, which the save game keeps.
    [Fact]
    public void TheShelterPutsTheFrogToSleep()
    {
        PlayPastTheTutorial(0, 0, 40, 330, "wait 1", "tap Button_Energie", "wait 2", "tap Button_EnergyShelter", "wait 3", "tap Button_Use", "wait 2");
        Assert.Equal(1, Prefs.GetInt("IsSleeping"));
    }

    // A swipe across the frog's body spins it (SpinTheFrog); the gesture's reward (GestureFeedback.xml: a coin, a fun ball)
    // is paid, and the energy it costs is taken.
    [Fact]
    public void ASwipeAcrossTheBodySpinsTheFrogForItsRewardAndEnergy()
    {
        PlayPastTheTutorial(10, 0, 100, 600, "wait 3", "swipe hips_bone right", "wait 12");
        Assert.True(Prefs.GetInt("Coins") >= 11);   // the gesture's coin (a task may pay more)
        Assert.Equal(99f, Need("energy"));
    }

    // A long press on the frog's head pets it (TickleTheFrog) and a tap on its arm pokes it (PokeTheFrog); each pays its
    // GestureFeedback.xml reward: the pet a coin and two fun, the poke a coin and a fun for an energy point.
    [Fact]
    public void PettingAndPokingTheFrogPayTheirRewards()
    {
        PlayPastTheTutorial(10, 0, 100, 500, "wait 3", "hold head_bone 2", "wait 2", "touch upper_arm_left_bone", "wait 8");
        Assert.True(Prefs.GetInt("Coins") >= 12);   // the gestures' coins (a task may pay more)
        Assert.Equal(3f, Need("fun"));
        Assert.Equal(99f, Need("energy"));
    }

    // After a menu (the hygiene's sponge, left by the back key, from which the frog jumps back), a long press on the head still
    // pets the frog and one on its thigh tickles it; each pays a coin and two fun.
    [Fact]
    public void PettingAndTicklingAfterAMenuPayTheirRewards()
    {
        PlayPastTheTutorial(10, 0, 100, 1300, "wait 1", "tap Button_Hygiene", "wait 3", "tap Button_HygieneSponge", "wait 3", "key back", "wait 8",
            "hold head_bone 2", "wait 8", "hold upper_leg_left_bone 2", "wait 10");
        Assert.True(Prefs.GetInt("Coins") >= 12);   // the gestures' coins (a task may pay more)
        Assert.InRange(Need("fun"), 3.9f, 4f);
    }

    // The frog, woken to touches by a pet, lifted by its head (its head meets CameraFrogColliderUp, the camera follows it) and
    // dropped lands on the ground again. Drawn to the left of the screen, its touch origin meets the left StageFrogCollider and
    // the level turns a stage on, to West; after another pet, again to North, and drawn to the right back to West. Once it has
    // landed, the stage buttons' double tap turns the level too, to South, which the save game keeps.
    [Fact]
    public void LiftingTheFrogToASideChangesTheStage()
    {
        string output = PlayPastTheTutorial(0, 1400, "wait 3", "hold head_bone 2", "wait 5", "drag head_bone CameraFrogColliderUp", "wait 6",
            "drag head_bone StageFrogColliderLeft", "wait 6", "hold head_bone 2", "wait 5", "drag head_bone StageFrogColliderLeft", "wait 7",
            "drag head_bone StageFrogColliderRight", "wait 8", "tap StageExchangeButtonLeft", "wait 0.4", "tap StageExchangeButtonLeft", "wait 3");
        Assert.Equal("0 1 2 1 0", string.Join(" ", Regex.Matches(output, @"Host: t=\S+ stage ([0-3])").Select(m => m.Groups[1].Value)));
        Assert.Equal(0f, new JSONObject(Prefs.GetString("Stage")).GetField("currentStage").n);
    }

    // A frog ill with a stomach ache (the saved "Illness" of kind Stomach) is healed by its medicine (11204, 30 coins), chosen
    // with a tap in the hygiene menu's medicine inventory: the illness ends and the hygiene rises.
    [Fact]
    public void TheMedicineForTheIllnessHealsTheFrog()
    {
        PlayPastTheTutorial(() => Prefs.SetString("Illness", Regex.Replace(Prefs.GetString("Illness"), "\"kind\":[0-9]+", "\"kind\":4")),
            100, 0, 50, 450, "wait 1", "tap Button_Hygiene", "wait 3", "tap Button_HygieneMedicine", "wait 3", "tap 04", "wait 2",
            "tap Button_Buy", "wait 4");
        Assert.Equal(70, Prefs.GetInt("Coins"));
        Assert.Equal(0f, new JSONObject(Prefs.GetString("Illness")).GetField("kind").n);
        Assert.True(Need("hygiene") > 90f);
    }

    // The fun menu's toys: the frog plays with the pacifier (19001) and the fun rises while it plays; the close button
    // ends the play.
    [Fact]
    public void PlayingWithAToyRaisesTheFun()
    {
        string output = PlayPastTheTutorial(0, 0, 100, 1200, "wait 1", "tap Button_Fun", "wait 3", "tap Button_FunToys", "wait 3",
            "look", "tap Button_Use", "wait 20", "tap ButtonClose", "wait 3");
        Assert.Contains("ItemName: Item.Pacifier.Title", output);
        Assert.True(Need("fun") > 20f, output);
        Assert.Equal(0, Prefs.GetInt("IsPlayingToy"));
    }

    // The console (06), which makes no toy object, leaves the frog free once it is closed: the pacifier played next raises the
    // fun, with no error on the way.
    [Fact]
    public void AToyPlaysAfterTheConsole()
    {
        PlayPastTheTutorial(0, 0, 100, 1300, "wait 1", "tap Button_Fun", "wait 3", "tap Button_FunToys", "wait 3", "tap 06", "wait 1",
            "tap Button_Use", "wait 3", "tap ButtonClose", "wait 4", "tap Button_Fun", "wait 3", "tap Button_FunToys", "wait 3", "tap 01", "wait 1",
            "tap Button_Use", "wait 20");
        Assert.True(Need("fun") > 20f);
    }

    // The hygiene menu's sponge (11001: hygiene +25 a second of scrubbing), pressed in its inventory and rubbed over the frog's
    // body for three seconds, washes the frog clean, which the save game keeps; the frog shakes the water off and the wash coin
    // is thrown up and comes down onto the screen.
    [Fact]
    public void ScrubbingTheFrogWithTheSpongeWashesIt()
    {
        string output = PlayPastTheTutorial(100, 0, 50, 600, "wait 1", "tap Button_Hygiene", "wait 3", "tap Button_HygieneSponge", "wait 3",
            "drag DragItem hips_bone 3", "wait 4.5", "look");
        Assert.Equal(100f, Need("hygiene"));
        Assert.Contains("WashCoin", output);
    }

    // The need buttons' bars show the needs that NeedController holds (here the saved energy of 40 %).
    [Fact]
    public void TheNeedBarsShowTheNeeds()
    {
        string output = PlayPastTheTutorial(0, 0, 40, 150, "wait 3", "look");
        Assert.Contains("bars: Button_Food: 50% | Button_Hygiene: 50% | Button_Fun: 0% | Button_Energie: 40%", output);
    }

    // A timed potion from the hygiene menu (24010: the XP boost, 2 karma, 30 minutes) is drunk; a second one while it is
    // active opens Panel_OverridePotion, whose override button drinks it anyway.
    [Fact]
    public void ASecondPotionWhileOneIsActiveAsksToOverrideIt()
    {
        string[] drink = { "tap Button_Hygiene", "wait 3", "tap Button_HygienePotion", "wait 3", "tap 02", "wait 2", "tap Button_Buy" };
        string output = PlayPastTheTutorial(0, 10, 100, 1200, new[] { "wait 1" }.Concat(drink).Concat(new[] { "wait 6" }).Concat(drink)
            .Concat(new[] { "wait 4", "look", "tap Button_Override", "wait 4" }).ToArray());
        Assert.Contains("Panel_OverridePotion(Clone)", output);
        Assert.Equal(6, Prefs.GetInt("Gems"));
        Assert.True(new JSONObject(Prefs.GetString("XpPotion")).GetField("XpPotionActive").b);
    }
}
