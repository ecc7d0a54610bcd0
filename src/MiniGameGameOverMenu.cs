/*
 * Runs the mini game's game over screen as a timed sequence. CreateView settles the bonus boost
 * state, and two seconds later InitGameOverMenu resets the widgets, saves the score and starts
 * several coroutines. Their start delays are offsets of timeForPointAndCrownFillTweening, so they
 * play one after another without waiting on each other. iTween ValueTo calls drive the counting
 * labels and the fill bar through private callbacks named in strings, so those methods have no
 * direct callers. The medal flags, showHighscore, oldTargetValue and deactivateBonusBoostMode
 * carry state between the tween callbacks and the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameGameOverMenu : GUIPanelView
{
    public ApplyScreenshot ApplyScreenshot;
    public string AudioClipPiintCounterPart2;
    public string AudioClipPointCounter;
    public string AudioClipStar1;
    public UISprite BackgroundAchievement;
    public GameObject BonusLabel;
    public UILabel BonusBoostMultiplierLabel;
    public GameObject BoostModeBatch;
    public GameObject Bronze;
    public GameObject BronzeOverlayFx;
    public GameObject FxCrownOverlay;
    public GameObject CopperRainFx;
    private float animationTime;
    private GameObject effect1;
    private GameObject effect2;
    private GameObject effect3;
    private GameObject effectCrown;

    public GameObject FacebookConnectButton;
    public GameObject FacebookShareButton;
    private bool fadeOutCrown;
    private float fadeOutTime1;
    private float fadeOutTime2;
    private float fadeOutTime3;

    public GameObject FxStarsBig;
    public GameObject Gold;

    public GameObject GoldOverlayFx;

    public GameObject GoldRainFx;
    public HighScoreGUI HighscorePanel;
    public GameObject HomeButton;
    public GameObject NextCrownFillFx;
    public UILabel NextCrownRewardLabel;
    public GameObject PanelCenter;
    public GameObject PanelCoinLabel;
    public GameObject PanelPoints;
    public GameObject HighscoreCrownEndlessFx;
    public GameObject PanelHighscoreCrowns;
    public GameObject HighscoreStarLeft;
    public GameObject HighscoreRainFxLeft;
    public GameObject HighscoreStarRight;
    public GameObject HighscoreRainFxRight;
    public GameObject PanelBreakHighscoreLabel;
    public GameObject PanelFillCrowns;
    public GameObject RetryButton;
    public UISprite RetryButtonBackgroundSprite;
    public UISprite RetryButtonSprite;
    public GameObject RewardLabel;

    public GameObject Silver;
    public GameObject SilverOverlayFx;
    public GameObject SilverRainFx;
    public UILabel AchievedCoins;
    public UILabel AchievedPoints;
    public GameObject AchievedPointsForAnimationGameObject;
    public UILabel AchievedPointsForAnimationLabel;
    public GameObject AchievedPointsForAnimationEffect;
    public UILabel AchievedPointsTitle;
    public UISprite AchievedPointsBackground;
    public UISprite CurrentCrown;
    public UISprite TargetCrown;
    public UISprite TargetEmptyCrown;
    public UISprite NextCrownFillSprite;
    public UISprite AchievementBackground;
    public UISprite AchievedCoinSprite;
    private GameObject screenshot;
    private bool showHighscore;
    public GameObject GoToWheelOfFortuneButton;

    /// <summary>
    /// Near-zero scale that hides the medals and highscore stars until StartStarAnimation grows
    /// them, while their objects stay in place.
    /// </summary>
    private Vector3 smallScale = Vector3.one*0.0005f;
    /// <summary>
    /// Duration of each star pop-in. StartStarAnimation waits exactly this long before it stops the
    /// tween and snaps the scale.
    /// </summary>
    private float timeForTweening = 0.2f;
    /// <summary>
    /// Length of the point and coin count-up. The highscore and crown fill coroutines add it to
    /// their start delays so they begin after the count-up ends.
    /// </summary>
    private float timeForPointAndCrownFillTweening = 3.0f;
    /// <summary>
    /// Each medal flag is set once its medal is shown. The count-up callback runs every frame, so
    /// the flags keep each medal animation from starting more than once.
    /// </summary>
    private bool bronzeAlreadyVisible;
    private bool silverAlreadyVisible;
    private bool goldAlreadyVisible;
    private int targetPoints;
    private int targetCoins;
    private int intervalPoints;
    private float pointAnimationTime;
    /// <summary>
    /// Fill of the next crown bar before this round, in tenths. Reaching the current level 3 times
    /// gives 0.3. The fill tween and the particle effect both start from this value.
    /// </summary>
    private float oldTargetValue;
    /// <summary>
    /// True when CreateView forced bonus boost off because its intro is pending. It keeps the retry
    /// button green and stops the next retry from starting in boost mode.
    /// </summary>
    private bool deactivateBonusBoostMode;

    /// <summary>
    /// At tutorial checkpoint 5, boost is turned off through the tutorial path. Otherwise, a
    /// pending boost intro forces boost off and the flag records this. The menu is built two
    /// seconds later through Invoke, which finds InitGameOverMenu by its string name, so renaming
    /// that method breaks the call without a compile error.
    /// </summary>
    protected override void CreateView()
    {
        if(FirstThreeMinutesController.Instance.CurrentCheckPoint == 5)
        {
            BonusBoostController.Instance.DisableBonusBoostModeInTutorial();
        }
        else if(BonusBoostController.Instance.IsBonusBoostIntroPending)
        {
            BonusBoostController.Instance.ForceDisableBonusBoostMode();    
            deactivateBonusBoostMode = true;
        }
        Invoke("InitGameOverMenu", 2.0f);
    }

    public void ActionFacebookShare()
    {
        // The share button is dimmed to half alpha before the upload starts.
        UIHelper.Instance.SetTransparencyAndColliderForWidget(FacebookShareButton, 0.5f, true);
        ApplyScreenshot.UploadScreenshotToFacebook();
    }

    /// <summary>
    /// Order matters here. Widgets are zeroed and hidden before anything animates, and SetScore
    /// must run before the delayed coroutines read showHighscore.
    /// </summary>
    private void InitGameOverMenu()
    {
        // Only for FroggyJump, that game's own camera is switched back on before the background
        // freeze is enabled.
        if (MiniGameController.Instance.ActualMiniGame == MiniGame.FroggyJump)
            MiniGameController.Instance.CurrentMiniGame.GetComponent<MiniGameFroggyJumpController>().GameCamera.SetActive(true);
        
        Camera.main.GetComponent<FreezeBackground>().enabled = true;

        AchievedPoints.text = "0";
        AchievedCoins.text = "0";
        // The achievement background spans the screen width plus 50 units.
        AchievementBackground.width = (int) (UIHelper.Instance.GetWidth() + 50);

        Bronze.transform.localScale = smallScale;
        Silver.transform.localScale = smallScale;
        Gold.transform.localScale = smallScale;

        NextCrownFillSprite.fillAmount = 0;
        TargetCrown.fillAmount = 0;
        HighscoreStarLeft.transform.localScale = smallScale;
        HighscoreStarRight.transform.localScale = smallScale;

        targetPoints = MiniGameController.Instance.PointCounter;
        targetCoins = HighScoreController.Instance.GetCoinValue(targetPoints, HighScoreController.Instance.GetCurrentLevel(MiniGameController.Instance.ActualMiniGame));

        // This is read before SetScore and UpdateHighScore, so it is the pre-round fill.
        // StartFillCrownWithEffect reads the same count again after those calls, and the bar
        // animates the difference. Ten reaches fill one crown, so 7 reaches give 0.7.
        oldTargetValue = HighScoreController.Instance.GetNumberOfTimesCurrentLevelReached(MiniGameController.Instance.ActualMiniGame)/10.0f;

        // A count of 10 or more maps to 0, so the bar starts empty instead of past full.
        if (oldTargetValue >= 1.0f)
        {
            oldTargetValue = 0;
        }

        // The crown task is checked with the level earned by this round's points, whether or not
        // the round set a highscore.
        TaskQuestController.Instance.CheckTask(TaskType.MiniGameCrown, MiniGameController.Instance.ActualGameID, (int) HighScoreController.Instance.GetHighScoreLevelByPointCounter(targetPoints), Enums.AnalyticsType.None);
        
        // SetScore returning true marks a new highscore. Only then are the highscore task and the
        // Fun achievement with value 1 checked.
        if (HighScoreController.Instance.SetScore(MiniGameController.Instance.ActualMiniGame, targetPoints))
        {
            showHighscore = true;
            TaskQuestController.Instance.CheckTask(TaskType.NewHighScore, MiniGameController.Instance.ActualGameID);

            if (AchievementController.Instance != null)
                AchievementController.Instance.CheckAchievement(AchievementType.Fun, 1, (int) MiniGameController.Instance.ActualMiniGame);
        }
        else
        {
            showHighscore = false;
        }

        HighScoreController.Instance.UpdateHighScore(MiniGameController.Instance.ActualMiniGame);

        // Buttons are first set up with the wheel of fortune button hidden. The only call in this
        // class passes false.
        InitGameOverButtons(false);
        ShowCurrentCrownTargetCrownAndFillSprite();

        StartCoroutine(StartPointCoinAndStarAnimation());

        // Below gold, the crown fill bar is shown and animated. At gold the menu switches to
        // endless mode, where a highscore raises the diamond counter, the fill bar is hidden and
        // the centre panel moves to y 30.
        if(HighScoreController.Instance.GetCurrentLevel(MiniGameController.Instance.ActualMiniGame) != HighScoreController.HighScoreLevel.Gold)
        {
            PanelFillCrowns.SetActive(true);
            PanelHighscoreCrowns.SetActive(false);
            PanelBreakHighscoreLabel.SetActive(false);

            // Presets the bar to the pre-round fill, so the later fill tween starts from the
            // progress the player already had.
            NextCrownFillSprite.fillAmount = oldTargetValue;

            StartCoroutine(StartFillCrownWithEffect());

            HighscoreCrownEndlessFx.SetActive(true);

            // Passing false means a highscore here shows the stars but leaves the diamond counter
            // unchanged.
            StartCoroutine(StartNewHighscoreAnimation(false));
        }
        else
        {
            // endless mode

            PanelFillCrowns.SetActive(false);
            PanelHighscoreCrowns.SetActive(true);
            PanelBreakHighscoreLabel.SetActive(true);

            StartCoroutine(StartNewHighscoreAnimation(true));

            PanelCenter.transform.localPosition = new Vector3(PanelCenter.transform.localPosition.x, 30, PanelCenter.transform.localPosition.z);
        }
    }

    /// <summary>
    /// The parameter is forced to false when the launch settings turn the wheel off. As a result,
    /// home, share and retry are shown exactly when the wheel button is hidden. In the tutorial,
    /// the home button gets a finger hint and the other buttons are dimmed. The method then returns
    /// before any bonus boost handling.
    /// </summary>
    private void InitGameOverButtons(bool isWheelOfFortuneIsActive)
    {
        if(FirstThreeMinutesController.Instance.IsInTutorial())
        {
            FingerAnimationController.Instance.StartFingerAnimationAtGameObject(HomeButton);

            UIHelper.Instance.SetTransparencyAndColliderForWidget(RetryButton, 0.5f, true);
            UIHelper.Instance.SetTransparencyAndColliderForWidget(FacebookShareButton, 0.5f, true);

            FacebookConnectButton.transform.parent.gameObject.SetActive(true);
            FacebookConnectButton.SetActive(true);
            UIHelper.Instance.SetTransparencyAndColliderForWidget(FacebookConnectButton, 0.5f, true);
        }
        else
        {
            UIHelper.Instance.SetTransparencyAndColliderForWidget(RetryButton, 1.0f, true);
            UIHelper.Instance.SetTransparencyAndColliderForWidget(FacebookConnectButton, 1.0f, true);
        }
        if (!LaunchController.Instance.ShowMiniGameWheelOfFortune)
            isWheelOfFortuneIsActive = false;

        HomeButton.SetActive(!isWheelOfFortuneIsActive);
        FacebookShareButton.SetActive(!isWheelOfFortuneIsActive);
        RetryButton.SetActive(!isWheelOfFortuneIsActive);

        GoToWheelOfFortuneButton.SetActive(isWheelOfFortuneIsActive);

        if (FirstThreeMinutesController.Instance.IsInTutorial())
            return;

        // If the round did not start in boost mode, the retry button stays green. Otherwise it
        // turns gold after one second unless CreateView forced boost off. The start-in-boost flag
        // is then cleared exactly when boost was forced off.
        if (!MiniGameController.Instance.StartMiniGameAtBonusBoostMode)
        {
            MiniGameController.Instance.StartMiniGameAtBonusBoostMode = false;
            SetRetryButtonSpriteDependingOnBonusBoostMode(false);
        }
        else
        {
            if (deactivateBonusBoostMode)
            {
                SetRetryButtonSpriteDependingOnBonusBoostMode(false);
            }
            else
            {
                StartCoroutine(StartRetryButtonSpriteExchange(true));
            }

            MiniGameController.Instance.StartMiniGameAtBonusBoostMode = !deactivateBonusBoostMode;
        }
    }

    /// <summary>
    /// Swaps both retry sprites between their gold and green names, and shows the boost badge only
    /// for gold.
    /// </summary>
    private void SetRetryButtonSpriteDependingOnBonusBoostMode(bool bonusBoostModeIsActive)
    {
        if (bonusBoostModeIsActive)
        {
            RetryButtonBackgroundSprite.spriteName = "buttonGold";
            RetryButtonSprite.spriteName = "iconGamesReplayGold";
        }
        else
        {
            RetryButtonBackgroundSprite.spriteName = "buttonGreen";
            RetryButtonSprite.spriteName = "iconGamesReplay";
        }

        BoostModeBatch.SetActive(bonusBoostModeIsActive);
    }

    /// <summary>
    /// The one second wait makes the gold swap and its star burst appear after the buttons are set
    /// up.
    /// </summary>
    private IEnumerator StartRetryButtonSpriteExchange(bool bonusBoostModeIsActive)
    {
        yield return new WaitForSeconds(1.0f);
        SetRetryButtonSpriteDependingOnBonusBoostMode(bonusBoostModeIsActive);
        NGUITools.AddChild(RetryButtonBackgroundSprite.gameObject, FxStarsBig);
    }

    /// <summary>
    /// After one second, points and coins count up from 0 together, and the points callback starts
    /// each medal as its threshold is passed. With zero points only the counter sound plays, and no
    /// medal, punch or boost coin bonus follows. Once the count-up ends, the points label punches,
    /// gets a star burst and hands over to the boost coin bonus.
    /// </summary>
    private IEnumerator StartPointCoinAndStarAnimation()
    {
        yield return new WaitForSeconds(1.0f);

        if(targetPoints == 0)
        {
            SoundController.Instance.PlayOneShot(AudioClipPointCounter, SoundController.SoundLayer.GUI);
            yield break;
        }

        // iTween calls the named onupdate method on this object every frame with the current eased
        // value.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", targetPoints, "easetype", iTween.EaseType.easeOutSine, "time", timeForPointAndCrownFillTweening, "onupdate", "SetNewPointValueAndCheckForNextStar", "onupdatetarget", gameObject));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", targetCoins, "easetype", iTween.EaseType.easeOutSine, "time", timeForPointAndCrownFillTweening, "onupdate", "SetNewCoinValue", "onupdatetarget", gameObject));

        yield return new WaitForSeconds(timeForPointAndCrownFillTweening);
        iTween.PunchScale(AchievedPoints.gameObject, iTween.Hash("amount", new Vector3(2,2,1), "time", 1.0f));
        NGUITools.AddChild(AchievedPoints.gameObject, FxStarsBig);

        StartCoroutine(StartSpecialCoinAnimationInBonusBoostMode());
    }

    /// <summary>
    /// Starts when the count-up has finished, after the 1 s delay plus its duration. In endless
    /// mode a highscore also resets oldTargetValue and raises the diamond counter before the two
    /// highscore stars appear.
    /// </summary>
    private IEnumerator StartNewHighscoreAnimation(bool increaseDiamondValue)
    {
        yield return new WaitForSeconds(1.0f + timeForPointAndCrownFillTweening);
       
        if (showHighscore)
        {
            AchievedPointsTitle.text = Localization.Get("Minigame.Highscore");

            if (increaseDiamondValue)
            {
                oldTargetValue = 0.0f;
                MiniGameController.Instance.IncreaseHighscoreDiamondCounter();
            }

            ShowHighscoreStar();
        }
    }

    /// <summary>
    /// The checks are independent, so a large jump in one frame can show several medals at once.
    /// For example, with bronze at 100 and silver at 300, a value of 120 shows bronze only, and a
    /// jump from 90 to 310 shows both.
    /// </summary>
    private void SetNewPointValueAndCheckForNextStar(float points)
    {
        AchievedPoints.text = ((int) points).ToString();

        if(!bronzeAlreadyVisible && points >= HighScoreController.Instance.GetMinBronze())
        {
            ShowBronze();
        }
        if (!silverAlreadyVisible && points >= HighScoreController.Instance.GetMinSilver())
        {
            ShowSilver();
        }
        if(!goldAlreadyVisible && points >= HighScoreController.Instance.GetMinGold())
        {
            ShowGold();
        }
    }

    /// <summary>
    /// Recentres the coin icon and number as the digits widen. The pair's width is label width plus
    /// icon width plus a 5 unit gap. The icon moves to minus half of that, and the label sits 5
    /// units past the icon's width. With a 60 wide label and a 40 wide icon the total is 105, so
    /// the icon goes to x -52.5 and the label to x -7.5.
    /// </summary>
    private void SetNewCoinValue(float value)
    {
        AchievedCoins.text = ((int) value).ToString();

        int newWidth = AchievedCoins.width + AchievedCoinSprite.width + 5;
        AchievedCoinSprite.transform.localPosition = new Vector3(-(newWidth/2.0f), AchievedCoinSprite.transform.localPosition.y, AchievedCoinSprite.transform.localPosition.z);
        AchievedCoins.transform.localPosition = new Vector3(AchievedCoinSprite.transform.localPosition.x + 5 + AchievedCoinSprite.width, AchievedCoins.transform.localPosition.y, AchievedCoins.transform.localPosition.z);
    }

    /// <summary>
    /// Waits 1.2 s after a highscore, or 0.5 s otherwise. The bonus then runs if the round started
    /// in boost mode, boost was force-disabled, or coin doubling is on, and only when the coin
    /// reward is nonzero.
    /// </summary>
    private IEnumerator StartSpecialCoinAnimationInBonusBoostMode()
    {
        
        if(showHighscore)
        {
            yield return new WaitForSeconds(1.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (!MiniGameController.Instance.StartMiniGameAtBonusBoostMode && !deactivateBonusBoostMode && !BonusBoostController.Instance.DoubleCoinsInMinigames)
            yield break;

        if (targetCoins == 0)
            yield break;

        SoundController.Instance.PlayOneShot("Sounds/GUI/GameOverBoostModeExtraCoins", SoundController.SoundLayer.Fx);

        // The coin background widens from 184 to 419 and shifts left while the reward label and
        // points panel shrink away, making room for the bonus label. The same values are reversed
        // near the end of this coroutine.
        iTween.ValueTo(BackgroundAchievement.gameObject, iTween.Hash("from", 184f, "to", 419f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f, "onupdate", "ScaleCoinBackground", "onupdatetarget", gameObject));
        iTween.MoveTo(BackgroundAchievement.gameObject, iTween.Hash("x", -103, "easetype", iTween.EaseType.easeInOutSine, "islocal", true, "time", 0.25f));
        iTween.ScaleTo(RewardLabel, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f));
        iTween.ScaleTo(PanelPoints, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f));    
        iTween.MoveTo(PanelCoinLabel, iTween.Hash("y", 5.5f, "easetype", iTween.EaseType.easeInOutSine, "islocal", true, "time", 0.25f));
        iTween.ScaleTo(PanelCoinLabel, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1), "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f));
        BonusLabel.SetActive(true);
        iTween.ScaleTo(BonusLabel, iTween.Hash("scale", new Vector3(1, 1, 1), "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f));

        BonusBoostMultiplierLabel.gameObject.SetActive(true);
        // Both tweens are delayed 0.5 s, so the multiplier label pops to 1.2 while fading in. The
        // fade-out below is queued 0.7 s later with its own 2.5 s delay.
        iTween.ScaleTo(BonusBoostMultiplierLabel.gameObject, iTween.Hash("delay", 0.5f, "scale", Vector3.one * 1.2f, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
        iTween.ValueTo(gameObject, iTween.Hash("delay", 0.5f, "from", 0f, "to", 1f, "easetype", iTween.EaseType.linear, "time", 0.5f, "onupdate", "FadeOutBonusBoostMultiplierLabel", "onupdatetarget", gameObject));

        yield return new WaitForSeconds(0.7f);

        iTween.ValueTo(gameObject, iTween.Hash("delay", 2.5f, "from", 1f, "to", 0f, "easetype", iTween.EaseType.linear, "time", 0.8f, "onupdate", "FadeOutBonusBoostMultiplierLabel", "onupdatetarget", gameObject));

        NGUITools.AddChild(BonusBoostMultiplierLabel.gameObject, FxStarsBig);

        yield return new WaitForSeconds(1.0f);

        // The coin value is recomputed from the stored points and the current level, then counted
        // up to double over half a second. For example, 25 coins become 50.
        int targetCoinValue = HighScoreController.Instance.GetCoinValue(targetPoints, HighScoreController.Instance.GetCurrentLevel(MiniGameController.Instance.ActualMiniGame));

        if (targetCoinValue == 0)
            yield break;

        iTween.ValueTo(gameObject, iTween.Hash("from", targetCoinValue, "to", targetCoinValue*2, "easetype", iTween.EaseType.linear, "time", 0.5f, "onupdate", "SetNewCoinValue", "onupdatetarget", gameObject));

        yield return new WaitForSeconds(0.5f);
        iTween.PunchScale(AchievedCoins.gameObject, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 1f), "time", 0.5f));

        yield return new WaitForSeconds(1.2f);

        // Reverses the layout changes above, restoring the 184 wide background and the normal
        // scales and positions.
        iTween.ValueTo(BackgroundAchievement.gameObject, iTween.Hash("from", 419f, "to", 184f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f, "onupdate", "ScaleCoinBackground", "onupdatetarget", gameObject));
        iTween.MoveTo(BackgroundAchievement.gameObject, iTween.Hash("x", 0, "easetype", iTween.EaseType.easeInOutSine, "islocal", true, "time", 0.25f));
        iTween.ScaleTo(RewardLabel, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f));
        iTween.ScaleTo(PanelPoints, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f));
        iTween.MoveTo(PanelCoinLabel, iTween.Hash("y", 0, "easetype", iTween.EaseType.easeInOutSine, "islocal", true, "time", 0.25f));
        iTween.ScaleTo(PanelCoinLabel, iTween.Hash("scale", new Vector3(1, 1, 1), "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f));
        iTween.ScaleTo(BonusLabel, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 1), "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f));
    }

    private void ScaleCoinBackground(float value)
    {
        // Height stays fixed at 75, and only the width follows the tween.
        BackgroundAchievement.SetDimensions((int) value, 75);
    }

    private void FadeOutBonusBoostMultiplierLabel(float value)
    {
        BonusBoostMultiplierLabel.alpha = value;
    }

    /// <summary>
    /// Maps the current crown level to the sprites for the current crown, the filled and empty
    /// versions of the next crown, and the reward text shown for it. The filled target crown stays
    /// hidden until CheckForNextCrown shows it.
    /// </summary>
    private void ShowCurrentCrownTargetCrownAndFillSprite()
    {
        switch (HighScoreController.Instance.GetCurrentLevel(MiniGameController.Instance.ActualMiniGame))
        {
            case HighScoreController.HighScoreLevel.Wood:
                CurrentCrown.spriteName = "iconGameCrownWood_Filled";
                TargetCrown.spriteName = "iconGameCrownBronze_Filled";
                TargetEmptyCrown.spriteName = "iconGameCrownBronze_Empty";
                NextCrownRewardLabel.text = "+2";
                break;
            case HighScoreController.HighScoreLevel.Bronze:
                CurrentCrown.spriteName = "iconGameCrownBronze_Filled";
                TargetCrown.spriteName = "iconGameCrownSilver_Filled";
                TargetEmptyCrown.spriteName = "iconGameCrownSilver_Empty";
                NextCrownRewardLabel.text = "+4";
                break;
            case HighScoreController.HighScoreLevel.Silver:
                CurrentCrown.spriteName = "iconGameCrownSilver_Filled";
                TargetCrown.spriteName = "iconGameCrownGold_Filled";
                TargetEmptyCrown.spriteName = "iconGameCrownGold_Empty";
                NextCrownRewardLabel.text = "+6";
                break;
            case HighScoreController.HighScoreLevel.Gold:
                CurrentCrown.spriteName = "iconGameCrownSilver_Filled";
                TargetCrown.spriteName = "iconGameCrownGold_Filled";
                TargetEmptyCrown.spriteName = "iconGameCrownGold_Empty";
                NextCrownRewardLabel.text = "+8";
                break;
                
        }

        TargetCrown.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs only with nonzero points, starting 1.5 s after the count-up ends. Over 2 s the bar
    /// tweens from the old fill to the newly read one while a particle effect travels along it. The
    /// bar is 389.5 units long, so going from 0.3 to 0.5 moves the effect from bar x + 116.85 to
    /// bar x + 194.75. CheckForNextCrown runs once both tweens end.
    /// </summary>
    private IEnumerator StartFillCrownWithEffect()
    {
        if(targetPoints == 0)
            yield break;

        yield return new WaitForSeconds(timeForPointAndCrownFillTweening + 1.5f);

        float target = HighScoreController.Instance.GetNumberOfTimesCurrentLevelReached(MiniGameController.Instance.ActualMiniGame)/10.0f;

        StartCoroutine(AnimatePoints(target));
        iTween.ValueTo(gameObject, iTween.Hash("from",  oldTargetValue, "to", target, "easetype", iTween.EaseType.easeOutSine, "time", 2.0f, "onupdate", "FillNextCrownFillSprite", "onupdatetarget", gameObject));
        
        NextCrownFillFx.SetActive(true);
        NextCrownFillFx.GetComponent<ParticleSystem>().Play();
        NextCrownFillFx.transform.localPosition = new Vector3((NextCrownFillSprite.transform.localPosition.x + (389.5f * oldTargetValue)), -20, 0);
        iTween.MoveTo(NextCrownFillFx, iTween.Hash("x",  NextCrownFillSprite.transform.localPosition.x + 389.5f * target, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", 2.0f));
        StartCoroutine(HideNextCrownFillFx());

        yield return new WaitForSeconds(2.0f);

        StartCoroutine(CheckForNextCrown());
    }

    private void FillNextCrownFillSprite(float value)
    {
        NextCrownFillSprite.fillAmount = value;
    }

    /// <summary>
    /// A copy of the score flies to the bar's new fill end over 2 s. On the way it counts down from
    /// the score to 0 and fades to half alpha. It grows to 1.5 during the first half second,
    /// shrinks back over the next 1.5 s, and is hidden at the 2 s mark.
    /// </summary>
    private IEnumerator AnimatePoints(float target)
    {
        Vector3 pos = new Vector3((NextCrownFillSprite.transform.localPosition.x + (389.5f * target)), NextCrownFillSprite.transform.localPosition.y, AchievedPointsForAnimationLabel.transform.localPosition.z);
        AchievedPointsForAnimationLabel.gameObject.SetActive(true);
        AchievedPointsForAnimationLabel.text = targetPoints.ToString();
        AchievedPointsForAnimationEffect.SetActive(true);
        iTween.ScaleTo(AchievedPointsForAnimationLabel.gameObject, iTween.Hash("scale", Vector3.one*1.5f, "easetype", iTween.EaseType.linear, "time", 0.5f)); 
        iTween.MoveTo(AchievedPointsForAnimationGameObject, iTween.Hash("position", pos, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", 2.0f));
        SoundController.Instance.PlayOneShot(AudioClipPiintCounterPart2, SoundController.SoundLayer.GUI);
        iTween.ValueTo(gameObject, iTween.Hash("from", targetPoints, "to", 0f, "easetype", iTween.EaseType.easeOutSine, "time", 2.0f, "onupdate", "DecreasePointValue", "onupdatetarget", gameObject));
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.5f, "easetype", iTween.EaseType.easeOutSine, "time", 2.0f, "onupdate", "FadeOutCoinLabel", "onupdatetarget", gameObject));

        yield return new WaitForSeconds(0.5f);

        iTween.ScaleTo(AchievedPointsForAnimationLabel.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeInSine, "time", 1.5f));

        yield return new WaitForSeconds(1.5f);
        AchievedPointsForAnimationLabel.gameObject.SetActive(false);
    }

    private void DecreasePointValue(float value)
    {
        AchievedPointsForAnimationLabel.text = string.Empty + (int) value;
    }

    /// <summary>
    /// Sets the alpha of the flying points copy, not of the coin label.
    /// </summary>
    private void FadeOutCoinLabel(float value)
    {
        AchievedPointsForAnimationLabel.alpha = value;
    }

    /// <summary>
    /// After the 2 s move, the effect is stopped and hidden only if its particle system has
    /// finished playing. Otherwise it stays active.
    /// </summary>
    private IEnumerator HideNextCrownFillFx()
    {
        yield return new WaitForSeconds(2.0f);

        if (!NextCrownFillFx.GetComponent<ParticleSystem>().isPlaying)
        {
            iTween.Stop(NextCrownFillFx);
            NextCrownFillFx.SetActive(false);
        }
    }
      
    /// <summary>
    /// When the saved score completed the current level, an overlay plays on the empty crown. The
    /// filled crown appears a tenth of a second later with a star burst.
    /// </summary>
    private IEnumerator CheckForNextCrown()
    {
        if(HighScoreController.Instance.CurrentLevelFinished(MiniGameController.Instance.ActualMiniGame))
        {
            NGUITools.AddChild(TargetEmptyCrown.gameObject, FxCrownOverlay);

            yield return new WaitForSeconds(0.1f);
            TargetCrown.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.1f);
       
            NGUITools.AddChild(TargetCrown.gameObject, FxStarsBig);

            yield return new WaitForSeconds(1.0f);

        }
       
    }

    /// <summary>
    /// Each medal checks its own Fun achievement value (2, 3 and 4 for bronze, silver and gold),
    /// sets its flag and pops in. Gold grows to scale 1.0, and bronze and silver to 0.7.
    /// </summary>
    private void ShowBronze()
    {
        if(AchievementController.Instance != null)
            AchievementController.Instance.CheckAchievement(AchievementType.Fun, 2, (int) MiniGameController.Instance.ActualMiniGame);

        bronzeAlreadyVisible = true;
        StartCoroutine(StartStarAnimation(Bronze, BronzeOverlayFx, CopperRainFx, 0.7f, false));
    }

    private void ShowSilver()
    {
        if (AchievementController.Instance != null)
            AchievementController.Instance.CheckAchievement(AchievementType.Fun, 3, (int)MiniGameController.Instance.ActualMiniGame);

        silverAlreadyVisible = true;
        StartCoroutine(StartStarAnimation(Silver, SilverOverlayFx, SilverRainFx, 0.7f, false));
    }

    private void ShowGold()
    {
        if (AchievementController.Instance != null)
            AchievementController.Instance.CheckAchievement(AchievementType.Fun, 4, (int)MiniGameController.Instance.ActualMiniGame);

        goldAlreadyVisible = true;
        StartCoroutine(StartStarAnimation(Gold, GoldOverlayFx, GoldRainFx, 1.0f, false));
    }

    /// <summary>
    /// Both highscore stars pass no overlay and set the highscore flag, which recolours the points
    /// panel once they land.
    /// </summary>
    private void ShowHighscoreStar()
    {
        StartCoroutine(StartStarAnimation(HighscoreStarLeft, null, HighscoreRainFxLeft, 1.0f, true));
        StartCoroutine(StartStarAnimation(HighscoreStarRight, null, HighscoreRainFxRight, 1.0f, true));
    }

    /// <summary>
    /// Grows the object from near zero to targetScale with an overshooting ease, then stops the
    /// tween and sets the exact scale so it never rests at an in-between size. A star burst
    /// follows, and the rain effect starts one second later. overlayFx may be null, but rainFx is
    /// used unchecked.
    /// </summary>
    private IEnumerator StartStarAnimation(GameObject go, GameObject overlayFx, GameObject rainFx, float targetScale, bool isHighscore)
    {
        go.SetActive(true);
        go.transform.localScale = Vector3.one * 0.001f;
        SoundController.Instance.PlayOneShot(AudioClipStar1, SoundController.SoundLayer.Fx);
        iTween.ScaleTo(go, iTween.Hash("scale", Vector3.one * targetScale, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));

        if (overlayFx != null)
            overlayFx.SetActive(true);

        yield return new WaitForSeconds(timeForTweening);

        iTween.Stop(go);

        go.transform.localScale = Vector3.one * targetScale;

        NGUITools.AddChild(go, FxStarsBig);

        if (isHighscore)
        {
            AchievedPointsBackground.spriteName = "bgRemember_Joker";
            // Outline colour with red 0, green 12/255 and full blue.
            AchievedPointsTitle.effectColor = new Color(0, 12.0f/255.0f, 1.0f, 1.0f);
            AchievedPoints.effectColor = new Color(0, 12.0f/255.0f, 1.0f, 1.0f);
        }

        yield return new WaitForSeconds(1.0f);

        rainFx.SetActive(true);
    }

    /// <summary>
    /// On resume from a pause, the highscore panel refreshes through its own coroutine, run on this
    /// object.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            StartCoroutine(HighscorePanel.UpdateHighscoreInGameOverAfterPauseApp());

        }
    }

    /// <summary>
    /// OnDisable makes the same call, so the highscore panel's delegates are unregistered both when
    /// this menu is hidden and when it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        HighscorePanel.UnregisterDelegatesAfterCloseGameOverPanel();
    }

    private void OnDisable()
    {
        HighscorePanel.UnregisterDelegatesAfterCloseGameOverPanel();
    }
}
