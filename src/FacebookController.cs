using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's Facebook connection: login state, the signed-in user, the one-time rewards for
/// the first connection and for liking the game's page, and sharing. Sign-in goes through the
/// Facebook SDK (FB); its stand-in signs in the user that its setting names (or a test's FB.TestLogin).
/// Saved in PlayerPrefs "Facebook" as {"UserId": str, "FirstConnectionReward": b, "LikedPage": b};
/// SaveController never calls LoadValues here, so it loads on InitAwake and after every save game
/// load (SaveController.OnSaveGameLoaded).
/// </summary>
public class FacebookController : MonoBehaviour, ISaveController
{
	public static FacebookController Instance;

	public string FacebookPageUrl = "https://www.facebook.com/pages/Example-Page/100000000000000";

	public int DefaultSquareUserPictureSize = 128;

	public int LoginRewardCoins = 1000;

	public int LoginRewardKarma = 10;

	/// <summary>
	/// The item unlocked with the first connection and locked again on logout; -1 for none.
	/// </summary>
	public int LoginRewardItemID = -1;

	public int LikeRewardKarma = 5;

	public bool ReceivedFirstConnectionReward;

	public bool UserLikedPage;

	private string userId = string.Empty;

	private bool loginRewardsPending;

	private List<string> friendIDs = new List<string>();

	public bool IsConnectedToFacebook { get; private set; }

	public FacebookUserInfo FacebookUserInfo { get; private set; }

	public string FacebookUserGender
	{
		get { return FacebookUserInfo != null ? FacebookUserInfo.gender : string.Empty; }
	}

	public int FacebookUserAge
	{
		get { return FacebookUserInfo != null ? FacebookUserInfo.age : 0; }
	}

	private void Awake()
	{
		Instance = this;
		LaunchController.InitAwake += InitAwake;
		SaveController.OnSaveGameLoaded += OnSaveGameLoaded;
	}

	private void OnDestroy()
	{
		LaunchController.InitAwake -= InitAwake;
		SaveController.OnSaveGameLoaded -= OnSaveGameLoaded;
	}

	/// <summary>
	/// A session that the SDK still holds from the last run counts as a login; its reward panel, if
	/// any, waits for the end of the next mini game.
	/// </summary>
	private void InitAwake()
	{
		LoadValues();
		FB.Init(OnInitComplete);
	}

	private void OnInitComplete()
	{
		if (FB.IsLoggedIn)
		{
			OnLoggedIn();
		}
	}

	private void OnSaveGameLoaded()
	{
		LoadValues();
	}

	public string GetUserId()
	{
		return userId;
	}

	public List<string> GetAllFriendIDs()
	{
		return friendIDs;
	}

	public void FacebookConnect()
	{
		if (!IsConnectedToFacebook)
		{
			Login();
		}
	}

	public void Login()
	{
		if (!FB.IsInitialized)
		{
			FB.Init();
		}
		FB.Login("public_profile,email,user_friends", OnLoginResult);
	}

	private void OnLoginResult(FBResult result)
	{
		if (!FB.IsLoggedIn || result.Cancelled || !string.IsNullOrEmpty(result.Error))
		{
			MessageController.Instance.NewException(GameMessageType.FacebookLogin);
			return;
		}
		OnLoggedIn();
		if (MiniGameController.Instance == null || !MiniGameController.Instance.PlayingMiniGame)
		{
			GetLoginRewardsAfterMiniGames();
		}
	}

	/// <summary>
	/// The first connection leaves the reward panel pending (opened by the login answer, or after
	/// the running mini game, see GetLoginRewardsAfterMiniGames); a later one unlocks the reward
	/// item again. The SDK gives the user's ID only, so name, gender and age stay empty.
	/// </summary>
	private void OnLoggedIn()
	{
		IsConnectedToFacebook = true;
		userId = FB.UserId;
		FacebookUserInfo = new FacebookUserInfo();
		FacebookUserInfo.id = FB.UserId;
		FacebookUserInfo.first_name = string.Empty;
		FacebookUserInfo.gender = string.Empty;

		if (!ReceivedFirstConnectionReward)
		{
			loginRewardsPending = true;
		}
		else if (LoginRewardItemID >= 0)
		{
			ItemController.Instance.UnlockItem(LoginRewardItemID, false);
		}
	}

