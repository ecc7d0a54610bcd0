using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The invite code feature. The server gives the player an own code (SetInviteCode) to share; a
/// new player may enter a friend's code once and gets a welcome present, and the code's owner gets
/// a reward for every friend the server counts as successfully invited. Rewards are paid out by the
/// message screen (MessageGUI drops the message's rewards into the scene).
/// PlayerPrefs: "InviteCode" (written as soon as the server sends it), "InviteCodeRedeemed" (0/1)
/// and "InvitePendingRewards" (invite rewards paid but not yet confirmed to the server).
/// </summary>
public class InviteController : MonoBehaviour, ISaveController
{
	public delegate void OnCloseDashboardHandler();

	public static event OnCloseDashboardHandler OnCloseDashboard;

	public static InviteController Instance;

	public int WelcomeRewardCoins = 500;

	public int WelcomeRewardKarma = 5;

	public int InviteRewardCoins = 0;

	public int InviteRewardKarma = 5;

	private int pendingRewardCount;

	private bool isLoaded;

	private bool checkedInvitesThisSession;

	public string InviteCode { get; private set; }

	public bool HasBeenInvited { get; private set; }

	private void Awake()
	{
		Instance = this;
		InviteCode = string.Empty;
	}

	/// <summary>
	/// Once per session (and again after each resume) the server is asked for new successful
	/// invites, as soon as the save game is loaded and the server login is done. Rewards that were
	/// paid but not confirmed are confirmed instead of asking again, so they are never paid twice.
	/// </summary>
	private void Update()
	{
		if (!isLoaded || checkedInvitesThisSession || !HasInviteCode())
		{
			return;
		}
		if (ServerCommunicationController.Instance == null || !ServerCommunicationController.Instance.IsLoggedIn)
		{
			return;
		}
		checkedInvitesThisSession = true;
		if (pendingRewardCount > 0)
		{
			ServerCommunicationController.Instance.SendNumberOfReceivedRewards(pendingRewardCount);
		}
		else
		{
			ServerCommunicationController.Instance.GetNewRewardsForSuccessfullInvites();
		}
	}

	public bool HasInviteCode()
	{
		return !string.IsNullOrEmpty(InviteCode);
	}

	public void SetInviteCode(string inviteCode)
	{
		InviteCode = inviteCode;
		PlayerPrefs.SetString("InviteCode", inviteCode);
	}

	/// <summary>
	/// A code is sent to the server only if the player was not invited before and it is not empty
	/// and not the own code (compared without case).
	/// </summary>
	public void CheckEnteredInviteCode(string inviteCode)
	{
		if (HasBeenInvited)
		{
			MessageController.Instance.NewInviteCodeRedeemedErrorMessage();
			CloseDashboard();
			return;
		}
		if (string.IsNullOrEmpty(inviteCode) || inviteCode.Trim().ToUpper() == (InviteCode ?? string.Empty).ToUpper())
		{
			MessageController.Instance.NewInviteCodeInvalidErrorMessage();
			CloseDashboard();
			return;
		}
		ServerCommunicationController.Instance.SendUsedInviteCode(inviteCode.Trim().ToUpper());
	}

	public void ParseInviteCodeSendResponse(ServerResponseData responseData)
	{
		if (responseData.Status == ServerResponseStatus.InviteCodeValid)
		{
			HasBeenInvited = true;
			MessageController.Instance.NewWelcomePresentRewardMessage(GetRewards(WelcomeRewardCoins, WelcomeRewardKarma, 1));
		}
		else
		{
			MessageController.Instance.NewInviteCodeInvalidErrorMessage();
		}
		CloseDashboard();
	}

	/// <summary>
	/// The server answers friend/invited/new with {"data":{"count":n}}: the number of friends newly
	/// counted as invited. Each one pays the invite reward once; the number is then reported back
	/// (friend/invited/set) and kept as pending until the server confirms it (ResetPendingRewards).
	/// </summary>
	public void ParseGetNewInviteRewardsResponse(ServerResponseData responseData)
	{
		int count = 0;
		if (responseData.JsonData != null)
		{
			JSONObject countField = responseData.JsonData.GetField("count");
			if (countField != null)
			{
				count = (int)countField.n;
			}
		}
		if (count <= 0)
		{
			return;
		}
		pendingRewardCount += count;
		MessageController.Instance.NewInviteCodeInviteRewardMessage(GetRewards(InviteRewardCoins, InviteRewardKarma, count));
		ServerCommunicationController.Instance.SendNumberOfReceivedRewards(pendingRewardCount);
	}

	public void ResetPendingRewards()
	{
		pendingRewardCount = 0;
	}

	/// <summary>
	/// Opens the phone's share dialog with the own code in the localized text
	/// "InviteCode.Share.Message" (its &lt;InviteCode&gt; is replaced).
	/// </summary>
	public void ShareInviteCodeViaShareDialog()
	{
		if (!HasInviteCode())
		{
			MessageController.Instance.NewException(GameMessageType.InviteCodeShareCanceled);
			return;
		}
		string message = Localization.Get("InviteCode.Share.Message").Replace("<InviteCode>", InviteCode);

		AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
		intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
		intent.Call<AndroidJavaObject>("setType", "text/plain");
		intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", message);
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, Localization.Get("InviteCode.Main.ShareCode"));
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("startActivity", chooser);

		MessageController.Instance.NewException(GameMessageType.InviteCodeShared);
	}

	private List<Reward> GetRewards(int coins, int karma, int times)
	{
		List<Reward> rewards = new List<Reward>();
		if (coins > 0)
		{
			rewards.Add(new Reward(RewardType.Coins, coins * times));
		}
		if (karma > 0)
		{
			rewards.Add(new Reward(RewardType.Karma, karma * times));
		}
		return rewards;
	}

	private void CloseDashboard()
	{
		if (OnCloseDashboard != null)
		{
			OnCloseDashboard();
		}
	}

	#region ISaveController

	public void LoadValues(bool afterPause = false)
	{
		InviteCode = PlayerPrefs.GetString("InviteCode", string.Empty);
		HasBeenInvited = PlayerPrefs.GetInt("InviteCodeRedeemed", 0) == 1;
		pendingRewardCount = PlayerPrefs.GetInt("InvitePendingRewards", 0);
		checkedInvitesThisSession = false;
		isLoaded = true;
	}

	public void SaveValues()
	{
		PlayerPrefs.SetString("InviteCode", InviteCode ?? string.Empty);
		PlayerPrefs.SetInt("InviteCodeRedeemed", HasBeenInvited ? 1 : 0);
		PlayerPrefs.SetInt("InvitePendingRewards", pendingRewardCount);
	}

	public void SerializeValues(ref JSONObject json)
	{
		json.AddField("InviteCode", WWW.EscapeURL(PlayerPrefs.GetString("InviteCode", string.Empty)));
		json.AddField("InviteCodeRedeemed", PlayerPrefs.GetInt("InviteCodeRedeemed", 0));
		json.AddField("InvitePendingRewards", PlayerPrefs.GetInt("InvitePendingRewards", 0));
	}

	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("InviteCode"))
		{
			PlayerPrefs.SetString("InviteCode", WWW.UnEscapeURL(json.GetField("InviteCode").str));
		}
		if (json.HasField("InviteCodeRedeemed"))
		{
			PlayerPrefs.SetInt("InviteCodeRedeemed", (int)json.GetField("InviteCodeRedeemed").n);
		}
		if (json.HasField("InvitePendingRewards"))
		{
			PlayerPrefs.SetInt("InvitePendingRewards", (int)json.GetField("InvitePendingRewards").n);
		}
	}

	#endregion
}
