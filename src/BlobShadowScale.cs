/*
 * Drives the Projector on this object from the frog's animator every frame. Its aspect ratio
 * follows the float read through AnimatorParams.BlobShadowAspectHash, and in a small set of states
 * the projector is turned 90 degrees about its forward axis. Nothing runs until Init is invoked
 * through the LaunchController.InitAwake subscription made in Awake; Init sets the flag and then
 * performs the Projector lookup. The isRotated flag keeps the +90 and -90 turns paired. Every
 * aspect value passes through ApplyAspectScale, which clamps it.
 */
using UnityEngine;

/// <summary>
/// Updates the scale of the blob shadow by analyzing the current animator state
/// </summary>
public class BlobShadowScale : MonoBehaviour
{
    #region Member

    /// <summary>
    /// Found with GetComponent on this GameObject; Update does nothing while it is missing.
    /// </summary>
    private Projector frogBlobShadow;
    /// <summary>
    /// True while the transform carries the extra +90 degree turn; both rotation helpers check it,
    /// so the turn is never applied or undone twice in a row.
    /// </summary>
    private bool isRotated;
    private bool isInitialized;

    #endregion

    #region Public Properties

    public float FullStretchApectRatio = 4.0f;
    public float StandUpAspectRatio = 1.0f;

    #endregion

    #region Unity

    void Awake()
    {
        LaunchController.InitAwake += this.Init;
    }

    private void Init()
    {
        this.isInitialized = true;
        // OnEnable returns early until the flag is set, so calling it here performs the Projector
        // lookup that an earlier OnEnable skipped.
        this.OnEnable();
    }

    void OnEnable()
    {
        if (!this.isInitialized)
        {
            return;
        }

        this.frogBlobShadow = gameObject.GetComponent<Projector>();

        if (!this.frogBlobShadow)
        {
            DebugController.LogWarning("Blob shadow not found!");
        }
    }

    void Update()
    {
        if (!this.isInitialized)
        {
            return;
        }

        if (!this.frogBlobShadow)
        {
            return;
        }

        //if not in right state, de-rotate shadow
        if (!this.AnimatorInBlobShadowVerticalState())
        {
            // This runs before the state chain below, so leaving a twist or kick-up state undoes
            // the turn in that same frame; while in one of those states the turn is kept.
            this.ResetBlobShadowRotation();
        }

        // keep the aspect ratio in line with the animator parameter (for idle)
        if (AnimatorController.Instance.IsInIdleState())
        {
            // Idle and all the ground states below read the same animator value; the branches
            // differ only in which state test matches first.
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }

        // groundstates
        else if (AnimatorController.Instance.AnimatorInState(AnimatorStates.LayDownState))
        {
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }
        else if (AnimatorController.Instance.AnimatorInState(AnimatorStates.SleepLeftState) || AnimatorController.Instance.AnimatorInState(AnimatorStates.SleepRightState))
        {
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }
        else if (AnimatorController.Instance.AnimatorInState(AnimatorStates.StandUpRightSleep))
        {
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }
        else if (AnimatorController.Instance.AnimatorInState(AnimatorStates.PullAwayLeftState))
        {
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }
        else if (AnimatorController.Instance.AnimatorInState(AnimatorStates.StandUpLeftPullAwayState))
        {
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }
        else if (AnimatorController.Instance.AnimatorInState(AnimatorStates.PullAwayRightState))
        {
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }
        else if (AnimatorController.Instance.AnimatorInState(AnimatorStates.StandUpRightPullAwayState))
        {
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }

        //if in right state, rotate
        else if (this.AnimatorInBlobShadowVerticalState())
        {
            // Reached only when none of the states above matched. The helper turns only once, so
            // staying in KickUpState for many frames keeps a single 90 degree turn.
            this.RotateBlobShadow90Degree();
            this.ApplyAspectScale(FrogIk.Instance.Animator.GetFloat(AnimatorParams.BlobShadowAspectHash));
        }
        else
        {
            this.ApplyAspectScale(1.0f);
        }
    }

    #endregion

    #region Helper

    /// <summary>
    /// True in any of four states: twist left 3, twist right 3, kick-up, and kick-up from twist 3.
    /// </summary>
    private bool AnimatorInBlobShadowVerticalState()
    {
        if (AnimatorController.Instance.AnimatorInState(AnimatorStates.TwistLeft3State))
        {
            return true;
        }

        if (AnimatorController.Instance.AnimatorInState(AnimatorStates.TwistRight3State))
        {
            return true;
        }

        if (AnimatorController.Instance.AnimatorInState(AnimatorStates.KickUpState))
        {
            return true;
        }

        if (AnimatorController.Instance.AnimatorInState(AnimatorStates.KickUpFromTwist3State))
        {
            return true;
        }

        return false;
    }

    private void RotateBlobShadow90Degree()
    {
        if (!this.isRotated)
        {
            // Transform.Rotate works in local space by default, so this turns the projector about
            // its own forward axis, the axis it projects along.
            this.transform.Rotate(Vector3.forward, 90.0f);
            this.isRotated = true;
        }
    }

    private void ResetBlobShadowRotation()
    {
        if (this.isRotated)
        {
            this.transform.Rotate(Vector3.forward, -90.0f);
            this.isRotated = false;
        }
    }

    private void ApplyAspectScale(float factor)
    {
        // The clamp keeps the ratio between 1 and FullStretchApectRatio. With the default of 4, a
        // parameter of 5 gives 4 and a parameter of 0.3 gives 1.
        this.frogBlobShadow.aspectRatio = Mathf.Clamp(factor, 1.0f, this.FullStretchApectRatio);
    }

    #endregion
}
