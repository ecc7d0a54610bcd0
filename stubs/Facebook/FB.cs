// Stand-in for the Facebook SDK's sign-in (FB): stays logged out; only a test's FB.TestLogin signs a user in.
using System;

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
        if (onInitComplete != null) onInitComplete();
    }

    // The login dialog is cancelled unless a test has logged a user in.
    public static void Login(string scope, Action<FBResult> callback)
    {
        if (callback != null) callback(new FBResult { Cancelled = !IsLoggedIn });
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = string.Empty;
    }

    public static void TestLogin(string userId)
    {
        IsLoggedIn = true;
        UserId = userId;
    }
}
