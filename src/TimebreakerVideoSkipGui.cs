/*
 * Sets up the timebreaker skip panel with the karma price and a layout that shows the video skip
 * button only when a sponsor offer is available. Each action closes the panel through
 * GUIController before skipping or opening the stage manager panel.
 */
using UnityEngine;

public class TimebreakerVideoSkipGui : GUIPanelView 
{
    public GameObject KarmaSkipButton;
    public GameObject VideoSkipButton;
    public UILabel DiamondPriceLabel;

    protected override void CreateView()
    {
        int karmaPrice = TimebreakerController.Instance.GetKarmaForRecover();
        DiamondPriceLabel.text = karmaPrice.ToString();

        // Read each time the view is created; only y and z are kept, and x is set to -105 beside
        // the video button or to 0 when the karma button is alone.
        Vector3 karmaSkipButtonSpawnPosition = KarmaSkipButton.transform.localPosition;

        if (SponsorController.Instance.OfferIsAvailable())
        {
            KarmaSkipButton.transform.localPosition = new Vector3(-105, karmaSkipButtonSpawnPosition.y, karmaSkipButtonSpawnPosition.z);
            VideoSkipButton.SetActive(true);
        }
        else
        {
            KarmaSkipButton.transform.localPosition = new Vector3(0, karmaSkipButtonSpawnPosition.y, karmaSkipButtonSpawnPosition.z);
            VideoSkipButton.SetActive(false);
        }
    }

    public void ActionClose()
    {
        CloseView();
    }

    public void OpenRoadMap()
    {
        CloseView();
        // The stage manager panel opens half a second after the close request.
        Invoke("InvokenOpenRoadMap", .5f);
    }


    private void InvokenOpenRoadMap()
    {
        GUIController.Instance.OpenStageManagerPanel();
    }

	public void ActionVideoSkip()
	{
        CloseView();

        TimebreakerController.Instance.SkipTimebreaker(TimebreakerSkipType.Video);
	}

	public void ActionKarmaSkip()
	{
        CloseView();

        TimebreakerController.Instance.SkipTimebreaker(TimebreakerSkipType.Karma);
	}
		
	void CloseView()
	{
        GUIController.Instance.CloseFeedbackPanel(this.gameObject);
	}
}
