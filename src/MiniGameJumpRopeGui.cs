/*
 * Shows the endurance bar for the jump-rope game and switches it between a normal and a low state.
 * OnEnable stores the bar's scale, and OnDisable stops its tweens and restores that scale.
 * SetEnduranceLevel fills the bar; on dropping below 0.25 it turns the bar red and spawns one
 * warning sign, and returning to 0.25 or above reverses this and destroys the sign.
 */
using UnityEngine;

public class MiniGameJumpRopeGui : MonoBehaviour
{
    public static MiniGameJumpRopeGui Instance;

    public GameObject PayAttentionLabel;
    public GameObject Endurance;
    public GameObject EnduranceWarningSighPosition;
    public UISprite EnduranceFillSprite;

    Vector3 attentionPreScale;
    Vector3 endurancePreScale;
    GameObject enduranceWarningSign;
    /// <summary>
    /// Tracks the low state so the sign is created and destroyed once per crossing; for example,
    /// levels 0.3, 0.2, 0.1 spawn a single sign at 0.2.
    /// </summary>
    bool enduranceIsLow;

    void Awake()
    {
        Instance = this;
    }
    void OnEnable()
    {
        if (Endurance)
        {
            endurancePreScale = Endurance.transform.localScale;
        }
    }
    void OnDisable()
    {
        if (Endurance)
        {
            iTween.Stop(Endurance);
            Endurance.transform.localScale = endurancePreScale;
        }
    }
    public void HideUi()
    {
        if (Endurance)
        {
            Endurance.SetActive(false);
        }
    }
    public void ShowUi()
    {
        if (Endurance)
        {
            Endurance.SetActive(true);
        }
    }


    public void SetPayAttentionLabel(bool activate)
    {
        PayAttentionLabel.SetActive(activate);
    }
    public void SetEnduranceLevel(float endurance)
    {
        EnduranceFillSprite.fillAmount = endurance;

        if (endurance < 0.25f)
        {
            if (!enduranceIsLow)
            {
                enduranceIsLow = true;
                EnduranceFillSprite.spriteName = "Minigame_Condition_red";
                iTween.Stop(Endurance);

                // calculate warning sign position
                Vector3 pos = Endurance.transform.localPosition;
                pos.y += 100;
                Vector3 warningPos = EnduranceWarningSighPosition.transform.localPosition;
                // Shifts the anchor's local position by half the UI width and height, e.g. local
                // (-300, 200) on a 1280x720 UI gives (340, 560), before it is passed on as a
                // screen point.
                warningPos.x += UIHelper.Instance.GetWidth() / 2f;
                warningPos.y += UIHelper.Instance.GetHeight() / 2f;
                enduranceWarningSign = MinigameUiEffects.Instance.ShowWarningSignAtScreenPoint(warningPos, Mathf.Infinity, 1, 0.25f);

            }
        }
        else
        {
            if (enduranceIsLow)
            {

                enduranceIsLow = false;
                EnduranceFillSprite.spriteName = "Minigame_Condition_full";
                iTween.Stop(Endurance);
                Destroy(enduranceWarningSign);
                Endurance.transform.localScale = endurancePreScale;
            }
        }
    }
}
