/*
 * Shows a countdown panel while a bonus boost or double-coins mode is active. When the boost event
 * fires, the start time and remaining seconds are recorded; Update then redraws the remaining time
 * each frame. The panel is hidden when the event fires while neither mode is active.
 */
using System;
using UnityEngine;

public class CoinMultiplierPanel : MonoBehaviour
{
    public GameObject MultiplierPanel;
    public UILabel MultiplierTime;

    private bool coinMultiplierIsActive = false;
    private DateTime startTime;
    private int bonusTime;

    void Awake()
    {
        BonusBoostController.OnBonusBoostModeTriggered += SetCoinMultiplier;
    }

    void OnDestroy()
    {
        BonusBoostController.OnBonusBoostModeTriggered -= SetCoinMultiplier;
    }

    void Update()
    {
        if (coinMultiplierIsActive)
        {
            SetMultiplierTime();
        }
    }

    private void SetCoinMultiplier(BonusBoostController.BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInSeconds)
    {
        if (BonusBoostController.Instance.IsInBonusMode() || BonusBoostController.Instance.DoubleCoinsInMinigames)
        {

            // A repeated trigger while the panel is already active is ignored, so the start time
            // and duration are not reset.
            if (coinMultiplierIsActive)
            {
                return;
            }

            MultiplierPanel.SetActive(true);
            startTime = DateTime.Now;
            coinMultiplierIsActive = true;
            bonusTime = remainingBonusBoostTimeInSeconds;

        }
        else
        {
            coinMultiplierIsActive = false;
            MultiplierPanel.SetActive(false);
        }

    }

    private void SetMultiplierTime()
    {
        int currentTime = (int)(DateTime.Now.Subtract(startTime)).TotalSeconds;
        // Remaining time is the duration minus whole elapsed seconds: with 120 s and 30 s elapsed,
        // it shows 90 s.
        MultiplierTime.text = Helpers.GetTimeStringFromSeconds(bonusTime - currentTime, true);
    }
}
