/*
 * Fetches the latest advert offer from the game server and tracks offers the player has opened
 * until the server reports a result and a reward can be paid. Refresh starts
 * CheckIfAppWasDownloaded, which polls the server for pending offers, raises
 * OnAppOfTheDayRewardOccured on success and drops resolved entries. It then chains into
 * GetAppData, which loads a fresh offer into Data. OpenAppOfTheDay opens the offer link and
 * records it in pendingCallbacks through AddCurrentAppAsCallback. SaveValues writes the pending
 * list and the downloaded flag to PlayerPrefs, and LoadValues reads them back before calling
 * Refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppOfTheDayController : MonoBehaviour, ISaveController
{
	/// <summary>
	/// Set in Awake to the most recently awakened controller; LoadValues calls Refresh through it.
	/// </summary>
	public static AppOfTheDayController Instance;
	
	/// <summary>
	/// The offer currently shown. CheckIfAppWasDownloaded replaces it with a new empty
	/// AppOfTheDayData before GetAppData runs, so fields missing from the response keep their
	/// defaults.
	/// </summary>
	public AppOfTheDayData Data;
	
	/// <summary>
	/// Cleared by Refresh. It becomes true again when GetAppData finishes parsing, when the poll
	/// hits a network error, or when an offer is added as pending.
	/// </summary>
	public bool Initialized;
	
	/// <summary>
	/// Offers the player has opened that still await a server result. Server offers match on
	/// AdvertID and OfferID, SponsorPay offers on RewardValue.
	/// </summary>
	private List<AppOfTheDayData> pendingCallbacks;
	
	/// <summary>
	/// True only when the freshly fetched Data passes ValidateCurrentAppOfTheDay; it is cleared
	/// once an offer is opened.
	/// </summary>
	public bool AppOfTheDayAvailable;
	
	/// <summary>
	/// Set when an offer is opened and persisted by SaveValues; a stored 1 makes the next
	/// LoadValues show the downloaded message.
	/// </summary>
	private bool isAppWasDownloaded;
	
	public delegate void AppOfTheDayRewardAction(List<Reward> rewards);
	/// <summary>
	/// Raised once per successful server check, with a one-item list holding the offer's reward
	/// type and value.
	/// </summary>
	public static event AppOfTheDayRewardAction OnAppOfTheDayRewardOccured;
	
	void Awake()
	{
		Instance = this;
		// The list must exist before Refresh or LoadValues runs; LoadValues replaces it when saved
		// data exists.
		pendingCallbacks = new List<AppOfTheDayData>();
	}
	
	public void Refresh()
	{
		Initialized = false;
		AppOfTheDayAvailable = false;
		isAppWasDownloaded = false;
		
		AppOfTheDayAvailable = false;
		isAppWasDownloaded = false;
		// Starts the chain CheckIfAppWasDownloaded then GetAppData; read Data only after
		// Initialized turns true.
		StartCoroutine(CheckIfAppWasDownloaded());
	}
	
	/// <summary>
	/// Opens the app of the day.
	/// </summary>
	public void OpenAppOfTheDay(AppOfTheDayData currentData)
	{
		// An incomplete offer is ignored, so nothing is opened or recorded.
		if (!ValidateCurrentAppOfTheDay(currentData))
			return;

		Application.OpenURL(Data.URL);
		
		AddCurrentAppAsCallback(currentData);
	}
	
	/// <summary>
	/// Gets the app data.
	/// </summary>
	/// <returns>
	/// The app data.
	/// </returns>
	private IEnumerator GetAppData()
	{
		// Sent as the os parameter; every platform other than iPhone, including the editor,
		// reports android.
		string system = "android";
		// check for iPhone...
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			system = "ios";
		
		// Without location data or network the coroutine stops before setting Initialized or
		// AppOfTheDayAvailable, so both stay false from Refresh.
		if (GPSInfo.Instance == null || GPSInfo.Instance.GetGPSData() == null || Application.internetReachability == NetworkReachability.NotReachable)
			yield break;
		
		// The query carries device id, platform, login token and locale fields. Language and
		// country names are URL-escaped, while language_short is appended as is.
		string callbackUrl = ServerCommunicationController.Instance.GetServerURL() + "advert/latest?"
			+ "device_id=" + SystemInfo.deviceUniqueIdentifier
			+ "&os=" + system
			+ "&language=" + WWW.EscapeURL(GPSInfo.Instance.GetGPSData().nameLanguage)
			+ "&oauth=" + ServerCommunicationController.Instance.LoginToken
			+ "&language_short=" + GPSInfo.Instance.GetGPSData().shortNameLanguage
			+ "&country=" + WWW.EscapeURL(GPSInfo.Instance.GetGPSData().countryName)
			+ "&country_short=" + WWW.EscapeURL(GPSInfo.Instance.GetGPSData().countryShortName);
		
		callbackUrl += "&unid=" + Helpers.GetAdvertisingIDAndroid();
		
		using (WWW www = new WWW(callbackUrl))
		{
			// Checks every 0.1 seconds until the request completes.
			while (!www.isDone)
				yield return new WaitForSeconds(0.1f);
			
			// A request error ends the coroutine with Data still empty, so no offer becomes
			// available.
			if (!string.IsNullOrEmpty(www.error))
				yield break;
			
			JSONObject appOfTheDayJson = new JSONObject(www.text, -2, false, false);
			
			// Tagging every fetched offer as Applift is what later makes AddCurrentAppAsCallback
			// send the click notification.
			Data.Source = AppOfTheDayData.AppOfTheDaySource.Applift;
			
			if (appOfTheDayJson.GetField("title") != null)
			{
				Data.Title = appOfTheDayJson.GetField("title").str;
			}
			if (appOfTheDayJson.GetField("trackLink") != null)
			{
				string link = appOfTheDayJson.GetField("trackLink").str;
				if (string.IsNullOrEmpty(link))
				{
					Data.URL = string.Empty;
				}
				else
				{
					Data.URL = link.Replace("\\", string.Empty);
				}
			}
			if (appOfTheDayJson.GetField("icon") != null)
			{
				string url = appOfTheDayJson.GetField("icon").str;
				if (string.IsNullOrEmpty(url))
				{
					Data.IconURL = string.Empty;
				}
				else
				{
					Data.IconURL = url.Replace("\\", string.Empty);
				}
			}
			if (appOfTheDayJson.GetField("showReward") != null)
			{
				Data.ShowReward = appOfTheDayJson.GetField("showReward").b;
			}
			
			JSONObject advertIDObj = appOfTheDayJson.GetField("advertId");
			if (advertIDObj != null)
			{
				Data.AdvertID = advertIDObj.str;
			}
			JSONObject offerIDObj = appOfTheDayJson.GetField("offerId");
			if (offerIDObj != null)
			{
				Data.OfferID = offerIDObj.str;
			}
			
			JSONObject rewardObj = appOfTheDayJson.GetField("reward");
			if (rewardObj != null)
			{
				// Only the first entry of the reward list is read.
				JSONObject rewartTypeValueObj = rewardObj.list[0];
				if (rewartTypeValueObj != null && rewartTypeValueObj.GetField("rewardType") != null && 
					rewartTypeValueObj.GetField("rewardValue") != null)
				{
					string rewardTypeString = rewartTypeValueObj.GetField("rewardType").str;
					
					int rewardValueInt;
					// rewardValue may arrive as a string or a number. A string that does not parse
					// yields 0, and a number is truncated, e.g. 12.9 becomes 12.
					if (rewartTypeValueObj.GetField("rewardValue").IsString)
					{
						int.TryParse(rewartTypeValueObj.GetField("rewardValue").str, out rewardValueInt);
					}
					else
					{
						rewardValueInt = (int)rewartTypeValueObj.GetField("rewardValue").n;
					}
					

					RewardType rewardType = RewardType.None;
    				// Any type name other than these three leaves RewardType.None.
    				switch(rewardTypeString)
					{
	    				case "karma":
							rewardType = RewardType.Karma;
							break;
						case "coins":
							rewardType = RewardType.Coins;
							break;
						case "xp":
							rewardType = RewardType.XP;
							break;
					}
						
					Data.RewardType = (int)rewardType;
					Data.RewardValue = rewardValueInt;
				}
			}
		}
		
		// Availability comes from the parsed Data; a missing title, link, icon, id or reward makes
		// it false.
		AppOfTheDayAvailable = ValidateCurrentAppOfTheDay(Data);
		
		Initialized = true;
	}
	
	/// <summary>
	/// Offline clicks are not recorded. Each AdvertID and OfferID pair is added once, and only
	/// Applift offers send a click notification. The flags then mark the offer as taken, so it no
	/// longer shows as available.
	/// </summary>
	public void AddCurrentAppAsCallback(AppOfTheDayData currentData)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return;
		
		if (!CurrentAppOfTheDayRequestAlreadyAdded(currentData))
		{
			pendingCallbacks.Add(currentData);
			
            if (currentData.Source == AppOfTheDayData.AppOfTheDaySource.Applift)
                StartCoroutine(NotifyServerThatUserClickedOnAppOfTheDay(currentData));
			
			isAppWasDownloaded = true;
			AppOfTheDayAvailable = false;
			Initialized = true;
		}
	}
	
	/// <summary>
	/// Scans the whole list and returns true if any pending entry has the same AdvertID and
	/// OfferID.
	/// </summary>
	public bool CurrentAppOfTheDayRequestAlreadyAdded(AppOfTheDayData currentData)
	{
		bool exist = false;
		for (int i = 0; i < pendingCallbacks.Count; i++)
		{
			AppOfTheDayData pendingData = pendingCallbacks[i];
			
			if (pendingData.AdvertID == currentData.AdvertID && pendingData.OfferID == currentData.OfferID)
			{
				exist = true;
			}
		}
		return exist;
	}
	
	/// <summary>
	/// Matches SponsorPay entries by reward value alone, so two SponsorPay offers with equal values
	/// count as the same request.
	/// </summary>
	public bool CurrentAppOfTheDayRequestFromSponsorPayAlreadyAdded(int rewardValue)
	{
		bool exist = false;
		for (int i = 0; i < pendingCallbacks.Count; i++)
		{
			AppOfTheDayData pendingData = pendingCallbacks[i];
			
			if (pendingData.Source == AppOfTheDayData.AppOfTheDaySource.SponsorPay && pendingData.RewardValue == rewardValue)
			{
				exist = true;
			}
		}
		return exist;
	}
	
	/// <summary>
	/// Removes only the first SponsorPay entry whose RewardValue matches; pendingCallbacks[0] is
	/// just the initial value until a match sets found. Returns false on an empty list or when
	/// nothing matches.
	/// </summary>
	public bool RemoveAppOfTheDayRequest(int rewardValue)
	{
		if (pendingCallbacks.Count <= 0)
			return false;
		
		bool found = false;
		AppOfTheDayData pendingDataToRemove = pendingCallbacks[0];
		for (int i = 0; i < pendingCallbacks.Count; i++)
		{
			AppOfTheDayData pendingData = pendingCallbacks[i];
			
			if (pendingData.Source == AppOfTheDayData.AppOfTheDaySource.SponsorPay && pendingData.RewardValue == rewardValue)
			{
				pendingDataToRemove = pendingData;
				found = true;
				break;
			}
		}
		
		if (found)
		{
			pendingCallbacks.Remove(pendingDataToRemove);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The WWW request is created and the coroutine ends without waiting for or reading its
	/// response.
	/// </summary>
	private IEnumerator NotifyServerThatUserClickedOnAppOfTheDay(AppOfTheDayData currentData)
	{
		string callbackUrl = ServerCommunicationController.Instance.GetServerURL() + "advert/" + currentData.AdvertID + "/clicked?"
			+ "device_id=" + SystemInfo.deviceUniqueIdentifier
			+ "&offer_id=" + currentData.OfferID
			+ "&oauth=" + ServerCommunicationController.Instance.LoginToken;
		
		string system = "android";
		// check for iPhone...
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			system = "ios";
		
		callbackUrl += "&device_type=" + system;
			
		new WWW(callbackUrl);
		
		yield break;
	}
	
	/// <summary>
	/// Resolves pending offers one after another, then continues with GetAppData unless a network
	/// error stops it early.
	/// </summary>
	private IEnumerator CheckIfAppWasDownloaded()
	{
		isAppWasDownloaded = false;
		
		if (pendingCallbacks.Count > 0)
			yield return null;

		List<AppOfTheDayData> removeCallbacks = new List<AppOfTheDayData>();
		for (int i=0; i<pendingCallbacks.Count; i++)
		{
			AppOfTheDayData data = pendingCallbacks[i];
			
			// SponsorPay entries are never polled here; they leave the list only through
			// RemoveAppOfTheDayRequest.
			if (data.Source == AppOfTheDayData.AppOfTheDaySource.SponsorPay)
				continue;
			
			string callbackUrl = ServerCommunicationController.Instance.GetServerURL() + "advert/latest/open?"
				+ "device_id=" + SystemInfo.deviceUniqueIdentifier
				+ "&advert_id=" + data.AdvertID
				+ "&offer_id=" + data.OfferID;
				
			callbackUrl += "&unid=" + Helpers.GetAdvertisingIDAndroid();
			
			using (WWW www = new WWW(callbackUrl))
			{
				while (!www.isDone)
					yield return new WaitForSeconds(0.1f);
				
				// A network error stops the whole poll, so no new app is fetched; removals
				// collected so far are still applied.
				if (!string.IsNullOrEmpty(www.error))
				{
					for (int j=0; j<removeCallbacks.Count; j++)
						pendingCallbacks.Remove(removeCallbacks[j]);
					Initialized = true;
					yield break;
				}
				
				JSONObject appOfTheDayJson = new JSONObject(www.text, -2, false, false);
				if (appOfTheDayJson.GetField("response") != null)
				{
					// On success the reward goes out through the event, the rewarded callback is
					// sent without waiting for a reply, and the entry is queued for removal.
					if (appOfTheDayJson.GetField("response").str == "success")
					{
						if (OnAppOfTheDayRewardOccured != null)
						{
							List<Reward> rewards = new List<Reward>();
							rewards.Add(new Reward((RewardType)data.RewardType, data.RewardValue));
							OnAppOfTheDayRewardOccured(rewards);
						}
						
						string callbackRewardUrl = ServerCommunicationController.Instance.GetServerURL() + "advert/callback/rewarded/" + data.AdvertID + "?"
							+ "device_id=" + SystemInfo.deviceUniqueIdentifier
							+ "&offer_id=" + data.OfferID;
						
						new WWW(callbackRewardUrl);
						
						// Removal waits until after the loop so the indices of pendingCallbacks
						// stay valid while iterating.
						removeCallbacks.Add(data);
						
						// convert the reward value to cents
						int rewardValueInCent = 0;
						// Worked example: 50 karma gives (int)(50 * 0.2f) = 10, and 5 coins gives
						// 5 * 20 = 100; every other type logs 0.
						if (data.RewardType == (int)RewardType.Karma)
							rewardValueInCent = (int)((float)data.RewardValue * 0.2f);
						if (data.RewardType == (int)RewardType.Coins)
							rewardValueInCent = data.RewardValue * 20;
						// XP is not converted
						
						Analytics.LogSale("YOUR_EVENT_TOKEN", "AppOfTheDay", data.Title, rewardValueInCent, "EUR", false, string.Empty);
					}
					// A failure drops the entry with no reward. Any other response, including
					// pending, keeps the entry for the next poll.
					if (appOfTheDayJson.GetField("response").str == "failure")
					{
						removeCallbacks.Add(data);
					}
					if (appOfTheDayJson.GetField("response").str == "pending")
					{
						Data = data;
					}
				}
			}
		}
		
		// Entries are removed by reference, so each one resolved in this pass leaves the list.
		for (int i=0; i<removeCallbacks.Count; i++)
		{
			pendingCallbacks.Remove(removeCallbacks[i]);
		}
		
		// Data stays empty until GetAppData parses a new response.
		Data = new AppOfTheDayData();
		
		StartCoroutine(GetAppData());
	}
	
	/// <summary>
	/// Rejects an offer that lacks a title, URL, icon URL, offer id or advert id, or whose reward
	/// type or value equals -1.
	/// </summary>
	public bool ValidateCurrentAppOfTheDay(AppOfTheDayData currentData)
	{
		if (string.IsNullOrEmpty(currentData.Title))
			return false;
		if (string.IsNullOrEmpty(currentData.URL))
			return false;
		if (string.IsNullOrEmpty(currentData.IconURL))
			return false;
		
		if (string.IsNullOrEmpty(currentData.OfferID))
			return false;
		if (string.IsNullOrEmpty(currentData.AdvertID))
			return false;
		
		if (currentData.RewardType == -1)
			return false;
		
		if (currentData.RewardValue == -1)
			return false;
		
		return true;
	}
	
	public void PrintOffer(AppOfTheDayData currentData)
	{
		DebugController.Log("Offer");
		DebugController.Log("Title: " + currentData.Title + " URL: " + currentData.URL + " IconURL: " + currentData.IconURL +
			" OfferID: " + currentData.OfferID + " AdvertID: " + currentData.AdvertID +
			" RewardType: " + currentData.RewardType + " RewardValue: " + currentData.RewardValue + 
			" Source: " + currentData.Source);
	}
	
	private void ShowMessagePanelThatAppWasDownloaded()
	{
		MessageController.Instance.NewException(GameMessageType.AppOfTheDayDownloaded);
	}
	
	/// <summary>
	/// Writes all pending offers as a JSON array under the AppOfDay key, with Source stored as its
	/// integer, plus the downloaded flag as 1 or 0. LoadValues reads back the same field names.
	/// </summary>
	public void SaveValues()
	{
		JSONObject jsonArray = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach(AppOfTheDayData data in pendingCallbacks)
		{
			JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
			
			json.AddField("advertID", data.AdvertID);
			json.AddField("offerID", data.OfferID);
			json.AddField("iconUrl", data.IconURL);
			json.AddField("url", data.URL);
			json.AddField("title", data.Title);
			json.AddField("showReward", data.ShowReward);
			json.AddField("rewardType", data.RewardType);
			json.AddField("rewardValue", data.RewardValue);
			json.AddField("sponsorPayPayout", data.SponsorPayPayout);
			json.AddField("source", (int)data.Source);
			
			jsonArray.Add(json);
		}
		
		PlayerPrefs.SetString("AppOfDay", jsonArray.ToString());
		PlayerPrefs.SetInt("isAppWasDownloaded", isAppWasDownloaded ? 1 : 0);
	}
	
	public void LoadValues(bool afterPause = false)
	{
		// Any value under the AppOfTheDay key is deleted without being read; saved offers are kept
		// under AppOfDay.
		string json = PlayerPrefs.GetString("AppOfTheDay");
		if (!string.IsNullOrEmpty(json)) PlayerPrefs.DeleteKey("AppOfTheDay");
		
		string appOfDayskJson = PlayerPrefs.GetString("AppOfDay", string.Empty);
		// The pending list is replaced only when saved data exists; otherwise the entries already
		// in memory remain.
		if (!string.IsNullOrEmpty(appOfDayskJson))
		{
			pendingCallbacks = new List<AppOfTheDayData>();
			
			JSONObject appOfDayJson = new JSONObject(appOfDayskJson, -2, false, false);
			for (int i = 0; i < appOfDayJson.list.Count; i++)
			{
				JSONObject appOfDayItem = appOfDayJson.list[i];
				
				AppOfTheDayData data = new AppOfTheDayData();
				
				JSONObject advertIDObj = appOfDayItem.GetField("advertID");
				if (advertIDObj != null)
				{
					data.AdvertID = advertIDObj.str;
				}
				JSONObject offerIDObj = appOfDayItem.GetField("offerID");
				if (offerIDObj != null)
				{
					data.OfferID = offerIDObj.str;
				}
				JSONObject iconUrlObj = appOfDayItem.GetField("iconUrl");
				if (iconUrlObj != null)
				{
					data.IconURL = iconUrlObj.str;
				}
				JSONObject urlObj = appOfDayItem.GetField("url");
				if (urlObj != null)
				{
					data.URL = urlObj.str;
				}
				JSONObject titleObj = appOfDayItem.GetField("title");
				if (titleObj != null)
				{
					data.Title = titleObj.str;
				}
				JSONObject showRewardObj = appOfDayItem.GetField("showReward");
				if (showRewardObj != null)
				{
					data.ShowReward = showRewardObj.b;
				}
				JSONObject rewardTypeObj = appOfDayItem.GetField("rewardType");
				if (rewardTypeObj != null)
				{
					// Numbers come back as floats and are truncated to int; Source is cast back
					// from the integer SaveValues wrote.
					data.RewardType = (int)rewardTypeObj.n;
				}
				JSONObject rewardValueObj = appOfDayItem.GetField("rewardValue");
				if (rewardValueObj != null)
				{
					data.RewardValue = (int)rewardValueObj.n;
				}
				JSONObject sponsorPayPayoutObj = appOfDayItem.GetField("sponsorPayPayout");
				if (sponsorPayPayoutObj != null)
				{
					data.SponsorPayPayout = (int)sponsorPayPayoutObj.n;
				}
				JSONObject sourceObj = appOfDayItem.GetField("source");
				if (sourceObj != null)
				{
					data.Source = (AppOfTheDayData.AppOfTheDaySource)(int)sourceObj.n;
				}

				pendingCallbacks.Add(data);
			}
		}
		
		// The stored flag is not cleared here; it stays until the next SaveValues writes the
		// current value.
		if (PlayerPrefs.GetInt("isAppWasDownloaded", 0) == 1)
		{
			isAppWasDownloaded = true;
			
			ShowMessagePanelThatAppWasDownloaded();
		}
		
		// Every load restarts the server check and refreshes the SponsorPay offerwall.
		Instance.Refresh();
		SponsorPayOfferwall.Instance.Refresh();
	}
	
	public void SerializeValues(ref JSONObject json)
	{
		// The saved JSON is URL-escaped so it can sit as a plain string field inside the outer
		// JSON.
		json.AddField("AppOfDay", WWW.EscapeURL(PlayerPrefs.GetString("AppOfDay", string.Empty)));
	}
	
	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("AppOfDay"))
		{
			// Only restores the PlayerPrefs string; the pending list is rebuilt when LoadValues
			// runs.
			PlayerPrefs.SetString("AppOfDay", WWW.UnEscapeURL(json.GetField("AppOfDay").str));
		}
	}
}
