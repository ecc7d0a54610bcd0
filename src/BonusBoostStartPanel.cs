/*
 * Closes the boost start panel through GUIController and starts the bonus boost challenge half a
 * second later.
 */
using UnityEngine;
using System.Collections;

public class BonusBoostStartPanel : GUIPanelView
{
    public void ActionClose()
    {
        this.CloseView();
    }

    private void CloseView()
    {
        // Close transition
        GUIController.Instance.CloseBoostModeStart(this.gameObject);

        // The coroutine runs on this component, so the delay holds only while it stays active.
        base.StartCoroutine(this.StartBoostModeChallange());
    }

    private IEnumerator StartBoostModeChallange()
    {
        yield return new WaitForSeconds(0.5f);

        BonusBoostController.Instance.StartBonusBoostChallenge();
    }
}
