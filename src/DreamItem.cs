/*
 * Serializable sleep-session record: start time, sprite name, duration, energy rate and boost
 * cost.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DreamItem
{
    public DateTime StartSleepingTime;

    public string DreamSprite;

    public int Minutes;
    public float EnergyPerMinute;

    /// <summary>
    /// Defaults to 100 coins when not set elsewhere.
    /// </summary>
    public int CoinsToBoost = 100;
}
