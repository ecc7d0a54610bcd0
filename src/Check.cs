/*
 * Serializable set of on/off switches, all true by default, each named after one body check.
 */
using System;

[Serializable]
public class Check
{
    public bool BodyAffection = true;
    public bool BodyRotation = true;
    public bool LimitBodyDragArea = true;
    public bool HandXMoveRestriction = true;
    public bool HandZPosition = true;
    public bool BodyPartRotation = true;
    public bool HipYRotation = true;
    public bool FeetXRotation = true;
}
