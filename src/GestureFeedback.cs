/*
 * Holds one gesture's reward and a counter of rewarded uses, capped by RewardPayoutPerDayTime.
 * Each counter change also stamps the current daytime from DaytimeController. The static parser
 * builds an instance from an XML node.
 */
using System;
using System.Xml;
using UnityEngine;

[Serializable]
public class GestureFeedback
{
    public Enums.Gesture Gesture;
    public GestureReward GestureReward = new GestureReward();
    public int RewardPayoutPerDayTime;

    public Enums.DayTime LastUsedDayTime;
    /// <summary>
    /// Counts rewarded uses; reaching RewardPayoutPerDayTime makes IsGestureRewardPossible return
    /// false.
    /// </summary>
    public int UsedRewardPayoutsPerDayTime;

    public void IncreaseRewardPayoutCounter()
    {
        UsedRewardPayoutsPerDayTime++;
        LastUsedDayTime = DaytimeController.Instance.CurrentDaytime();
    }

    public void SetGestureAvailable()
    {
        UsedRewardPayoutsPerDayTime = 0;
        LastUsedDayTime = DaytimeController.Instance.CurrentDaytime();
    }

    public void SetGestureUnAvailable()
    {
        // Filling the counter up to the limit makes the reward check fail without needing a
        // separate flag.
        UsedRewardPayoutsPerDayTime = RewardPayoutPerDayTime;
        LastUsedDayTime = DaytimeController.Instance.CurrentDaytime();
    }

    public bool IsGestureRewardPossible()
    {
        // With a limit of 3, the check passes at 0, 1 and 2 uses, and the third increment blocks
        // it; a limit of 0 never passes.
        return UsedRewardPayoutsPerDayTime < RewardPayoutPerDayTime;
    }

    public GestureReward GetGestureReward()
    {
        return GestureReward;
    }

    public static GestureFeedback ParseGestureFeedbackNode(XmlNode xmlNode)
    {
        GestureFeedback feedback = new GestureFeedback();
        XmlNodeList xmlNodeList = xmlNode.ChildNodes;

        foreach (XmlNode childNode in xmlNodeList)
        {
            switch (childNode.Name)
            {
                case "Gesture":
                    try
                    {
                        feedback.Gesture = (Enums.Gesture) Enum.Parse(typeof (Enums.Gesture), childNode.InnerText);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                        // An unknown gesture name discards the whole entry rather than keeping a
                        // default gesture.
                        return null;
                    }
                    break;
                case "GestureReward":
                    feedback.GestureReward = global::GestureReward.ParseGestureReward(childNode);
                    break;
                case "RewardPayoutsPerDayTime":
                    // A missing or non-numeric element leaves the limit at 0, so the reward is
                    // never possible.
                    int.TryParse(childNode.InnerText, out feedback.RewardPayoutPerDayTime);
                    break;
            }
        }
        return feedback;
    }
}
