using Xunit;

// The shop, played at the host's console from the main screen, past the tutorial.
public class ShopTests : PastTheTutorial
{
    // Without the coins for the fly (10 coins), Button_Buy opens Panel_NotEnoughCoins and the frog doesn't eat; its shop
    // button opens the in-app shop, whose first tile (01, not the food menu's item of that name) buys 500 coins for 5 karma.
    [Fact]
    public void WithoutTheCoinsTheBuyButtonOffersTheShop()
    {
        string output = PlayPastTheTutorial(5, 5, 50, 510, "wait 1", "tap Button_Food", "wait 3", "tap Button_Buy", "wait 3", "look",
            "tap Button_GoToShop", "wait 3", "look", "tap 01", "wait 2");
        Assert.Contains("Panel_NotEnoughCoins(Clone)", output);
        Assert.Contains("Panel_Shop(Clone)", output.Substring(output.IndexOf("tap Button_GoToShop")));
        Assert.Equal(505, Prefs.GetInt("Coins"));
        Assert.Equal(0, Prefs.GetInt("Gems"));
        Assert.InRange(Need("hunger"), 48f, 51f);
    }
}