	/// <summary>
	/// Disconnecting takes the reward item away again.
	/// </summary>
	public void Logout()
	{
		FB.Logout();
		IsConnectedToFacebook = false;
		FacebookUserInfo = null;
		friendIDs.Clear();
		loginRewardsPending = false;
		if (LoginRewardItemID >= 0)
		{
			ItemController.Instance.LockItemById(LoginRewardItemID);
		}
	}

	/// <summary>
	/// Opens the first-connection reward panel if a login left it pending; FacebookLoginGui pays the
	/// rewards and sets ReceivedFirstConnectionReward.
	/// </summary>
	public void GetLoginRewardsAfterMiniGames()
	{
		if (!loginRewardsPending)
		{
			return;
		}
		loginRewardsPending = false;
		if (IsConnectedToFacebook && !ReceivedFirstConnectionReward)
		{
			GUIController.Instance.OpenFacebookLoginPanel();
		}
	}

	public List<Reward> GetLoginRewards()
	{
		List<Reward> rewards = new List<Reward>();
		rewards.Add(new Reward(RewardType.Coins, LoginRewardCoins));
		rewards.Add(new Reward(RewardType.Karma, LoginRewardKarma));
		if (LoginRewardItemID >= 0)
		{
			rewards.Add(new Reward(RewardType.Item, LoginRewardItemID));
		}
		return rewards;
	}

	/// <summary>
	/// Opens the page; the first time the like message is queued, whose screen pays the reward and
	/// sets UserLikedPage.
	/// </summary>
	public void LikeFroggyFacebookPage()
	{
		Application.OpenURL(FacebookPageUrl);
		if (!UserLikedPage)
		{
			List<Reward> rewards = new List<Reward>();
			rewards.Add(new Reward(RewardType.Karma, LikeRewardKarma));
			MessageController.Instance.NewFacebookLike(rewards);
		}
	}

	/// <summary>
	/// The SDK stand-in has no feed dialog, so nothing is posted: a connected player gets the post
	/// error message, a disconnected one the login message.
	/// </summary>
	public void PostMessage(string toId, string link, string linkName, string picture, string linkDescription)
	{
		if (!IsConnectedToFacebook)
		{
			MessageController.Instance.NewException(GameMessageType.FacebookLogin);
			return;
		}
		DebugController.Log("Facebook post not sent, no sign-in service: " + linkName + " " + link);
		MessageController.Instance.NewException(GameMessageType.FacebookError);
	}

	#region ISaveController

	public void LoadValues(bool afterPause = false)
	{
		string facebook = PlayerPrefs.GetString("Facebook", string.Empty);
		if (string.IsNullOrEmpty(facebook))
		{
			return;
		}
		JSONObject json = new JSONObject(facebook);
		JSONObject field = json.GetField("UserId");
		if (field != null && !IsConnectedToFacebook)
		{
			userId = field.str;
		}
		field = json.GetField("FirstConnectionReward");
		if (field != null)
		{
			ReceivedFirstConnectionReward = field.b;
		}
		field = json.GetField("LikedPage");
		if (field != null)
		{
			UserLikedPage = field.b;
		}
	}

	public void SaveValues()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("UserId", userId ?? string.Empty);
		json.AddField("FirstConnectionReward", ReceivedFirstConnectionReward);
		json.AddField("LikedPage", UserLikedPage);
		PlayerPrefs.SetString("Facebook", json.ToString());
	}

	public void SerializeValues(ref JSONObject json)
	{
		json.AddField("Facebook", WWW.EscapeURL(PlayerPrefs.GetString("Facebook", string.Empty)));
	}

	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("Facebook"))
		{
			PlayerPrefs.SetString("Facebook", WWW.UnEscapeURL(json.GetField("Facebook").str));
		}
	}

	#endregion
}
