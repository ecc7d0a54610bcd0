/*
 * Serializable settings for one sound: its file, volume, pitch and repeat-interval ranges,
 * looping, and the time of day and weather it belongs to.
 */
using System;
using UnityEngine;

/// <summary>
/// Lets Unity save these fields and show them in the inspector when the class is embedded in
/// another object.
/// </summary>
[Serializable]
public class AudioConfig
{
    public string audioFileName;
    public string description = "insert description here";
    public int repeatCyclesCount;
    public int maxPlayCycles;
    public float repeatOffset;
    public float minVolume;
    public float maxVolume;
    public float minRepeatInterval;
    public float maxRepeatInterval;
    public bool loop;
    public float minPitch = 1f;
    public float maxPitch = 1f;
    public WeatherEnums.DayTime dayTime;
    public WeatherEnums.WeatherSoundCondition weatherCondition;
}
