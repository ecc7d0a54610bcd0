/*
 * Plays a looping squash-and-stretch pulse on an assigned background object for as long as this
 * component is enabled. When disabled, the pulse stops and the background returns to unit scale.
 */
using UnityEngine;

public class TweenButtonBackground : MonoBehaviour
{
    public GameObject ButtonBackground;
    private Vector3 buttonNormalScale = Vector3.one;
    /// <summary>
    /// ScaleBy multiplies the scale. Starting from one, the background reaches 0.95 wide and 1.05
    /// tall, then ping-pongs back.
    /// </summary>
    private Vector3 buttonBigScale = new Vector3(0.95f, 1.05f, 1f);
    private float timeForTweening = 0.8f;

    private void OnEnable()
    {
        // The start is deferred by 0.05 s through a string-named Invoke.
        Invoke("StartButtonBackgroundTweening", 0.05f);
    }

    private void OnDisable()
    {
        StopButtonBackgroundTweening();
    }

    private void StopButtonBackgroundTweening()
    {
        iTween.Stop(ButtonBackground);
        // Stopping the tween leaves the scale wherever it was mid-pulse, so it is put back to one
        // here.
        ButtonBackground.transform.localScale = buttonNormalScale;
    }

    private void StartButtonBackgroundTweening()
    {
        iTween.ScaleBy(ButtonBackground,
                        iTween.Hash("amount", buttonBigScale,
                                    "isLocal", true,
                                    "easetype", iTween.EaseType.linear,
                                    "looptype", iTween.LoopType.pingPong,
                                    "time", timeForTweening
        ));
    }
}
