/*
 * Pops a window open by scaling it to full size every time it is enabled, with a sound and a
 * frog-hiding call. It can shrink the window and disable it, and optionally destroy it afterwards.
 * The frog calls on enable and disable pass the same HideFrogWhileFadeOutBackground flag.
 */
using UnityEngine;
using System.Collections;

public class TweenPopupWindow : MonoBehaviour
{
    public string AudioClipShowPopup;

    private bool removeActive = false;

    /// <summary>
    /// The scale the window shrinks to before it is disabled. On the next enable, it grows back
    /// from here to one.
    /// </summary>
    private Vector3 invisibleScale = new Vector3(0.05f, 0.05f, 1f);
    private Vector3 normalScale = Vector3.one;
    private float timeForTweening = 0.4f;

    /// <summary>
    /// Passed to both the hide and show frog calls, so they stay paired.
    /// </summary>
    public bool HideFrogWhileFadeOutBackground = true;

    void OnEnable()
    {
        // Scales from whatever size the window has when enabled. After a shrink that is 0.05,
        // which gives the pop-in.
        ScaleDialogToNormalScale();
        MainMenuController.Instance.HideFrogForInventory(HideFrogWhileFadeOutBackground, 10f, 3f);
    }

    void OnDisable()
    {
        MainMenuController.Instance.ShowFrogAfterInventory(HideFrogWhileFadeOutBackground, 10f);
    }

    #region fadeout (minimize) popup
    private void ScaleDialogToNormalScale()
    {
        iTween.ScaleTo(gameObject,
                        iTween.Hash("scale", normalScale,
                                    "isLocal", true,
                                    "easetype", iTween.EaseType.easeOutBack,
                                    "looptype", iTween.LoopType.none,
                                    "time", timeForTweening
                        )
        );
        SoundController.Instance.PlayOneShot(AudioClipShowPopup, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
    }

    public void ScaleDialogNoInvisibleScale()
    {
        iTween.ScaleTo(gameObject,
                        iTween.Hash("scale", invisibleScale,
                                    "isLocal", true,
                                    "easetype", iTween.EaseType.easeInBack,
                                    "looptype", iTween.LoopType.none,
                                    "time", timeForTweening
                        )
        );
        // The coroutine waits the same 0.4 s as the shrink tween, so the window is disabled just
        // as it reaches the small scale.
        StartCoroutine(DeactivateDialog());
    }

    public void ScaleDialogToInvisibleAndRemove()
    {
        // Must be set before the shrink starts, so DeactivateDialog sees it after its wait.
        removeActive = true;
        ScaleDialogNoInvisibleScale();
    }

    private IEnumerator DeactivateDialog()
    {
        yield return new WaitForSeconds(timeForTweening);

        if (removeActive)
        {
            // Destruction is scheduled 1 s out, just before the object is disabled.
            Invoke("DestroyPanel", 1f);
        }
        
        gameObject.SetActive(false);
    }

    private void DestroyPanel()
    {
        DestroyObject(gameObject);
    }
    #endregion
}
