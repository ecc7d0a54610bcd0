/*
 * Allows one wheel spin per calendar day, keeping the last spin time, which can be restored from a
 * JSON "time" field holding a Unix timestamp.
 */
using UnityEngine;
using System;

public class WheelOfFortuneController : MonoBehaviour
{
    private DateTime lastRotationTime = new DateTime(1970, 1, 1);

    /// <summary>
    /// Only the date parts are compared: a spin at 23:59 allows another at 00:00 the next day. The
    /// 1970 default lets the first spin through.
    /// </summary>
    public bool CanRotateWheel()
    {
        if (DateTime.Now.Date != lastRotationTime.Date)
        {
            return true;
        }
        return false;
    }

    public DateTime SaveLastRotationDateTime()
    {
        return lastRotationTime;
    }

    public void LoadJSONWheelOfFortuneObject(JSONObject jsonObject)
    {
        if (jsonObject == null)
        {
            return;
        }

        JSONObject JsonField = jsonObject.GetField("time");
        {
            if (JsonField != null)
            {
                // The cast to int drops any fractional seconds.
                int timestamp = (int)JsonField.n;
                DateTime time = Helpers.TimeFromUnixTimestamp(timestamp);
                LoadLastDateTime(time);
            }
        }
    }

    private void LoadLastDateTime(DateTime dateTime)
    {
        lastRotationTime = dateTime;
    }

    public void SetNewLastRotationTime()
    {
        lastRotationTime = DateTime.Now;
    }
}
