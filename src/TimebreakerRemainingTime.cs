/*
 * Shows the remaining timebreaker time while enabled. It subscribes to TimebreakerController's
 * countdown event on enable and, on each update, writes the time label, centres the clock and sets
 * the fill bar, while FixedUpdate spins the two clock hands. When the reported seconds drop below
 * zero, it runs the end sequence once and then stops both label updates and hand rotation until
 * the component is enabled again.
 */
using UnityEngine;

public class TimebreakerRemainingTime : MonoBehaviour
{    
    public GameObject TimePanel;
    public UILabel TimebreakerTime;

    public Transform ClockCounterBig;
    public Transform ClockCounterSmall;

    public UISprite TimeFillSprite;

    /// <summary>
    /// Set to true on every enable and cleared on the first negative countdown value, so the end
    /// sequence runs only once per enable.
    /// </summary>
    private bool showTimebreakerTimer;

    #region Events

    void OnEnable()
    {
        showTimebreakerTimer = true;
        TimebreakerController.OnTimebreakerTimeToFinishUpdated += OnTimebreakerTimeToFinishUpdated;
    }

    void OnDisable()
    {
        TimebreakerController.OnTimebreakerTimeToFinishUpdated -= OnTimebreakerTimeToFinishUpdated;
    }

    private void OnTimebreakerTimeToFinishUpdated(int secondsleft, int totalSeconds)
    {
        if (showTimebreakerTimer)
        {
            if (secondsleft >= 0)
            {                
                TimebreakerTime.text = Helpers.GetTimeStringFromSeconds(secondsleft);

                if (TimePanel)
                    UIHelper.Instance.SetWaitingClockToCenter(TimePanel, TimebreakerTime);

                if (TimeFillSprite)
                    TimeFillSprite.fillAmount = Helpers.FXLinear(secondsleft, 0, totalSeconds, 0, 1, false);
            }
            else
            {
                DebugController.Log("Timebreaker ended!");
                showTimebreakerTimer = false;
                TimebreakerGui gui = GetComponent<TimebreakerGui>();
                if (gui != null)
                    gui.ActionTimebreakerIsOver();
                
                NeedController.Instance.RecoverEnergyAndActivateUI(100, 0.0f);

                // log sale timebreaker without player wake up with video or karma
                Analytics.LogSale("YOUR_EVENT_TOKEN", "TimebreakerWasNotSkipped", "Timebreaker", 0);
            }
        }
    }

    void FixedUpdate()
    {
        if (showTimebreakerTimer)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step; the big hand turns 480 degrees
            // per second, ten times the small hand's 48.
            ClockCounterBig.Rotate(0f, 0f, -Time.deltaTime * 480f);
            ClockCounterSmall.Rotate(0f, 0f, -Time.deltaTime * 48f);
        }
    }

    #endregion
}
