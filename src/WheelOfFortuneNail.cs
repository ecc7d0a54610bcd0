using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Peg on the wheel. Each trigger contact plays a random hit clip and flicks the nose, depending on
/// which spin phase is active.
/// </summary>
public class WheelOfFortuneNail : MonoBehaviour
{
    /// <summary>
    /// Reference to the WheelOfFortune object.
    /// </summary>
    public GameObject Wheel;
    private WheelOfFortune wheelOfFortune;

    /// <summary>
    /// Reference to the Nose Transform.
    /// </summary>
    public Transform NoseTransform;
    private WheelOfFortuneNoseController wheelOfFortuneNoseController;

    /// <summary>
    /// Dummy object to check if a nail is still colliding with the Stopper or not.
    /// </summary>
    public GameObject DummyObject;

    /// <summary>
    /// Audio clip of Nail hitting the Stopper.
    /// </summary>
    public List<string> AudioClipHitNail;

    void Start()
    {
        wheelOfFortuneNoseController = NoseTransform.GetComponent<WheelOfFortuneNoseController>();
        wheelOfFortune = Wheel.GetComponent<WheelOfFortune>();
    }

    void OnTriggerEnter(Collider coll)
    {
        // Plays on every contact in any phase. An empty AudioClipHitNail list would make the index
        // fail.
        SoundController.Instance.PlayOneShot(AudioClipHitNail[UnityEngine.Random.Range(0, AudioClipHitNail.Count)], SoundController.SoundLayer.Fx);
        if (wheelOfFortune.IsRotating && wheelOfFortune.RotationWithNails)
        {
            // Below 0.07 the speed passed to the nose is divided by 1000. The nose's 1/speed timer
            // then reaches 2 s or more, so it makes one slow 1 s flick instead of a fast tween.
            if (wheelOfFortune.rigidbody.angularVelocity.magnitude < 0.07)
            {
                wheelOfFortuneNoseController.StartRotation(true, 0, (wheelOfFortune.rigidbody.angularVelocity.magnitude / 1000), name);
            }
            else
            {
                wheelOfFortuneNoseController.StartRotation(true, 0, wheelOfFortune.rigidbody.angularVelocity.magnitude, name);
            }
        }
        else if (wheelOfFortune.InitRotationWithNails)
        {
            wheelOfFortuneNoseController.InitStartAnimation(wheelOfFortune.rigidbody.angularVelocity.magnitude, name);
        }
    }
}
