using UnityEngine;

/// <summary>
/// This class adds a punsh tween animation for the feedback buttons on top (achievements, quests, medallions) to get the players attention.
/// </summary>

public class TweenTopButtons : MonoBehaviour
{

    /// <summary>
    /// Punch adds this amount then springs back to the original scale within 0.25 s.
    /// </summary>
    Vector3 punshAmount = new Vector3(1.5f, 1.5f, 0);
    float timeForPunshTweening = 0.25f;

    public void PunshTopButton()
    {
        iTween.PunchScale(gameObject,
                          iTween.Hash("amount", this.punshAmount, "looptype", iTween.LoopType.none, "easetype",
                                      iTween.EaseType.linear, "time", this.timeForPunshTweening));
    }
}
