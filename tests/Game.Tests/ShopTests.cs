using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

    // Each tab of the in-app shop shows its packs after any switch (the tiles of the tab before are gone by the end of the
    // frame, when the grid lays out the new ones): the karma packs, the special pack (not for sale, its tile untouchable:
    // its content, the mini games, is owned), the coin packs again.
    [Fact]
    public void EachShopTabShowsItsPacks()
    {
        string output = PlayPastTheTutorial(0, 250, "wait 1", "tap Button_Coins", "wait 2", "tap Button_GoToGems", "wait 1", "look",
            "tap Button_GoToSpecial", "wait 1", "look", "tap Button_GoToCoins", "wait 1", "look");
        string[] looks = output.Split("Host: t=").Where(part => part.Contains("s look")).ToArray();
        Assert.Matches("buttons: .*\\b01\\b.*\\b02\\b", looks[0]);
        Assert.Contains("LabelTitle: hifrog.special.minigames", looks[1]);
        Assert.DoesNotMatch("buttons: .*\\b02\\b", looks[1]);
        Assert.Matches("buttons: .*\\b01\\b.*\\b02\\b.*\\b04\\b", looks[2]);
    }

    // While a mini game is still locked (the server's Items.xml, in a copy of its data, has froggy jump locked until level 5), the
    // special tab offers the mini games pack: a tap on its tile asks the billing stand-in, which answers unpaid, and
    // Panel_IABFeedback says so; the game is not given.
    [Fact]
    public void TheMiniGamesPackIsForSaleWhileAMiniGameIsLocked()
    {
        string served = Path.Combine(folder, "served");
        HostProcess.CopyServerData(served);
        string items = Path.Combine(served, "Debug_Android", "balancing", "Items.xml");
        File.WriteAllText(items, Regex.Replace(File.ReadAllText(items),
            "(<ID>18008</ID>(?:(?!</Item>).)*<Locked>)False(</Locked>\\s*<UnlockType>Level</UnlockType>\\s*<UnlockLevel>)0", "${1}True${2}5", RegexOptions.Singleline));
        settings["GAME_SERVER_DATA"] = served;
        string output = PlayPastTheTutorial(0, 400, "wait 1", "tap Button_Coins", "wait 2", "tap Button_GoToSpecial", "wait 1", "tap 02", "wait 3", "look");
        Assert.Contains("Panel_IABFeedback(Clone)", output);
        Assert.DoesNotMatch("\"id\":18008,\"amount\":[1-9]", Prefs.GetString("Items"));
    }
}
