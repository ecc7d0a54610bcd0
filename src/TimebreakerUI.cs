/*
 * Controls the timebreaker overlay: it shows or hides the panel, lays out the karma and video skip
 * buttons depending on whether a sponsor offer is available, and keeps the energy bar in step with
 * NeedController's energy events. Button actions pass the wake-up and skip choices on to
 * TimebreakerController.
 */
using UnityEngine;

public class TimebreakerUI : MonoBehaviour
{		
    public static TimebreakerUI Instance;

    [SerializeField]
    GameObject timebreakerUI;

    [SerializeField]
    GameObject timebreakerKarmaSkipButton;
    [SerializeField]
    GameObject timebreakerVideoSkipButton;
    [SerializeField]
    UISprite timebreakerFillAmount;
    [SerializeField]
    UILabel timebreakerAmountLabel;

    /// <summary>
    /// Captured from the video button in Awake; only its y and z are reused, so the karma button
    /// stays on the same row when it is shifted.
    /// </summary>
    Vector3 videoSkipButtonSpawnPosition;
	
    #region public functions

    public void ShowTimebreakerUI()
    {
        timebreakerUI.SetActive(true);
        if (SponsorController.Instance.OfferIsAvailable())
        {
            // With an offer, the karma button moves left to x -95 to make room for the video
            // button; otherwise it is centred at x 0.
            timebreakerKarmaSkipButton.transform.localPosition = new Vector3(-95, videoSkipButtonSpawnPosition.y, videoSkipButtonSpawnPosition.z);
            timebreakerVideoSkipButton.SetActive(true);
        }
        else
        {
            timebreakerKarmaSkipButton.transform.localPosition = new Vector3(0, videoSkipButtonSpawnPosition.y, videoSkipButtonSpawnPosition.z);
            timebreakerVideoSkipButton.SetActive(false);
        }
        SetFillbar(NeedController.Instance.Energy);
    }

    public void ShowTimebreakerUI(float delay)
    {
        // Invoke calls the parameterless overload by name after delay seconds.
        Invoke("ShowTimebreakerUI", delay);
    }

	public void CloseTimebreakerUI()
	{
		timebreakerUI.SetActive(false);
	}
	
	public void ActionWakeUp()
	{
		CloseTimebreakerUI();

        MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.TimebreakerOpen;
        TimebreakerController.Instance.StopTimebreaker();
	}
	
	public void ActionSkipWithDiamond()
	{
        TimebreakerController.Instance.SkipTimebreaker(TimebreakerSkipType.Karma);
	}
	
	public void ActionSkipWithVideo()
	{
        TimebreakerController.Instance.SkipTimebreaker(TimebreakerSkipType.Video);
	}

	#endregion
	
	#region Monobehaviour messages

    void Awake()
    {
        Instance = this;
        videoSkipButtonSpawnPosition = timebreakerVideoSkipButton.transform.localPosition;
        NeedController.OnEnergyChanged += HandleOnEnergyChanged;
    }

    void HandleOnEnergyChanged(int energy)
    {
        SetFillbar(energy);
    }
	#endregion

    void SetFillbar(float energy)
    {
        // Energy is on a 0..100 scale; for example, 12 gives a fill of 0.12, which is below 0.15
        // and so picks the 06 sprite, and the label reads 12%.
        timebreakerFillAmount.fillAmount = (energy / 100.0f);
        timebreakerFillAmount.spriteName = "barNeeds_filled" + (timebreakerFillAmount.fillAmount < 0.15f ? "06" : "02");
        timebreakerAmountLabel.text = Mathf.Clamp(Mathf.Ceil(energy), 0, 100) + "% " + Localization.Get("Timebreaker.Bubble.Energy");
    }
}
