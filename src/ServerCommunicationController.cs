/*
 * Handles all HTTP traffic with the game backend. On startup it either logs in with a token kept
 * in PlayerPrefs or registers a new guest, and its public methods send login, registration,
 * tracking, purchase, savegame and invite requests. Each request runs as a coroutine: PostRequest
 * adds device headers and the auth token, and both PostRequest and StartGetRequest hand the reply
 * text to ServerResponsePaser and then to DoResponseActions. Replies carry no link to the request
 * that caused them, so DoResponseActions acts only on the returned status, updating LoginToken and
 * IsLoggedIn and calling other controllers through their static instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using UnityEngine;

public class ServerCommunicationController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and used by other scripts to reach the controller; a second instance would
	/// replace the first.
	/// </summary>
	public static ServerCommunicationController Instance;

	public bool _debug;

	/// <summary>
	/// Base address every relative request is appended to, with no separator added, so each urlpart
	/// is concatenated exactly as written.
	/// </summary>
	private string serverUrl;

    /// <summary>
    /// Guards the TokenInvalid recovery so a fresh guest registration is attempted at most once per
    /// session.
    /// </summary>
    private bool resetTokenThisSession;

    /// <summary>
    /// Sent as the froggy-auth header when non-empty; loaded from PlayerPrefs in Awake and written
    /// back there whenever a login or guest registration succeeds.
    /// </summary>
    public string LoginToken = string.Empty;

	/// <summary>
	/// Set true only by login, guest registration or TokenValid replies; BackupSaveGame and
	/// RecoverSaveGame send nothing while it is false.
	/// </summary>
	public bool IsLoggedIn{ get; private set; }

    /// <summary>
    /// Sent as the froggy-device-formfactor header; tablet detection is checked first, so it wins
    /// even inside the editor.
    /// </summary>
    private string formFactor = string.Empty;

	/// <summary>
	/// Fixed values used only by the context-menu test calls further down.
	/// </summary>
	private string testMail = "TestUser@who.cares";
	private string testPassword = "password";
	private string testFacebookID = "WhoCaresFacebookID";
	
	public string GetServerURL()
	{
		return this.serverUrl;
	}
	
	#region Initialization

	/// <summary>
	/// Reads LaunchController.Instance, which must therefore already exist when this runs; the URL
	/// from LaunchController is used only when BuildId contains the given marker and the game is
	/// not running in the editor, otherwise the fixed default address is used.
	/// </summary>
	private void Awake()
	{
        Instance = this;

        // store server URL in LaunchController.cs once (is main script running through all scenes and has no dependences to other scripts)
        if (LaunchController.Instance.BuildId.Contains("_Hi_Frog_") && !Application.isEditor)
            this.serverUrl = LaunchController.Instance.ServerURL;
        else
            this.serverUrl = "http://api.game-backend.example/";

        if (Helpers.IsTablet())
            formFactor = "Tablet";
        else if (Application.isEditor)
            formFactor = "Editor";
        else
            formFactor = "Smartphone";

		// The token is read here rather than in Start, so Start, which runs after every Awake, can
		// already choose between token login and guest registration.
		LoginToken = PlayerPrefs.GetString("LoginToken", string.Empty);
	}
	
	private void Start()
	{
		// An empty stored token means no earlier login or guest registration persisted one, so a
		// new guest account is created and its reply stores the new token.
		if(!string.IsNullOrEmpty(LoginToken))
		{
			if(_debug) DebugController.Log("Login with stored token");

			this.LoginWithToken();
		}
		else
		{
			if(_debug) DebugController.Log("No Token set, Register as new guest!");

			this.RegisterAsGuest();
		}
	}

	#endregion Initialization
	
	#region RestRequests
	
	// Start Login with Login-Token
	private void LoginWithToken()
	{
		string urlpart = "user/login/token";
		StartCoroutine(this.PostRequest(urlpart, null));
	}
	
	// start Login with EMail
	public void LoginWithEmail(string email, string password)
	{
		string urlpart = "user/login";
		
		WWWForm form = new WWWForm();
		form.AddField("email", email);
		// The form carries the output of Helpers.CreateSha512Hash rather than the password
		// argument; Register builds the same field the same way, so both send matching values.
		form.AddField("password", Helpers.CreateSha512Hash(password));
		form.AddField("device_id", Helpers.GetUniqueID());
		
		StartCoroutine(this.PostRequest(urlpart, form.data));
	}
	
	// start Login with Facebook
	public void LoginWithFacebook(string facebookID)
	{
		string urlpart = "user/login";
		
		WWWForm form = new WWWForm();
		form.AddField("facebook_id", facebookID);
		form.AddField("device_id", Helpers.GetUniqueID());
		
		StartCoroutine(this.PostRequest(urlpart, form.data));
	}

	/// <summary>
	/// Shares user/register with the email overload but sends facebook_id instead of credentials;
	/// being private, it can only be called from inside this class.
	/// </summary>
	private void Register(string facebookID)
	{
		string urlpart = "user/register";
		
		WWWForm form = new WWWForm();
		form.AddField("device_type", Application.platform.ToString());
		form.AddField("device_id", Helpers.GetUniqueID());
		form.AddField("os", SystemInfo.operatingSystem);
		// os_version is always sent as an empty string in every registration form.
		form.AddField("os_version", string.Empty);
		form.AddField("facebook_id", facebookID);
		
		StartCoroutine(this.PostRequest(urlpart, form.data));
	}
	
	// start Register as Guest
	public void RegisterAsGuest()
	{
		// Also used to recover from TokenInvalid; LoginToken is cleared first, so this request
		// goes out without the froggy-auth header.
		string urlpart = "user/register/guest";
		
		WWWForm form = new WWWForm();
		form.AddField("device_type", Application.platform.ToString());
		form.AddField("device_id", Helpers.GetUniqueID());
		form.AddField("os", SystemInfo.operatingSystem);
		form.AddField("os_version", string.Empty);
		
		StartCoroutine(this.PostRequest(urlpart, form.data));
	}
	
	// start registration of user
	public void Register(string email, string password)
	{
		string urlpart = "user/register";
		
		WWWForm form = new WWWForm();
		form.AddField("device_type", Application.platform.ToString());
		form.AddField("device_id", Helpers.GetUniqueID());
		form.AddField("os", SystemInfo.operatingSystem);
		form.AddField("os_version", string.Empty);
		form.AddField("email", email);
		form.AddField("password", Helpers.CreateSha512Hash(password));
		
		StartCoroutine(this.PostRequest(urlpart, form.data));
	}

	public void GetTimestampOfLastSave()
	{
		string urlpart = "savegame/time";
		// A Savetime reply is routed to CheckSavetime, which reads the number ServerResponsePaser
		// moved into JsonData from the savetime field.
		StartCoroutine(this.PostRequest(urlpart, null));
	}

	private void CheckSavetime(JSONObject jsonObject)
	{
		if(jsonObject != null)
		{
			// The JSON number is cast to int and compared with the local SaveTime key, which reads
			// as 0 when never written, so any positive server time counts as newer.
			int savetime = (int)jsonObject.n;
			
			if(savetime > PlayerPrefs.GetInt("SaveTime", 0)){
				// data on server is newer than local save
			}
		}
	}

	public void RecoverSaveGame()
	{
		// Without a login only a debug log is written; a SavegameLoaded reply later passes
		// JsonData to SaveController.RestoreCloudSaveGame.
		if(!this.IsLoggedIn)
		{
			if(_debug)
			{
				DebugController.Log("ToDo: GUI pls login!");
			}
		}
		else
		{
			string urlpart = "savegame/";
			// Same path as BackupSaveGame but with no body.
			StartCoroutine(this.PostRequest(urlpart, null));
		}
	}

	#region Tracking

	/// <summary>
	/// Builds one tracking form from demographics, level and event values. Gender and age come from
	/// FacebookController when present; level comes from LevelController, else the saved FrogLevel
	/// key, else unknown.
	/// </summary>
	public void LogActivity(string action, string subAction, string[] eventValues, string[] tags = null, string eventValueLabel = "", int eventValue = 0)
    {
        string urlpart = "tracking/activity";

        string gender = "unknown";
        string age = "0";
        // Without a FacebookController the age stays 0; only a present controller reporting age 0
        // turns it into unknown.
        if (FacebookController.Instance != null)
        {
            gender = FacebookController.Instance.FacebookUserGender;
            age = FacebookController.Instance.FacebookUserAge.ToString();
        }
		
        if (string.IsNullOrEmpty(gender))
            gender = "unknown";

        if (FacebookController.Instance != null && FacebookController.Instance.FacebookUserAge == 0)
            age = "unknown";

        string level;
        if (LevelController.Instance != null)
        {
            int lvl = LevelController.Instance.GetCurrentLevel();
            level = lvl.ToString();
        }
        else if (PlayerPrefs.HasKey("FrogLevel"))
        {
            int lvl = PlayerPrefs.GetInt("FrogLevel");
            level = lvl.ToString();
        }
        else
            level = "unknown";
		
		WWWForm form = new WWWForm();
		form.AddField("action", action);
        form.AddField("subAction", subAction);
        form.AddField("age", age);
        form.AddField("gender", gender);
        form.AddField("level", level);

		string extraDataString = string.Empty;
        if (!string.IsNullOrEmpty(eventValueLabel))
            extraDataString += eventValueLabel + ":" + eventValue + ";";

        if (eventValues != null)
        {
            foreach (string s in eventValues)
            {
                extraDataString += s + ";";
            }
        }

        if (!string.IsNullOrEmpty(extraDataString))
        {
            // Every appended piece ends in a separator, so dropping the final character removes
            // exactly the trailing one.
            extraDataString = extraDataString.Substring(0, extraDataString.Length - 1); // remove last seperator

            form.AddField("extraData", extraDataString);
        }

        // Tags are comma-joined, so {x, y} becomes "x,y"; a null or empty array sends no tags
        // field at all.
        if (tags != null && tags.Length > 0)
        {
            string tagString = string.Empty;

            foreach (string s in tags)
            {
                tagString += s + ",";
            }

            tagString = tagString.Substring(0, tagString.Length - 1); // remove last seperator

            form.AddField("tags", tagString);
        }
		
		StartCoroutine(this.PostRequest(urlpart, form.data));
	}

    public void IAPStarted(string transactionId, string productId)
    {
        string urlpart = "iap/started";

        WWWForm form = new WWWForm();
        // The product id goes out under the package_name key.
        form.AddField("package_name", productId);
        form.AddField("transaction_id", transactionId);

        StartCoroutine(this.PostRequest(urlpart, form.data));
    }

    /// <summary>
    /// status is sent verbatim as purchase_state; value and category default to 0 and Unknown and
    /// are sent as text.
    /// </summary>
    public void IAPUpdated(string status, string transactionId, int value = 0, Enums.IABCategory category = Enums.IABCategory.Unknown)
    {
        string urlpart = "iap/updated";

        WWWForm form = new WWWForm();
        form.AddField("transaction_id", transactionId); 
        form.AddField("purchase_state", status); 
        form.AddField("purchase_value", value.ToString());
        form.AddField("purchase_category", category.ToString());

        StartCoroutine(this.PostRequest(urlpart, form.data));
    }

	#endregion Tracking

	#region Savegame

	// Start Backuping Savegame
	public void BackupSaveGame()
	{
        // Upload happens only with a logged-in state; otherwise just a debug message is logged.
        if (!this.IsLoggedIn)
        {
            if (_debug)
                DebugController.Log("ToDo: pls login first!");
        }
        else
        {
            string urlpart = "savegame/";

            // The whole cloud-store save from SaveController is serialized into the single
            // Savegame field.
            JSONObject jsonObject = SaveController.Instance.CreateCloudStoreSave();

            WWWForm form = new WWWForm();
            form.AddField("Savegame", jsonObject.ToString());

            StartCoroutine(this.PostRequest(urlpart, form.data));
        }
	}

    // start bugreport savegame
    public void BugreportSaveGame()
    {
        // Unlike BackupSaveGame there is no login check, and the isBugreport query flag is added
        // to the same savegame path.
        string urlpart = "savegame/?isBugreport";

        JSONObject jsonObject = SaveController.Instance.CreateCloudStoreSave();

        WWWForm form = new WWWForm();
        form.AddField("Savegame", jsonObject.ToString());

        StartCoroutine(this.PostRequest(urlpart, form.data));
    }

	#endregion Savegame
	
	#region VersionControl

	public void AskForPromotion()
	{
        // The lowercased platform name goes in the query; a PurchasePromoActive reply is forwarded
        // to PromotionController.
        string urlpart = "promo/get?os=" + Application.platform.ToString().ToLower();
		GetRequest(urlpart);
	}

	public void AskForCompensation()
	{
		// GET requests carry no custom headers, so the token travels as the oauth query value,
		// read from PlayerPrefs rather than from LoginToken.
		string urlpart = "compensation/get?oauth=" + PlayerPrefs.GetString("LoginToken", string.Empty);
		GetRequest (urlpart);
	}

	public void AskForCompensationDelete(string compensationId)
	{
		string urlpart = "compensation/delete?oauth=" + PlayerPrefs.GetString("LoginToken", string.Empty) + "&compensation_id=" + compensationId;
		GetRequest (urlpart);
	}

	public void AskForForceUpdate()
	{
		// An absolute address, so it goes through GetRequestFull instead of being prefixed with
		// serverUrl; an UpdateAvailable reply reaches ForceUpdateController.
		string urlpart = "https://s3-eu-west-1.amazonaws.com/force-update/force-update.json";
		GetRequestFull (urlpart);
	}

	private void GetRequestFull(string urlFull)
	{
		
		StartCoroutine(StartGetRequest(urlFull));
	}

	private void GetRequest(string urlpart)
	{
		string urlfull = serverUrl + urlpart;
		StartCoroutine(StartGetRequest(urlfull));
	}

	#endregion VersionControl

	/// <summary>
	/// Shared by all GET calls: waits for the WWW to finish, logs an error and stops on failure,
	/// otherwise parses and dispatches the same way PostRequest does.
	/// </summary>
	private IEnumerator StartGetRequest(string url)
	{
		WWW www = new WWW(url); 
		yield return www;
		
		if(www.error != null)
		{
			Debug.LogError(www.error);
			yield break;
		}
		
		ServerResponseData responseData = ServerResponsePaser.ParseServerResponse(www.text);
		DoResponseActions(responseData);
	}

	private IEnumerator PostRequest(string urlpart, byte[] data)
	{
        // Every POST carries device type, device id and form factor; froggy-auth is added only
        // when a token exists.
        Dictionary<string, string> header = new Dictionary<string, string>();
		
        header.Add("froggy-device-type", Application.platform.ToString());
        header.Add("froggy-device-id", (Helpers.GetUniqueID()));
        header.Add("froggy-device-formfactor", formFactor);
		
		if(!string.IsNullOrEmpty(LoginToken))
            header.Add("froggy-auth", LoginToken);

        string urlfull = serverUrl + urlpart;
		
		WWW www = new WWW(urlfull, data, header);
		
		yield return www;
		
		// A transport error ends the coroutine with a warning before DoResponseActions, so
		// IsLoggedIn and the token stay as they were.
		if(www.error != null)
		{
			DebugController.LogWarning(www.error);
			
			yield break;
		}
	
		ServerResponseData responseData = ServerResponsePaser.ParseServerResponse(www.text);
		
		DoResponseActions(responseData);
	}
	
	/// <summary>
	/// Central handler for every reply. Most statuses only log when _debug is on, login-related
	/// ones change LoginToken, IsLoggedIn and PlayerPrefs, and the rest forward JsonData or the
	/// whole response to the matching controller.
	/// </summary>
	private void DoResponseActions(ServerResponseData responseData)
	{
		switch(responseData.Status)
		{
			case ServerResponseStatus.Failure:
				if(_debug) DebugController.Log("Internal Error");
				break;
				
			case ServerResponseStatus.UserRegistered:
				if(_debug) DebugController.Log("User registered");
				break;

			case ServerResponseStatus.UserRegisterFailed:
				if(_debug) DebugController.Log("User registration failed");
				break;
				
			case ServerResponseStatus.UserRegisterGuest:
				if(_debug) DebugController.Log("registration success");
				// The guest token is kept both in memory and in PlayerPrefs, and the invite code
				// is read from this same reply instead of a separate request.
				LoginToken = responseData.Token;
				this.IsLoggedIn = true;
				PlayerPrefs.SetString("LoginToken", LoginToken);
                ParseGetInviteCodeResponse(responseData);
				break;
				
			case ServerResponseStatus.UserRegisterGuestFailed:
				if(_debug) DebugController.Log("User registration as guest failed");
				break;
				
			case ServerResponseStatus.UserExistEmail:
				if(_debug) DebugController.Log("Email exist");
				break;

			case ServerResponseStatus.UserExistUsername:
				if(_debug) DebugController.Log("Username exist");
				break;
				
			case ServerResponseStatus.UserExistPlatform:
				if(_debug) DebugController.Log("Platform exist");
				break;
				
			case ServerResponseStatus.UserLogin:
				if(_debug) DebugController.Log("Login success");
				// After login the invite code is requested only if InviteController does not hold
				// one yet.
				LoginToken = responseData.Token;
				this.IsLoggedIn = true;
				PlayerPrefs.SetString("LoginToken", LoginToken);
                CheckForInviteCodePresent();
				break;
			
			case ServerResponseStatus.UserLoginFailed:
				this.IsLoggedIn = false;
				if(_debug) DebugController.Log("Login failed");
				break;
			
			case ServerResponseStatus.UserLoginPassword:
				if(_debug) DebugController.Log("Login password failure");
				break;
				
			case ServerResponseStatus.UserLoginEmail:
				if(_debug) DebugController.Log("Login email failure");
				break;
				
			case ServerResponseStatus.UserLoginUsername:
				if(_debug) DebugController.Log("Login username failure");
				break;
				
			case ServerResponseStatus.UserNotFound:
				if(_debug) DebugController.Log("User not found");
				break;
				
			case ServerResponseStatus.UserUpdated:
				if(_debug) DebugController.Log("User updated");
				break;
			
			case ServerResponseStatus.UserUpdateFailed:
				if(_debug) DebugController.Log("User update failure");
				break;
				
			case ServerResponseStatus.UserProfileUpdated:
				if(_debug) DebugController.Log("User profile updated");
				break;
				
			case ServerResponseStatus.UserProfileNotUpdated:
				if(_debug) DebugController.Log("User profile not updated");
				break;
				
			case ServerResponseStatus.PurchaseCreated:
				if(_debug) DebugController.Log("Purchase created");
				break;
				
			case ServerResponseStatus.PurchaseCreateFail:
				if(_debug) DebugController.Log("Purchase create failed");
				break;
				
			case ServerResponseStatus.PurchaseUpdated:
				if(_debug) DebugController.Log("Purchase updated");
				break;
				
			case ServerResponseStatus.PurchaseUpdateFail:
				if(_debug) DebugController.Log("Purchase update failed");
				break;

			case ServerResponseStatus.PurchasePromoActive:
				PromotionController.Instance.ParsePromotionResponse(responseData.JsonData);
				break;

			case ServerResponseStatus.PurchasePromoOff:
				if(_debug) DebugController.Log("No active Promotion");
				break;
				
			case ServerResponseStatus.SavegameSaved:
				if(_debug) DebugController.Log("Savegame saved");
				break;
				
			case ServerResponseStatus.SavegameNotExist:
				if(_debug) DebugController.Log("Savegame not exist");
				break;
				
			case ServerResponseStatus.SavegameLoaded:
                if (_debug) DebugController.Log("data:" + responseData.JsonData);
                SaveController.Instance.RestoreCloudSaveGame(responseData.JsonData, false);
				if(_debug) DebugController.Log("Savegame Loaded");
				break;

			case ServerResponseStatus.Savetime:
				if(_debug) DebugController.Log("Savetime" + responseData.JsonData);
				CheckSavetime(responseData.JsonData);
				break;
				
			case ServerResponseStatus.SavetimeFailed:
				if(_debug) DebugController.Log("Savetime failed");
				break;
			
			case ServerResponseStatus.TokenValid:
				if(_debug) DebugController.Log("Token is valid");

                // The existing token is kept unchanged; only the logged-in flag is set and the
                // invite check runs.
                IsLoggedIn = true;

                CheckForInviteCodePresent();
                break;
			
			case ServerResponseStatus.TokenInvalid:
				if (_debug) DebugController.Log ("Token is invalid, register new guest user!");
                IsLoggedIn = false;

                // On the first invalid token of a session the token is cleared and a guest is
                // registered; a second one only warns, so a rejected new token cannot start an
                // endless register loop.
                if (!this.resetTokenThisSession)
                {
                    this.resetTokenThisSession = true;
                    this.LoginToken = null;
                    this.RegisterAsGuest();
                }
                else
                    DebugController.LogWarning("Token was invalid on login, created new user but new token still invalid! Unable to login!");
				
				break;
				
			case ServerResponseStatus.WrongMethod:
				if(_debug) DebugController.Log("Wrong Method");
				break;
				
			case ServerResponseStatus.ErrorOccurred:
				if(_debug) DebugController.Log("Server Error occurred");
				break;

			case ServerResponseStatus.LogSuccess:
				if(_debug) DebugController.Log("Logging success");
				break;
				
			case ServerResponseStatus.LogFailed:
				if(_debug) DebugController.Log("Logging failed");
				break;

            // Compensation

			case ServerResponseStatus.CompensationsAvailable:
				CompensationController.Instance.ParseCompensationAvailableResponse(responseData.JsonData);
				break;

			case ServerResponseStatus.CompensationsNotAvailable:
				CompensationController.Instance.ParseCompensationNotAvailableResponse();
				break;

			case ServerResponseStatus.CompensationsDeleted:
				CompensationController.Instance.ParseCompensationDeletedResponse(responseData.JsonData);
				break;

			case ServerResponseStatus.CompensationsNotDeleted:
				CompensationController.Instance.ParseCompensationNotDeletedResponse(responseData.JsonData);
				break;
				
			case ServerResponseStatus.UpdateAvailable:
				ForceUpdateController.Instance.ParseUpdateNotification(responseData.JsonData);
				break;

            case ServerResponseStatus.InviteCodeValid:
            case ServerResponseStatus.InviteCodeInvalid:
                // Both invite check results go to the same InviteController parser, which receives
                // the full response.
                if (_debug) DebugController.Log("Entered InviteCode is " + (responseData.Status == ServerResponseStatus.InviteCodeValid ? "valid" : "invalid"));
                InviteController.Instance.ParseInviteCodeSendResponse(responseData);
                break;

            case ServerResponseStatus.InviteCount:
                {
                    if (_debug) DebugController.Log("Invite Count returned");

                    InviteController.Instance.ParseGetNewInviteRewardsResponse(responseData);
                }
                break;

            case ServerResponseStatus.InviteCountUpdated:
                {
                    if (_debug) DebugController.Log("Invite Count updated confirmed");

                    // Reply to SendNumberOfReceivedRewards; pending rewards are cleared only once
                    // this confirmation arrives.
                    InviteController.Instance.ResetPendingRewards();
                }
                break;

            case ServerResponseStatus.InviteOwnCodeValid:
                if (_debug) DebugController.Log("Returned my InviteCode");
                // Reply to GetInviteCodeFromServer, handled by the same parser as the guest
                // registration reply.
                ParseGetInviteCodeResponse(responseData);
                break;

            case ServerResponseStatus.InviteOwnCodeInvalid:
                if (_debug) DebugController.Log("Failed to get my InviteCode");
                break;

            default:
                // Unlisted statuses, including numeric values the parser cast without an enum
                // member, end here with a warning.
                DebugController.LogWarning("Not handled ServerResponseStatus: " + responseData.Status);
                break;
		}
	}
	
	#endregion RestRequests
	
	#region TestCalls
	
	/// <summary>
	/// Context-menu entries that run requests from the component's Inspector menu using the fixed
	/// test values.
	/// </summary>
	[ContextMenu("Test Server-Registration")]
	private void TestRegister()
	{
		this.Register(this.testMail, this.testPassword);
	}
	
	[ContextMenu("Test Login with Token")]
	public void TestLoginWithToken()
	{
		this.LoginWithToken();
	}
	
	[ContextMenu("Test Login with Email")]
	public void TestLoginWithEmail()
	{
		this.LoginWithEmail(this.testMail, this.testPassword);
	}
	
	[ContextMenu("Test Login with Facebook")]
	public void TestLoginWithFacebook()
	{
		this.LoginWithFacebook(this.testFacebookID);
	}
	
	[ContextMenu("Test Backup Savegame")]
	public void TestBackupSavegame()
	{
		this.BackupSaveGame();
	}
	
	[ContextMenu("Test Recover Savegame")]
	public void TestRecoverSavegame()
	{
		this.RecoverSaveGame();
	}
	
	[ContextMenu("Test Get Savetime")]
	public void TestGetSavetime()
	{
		this.GetTimestampOfLastSave();
	}
	
	#endregion TestCalls

    #region Invite Functions

    /// <summary>
    /// make undone ServerCall for getting user's own invite code and pend it till the server returns it or he still has no own invite code generated
    /// </summary>
    private void CheckForInviteCodePresent()
    {
        // Called after UserLogin and TokenValid; no request is made when a code is already held.
        if (!InviteController.Instance.HasInviteCode())
            GetInviteCodeFromServer();
    }

    /// <summary>
    /// Starts api request to get the invites code of yourself from the server (saved at local then, but server don't deliver the code always)
    /// </summary>
    private void GetInviteCodeFromServer()
    {
        if (_debug)
            DebugController.Log("Starting GetRequest(friend/code)");

        string url = "friend/code";
        // The reply is handled in DoResponseActions under InviteOwnCodeValid or
        // InviteOwnCodeInvalid.
        StartCoroutine(PostRequest(url, null));
    }

    /// <summary>
    /// extracts invite code from ServerResponseData and saves it if response was successfull
    /// </summary>
    private void ParseGetInviteCodeResponse(ServerResponseData responseData)
    {
        string inviteCode;
        // Prefers the top-level inviteCode field and falls back to data.inviteCode; when both are
        // missing the stored code is left untouched.
        if (!string.IsNullOrEmpty(responseData.InviteCode))
            inviteCode = responseData.InviteCode;
        else
            inviteCode = ExtractInviteCodeFromServerResponse(responseData);

        if (!string.IsNullOrEmpty(inviteCode))
            InviteController.Instance.SetInviteCode(inviteCode);
    }

    /// <summary>
    /// check of responseData is valid, if so it extracts and returns the inviteCode or null
    /// </summary>
    private string ExtractInviteCodeFromServerResponse(ServerResponseData responseData)
    {
        if (responseData.JsonData != null)
        {
            JSONObject inviteCodeField = responseData.JsonData.GetField("inviteCode");
            if (inviteCodeField)
                return inviteCodeField.str;
            else
            {
                DebugController.LogWarning("No Field 'inviteCode' in ServerResponseData.JsonData, unable to extract inviteCode from it!");
                return null;
            }

        }
        else
        {
            DebugController.LogWarning("JsonData.JsonData of ServerResponseData null, unable to extract inviteCode from responseData!");
            return null;
        }

    }

    /// <summary>
    /// send code willingly inputted by user to server to be sure that it is correct
    /// </summary>
    /// <param name="code"></param>
    public void SendUsedInviteCode(string code)
    {
        if (_debug) DebugController.Log("Checking invite via code: " + code);
        string url = "friend/code/check";

        WWWForm form = new WWWForm();
        form.AddField("invite_code", code);
        // The result is handled as InviteCodeValid or InviteCodeInvalid, both forwarded to
        // InviteController.
        StartCoroutine(PostRequest(url, form.data));
    }

    /// <summary>
    /// gets the new rewards for already successful completed quests of the inviteCode owner (the user had inputted)
    /// </summary>
    public void GetNewRewardsForSuccessfullInvites()
    {
        // An InviteCount reply is passed to InviteController.ParseGetNewInviteRewardsResponse.
        StartCoroutine(PostRequest("friend/invited/new", null));
    }

    /// <summary>
    /// sends the count of received rewards to server
    /// </summary>
    /// <param name="count"></param>
    public void SendNumberOfReceivedRewards(int count)
    {
        string url = "friend/invited/set";

        WWWForm postForm = new WWWForm();
        // The count goes in the done field; an InviteCountUpdated reply then resets
        // InviteController's pending rewards.
        postForm.AddField("done", count);

        StartCoroutine(PostRequest(url, postForm.data));
    }

    #endregion Invite Functions
}
