/*
 * Puts each saving controller through a write-and-read cycle: state is set, saved, then wiped or
 * overwritten, loaded back and compared. The cloud cases also pass the data through a JSON string.
 * The constructor resets the engine, points PlayerPrefs at a fresh temp file through
 * UNITY_PLAYERPREFS and clears it, so no test sees another's keys. Dispose unsets the variable and
 * deletes the file. The Engine collection keeps xUnit from running these beside other classes that
 * share the engine state and the variable.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Each controller that keeps state gets it back from PlayerPrefs (SaveValues/LoadValues) and from the cloud save (Serialize/Deserialize).
[Collection("Engine")]
public class ControllerSaveLoadTests : IDisposable
{
    /// <summary>
    /// The field is static, so every test in the class shares one file; the constructor's DeleteAll
    /// empties it before each test, and the GUID keeps separate runs off the same path.
    /// </summary>
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "ControllerSaveLoadTests-" + Guid.NewGuid().ToString("N") + ".json");

    public ControllerSaveLoadTests()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
        // Signs out any user an earlier Facebook test signed in, so no login carries over into the
        // next test.
        FB.Logout();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", null);
        File.Delete(prefsFile);
    }

    static T Create<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }

    /// <summary>
    /// Weight of the fat-arms layer on FrogIk's animator, which the fat-thin tests read to see how
    /// the saved weight is shown.
    /// </summary>
    static float FatArms() { return FrogIk.Instance.Animator.GetLayerWeight(CharacterAnimatorLayer.FatArmsLayer); }

    [Fact]
    public void FatThinWeightComesBackOnLoadAndIsShownOnTheFatArmsLayer()
    {
        Create<FrogIk>();
        var fatThin = Create<FatThinController>();
        fatThin.currentWeight = 150f;
        fatThin.SaveValues();
        fatThin.currentWeight = 0f;
        fatThin.LoadValues();
        Assert.Equal(150f, fatThin.currentWeight);
        // A weight of 150 out of the 0 to 500 range shows as 0.3; the third argument compares to
        // three decimal places.
        Assert.Equal(0.3f, FatArms(), 3);
    }

    [Fact]
    public void FatThinLoadKeepsTheWeightWithinZeroToFiveHundredAndNothingSavedIsThin()
    {
        Create<FrogIk>();
        var fatThin = Create<FatThinController>();
        // JSON is written by hand under the FatThin key to feed LoadValues values out of range:
        // 900 is cut to 500 and -40 to 0, and the layer then shows 1 and 0.
        PlayerPrefs.SetString("FatThin", "{\"Weight\":900}");
        fatThin.LoadValues();
        Assert.Equal(500f, fatThin.currentWeight);
        Assert.Equal(1f, FatArms(), 3);
        PlayerPrefs.SetString("FatThin", "{\"Weight\":-40}");
        fatThin.LoadValues();
        Assert.Equal(0f, fatThin.currentWeight);
        Assert.Equal(0f, FatArms(), 3);
        PlayerPrefs.DeleteKey("FatThin");
        // The 300 set here must not survive: with no FatThin key, LoadValues sets the weight to 0
        // instead of leaving it as it was.
        fatThin.currentWeight = 300f;
        fatThin.LoadValues();
        Assert.Equal(0f, fatThin.currentWeight);
    }

    [Fact]
    public void FatThinWeightSurvivesTheCloudSave()
    {
        var fatThin = Create<FatThinController>();
        fatThin.currentWeight = 275f;
        fatThin.SaveValues();
        var cloud = new JSONObject(JSONObject.Type.OBJECT);
        fatThin.SerializeValues(ref cloud);
        // Prefs are wiped before deserializing, so the 275 that LoadValues reads can only come
        // from the cloud object. Rebuilding that object from cloud.ToString() checks the value
        // also survives as text.
        PlayerPrefs.DeleteAll();
        fatThin.currentWeight = 0f;
        fatThin.DeserializeValues(new JSONObject(cloud.ToString()));
        fatThin.LoadValues();
        Assert.Equal(275f, fatThin.currentWeight);
    }

    [Fact]
    public void InviteCodeRedeemedFlagAndPendingRewardsComeBackAfterARestart()
    {
        Create<FirstThreeMinutesController>();
        Create<MessageController>();
        var invite = Create<InviteController>();
        invite.SetInviteCode("FROG42");
        // A valid-code response, after which HasBeenInvited is expected to hold once the
        // controller is loaded again.
        invite.ParseInviteCodeSendResponse(new ServerResponseData { Status = ServerResponseStatus.InviteCodeValid });
        invite.SaveValues();
        // Reload reads the prefs back from the file, which stands in for a restart; the pending
        // reward count is then written straight into prefs for the new controller to load.
        PlayerPrefs.Reload();
        PlayerPrefs.SetInt("InvitePendingRewards", 3);
        var restarted = Create<InviteController>();
        restarted.LoadValues();
        Assert.Equal("FROG42", restarted.InviteCode);
        Assert.True(restarted.HasBeenInvited);
        // With prefs wiped, the 3 that SaveValues writes back can only come from what LoadValues
        // kept in the controller.
        PlayerPrefs.DeleteAll();
        restarted.SaveValues();
        Assert.Equal(3, PlayerPrefs.GetInt("InvitePendingRewards"));
    }

    [Fact]
    public void FacebookRewardFlagsComeBackOnLoad()
    {
        var facebook = Create<FacebookController>();
        facebook.ReceivedFirstConnectionReward = true;
        facebook.UserLikedPage = true;
        facebook.SaveValues();
        facebook.ReceivedFirstConnectionReward = false;
        facebook.UserLikedPage = false;
        facebook.LoadValues();
        Assert.True(facebook.ReceivedFirstConnectionReward);
        Assert.True(facebook.UserLikedPage);
    }

    [Fact]
    public void FacebookSavedUserIdDoesNotReplaceTheSignedInUser()
    {
        var facebook = Create<FacebookController>();
        facebook.ReceivedFirstConnectionReward = true;
        FB.TestLogin("111");
        facebook.Login();
        // The saved data names user 999 while 111 is signed in; the signed-in id must win.
        PlayerPrefs.SetString("Facebook", "{\"UserId\":\"999\",\"FirstConnectionReward\":true,\"LikedPage\":false}");
        facebook.LoadValues();
        Assert.Equal("111", facebook.GetUserId());
    }

    [Fact]
    public void FacebookFlagsAndUserIdSurviveTheCloudSave()
    {
        var facebook = Create<FacebookController>();
        FB.TestLogin("12345");
        facebook.ReceivedFirstConnectionReward = true;
        facebook.Login();
        facebook.UserLikedPage = true;
        facebook.SaveValues();
        var cloud = new JSONObject(JSONObject.Type.OBJECT);
        facebook.SerializeValues(ref cloud);
        PlayerPrefs.DeleteAll();
        // The user is signed out and a fresh controller is used, so the id 12345 read afterwards
        // must come from the cloud object, not from the session.
        facebook.Logout();
        var restored = Create<FacebookController>();
        restored.DeserializeValues(new JSONObject(cloud.ToString()));
        restored.LoadValues();
        Assert.Equal("12345", restored.GetUserId());
        Assert.True(restored.ReceivedFirstConnectionReward);
        Assert.True(restored.UserLikedPage);
    }
}
