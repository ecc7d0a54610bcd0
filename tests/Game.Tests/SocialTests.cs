using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The dashboard, the social jobs and leaving the app, played at the host's console past the tutorial.
public class SocialTests : PastTheTutorial
{
    // The back key asks before leaving (Panel_Exit); its exit button saves and quits the game.
    [Fact]
    public void TheBackKeyAsksAndTheExitButtonQuits()
    {
        string output = PlayPastTheTutorial(0, 600, "wait 1", "key back", "wait 1", "look", "tap Button_Exit");
        Assert.Contains("Panel_Exit(Clone)", output);
        Assert.DoesNotContain("played 600 frames", output);
        Assert.Contains("Host: played", output);
    }

    // The dashboard's settings: the sound toggle mutes the game, the 3D button steps the sensitivity; the options are saved
    // when the app goes to the background.
    [Fact]
    public void TheSettingsAreSavedInTheOptions()
    {
        PlayPastTheTutorial(0, 330, "wait 1", "tap Button_Stage", "wait 1", "tap StartSettingsButton", "wait 1", "tap Toggle_Sound",
            "tap Button_Change3DSensitivity", "tap Button_CloseShowGUI", "wait 1", "pause");
        Assert.Contains("\"IsMuted\":true", Prefs.GetString("Options"));
        Assert.Equal(2, Prefs.GetInt("AccelerationMeter3DSensitvity"));
    }

    // The free credits' Facebook package signs in the user that the setting names, and the first connection's reward panel
    // opens; the user is kept in the save game.
    [Fact]
    public void TheFacebookPackageSignsInTheNamedUser()
    {
        settings["FACEBOOK_USER"] = "4711";
        string output = PlayPastTheTutorial(0, 400, "wait 1", "tap Button_FreeCredits", "wait 2", "tap Button_FacebookConnect", "wait 3", "look", "pause");
        Assert.Contains("Panel_FacebookLogin(Clone)", output);
        Assert.Contains("\"UserId\":\"4711\"", Prefs.GetString("Facebook"));
    }

    // Another player's invite code (from the game server stand-in, which keeps its users), entered in the dashboard's social
    // view, is checked by the server and pays the welcome reward.
    [Fact]
    public void AnotherPlayersInviteCodeIsRedeemed()
    {
        string friend = Path.Combine(Path.GetTempPath(), "friend-" + Guid.NewGuid().ToString("N"));
        HostProcess.Fast(friend, 330);
        string code = Regex.Match(File.ReadAllText(Path.Combine(friend, "PlayerPrefs.json")), "FROG\\d+").Value;
        Directory.Delete(friend, true);
        string output = PlayPastTheTutorial(0, 600, "wait 1", "tap Button_Stage", "wait 1", "tap StartSocialButton", "wait 1", "tap LeftButtonGo",
            "tap InviteCodeInputGo", "type " + code.ToLower(), "tap RightButtonGo", "wait 4", "look");
        Assert.Equal(1, Prefs.GetInt("InviteCodeRedeemed"));
        Assert.Contains("Label_Title: InviteCode.Welcome.Reward.Title", output);
    }

    // Sent to the background, the game schedules its local notifications (the stand-in logs each with its time).
    [Fact]
    public void PausingSchedulesTheNotifications()
    {
        string output = PlayPastTheTutorial(0, 200, "wait 1", "pause", "wait 1", "resume");
        Assert.Contains("Notification 5 scheduled in", output);
    }

    // With the game server's data asking this bundle version to update, the start shows the forced update panel, which has no
    // close button; its button opens the store page.
    [Fact]
    public void TheServerAsksForAnUpdate()
    {
        string served = Path.Combine(folder, "served");
        HostProcess.CopyServerData(served);
        File.WriteAllText(Path.Combine(served, "force-update.json"), "{\"showForceUpdate\":[" + CurrentBundleVersion.Version + "],\"showSoftUpdate\":[]}");
        settings["GAME_SERVER_DATA"] = served;
        string output = PlayPastTheTutorial(0, 200, "wait 3", "look", "tap Button_Close", "tap Button_GoToMarket");
        Assert.Contains("Panel_ForceUpdate(Clone)", output);
        Assert.Contains("no object Button_Close on the screen", output);
        Assert.Contains("Store page opened", output);
    }

