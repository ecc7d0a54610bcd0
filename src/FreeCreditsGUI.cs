/*
 * Builds a scrolling grid of free-credit offers. Enabling the panel invokes CreateView 0.2 s
 * later, which sizes the clip region to the screen, clears the grid and adds one package for each
 * offer whose condition holds. packageCounter counts the additions and is used both for naming
 * and, one frame later, for choosing the panel's scroll offset. A bottom banner ad may be shown
 * after 1 s, and CloseView cancels that pending coroutine and hides the banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FreeCreditsGui : GUIPanelView
{
    public UIPanel PanelPackages;
    public UIGrid GridPackages;
    public UIScrollView ScrollView;
    
    //Free Credits Packages
    public GameObject DailyBonusPackage;     
    public GameObject FacebookLikePackage;
    public GameObject FacebookConnectPackage;
    public GameObject FacebookInvitePackage;
    public GameObject AppOfTheDayPackage;   
    public GameObject SponsorPayPackage;    
    public GameObject RewardedVideoPackage;        
    
    private bool setFacebookLike;
    private int packageCounter;          //Counter to keep track how many packages we've added so far
    private int maxInvitedFriends = 10;  //Max Friends allowed to be invited per call via UI
    
    private void OnEnable()
    {
        Invoke("CreateView", 0.2f);
    }
   
    protected override void CreateView()
    {        
        //adjust the clip region used to cull the view depending on screen size          
        PanelPackages.baseClipRegion = new Vector4(0.0f, 0.0f, UIHelper.Instance.GetWidth() - 20f, UIHelper.Instance.GetHeight() - 190.0f);
        CreateGridEntrysDependingOnAvailability();
    }
    private void CreateGridEntrysDependingOnAvailability()
    { 
        // Clearing the grid and resetting the counter keeps repeated enables from stacking
        // duplicate packages.
        Helpers.ClearSlot(GridPackages.gameObject);
        packageCounter = 0;

        // Packages are added in the order of these checks: SponsorPay, RewardedVideo, AppOfTheDay,
        // DailyBonus, then one of the two Facebook entries.
        if (LaunchController.Instance.ShowSponsorPay &&  Application.internetReachability != NetworkReachability.NotReachable)
        {
            CreateFreeCreditsPackage(Enums.FreeCreditsCategory.SponsorPay);
        }

		// In the editor the rewarded-video package always appears, and this branch does not check
		// the network.
		if (SponsorController.Instance.OfferIsAvailable() || Application.isEditor)
        {
            CreateFreeCreditsPackage(Enums.FreeCreditsCategory.RewardedVideo);
        }

        if (LaunchController.Instance.ShowAppOfTheDay && Application.internetReachability != NetworkReachability.NotReachable)
        {
            CreateFreeCreditsPackage(Enums.FreeCreditsCategory.AppOfTheDay);
        }
        
        //Check Daily Bonus 
        if ( CanGetDailyBonus()) //Availability 
        {
            CreateFreeCreditsPackage(Enums.FreeCreditsCategory.DailyBonus);
        }

        //Check Facebook Connect
        if (Application.internetReachability != NetworkReachability.NotReachable && !FacebookController.Instance.IsConnectedToFacebook)        
        {
            CreateFreeCreditsPackage(Enums.FreeCreditsCategory.FacebookConnect);
        }
        else
        {
        }
        
        if (Application.internetReachability != NetworkReachability.NotReachable && FacebookController.Instance.IsConnectedToFacebook)
        {            
            CreateFreeCreditsPackage(Enums.FreeCreditsCategory.FacebookInvite);
        }
        
        StartCoroutine(RepositionPackages());
        // The coroutine is started by name so that StopCoroutine("ShowAdvertisement") in CloseView
        // can cancel it.
        StartCoroutine("ShowAdvertisement");
    }





    private IEnumerator ShowAdvertisement()
    {
        yield return new WaitForSeconds(1.0f);
        if (LaunchController.Instance.Ads.ShowFreeCreditsBottomBanner)
        {
            GoogleMobileAdsController.Instance.BannerViewBottom.Show();
        }
    }

    /// <summary>
    /// Creates a GridEntry for a free credits package of the given type.
    /// </summary>
    private void CreateFreeCreditsPackage(Enums.FreeCreditsCategory freeCreditsCategory)
    {
        GameObject freeCreditsPackage;
        switch (freeCreditsCategory)
        {
            case Enums.FreeCreditsCategory.DailyBonus:
                freeCreditsPackage = DailyBonusPackage;
                break;
            case Enums.FreeCreditsCategory.FacebookConnect: 
                freeCreditsPackage = FacebookConnectPackage;
                break;
            case Enums.FreeCreditsCategory.FacebookInvite: 
                freeCreditsPackage = FacebookInvitePackage;
                break;
            case Enums.FreeCreditsCategory.FacebookLike: 
                freeCreditsPackage = FacebookLikePackage;
                break;
            case Enums.FreeCreditsCategory.AppOfTheDay: 
                freeCreditsPackage = AppOfTheDayPackage;
                break;
            case Enums.FreeCreditsCategory.SponsorPay:
                freeCreditsPackage = SponsorPayPackage;
                break;
            case Enums.FreeCreditsCategory.RewardedVideo:
                freeCreditsPackage = RewardedVideoPackage;
                break;
            default:
                // An unmapped category is only logged. It adds nothing to the grid and leaves
                // packageCounter unchanged.
                Debug.LogError("Unknown freeCreditsCategory '" + freeCreditsCategory);
                return;
        }

        // Add the package to the grid
        GameObject currentFreeCreditsPackageContainer = NGUITools.AddChild(GridPackages.gameObject, freeCreditsPackage);
        // The counter prefix keeps names in insertion order. For example, the third package added
        // becomes "02_" followed by the prefab's name.
        currentFreeCreditsPackageContainer.name = "0" + packageCounter + "_" + freeCreditsPackage.name;
        FreeCreditsPackageGui freeCreditsPackageGui = currentFreeCreditsPackageContainer.GetComponent<FreeCreditsPackageGui>();
        // This panel's GameObject is passed so the package has a reference back to the panel that
        // created it.
        freeCreditsPackageGui.InitFreeCreditsPackage(freeCreditsCategory, gameObject);
        packageCounter++;
    }
    /// <summary>
    /// Move the clip depending on the amount of packages
    /// </summary>
    private IEnumerator RepositionPackages()
    {
        // Waiting until the end of the frame lets the newly added children exist in the grid
        // before it is repositioned.
        yield return new WaitForEndOfFrame();

        // The panel position and clipOffset always move by the same amount with opposite signs,
        // which pans the content inside a fixed clip window. Fewer than five packages use a shift
        // of 5, otherwise the shift is 30.
        if (packageCounter < 5)
        {
            RepositionGrid();

            PanelPackages.transform.localPosition = new Vector3(-5, 0, 0);
            PanelPackages.clipOffset = new Vector2(5, 15);
        }
        else
        {
            // pan the grid panel to compensate for the changed clipping area
            PanelPackages.transform.localPosition = new Vector3(-30, 0, 0);
            PanelPackages.clipOffset = new Vector2(30, 15);
            RepositionGrid();

            // On quest 0, while the "DailyBonusSeen" preference is not 1, the panel is panned
            // further, to a 204 offset.
            if(TaskQuestController.Instance.GetCurrentQuestID() == 0 && PlayerPrefs.GetInt("DailyBonusSeen", 0) != 1)
            {
                PanelPackages.transform.localPosition = new Vector3(-204, 0, 0);
                PanelPackages.clipOffset = new Vector2(204, 15);
            }
        }
    }

    private void RepositionGrid()
    {
        //Reposition the grid and fix the scrollview (will only scroll if really needed)
        GridPackages.Reposition();
        ScrollView.UpdateScrollbars();
        ScrollView.ResetPosition();
    }
    
    private bool CanGetDailyBonus()
    {
        // If no DailyBonusController exists, the daily bonus package is not offered.
        if (DailyBonusController.Instance == null)
        {
            return false;
        }
        return DailyBonusController.Instance.CanGetDailyBonus();
    }

    private void FacebookLogin()
    {
        FacebookController.Instance.Login();
    }

    #region UI callbacks
    public void ActionClose()
    {
        CloseView(true);
    }

	public void CloseView(bool showGUI)
	{
        // The coroutine is stopped by name before the banner is hidden, so a delayed Show cannot
        // run after the panel has closed.
        StopCoroutine("ShowAdvertisement");
        GoogleMobileAdsController.Instance.BannerViewBottom.Hide();
		GUIController.Instance.CloseFullScreenPanel(gameObject, showGUI, false, false, true);
	}
	#endregion
}
