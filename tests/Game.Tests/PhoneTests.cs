using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The phone at the host's console: the player's taps and `look` on what the screen shows.
public class PhoneTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));

    public void Dispose() { Directory.Delete(folder, true); }

    // A look's line that starts with the given heading ("panels:", "buttons:", ...), after the given command.
    static string Seen(string output, string after, string heading)
    {
        string rest = output.Substring(output.IndexOf(after, StringComparison.Ordinal));
        return rest.Split('\n').Select(line => line.Trim()).First(line => line.StartsWith(heading));
    }

    // Past the tutorial (skipped through the cheat panel), a start opens the change log of the new bundle version over the
    // top buttons, which are scaled away and refuse a tap; its close button closes it, the top buttons show again, and the
    // next start doesn't open it.
    [Fact]
    public void TheChangeLogOpensPastTheTutorialAndItsCloseButtonClosesItForGood()
    {
        HostProcess.Run(folder, 3000, "tap Button_Cheat", "tap Btn_SkipTutorial");

        string second = HostProcess.Play(folder, 630, new Dictionary<string, string> { ["HOST_PACE"] = "fast" }, line =>
            line.StartsWith("Host: t=10s") ? new[] { "look", "tap Button_Coins", "tap Button_Close" }
            : line.StartsWith("Host: t=20s") ? new[] { "look" } : null);
        Assert.DoesNotContain("[Exception]", second);
        Assert.Contains("Panel_ChangeLog(Clone)", Seen(second, "s look", "panels:"));
        Assert.DoesNotContain("Button_Coins", Seen(second, "s look", "buttons:"));
        Assert.Contains("no object Button_Coins on the screen", second);
        Assert.Contains("tap Button_Close\n", second.Replace("\r", ""));
        Assert.DoesNotContain("Panel_ChangeLog", Seen(second, "tap Button_Close", "panels:"));
        Assert.DoesNotContain("Panel_Shop", Seen(second, "tap Button_Close", "panels:"));
        Assert.Contains("Button_Coins", Seen(second, "tap Button_Close", "buttons:"));

        string third = HostProcess.Fast(folder, 330, "wait 1", "look");
        Assert.DoesNotContain("Panel_ChangeLog", Seen(third, "s look", "panels:"));
    }

    // With no content on the game server, the launcher shows its retry button; once the content is there, a tap on it
    // downloads the bundles and starts the game.
    [Fact]
    public void TheLauncherRetryButtonStartsTheGameOnceTheServerHasItsContent()
    {
        string served = Path.Combine(folder, "served");
        Directory.CreateDirectory(served);
        var settings = new Dictionary<string, string> { ["GAME_SERVER_DATA"] = served };
        bool looked = false;
        string output = HostProcess.Play(folder, 300, settings, line =>
        {
            if (line.Contains("launcher shows:") && !looked) { looked = true; return new[] { "look" }; }
            if (!line.Contains("buttons:") || !line.Contains("LauncherButtonRetry")) return null;
            HostProcess.CopyServerData(served);
            return new[] { "tap LauncherButtonRetry" };
        });
        Assert.DoesNotContain("launcher raised", output.Substring(0, output.IndexOf("tap LauncherButtonRetry", StringComparison.Ordinal)));
        Assert.Contains("launcher raised LoadSavegame", output);
        Assert.DoesNotContain("[Exception]", output);
    }
}
