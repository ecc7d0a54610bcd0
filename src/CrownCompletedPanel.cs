/*
 * Shows the reward panel for a completed mini-game crown. CreateView asks HighScoreController for
 * the pending mini-game and level and closes the view when the mini-game is None. Otherwise it
 * fills the icon, crown sprite, XP and karma, resets every animated object to a collapsed scale
 * and schedules the particle effect at 0.3 s. After 1 s a coroutine chain tweens the ribbons, the
 * done label and the OK button. Rewards are granted only when ActionCrownComplete runs: it places
 * XP and karma in the scene, tells HighScoreController, removes the effect and closes the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrownCompletedPanel : GUIPanelView
{
    // Crown Animation
    public UISprite MiniGameSprite;
    public UISprite Crown;
    public UILabel KarmaLabel;
    public GameObject FxQuestEnd;
    private GameObject questEndEffect;
    public GameObject Ribbon;
    public GameObject RibbonLeft;
    public GameObject RibbonRight;
    public GameObject DoneLabel;
    public GameObject OkButton;
    public GameObject OkButtonBackground;
    public string AudioClipReward;

    // Rewards
    private MiniGame miniGame;
    private HighScoreController.HighScoreLevel highscoreLevel;
    private int karmaReward;
    private int xpReward;

    // Animations
    private float ribbonSpawnX = 1.0f;
    private float ribbonLeftRightX = 1.0f;
    private float timeForTweening = 0.2f;

    private float doneSpawnScaleX = 1.0f;

    private Vector3 okButtonBigScale = new Vector3(0.95f, 1.05f, 1f);
    private float timeForButtonTweening = 0.8f;

    protected override void CreateView()
    {
        // Both out values come from the controller, and MiniGame.None means there is no crown to
        // present.
        HighScoreController.Instance.GetCrownCompletedValues(out miniGame, out highscoreLevel);
        if (miniGame == MiniGame.None)
        {
            CloseView();
        }
        else
        {
            // Set Items
            MiniGameSprite.spriteName = ItemController.Instance.GetItemByID((int)miniGame).IconName;
            MiniGameSprite.MakePixelPerfect();
        }

        SoundController.Instance.PlayOneShot(AudioClipReward, SoundController.SoundLayer.Fx);

        // Each level displays the crown one tier above its name: Wood gives bronze, Bronze gives
        // silver, and both Silver and Gold give gold. XP rises by 10 per case. A level not listed
        // leaves both the sprite and xpReward at their previous values.
        switch (highscoreLevel)
        {
            case HighScoreController.HighScoreLevel.Wood:
                Crown.spriteName = "iconGameCrownBronze_Filled";
                xpReward = 10;
                break;
            case HighScoreController.HighScoreLevel.Bronze:
                Crown.spriteName = "iconGameCrownSilver_Filled";
                xpReward = 20;
                break;
            case HighScoreController.HighScoreLevel.Silver:
                Crown.spriteName = "iconGameCrownGold_Filled";
                xpReward = 30;
                break;
            case HighScoreController.HighScoreLevel.Gold:
                Crown.spriteName = "iconGameCrownGold_Filled";
                xpReward = 40;
                break;
        }

        Crown.alpha = 1.0f;

        // Karma is twice the level's integer value plus one. An enum value of 0 gives +2, and a
        // value of 3 gives +8.
        karmaReward = 2 * ((int)highscoreLevel + 1);
        KarmaLabel.text = "+" + karmaReward;

        // This must run before the tweens start, so that each tween grows from the collapsed
        // 0.0005 x scale rather than from a leftover full size.
        ResetAllAnimationObjects();

        Invoke("ShowEffect", 0.3f);

        StartCoroutine(StartLevelAnimations());
    }

    /// <summary>
    /// Sets all animated components to initial scale or position.
    /// </summary>
    private void ResetAllAnimationObjects()
    {
        DoneLabel.transform.localScale = new Vector3(0.0005f, 1.0f, 1.0f);

        Ribbon.transform.localScale = new Vector3(0.0005f, 1.0f, 1.0f);
        Ribbon.SetActive(false);
        RibbonLeft.transform.localScale = new Vector3(0.0005f, 1.0f, 1.0f);
        RibbonRight.transform.localScale = new Vector3(0.0005f, 1.0f, 1.0f);
        RibbonLeft.SetActive(false);
        RibbonRight.SetActive(false);

        OkButton.transform.localScale = Vector3.one * 0.0005f;
        // The background is set back to 1 because the ping-pong ScaleBy at the end of the button
        // animation scales it relative to its current size.
        OkButtonBackground.transform.localScale = Vector3.one;
    }

    private IEnumerator StartLevelAnimations()
    {
        // After this 1 s delay the ribbon and button coroutines run side by side. The button waits
        // a further 0.4 s, so it appears once the ribbons are already moving.
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(StartRibbonAnimation());
        StartCoroutine(StartOkayButtonAnimation());
    }

    private IEnumerator StartRibbonAnimation()
    {
        Ribbon.SetActive(true);
        iTween.ScaleTo(Ribbon, iTween.Hash("x", ribbonSpawnX, "isLocal", true,
            "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening));
        // The done label begins 0.15 s into the ribbon's 0.2 s tween, so the two overlap, and
        // easeOutBack makes the label overshoot slightly.
        iTween.ScaleTo(DoneLabel.gameObject, iTween.Hash("delay", 0.15f, "x", doneSpawnScaleX, "isLocal", true,
            "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));

        // This waits 0.3 s, so the side ribbons start only after the centre ribbon's 0.2 s tween
        // has finished.
        yield return new WaitForSeconds(timeForTweening + 0.1f);

        RibbonLeft.SetActive(true);
        RibbonRight.SetActive(true);
        iTween.ScaleTo(RibbonLeft, iTween.Hash("x", ribbonLeftRightX, "isLocal", true,
            "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));
        iTween.ScaleTo(RibbonRight, iTween.Hash("x", ribbonLeftRightX, "isLocal", true,
            "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));
    }

    private IEnumerator StartOkayButtonAnimation()
    {
        yield return new WaitForSeconds(timeForTweening * 2.0f);
        iTween.ScaleTo(OkButton, iTween.Hash("scale", Vector3.one, "isLocal", true,
            "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));

        yield return new WaitForSeconds(timeForTweening);
        // The tween is stopped and the scale is snapped to exactly one, so the button ends at full
        // size however the easeOutBack tween was left. The background then pulses without end by
        // the factor (0.95, 1.05).
        iTween.Stop(OkButton);
        yield return new WaitForSeconds(timeForTweening);

        OkButton.transform.localScale = Vector3.one;
        iTween.ScaleBy(OkButtonBackground, iTween.Hash("amount", okButtonBigScale, "isLocal", true,
            "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", timeForButtonTweening));
    }

    private void ShowEffect()
    {
        // The effect is spawned only if a prefab is assigned, and it is kept in a field so
        // DestroyQuestEndEffect can remove it later.
        if (FxQuestEnd)
        {
            questEndEffect = NGUITools.AddChild(gameObject, FxQuestEnd);
            questEndEffect.transform.localPosition = new Vector3(0.0f, -15.0f, -6.6f);
        }
    }

    public void DestroyQuestEndEffect()
    {
        if (questEndEffect)
        {
            Destroy(questEndEffect);
        }
    }

    private void GiveRewards()
    {
        List<Reward> allRewards = new List<Reward>();
        // XP and karma travel together as one list, so the scene controller receives both rewards
        // in a single call.
        allRewards.Add(new Reward(RewardType.XP, xpReward));
        allRewards.Add(new Reward(RewardType.Karma, karmaReward));
        SceneRewardsController.Instance.PlaceRewardsIntoScene(allRewards);
        HighScoreController.Instance.RewardForCrownShown(miniGame);
    }

    #region UI_Callbacks
    public void ActionCrownComplete()
    {
        // Rewards are given and the effect is destroyed before CloseView hands the panel back to
        // GUIController.
        GiveRewards();
        DestroyQuestEndEffect();
        CloseView();
    }
    #endregion

    private void CloseView()
    {
        GUIController.Instance.CloseFullScreenPanel(gameObject, true, false, false, true);
    }
}
