/*
 * Writes a localized success or failure login message into a label; the static Instance is
 * assigned in Awake, so other code can reach the most recently awakened copy.
 */
using UnityEngine;

public class LoginFeedbackGui : MonoBehaviour
{
    public static LoginFeedbackGui Instance;

    public UILabel TextLabel;

    void Awake()
    {
        Instance = this;
    }

    public void SetLoginFeedback(bool success)
    {
        if (success)
        {
            TextLabel.text = Localization.Get("Login.Success");
        }
        else
        {
            TextLabel.text = Localization.Get("Login.Failed");
        }
    }
}
