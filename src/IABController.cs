/*
 * Manages in-app purchases on Android and Apple: starting a purchase, handling the store's
 * completion, failure and receipt callbacks, granting the bought content to the player, and
 * re-granting content from owned purchases that the player no longer has. Store events come in
 * through the handlers registered in OnEnable. Each outcome is routed either to ApplyItem, which
 * grants coins, karma, items and ad removal and then saves, or to SetIABFeedback, which records
 * the result and opens the feedback GUI. Restores fill a queue that Update works through one item
 * per frame. After each item the flag is re-armed only when the feedback GUI closes, so items are
 * granted one at a time with feedback between them. Owned non-consumable ids are kept in
 * PlayerPrefs as a JSON array through the ISaveController methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IABController : MonoBehaviour, ISaveController
{
	/// <summary>
	/// Singleton reference set in Awake; the last instance to wake replaces it.
	/// </summary>
	public static IABController Instance;
	/// <summary>
	/// Raised from ApplyItem with the product id after content has been granted and saved, for both
	/// fresh purchases and redeliveries.
	/// </summary>
	public delegate void OnInappItemPurchasedHandler(string productId);
	public static event OnInappItemPurchasedHandler OnInappItemPurchased;

	/// <summary>
	/// True while the redelivery queue is being worked through; StartRedeliverIabItemsNow only
	/// re-arms Update while this is set.
	/// </summary>
	public bool IsRestoringPurchases { get; private set; }
	/// <summary>
	/// Counts product ids still waiting in the redelivery queue; Update ends restore mode when this
	/// reaches zero.
	/// </summary>
	public int NumberOfItemsToRestoreInQueue
	{
		get { return reportedOwnedIabTtemsToRedeliver.Count; }
	}

	/// <summary>
	/// Product id of the purchase in progress. The receipt-posted and failed-to-post callbacks
	/// carry no id, so they rely on this value. Failure and cancel paths reset it to empty.
	/// </summary>
	private string tryToPurchase = string.Empty;

	/// <summary>
	/// Set by LaunchController's InitAwake event; until then IsUserOwningContentFromIabPurchase
	/// answers false for every product.
	/// </summary>
	private bool isInitialized = false;

	/// <summary>
	/// When true, content is granted only after the receipt callbacks come back, and buttons stay
	/// locked in the meantime; when false, content is granted straight from the purchase-completed
	/// callback.
	/// </summary>
	public bool ForceServerVerification = false;
	public bool _debug = false;
	/// <summary>
	/// Set to Android in OnEnable. Purchase, GetItemPrice and Consume throw for any platform other
	/// than Android or Apple.
	/// </summary>
	private Enums.Platform platform = Enums.Platform.Unknown;
	public List<IABItem> DefaultIABItems;
	public List<IABItem> GemToCoinItems;
	public bool RestorePurchasesOnAndroid = false;

	private RecoverGameDataController recoverGameDataController;
	private bool iabSupported = false;
	/// <summary>
	/// One-shot trigger read by Update: each time it is set, at most one queued product is
	/// redelivered before it is cleared again.
	/// </summary>
	private bool canRedeliverOwnedIabItems = false;
	/// <summary>
	/// Queue of product ids whose content must be granted again, filled by the integrity check and
	/// by owned-item reports; duplicates are never added.
	/// </summary>
	private List<string> reportedOwnedIabTtemsToRedeliver = new List<string>();
	/// <summary>
	/// Ids of special purchases the player owns; persisted by SaveValues and read back by
	/// LoadValues.
	/// </summary>
	private List<string> ownedPersisitentIabItems = new List<string>();

	private IabResult lastPurchase;
	private bool lastPurchaseWasSuccessful = false;

	/// <summary>
	/// JSON array of {transaction_id, package_name} objects appended by Purchase, searched by
	/// GetTransactionID for the server updates.
	/// </summary>
	private JSONObject jsonArrayPackageTransactionID;

	/// <summary>
	/// Stored in PlayerPrefs as 1 or 0, so it survives restarts; Start reads it to switch ads off
	/// on launch.
	/// </summary>
	public bool IsAddFree
	{
		get { return PlayerPrefs.GetInt("IsAdFree", 0) == 1; }
		private set { PlayerPrefs.SetInt("IsAdFree", value ? 1 : 0); }
	}

	/// <summary>
	/// Registers for LaunchController's InitAwake and touches GoogleIAB.Instance() early, so the
	/// plugin exists before any purchase call.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad(this);
		LaunchController.InitAwake += InitAwake;

		GoogleIAB.Instance();
	}

	/// <summary>
	/// Sets up the transaction array here, so Purchase must not be called before Start has run.
	/// </summary>
	void Start ()
	{
		if (IsAddFree && LaunchController.Instance)
			LaunchController.Instance.SetAdsOff();

		jsonArrayPackageTransactionID = new JSONObject(JSONObject.Type.ARRAY);
	}

	/// <summary>
	/// Marks the app as initialized, which enables the ownership checks.
	/// </summary>
	void InitAwake ()
	{
		isInitialized = true;
	}

	/// <summary>
	/// Subscribes every Google billing callback; OnDisable removes the same set, so the two lists
	/// must be kept in step.
	/// </summary>
	void OnEnable ()
	{
		platform = Enums.Platform.Android;
		if (_debug)
			DebugController.Log("* Android Platform! *");

		GoogleIABAgent.OnBillingSupported += OnGoogleBillingSupported;
		GoogleIABAgent.OnSubscriptionSupported += OnSubscriptionSupported;
		GoogleIABAgent.OnItemDataReady += OnItemDataReady;
		GoogleIABAgent.OnItemDataFailed += OnItemDataFailed;
		GoogleIABAgent.OnOwnedItemReported += OnOwnedItemReported;
		GoogleIABAgent.OnPurchaseCompleted += OnGooglePurchaseCompleted;
		GoogleIABAgent.OnPurchaseFailed += OnPurchaseFailed;
		GoogleIABAgent.OnPurchaseCancelled += OnPurchaseCancelled;
		GoogleIABAgent.OnItemAlreadyOwned += OnItemAlreadyOwned;
		GoogleIABAgent.OnPurchaseCancelledByGoogle += OnPurchaseCancelledByGoogle;
		GoogleIABAgent.OnItemConsumed += OnItemConsumed;
		GoogleIABAgent.OnItemFailedToConsume += OnItemFailedToConsume;
		GoogleIABAgent.OnReceiptPosted += OnGoogleReceiptPosted;
		GoogleIABAgent.OnFailedToPostReceipt += OnFailedToPostReceipt;
	}

	void OnDisable ()
	{
		GoogleIABAgent.OnBillingSupported -= OnGoogleBillingSupported;
		GoogleIABAgent.OnSubscriptionSupported -= OnSubscriptionSupported;
		GoogleIABAgent.OnItemDataReady -= OnItemDataReady;
		GoogleIABAgent.OnItemDataFailed -= OnItemDataFailed;
		GoogleIABAgent.OnOwnedItemReported -= OnOwnedItemReported;
		GoogleIABAgent.OnPurchaseCompleted -= OnGooglePurchaseCompleted;
		GoogleIABAgent.OnPurchaseFailed -= OnPurchaseFailed;
		GoogleIABAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
		GoogleIABAgent.OnItemAlreadyOwned -= OnItemAlreadyOwned;
		GoogleIABAgent.OnPurchaseCancelledByGoogle -= OnPurchaseCancelledByGoogle;
		GoogleIABAgent.OnItemConsumed -= OnItemConsumed;
		GoogleIABAgent.OnItemFailedToConsume -= OnItemFailedToConsume;
		GoogleIABAgent.OnReceiptPosted -= OnGoogleReceiptPosted;
		GoogleIABAgent.OnFailedToPostReceipt -= OnFailedToPostReceipt;
	}

	/// <summary>
	/// Walks the saved special purchases and queues for redelivery every id whose content the
	/// player does not fully have, dropping it from the owned list. The method returns true when
	/// the queue is non-empty, which also counts entries queued earlier.
	/// </summary>
	private bool CheckItemInpappPurchaseIntegrity ()
	{
		if (ownedPersisitentIabItems.Count > 0)
		{
			for (int i = 0; i < ownedPersisitentIabItems.Count; i++)
			{
				string productId = ownedPersisitentIabItems[i];

				if (!IsUserOwningContentFromIabPurchase(productId))
				{
					// Removing shifts the following entries down one place, so the index steps
					// back to check the entry that moved into slot i.
					ownedPersisitentIabItems.Remove(productId);
					i--;

					if (!reportedOwnedIabTtemsToRedeliver.Contains(productId))
						reportedOwnedIabTtemsToRedeliver.Add(productId);

					if (_debug)
						DebugController.LogWarning("User owns In-App purchase '" + productId +
						                           "' but at least one item of it is not owned by him, so initializing redelivering of '" +
						                           productId + "' now!");
				}
			}
		}

		return (reportedOwnedIabTtemsToRedeliver.Count > 0);
	}

	/// <summary>
	/// Drives redelivery. Nothing happens during the tutorial. When armed, the first queued id is
	/// granted with isRestore true and removed, and the trigger is cleared. The next item waits
	/// until StartRedeliverIabItemsNow re-arms it, which normally happens after the feedback GUI
	/// closes. Example: with two ids queued, the first frame grants the first id and leaves one
	/// queued. A closed feedback dialog plus 0.5 s later, the second is granted, the count reaches
	/// zero and restore mode ends.
	/// </summary>
	void Update ()
	{
		if ((FirstThreeMinutesController.Instance != null) && (FirstThreeMinutesController.Instance.IsInTutorial()))
			return;

		if (canRedeliverOwnedIabItems)
		{
			if (reportedOwnedIabTtemsToRedeliver.Count > 0)
			{
				IsRestoringPurchases = true;
				// Cleared before granting, so a queue of several ids is not emptied in one burst.
				canRedeliverOwnedIabItems = false;

				string productId = reportedOwnedIabTtemsToRedeliver[0];
				if (_debug)
					DebugController.Log("IABItem " + productId +
					                    " reported as owned by the player, redelivering right now!");

				RedeliverIabItem(productId);
				reportedOwnedIabTtemsToRedeliver.Remove(productId);

				if (NumberOfItemsToRestoreInQueue == 0)
				{
					IsRestoringPurchases = false;
					canRedeliverOwnedIabItems = false;
				}
			}
			else
			{
				canRedeliverOwnedIabItems = false;
			}
		}
	}

	/// <summary>
	/// Stores whether billing works and turns the numeric response into a readable name, used for
	/// debug logging only. "2" and any unlisted code keep an empty name.
	/// </summary>
	private void OnGoogleBillingSupported (bool supported, string response = null)
	{
		iabSupported = supported;

		string responseText = string.Empty;

		if (response != null)
		{
			switch (response)
			{
				case "0":
					responseText = "BILLING_RESPONSE_RESULT_OK";
					break;
				case "1":
					responseText = "BILLING_RESPONSE_RESULT_USER_CANCELED";
					break;
				case "3":
					responseText = "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
					break;
				case "4":
					responseText = "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
					break;
				case "5":
					responseText = "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR";
					break;
				case "6":
					responseText = "BILLING_RESPONSE_RESULT_ERROR";
					break;
				case "7":
					responseText = "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED";
					break;
				case "8":
					responseText = "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";
					break;
				default:
					break;
			}
		}

		if (!supported)
		{
			if (_debug)
			{
				DebugController.Log("* IAP is not supported :(");
				DebugController.Log("** responseId: " + response);
				DebugController.Log("** response: " + responseText);
			}
		}
		else
		{
			if (_debug)
			{
				DebugController.Log("* Great, IAP is supported on your device!");
				DebugController.Log("** responseId: " + response);
				DebugController.Log("** response: " + responseText);
			}
		}
	}

	private void OnSubscriptionSupported (bool supported, string response)
	{
		if (_debug)
			DebugController.Log(GetType() + " - OnSubscriptionSupported: supported -> " + supported +
			                    ", response -> " + response);
	}

	/// <summary>
	/// Ignores null receipts and receipts without a sku. Only purchaseState "0" continues to
	/// granting; "1", "2" and any other value report a failed purchase for that sku and clear the
	/// pending id.
	/// </summary>
	private void OnGooglePurchaseCompleted (GoogleIABReceipt receipt)
	{
		if (receipt == null) return;

		if (_debug)
			DebugController.Log(
				GetType() + " - OnPurchaseCompleted Fired. { \n" +
				"  sku -> " + receipt.sku + ", \n" +
				"  purchaseTime -> " + receipt.purchaseTime + ", \n" +
				"  orderId -> " + receipt.orderId + ", \n" +
				"  purchaseToken -> " + receipt.purchaseToken + ", \n" +
				"  purchaseState -> " + receipt.purchaseState + ", \n" +
				"  packageName -> " + receipt.packageName + ", \n" +
				"  originalJson -> " + receipt.originalJson + ", \n" +
				"  developerPayload -> " + receipt.developerPayload + ", \n" +
				"  data -> " + receipt.data + "\n" +
				"}\n");

		if (_debug)
			DebugController.Log("You should check the receipt now!");

		if (receipt.sku != null)
		{
			switch (receipt.purchaseState)
			{
				case "0": // purchased
					if (_debug) DebugController.Log("PurchaseState 0: purchased");

					// With server verification the content is not granted here. The UI stays
					// locked behind a progress dialog until OnGoogleReceiptPosted or
					// OnFailedToPostReceipt hides it.
					if (ForceServerVerification)
					{
						// lock buttons so they can not be exploited
						if (GUIController.Instance)
							GUIController.Instance.LockButtonsManual();

						EtceteraAndroid.showProgressDialog(Localization.Get("InAppFeedback.Progress.Title"),
							Localization.Get("InAppFeedback.Progress.Description"));
					}

					break;
				case "1": // cancelled
					if (_debug) DebugController.Log("PurchaseState 1: canceled");
					SetIABFeedback(false, new IabResult()
					{
						ProductId = receipt.sku
					});
					tryToPurchase = string.Empty;
					return;
				case "2": // refunded
					if (_debug) DebugController.Log("PurchaseState 3: refunded");
					SetIABFeedback(false, new IabResult()
					{
						ProductId = receipt.sku
					});
					tryToPurchase = string.Empty;
					return;
				default:
					if (_debug) DebugController.Log("Unknown PurchaseState: " + receipt.purchaseState);
					SetIABFeedback(false, new IabResult()
					{
						ProductId = receipt.sku
					});
					tryToPurchase = string.Empty;
					return;
			}

			// Without server verification the item is granted at once, and the receipt data is
			// passed on so ApplyItem can report the sale.
			if (!ForceServerVerification)
				ApplyItem(receipt.sku, false, receipt.data);
		}
	}

	/// <summary>
	/// Treated like any other failed purchase: negative feedback for the sku and the pending id
	/// cleared.
	/// </summary>
	private void OnPurchaseCancelledByGoogle (string sku)
	{
		if (_debug) DebugController.Log(GetType() + " - OnPurchaseCancelledByGoogle: sku -> " + sku);

		SetIABFeedback(false, new IabResult()
		{
			ProductId = sku
		});
		tryToPurchase = string.Empty;
	}

	/// <summary>
	/// Only acts under server verification, and only if a purchase is pending, since the Google
	/// callback has no product id and tryToPurchase supplies it.
	/// </summary>
	private void OnGoogleReceiptPosted (string response)
	{
		if (_debug) DebugController.Log(GetType() + " - OnReceiptPosted Fired. Server Response: " + response);

		if (!ForceServerVerification)
			return;

		if (!string.IsNullOrEmpty(tryToPurchase))
			OnReceiptPosted(tryToPurchase, response);
	}

	/// <summary>
	/// Parses the verification server's JSON answer. A missing "status" field leaves the code at 0.
	/// It closes the progress dialog and unlocks buttons either way. Only status 1560 grants the
	/// item; any other value gives negative feedback. Granting passes empty receipt data, so no
	/// sale event is sent on this path.
	/// </summary>
	private void OnReceiptPosted (string productID, string response)
	{
		if (!ForceServerVerification) return;

		JSONObject jsonObject = new JSONObject(response);
		int statusCode = 0;
		jsonObject.GetField(ref statusCode, "status", 0);

		EtceteraAndroid.hideProgressDialog();
		if (GUIController.Instance)
			GUIController.Instance.UnlockButtonsManual();

		if (statusCode == 1560)
		{
			ApplyItem(productID, false, string.Empty);
		}
		else
		{
			SetIABFeedback(false, new IabResult()
			{
				ProductId = productID
			});
		}
	}

	/// <summary>
	/// Only records whether Apple billing is available and logs it.
	/// </summary>
	private void OnAppleBillingSupported (bool supported)
	{
		if (_debug)
			DebugController.Log(GetType() + " - OnIAPSupported: supported -> " + supported);

		iabSupported = supported;
	}

	/// <summary>
	/// Grants the item immediately unless server verification is on; in that case buttons are
	/// locked and granting waits for the receipt callbacks.
	/// </summary>
	private void OnApplePurchaseCompleted (AppleIAPReceipt receipt)
	{
		if (receipt == null) return;

		if (_debug)
			DebugController.Log("*** OnApplePurchaseCompleted(receipt) fired!");

		DebugController.Log(
			GetType() + " - OnPurchaseCompleted Fired. { \n" +
			"productId -> " + receipt.productId + ", \n" +
			"transactionDate -> " + receipt.transactionDate + ", \n" +
			"transactionId -> " + receipt.transactionId + ", \n" +
			"quantity -> " + receipt.quantity + " }");

		if (receipt.productId != null && !ForceServerVerification)
			ApplyItem(receipt.productId, false, receipt.data);

		if (ForceServerVerification)
		{
			if (GUIController.Instance)
				GUIController.Instance.LockButtonsManual();
		}
	}

	/// <summary>
	/// End of an Apple restore: unlocks the UI, shows a success message and arms Update to start
	/// working through any ids queued by owned-item reports.
	/// </summary>
	private void OnCompletedTransactionsRestored ()
	{
		if (_debug)
			DebugController.Log(GetType() + " - OnCompletedTransactionsRestored() Fired.");

		SetupAppForPurchaseRestore(false);
		MessageController.Instance.NewPurchaseRestoreResultMessage(true, null);

		canRedeliverOwnedIabItems = true;
	}

	/// <summary>
	/// Unlocks the UI and shows the error; the redelivery queue is left as it is and not armed.
	/// </summary>
	private void OnCompletedTransactionsFailedToRestore (string err)
	{
		if (_debug)
			DebugController.Log(GetType() + " - OnCompletedTransactionsFailedToRestore Fired. err -> " + err);

		SetupAppForPurchaseRestore(false);
		MessageController.Instance.NewPurchaseRestoreResultMessage(false, err);
	}

	/// <summary>
	/// Forwards to OnReceiptPosted only under server verification; the Apple callback carries its
	/// own product id, unlike the Google one.
	/// </summary>
	private void OnAppleReceiptPosted (string productId, string response)
	{
		if (_debug)
			DebugController.Log(GetType() + " - OnReceiptPosted(" + productId + ") Fired. Server Response -> " +
			                    response);

		if (!ForceServerVerification)
			return;

		OnReceiptPosted(productId, response);
	}

	/// <summary>
	/// Under server verification, a failure to reach the server still grants the item, with empty
	/// receipt data so no sale is reported.
	/// </summary>
	private void OnReceiptFailedToPost (string productId, string response)
	{
		if (_debug)
			DebugController.Log(GetType() + " - OnReceiptFailedToPost(" + productId + ") Fired. Server Response -> " +
			                    response);

		if (!ForceServerVerification)
			return;

		if (GUIController.Instance)
			GUIController.Instance.UnlockButtonsManual();

		ApplyItem(productId, false, string.Empty);
	}

	private void OnItemDataFailed (string err)
	{
		if (_debug)
			DebugController.Log(GetType() + " - OnItemDataFailed Fired. Err -> " + err);
	}

	/// <summary>
	/// Debug-only dump of every default product as the store reports it, including the coins,
	/// diamonds and item ids that IabResult derives from it.
	/// </summary>
	private void OnItemDataReady ()
	{
		if (!_debug) return;

		DebugController.Log("*** ItemDataReady now!");
		foreach (IABItem iabItem in DefaultIABItems)
		{
			IABItem item = GetItemInfo(iabItem.ProductID);
			if (item == null)
			{
				DebugController.Log("No Info about " + iabItem.ProductID + "from API!");
				continue;
			}

			string debugString = string.Empty;
			debugString += "ProductID: " + item.ProductID;
			debugString += "\nTitle: " + item.Title;
			debugString += "\nDescription: " + item.Description;
			debugString += "\nType: " + item.Type;
			debugString += "\nPrice: " + item.Price;

			IabResult iabResult = new IabResult(item);
			debugString += "\nContent: ";
			debugString += "\n- Coins   : " + iabResult.Coins;
			debugString += "\n- Diamonds: " + iabResult.Diamonds;
			debugString += "\n- Item(s) : ";
			if (iabResult.ItemIds.Count == 0)
				debugString += "none";
			else
			{
				for (int i = 0; i < iabResult.ItemIds.Count; i++)
				{
					debugString += iabResult.ItemIds[i];

					if (i + 1 < iabResult.ItemIds.Count)
						debugString += ", ";
				}
			}

			DebugController.Log(debugString);
		}
	}

	/// <summary>
	/// Both overloads hand the reported id to CheckOnOwnedItemReported, which decides whether it
	/// needs redelivery.
	/// </summary>
	private void OnOwnedItemReported (AppleIAPReceipt receipt)
	{
		if (_debug)
			DebugController.Log("*** OwnedItemReported(" + receipt.productId + ") fired!");

		CheckOnOwnedItemReported(receipt.productId);
	}

	private void OnOwnedItemReported (string sku)
	{
		if (_debug)
			DebugController.Log("*** OwnedItemReported(" + sku + ") fired!");

		CheckOnOwnedItemReported(sku);
	}

	/// <summary>
	/// Reports the failure to the server and analytics only in the Live app state; feedback and
	/// clearing the pending id always happen.
	/// </summary>
	private void OnPurchaseFailed (string productId, string error)
	{
		if (_debug)
		{
			DebugController.Log("*** OnPuchaseFailed(" + productId + ") fired!");
			DebugController.Log("Reason: " + error);
		}

		if (LaunchController.Instance.AppStatus == Enums.AppState.Live)
		{
			UpdatePurchase("failure", productId);
			Analytics.LogEvent("InAppPurchase", productId, new string[] {"PurchaseFailed"});
		}
		SetIABFeedback(false, new IabResult()
		{
			ProductId = productId
		});
		tryToPurchase = string.Empty;
	}

	private void OnPurchaseCancelled (string productId)
	{
		if (_debug)
			DebugController.Log(" *** OnPurchaseCancelled(" + productId + ") fired!");

		if (LaunchController.Instance.AppStatus == Enums.AppState.Live)
		{
			Analytics.LogEvent("InAppPurchase", productId, new string[] {"CancelledByUser"});
		}
		SetIABFeedback(false, new IabResult()
		{
			ProductId = productId
		});
		tryToPurchase = string.Empty;
	}

	/// <summary>
	/// An already-owned response is handled as a grant with empty receipt data, so the content is
	/// applied again but no sale is sent.
	/// </summary>
	private void OnItemAlreadyOwned (string productId)
	{
		if (_debug)
			DebugController.Log("*** OnItemAlreadyOwnedItem(" + productId + ") fired!");

		ApplyItem(productId, false, string.Empty);
	}

	private void OnItemConsumed (string productId)
	{
		if (_debug)
			DebugController.Log("*** OnItemConsumed(" + productId + ") fired!");

		DebugController.LogWarning("OnItemConsumed(" + productId +
		                           ") should not fire since GoogleIAB Plugin 1.4.0 -> AutoConsum for Consumable-Items is enabled!");

		if (LaunchController.Instance.AppStatus == Enums.AppState.Live)
		{
			Analytics.LogEvent("InAppPurchase", productId, new string[] {"ItemConsumed"});
		}
	}

	private void OnItemFailedToConsume (string productId)
	{
		if (_debug)
			DebugController.Log("*** OnItemFailedToConsume(" + productId + ") fired!");
	}

	/// <summary>
	/// Under server verification, a failed post to the server still grants the pending product. The
	/// dialog and buttons are released first. Nothing is granted if no purchase is pending.
	/// </summary>
	private void OnFailedToPostReceipt (string err)
	{
		if (_debug)
			DebugController.Log(GetType() + " - OnFailedToPostReceipt Fired. Err: " + err);

		if (!ForceServerVerification)
			return;

		EtceteraAndroid.hideProgressDialog();
		if (GUIController.Instance)
			GUIController.Instance.UnlockButtonsManual();

		if (!string.IsNullOrEmpty(tryToPurchase))
			ApplyItem(tryToPurchase, false, string.Empty);
	}

	/// <summary>
	/// Sends a purchase status to the server, but only if Purchase recorded a transaction id for
	/// this package; otherwise it does nothing.
	/// </summary>
	private void UpdatePurchase (string status, string packageID, int value = 0, Enums.IABCategory category = Enums.IABCategory.Unknown)
	{
		string transactionId = GetTransactionID(packageID);

		if (transactionId != null)
			ServerCommunicationController.Instance.IAPUpdated(status, transactionId, value, category);
	}

	/// <summary>
	/// Grants a product. The promotion multiplier applies to coin and diamond packs, and a restore
	/// strips all currency so only items and special flags are re-granted. The method then saves,
	/// raises OnInappItemPurchased and shows success feedback. A product unknown to both store and
	/// defaults is only logged. Example: a coin pack of 1000 with a promo PayoutValue of 1.5 gives
	/// 1500, passed through Helpers.RoundToNext5, and that payout is reported to the server.
	/// </summary>
	private void ApplyItem (string productId, bool isRestore = false, string receiptData = "")
	{
		IABItem iabItem = GetItemInfo(productId);
		if (iabItem == null)
		{
			DebugController.LogWarning("Unable to apply item '" + productId + "', because IABItem is null!");
			return;
		}
		IabResult iabResult = new IabResult(iabItem);

		bool wasPromoActive = false;
		int receivedPayout = 0;
		// Only Coinpack and Diamondpack have promotions; other categories keep their base amounts
		// and report a payout of 0.
		switch (iabResult.IabCategory)
		{
			case Enums.IABCategory.Coinpack:
			{
				if (PromotionController.Instance.HasActiveCurrencyPromotion(Currency.Coins))
				{
					var promo = PromotionController.Instance.GetPromotionOfType(PromotionType.Coins);
					iabResult.Coins = Helpers.RoundToNext5((int) (iabResult.Coins*promo.PayoutValue));
					wasPromoActive = true;
					receivedPayout = iabResult.Coins;
				}

				break;
			}
			case Enums.IABCategory.Diamondpack:
			{
				if (PromotionController.Instance.HasActiveCurrencyPromotion(Currency.Karma))
				{
					var promo = PromotionController.Instance.GetPromotionOfType(PromotionType.Karma);
					iabResult.Diamonds = Helpers.RoundToNext5((int) (iabResult.Diamonds*promo.PayoutValue));
					wasPromoActive = true;
					receivedPayout = iabResult.Diamonds;
				}

				break;
			}
		}

		// Zeroing currency on restore keeps redelivery from paying out consumable currency a
		// second time.
		if (isRestore)
		{
			iabResult.Coins = 0;
			iabResult.Diamonds = 0;
			iabResult.Karma = 0;
		}

		GiveUserIabResultContent(iabResult, isRestore);

		if (_debug)
			DebugController.Log("Item " + productId + " successfully consumed!");

		// Saves before the event and feedback, so listeners and the GUI see already-persisted
		// state.
		SaveController.Instance.Save(Enums.AppExitMode.None);

		if (OnInappItemPurchased != null)
			OnInappItemPurchased(productId);

		// Opening the feedback GUI is also what later continues redelivery, through
		// IABFeedbackGuiClosed.
		SetIABFeedback(true, iabResult);

		// A sale counts only for a live app, a fresh purchase and non-empty receipt data, which
		// excludes every path that passes string.Empty.
		if (LaunchController.Instance.AppStatus == Enums.AppState.Live && !isRestore &&
		    !string.IsNullOrEmpty(receiptData))
		{
			SendSaleEventToAnalytics(productId, wasPromoActive, receiptData);
			UpdatePurchase("done", productId, receivedPayout, iabResult.IabCategory);
		}
	}

	/// <summary>
	/// Adds currency, unlocks and adds one of each item id, and equips items that are wearable.
	/// Special purchases are recorded as owned. Every call also sets the ad-free flag and turns ads
	/// off, whatever the product.
	/// </summary>
	private void GiveUserIabResultContent (IabResult iabResult, bool isRestore)
	{
		if (iabResult.Coins > 0)
			Player.Instance.CoinsAdd(iabResult.Coins, Enums.AutoSaveCause.InAppPurchase);

		if (iabResult.Karma > 0)
			Player.Instance.KarmaAdd(iabResult.Karma, Enums.AutoSaveCause.InAppPurchase);

		if (iabResult.Diamonds > 0)
			Player.Instance.KarmaAdd(iabResult.Diamonds, Enums.AutoSaveCause.InAppPurchase);

		if (iabResult.ItemIds.Count > 0)
		{
			foreach (int itemId in iabResult.ItemIds)
			{
				ItemController.Instance.UnlockItem(itemId, false);
				ItemController.Instance.AddItem(itemId, 1);

				Item item = Player.Instance.GetItemByID(itemId);
				if (Player.Instance.IsWearableItem(item))
				{
					Player.Instance.UseItem(item, false);
				}
			}
		}

		if (iabResult.IabCategory == Enums.IABCategory.Special)
		{
			// Every id that starts with this prefix is stored under the prefix itself, so its
			// variants count as one owned entry; IsUserOwningContentFromIabPurchase tests the same
			// prefix.
			string normalizedProductId = iabResult.ProductId.StartsWith("hifrog.special.freshman")
				? "hifrog.special.freshman"
				: iabResult.ProductId;
			if (!ownedPersisitentIabItems.Contains(normalizedProductId))
				ownedPersisitentIabItems.Add(normalizedProductId);
		}

		IsAddFree = true;
		LaunchController.Instance.SetAdsOff();
	}

	/// <summary>
	/// Re-arms Update for the next queued item, but only while a restore is running; outside
	/// restore mode it does nothing.
	/// </summary>
	public void StartRedeliverIabItemsNow ()
	{
		if (IsRestoringPurchases)
			canRedeliverOwnedIabItems = true;
	}

	/// <summary>
	/// Both known platforms grant with isRestore true and no receipt; Unknown silently skips and
	/// any other value throws.
	/// </summary>
	private void RedeliverIabItem (string productId)
	{
		if (_debug)
			DebugController.Log("RedeliverIabItem(" + productId + ") now!");

		switch (platform)
		{
			case Enums.Platform.Android:
				ApplyItem(productId, true, string.Empty);
				break;
			case Enums.Platform.Apple:
				ApplyItem(productId, true, string.Empty);
				break;
			case Enums.Platform.Unknown:
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	public bool IsIabSupported ()
	{
		return iabSupported;
	}

	/// <summary>
	/// Checks only the saved special-purchase list, not the store and not the player's items.
	/// </summary>
	public bool IsOwningPackage (string productId)
	{
		return ownedPersisitentIabItems.Contains(productId);
	}

	/// <summary>
	/// Returns the store-enriched entry for the first default product tied to the given game event,
	/// or null if none is.
	/// </summary>
	internal IABItem GetItemInfoForPromotion (GameEventType gameEventType)
	{
		foreach (var item in DefaultIABItems)
		{
			if (item.PromotionEvent == gameEventType)
			{
				return GetItemInfo(item.ProductID);
			}
		}

		return null;
	}

	/// <summary>
	/// Builds the product info from the default entry plus live store data: title, description,
	/// price and currency come from the store, and layout fields come from the default. The
	/// category is derived from the id. When the store has no data, the default entry is returned,
	/// which is null for ids in neither default list.
	/// </summary>
	internal IABItem GetItemInfo (string productId)
	{
		IABItem defaultItem = GetDefaultIabItem(productId);

		switch (platform)
		{
			case Enums.Platform.Android:
				GoogleIABItem googleIabItem = GoogleIAB.Instance().GetItemInfo(productId);
				if (googleIabItem == null)
				{
					if (_debug)
						DebugController.LogWarning("GetItemInfo(" + productId + ") returned null, return Default item");
					return defaultItem;
				}

				return new IABItem()
				{
					ProductID = defaultItem.ProductID,
					IabCategory = GetProductIDCategory(productId),
					Title = googleIabItem.title,
					Description = googleIabItem.description,
					Price = googleIabItem.price,
					Type = googleIabItem.type,
					Currency = googleIabItem.currency,
					PackageIconName = defaultItem.PackageIconName,
					Bonus = defaultItem.Bonus,
					Position = defaultItem.Position,
					Tag = defaultItem.Tag,
					PromotionEvent = defaultItem.PromotionEvent
				};
			case Enums.Platform.Apple:
				AppleIAPItem appleItem = AppleIAP.Instance().GetItemInfo(productId);
				if (appleItem == null)
				{
					if (_debug)
						DebugController.LogWarning("GetItemInfo(" + productId + ") returned null, return default item");
					return defaultItem;
				}

				// Apple keeps the product type from the default entry, while the Google branch
				// takes it from the store.
				return new IABItem()
				{
					ProductID = defaultItem.ProductID,
					IabCategory = GetProductIDCategory(productId),
					Title = appleItem.title,
					Description = appleItem.description,
					Price = appleItem.price,
					Type = defaultItem.Type,
					Currency = appleItem.currency,
					PackageIconName = defaultItem.PackageIconName,
					Bonus = defaultItem.Bonus,
					Position = defaultItem.Position,
					Tag = defaultItem.Tag,
					PromotionEvent = defaultItem.PromotionEvent
				};
			default:
				DebugController.LogWarning("GetItemInfo() platform not defined, return default IabItem!");
				return defaultItem;
		}
	}

	/// <summary>
	/// Keeps the order of DefaultIABItems and falls back to the raw default entry wherever no info
	/// can be built.
	/// </summary>
	internal List<IABItem> GetInfoListForIABItems ()
	{
		List<IABItem> resultList = new List<IABItem>();

		foreach (IABItem package in DefaultIABItems)
		{
			var itemInfo = GetItemInfo(package.ProductID);
			if (itemInfo != null)
			{
				resultList.Add(itemInfo);
			}
			else
			{
				resultList.Add(package);
			}
		}

		return resultList;
	}

	/// <summary>
	/// Coin packs return the GemToCoinItems list itself, so callers get that same list instance;
	/// other categories are filtered from DefaultIABItems and enriched per product.
	/// </summary>
	internal List<IABItem> GetInAppProductListOfIabCategory (Enums.IABCategory iabCategory)
	{
		if (iabCategory == Enums.IABCategory.Coinpack)
			return GemToCoinItems;

		List<IABItem> list = new List<IABItem>();
		foreach (IABItem iabItem in DefaultIABItems)
		{
			if (iabItem.IabCategory != iabCategory)
				continue;

			IABItem item = GetItemInfo(iabItem.ProductID);
			list.Add(item);
		}

		return list;
	}

	/// <summary>
	/// Reads the pack size from the first space-separated word of the description, so "500 Coins"
	/// gives 500. int.Parse throws if that word is not a whole number.
	/// </summary>
	public int GetAmount (string productId)
	{
		IABItem item = GetItemInfo(productId);
		if (item == null)
		{
			item = GetDefaultIabItem(productId);
			if (item == null)
				return -1;
		}
		string[] itemArray = item.Description.Split(new [] {' '});
		if (itemArray.Length > 0)
			return int.Parse(itemArray[0]);

		return -1;
	}

	private string GetDiscription (string productId)
	{
		IABItem item = GetItemInfo(productId);
		if (item == null)
		{
			item = GetDefaultIabItem(productId);
			if (item == null)
				return string.Empty;
		}

		return item.Description;
	}

	/// <summary>
	/// Works out the bonus percentage of a pack against the small pack of the same kind and returns
	/// it rounded to a step of 5. Ids that are neither coin nor karma packs return null. Example:
	/// the small pack gives 100 for a price of 1.00, so one unit is worth 0.01. A 1200 pack then
	/// has a value of 12.00. At a price of 10.00 that is 12/10 = 1.2, giving (1.2 - 1) * 100 = 20,
	/// returned as "20".
	/// </summary>
	public string GetSale (string productId)
	{
		string itemKey;

		if (productId.Contains("coinpack"))
			itemKey = "coinpack";
		else if (productId.Contains("karmapack"))
			itemKey = "karmapack";
		else
		{
			DebugController.LogWarning(
				"Wrong usage of IABController.GetSale(prodictId): Only use this for coinpacks or karmapacks!");
			return null;
		}

		IABItem smallPack = GetItemInfo("hifrog." + itemKey + ".small");
		if (smallPack == null)
		{
			smallPack = GetDefaultIabItem("hifrog." + itemKey + ".small");
			if (smallPack == null)
			{
				DebugController.LogWarning("Unable to GetItemInfo(" + itemKey + ".small) in IABController.GetSale(" +
				                           productId + ")");
				return null;
			}
		}

		IABItem currentPack = GetItemInfo(productId);
		if (currentPack == null)
		{
			currentPack = GetDefaultIabItem(productId);
			if (currentPack == null)
			{
				DebugController.LogWarning("Unable to GetItemInfo(" + productId + ") in IABController.GetSale(" +
				                           productId + ")");
				return null;
			}
		}

		// Reuses GetAmount and GetCoinValue, which look the products up again, so both packs must
		// have numeric descriptions.
		int currentAmount = GetAmount(productId);
		double smallPackCoinValue = GetCoinValue("hifrog." + itemKey + ".small");
		double currentPackCoinValue = currentAmount * smallPackCoinValue;

		try
		{
			double sale = currentPackCoinValue / currentPack.Price;
			sale = (sale - 1) * 100; // Subtract BasePrice and calculate as Percentage
			return RoundSaleValue(sale);
		}
		catch (Exception e)
		{
			Debug.LogError("Something went wrong calculating the sale amount!");
			DebugController.Log(e.ToString());
			return null;
		}
	}

	/// <summary>
	/// Truncates toward zero, then rounds to the nearest multiple of 5 with remainders 3 and 4
	/// going up. Example: 37.8 becomes 37, remainder 2, giving 35; 38 has remainder 3, giving 40. A
	/// negative value such as -7 gives remainder -2 and becomes -5.
	/// </summary>
	private string RoundSaleValue (double sale)
	{
		int flooredSale = (int) sale;
		int restSale = flooredSale%5;
		int saleStepsOf5 = (flooredSale - restSale)/5;

		if (restSale > 2)
			saleStepsOf5++;

		return (saleStepsOf5*5).ToString();
	}

	/// <summary>
	/// Price per unit of a pack, price divided by GetAmount. A product with no info at all gives
	/// -1.
	/// </summary>
	private double GetCoinValue (string productId)
	{
		IABItem item = GetItemInfo(productId);
		if (item == null)
		{
			item = GetDefaultIabItem(productId);
			if (item == null)
			{
				DebugController.LogWarning("Unable to GetItemInfo(" + productId + ") in IABController.GetCoinValue(+" +
				                           productId + ")");
				return -1d;
			}
		}

		int amount = GetAmount(productId);
		return item.Price/amount;
	}

	/// <summary>
	/// Records the pending product first, so the later callbacks can use it even when they carry no
	/// id. In the Live state it logs the attempt and registers a transaction id with the server.
	/// That id is the unique id plus "_" plus the current Unix timestamp, and it is stored for
	/// GetTransactionID. The store purchase is then started.
	/// </summary>
	internal void Purchase (string productId)
	{
		tryToPurchase = productId;

		if (LaunchController.Instance.AppStatus == Enums.AppState.Live)
		{
			Analytics.LogEvent("InAppPurchase", productId, new string[] {"Attempt"});

			string key = Helpers.GetUniqueID();
			string timestamp = Helpers.UnixTimestampFromDateTime(DateTime.Now).ToString();

			string combined = key + "_" + timestamp;
			JSONObject jsonObject = new JSONObject(JSONObject.Type.OBJECT);
			jsonObject.AddField("transaction_id", combined);
			jsonObject.AddField("package_name", productId);

			jsonArrayPackageTransactionID.Add(jsonObject);

			ServerCommunicationController.Instance.IAPStarted(combined, productId);
		}


		switch (platform)
		{
			case Enums.Platform.Android:
				if (_debug)
					DebugController.Log("Start purchase of " + productId);
				GoogleIAB.Instance().Purchase(productId);
				break;
			case Enums.Platform.Apple:
				if (_debug)
					DebugController.Log("Start purchase of " + productId);
				AppleIAP.Instance().Purchase(productId);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// The Google price is divided by 100 before being returned; the Apple price is returned as it
	/// is.
	/// </summary>
	internal float GetItemPrice (string productId)
	{
		switch (platform)
		{
			case Enums.Platform.Android:
				return GoogleIAB.Instance().GetItemPrice(productId) / 100f;
			case Enums.Platform.Apple:
				return AppleIAP.Instance().GetItemPrice(productId);
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	[Obsolete("Since GoogleIAB Plugin 1.4.0 will be an AutoConsume of consumable items!")]
	internal void Consume (string productId)
	{
		switch (platform)
		{
			case Enums.Platform.Android:

				if (_debug) DebugController.Log("Try to consume item " + productId + "...");
				GoogleIAB.Instance().Consume(productId);
				break;
			case Enums.Platform.Apple:
				//NOT IMPLEMENTED
				return;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	internal GoogleIABPurchaseInfo GetPurchaseInfo (string productId)
	{
		switch (platform)
		{
			case Enums.Platform.Android:
				GoogleIAB.Instance().GetPurchaseInfo(productId);
				break;
			case Enums.Platform.Apple:
				//NOT IMPLEMENTED
				return null;
			default:
				throw new ArgumentOutOfRangeException();
		}
        return null;
	}

	/// <summary>
	/// Runs the integrity check first, so items whose content is missing are already queued.
	/// Android then only waits and arms redelivery. Apple locks the UI and asks the store to replay
	/// its transactions; the owned-item callbacks can add to the queue before completion arms it.
	/// </summary>
	internal void RestoreCompletedTransactions ()
	{
		if (_debug)
			DebugController.Log("Start Restoring completed Transactions...");

		bool hasReportedOwnedIabItems = CheckItemInpappPurchaseIntegrity();

		switch (platform)
		{
			case Enums.Platform.Android:
				StartCoroutine(DoAndroidRestorePurchases(hasReportedOwnedIabItems));
				break;
			case Enums.Platform.Apple:
				DoAppleRestorePurchases();
				break;
			default:
				DebugController.LogWarning("Restoring purchases on platform " + Application.platform +
				                           " is currently not supported!");
				break;
		}
	}

	private void DoAppleRestorePurchases ()
	{
		SetupAppForPurchaseRestore(true);

		AppleIAP.Instance().RestoreCompletedTransactions();
	}

	/// <summary>
	/// The half-second wait comes before either branch. With nothing queued it reports a successful
	/// restore at once; otherwise it arms Update, which works through the queue.
	/// </summary>
	private IEnumerator DoAndroidRestorePurchases (bool hasToRestorePurchases)
	{
		yield return new WaitForSeconds(0.5f);
		if (!hasToRestorePurchases)
		{
			DebugController.Log("... nothing to restore!");
			MessageController.Instance.NewPurchaseRestoreResultMessage(true, null);
			yield break;
		}

		canRedeliverOwnedIabItems = true;
	}

	/// <summary>
	/// Queues a store-reported id for redelivery only when the player lacks its content, and drops
	/// it from the owned list so it is recorded again once granted.
	/// </summary>
	private void CheckOnOwnedItemReported (string productId)
	{
		if (!IsUserOwningContentFromIabPurchase(productId))
		{
			if (ownedPersisitentIabItems.Contains(productId))
				ownedPersisitentIabItems.Remove(productId);

			if (!reportedOwnedIabTtemsToRedeliver.Contains(productId))
				reportedOwnedIabTtemsToRedeliver.Add(productId);

			if (_debug)
				DebugController.LogWarning("Reported IAB item '" + productId +
				                           "' is not available to the player, so need restore it!");
		}
		else
		{
			if (_debug)
				DebugController.Log("As owned reported IAB item '" + productId +
				                    "' is already available to the player, no need to restore!");
		}
	}

	/// <summary>
	/// Answers whether the player already has the content of a purchase. It is always false before
	/// initialization. The freshman prefix maps to the double-coins bonus. Products with no info or
	/// no item ids count as owned. It returns false if ItemController is not there yet, and
	/// otherwise true only when every listed item is owned.
	/// </summary>
	public bool IsUserOwningContentFromIabPurchase (string productId)
	{
		if (!isInitialized) return false;

		if (productId.StartsWith("hifrog.special.freshman"))
			return BonusBoostController.Instance.DoubleCoinsInMinigames;

		IabResult iabResult = GetIabResultFromProductId(productId);

		if (iabResult == null)
			return true;

		if (iabResult.ItemIds.Count == 0)
			return true;

		if (ItemController.Instance == null)
		{
			if (_debug)
				DebugController.LogWarning("Unable to check if user is owning items of purchase '" + productId +
				                           "', so we asume not!");
			return false;
		}

		foreach (int itemId in iabResult.ItemIds)
		{
			var userIsOwningItem = ItemController.Instance.OwnItem(itemId);
			if (!userIsOwningItem)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Restore mode, with isRestoring true, disables frog input and behaviour animations, locks
	/// buttons and shows a spinner and overlay. False undoes all of this. Only entering restore
	/// mode waits half a second first.
	/// </summary>
	private void SetupAppForPurchaseRestore (bool isRestoring)
	{
		StartCoroutine(ExecuteSetupAppForPurchaseRestore(isRestoring));
	}

	private IEnumerator ExecuteSetupAppForPurchaseRestore (bool isRestoring)
	{
		if (isRestoring)
			yield return new WaitForSeconds(0.5f);

		if (FrogIk.Instance != null)
			FrogIk.Instance.SetFrogInputActive(!isRestoring);

		if (AnimationController.Instance != null)
		{
			AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = !isRestoring;
			AnimationController.Instance.BehaviourAnimationSettings.EnableGestures = !isRestoring;
			AnimationController.Instance.FrogBehaviour.AllowAnimationInterruption = !isRestoring;
		}

		if (isRestoring)
		{
			// lock buttons so they can not be exploited
			GUIController.Instance.LockButtonsManual();

			Helpers.ShowNativeSpinner();

			GUIController.Instance.FadeInTransparentOverlay(0.5f);
		}
		else
		{
			GUIController.Instance.UnlockButtonsManual();
			Helpers.HideNativeSpinner();
			GUIController.Instance.FadeOutTransparentOverlay();
		}
	}

	/// <summary>
	/// Editor menu entry that feeds every special product through the Android owned-item path to
	/// test queuing.
	/// </summary>
	[ContextMenu("Simulate Android ReportedItems")]
	private void SimulateAndroidReportedItems ()
	{
		List<IABItem> specialInapps = GetInAppProductListOfIabCategory(Enums.IABCategory.Special);
		foreach (IABItem specialInapp in specialInapps)
		{
			OnOwnedItemReported(specialInapp.ProductID);
		}
	}

	/// <summary>
	/// Test coroutine that reports every special product as owned through the Apple path after
	/// three seconds, then completes the restore.
	/// </summary>
	private IEnumerator SimulatePurchaseRestoreSuccess ()
	{
		yield return new WaitForSeconds(3);

		List<IABItem> specialInapps = GetInAppProductListOfIabCategory(Enums.IABCategory.Special);

		foreach (IABItem specialInapp in specialInapps)
		{
			OnOwnedItemReported(new AppleIAPReceipt() {productId = specialInapp.ProductID});
		}

		OnCompletedTransactionsRestored();
	}

	[ContextMenu("Simulate ReportOwnedItem removed from app")]
	private void SimulateReportOwnedItemRemoved ()
	{
		OnOwnedItemReported("hifrog.special.minigames");
	}

	/// <summary>
	/// Result last stored by SetIABFeedback; it is null until the first purchase outcome.
	/// </summary>
	public IabResult GetResultOfLastPurchase ()
	{
		return lastPurchase;
	}

	public bool WasLastPurchaseSuccessful ()
	{
		return lastPurchaseWasSuccessful;
	}

	/// <summary>
	/// Single funnel for purchase outcomes: it stores the result and success flag that the feedback
	/// GUI reads, then opens that GUI.
	/// </summary>
	private void SetIABFeedback (bool success, IabResult iabResult)
	{
		lastPurchase = iabResult;
		lastPurchaseWasSuccessful = success;

		GUIController.Instance.OpenIabFeedbackGui();
	}

	/// <summary>
	/// Closing the feedback GUI schedules the next redelivery step 0.5 s later; it is looked up by
	/// method name, so renaming StartRedeliverIabItemsNow breaks it.
	/// </summary>
	public void IABFeedbackGuiClosed ()
	{
		Invoke("StartRedeliverIabItemsNow", 0.5f);
	}

	/// <summary>
	/// Matches the second dot-separated part of the id against lower-cased enum names, so an id
	/// with "coinpack" there maps to Coinpack. No match gives Unknown. An id without a dot throws,
	/// because index 1 does not exist.
	/// </summary>
	public static Enums.IABCategory GetProductIDCategory (string productId)
	{
		string[] productIdArray = productId.Split('.');

		Enums.IABCategory[] categories = (Enums.IABCategory[]) Enum.GetValues(typeof(Enums.IABCategory));
		foreach (var category in categories)
		{
			if (category.ToString().ToLower().Equals(productIdArray[1]))
				return category;
		}

		return Enums.IABCategory.Unknown;
	}

	/// <summary>
	/// Maps a store currency symbol or code to an ISO code. A single-character symbol goes through
	/// the char overload; anything else that is unmatched returns an empty string.
	/// </summary>
	public static string CurrencyUnicodeSymbolToCode (string currencySymbol)
	{
		if (currencySymbol.Equals("CHF"))
			return "CHF";

		if (currencySymbol.Equals("руб") || currencySymbol.Equals("RUB"))
			return "RUB";

		if (currencySymbol.Equals("R$") || currencySymbol.Equals("BRL"))
			return "BRL";

		char[] idChars = currencySymbol.ToCharArray();
		if (idChars.Length == 1)
			return CurrencyUnicodeSymbolToCode(idChars[0]);

		return String.Empty;
	}

	/// <summary>
	/// Looks up the character's code point: 8364 is EUR, 36 is USD and 163 is GBP; any other
	/// character returns null.
	/// </summary>
	public static string CurrencyUnicodeSymbolToCode (char currencySymbol)
	{
		switch ((int) currencySymbol)
		{
			case 8364:
				return "EUR";
			case 36:
				return "USD";
			case 163:
				return "GBP";
		}

		return null;
	}

	/// <summary>
	/// Reports a completed sale to the game's Analytics and to GameAnalytics with the receipt. On
	/// Android an unrecognised currency symbol is sent unchanged.
	/// </summary>
	private void SendSaleEventToAnalytics (string productId, bool wasPromotion, string receiptData)
	{
		IABItem iabItem = GetItemInfo(productId);
		if (iabItem == null) return;

		string orderId = "zfvipd";

		string currency;
		if (UnityEngine.Application.platform == RuntimePlatform.Android)
		{
			currency = CurrencyUnicodeSymbolToCode(iabItem.Currency);
			if (String.IsNullOrEmpty(currency))
				currency = iabItem.Currency;
		}
		else
		{
			currency = iabItem.Currency;
		}
		// The price is sent in hundredths: 4.99 rounds to 4.99 and becomes 499.
		int amount = (int)(Math.Round(iabItem.Price, 2) * 100);

		Analytics.LogSale(orderId, "InAppProduct", productId, amount, currency, wasPromotion, iabItem.IabCategory.ToString());
		GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(currency, amount, iabItem.IabCategory.ToString(), productId, "InAppProduct", receiptData, null);
		Analytics.LogEvent("InAppPurchase", productId, new string[]{"Success"});
	}

	/// <summary>
	/// Maps a Google purchase state string to text, with unknown states prefixed "unknown.".
	/// </summary>
	private string GooglePurchaseStateToText (string purchaseState)
	{
		switch (purchaseState)
		{
			case "0":
				return "purchased";
			case "1":
				return "canceled";
			case "2":
				return "refunded";
			default:
				return "unknown." + purchaseState;
		}
	}

	/// <summary>
	/// Searches DefaultIABItems before GemToCoinItems, so an id present in both resolves to the
	/// default entry.
	/// </summary>
	private IABItem GetDefaultIabItem (string productID)
	{
		foreach (IABItem singleIabItem in DefaultIABItems)
		{
			if (singleIabItem.ProductID == productID)
				return singleIabItem;
		}
		foreach (IABItem singleGemToCoinItem in GemToCoinItems)
		{
			if (singleGemToCoinItem.ProductID == productID)
				return singleGemToCoinItem;
		}

		return null;
	}

	/// <summary>
	/// Wraps the product info in an IabResult, which gives coins, diamonds and item ids; it returns
	/// null when no info exists.
	/// </summary>
	public IabResult GetIabResultFromProductId (string productId)
	{
		IABItem iabItem = GetItemInfo(productId);
		if (iabItem == null)
			return null;

		IabResult iabResult = new IabResult(iabItem);
		return iabResult;
	}

	private string GetPackageIconNameFromDefaultIabItem (string productId)
	{
		foreach (IABItem singleIabItem in DefaultIABItems)
		{
			if (singleIabItem.ProductID == productId)
				return singleIabItem.PackageIconName;
		}

		return null;
	}

	/// <summary>
	/// Editor menu entry that copies product ids into the store agents. Apple gets every default
	/// id. Google gets ids split by the Type string, and types other than the three listed are left
	/// out.
	/// </summary>
	[ContextMenu("Update Apple and Google Inapp-Store Agent ProductIds")]
	private void UpdateInappStoreAgents ()
	{
		GameObject IabParentGo = transform.root.gameObject;
		GoogleIABAgent iabAgent = IabParentGo.GetComponentInChildren<GoogleIABAgent>();
		AppleIAPAgent appleAgent = IabParentGo.GetComponentInChildren<AppleIAPAgent>();
		IABController iabController = IabParentGo.GetComponentInChildren<IABController>();

		List<string> consumablesList = new List<string>();
		List<string> nonConsumablesList = new List<string>();
		List<string> subscriptionsList = new List<string>();

		if (iabController != null)
		{
			foreach (IABItem singleItem in iabController.DefaultIABItems)
			{
				switch (singleItem.Type)
				{
					case "consumable":
						consumablesList.Add(singleItem.ProductID);
						break;
					case "non-consumable":
						nonConsumablesList.Add(singleItem.ProductID);
						break;
					case "subscription":
						subscriptionsList.Add(singleItem.ProductID);
						break;
				}
			}

			if (appleAgent != null)
			{
				appleAgent.productIds = new string[DefaultIABItems.Count];
				for (int productIds = 0; productIds < DefaultIABItems.Count; productIds++)
				{
					appleAgent.productIds[productIds] = DefaultIABItems[productIds].ProductID;
				}
			}
			if (iabAgent != null)
			{
				iabAgent.consumableProductSkus = new string[consumablesList.Count];
				iabAgent.nonconsumableProductSkus = new string[nonConsumablesList.Count];
				iabAgent.subscriptionProductSkus = new string[subscriptionsList.Count];

				for (int i = 0; i < consumablesList.Count; i++)
					iabAgent.consumableProductSkus[i] = consumablesList[i];
				for (int j = 0; j < nonConsumablesList.Count; j++)
					iabAgent.nonconsumableProductSkus[j] = nonConsumablesList[j];
				for (int i = 0; i < subscriptionsList.Count; i++)
					iabAgent.subscriptionProductSkus[i] = subscriptionsList[i];
			}
		}
	}

	/// <summary>
	/// Stores the owned special ids as a JSON array string in PlayerPrefs; it does not call
	/// PlayerPrefs.Save itself.
	/// </summary>
	public void SaveValues ()
	{
		JSONObject jsonArrayItems = new JSONObject(JSONObject.Type.ARRAY);
		foreach (string iabItem in ownedPersisitentIabItems)
		{
			jsonArrayItems.Add(iabItem);
		}

		PlayerPrefs.SetString("ownedPersisitentIabItems", jsonArrayItems.ToString());
	}

	/// <summary>
	/// Rebuilds the owned list from PlayerPrefs and skips duplicates. An empty or missing value
	/// leaves the list empty.
	/// </summary>
	public void LoadValues (bool afterPause = false)
	{
		ownedPersisitentIabItems.Clear();
		string itemIds = PlayerPrefs.GetString("ownedPersisitentIabItems", string.Empty);
		if (!string.IsNullOrEmpty(itemIds))
		{
			JSONObject jsonArrayItems = new JSONObject(itemIds);
			foreach (JSONObject jsonItem in jsonArrayItems.list)
			{
				if (!ownedPersisitentIabItems.Contains(jsonItem.str))
					ownedPersisitentIabItems.Add(jsonItem.str);
			}
		}
	}

	/// <summary>
	/// Copies the stored JSON string URL-escaped into the save JSON, so it reads PlayerPrefs rather
	/// than the in-memory list.
	/// </summary>
	public void SerializeValues (ref JSONObject json)
	{
		json.AddField("ownedPersisitentIabItems",
			WWW.EscapeURL(PlayerPrefs.GetString("ownedPersisitentIabItems", string.Empty)));
	}

	/// <summary>
	/// Writes the unescaped value back into PlayerPrefs only; the in-memory list changes when
	/// LoadValues runs next.
	/// </summary>
	public void DeserializeValues (JSONObject json)
	{
		if (json.HasField("ownedPersisitentIabItems"))
			PlayerPrefs.SetString("ownedPersisitentIabItems", WWW.UnEscapeURL(json.GetField("ownedPersisitentIabItems").ToString()));
	}

	/// <summary>
	/// Scans every recorded transaction and keeps the last one whose package matches, so a repeated
	/// purchase of the same product resolves to its newest id. It returns null when none matches.
	/// </summary>
	private string GetTransactionID (string packageID)
	{
		string transaction_id = null;

		if (jsonArrayPackageTransactionID != null)
		{
			for (int i = 0; i < jsonArrayPackageTransactionID.list.Count; i++)
			{
				JSONObject transactionWithPackageID = jsonArrayPackageTransactionID.list[i];
				string test = transactionWithPackageID.GetField("package_name").str;

				if (test.Equals(packageID))
				{
					transaction_id = transactionWithPackageID.GetField("transaction_id").str;
				}
			}
		}

		return transaction_id;
	}
}
