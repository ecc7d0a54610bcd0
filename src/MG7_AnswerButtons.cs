using UnityEngine;

using AttributeExtensions;

// Simple script linking the buttons for player answers to the answer checking script
public class MG7_AnswerButtons : MonoBehaviour
{
    /// <summary>
    /// The GameObject name chooses the action, so renaming a button silently disables it.
    /// </summary>
    private void OnClick()
    {
        switch (name)
        {
            case "Button_Answer1":
                MG7_GUIManager.Instance.CheckAnswer(1);
                break;
            case "Button_Answer2":
                MG7_GUIManager.Instance.CheckAnswer(2);
                break;
            case "Button_Answer3":
                MG7_GUIManager.Instance.CheckAnswer(3);
                break;
            case "Button_Answer4":
                MG7_GUIManager.Instance.CheckAnswer(4);
                break;
            case "Joker_50":
                RememberItGame.Instance.UseJoker(RememberItGame.RememberItJoker.FiftyFifty);
                break;
            case "Joker_Eckie":
                RememberItGame.Instance.UseJoker(RememberItGame.RememberItJoker.Eckie);
                break;
            case "Joker_Time":
                RememberItGame.Instance.UseJoker(RememberItGame.RememberItJoker.Time);
                break;
            case "Joker_Blur":
                RememberItGame.Instance.UseJoker(RememberItGame.RememberItJoker.Blur);
                break;

            /* I know it looks kinda weird, but this is the lazy way we don't have to change the value for the
             * answers of the questions in the db. So if you change the name of the buttons, you must also change
             * the name of them HERE!!! */
        }
    }
}
