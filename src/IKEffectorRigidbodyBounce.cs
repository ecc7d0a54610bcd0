/*
 * Pushes a physics-driven IK target away with a force and then eases it back to where it started.
 * AddForceToRigidbody makes the body non-kinematic, stores the origin and binds the hands to the
 * body. FixedUpdate watches the speed until it falls below a threshold that Update samples from
 * the first moving frame. Update then lerps the transform back to the origin over bounceBackTime,
 * and ResetBounceBack returns the body to kinematic and unbinds the hands.
 */
using UnityEngine;

public class IKEffectorRigidbodyBounce : MonoBehaviour
{
    public bool bounceBack;
    public float bounceBackTime = 0.5f;
    public bool isAtOrigin = true;
    public float Force = 15f;
    public Vector3 Direction = Vector3.left;
    public float RigidbodyDrag = 2.5f;
    public Enums.BodyType BodyType;
    public BounceMode BounceBackMode;
    /// <summary>
    /// Stays 0 until Update sees a non-zero speed, so the below-threshold check in FixedUpdate
    /// cannot pass before then.
    /// </summary>
    private float BounceBackVelocityThreshold = 0.3f;
    public int framesToWaitAfterAddForce = 30;
    public float PercentOfStartVelocity = 50f;
    /// <summary>
    /// Zero means "not sampled yet"; ResetBounceBack clears it so the next push takes a fresh
    /// sample.
    /// </summary>
    public float StartVelocity;

    /// <summary>
    /// Written only when a push starts from rest, so a push during a return keeps the first rest
    /// point as the target.
    /// </summary>
    private Vector3 origin;
    private Vector3 retransformStartPosition;
    private float t;
    private float reTransformStartTime;
    private float reTransformEndTime;
    public enum BounceMode
    {
        VelocityThreshold,
        ConstantCounterForce,
        DynamicCounterForce
    }
    private int frameCountAtAddForceTime;
    /// <summary>
    /// Zeroed on reset, so the first push after returning is accepted whatever its direction.
    /// </summary>
    private Vector3 currentBounceDirection;

    private void Awake()
    {
        FindBodyType();
    }

    void FindBodyType()
    {
        if (name.Contains("LookAt"))
        {
            BodyType = Enums.BodyType.Head;
        }
        else if (name.Contains("Hand"))
        {
            BodyType = Enums.BodyType.Arm;
        }
        else if (name.Contains("Foot"))
        {
            BodyType = Enums.BodyType.Leg;
        }
        else if (name.Contains("Body"))
        {
            BodyType = Enums.BodyType.Body;
        }
    }

    void FixedUpdate()
    {
        switch (BounceBackMode)
        {
            case BounceMode.VelocityThreshold:
                // Only this mode starts a return; the two counter-force modes do nothing here.
                bool bounceConditionMet = this.rigidbody.velocity.magnitude < BounceBackVelocityThreshold;
                if (!this.isAtOrigin && bounceConditionMet && !this.bounceBack)
                {
                    InitBounceBack();
                }
                break;
            case BounceMode.ConstantCounterForce:
                break;
            case BounceMode.DynamicCounterForce:
                break;
        }

    }


    public void AddForceToRigidbody(Vector3 direction, float force, float drag)
    {
        //Do not add force if movement direction has not changed!
        if (currentBounceDirection == direction)
        {
            return;
        }

        // Stops the lerp in Update so it does not override the new force.
        if (bounceBack)
        {
            InterruptBounceBack();
        }

        this.currentBounceDirection = direction;
        if (!FrogIk.Instance.IkBodyparts.HandsAreBoundToBody)
        {
            FrogIk.Instance.IkBodyparts.BindHandsToBody();
        }

        // isAtOrigin is false during a push or a return, so a new push keeps the origin already
        // stored.
        if (isAtOrigin)
        {
            this.origin = transform.position;
        }
        isAtOrigin = false;
        rigidbody.isKinematic = false;
        rigidbody.drag = drag;
        rigidbody.AddForce(direction * force);
    }

    public bool IsBouncing
    {
        get { return isAtOrigin; }
    }

    void Update()
    {
        // Re-read every frame while the speed is still zero. Example: a first moving speed of 10
        // with PercentOfStartVelocity 50 gives a threshold of 10 / 50 = 0.2.
        if (StartVelocity == 0)
        {
            StartVelocity = this.rigidbody.velocity.magnitude;
            BounceBackVelocityThreshold = StartVelocity / PercentOfStartVelocity;
        }

        if (!this.bounceBack) return;

        // Maps the current time from the window [start, start + bounceBackTime] to a fraction from
        // 0 to 1. With bounceBackTime 0.5, t is 0.5 after 0.25 s.
        t = Helpers.FXLinear(Time.time, reTransformStartTime, reTransformEndTime, 0, 1, true);
        transform.position = Vector3.Lerp(retransformStartPosition, origin, t);

        if (t >= 1.0f)
        {
            ResetBounceBack();
        }

    }

    void InitBounceBack()
    {
        // Clears the momentum so the body keeps still while Update moves the transform directly.
        rigidbody.velocity = Vector3.zero;
        retransformStartPosition = transform.position;
        reTransformStartTime = Time.time;
        reTransformEndTime = reTransformStartTime + bounceBackTime;
        isAtOrigin = false;
        bounceBack = true;
    }

    void ResetBounceBack()
    {
        // Forces a new threshold sample for the next push.
        StartVelocity = 0;
        bounceBack = false;
        isAtOrigin = true;
        // The body stays kinematic until AddForceToRigidbody makes it dynamic again.
        rigidbody.isKinematic = true;
        currentBounceDirection = Vector3.zero;
        FrogIk.Instance.IkBodyparts.UnbindHands();
    }

    void InterruptBounceBack()
    {
        bounceBack = false;
        // The origin is kept, so a later return still goes to the first rest point.
        isAtOrigin = false;
        rigidbody.isKinematic = false;
    }
}
