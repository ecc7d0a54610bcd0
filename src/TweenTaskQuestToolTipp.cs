using UnityEngine;

/// <summary>
/// This class is just for the tooltip ("Slide your finger down, to see a new task that you can do immideatly."), but could be used over and over for tutorials.
/// It adds the tween animation on a pointing finger, by bouncing it back and forth to point in different directions.
/// </summary>

public class TweenTaskQuestToolTipp : MonoBehaviour
{
    /// <summary>
    /// Finger moves 20 units left and back while stretching, ping-ponging indefinitely.
    /// </summary>
    private Vector3 toolTippPositionStart = new Vector3(145f, -145f, 0);
    private Vector3 toolTippPositionTarget = new Vector3(125f, -145f, 0);
    
    private Vector3 toolTippBigScale = new Vector3(0.85f, 1.15f, 1);
    
    private float timeForTweening = 0.8f;

    void OnEnable()
    {
        RespawnObjects();

        // Started after a delay so the reset position is applied before the loop begins.
        Invoke("StartToolTippTween", 0.5f);
    }

    public void StartToolTippTween()
    {
        MoveAndScaleToolTipp();
    }

    private void RespawnObjects()
    {

        // Stopping old tweens first keeps a re-enabled tooltip from stacking loops or drifting
        // from its start.
        StopTweens();

        transform.localPosition = toolTippPositionStart;
        transform.localScale = Vector3.one;

    }

    private void MoveAndScaleToolTipp()
    {
        
        iTween.MoveTo(gameObject,
                          iTween.Hash("position", this.toolTippPositionTarget, "isLocal", true, "easetype",
                                      iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time",
                                      this.timeForTweening));

        // ScaleBy multiplies the current scale, which is why RespawnObjects resets it to one
        // first.
        iTween.ScaleBy(gameObject, iTween.Hash("amount", this.toolTippBigScale, "isLocal", true, "easetype",                                  iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time",
                                      this.timeForTweening));

    }

    private void StopTweens()
    {
        iTween.Stop(gameObject);
    }       
}
