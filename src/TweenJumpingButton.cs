/*
 * Makes a button hop every few seconds. Awake records its starting local y and starts a
 * self-restarting coroutine. Each pass rises 15 units while widening to 1.1, then bounces back to
 * the recorded y and width 1. The first hop comes 2 s after Awake, and each later one 3.5 s after
 * the previous pass.
 */
using UnityEngine;
using System.Collections;

public class TweenJumpingButton : MonoBehaviour
{
    private float buttonStartPositionY;

    void Awake()
    {
        buttonStartPositionY = transform.localPosition.y;
        // Started by name, so StopCoroutine with the same string can end the loop.
        StartCoroutine("StartJumpingAnimation", 2f);
    }

    private IEnumerator StartJumpingAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);

        iTween.MoveTo(gameObject, iTween.Hash("y", (buttonStartPositionY + 15f),
                                     "islocal", true,
                                     "easetype", iTween.EaseType.easeOutSine,
                                     "time", 0.5f));

        iTween.ScaleTo(gameObject, iTween.Hash("x", 1.1,
                                     "islocal", true,
                                     "easetype", iTween.EaseType.easeOutSine,
                                     "time", 0.5f));

        // The return tweens start 0.3 s in, before the 0.5 s rise has finished.
        yield return new WaitForSeconds(0.3f);

        iTween.MoveTo(gameObject, iTween.Hash("y", (buttonStartPositionY),
                                     "islocal", true,
                                     "easetype", iTween.EaseType.easeOutBounce,
                                     "time", 0.4f));

        iTween.ScaleTo(gameObject, iTween.Hash("x", 1,
                                     "islocal", true,
                                     "easetype", iTween.EaseType.easeOutBounce,
                                     "time", 0.4f));

        // Restarts itself, so the cycle repeats with a 3.5 s wait each time. It continues until
        // the coroutine is stopped or the object is disabled or destroyed.
        StartCoroutine("StartJumpingAnimation", 3.5f);
    }
}
