/*
 * Configures one free-credits entry inside a parent free-credits panel and handles taps on it.
 * InitFreeCreditsPackage stores the parent panel and then runs the setup routine for the given
 * category. Setups toggle reward objects, start a pointing-finger hint during specific quest
 * steps, or add a background star effect. The app-of-the-day entry starts dimmed and unclickable,
 * waits for its controller, then shows either that controller's app or an offerwall app, and
 * records the chosen source in a flag the tap handler reads later. Each tap closes the view
 * through the parent panel and, 0.75 seconds later, runs the matching Go To method by name.
 */
using System.Collections;
using UnityEngine;

public class FreeCreditsPackageGui : MonoBehaviour {

    #region Public Daily Bonus
    [Tooltip("Button to claim the daily bonus")] public GameObject DailyBonusButton;
    #endregion

    #region Public FacebookConncect
    [Tooltip("The first second panel object")] public GameObject FacebookConnectReward2;
    [Tooltip("The first third panel object")] public GameObject FacebookConnectReward3;
    #endregion

    #region Public InvitePanel
    [Tooltip("Picture of the user")] public UITexture InvitationPicture;
    #endregion

    #region Public SponsorPayPanel
    [Tooltip("Button to launch the SponsorPay offerwall")] public GameObject SponsorPayButton;
    #endregion

    #region Public AppOfTheDayPanel
    public UITexture AppOfTheDayPicture;
    public UILabel AppOfTheDayTitle;
    public GameObject AppOfTheDayButton;
    [Tooltip("Ribbon to show on the icon")] public GameObject AppOfTheDayRibbon;
    public GameObject AppOfTheDayBadgeTag;
    public UILabel AppOfTheDayRibbonLabel;
    public GameObject AppOfTheDayRibbonFx;
    #endregion

    [Tooltip("Background star fx which shines in the center of the panel")] public GameObject BackgroundStarFx;

    /// <summary>
    /// Created from downloaded picture bytes in SetUserPicture and assigned to InvitationPicture.
    /// </summary>
    private Texture2D userImageTexture;
    /// <summary>
    /// Set in InitApp: true when the shown app came from SponsorPayOfferwall rather than
    /// AppOfTheDayController. ShowApp reads it to choose ribbon or badge, and
    /// GoToExtern_AppOfTheDay reads it to choose whose data to open.
    /// </summary>
    private bool useSponsorPayAppInsteadOfAppOfTheDay = false;
    /// <summary>
    /// CloseView gets FreeCreditsGui from this panel, so InitFreeCreditsPackage must run before any
    /// action method is called.
    /// </summary>
    private GameObject freeCreditsPanel;
    #region Methods

    /// <summary>
    /// Initializes the free credits package.
    /// </summary>
    /// <param name="freeCreditsCategory">Free credits category.</param>
    public void InitFreeCreditsPackage(Enums.FreeCreditsCategory freeCreditsCategory, GameObject parentPanel) {
        freeCreditsPanel = parentPanel;

        // FacebookLike has no setup, and any category not matched here leaves the entry as it was
        // instantiated.
        switch (freeCreditsCategory) {
	    case Enums.FreeCreditsCategory.DailyBonus:
	        SetupDailyBonus();
	        break;
        case Enums.FreeCreditsCategory.FacebookConnect:
            SetupFacebookConnect();
            break;
        case Enums.FreeCreditsCategory.FacebookInvite:
            SetupFacebookInvite();
            break;
        case Enums.FreeCreditsCategory.FacebookLike:
            // not used anymore
            break;
        case Enums.FreeCreditsCategory.AppOfTheDay:
            SetupAppOfTheDay();
            break;
        case Enums.FreeCreditsCategory.SponsorPay:
            SetupSponsorPay();
            break;
	    case Enums.FreeCreditsCategory.RewardedVideo:
            SetupRewardedVideo();
	        break;
		}
    }

    private void SetupDailyBonus() {
        // The hint appears only at quest id 0 and only until DailyBonusSeen is 1. ActionDailyBonus
        // writes that flag only while the quest id is 1.
        if (TaskQuestController.Instance.GetCurrentQuestID() == 0 && PlayerPrefs.GetInt("DailyBonusSeen", 0) != 1) {
            FingerAnimationController.Instance.StartFingerAnimationAtGameObject(DailyBonusButton, false, false, false, false);
        }
    }

