/*
 * Shows the player level, an XP progress fill and the current XP boost percentage. Setup waits for
 * LaunchController's InitAwake event, subscribes to LevelController's level and boost events, and
 * draws the first fill one second later. Level changes animate the fill with iTween, whose
 * onupdate calls SetFillAmount by name. A level-up sets a flag that drops further updates until
 * the new level is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Levelbar : MonoBehaviour
{
    public UILabel LevelLabel;
    public UISprite LevelStarProgressSprite;
    public GameObject LevelStarBackground;
    public GameObject LevelEffect;

    public GameObject XpBonus;
    public UILabel LabelXpBonus;
    public GameObject XpBonusFx;

    /// <summary>
    /// Fill from 0 to 1 that the next animation runs to.
    /// </summary>
    private float targetFill;
    /// <summary>
    /// Set from the start of a level-up fill until the refill begins; level events that arrive
    /// meanwhile are dropped.
    /// </summary>
    private bool levelUpFillIsActive;

    /// <summary>
    /// Last boost percent, used to tell a drop from a rise.
    /// </summary>
    private int xpBoost;

    private Vector3 punshScale = new Vector3(1.1f, 1.1f, 1f);
    private float timeForPunshTweening = 0.2f;
    private float animationTime = 1f;


    private void Awake()
    {
        LaunchController.InitAwake += new LaunchController.OnInitAwakeHandler(InitAwake);
    }

    private void InitAwake()
    {   
        LevelController.OnLevelValuesChanged += new LevelController.OnLevelValueHandler(OnLevelValuesChanged);

        Invoke("SetFillAmountAfterInvoke", 1f);
        LevelController.OnXpBoostValueChanged += new LevelController.OnXpBoostValueHandler(OnXpBoostValueChanged);
    }

    private void SetFillAmountAfterInvoke()
    {
        LevelLabel.text = LevelController.Instance.GetCurrentLevel().ToString();
        // The fill is XP divided by the required XP, e.g. 50 of 200 gives 0.25.
        LevelStarProgressSprite.fillAmount = (float)LevelController.Instance.GetCurrentXp() /
                                            (float)LevelController.Instance.GetRequiredXpForLevel();
    }

    void OnXpBoostValueChanged(int percent)
    {
        // A drop updates the label at once with no effect. An equal or higher value waits a second
        // and adds the effect. Because xpBoost is set before the coroutine runs, the label shows
        // the newest value.
        if(percent < xpBoost)
        {
            xpBoost = percent;
            StartCoroutine(ChangeBoost(0f, false));
        }else
        {
            xpBoost = percent;
            StartCoroutine(ChangeBoost(1f, true));
        }

        if(percent > 0)
        {
            XpBonus.SetActive(true);
        }else
        {
            XpBonus.SetActive(false);
        }
    }

    IEnumerator ChangeBoost(float delay, bool withEffect)
    {
        yield return new WaitForSeconds(delay);
        LabelXpBonus.text = "+" + xpBoost + "%";
        if(withEffect)
        {
            NGUITools.AddChild(XpBonus, XpBonusFx);
        }
    }

    private void OnLevelValuesChanged(int level, float xpProgress, bool isLevelUp = false)
    {
        if (levelUpFillIsActive)
        {
            return;
        }

        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            // In the tutorial a near-zero progress is ignored, so the bar is not emptied.
            if (xpProgress <= 0.0001f)
            {
                return;
            }
            targetFill = xpProgress;
        }else
        {
            targetFill = xpProgress;
        }
        
        

        // The isLevelUp argument is unused. A level-up is detected from current against required
        // XP, e.g. 120 of 100 takes the level-up path.
        StartCoroutine(AnimateLevelFillBar(LevelController.Instance.GetCurrentXp() >= LevelController.Instance.GetRequiredXpForLevel()));
    }

    private IEnumerator AnimateLevelFillBar(bool isLevelUp)
    {
        if (isLevelUp)
        {
            levelUpFillIsActive = true;
        }
        iTween.ValueTo(LevelStarProgressSprite.gameObject, iTween.Hash("from", LevelStarProgressSprite.fillAmount, "to", targetFill, "time", animationTime, "onupdate", "SetFillAmount", "onupdatetarget", gameObject));
        yield return new WaitForSeconds(animationTime);
        // The tween is stopped and the fill snapped after the tween time, so the end value does
        // not depend on the last update frame.
        iTween.Stop(LevelStarProgressSprite.gameObject);
        
        if (isLevelUp)
        {
            LevelStarProgressSprite.fillAmount = 1f;
            StartCoroutine(PunshLevelBackground(LevelController.Instance.GetCurrentLevel()));
        }
        else
        {
            LevelStarProgressSprite.fillAmount = targetFill;
        }
    }

    private void SetFillAmount(float value)
    {
        LevelStarProgressSprite.fillAmount = value;
    }

    private IEnumerator PunshLevelBackground(int level)
    {
        LevelEffect.SetActive(true);
        iTween.PunchScale(gameObject, iTween.Hash("amount", punshScale, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", timeForPunshTweening));
        yield return new WaitForSeconds(timeForPunshTweening);
        // The new level and an empty bar appear once the punch ends, then the bar refills after
        // 1.5 seconds.
        LevelLabel.text = string.Empty + level;
        LevelStarProgressSprite.fillAmount = 0f;

            iTween.Stop(gameObject);

        yield return new WaitForSeconds(1.5f);

        iTween.ValueTo(LevelStarProgressSprite.gameObject, iTween.Hash("from", LevelStarProgressSprite.fillAmount, "to", (float)LevelController.Instance.GetCurrentXp() / (float)LevelController.Instance.GetRequiredXpForLevel(), "time", animationTime, "onupdate", "SetFillAmount", "onupdatetarget", gameObject));

        // Cleared as soon as the refill tween starts, not when it finishes.
        levelUpFillIsActive = false;
        LevelEffect.SetActive(false);

        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            GUIController.Instance.HideCompleteGuiForLevelUpAnimation();
        }
    }
}
