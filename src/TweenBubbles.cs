/*
 * Gives a bubble a small looping drift in its local XY plane. StartBubbleTween stops any running
 * tween and rolls a new direction and start delay. After that delay it calls StartTween by name
 * through Invoke, which loops the bubble back and forth along that offset. The tween is also
 * stopped when the component is disabled.
 */
using UnityEngine;

public class TweenBubbles : MonoBehaviour
{
    /// <summary>
    /// Local offset for one drift swing. Each axis is at most 0.03 units, and z is always 0.
    /// </summary>
    private Vector3 randomMove;
    /// <summary>
    /// Seconds to wait before the tween starts, from 0 to 0.5. This keeps bubbles started in the
    /// same frame out of step.
    /// </summary>
    private float randomDelay;
    private float timeForTweening = 2f;

    private void OnDisable()
    {
        iTween.Stop(gameObject);
    }

    public void StartBubbleTween()
    {
        // Stopping first keeps repeated calls from stacking several MoveBy tweens on one object.
        StopBubbleTween();
        SetRandomValues();
        Invoke("StartTween", randomDelay);
    }

    public void StopBubbleTween()
    {
        iTween.Stop(gameObject);
    }

    private void StartTween()
    {
        timeForTweening = Random.Range(2f, 2.75f);
        // With pingPong the bubble goes out by randomMove and then back. Each leg lasts
        // timeForTweening.
        iTween.MoveBy(gameObject,
                        iTween.Hash("amount", randomMove,
                                    "isLocal", true,
                                    "easetype", iTween.EaseType.easeInOutSine,
                                    "looptype", iTween.LoopType.pingPong,
                                    "time", timeForTweening //this is just different between 2 and 2.75
                        ));
    }

    private void SetRandomValues()
    {
        // The integer overload of Random.Range excludes its maximum, so this returns 0 to 3 and
        // picks a quadrant. For example, case 1 gives a negative x and a positive y.
        switch (Random.Range(0, 4))
        {
            case 0:
                randomMove = new Vector3(Random.Range(-0.03f, 0f), Random.Range(-0.03f, 0f), 0);
                break;
            case 1:
                randomMove = new Vector3(Random.Range(-0.03f, 0f), Random.Range(0f, 0.03f), 0);
                break;
            case 2:
                randomMove = new Vector3(Random.Range(0, 0.03f), Random.Range(-0.03f, 0f), 0);
                break;
            case 3:
                randomMove = new Vector3(Random.Range(0, 0.03f), Random.Range(0f, 0.03f), 0);
                break;
            default:
                break;
        }
        randomDelay = Random.Range(0f, 0.5f);

    }
}
