/*
 * Drives a looping pulse on up to three parts of a button: background, label and coin.
 * StartBuyButtonTween starts a pingPong ScaleBy on each assigned part. StopBuyButtonTween halts
 * those tweens, and ResetBuyButtonScale sets the parts back to unit scale. Stop and reset are
 * separate, so callers that want a clean button call both, stop first. Each part is optional; an
 * unassigned one is skipped everywhere.
 */
using UnityEngine;

public class TweenBuyButton : MonoBehaviour
{
    public Transform BuyButtonBackground;
    public Transform BuyButtonLabel;
    public Transform BuyButtonCoin;
    /// <summary>
    /// Same pulse factor as the button background tween. It narrows x to 95% and stretches y to
    /// 105%.
    /// </summary>
    private Vector3 buyButtonBigScale = new Vector3(0.95f, 1.05f, 1f);
    private float timeForTweening = 0.8f;


    private void Awake()
    {
    }


    private void OnEnable()
    {
        // Only objects whose name contains one of these substrings reset their scale on enable.
        // Any other object keeps whatever scale it was disabled with.
        if (name.Contains("Buy") || name.Contains("Unlock") || name.Contains("Use") || name.Contains("Remove") || name.Contains("GoToFB") || name.Contains("GoToShop"))
            ResetBuyButtonScale();
    }

    private void OnDisable()
    {
        StopBuyButtonTween();
    }

    public void StartBuyButtonTween()
    {
        // The pulse is not started on enable. It runs only when this method is called, for example
        // by TweenDialogWindow after its buttons have scaled in.
        ScaleBuyButtonToBig();
    }

    public void StopBuyButtonTween()
    {
        if (BuyButtonBackground)
            iTween.Stop(BuyButtonBackground.gameObject);
        if (BuyButtonLabel)
            iTween.Stop(BuyButtonLabel.gameObject);
        if (BuyButtonCoin)
            iTween.Stop(BuyButtonCoin.gameObject);
    }

    /// <summary>
    /// Stopping a tween leaves parts at a mid-pulse scale, so this snaps them back to one.
    /// </summary>
    public void ResetBuyButtonScale()
    {
        if (BuyButtonBackground)
            BuyButtonBackground.localScale = Vector3.one;
        if (BuyButtonLabel)
            BuyButtonLabel.localScale = Vector3.one;
        if (BuyButtonCoin)
            BuyButtonCoin.localScale = Vector3.one;
    }

    private void ScaleBuyButtonToBig()
    {
        if (BuyButtonBackground)
        {
            // The same tween settings are used for all three parts, so they pulse in step.
            iTween.ScaleBy(BuyButtonBackground.gameObject,
                  iTween.Hash("amount", buyButtonBigScale,
                              "isLocal", true,
                              "easetype", iTween.EaseType.linear,
                              "looptype", iTween.LoopType.pingPong,
                              "time", timeForTweening
                              )
              );
        }

        if (BuyButtonLabel)
        {
            iTween.ScaleBy(BuyButtonLabel.gameObject,
                  iTween.Hash("amount", buyButtonBigScale,
                              "isLocal", true,
                              "easetype", iTween.EaseType.linear,
                              "looptype", iTween.LoopType.pingPong,
                              "time", timeForTweening
                              )
              );
        }

        if (BuyButtonCoin)
        {
            iTween.ScaleBy(BuyButtonCoin.gameObject,
                  iTween.Hash("amount", buyButtonBigScale,
                              "isLocal", true,
                              "easetype", iTween.EaseType.linear,
                              "looptype", iTween.LoopType.pingPong,
                              "time", timeForTweening
                              )
              );
        }
    }
}
