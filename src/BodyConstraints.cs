/*
 * Serializable set of limits for the body rig: X and Y bounds and a body centre exposed through
 * plain get/set properties, plus public tuning values for rotations, fall height and timing,
 * re-transform timing and hand movement. The properties store values exactly as given, with no
 * range checks.
 */
using System;

[Serializable]
public class BodyConstraints
{
    #region Properties

    /// <summary>
    /// Unity serializes only public fields or fields marked SerializeField, so the four bounds and
    /// the body centre held in these private fields are not stored with the asset; they hold
    /// whatever was last set through the properties or setters.
    /// </summary>
    private float xMinRelative;

    public float XMin
    {
        get { return this.xMinRelative; }
        set { this.xMinRelative = value; }
    }

    private float xMaxRelative;

    public float XMax
    {
        get { return this.xMaxRelative; }
        set { this.xMaxRelative = value; }
    }

    private float yMinRelative;

    public float YMin
    {
        get { return this.yMinRelative; }
        set { this.yMinRelative = value; }
    }

    private float yMaxRelative;
    public float yMaxRealtiveOffset;

    public float YMax
    {
        get { return this.yMaxRelative; }
        set { this.yMaxRelative = value; }
    }

    public float yMinRealtiveOffset = 0.12f;
    private float bodyCenterX;

    public float BodyCenterX
    {
        get { return this.bodyCenterX; }
        set { this.bodyCenterX = value; }
    }

    public float MaxBodyRotation = 45.0f;
    public float MaxHipRotation = 35.0f;
    public float MaxFootXRotation = 45.0f;

    public float MinDistToGroundForFullFeetRotation = 0.2f;
    public float MaxFallHeight = 2.5f;
    public float MinFallTime = 0.2f;
    public float MaxFallTime = 0.5f;
    public float MinBodyPartReTransformTime = 0.35f;
    public float MaxBodyPartReTransformTime = 1;

    //HandMoveRestrictions
    public Enums.HandXRestriction HandXMoveRestriction = Enums.HandXRestriction.StopAtFullHipRotation;

    #endregion

    /// <summary>
    /// Sets both X bounds in one call; nothing checks that newXMin is at most newXMax.
    /// </summary>
    public void SetNewXLimits(float newXMin, float newXMax)
    {
        this.XMin = newXMin;
        this.XMax = newXMax;
    }

    public void SetNewYLimits(float newYMin, float newYMax)
    {
        this.YMin = newYMin;
        this.YMax = newYMax;
    }
}
