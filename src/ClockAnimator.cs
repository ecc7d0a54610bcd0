/*
 * Spins two clock hands every frame, clockwise in screen space.
 */
using UnityEngine;

public class ClockAnimator : MonoBehaviour
{
    public GameObject Clock;
    public Transform ClockCounterBig;
    public Transform ClockCounterSmall;

    void Update()
    {
        AnimateClock();
    }

    void AnimateClock()
    {
        // The big hand turns 6 × 80 = 480 degrees per second and the small hand 6 × 8 = 48, a 10:1
        // ratio that does not depend on the frame rate.
        ClockCounterBig.Rotate(0, 0, -Time.deltaTime * 6.0f * 80);
        ClockCounterSmall.Rotate(0, 0, -Time.deltaTime * 6.0f * 8);
    }
}
