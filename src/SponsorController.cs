/*
 * Connects the game to the SponsorPay plugin for offer walls, rewarded videos and interstitials,
 * and turns its coin-delta callbacks into rewards. Awake registers InitAwake with
 * LaunchController. InitAwake picks the credentials and user id, then sets isInitialized. After
 * that, Update or a resume calls StartSdk once the plugin instance exists. StartSdk subscribes the
 * handlers, starts the plugin and schedules the first coin and video-offer requests. Video and
 * offer-wall launches save the mute state and mute the game. The close callbacks unmute and
 * request coins, and OnSPDeltaOfCoinsReceived chooses the reward from the rewardFromMBE and
 * diamondReward flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SponsorPay;
using UnityEngine;

public class SponsorController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the last awakened instance; other code reaches the controller through it.
	/// </summary>
	public static SponsorController Instance;

	public delegate void SetSponsoringNoInternetConnectionHandler();

	/// <summary>
	/// Raised by OnSPDeltaOfCoinsRequestFailed, and only when at least one handler is attached.
	/// </summary>
	public static event SetSponsoringNoInternetConnectionHandler SetSponsoringNoInternetConnection;

	public string AppId = "YOUR_APP_ID";

	public string ApiKey = "YOUR_API_KEY";

	private string securityToken = "YOUR_SECURITY_TOKEN";

	private string userId = string.Empty;

	public bool _debug = true;

	/// <summary>
	/// Seconds StartSdk waits before both the first RequestNewCoins and the first RequestMBEOffers
	/// call.
	/// </summary>
	public float RequestForCoinsStartDelay = 2f;

	/// <summary>
	/// Passed to the plugin for both the video reward notification and the VCS notifications when
	/// the SDK starts.
	/// </summary>
	public bool ShowRewardNotification;

	private bool offerIsAvailable;

	private bool interstitialIsAvailable;

	/// <summary>
	/// Set at the end of InitAwake; Update does not start the SDK until it is true, so credentials
	/// and user id are chosen first.
	/// </summary>
	private bool isInitialized;

	/// <summary>
	/// Mute state saved just before an offer wall or video mutes the sound; the close callbacks
	/// unmute only when it was false, so a mute the user chose stays on.
	/// </summary>
	private bool isMuted;

	/// <summary>
	/// Currency name sent with every coin, offer wall and video offer request.
	/// </summary>
	private string customCurrencyName = "coins";

	private Player player;

	/// <summary>
	/// Keeps StartSdk from running twice; set in StartSdk and never cleared here.
	/// </summary>
	private bool sdkStarted;

	/// <summary>
	/// Set by StartMBEEngagement so the next coin delta is handled as a video reward; cleared after
	/// that delta, or when the video is aborted or fails.
	/// </summary>
	private bool rewardFromMBE;

	/// <summary>
	/// Selects the one-karma video reward over the plain video path; it is only set together with
	/// rewardFromMBE.
	/// </summary>
	private bool diamondReward;

	/// <summary>
	/// Divisor for the cost of sale: a delta of 832 coins gives 832 / 416 * 100 = 200 cents.
	/// </summary>
	private int exchangeRate = 416;

	/// <summary>
	/// Read lazily from SponsorPayPluginMonoBehaviour.PluginInstance. ShowInterstitialAd,
	/// StartMBEEngagement, RequestNewCoins and the offer wall call it directly, so they need it set
	/// first.
	/// </summary>
	private SponsorPayPlugin sponsorPayPlugin;

	public string UserId
	{
		get
		{
			return this.userId;
		}
		set
		{
			this.userId = value;
		}
	}

	private void Awake()
	{
		// InitAwake runs when LaunchController raises InitAwake; until then isInitialized stays
		// false and the SDK is not started.
		SponsorController.Instance = this;
		LaunchController.InitAwake += new LaunchController.OnInitAwakeHandler(this.InitAwake);
	}

	/// <summary>
	/// Sends the unique id to Flurry, finds the Player by tag, picks a credential set from BuildId
	/// and uses the same unique id as the SDK user id.
	/// </summary>
	private void InitAwake()
	{
		FlurryController.SetUserId(Helpers.GetUniqueID());

		GameObject playerControllerGO = GameObject.FindGameObjectWithTag("PlayerController");
		if ( playerControllerGO != null )
		{
			player = playerControllerGO.GetComponent<Player>();
		}

		// Builds whose id contains this marker use the alternate app id, key and token; all others
		// use the default set.
		if (LaunchController.Instance.BuildId.Contains("_Hi_Frog_"))
		{
			this.AppId = "YOUR_ALT_APP_ID";
			this.ApiKey = "YOUR_ALT_API_KEY";
			this.securityToken = "YOUR_ALT_SECURITY_TOKEN";
		}
		else
		{
			this.AppId = "YOUR_APP_ID";
			this.ApiKey = "YOUR_API_KEY";
			this.securityToken = "YOUR_SECURITY_TOKEN";
		}
		this.userId = Helpers.GetUniqueID();
		// If the PlayerController object is missing, the error is logged and initialization still
		// completes, with player keeping its earlier value.
		try
		{
			player = GameObject.FindGameObjectWithTag("PlayerController").GetComponent<Player>();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
			Debug.LogError("Error: Unable to find Player in SponsorController.cs, using " + LaunchController.Instance.BuildId + " methode");
		}
		isInitialized = true;
	}

	/// <summary>
	/// Adds the handlers with +=; StartSdk calls this and sdkStarted stops StartSdk from running
	/// again, so the handlers are added once.
	/// </summary>
	private void SubscribeToDelegates()
	{
		if (_debug) GuiTextDebug.Debug("Register Delegates...");

		if (sponsorPayPlugin == null)
		{
			GuiTextDebug.Debug("Unable to Subscribe to Delegates, because SponsorPay instance not set!");
			return;
		}

		// never overwrite delegates - you want to add them!
		// this is done with += instead of =

		// For Delta of Coins Response (when new coins are requested)
		sponsorPayPlugin.OnDeltaOfCoinsReceived += OnSPDeltaOfCoinsReceived;
		sponsorPayPlugin.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;

		// For Offers Response (existing of apper offers)
		sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
		sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;

		//for Interstitials
		sponsorPayPlugin.OnInterstitialRequestResponseReceived += OnSPInterstitialResponseReceived;
		sponsorPayPlugin.OnInterstitialRequestErrorReceived += OnSPInterstitialErrorReceived;

		// For NativeException
		sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;

		// All OnXResultReceivedDelegates
		sponsorPayPlugin.OnOfferWallResultReceived += OnOFWResultReceived;
		sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;

		if (_debug) GuiTextDebug.Debug("Successfull subscribed to Delegates!");
	}

	/// <summary>
	/// Removes the handlers that SubscribeToDelegates added, re-reading the plugin instance first
	/// so it detaches from the current one.
	/// </summary>
	private void UnSubscribeFromDelegates()
	{
		if (_debug) GuiTextDebug.Debug("De-Register Delegates...");

		this.sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		if (sponsorPayPlugin == null)
		{
			GuiTextDebug.Debug("Unable to Un-Subscribe from Delegates, because SponsorPay instance not set!");
			return;
		}
		// For Delta of Coins Response (when new coins are requested)
		sponsorPayPlugin.OnDeltaOfCoinsReceived -= OnSPDeltaOfCoinsReceived;
		sponsorPayPlugin.OnDeltaOfCoinsRequestFailed -= OnSPDeltaOfCoinsRequestFailed;

		// For Offers Response (existing of apper offers)
		sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnSPBrandEngageResponseReceived;
		sponsorPayPlugin.OnBrandEngageRequestErrorReceived -= OnSPBrandEngageErrorReceived;

		//for Interstitials
		sponsorPayPlugin.OnInterstitialRequestResponseReceived -= OnSPInterstitialResponseReceived;
		sponsorPayPlugin.OnInterstitialRequestErrorReceived -= OnSPInterstitialErrorReceived;

		// For NativeException
		sponsorPayPlugin.OnNativeExceptionReceived -= OnNativeExceptionReceivedFromSDK;

		// For OnXxxResultReceived-Delegates
		sponsorPayPlugin.OnOfferWallResultReceived -= OnOFWResultReceived;
		sponsorPayPlugin.OnBrandEngageResultReceived -= OnMBEResultReceived;

		if (_debug) GuiTextDebug.Debug("Successfull un-subscribed from Delegates!");
	}

	private void Update()
	{
	
		// Polls each frame until the SDK starts; once sdkStarted is true this does nothing.
		if(isInitialized && sdkStarted==false)
		{
			if (sponsorPayPlugin == null)
			{
				sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
			}

			if (sponsorPayPlugin != null)
			{
				StartSdk();			
			}
		}
	}

	/// <summary>
	/// Offer wall close callback: restores sound unless it was muted before launch, then counts the
	/// special task.
	/// </summary>
	public void OnOFWResultReceived(string message)
	{
		if (_debug) GuiTextDebug.Debug(Time.time + "| OnOFWResultReceived(Message: " + message + ")");

		if (!isMuted)
		{
			SoundController.Instance.UnMute();
		}

		// i made an OFW - this is my task
		TaskQuestController.Instance.CheckTask(TaskType.Special, 4);

		// "0" means the offer wall was NOT launched and we dont need to check for reward transactions
		if (!message.Equals("0"))
		{
			if (_debug) GuiTextDebug.Debug(Time.time + "| OFW was launched, so check for new Coins to deliver");
			RequestNewCoins();
		}
	}

	/// <summary>
	/// The rewards branch on rewardFromMBE and diamondReward, which StartMBEEngagement set before
	/// the video. Both flags are cleared at the end, except on the repeat-transaction early return.
	/// </summary>
	public void OnSPDeltaOfCoinsReceived(double deltaOfCoins, string lastTransactionId)
	{
		// Example: a delta of 50 outside the tutorial with neither flag set gives
		// appOfTheDayReqCoin 2; if such an app-of-the-day request is pending, the user gets 2
		// karma, otherwise 50 coins.
		if (_debug) GuiTextDebug.Debug(Time.time + " | OnSPDeltaOfCoinsReceived(" + deltaOfCoins + "," + lastTransactionId + ")");

		DebugController.Log("SponsorPay: Enter OnSPDeltaOfCoinsReceived() deltaOfCoins: " + deltaOfCoins + " from lastTransactionId: " + lastTransactionId);

		// calculate costOfSale
		int costOfSaleInCent = (int) ( deltaOfCoins / exchangeRate * 100 );

		// a transaction already handled as video reward must not be rewarded again
		string lastMBEtransactionID = PlayerPrefs.GetString("MBETransactionID");
		
		// A matching stored id only logs the sale again and grants nothing.
		if( lastMBEtransactionID == lastTransactionId)
		{
			Analytics.LogSale("ljd2oo", "SponsorPayTimebreakerVideoSkip", lastTransactionId, costOfSaleInCent, "EUR", false, string.Empty );
			return;	
		}

		// great - we can save it now & reward
		if( rewardFromMBE == true && diamondReward == false )
		{
			// A plain video stores this id so the same delta is not paid twice, and it grants no
			// coins; its reward is the energy recovered in OnMBEResultReceived. diamondReward is
			// already false here.
			PlayerPrefs.SetString("MBETransactionID", lastTransactionId );
			Analytics.LogSale("ljd2oo", "SponsorPayTimebreakerVideoSkip", lastTransactionId, costOfSaleInCent, "EUR", false, string.Empty );
			rewardFromMBE = false;
			return;	
		}

		// A zero or negative delta grants nothing and skips the session counter; only the flags
		// are cleared below.
		if (deltaOfCoins > 0)
		{
			DebugController.Log("SponsorPay: Check if in tutorial (checkpoint: " + FirstThreeMinutesController.Instance.CurrentCheckPoint + ")" );
			//Tutorial
			if (FirstThreeMinutesController.Instance.IsInTutorial())
			{
				// Returning here skips the reward; the flags are cleared as at the end.
				rewardFromMBE = false;
				diamondReward = false;
				return;
			}

			// Diamond video: the reward is one karma, whatever the size of the delta.
			if (rewardFromMBE && diamondReward)
			{
				List<Reward> rewards = new List<Reward>();
				Reward r = new Reward(RewardType.Karma, 1);
				rewards.Add(r);
				MessageController.Instance.NewVideoReward(rewards);
				// TAG video-free-credits | 9 | SponsorPay
				Analytics.LogSale("doodjr", "SponsorPayVideoFreeCredits", lastTransactionId, costOfSaleInCent, "EUR", false, string.Empty );
			}
			else
			{
				// Truncates the delta, divides by 25, rounds up and clamps to 1..10: 60 coins give
				// ceil(2.4) = 3, 10 coins give 1, and 400 coins give 16, clamped to 10.
				int appOfTheDayReqCoin = (int)Mathf.Clamp(Mathf.Ceil((int)deltaOfCoins / 25f), 1f, 10f);

				// When an app-of-the-day request of that size is recorded, the reward is that many
				// karma and the request is removed; otherwise the whole delta is paid as coins.
				if (AppOfTheDayController.Instance.CurrentAppOfTheDayRequestFromSponsorPayAlreadyAdded(appOfTheDayReqCoin))
				{
					List<Reward> rewards = new List<Reward>();
					Reward r = new Reward(RewardType.Karma, appOfTheDayReqCoin);
					rewards.Add(r);
                    MessageController.Instance.NewSponsorReward(rewards);
                    AppOfTheDayController.Instance.RemoveAppOfTheDayRequest(appOfTheDayReqCoin);

					// TAG app-of-the-day | 8 | SponsorPay
					Analytics.LogSale("yh2mhm", "SponsorPayAppOfTheDay", lastTransactionId, costOfSaleInCent, "EUR", false, string.Empty );
				}
				else
				{
                    List<Reward> rewards = new List<Reward>();
                    Reward r = new Reward(RewardType.Coins, (int)deltaOfCoins);
                    rewards.Add(r);
                    MessageController.Instance.NewSponsorReward(rewards);

					// TAG offer-wall | 33 | SponsorPay
					Analytics.LogSale("ygwrko", "SponsorPayOfferWall", lastTransactionId, costOfSaleInCent, "EUR", false, string.Empty );
				}
			}
			// Adds the raw delta to this session's SponsorPay gain on every rewarded path,
			// including the karma ones.
			player.CoinGainPerSession.SponsorPay += (float)deltaOfCoins;
		}
		rewardFromMBE = false;
		diamondReward = false;
	}

	public void OnSPDeltaOfCoinsRequestFailed(RequestError error)
	{
		// Logs the failure, then raises SetSponsoringNoInternetConnection so listeners can react.
		if (_debug) GuiTextDebug.Debug("SponsorPay: OnSPDeltaOfCoinsRequestFailed() | Error: " + string.Format("Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}", error.Type, error.Code, error.Message) + ")");

		Analytics.LogError("SponsorPay.NativeSDKException", error.ToString(), false);

		if( SponsorController.SetSponsoringNoInternetConnection != null )
		{
			SponsorController.SetSponsoringNoInternetConnection();
		}
	}

	public void OnSPBrandEngageResponseReceived(bool offersAvailable)
	{

		if (_debug) GuiTextDebug.Debug("OnSPBrandEngageResponseReceived() - " + (offersAvailable ? "Offers are available" : "No offers"));
		// Video offers count as available only while LaunchController reports SupportActive;
		// otherwise the flag is forced false whatever the plugin reports.
		if(LaunchController.Instance.SupportActive)
		{
			this.offerIsAvailable = offersAvailable;
		}
		else
		{
			this.offerIsAvailable = false;
		}
		DebugController.Log("offer is available: " + offerIsAvailable);
	}

	public void OnSPBrandEngageErrorReceived(string message)
	{
		if (_debug) GuiTextDebug.Debug("SponsorPay: OnSPBBrandEngageResponseReceived(Error: " + message + ")");
		Analytics.LogError("SponsorPay.BrandEngageErrorReceived", message, false);
	}

	public void OnSPInterstitialResponseReceived(bool adsAvailable)
	{
		// Stores the plugin's answer for IsInterstitialAvailable; the error callback below leaves
		// the flag unchanged.
		if (adsAvailable== true)
		{
			this.interstitialIsAvailable = true;
		}
		else 
		{
			this.interstitialIsAvailable = false;
		}
		
	}
	

	public void OnSPInterstitialErrorReceived(string errorMessage)
	{
		DebugController.Log("InterstitialError");

	}


	public void OnNativeExceptionReceivedFromSDK(string message)
	{
		if (_debug) GuiTextDebug.Debug(Time.time + " | OnNativeExceptionReceivedFromSDK(Error: " + message + ")");
		Analytics.LogError("SponsorPay.NativeSDKException", message, false);
	}

	/// <summary>
	/// Video close callback. On CLOSE_FINISHED it requests coins, which then pays the diamond
	/// reward or stores the transaction id. CLOSE_ABORTED and ERROR clear both flags and reset the
	/// timebreaker skip, so no reward follows. Every branch fetches fresh offers. Any other message
	/// only unmutes.
	/// </summary>
	public void OnMBEResultReceived(string message)
	{
		if (_debug) GuiTextDebug.Debug("SponsorPay: OnMBEResultReceived(Message: " + message + ")");

		DebugController.Log("OnMBEResultReceived: " + message);
		if (!isMuted)
		{
			SoundController.Instance.UnMute();
		}

		if (message.Equals("CLOSE_FINISHED"))
		{
			// Diamond videos skip the energy recovery, because their reward comes from the coin
			// delta. With MaxEnergyValue 100 the first argument is 50.
			if( !diamondReward && NeedController.Instance != null && TimebreakerController.Instance != null )
			{
				DebugController.Log("### OnMBEResultReceived - RecoverEnergyAndActivateUI" );
				NeedController.Instance.RecoverEnergyAndActivateUI(TimebreakerController.Instance.MaxEnergyValue / 2, 0.5f );
			}

			RequestNewCoins();
			RequestMBEOffers();
		}
		else if (message.Equals("CLOSE_ABORTED"))
		{
			// we have skipped - lets tell TimebreakerController
			// which was still waiting for some information after MBE closing...
			if( TimebreakerController.Instance != null )
			{
				// Reset to false because the video did not finish.
				TimebreakerController.Instance.UserSkippedTimebreakerByVideo = false;
			}
			
			rewardFromMBE = false;
			diamondReward = false;
			
			RequestMBEOffers();
		}
		else if (message.Equals("ERROR"))
		{
			if( TimebreakerController.Instance != null )
			{
				TimebreakerController.Instance.UserSkippedTimebreakerByVideo = false;
			}
			rewardFromMBE = false;
			diamondReward = false;

			RequestMBEOffers();
		}
	}

	/// <summary>
	/// Requires the plugin to be set by StartSdk first.
	/// </summary>
	public void ShowInterstitialAd()
	{
		this.sponsorPayPlugin.ShowInterstitialAd();
	}

	private void ShowMBERewardNotification(bool showRewardNotification)
	{
		this.sponsorPayPlugin.ShowBrandEngageRewardNotification(showRewardNotification);
	}
	
	private void ShowVCSNotifications(bool showRewardNotification)
	{
		this.sponsorPayPlugin.ShowVCSNotifications(showRewardNotification);
	}
	
	/// <summary>
	/// Runs once the plugin is found. It subscribes the handlers and starts the plugin with the
	/// chosen app id, user id and token. It then applies the notification setting, marks sdkStarted
	/// and requests interstitials, coins and offers.
	/// </summary>
	private void StartSdk()
	{
		if (_debug) GuiTextDebug.Debug(Time.time + " | Starting SponsorPay SDK...");

		if (sponsorPayPlugin == null)
		{
			if (_debug) GuiTextDebug.Debug("SponsorPay Plugin is null at StartSdk(), search!");
			sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		}


		if (sponsorPayPlugin != null )
		{

			this.SubscribeToDelegates();

			if (_debug) GuiTextDebug.Debug("Start SponsorSDK with appId = " + this.AppId + " userId = " + this.userId);

			this.sponsorPayPlugin.Start(this.AppId,this.userId,this.securityToken);

			if(_debug) DebugController.Log("Set RewardNotification to " + ShowRewardNotification);
			this.ShowMBERewardNotification(ShowRewardNotification);
			this.ShowVCSNotifications(ShowRewardNotification);

			// Once set, Update and OnApplicationPause no longer call StartSdk.
			sdkStarted = true;

			this.RequestInterstitialAds();

			if (_debug)
			{
				this.sponsorPayPlugin.EnableLogging(true);
				GuiTextDebug.Debug("SDK started successfull, requesting new coins in 2s!");
			}

			// Invoke finds these methods by name after RequestForCoinsStartDelay seconds, so
			// renaming either one stops these first requests without a compile error.
			this.Invoke("RequestNewCoins", RequestForCoinsStartDelay);
			this.Invoke("RequestMBEOffers", RequestForCoinsStartDelay);
		}
		else if(_debug)
		{
			GuiTextDebug.Debug(Time.time + " | SponsorPay plugin is null at StartSdk... skip!");
		}
	}

	/// <summary>
	/// Defers the launch through LaunchOfferWallWithWait.
	/// </summary>
	public void LaunchOfferwall()
	{
		if (_debug) GuiTextDebug.Debug(Time.time + " | LauchOfferwall called!");	
		StartCoroutine(LaunchOfferWallWithWait());
	}

	/// <summary>
	/// Asks for video offers in customCurrencyName; the answer arrives in
	/// OnSPBrandEngageResponseReceived. Does nothing before the plugin is found.
	/// </summary>
	public void RequestMBEOffers()
	{
		if( sponsorPayPlugin != null )
		{
			sponsorPayPlugin.RequestBrandEngageOffers(customCurrencyName, false);
		}
	}


	/// <summary>
	/// The flags set here decide the reward in OnSPDeltaOfCoinsReceived; a false argument does not
	/// clear diamondReward, and only the callbacks clear it.
	/// </summary>
	public void StartMBEEngagement( bool withDiamondReward )
	{
		rewardFromMBE = true;

		if (withDiamondReward)
		{
			diamondReward = true;
		}

		// Saves the mute state before muting, so OnMBEResultReceived restores sound only if it was
		// on.
		isMuted = SoundController.Instance.isMuted;
		SoundController.Instance.Mute();

		this.sponsorPayPlugin.StartBrandEngage();
	}

	/// <summary>
	/// The answer arrives in OnSPInterstitialResponseReceived; does nothing before the plugin is
	/// found.
	/// </summary>
	public void RequestInterstitialAds()
	{
		if (sponsorPayPlugin == null)
		{
			return;
		}
		this.sponsorPayPlugin.RequestInterstitialAds();
	}


	/// <summary>
	/// The result arrives in OnSPDeltaOfCoinsReceived or OnSPDeltaOfCoinsRequestFailed; StartSdk
	/// also calls this by name through Invoke.
	/// </summary>
	private void RequestNewCoins()
	{
		if (_debug) GuiTextDebug.Debug(Time.time + " | Request new Coins called");
		this.sponsorPayPlugin.RequestNewCoins(this.customCurrencyName);
	}

	/// <summary>
	/// Waits half a second, saves the mute state and mutes, then opens the wall;
	/// OnOFWResultReceived unmutes when it closes.
	/// </summary>
	private IEnumerator LaunchOfferWallWithWait()
	{
		yield return new WaitForSeconds(0.5f);

		isMuted = SoundController.Instance.isMuted;
		SoundController.Instance.Mute();

		this.sponsorPayPlugin.LaunchOfferWall(this.customCurrencyName);

	}


	void OnApplicationPause(bool pause)
	{
		// On resume, starts the SDK if it has not started yet; unlike Update, this path does not
		// wait for isInitialized.
		if (pause==false)
		{
			if (_debug) GuiTextDebug.Debug(Time.time + " | OnApp.Pause(false) check Coins from OFW");

			// check if we have lost our sponsorpay instance
			// then start a new instance
			if(!sdkStarted)
			{
				if (sponsorPayPlugin == null)
				{
					sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
				}
				
				if (sponsorPayPlugin != null)
				{
					StartSdk();			
				}
			}
		}
	}

    /// <summary>
    /// Lets other code override the value set by OnSPBrandEngageResponseReceived.
    /// </summary>
    public void SetOfferAvailable(bool isAvailable)
    {
        offerIsAvailable = isAvailable;
    }

	public bool OfferIsAvailable()
	{
		return offerIsAvailable;
	}

	public bool IsInterstitialAvailable()
	{
		return this.interstitialIsAvailable;

	}

	
	/// <summary>
	/// Needs success, transaction.deltaOfCoins and transaction.ltid. A missing field, a null
	/// message or a parse exception logs and returns null. Example:
	/// {"success":true,"transaction":{"deltaOfCoins":10,"ltid":"a"}} gives Success true, DeltaCoins
	/// 10 and Ltid "a".
	/// </summary>
	private VCSResponse ParseVCSResponse(string message)
	{
		
		if (_debug) GuiTextDebug.Debug("Parsing JsonMessage: " + message);
		
		try
		{
			if (message != null)
			{
				JSONObject jsonObject = new JSONObject(message);

				VCSResponse response = new VCSResponse(); 
				
				if (jsonObject.HasField("success"))
				{
					response.Success = jsonObject.GetField("success").b;
				}
				else
				{
					DebugController.Log("ERROR in ParseVCSResponse(string message) - message has no Field 'success'");
					return null;
				}
				
				if (jsonObject.HasField("transaction"))
				{
					JSONObject subJsonObject = jsonObject.GetField("transaction");
					
					if (subJsonObject.HasField("deltaOfCoins"))
					{
						response.Transaction.DeltaCoins = subJsonObject.GetField("deltaOfCoins").n;
					}
					else
					{
						DebugController.Log("ERROR in ParseVCSResponse(string message) - message has no Field 'transaction.deltaOfCoins'");
						return null;
					}
					
					if (subJsonObject.HasField("ltid"))
					{
						response.Transaction.Ltid = subJsonObject.GetField("ltid").str;
						
						return response; 
					}
					DebugController.Log("ERROR in ParseVCSResponse(string message) - message has no Field 'transaction.ltid'");
					return null;
				}
				DebugController.Log("ERROR in ParseVCSResponse(string message) - message has no Field 'transaction'");
				return null;
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
			GuiTextDebug.DebugWarning("Error while Parsing VCSResonse-JSON-Object, you fucked it up!");
			return null;
		}
		
		DebugController.Log("ERROR in ParseVCSResponse(string message) - message is null, unable to parse");
		return null;
	}
	
	/// <summary>
	/// The constructor creates an empty Transaction so the parser can fill its fields directly.
	/// </summary>
	private class VCSResponse
	{
		public bool Success;
		public Transaction Transaction;
		
		public VCSResponse()
		{
			this.Success = false;
			this.Transaction = new Transaction();
		}
	}
	
	/// <summary>
	/// Coin delta and transaction id read from the reply's transaction object.
	/// </summary>
	private class Transaction
	{
		public double DeltaCoins;
		public string Ltid;
		
		public Transaction()
		{
			this.DeltaCoins = 0;
			this.Ltid = "";
		}
	}
}
