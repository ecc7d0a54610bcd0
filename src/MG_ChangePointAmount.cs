/*
 * Keeps a label in step with the mini-game point counter by listening to the controller's
 * point-change event while enabled. On each nonzero change it plays a short scale punch and counts
 * the label up one point per frame toward the new value. A change to zero sets the label straight
 * to 0 without animation.
 */
using UnityEngine;
using System.Collections;

public class MG_ChangePointAmount : MonoBehaviour
{

    private UILabel pointLabel;
    private bool updateCoinCounter = false;
    private int actualPoints;
    private int targetPoints;

    private Vector3 normalScale = Vector3.one;
    private Vector3 bigScale = new Vector3(1.2f, 1.2f, 1f);
    private float timeForTweening = 0.25f;

    void Awake()
    {
        pointLabel = GetComponent<UILabel>();
    }

    void OnEnable()
    {
        MiniGameController.OnPointValueChanged += OnPointValueChanged;

        actualPoints = MiniGameController.Instance.PointCounter;
        pointLabel.text = actualPoints.ToString();
        // Running the handler once here gives a nonzero count a punch at enable. The count-up has
        // nothing to do, since actualPoints already equals the counter.
        OnPointValueChanged(MiniGameController.Instance.PointCounter);
    }

    void OnDisable()
    {
        MiniGameController.OnPointValueChanged -= OnPointValueChanged;
    }

    private void OnPointValueChanged(int points)
    {
        targetPoints = points;
        if (targetPoints == 0)
        {
            pointLabel.text = "0";
            actualPoints = 0;
        }
        else
        {
            StartCoroutine(StartPointCounterPunch());
            StartCoroutine(AnimatePointCounter());
        }
    }
    IEnumerator StartPointCounterPunch()
    {
        iTween.ScaleTo(pointLabel.gameObject, iTween.Hash("scale", bigScale, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong, "time", timeForTweening));
        // Two tween periods make one full grow-and-shrink of the ping-pong loop. Stopping there
        // and forcing the scale back leaves the label at normal size.
        yield return new WaitForSeconds(timeForTweening * 2);
        iTween.Stop(pointLabel.gameObject);
        pointLabel.gameObject.transform.localScale = normalScale;
    }

    IEnumerator AnimatePointCounter()
    {
        yield return new WaitForEndOfFrame();
        if (actualPoints < targetPoints)
        {
            // Adds one point per frame and restarts itself, so going from 10 to 15 takes five
            // frames. A new value below actualPoints but above zero is not counted down.
            pointLabel.text = (++actualPoints).ToString();
            StartCoroutine(AnimatePointCounter());
        }
    }
}
