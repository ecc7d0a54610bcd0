using System;
using UnityEngine;

/// <summary>
/// The feedback Bubble that appears next to the frog
/// </summary>
public class FeedbackBubble : MonoBehaviour
{
    #region Delegates

    /// <summary>
    /// Delegate for feedback bubble hide action.
    /// </summary>
    public delegate void FeedbackBubbleHideAction();

    #endregion

    #region Events

    /// <summary>
    /// Event to be called when the Feedback Bubble has hidden.
    /// </summary>
    public static event FeedbackBubbleHideAction OnFeedbackBubbleHide;

    #endregion

    #region Fields

    /// <summary>
    /// Set in Awake, so with more than one bubble in the scene the last one to wake wins.
    /// </summary>
    public static FeedbackBubble Instance;

    public GameObject BubblePanel;
    public UISprite BubbleBackground;
    public UISprite BubbleItem;
    public UILabel BubbleLabel;

    public string AudioClipPathShowBubble;
    public string AudioClipPathHideBubble;

    public GameObject FxBubbleRemove;

    private BoxCollider itemBoxCollider;
    private string bubbleItemString;

    private Vector3 frogPosition;
    private Vector3 bubblePositionOffset;
    private Vector3 hedgehogPosition;

    private Vector3 bubbleScale = new Vector3(.95f, 1.05f, 1f); // scale factor for bubble animation background-image
    private Vector3 bubbleSpawnScale = Vector3.one;
    private float timeForTweening = 1f; // time for the tween animation of the bubble-image
    private bool feedbackBubbleIsActive;
    private float automaticHideTime;
    /// <summary>
    /// Seconds the bubble may stay visible before Update hides it; it only counts when
    /// checkAutomaticHideTime is set.
    /// </summary>
    private float automaticHideTimer = 30f;
    private bool checkAutomaticHideTime;
    private bool isHedgehogBubble;

    /// <summary>
    /// Holds 0, 1 or 2 and selects the hedgehog offset; any other value leaves hedgehogPosition as
    /// it was before the fixed z is applied.
    /// </summary>
    private int environmentCustomizationStep;
    #endregion

    #region Properties

    /// <summary>
    /// Gets a value indicating whether the feedback bubble is active.
    /// </summary>
    public bool FeedbackBubbleIsActive
    {
        get { return feedbackBubbleIsActive; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        // get the box collider for the bubble-panel
        itemBoxCollider = BubblePanel.GetComponent<BoxCollider>();

        // receive hide feedback bubble event of Frog animation controller
        BubbleFeedbackAnimationController.HideFeedbackBubble += HideBubble;
    }

    /// <summary>
    /// Unity OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        BubbleFeedbackAnimationController.HideFeedbackBubble -= HideBubble;
    }

    /// <summary>
    /// Unity Update
    /// </summary>
    private void Update()
    {
        // Hide hint text if it is set to display automatically after some time 
        if (feedbackBubbleIsActive && checkAutomaticHideTime &&
            (Time.time - automaticHideTime) > automaticHideTimer)
        {
            // Cleared before hiding so the timeout fires once per show; ShowBubble sets it again.
            checkAutomaticHideTime = false;
            // Timed hides play no removal effect, unlike a click.
            HideBubble(false);
        }
    }

    /// <summary>
    /// Unity Fixed Update
    /// </summary>
    private void FixedUpdate()
    {
        // Only frog bubbles follow the head; a hedgehog bubble is positioned once.
        if (feedbackBubbleIsActive && !isHedgehogBubble)
        {
            SetFeedbackBubblePosition();
        }
    }

    /// <summary>
    /// Fires if the user clicks on the Bubble to reveal te category of the item
    /// </summary>
    public void ActionGoToCategory()
    {
        if (feedbackBubbleIsActive)
        {
            BubbleFeedbackAnimationController.Instance.GoToCategory();
            HideBubble(true);
        }
    }

    /// <summary>
    /// Sets the feedback bubble position.
    /// </summary>
    private void SetFeedbackBubblePosition()
    {
        // Anchor point is 0.2 to the right of the frog, at head height, at a fixed z of -5.9, plus
        // the offset that InitBubble chooses.
        frogPosition =
            Camera.main
                .WorldToViewportPoint(new Vector3(FrogIk.Instance.transform.position.x + 0.2f,
                        FrogIk.Instance.IkBodyparts.Head.EndBone.transform.position.y, -5.9f) + bubblePositionOffset);
        // Viewport coordinates run 0..1, so they are scaled to pixels with UIHelper's factor. For
        // example, x 0.5 on a 1920 wide screen with factor 1 gives 960.
        frogPosition.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
        frogPosition.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
        frogPosition.z = 0;

        transform.localPosition = frogPosition;
    }

