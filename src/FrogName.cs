/*
 * Shows the stored frog name in the label, or "Froggy" when none is saved, on Awake and on every
 * enable. It then runs a special task check and widens the background sprite to fit the text.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class FrogName : MonoBehaviour {

    private UILabel label;
    public UISprite Background;

    void Awake()
    {
        label = GetComponent<UILabel>();
        SetFrogName();
    }

    void OnEnable()
    {
        SetFrogName();
    }

    void SetFrogName() {

        // A missing "Frogname" key and an empty stored string both lead to the fallback name.
        string frogName = PlayerPrefs.GetString("Frogname");
        if (!string.IsNullOrEmpty(frogName))
        {
            label.text = frogName;
        }
        else
        {
            label.text = "Froggy";
        }

        TaskQuestController.Instance.CheckTask(TaskType.Special,0,0,Enums.AnalyticsType.None);

        int nameSize = label.text.Length;
        Vector3 vector = Background.transform.localScale;
        // The width is 30 per character plus 50. "Froggy" has 6 characters, which gives 230.
        vector.x = nameSize*30 + 50;
        Background.transform.localScale = vector;
    }
}
