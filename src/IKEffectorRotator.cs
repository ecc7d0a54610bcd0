/*
 * Turns an object about its local Y axis toward a target angle and then eases it back to a default
 * angle. AddRotation adds to the target and limits how often it accepts input.
 * InitRotationToTarget sets a duration of 45 degrees per second. Update eases the angle with a
 * cosine curve and moves from the forward leg to the return leg, then to idle.
 */
using UnityEngine;

public class IKEffectorRotator : MonoBehaviour
{ 
    public Transform ThisTransform;
    public float defaultYAngle = 180;
    public float startYAngle = 180;
    public float targetYAngle = 180;
    public float rotationAcceptInterval = 0.2f;
    private float AnglePerSecond = 45f;
    public float rotationDuration = 0;
    public enum RotationDirection
    {
        TargetBackToDefault,
        None,
        StartToTarget
    }
    public RotationDirection rotDirection = RotationDirection.None;

    /// <summary>
    /// AddRotation ignores calls made before this time unless the object is idle.
    /// </summary>
    private float nextRotationAcceptTime;
    private float startTime;
    private float progress;
    private float t;
    private float newYAngle;
    private Vector3 localEulerAngles;

    void Awake()
    {
        ThisTransform = transform;
    }

    void Update()
    {
        
        if (this.rotDirection == RotationDirection.None) return;

		// Progress goes from 0 to 1 over rotationDuration, and Coserp reshapes it so the turn
		// starts and ends slowly.
		this.progress = Helpers.FXLinear(Time.time, this.startTime, this.startTime + this.rotationDuration, 0, 1, true);
        this.t = Mathfx.Coserp(0.0f, 1.0f, progress);
        this.newYAngle = Mathf.Lerp(this.startYAngle, this.targetYAngle, t);
        Helpers.SetLocalEulerAngleAxis(ref ThisTransform, Enums.Axis.Y, this.newYAngle);

        switch (this.rotDirection)
        {
            case RotationDirection.StartToTarget:
                // The forward leg leads straight into the return leg.
                if (t >= 1.0f)
                {
                    InitRotationBackToDefault();
                }
                break;
            case RotationDirection.TargetBackToDefault:
                if (t >= 1.0f)
                {
                    ResetRotation();
                }
                break;
            
        }
    }

    void InitRotationToTarget()
    {
        this.startTime = Time.time;
        this.startYAngle = transform.localEulerAngles.y;
        float angleDif = Mathf.Abs(this.startYAngle - this.targetYAngle);
        // Example: a start of 180 and a target of 210 gives 30 / 45 ≈ 0.67 s.
        this.rotationDuration = angleDif / this.AnglePerSecond;
        this.rotDirection = RotationDirection.StartToTarget;
    }

    void InitRotationBackToDefault()
    {
        this.startTime = Time.time;
        // rotationDuration is not recomputed, so the return takes as long as the forward leg.
        this.startYAngle = this.targetYAngle;
        this.targetYAngle = this.defaultYAngle;
        this.rotDirection = RotationDirection.TargetBackToDefault;
    }

    void ResetRotation()
    {
        this.rotDirection = RotationDirection.None;
    }

    public void AddRotation(float newYAngleToAdd, float maxYAngle)
    {
        // Input is accepted when the object is idle or the accept interval has passed, even in the
        // middle of a turn.
        if (!(this.rotDirection == RotationDirection.None || Time.time >= this.nextRotationAcceptTime))
        {
            return;
        }

        // Targets add up across calls but stay within default ± max. Example: default 180, max 30
        // and target 200 with 20 added gives 220, which is clamped to 210.
        this.targetYAngle = Mathf.Clamp(this.targetYAngle + newYAngleToAdd, defaultYAngle - maxYAngle,
            defaultYAngle + maxYAngle);

        this.nextRotationAcceptTime = Time.time + this.rotationAcceptInterval;

        InitRotationToTarget();
    }
}
