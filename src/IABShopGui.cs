/*
 * Drives the in-app shop screen. On each enable it subscribes to the player's coin and karma
 * events, reads balances, promotions and the category to open, and fills the package grid.
 * CreateGridEntrysForIabCategory clears the grid and rebuilds it from the current category's
 * product list, filtering by promotion and ownership. It picks a prefab for each entry and hands
 * it to IabPackageGui together with this shop object. The three tab actions change the shared
 * category field and rebuild, and balance labels flash green or red through a timed coroutine
 * whenever an event reports a new value.
 */
using System;
using System.Collections;
using UnityEngine;

public class IABShopGui : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the label punch and of the wait before the label is reset, so both end
    /// together.
    /// </summary>
    private const float tweenTime = 0.35f;

    public UIPanel PanelPackages;
    public UIGrid GridPackages;
    public UIScrollView ScrollView;

    public UISprite SpriteCategory;
    public UILabel LabelCategoryTitle;

    public GameObject DeactivatedSpecialPackage;
    public GameObject SpecialPackage;
    public GameObject SpecialFreshManPackageDeactivated;
    public GameObject SpecialFreshManPackage;
    public GameObject CoinPackage;
    public GameObject CoinPromoPackage;
    public GameObject GemPackage;
    public GameObject GemPromoPackage;
    public GameObject FreeCoinsPack;
    public GameObject RestoreInappPackage;

    public UILabel LabelCoins;
    public UILabel LabelKarma;

    public UIToggle GemButton;
    public UIToggle CoinButton;
    public UIToggle SpeicalButton;

    /// <summary>
    /// Resting label colors that Reset restores after each flash; the positive pair marks a rise
    /// and the negative pair a drop.
    /// </summary>
    private Color normalColor = Color.white;
    private Color normalOutlineColor = new Color32(217, 86, 0, 255);

    private Color negativColor = Color.red;
    private Color negativOutlineColor = Color.white;

    private Color positivColor = new Color32(4, 129, 0, 255);
    private Color positivOutlineColor = Color.white;

    /// <summary>
    /// Fetched once per CreateView. Coin and gem promotions switch CreateIabItem to promo prefabs
    /// with scaled payouts; item and local promotions decide which event-bound products are listed.
    /// </summary>
    private Promotion coinPromotion = null;
    private Promotion gemPromotion = null;
    private Promotion itemPromotion = null;
    private Promotion localPromotion = null;

    /// <summary>
    /// Category currently shown. It is set from GUIController on enable and by the tab actions, and
    /// every grid-building step reads it.
    /// </summary>
    private Enums.IABCategory iabCategory;

    /// <summary>
    /// Last values written to the labels, compared against each event to skip unchanged values and
    /// to pick the flash color.
    /// </summary>
    private int lastKarmaValue = 0;
    private int lastCoinValue = 0;

    /// <summary>
    /// Each enable rebuilds the whole view from current state, so the shop opens on fresh balances,
    /// promotions and the category GUIController asks for.
    /// </summary>
    void OnEnable()
    {
        Player.OnCoinValueChanged += this.OnCoinValueChanged;
        Player.OnKarmaValueChanged += this.OnKarmaValueChanged;
        CreateView();
    }

    /// <summary>
    /// Removes the same handlers added in OnEnable, so a hidden shop receives no balance events.
    /// </summary>
    void OnDisable()
    {
        Player.OnCoinValueChanged -= this.OnCoinValueChanged;
        Player.OnKarmaValueChanged -= this.OnKarmaValueChanged;
    }

    /// <summary>
    /// Called, when the coin value hast changed.
    /// </summary>
    /// <param name="coins">new coin value.</param>
    void OnCoinValueChanged(int coins)
    {
        // don't animate if values not differs
        if (lastCoinValue == coins)
            return;

        StopCoroutine("AnimateCoinValueChanged");
        // Equal values were already returned above, so this branch means a rise: 80 to 100 coins
        // flashes green, 100 to 80 flashes red.
        if (lastCoinValue <= coins)
            StartCoroutine(AnimateCoinValueChanged(LabelCoins, positivColor, positivOutlineColor));
        else
            StartCoroutine(AnimateCoinValueChanged(LabelCoins, negativColor, negativOutlineColor));

        // Stored before the text update so the next event compares against the value now shown.
        lastCoinValue = coins;
        LabelCoins.text = string.Empty + coins;
    }

    /// <summary>
    /// Called, when the karma value hast changed.
    /// </summary>
    /// <param name="karma">new karma value.</param>
    void OnKarmaValueChanged(int karma)
    {
        // don't animate if values not differs
        if (lastKarmaValue == karma)
            return;

        StopCoroutine("AnimateCoinValueChanged");
        // Same color choice as the coin handler, applied to the karma label.
        if (lastKarmaValue <= karma)
            StartCoroutine(AnimateCoinValueChanged(LabelKarma, positivColor, positivOutlineColor));
        else
            StartCoroutine(AnimateCoinValueChanged(LabelKarma, negativColor, negativOutlineColor));

        lastKarmaValue = karma;
        LabelKarma.text = string.Empty + karma;
    }

    /// <summary>
    /// Animates label value text color and size, when a value was changed.
    /// </summary>
    /// <param name="label">current label.</param>
    /// <returns>null need for IEnumerator.</returns>
    private IEnumerator AnimateCoinValueChanged(UILabel label, Color color, Color effectColor)
    {
        // reset label values
        Reset(label);

        // animate label
        iTween.PunchScale(label.gameObject, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 0f), "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", tweenTime));
        // The punch scales the label by up to 1.5 on x and y for tweenTime while the new colors
        // show; after the wait the second Reset restores both.
        label.color = color;
        label.effectColor = effectColor;

        yield return new WaitForSeconds(tweenTime);

        Reset(label);
    }

    /// <summary>
    /// Stops any iTween on the label and restores colors and unit scale, so a new punch never
    /// starts from a half-scaled label.
    /// </summary>
    private void Reset(UILabel label)
    {
        iTween.Stop(label.gameObject);
        label.color = normalColor;
        label.effectColor = normalOutlineColor;
        label.transform.localScale = Vector3.one;
    }

    private void CreateView()
    {
        // Seeds the last values from the player so the first change event compares against real
        // balances instead of zero.
        lastKarmaValue = Player.Instance.GetKarma();
        LabelKarma.text = lastKarmaValue.ToString();

        lastCoinValue = Player.Instance.GetCoins();
        LabelCoins.text = lastCoinValue.ToString();

        iabCategory = GUIController.Instance.GetIabCategoryToOpen();
        // Clip region follows the screen size less fixed margins: on a 1024 by 768 screen it is
        // 1004 by 578.
        PanelPackages.baseClipRegion = new Vector4(0, 0, UIHelper.Instance.GetWidth() - 20, UIHelper.Instance.GetHeight() - 190);

        // All tabs are cleared here; CreateGridEntrysForIabCategory turns on only the one for the
        // current category.
        CoinButton.value = false;
        GemButton.value = false;
        SpeicalButton.value = false;

        coinPromotion = PromotionController.Instance.GetPromotionOfType(PromotionType.Coins);
        gemPromotion = PromotionController.Instance.GetPromotionOfType(PromotionType.Karma);
        itemPromotion = PromotionController.Instance.GetPromotionOfType(PromotionType.Items);
        localPromotion = PromotionController.Instance.GetLocalPromotion();

        CreateGridEntrysForIabCategory();
    }

    /// <summary>
    /// Waits for the end of the frame, after the rebuild has added its entries, then lays out the
    /// grid and returns the scroll view to its start so a new category is not shown at the old
    /// offset.
    /// </summary>
    private IEnumerator RepositionPackages()
    {
        yield return new WaitForEndOfFrame();
        GridPackages.Reposition();
        ScrollView.UpdateScrollbars();
        ScrollView.ResetPosition();
    }

    private void CreateGridEntrysForIabCategory()
    {
        // Old entries go first, so switching tabs replaces the grid instead of adding to it.
        Helpers.ClearSlot(GridPackages.gameObject);

        // The title key is built from the enum name, e.g. "InAppShop.Coinpack".
        LabelCategoryTitle.text = Localization.Get("InAppShop." + iabCategory);
        // Categories other than these three leave the tabs and sprite as CreateView set them.
        switch (iabCategory)
        {
            case Enums.IABCategory.Coinpack:
                CoinButton.value = true;
                SpriteCategory.spriteName = "POSCategory02";
                break;
            case Enums.IABCategory.Diamondpack:
                GemButton.value = true;
                SpriteCategory.spriteName = "POSCategory01";
                break;
            case Enums.IABCategory.Special:
                SpeicalButton.value = true;
                SpriteCategory.spriteName = "POSCategory03";
                break;
        }

        // The free-credits entry appears in the coin tab regardless of quest or promotion.
        if (iabCategory == Enums.IABCategory.Coinpack)
            CreateFreeCreditsPack();

        // One-time free packs are offered only while quest 6 is current and until their
        // PlayerPrefs flag is set, which IabPackageGui.ActionBuy does when the present is claimed.
        if (TaskQuestController.Instance.GetCurrentQuestID() == 6)
        {
            if (iabCategory == Enums.IABCategory.Coinpack && PlayerPrefs.GetInt("ReachedFreeCoinPackage", 0) == 0)
                CreateFreePack(CoinPackage, Enums.IABCategory.FreeCoin);
            if (iabCategory == Enums.IABCategory.Diamondpack && PlayerPrefs.GetInt("ReachedFreeDiamondPackage", 0) == 0)
                CreateFreePack(GemPackage, Enums.IABCategory.FreeDiamond);
        }

        var iabItemList = IABController.Instance.GetInAppProductListOfIabCategory(iabCategory);

        // Remove the special friendman item from shop, when there no active promotion for it.
        if (localPromotion != null)
        {
            // With the local freshman promotion active, the plain freshman product is dropped so
            // only the sale one remains; with any other local promotion the sale one is dropped.
            // Without a local promotion the sale product is removed if listed.
            var productId = localPromotion.PromotionKey == GameEventType.Promo_Local_Freshman ? "hifrog.special.freshman" : "hifrog.special.freshman.sale";
            RemoveIabPromoItemDuplicateFromList(productId, ref iabItemList);
        }
        else
        {
            RemoveIabPromoItemDuplicateFromList("hifrog.special.freshman.sale", ref iabItemList);
        }

        foreach (var iabItem in iabItemList)
        {
            // Has iabItem an event promotion and no active promotion in PromotionController then jump to next iabItem.
            if (iabItem.PromotionEvent != GameEventType.None)
            {
                if (itemPromotion != null)
                {
                    if (itemPromotion.PromotionKey != iabItem.PromotionEvent)
                        continue;
                }
                else if (localPromotion != null)
                {
                    if (localPromotion.PromotionKey != iabItem.PromotionEvent)
                        continue;
                }
                else continue;
            }

            // Special products need this result for the ownership checks below and are skipped
            // with an error when it is missing; other categories pass it on unchecked.
            var iabResult = IABController.Instance.GetIabResultFromProductId(iabItem.ProductID);

            if (iabCategory == Enums.IABCategory.Special)
            {
                if (iabResult != null)
                {
                    // For freshman products, a check of what the purchase itself granted replaces
                    // the item check. Owning the items or the package yields a deactivated entry.
                    bool ownsItem = ItemController.Instance.CheckUserAlreadyOnwsItems(iabResult.ItemIds);
                    if (iabItem.ProductID.Contains("hifrog.special.freshman"))
                        ownsItem = IABController.Instance.IsUserOwningContentFromIabPurchase(iabResult.ProductId);

                    bool ownsPackage = IABController.Instance.IsOwningPackage(iabItem.ProductID);
                    if (ownsItem || ownsPackage)
                        CreateDeactivatedIabItem(iabItem, iabResult);
                    else
                        CreateIabItem(iabItem, iabResult);
                }
                else
                    Debug.LogError("IabResult for ProductID '" + iabItem.ProductID + "' is null, can not create item for store!");
            }
            else
                CreateIabItem(iabItem, iabResult);
        }

        // The restore entry is added last, only in the special tab outside a mini game, and only
        // in the editor, on iPhone, or when the controller allows restore on Android.
        if (!MiniGameController.Instance.PlayingMiniGame && iabCategory == Enums.IABCategory.Special)
        {
            if (Application.isEditor || Application.platform == RuntimePlatform.IPhonePlayer || IABController.Instance.RestorePurchasesOnAndroid)
                CreateIabRestorePanel();
        }

        StartCoroutine(RepositionPackages());
    }

    /// <summary>
    /// Find a item with a special id in item list and than remove it from them. 
    /// (This is needed, cause we have special promo packages in iabController and there are duplicated with normal (orginal ids) user owns.)
    /// </summary>
    /// <param name="productId">iabItem ProductId</param>
    /// <param name="iabItemList">IabItem list with both (default and promo) items.</param>
    private void RemoveIabPromoItemDuplicateFromList(string productId, ref System.Collections.Generic.List<IABItem> iabItemList)
    {
        // Only the first match is removed. Returning right after Remove also matters, because
        // continuing a foreach over a modified List throws.
        foreach (var iabItem in iabItemList)
        {
            if (iabItem.ProductID.Equals(productId))
            {
                iabItemList.Remove(iabItem);
                return;
            }
        }
    }

    private void CreateFreeCreditsPack()
    {
        GameObject item = NGUITools.AddChild(GridPackages.gameObject, FreeCoinsPack);
        item.name = "03";
    }

    private void CreateFreePack(GameObject package, Enums.IABCategory iabCat)
    {
        // Entry names are fixed or built from Position: "0" here, "03" for free credits, "09" for
        // restore, and "0" or "90" plus Position for products, e.g. Position 4 gives "04" when
        // active and "904" when deactivated.
        GameObject item = NGUITools.AddChild(GridPackages.gameObject, package);
        item.name = "0";

        IabPackageGui itemPrefabScript = item.GetComponent<IabPackageGui>();
        itemPrefabScript.InitIabPackage(gameObject, iabCat);
    }

    /// <summary>
    /// Creates a iab item thats is not purchaseable for user.
    /// </summary>
    /// <param name="iabItem">IabItem as base data.</param>
    /// <param name="iabResult">IabResult as moving target data.</param>
    private void CreateDeactivatedIabItem(IABItem iabItem, IabResult iabResult)
    {
        // Freshman products get their own deactivated prefab. The entry is initialised with promo
        // false, so no promo values are shown.
        var iabPackage = iabItem.ProductID.Contains("hifrog.special.freshman") ? SpecialFreshManPackageDeactivated : DeactivatedSpecialPackage;
        GameObject item = NGUITools.AddChild(GridPackages.gameObject, iabPackage);
        item.name = "90" + iabItem.Position;

        IabPackageGui itemPrefabScript = item.GetComponent<IabPackageGui>();
        itemPrefabScript.InitIabPackage(iabItem, iabResult, gameObject, false);
    }

    /// <summary>
    /// Creates a iab item, thats purchaseable for user.
    /// </summary>
    /// <param name="iabItem">IabItem as base data.</param>
    /// <param name="iabResult">IabResult as moving target data.</param>
    private void CreateIabItem(IABItem iabItem, IabResult iabResult)
    {
        GameObject iabPackage;
        bool iabPromo = false;

        switch (iabCategory)
        {
            case Enums.IABCategory.Coinpack:
                if (coinPromotion == null)
                    iabPackage = CoinPackage;
                else
                {
                    // Scales the base amount by PayoutValue and truncates before rounding: 99
                    // coins at 1.5 give 148.5, cast to 148, then passed to RoundToNext5. The
                    // result is written onto iabResult for IabPackageGui to show beside the old
                    // value.
                    iabResult.PromoCoins = Helpers.RoundToNext5((int)(iabResult.Coins * coinPromotion.PayoutValue));
                    iabPackage = CoinPromoPackage;
                    iabPromo = true;
                }
                break;
            case Enums.IABCategory.Diamondpack:
                if (gemPromotion == null)
                    iabPackage = GemPackage;
                else
                {
                    // Same rule for diamonds, written into PromoDiamonds and shown with the gem
                    // promo prefab.
                    iabResult.PromoDiamonds = Helpers.RoundToNext5((int)(iabResult.Diamonds * gemPromotion.PayoutValue));
                    iabPackage = GemPromoPackage;
                    iabPromo = true;
                }
                break;
            case Enums.IABCategory.Special:
                // Special entries never use promo values; freshman IDs take their own prefab.
                iabPackage = iabItem.ProductID.StartsWith("hifrog.special.freshman") ? SpecialFreshManPackage : SpecialPackage;
                break;
            // Any other category logs an error and adds nothing, so the grid lacks that product.
            default:
                Debug.LogError("Unknown IabCategory '" + iabCategory + "' of IabItem ' " + iabItem.ProductID + "'!");
                return;
        }

        GameObject item = NGUITools.AddChild(GridPackages.gameObject, iabPackage);
        item.name = "0" + iabItem.Position;

        IabPackageGui itemPrefabScript = item.GetComponent<IabPackageGui>();
        // Passes this shop object so the package can close it later.
        itemPrefabScript.InitIabPackage(iabItem, iabResult, gameObject, iabPromo);
    }

    private void CreateIabRestorePanel()
    {
        GameObject item = NGUITools.AddChild(GridPackages.gameObject, RestoreInappPackage);
        item.name = "09";
    }

    private void CloseView()
    {
        // In a mini game the panel closes with different flags, and the game over screen is
        // reopened one second later through OpenSecondChance, which Invoke calls by name.
        if (MiniGameController.Instance.PlayingMiniGame)
        {
            GUIController.Instance.CloseFullScreenPanel(gameObject, false, false, false, true);
            Invoke("OpenSecondChance", 1f);
        }
        else
            GUIController.Instance.CloseFullScreenPanel(gameObject, true, false, false, true);
    }

    private void OpenSecondChance()
    {
        // The mini game GUI may not exist, so only the visibility step is guarded.
        if (MiniGameGui.Instance != null)
            MiniGameGui.Instance.SetGuiVisibility(true);
        MiniGameController.Instance.OpenMinigameGameOverScreen();
    }

//#############################################################
    #region UI-HANDLER

    public void ActionClose()
    {
        CloseView();
    }

    /// <summary>
    /// Tab actions rebuild only on an actual change, so tapping the active tab keeps the grid and
    /// its scroll position.
    /// </summary>
    public void ActionGoToCoins()
    {
        if (iabCategory != Enums.IABCategory.Coinpack)
        {
            iabCategory = Enums.IABCategory.Coinpack;
            CreateGridEntrysForIabCategory();
        }
    }

    public void ActionGoToGems()
    {
        if (iabCategory != Enums.IABCategory.Diamondpack)
        {
            iabCategory = Enums.IABCategory.Diamondpack;
            CreateGridEntrysForIabCategory();
        }
    }

    public void ActionGoToSpecial()
    {
        if (iabCategory != Enums.IABCategory.Special)
        {
            iabCategory = Enums.IABCategory.Special;
            CreateGridEntrysForIabCategory();
        }
    }

    #endregion
//#############################################################
}