    private void SetupFacebookConnect() {
        // The extra reward objects are visible only until the first connection reward has been
        // received.
        if (FacebookController.Instance.ReceivedFirstConnectionReward) {
            FacebookConnectReward2.SetActive(false);
            FacebookConnectReward3.SetActive(false);
        } else {
            FacebookConnectReward2.SetActive(true);
            FacebookConnectReward3.SetActive(true);
        }
    }

    private void SetupFacebookInvite() {
    }

    private IEnumerator DownloadUserPicture() {
        // Polls once per second until the network is reachable and user info exists, with no
        // timeout.
        while (true) {
            if (Application.internetReachability == NetworkReachability.NotReachable || FacebookController.Instance.FacebookUserInfo == null) {
                yield return new WaitForSeconds(1f);
            } else {
                break;
            }
        }
        int pictureSize = FacebookController.Instance.DefaultSquareUserPictureSize;
        string userId = FacebookController.Instance.FacebookUserInfo.id;
        if (string.IsNullOrEmpty(userId)) {
            DebugController.LogWarning("Can not download the user image, because the userId is not set");
            yield break;
        }
        // Asks for a square picture by setting both width and height to the controller's default
        // size.
        string url = "http://graph.facebook.com/" + userId + "/picture?width=" + pictureSize + "&height=" + pictureSize;
        WWW www = new WWW(url);
        yield return www;
        // On a request error the message is logged and the picture is left unchanged.
        if (www.error != null) {
            DebugController.Log("WWW Error: " + www.error);
            yield break;
        }
        SetUserPicture(www.bytes);
    }

    private void SetUserPicture(byte[] bytes) {
        if (bytes == null) {
            DebugController.LogWarning("Image bytes are null, can net set picture");
            return;
        }
        // LoadImage replaces the 80x80 starting size with the decoded image's own dimensions.
        userImageTexture = new Texture2D(80, 80);
        userImageTexture.LoadImage(bytes);
        InvitationPicture.mainTexture = userImageTexture;
    }

    private void SetupSponsorPay() {
        // AddChild instantiates a new star effect under this object on every call.
        NGUITools.AddChild(gameObject, BackgroundStarFx);

        // Same pattern as the daily bonus: quest id 2, until ActionSponsorPay stores
        // SponsorPaySeen = 1.
        if (TaskQuestController.Instance.GetCurrentQuestID() == 2 && PlayerPrefs.GetInt("SponsorPaySeen", 0) != 1) {
            FingerAnimationController.Instance.StartFingerAnimationAtGameObject(SponsorPayButton, false, false, false, false);
        }
    }

    /// <summary>
    /// Disables the app of day panel.
    /// </summary>
    private void SetupAppOfTheDay() {
        // The panel starts disabled, so it stays dimmed with the no-app text if GetAppOfTheDay
        // finds nothing.
        DisableAppOfTheDayPanel();
        StartCoroutine(GetAppOfTheDay());
    }

    private void DisableAppOfTheDayPanel() {
        // disable click
        collider.enabled = false;
        // Hides both source markers so none left over from an earlier ShowApp remains visible.
        AppOfTheDayRibbon.SetActive(false);
        AppOfTheDayBadgeTag.SetActive(false);

        // dim button
		UIHelper.Instance.SetTransparencyAndColliderForWidget(AppOfTheDayButton, 0.5f, true);

		// Disabled after the dimming call, so the button ends up unclickable regardless of that
		// helper's collider handling.
		AppOfTheDayButton.collider.enabled = false;
        AppOfTheDayTitle.text = Localization.Get("FreeCredits.AppOfTheDay.NoApp");
        AppOfTheDayTitle.enabled = true;

        // Both sources are refreshed here once they exist, so every later disable, including after
        // opening an app, asks for fresh data.
        if (AppOfTheDayController.Instance != null) {
            AppOfTheDayController.Instance.Refresh();
        }
        SponsorPayOfferwall.Instance.Refresh();
    }

