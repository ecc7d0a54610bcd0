/*
 * Keeps a waiting panel open until the next daytime period begins. CreateView finds the period
 * after the current one, loads its localized title and description and starts a once-per-second
 * countdown that closes the panel at zero. Update spins two clock hands while animateClock is set,
 * and OnDisable clears that flag.
 */
using UnityEngine;
using System;
using System.Collections;

public class FreeTaskWaitingPanel : GUIPanelView
{
    #region Attributes
    public UILabel DailyTaskWaitTitle;
    public UILabel DailyTaskWaitDescription;
    public UILabel WaitingTime;
    public GameObject TimePanel;  
    public Transform ClockCounterBig;
    public Transform ClockCounterSmall;

    private bool animateClock = false;
    
    #endregion    



    protected override void CreateView()
    {
        Enums.DayTime nextDayTime = DaytimeController.Instance.CurrentDaytime();
        // This moves to the next period and wraps around, treating the values as 0 to count−1.
        // With four values, the last one (3) wraps to 0.
        nextDayTime = (Enums.DayTime)(((int)nextDayTime + 1) % Enum.GetValues(typeof(Enums.DayTime)).Length);
        DailyTaskWaitTitle.text = Localization.Get("DailyTask.Wait.Title." + nextDayTime);
        DailyTaskWaitDescription.text = Localization.Get("DailyTask.Wait.Description." + nextDayTime);
        StartCoroutine(StartTimer());
        animateClock = true;
    }

    void OnDisable()
    {
        animateClock = false;
    }

    void Update()
    {
        if (animateClock)
        {
            // The big hand turns at 480° per second and the small hand at 48°, a 10:1 ratio. Both
            // are scaled by deltaTime, so their speed does not depend on frame rate.
            ClockCounterBig.Rotate(0.0f, 0.0f, -Time.deltaTime * 480.0f);            
            ClockCounterSmall.Rotate(0.0f, 0.0f, -Time.deltaTime *  48.0f);            
        }
    }

    IEnumerator StartTimer()
    {
        while (true)
        {
            double timeLeft = DaytimeController.Instance.GetSecondsTillNextDayTime();
            WaitingTime.text = Helpers.GetTimespanStringFromSeconds(timeLeft);

            // The label is written before the check, so the final value shown is the zero-or-less
            // reading, and the loop then closes the panel and ends.
            if (timeLeft <= 0)
            {
                Close();
                yield break;
            }
            yield return new WaitForSeconds(1); 
        }
    }

    public void Close()
    {
        GUIController.Instance.CloseFeedbackPanel(gameObject, true);
    }
}