    // The settings' report button asks by the phone's dialog; its positive button writes the report and opens the email.
    [Fact]
    public void TheBugReportIsSentAfterTheDialogsAnswer()
    {
        string output = PlayPastTheTutorial(0, 300, "wait 1", "tap Button_Stage", "wait 1", "tap StartSettingsButton", "wait 1", "tap Button_SendReport",
            "wait 1", "look", "tap Bug Reporter Dialog Ask For Bug Report Button Positive", "wait 1");
        Assert.Contains("dialog: Bug Reporter Dialog Ask For Bug Report Title", output);
        Assert.Contains("Email composer: to support@game-support.example", output);
    }

    // The multimedia menu's photo button poses the frog; the photo taken and saved shows the saved message.
    [Fact]
    public void APhotoIsTakenAndSaved()
    {
        string output = PlayPastTheTutorial(0, 400, "wait 1", "tap Button_Main_MultimediaFeature", "wait 1", "tap ScreenshotButton", "wait 2",
            "tap Button_TakePhoto", "wait 2", "tap Button_SaveScreenshot", "wait 2", "look");
        Assert.Contains("Label_Title: Exception.SaveImageSucceeded.Title", output);
    }

    // The video button asks for the microphone the first time; the microphone (hearing the sound file the setting names: a
    // tone for a second, then silence for a second) is found to work, so the video is recorded with the voice until the stop
    // button, and the frog's mouth opens with the tone and shuts in the silence (the lip sync reads the voice's spectrum).
    [Fact]
    public void AVideoIsRecordedWithTheMicrophonesVoiceThatTheFrogsMouthFollows()
    {
        string voice = Path.Combine(Path.GetTempPath(), "voice-" + Guid.NewGuid().ToString("N") + ".wav");
        using (var writer = new BinaryWriter(File.Create(voice)))
        {
            writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); writer.Write(36 + 16000 * 2); writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(16000); writer.Write((short)2); writer.Write((short)16);
            writer.Write(System.Text.Encoding.ASCII.GetBytes("data")); writer.Write(16000 * 2);
            for (int i = 0; i < 16000; i++) writer.Write((short)(i < 8000 ? 10000 * Math.Sin(i * 0.2) : 0));
        }
        settings["MICROPHONE_FILE"] = voice;
        try
        {
            string output = PlayPastTheTutorial(0, 500, "wait 1", "tap Button_Main_MultimediaFeature", "wait 1", "tap StartRecordButton", "wait 1",
                "tap Button_Okay", "wait 5", "look", "wait 0.5", "look", "wait 0.5", "look", "wait 0.5", "look", "wait 0.5", "look", "wait 0.5", "look",
                "wait 0.5", "tap Button_StopVideoRecord", "wait 1");
            Assert.Contains("Kamcord: recording the video with the voice", output);
            Assert.Contains("Kamcord: recording stopped", output);
            Assert.Matches("mouth: .*\\b100\\b", output);
            Assert.Contains("mouth: A 0, E 0, O 0, M 0", output);
        }
        finally { File.Delete(voice); }
    }

    // Connected to Facebook by a high score panel's button, the save game is kept in sync with the game server: another phone
    // (connected in the mini games' inventory) uploads it at its quit, and this phone, whose own save is older, connecting the
    // same user in a mini game's game-over panel recovers it: its coins and its needs.
    [Fact]
    public void AnotherPhonesCloudSaveIsRecovered()
    {
        string other = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
        string[] games = { "wait 1", "tap Button_Fun", "wait 1", "tap Button_FunMiniGames", "wait 4", "tap 01", "wait 1" };
        string[] connect = games.Concat(new[] { "tap Button_Use", "wait 7", "tap BtnPause", "wait 1", "tap Button_Exit", "wait 6",
            "tap Button_FBConnectFromMinigame", "wait 3" }).ToArray();
        settings["FACEBOOK_USER"] = Guid.NewGuid().ToString("N");
        try
        {
            string output = PlayPastTheTutorial(() =>
            {
                Prefs.SetInt("Coins", 777);
                SetNeed("hunger", 90);
                Prefs.Save();
                Directory.CreateDirectory(other);
                File.Copy(Path.Combine(folder, "PlayerPrefs.json"), Path.Combine(other, "PlayerPrefs.json"));
                Assert.Contains("Save game uploaded", HostProcess.Run(other, 500, settings, games.Concat(new[] { "tap Button_FBConnect", "wait 3" }).ToArray()));
                Prefs.SetInt("Coins", 5);
                SetNeed("hunger", 50);
            }, 5, 0, 50, 800, connect);
            Assert.Contains("Save game applied", output);
            Assert.Equal(777, Prefs.GetInt("Coins"));
            Assert.InRange(Need("hunger"), 85f, 95f);
        }
        finally
        {
            if (Directory.Exists(other)) Directory.Delete(other, true);
        }
    }
}
