/*
 * Offers to keep or stop the running evolution potion, showing its icon and a countdown that
 * closes the panel when time runs out. CreateView reads the potion, its start time and its
 * duration from LevelController before starting the timer. Yes re-enables the potion and No stops
 * it, and both then close the panel.
 */
using UnityEngine;
using System;
using System.Collections;

public class ReenablePotionGui : GUIPanelView
{
    #region Fields
    public UILabel LabelTimer;
    public UISprite PotionIcon;

    private Evolution evolution;
    private int duration;
    private DateTime startTime;

    #endregion

    #region Methods

    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        evolution = LevelController.Instance.GetCurrentPotion();
        startTime = LevelController.Instance.GetEvolutionPotionStartTime();
        duration = LevelController.Instance.GetEvolutionPotionDuration();

        // Knirbs maps to the Teen icon. Any other value appends its enum name, so a value named
        // Adult would give "Icon_Potion_Adult".
        if (evolution == Evolution.Knirbs)
        {
            PotionIcon.spriteName = "Icon_Potion_Teen";
        }
        else
        {
            PotionIcon.spriteName = "Icon_Potion_" + evolution;
        }                

        StartCoroutine(StartTimer());
    }

    private IEnumerator StartTimer()
    {
        while (true)
        {
            // The duration is in minutes. For example, 10 minutes with 4 elapsed leaves 600 − 240
            // = 360 seconds.
            double timeLeft = duration * 60 - DateTime.Now.Subtract(startTime).TotalSeconds;

            LabelTimer.text = Helpers.GetTimespanStringFromSeconds(timeLeft);
            if (timeLeft <= 0)
            {
                CloseView();
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion
    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView()
    {
        GUIController.Instance.CloseFeedbackPanel(gameObject, true);
    }

    /// <summary>
    /// Fires if the player pressed on the No button
    /// </summary>
    public void ActionNo()
    {
        LevelController.Instance.StopEvolutionPotion();
        CloseView();
    }

    /// <summary>
    /// Fires if the player pressed on the Yes button
    /// </summary>
    public void ActionYes()
    {
        LevelController.Instance.ReenableEvolutionPotion();
        CloseView();
    }
}