    /// <summary>
    /// Has to be seperated because hedgehog change position between the three enviroment changes.
    /// </summary>
    private void SetFeedbackBubblePositionForHedgehog()
    {
        // The hedgehog stands in a different place in each environment step, so each step has its
        // own offset; steps 1 and 2 use the same value.
        switch (environmentCustomizationStep)
        {
            case 0:
                hedgehogPosition = GameObject.FindGameObjectWithTag("Hedgehog").transform.position +
                                   new Vector3(.2f, .7f, 0);
                break;

            case 1:
                hedgehogPosition = GameObject.FindGameObjectWithTag("Hedgehog").transform.position + 
                                   new Vector3(0.4f, 0.8f, 0);
                break;

            case 2:
                hedgehogPosition = GameObject.FindGameObjectWithTag("Hedgehog").transform.position +
                                   new Vector3(.4f, .8f, 0);
                break;
        }
        // Fixed depth replaces the hedgehog's z before projection so the bubble lands in front of
        // it.
        hedgehogPosition.z = -5.6f;
        hedgehogPosition = Camera.main.WorldToViewportPoint(hedgehogPosition);
        hedgehogPosition.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
        hedgehogPosition.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
        hedgehogPosition.z = 0;

        transform.localPosition = hedgehogPosition;
    }

    /// <summary>
    /// Activates feedback bubble.
    /// </summary>
    /// <param name="bubbleString">Bubble item string.</param>
    /// <param name="itemId">Id of the item.</param>
    /// <param name="atlas">Atlas of the resource.</param>
    public void ActivateBubble(string bubbleString, int itemId = 0,
        UiAtlasSource.UiAtlasType atlas = UiAtlasSource.UiAtlasType.Item)
    {
        bubbleItemString = bubbleString;
        // InitBubble reads bubbleItemString as the sprite name, so the string has to be assigned
        // first.
        InitBubble(atlas, itemId);
        ShowBubble();
        // AnimateBubble leaves at once if the bubble is inactive, so it must start after
        // InitBubble has set the active flag.
        StartCoroutine(AnimateBubble());
    }

    /// <summary>
    /// Activates the collider of the bubble item.
    /// </summary>
    private void ActivateColliderAfterDelay()
    {
        itemBoxCollider.enabled = true;
    }

    /// <summary>
    /// Activates the text bubble. Generall used for text bubble of environment customization.
    /// </summary>
    /// <param name="textCounter">Current Text counter.</param>
    public void ActivateBubble(int textCounter)
    {
        // Clears any earlier bubble first: stops its tween, disables the collider and fires
        // OnFeedbackBubbleHide. Listeners therefore get a hide even when a new bubble replaces the
        // old one.
        HideBubble();
        // Must be set before SetFeedbackBubblePositionForHedgehog, which switches on it.
        environmentCustomizationStep = textCounter;
        isHedgehogBubble = true;
        BubblePanel.SetActive(true);
        switch (textCounter)
        {
            case 0:
                BubbleItem.gameObject.SetActive(true);
                BubbleLabel.gameObject.SetActive(false);
                itemBoxCollider.enabled = true;
                // Only step 0 shows a clickable icon; steps 1 and 2 show text with the collider
                // off.
                BubbleItem.spriteName = "iconShopLevelEditor";
                BubbleItem.height = 50;
                BubbleItem.width = 50;
                BubbleBackground.width = 110;
                break;

            case 1:
                BubbleItem.gameObject.SetActive(false);
                BubbleLabel.gameObject.SetActive(true);
                itemBoxCollider.enabled = false;
                BubbleLabel.text = Localization.Get("StageTutorial.2.Description");
                // Only the label's z changes, to -20, so the text draws in front of the
                // background; x and y stay as they were.
                BubbleLabel.transform.localPosition = new Vector3(BubbleLabel.transform.localPosition.x,
                    BubbleLabel.transform.localPosition.y, -20f);
                BubbleBackground.width = 230;
                break;

            case 2:
                itemBoxCollider.enabled = false;
                BubbleItem.gameObject.SetActive(false);
                BubbleLabel.gameObject.SetActive(true);
                BubbleLabel.text = Localization.Get("StageTutorial.3.Description");
                BubbleLabel.transform.localPosition = new Vector3(BubbleLabel.transform.localPosition.x,
                    BubbleLabel.transform.localPosition.y, -20f);
                BubbleBackground.width = 230;
                break;
        }
        SetFeedbackBubblePositionForHedgehog();
        feedbackBubbleIsActive = true;
        ShowBubble();
        StartCoroutine(AnimateBubble());
    }

