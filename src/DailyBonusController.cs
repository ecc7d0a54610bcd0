/*
 * Tracks when the daily bonus was last given, allows a new one after 24 hours and persists that
 * time. GiveDailyBonus reports the task, records the time and spawns the wheel of fortune prefab.
 * The time is saved as a Unix timestamp in JSON in PlayerPrefs, and that string is copied in and
 * out of a larger JSON object in URL-escaped form.
 */
using UnityEngine;
using System;

public class DailyBonusController : MonoBehaviour, ISaveController
{
    public static DailyBonusController Instance;

    /// <summary>
    /// The default lies far in the past, so a player with no saved time passes the 24 hour check.
    /// </summary>
    private DateTime lastTimeBonusReceived = new DateTime(1970, 1, 1);

	public bool DailyBonusReceived = false;

    public GameObject WheelOfFortuneGO;

    private void Awake()
    {
        Instance = this;
    }

    public bool CanGetDailyBonus()
    {
        if (TimebreakerController.Instance.GetIsInTimebreaker())    // No DailyBonus during Timebreaker
            return false;

        // E.g. 30 hours since the last bonus allows a new one; 10 hours does not.
        if (DateTime.Now.Subtract(lastTimeBonusReceived).TotalHours >= 24)
        {
            return true;
        }
        // check the future... broken clock
        else if (DateTime.Now.Subtract(lastTimeBonusReceived).TotalHours < -48)
        {
            // Also allowed when the stored time is more than 48 hours ahead of the device clock,
            // so a clock set back does not block the bonus indefinitely.
            return true;
        }

        return false;
    }

    public void CheckForDailyBonusReward()
    {
        // The task is reported only when a bonus cannot currently be taken.
        if (!CanGetDailyBonus())
        {
            TaskQuestController.Instance.CheckTask(TaskType.Special, (int)SpecialTaskActions.GetDailyReward, 1, Enums.AnalyticsType.None, false);
        }
    }
    
	public void GiveDailyBonus()
	{
        // Nothing in this class clears the flag, so one instance gives at most one bonus unless
        // other code resets the public field.
        if (DailyBonusReceived)
            return;

        // Fire TaskQuest
        TaskQuestController.Instance.CheckTask(TaskType.Special, (int)SpecialTaskActions.GetDailyReward, 1, Enums.AnalyticsType.None, false);

        SetDailyBonusReceived();

		GameObject WheelOfFortune = Resources.Load("Prefabs/WheelOfFortune") as GameObject;
		WheelOfFortuneGO = Instantiate(WheelOfFortune) as GameObject;

	}

    public void SetDailyBonusReceived()
    {
        lastTimeBonusReceived = DateTime.Now;
        DailyBonusReceived = true;
    }

    #region ISaveController implementation

    public void LoadValues(bool afterPause = false)
    {
        string dailyBonus = PlayerPrefs.GetString("DailyBonus", string.Empty);
        if (!string.IsNullOrEmpty(dailyBonus))
        {
            JSONObject jsonObject = new JSONObject(dailyBonus);
            var lastTimeReceived = jsonObject.GetField("lastTimeReceived");
            if (lastTimeReceived != null)
            {
                // The time changes only if the field exists; otherwise the earlier value remains.
                lastTimeBonusReceived = Helpers.TimeFromUnixTimestamp((int)lastTimeReceived.n);
            }
        }
    }

    public void SaveValues()
    {
        JSONObject jObject = new JSONObject(JSONObject.Type.OBJECT);
        jObject.AddField("lastTimeReceived", Helpers.UnixTimestampFromDateTime(lastTimeBonusReceived));
		PlayerPrefs.SetString("DailyBonus", jObject.ToString());
    }

    public void SerializeValues(ref JSONObject json)
    {
        json.AddField("DailyBonus", WWW.EscapeURL(PlayerPrefs.GetString("DailyBonus", string.Empty)));
    }

    /// <summary>
    /// Writes only to PlayerPrefs; LoadValues must run afterwards for lastTimeBonusReceived to
    /// change.
    /// </summary>
    public void DeserializeValues(JSONObject json)
    {
        if (json.HasField("DailyBonus"))
        {
            PlayerPrefs.SetString("DailyBonus", WWW.UnEscapeURL(json.GetField("DailyBonus").str));
        }
    }

    #endregion
}
