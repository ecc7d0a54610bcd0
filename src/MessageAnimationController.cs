/*
 * Slides a message panel in and out with iTween and moves on to the next queued message once it
 * has slid out. The show methods hide the top info panel and tween to local y 35 after 0.3 s, and
 * may schedule a timed hide. The hide methods tween back to the y saved in Awake, and
 * SetNextMessage runs when that tween completes. StopAnimation blocks a second hide until the next
 * show resets it.
 */
using UnityEngine;

public class MessageAnimationController : MonoBehaviour
{
    #region Variables

    // Public
    public static MessageAnimationController Instance;

    public GameObject AchievementTweenAnimationPrefab;

    public GameObject AchievementTweenAnimationParent;

    public bool IsVisible = false;

    public float animationTimer = 0.4f;

    // Private
    private bool stopAnimation;

    private bool closeAutomatic;

    /// <summary>
    /// When true, SetNextMessage does not ask MessageController for the next message.
    /// </summary>
    private bool waitForEndOfTweenAnimtion = false;

    #region Positions

    private float startPositionY;
    private float endPositionY;

    #endregion

    #endregion

    #region Unity Methods

    /// <summary>
    /// Registers this object as the static Instance, so the last one to wake wins, and saves the
    /// local y the hide tweens return to.
    /// </summary>
    void Awake()
    {
        // sets the instance of this object
        Instance = this;

        // saved initial position
        startPositionY = transform.localPosition.y;
    }
    #endregion

    #region Methods

    // MOVE IN

    public void StartAnimationToShowMessage(bool cAutomatic = true, float closeAfterSeconds = 3f, bool wait = false)
    {
        GUIController.Instance.HideTopInfoPanel();

        closeAutomatic = cAutomatic;
        waitForEndOfTweenAnimtion = wait;

        StopAnimation = false;
        IsVisible = true;

        // Stopping running tweens first keeps a new show from fighting a hide that is still
        // moving.
        iTween.Stop(gameObject);

        iTween.MoveTo(gameObject, iTween.Hash("delay", 0.3f, "y", 35.0f, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", animationTimer));

        // Any pending timed hide is cancelled before rescheduling; the extra 0.3 s covers the
        // tween's start delay, so the default 3 s becomes 3.3 s.
        CancelInvoke("StartAnimationToHideMessage");

        if (closeAutomatic)
        {
            Invoke("StartAnimationToHideMessage", closeAfterSeconds + 0.3f);
        }
    }

    public void StartAnimationToShowAchievementMessage(MyAchievement achievement)
    {
        GUIController.Instance.HideTopInfoPanel();

        closeAutomatic = true;
        waitForEndOfTweenAnimtion = false;

        StopAnimation = false;
        IsVisible = true;

        iTween.Stop(gameObject);

        iTween.MoveTo(gameObject, iTween.Hash("delay", 0.3f, "y", 35.0f, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", animationTimer));

        CancelInvoke("StartAnimationToHideMessage");

        if (closeAutomatic)
        {
            Invoke("StartAnimationToHideMessage", 3.3f);
        }

        // add achievement tween animation
        GameObject go = NGUITools.AddChild(AchievementTweenAnimationParent, AchievementTweenAnimationPrefab);

        AchievementTweenAnimation ata = go.GetComponent<AchievementTweenAnimation>();
        ata.InitAchievementTweenObjectAndStartAnimations(achievement);
    }

    // MOVE OUT
    public void StartAnimationToHideMessage()
    {
        if (!StopAnimation)
        {
            StopAnimation = true;
            IsVisible = false;

            iTween.Stop(gameObject);

            // If closeAutomatic is false, this hide only resets the flags: the panel stays in
            // place and SetNextMessage never runs, leaving the close-click path to move it.
            if (closeAutomatic)
            {
                iTween.MoveTo(gameObject, iTween.Hash("y", startPositionY, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", animationTimer, "onComplete", "SetNextMessage", "onCompleteTarget", gameObject));
            }
        }
    }

    public void StartAnimationToHideMessageByCloseClick()
    {
        if (!StopAnimation)
        {
            // Clearing closeAutomatic here keeps a timed hide that fires later from starting a
            // second tween.
            closeAutomatic = false;
            StopAnimation = true;
            IsVisible = false;

            iTween.Stop(gameObject);

            iTween.MoveTo(gameObject, iTween.Hash("y", startPositionY, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", animationTimer, "onComplete", "SetNextMessage", "onCompleteTarget", gameObject));
        }
    }

    private void SetNextMessage()
    {
        // During the tutorial, every message that finishes sliding out advances to the next
        // checkpoint.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            FirstThreeMinutesController.Instance.GoToNextCheckPoint();
        }

        GUIController.Instance.ShowTopInfoPanel();

        MessageGUI.Instance.PanelMessage.SetActive(false);

        if (!waitForEndOfTweenAnimtion)
        {
            MessageController.Instance.NextMessage();
        }
    }

    #endregion

    #region Getter and Setter

    public bool StopAnimation
    {
        get { return stopAnimation; }
        set { stopAnimation = value; }
    }

    #endregion
}
