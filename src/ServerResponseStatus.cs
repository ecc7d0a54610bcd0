/// <summary>
/// List of returned status codes.
/// </summary>
public struct ServerResponseData
{
    /// <summary>
    /// Status defaults to 0, and 0 names no ServerResponseStatus member.
    /// </summary>
    public ServerResponseStatus Status;
    public JSONObject JsonData;
    public string Token;
    public string InviteCode;
}

/// <summary>
/// Codes are explicit numbers grouped by area. A member without a value takes the previous value
/// plus one. For example, UserRegisterFailed is 1001 and UserExistPlatform is 1012.
/// </summary>
public enum ServerResponseStatus
{
    // Error
    Failure = 1,

    // Status
    UserRegistered = 1000,
    UserRegisterFailed,
    UserRegisterGuest = 1005,
    UserRegisterGuestFailed,
    UserExistEmail = 1010,
    UserExistUsername,
    UserExistPlatform,
    /// <summary>
    /// UserLogin at 1100 makes UserLoginFailed through UserLoginUsername 1101 to 1104.
    /// </summary>
    UserLogin = 1100,
    UserLoginFailed,
    UserLoginPassword,
    UserLoginEmail,
    UserLoginUsername,
    UserNotFound = 1151,
    UserUpdated = 1200,
    UserUpdateFailed,
    UserProfileUpdated = 1250,
    UserProfileNotUpdated,
    UserRolesUpdated = 1260,
    UserRolesNotUpdated,
    UserEventAdded = 1300,
    UserEventNotAdded,
    CompensationsDeleted = 1302,
    CompensationsNotDeleted,
    CompensationsAvailable = 1305,
    CompensationsNotAvailable,
    PurchaseCreated = 1500,
    PurchaseCreateFail,
    PurchaseUpdated = 1510,
    PurchaseUpdateFail,
    PurchasePromoActive = 1550,
    PurchasePromoOff,
    PushSent = 1600,
    PushFailed,
    SavegameSaved = 2000,
    SavegameNotExist = 2001,
    SavegameLoaded = 2005,
    Savetime = 2050,
    SavetimeFailed,
    TokenValid = 3000,
    TokenInvalid,
    LogSuccess = 4000,
    LogFailed,
    UpdateAvailable = 6000,
    WrongMethod = 5003,
    ErrorOccurred = 9999,
    /// <summary>
    /// These are declared last but numbered 1310 to 1313, so numeric order differs from declaration
    /// order here, as it does for UpdateAvailable before WrongMethod.
    /// </summary>
    InviteCodeValid = 1310,
    InviteCodeInvalid,
    InviteOwnCodeValid,
    InviteOwnCodeInvalid,
    InviteCount = 1315,
    InviteCountUpdated = 1320,
}
