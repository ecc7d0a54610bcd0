// Stand-in for the Facebook SDK's sign-in (FB): the login dialog signs in the user that the setting FACEBOOK_USER names
// (a user ID) and is cancelled when none is named; the session is kept in the app's PlayerPrefs ("FacebookSession"), so
// that the next start's Init finds it, as the SDK keeps its token. A test may also sign a user in with FB.TestLogin.
using System;
using UnityEngine;

public class FBResult
{
    public bool Cancelled { get; set; }
    public string Error { get; set; }
}

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }

    public static void Init(Action onInitComplete = null)
    {
        IsInitialized = true;
        string session = PlayerPrefs.GetString("FacebookSession", string.Empty);
        if (!IsLoggedIn && session.Length > 0) { IsLoggedIn = true; UserId = session; }
        if (onInitComplete != null) onInitComplete();
    }

    // The login dialog: the user named by FACEBOOK_USER signs in; without one the player cancels it.
    public static void Login(string scope, Action<FBResult> callback)
    {
        string user = Environment.GetEnvironmentVariable("FACEBOOK_USER");
        if (!IsLoggedIn && !string.IsNullOrEmpty(user))
        {
            TestLogin(user);
            PlayerPrefs.SetString("FacebookSession", user);
        }
        Debug.Log("Facebook login dialog: " + (IsLoggedIn ? "signed in as " + UserId : "cancelled"));
        if (callback != null) callback(new FBResult { Cancelled = !IsLoggedIn });
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = string.Empty;
        PlayerPrefs.DeleteKey("FacebookSession");
    }

    public static void TestLogin(string userId)
    {
        IsLoggedIn = true;
        UserId = userId;
    }
}