    /// <summary>
    /// Gets the app of day.
    /// </summary>
    private IEnumerator GetAppOfTheDay() {
        // Polls every 0.1 seconds until the controller exists and reports Initialized, with no
        // timeout.
        while (AppOfTheDayController.Instance == null || !AppOfTheDayController.Instance.Initialized) {
            yield return new WaitForSeconds(0.1f);
        }

        // The controller's own app needs both availability and internet. The offerwall app is the
        // fallback and is checked without a reachability test. If neither applies, the panel is
        // disabled again, which also refreshes both sources.
        if (AppOfTheDayController.Instance.AppOfTheDayAvailable && Application.internetReachability != NetworkReachability.NotReachable) {
            InitApp(true);
        } else if (SponsorPayOfferwall.Instance.SponsorPayAppOfTheDayAvailable) {
            InitApp(false);
        } else {
            DisableAppOfTheDayPanel();
        }
    }

    private void InitApp(bool useAppOfTheDay) {
        if (useAppOfTheDay) {
            // The string form of StartCoroutine passes the data as ShowApp's single argument.
            StartCoroutine("ShowApp", AppOfTheDayController.Instance.Data);
        } else {
            StartCoroutine("ShowApp", SponsorPayOfferwall.Instance.Data);
        }

        // ShowApp reads this flag only after its icon download loop, and GoToExtern_AppOfTheDay
        // reads it on tap.
        useSponsorPayAppInsteadOfAppOfTheDay = !useAppOfTheDay;
    }

