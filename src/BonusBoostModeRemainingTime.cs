/*
 * Counts down the remaining bonus boost time on a label using the wall clock. When that time runs
 * out, it deactivates its own GameObject. If a graphic panel is assigned, it swaps label and
 * graphic every three seconds and can dim the visible one while a menu is open. Start time and
 * total length are read once per enable, so changes made elsewhere show only after the object is
 * re-enabled.
 */
using UnityEngine;
using System;

public class BonusBoostModeRemainingTime : MonoBehaviour
{
    #region PUBLIC MEMBERS
    public bool TakeCareOfTransparency;
    #endregion

    #region PUBLIC MEMBERS
    public UILabel BonusBoostTime;
    public GameObject BonusBoostGraphicPanel;
    #endregion

    #region PRIVATE MEMBERS
    private bool showBonusBoostTimer;
    private int bonusBoostTotalSeconds;
    private DateTime bonusBoostTimeSpan;
    private bool labelExchangeActive;
    /// <summary>
    /// Accumulated seconds since the last label/graphic swap, compared against
    /// timerForNextExchange.
    /// </summary>
    private float timeForNextExchange;
    private float timerForNextExchange = 3f;
    #endregion

    /// <summary>
    /// In the tutorial the label is hidden and swapping is never enabled, but showBonusBoostTimer
    /// is already true, so Update still counts down and can deactivate the object.
    /// </summary>
    void OnEnable()
    {
        this.bonusBoostTimeSpan = BonusBoostController.Instance.GetBonusBoostStartTime();
        this.bonusBoostTotalSeconds = BonusBoostController.Instance.GetBonusBoostTotalSeconds();
        this.showBonusBoostTimer = true;

        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            this.BonusBoostTime.gameObject.SetActive(false);
            return;
        }

        if (this.BonusBoostGraphicPanel)
        {
            this.labelExchangeActive = true;
            // Starting from Time.time, not zero, means the first swap fires on the first Update
            // once the game has run over three seconds; after that the counter restarts from zero.
            this.timeForNextExchange = Time.time;
            this.BonusBoostGraphicPanel.SetActive(false);
        }
    }

    void Update()
    {
        if (!this.showBonusBoostTimer)
        {
            return;
        }

        // DateTime.Now counts real time, including time the app was closed, and the cast drops
        // fractions. Example: total 600, started 90.7 s ago, elapsed 90, remaining 510.
        int elapsedSeconds = (int)DateTime.Now.Subtract(this.bonusBoostTimeSpan).TotalSeconds;
        int remainingSeconds = this.bonusBoostTotalSeconds - elapsedSeconds;

        if (remainingSeconds >= 0)
        {
            this.BonusBoostTime.text = Helpers.GetTimeStringFromSeconds(remainingSeconds, true);
        }
        else
        {
            // The rest of this Update still runs this frame; Unity stops calling Update only after
            // the object is inactive.
            this.showBonusBoostTimer = false;
            this.gameObject.SetActive(false);
        }

        if (this.BonusBoostGraphicPanel && this.labelExchangeActive)
        {
            this.timeForNextExchange += Time.deltaTime;
            // Strictly greater than 3 s; at about 0.016 s per frame, a swap comes roughly every
            // 188 frames.
            if (this.timeForNextExchange > this.timerForNextExchange)
            {
                this.timeForNextExchange = 0f;

                GameObject timeObject = this.BonusBoostTime.gameObject;
                if (timeObject.activeSelf)
                {
                    timeObject.SetActive(false);
                    this.BonusBoostGraphicPanel.SetActive(true);
                }
                else
                {
                    timeObject.SetActive(true);
                    this.BonusBoostGraphicPanel.SetActive(false);
                }

                if (this.TakeCareOfTransparency)
                {
                    // Called after the swap, so the alpha is applied to whichever widget is now
                    // visible.
                    this.ChangeAlphaValuesDependingOnMenuState(timeObject.activeSelf);
                }
            }
        }
    }

    /// <summary>
    /// Alpha is 1 while the menu is closed, closing or showing the minigame inventory, and 0.5
    /// otherwise. Only the visible widget is changed, so the hidden one keeps its last alpha.
    /// </summary>
    private void ChangeAlphaValuesDependingOnMenuState(bool timePanelIsActive)
    {
        MenuAnimationHandler.MenuStates menuState = MenuAnimationHandler.Instance.MenuState;
        bool menuIsClosed = menuState == MenuAnimationHandler.MenuStates.Closed
            || menuState == MenuAnimationHandler.MenuStates.Closing
            || menuState == MenuAnimationHandler.MenuStates.MinigameInventoryOpen;
        float alpha = menuIsClosed ? 1f : 0.5f;

        if (timePanelIsActive)
        {
            UIHelper.Instance.SetTransparencyAndColliderForWidget(this.BonusBoostTime.gameObject, alpha, true);
        }
        else
        {
            UIHelper.Instance.SetTransparencyAndColliderForWidget(this.BonusBoostGraphicPanel, alpha, true);
        }
    }
}
