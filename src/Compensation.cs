/*
 * Turns one server JSON entry into a Compensation. It reads the id from "key" and maps the
 * "rewardType" string onto a RewardType. The "rewardValue" may arrive as a JSON string or a
 * number. The magnitude goes into the Reward, and the sign picks Compensation or Revoke. Any
 * exception, an empty id or a zero value makes the parser return null, so callers only have to
 * filter out nulls.
 */
using UnityEngine;


/// <summary>
/// Says whether the stored reward is given to the player or taken from them; the numeric value
/// itself is always kept non-negative by the parser.
/// </summary>
public enum CompensationType 
{
    Compensation,
    Revoke
}

public class Compensation
{
    public CompensationType CompensationType;
    public Reward Reward;
    public string Id;

    /// <summary>
    /// Returns null instead of throwing for unusable input, so one bad entry in a server list does
    /// not stop the others from being read.
    /// </summary>
    public static Compensation ParseCompensation(JSONObject rewartTypeValueObj)
    {
        Compensation compensation = new Compensation();
        try
        {
            if (rewartTypeValueObj != null)
            {
                rewartTypeValueObj.GetField(ref compensation.Id, "key");
                if (rewartTypeValueObj.GetField("rewardType") != null
                    && rewartTypeValueObj.GetField("rewardValue") != null)
                {
                    string rewardTypeString = rewartTypeValueObj.GetField("rewardType").str;
                    int value;
                    if (rewartTypeValueObj.GetField("rewardValue").IsString)
                    {
                        // If the text does not parse, TryParse sets value to 0, so for example
                        // "abc" ends as a zero reward and the entry is rejected below.
                        int.TryParse(rewartTypeValueObj.GetField("rewardValue").str, out value);
                    }
                    else
                    {
                        // The JSON number is a float and the cast truncates toward zero: 12.7
                        // gives 12, and -0.4 gives 0, which is then rejected as a zero reward.
                        value = (int)rewartTypeValueObj.GetField("rewardValue").n;
                    }
                    RewardType rewardType = RewardType.None;
                    DebugController.Log(rewardTypeString);
                    // An unknown type string leaves RewardType.None; the entry is still kept if
                    // its value is non-zero.
                    switch (rewardTypeString)
                    {
                        case "karma":
                            rewardType = RewardType.Karma;
                            break;
                        case "coins":
                            rewardType = RewardType.Coins;
                            break;
                        case "xp":
                            rewardType = RewardType.XP;
                            break;
                        case "item":
                            rewardType = RewardType.Item;
                            break;
                    }
                    // Math.Abs(int.MinValue) throws OverflowException, which lands in the catch
                    // below and yields null.
                    compensation.Reward = new Reward(rewardType, System.Math.Abs(value));
                    // The sign decides the type: a value of -50 gives a Revoke of 50, a positive
                    // value gives a Compensation.
                    if (value < 0)
                    {
                        compensation.CompensationType = CompensationType.Revoke;
                    }
                    else
                    {
                        compensation.CompensationType = CompensationType.Compensation;
                    }
                }
            }
        }
        catch (System.Exception)
        {
            return null;
        }
        // Final filter: an entry needs a non-empty id and a non-zero amount to be returned.
        if (compensation.Id != string.Empty && compensation.Reward.GetRewardValue() != 0)
        {
            return compensation;
        }
        else
        {
            return null;
        }

    }
}
