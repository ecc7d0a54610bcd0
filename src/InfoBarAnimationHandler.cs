/*
 * Records the scale that each of three info-bar panels and three buttons has at startup, shrinks
 * all six to a near-zero scale at once, and then tweens them back to those recorded scales with
 * iTween. Awake must run before either public method, because both rely on the captured scales and
 * on invisibleScale. The static Instance points at whichever copy of this component woke most
 * recently.
 */
using UnityEngine;

/// <summary>
/// All Animations Tweenings by iTween.
/// </summary>
public class InfoBarAnimationHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so another copy of this component that wakes later replaces it.
    /// </summary>
    public static InfoBarAnimationHandler Instance;

    public GameObject PanelLevel, PanelCoin, PanelKarma;
    Vector3 spawnPanelLevelScale, spawnPanelCoinScale, spawnPanelKarmaScale;

    public GameObject ButtonTaskQuest, ButtonScreenshot, ButtonFreeCredits;
    Vector3 spawnPanelTaskQuestScale, spawnPanelScreenshotScale, spawnPanelFreeCreditsScale;


    /// <summary>
    /// Set in Awake to 0.0005 on every axis, which makes the objects too small to see while their
    /// scale stays nonzero.
    /// </summary>
    Vector3 invisibleScale;
    /// <summary>
    /// Length in seconds of each ScaleTo tween; all six tweens share it, so they start and finish
    /// together.
    /// </summary>
    float timeForTweening = 0.2f;

    void Awake()
    {
        Instance = this;

        // These scene-placed scales are the targets that ScaleAllObjectsToNormalSize tweens back
        // to.
        spawnPanelLevelScale = PanelLevel.transform.localScale;
        spawnPanelCoinScale = PanelCoin.transform.localScale;
        spawnPanelKarmaScale = PanelKarma.transform.localScale;

        spawnPanelTaskQuestScale = ButtonTaskQuest.transform.localScale;
        spawnPanelScreenshotScale = ButtonScreenshot.transform.localScale;
        spawnPanelFreeCreditsScale = ButtonFreeCredits.transform.localScale;

        invisibleScale = Vector3.one * 0.0005f;
    }

    /// <summary>
    /// Assigns the scale directly with no tween, so the objects vanish in the same frame.
    /// </summary>
    public void SetAllObjectsToInvisible()
    {
        PanelLevel.transform.localScale = invisibleScale;
        PanelCoin.transform.localScale = invisibleScale;
        PanelKarma.transform.localScale = invisibleScale;

        ButtonTaskQuest.transform.localScale = invisibleScale;
        ButtonScreenshot.transform.localScale = invisibleScale;
        ButtonFreeCredits.transform.localScale = invisibleScale;
    }

    public void ScaleAllObjectsToNormalSize()
    {
        // isLocal makes iTween target localScale, which matches what Awake captured; easeInOutBack
        // overshoots the target slightly before settling, and LoopType.none plays the tween once.
        iTween.ScaleTo(PanelLevel, iTween.Hash(
                "scale", spawnPanelLevelScale, "isLocal", true, "easetype", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.none,
                "time", timeForTweening));

        iTween.ScaleTo(PanelCoin, iTween.Hash(
                "scale", spawnPanelCoinScale, "isLocal", true, "easetype", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.none,
                "time", timeForTweening));

        iTween.ScaleTo(PanelKarma, iTween.Hash(
                "scale", spawnPanelKarmaScale, "isLocal", true, "easetype", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.none,
                "time", timeForTweening));

        iTween.ScaleTo(ButtonTaskQuest, iTween.Hash(
                "scale", spawnPanelTaskQuestScale, "isLocal", true, "easetype", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.none,
                "time", timeForTweening));

        iTween.ScaleTo(ButtonScreenshot, iTween.Hash(
                "scale", spawnPanelScreenshotScale, "isLocal", true, "easetype", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.none,
                "time", timeForTweening));

        iTween.ScaleTo(ButtonFreeCredits, iTween.Hash(
                "scale", spawnPanelFreeCreditsScale, "isLocal", true, "easetype", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.none,
                "time", timeForTweening));
    }
}
