/*
 * Hides the assigned login panel by deactivating it when NGUI sends this object its OnClick
 * message.
 */
using UnityEngine;

public class LoginFeedbackButtons : MonoBehaviour
{
    public GameObject LoginPanel;

    void OnClick()
    {
        LoginPanel.gameObject.SetActive(false);
    }
}
