/*
 * Serializable data for one jump-rope step: an event, an indicator and their spin-count offsets.
 */
using System;
using UnityEngine;

[System.Serializable]
public class JumpSequence 
{
    public int SpinCountDiffToLastEvent;
    public JumpRopeGame.JumpEvent JumpEvent;
    public JumpRopeGame.Indicator Indicator;
    public int IndicatorSpinCoutOffset;
}
