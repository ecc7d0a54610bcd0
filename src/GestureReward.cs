/*
 * Stores coin, fun and energy amounts for a gesture reward and fills them from the matching child
 * elements of an XML node, leaving absent ones at zero.
 */
using System;
using System.Xml;
using UnityEngine;

[Serializable]
public class GestureReward
{
    public int CoinGain;
    public int EnergyLoss;

    public int FunGain;
    
    public GestureReward()
    {
        CoinGain = 0;
        FunGain = 0;
        EnergyLoss = 0;        
    }

    public GestureReward(int coinGain, int funGain, int energyLoss)
    {
        CoinGain = coinGain;
        FunGain = funGain;
        EnergyLoss = energyLoss;
    }

    public static GestureReward ParseGestureReward(XmlNode gestureRewardNode)
    {
        XmlNodeList xmlNodeList = gestureRewardNode.ChildNodes;
        GestureReward gestureReward = new GestureReward();
        foreach (XmlNode childNode in xmlNodeList)
        {
            // Unknown element names are ignored.
            switch (childNode.Name)
            {
                case "CoinGain":
                    // TryParse writes 0 on failure, so a bad value, or a later bad duplicate
                    // element, leaves the field at 0; with duplicate elements the last one wins.
                    int.TryParse(childNode.InnerText, out gestureReward.CoinGain);
                    break;
                case "FunGain":
                    int.TryParse(childNode.InnerText, out gestureReward.FunGain);
                    break;
                case "EnergyLoss":
                    int.TryParse(childNode.InnerText, out gestureReward.EnergyLoss);
                    break;
            }
        }
        return gestureReward;
    }
}
