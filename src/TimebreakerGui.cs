/*
 * Panel shown during a timebreaker that offers to skip it with karma or a video, or to go
 * elsewhere. While enabled it listens to TimebreakerController and closes itself when the
 * timebreaker ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimebreakerGui : GUIPanelView
{
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable means a hidden panel does not react to the
	/// event.
	/// </summary>
	private void OnEnable()
	{
		TimebreakerController.OnTimebreakerTriggered += HandleOnTimebreakerTriggered;
	}
	
	private void OnDisable()
	{
		TimebreakerController.OnTimebreakerTriggered -= HandleOnTimebreakerTriggered;
	}
	
	private void HandleOnTimebreakerTriggered (bool isInTimebreaker)
	{
		if (!isInTimebreaker)
		{
			CloseView();
		}
	}
	
    
	public UILabel PriceLabel;
	
	public GameObject KarmaSkipButton;
	public GameObject VideoSkipButton;
	
	
	
	protected override void CreateView()
	{
		PriceLabel.text = string.Empty  + TimebreakerController.Instance.GetKarmaForRecover();
		
		Vector3 karmaButtonPosition = KarmaSkipButton.transform.localPosition;
		
		// With a sponsor offer, the karma button moves to x = -105 beside the video button.
		// Otherwise it is centred at x = 0 and the video button is hidden. Only x changes.
		if (SponsorController.Instance.OfferIsAvailable())
		{
			KarmaSkipButton.transform.localPosition = new Vector3(-105, karmaButtonPosition.y, karmaButtonPosition.z);
			VideoSkipButton.SetActive(true);
		}
		else
		{
			KarmaSkipButton.transform.localPosition = new Vector3(0, karmaButtonPosition.y, karmaButtonPosition.z);
			VideoSkipButton.SetActive(false);
		}
	}



	
	public void ActionClose()
	{
		
		CloseView();
	}
	public void ActionCloseWithoutTimebreakerButton ()
	{
		CloseView();
	}
	public void ActionSkipWithKarma()
	{
		CloseView();
		StartCoroutine(SkipTimebreakerAfterDelay(TimebreakerSkipType.Karma));
	}
	
	public void ActionSkipWithVideo()
	{
		CloseView();
		StartCoroutine(SkipTimebreakerAfterDelay(TimebreakerSkipType.Video));
	}
	
	public void ActionGoToShelter()
	{
		ActionClose();
		MainMenuController.Instance.InitMenu(ItemCategory.ShelterCustomization, -1, false);
	}
	
	public void ActionTimebreakerIsOver()
	{
		GUIController.Instance.CloseFeedbackPanel(gameObject, true);
	}
	
	public void OpenRoadMap()
	{
		CloseView();
		Invoke("InvokenOpenRoadMap", 0.5f);
	}
	private void InvokenOpenRoadMap ()
	{
		GUIController.Instance.OpenStageManagerPanel();
	}
	
	private void CloseView()
	{
		GUIController.Instance.CloseFeedbackPanel(gameObject , false);
		
	}
	
	/// <summary>
	/// The panel is already closing when this starts. After 0.3 seconds the menu state is set to
	/// TimebreakerOpen, and only then is the skip requested.
	/// </summary>
	private IEnumerator SkipTimebreakerAfterDelay(TimebreakerSkipType skipType)
	{
		yield return new WaitForSeconds(0.3f);
		MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.TimebreakerOpen;
		TimebreakerController.Instance.SkipTimebreaker(skipType);
	}
}