    private IEnumerator ShowApp(AppOfTheDayData data) {
        // Adds another star effect child each time an app is shown.
        NGUITools.AddChild(gameObject, BackgroundStarFx);

        // enable click
        collider.enabled = true;
        AppOfTheDayButton.collider.enabled = true;

        // undim button
		UIHelper.Instance.SetTransparencyAndColliderForWidget(AppOfTheDayButton, 1.0f, true);
		
		AppOfTheDayTitle.text = data.Title;
        AppOfTheDayTitle.enabled = true;

        // Polls the icon request every 0.1 seconds, and the using block disposes it once done. On
        // error the previous picture stays. On success the icon is forced to 80x80 after
        // MakePixelPerfect, so a 512-pixel icon also shows at 80.
        using (WWW wwwIconRequest = new WWW(data.IconURL)) {
            while (!wwwIconRequest.isDone) {
                yield return new WaitForSeconds(0.1f);
            }
            if (string.IsNullOrEmpty(wwwIconRequest.error)) {
                AppOfTheDayPicture.mainTexture = wwwIconRequest.texture;
                AppOfTheDayPicture.MakePixelPerfect();
                AppOfTheDayPicture.width = 80;
                AppOfTheDayPicture.height = 80;
            }
        }

        // ribbon only for sponsorpay offers
        if (useSponsorPayAppInsteadOfAppOfTheDay) {
            AppOfTheDayRibbon.SetActive(true);
            // For example, a RewardValue of 50 shows "+50" on the ribbon.
            AppOfTheDayRibbonLabel.text = ("+" + data.RewardValue);
            AppOfTheDayRibbonFx.SetActive(true);
        } else {
            AppOfTheDayBadgeTag.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike ShowApp, this leaves the title empty and hidden and the button unclickable, and it
    /// assigns the texture without checking the request error.
    /// </summary>
    private IEnumerator ShowPendingApp(AppOfTheDayData data) {

        // disable clicking 
        AppOfTheDayButton.collider.enabled = false;
        AppOfTheDayTitle.text = string.Empty;
        AppOfTheDayTitle.enabled = false;

        using (WWW wwwIconRequest = new WWW(data.IconURL)) {
            while (!wwwIconRequest.isDone) {
                yield return new WaitForSeconds(0.1f);
            }
            AppOfTheDayPicture.mainTexture = wwwIconRequest.texture;
            AppOfTheDayPicture.MakePixelPerfect();
            AppOfTheDayPicture.width = 80;
            AppOfTheDayPicture.height = 80;
        }
    }

    private void SetupRewardedVideo() {
        NGUITools.AddChild(gameObject, BackgroundStarFx);
    }

    private void CloseView(bool showGUI) {
        // Locks the buttons for 0.75 seconds, the same delay each action passes to Invoke, so no
        // second tap lands while the panel closes.
        GUIController.Instance.LockButtons(0.75f);

        freeCreditsPanel.GetComponent<FreeCreditsGui>().CloseView(showGUI);
    }


    #region NGUI Actions

    public void ActionClose() {
        CloseView(true);
    }

    public void ActionDailyBonus() {
        if (TaskQuestController.Instance.GetCurrentQuestID() == 1) {
            PlayerPrefs.SetInt("DailyBonusSeen", 1);
        }
        // The daily bonus, offerwall and invite actions pass false to the parent's CloseView. The
        // others pass true.
        CloseView(false);
        // Invoke looks up the method by name, so renaming a Go To method breaks its action without
        // a compile error.
        Invoke("GiveDailyBonusAfterInvoke", 0.75f);
    }

    public void ActionFacebookLike() {
        CloseView(true);
        Invoke("GoToExtern_FacebookLike", 0.75f);
    }

    public void ActionFacebookConnect() {
        CloseView(true);
        Invoke("OpenFacebook", 0.75f);
    }

    public void ActionSponsorPay() {
        // Stores the flag that stops SetupSponsorPay's finger hint.
        if (TaskQuestController.Instance.GetCurrentQuestID() == 2) {
            PlayerPrefs.SetInt("SponsorPaySeen", 1);
        }

        CloseView(false);
        Invoke("GoToSponsorPay", 0.75f);
    }

    public void ActionRewardedVideo() {
        CloseView(true);
        Invoke("GoToRewardedVideo", 0.75f);
    }

    public void ActionInvite() {
        CloseView(false);
        Invoke("GoToFacebookInvite", 0.75f);
    }

    public void ActionAppOfTheDay() {
        CloseView(true);
        Invoke("GoToExtern_AppOfTheDay", 0.75f);
    }

    #endregion

    #region Go To Actions

    private void GoToExtern_AppOfTheDay() {
        // AppOfTheDay
        if (AppOfTheDayController.Instance.AppOfTheDayAvailable && !useSponsorPayAppInsteadOfAppOfTheDay) {
            AppOfTheDayController.Instance.AddCurrentAppAsCallback(AppOfTheDayController.Instance.Data);
            Application.OpenURL(AppOfTheDayController.Instance.Data.URL);
            DisableAppOfTheDayPanel();
            // SponsorPay
        } else if (SponsorPayOfferwall.Instance.SponsorPayAppOfTheDayAvailable && useSponsorPayAppInsteadOfAppOfTheDay) {
            // Offerwall data is also registered through AppOfTheDayController.
            AppOfTheDayController.Instance.AddCurrentAppAsCallback(SponsorPayOfferwall.Instance.Data);
            Application.OpenURL(SponsorPayOfferwall.Instance.Data.URL);
            DisableAppOfTheDayPanel();
        }
    }

    private void GoToFacebookInvite() {
        GUIController.Instance.OpenFreeCreditsInviteFriendsPanel();
    }

    private void GoToSponsorPay() {
        GUIController.Instance.OpenSponsorPayOfferwallPanel();
        // Reports a special task check after opening the offerwall panel.
        TaskQuestController.Instance.CheckTask(TaskType.Special, 4, 0, Enums.AnalyticsType.None, false);
    }

    private void GoToRewardedVideo()
	{
		// When no offer is available the tap only closes the view.
		if(SponsorController.Instance.OfferIsAvailable())
		{
			SponsorController.Instance.StartMBEEngagement(true);
		}
    }

    private void GoToExtern_FacebookLike() {
        FacebookController.Instance.LikeFroggyFacebookPage();
    }

    private void GiveDailyBonusAfterInvoke() {
        // The frog is shown first, then the bonus is granted.
        MainMenuController.Instance.ShowFrogAfterInventory(true, 10.0f);
        DailyBonusController.Instance.GiveDailyBonus();
    }

    private void GoToExtern_SponsorPay() {
        SponsorController.Instance.LaunchOfferwall();
    }

    private void OpenFacebook() {
        FacebookController.Instance.FacebookConnect();
    }

    #endregion
    #endregion
}
