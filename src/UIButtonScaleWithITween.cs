/*
 * Shrinks the object to PressAmount over Duration seconds while it is pressed and scales it back
 * to one on release, reacting to the OnPress(bool) message that NGUI sends to pressed objects.
 */
using UnityEngine;

/// <summary>
/// This class scales a button down on press and up on press release.
/// </summary>

public class UIButtonScaleWithITween : MonoBehaviour
{
    
    public Vector3 PressAmount = new Vector3(0.85f, 0.85f, 1);
    public float Duration = 0.1f;

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            iTween.ScaleTo(gameObject,
                          iTween.Hash("scale", this.PressAmount, "looptype", iTween.LoopType.none, "easetype",
                                      iTween.EaseType.linear, "time", this.Duration));

        }
        else
        {
            iTween.ScaleTo(gameObject,
                          iTween.Hash("scale", Vector3.one, "looptype", iTween.LoopType.none, "easetype",
                                      iTween.EaseType.linear, "time", this.Duration));
        }
    }


}