    /// <summary>
    /// Initializes the bubble.
    /// </summary>
    private void InitBubble(UiAtlasSource.UiAtlasType atlasType, int itemId)
    {
        // Wearing the hat with ID 12000 lowers the bubble to 0.9 instead of 1.1.
        if (ItemController.Instance.GetCurrentCustomizedHat().ID == 12000)
        {
            bubblePositionOffset = new Vector3(0.2f, 0.9f, 0f);
        }
        else
        {
            bubblePositionOffset = new Vector3(0.2f, 1.1f, 0f);
        }

        // The tutorial offset takes precedence over the hat offset.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            bubblePositionOffset = new Vector3(0.15f, 0.85f, 0f);
        }

        feedbackBubbleIsActive = true;
        
        itemBoxCollider.enabled = true;
        BubbleLabel.gameObject.SetActive(false);
        // set up the hint item next to the frog
        BubbleItem.gameObject.SetActive(true);
        BubbleItem.spriteName = bubbleItemString;
        isHedgehogBubble = false;

        var item = ItemController.Instance.GetItemByID(itemId);
        var spriteColor = Color.white;
        // With no item for the ID (the default is 0), the sprite stays white. Only colour items
        // tint it, always at full opacity.
        if (item != null)
        {
            if (item.Category == ItemCategory.CustomizeColor || item.Category == ItemCategory.CustomizeEyeColor)
            {
                spriteColor = item.ColorItem.Color;
                spriteColor.a = 1f;
            }
        }
        BubbleItem.color = spriteColor;
        
        BubbleItem.atlas = UiAtlasSource.Instance.GetUiAtlas(atlasType);
        BubbleBackground.width = 110;
        BubbleBackground.height = 110;

        // Fits the icon to 80 wide inside the 110 background while keeping its proportions.
        UIHelper.ResizeSpriteWhileKeepingAspectRatio(BubbleItem, 80, UIWidget.AspectRatioSource.BasedOnWidth);

        // Resets the scale left by the pingpong ScaleBy tween, because iTween.Stop does not
        // restore it.
        BubbleBackground.transform.localScale = bubbleSpawnScale;
        BubblePanel.SetActive(true);
    }

    /// <summary>
    /// Show Bubble
    /// </summary>
    private void ShowBubble()
    {
        GetComponent<UIPanel>().enabled = true;

        // During the tutorial the bubble never hides on a timer.
        checkAutomaticHideTime = false;
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            automaticHideTime = Time.time;
            checkAutomaticHideTime = true;
        }

        // play sound 
        SoundController.Instance.PlayOneShot(AudioClipPathShowBubble, SoundController.SoundLayer.Fx);
    }

    /// <summary>
    /// Animates the bubble with iTweenAnimation.
    /// </summary>
    /// <returns>IEnumerator.</returns>
    private System.Collections.IEnumerator AnimateBubble()
    {
        if (!feedbackBubbleIsActive) yield break;
        
        // Short wait before the pulse starts.
        yield return new WaitForSeconds(.1f);
        
        // ScaleBy with pingpong pulses the background between its scale and scale × (0.95, 1.05,
        // 1) until HideBubble stops it.
        iTween.ScaleBy(BubbleBackground.gameObject, iTween.Hash("amount", bubbleScale,
            "isLocal", true,
            "easetype", iTween.EaseType.easeInOutSine,
            "looptype", iTween.LoopType.pingPong,
            "time", timeForTweening));
    }

    /// <summary>
    /// Hides the bubble.
    /// </summary>
    /// <param name="withEffect">If set to <c>true</c> with sound visualy effect.</param>
    private void HideBubble(bool withEffect = true)
    {
        // May run when nothing is shown, as ActivateBubble(int) does; the hide sound still plays
        // and the event still fires.
        GetComponent<UIPanel>().enabled = false;
        itemBoxCollider.enabled = false;
        feedbackBubbleIsActive = false;

        iTween.Stop(BubbleBackground.gameObject);

        if (withEffect)
        {
            // The effect spawns at the bubble's local position as a world position.
            Instantiate(FxBubbleRemove, transform.localPosition, Quaternion.identity);
        }

        // play sound 
        SoundController.Instance.PlayOneShot(AudioClipPathHideBubble, SoundController.SoundLayer.Fx);
        BubblePanel.SetActive(false);
        // Fire OnFeedbackBubbleHide Event
        if (OnFeedbackBubbleHide != null)
        {
            OnFeedbackBubbleHide();
        }
    }

    #endregion
}
