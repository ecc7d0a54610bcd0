/*
 * Menu button that opens the timebreaker panel. Each enable plays an appear animation and only
 * then accepts clicks, and each disable resets that, so the next enable plays it again.
 * GUIController's lock and unlock events switch its collider off and on.
 */
using UnityEngine;
using System.Collections;

public class TimebreakerMenuButton : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake to the latest instance, with no check for others.
	/// </summary>
	public static TimebreakerMenuButton Instance;
	
	public GameObject TimePanel;
	
	private bool isActive = false;
	
	void Awake()
	{
		Instance = this;
		ConnectDelegates();
	}
	
	private void LockButton()
	{
		collider.enabled = false;
	}
	private void UnlockButton()
	{
		collider.enabled = true;
	}
	
	private void ConnectDelegates()
	{
		GUIController.LockButton += LockButton;
		GUIController.UnlockButton += UnlockButton;
	}
	private void DisconnectDelegates()
	{
		GUIController.LockButton -= LockButton;
		GUIController.UnlockButton -= UnlockButton;
	}
	
	void OnDisable()
	{
		isActive = false;
		TimePanel.SetActive(false);
		DisconnectDelegates();
	}
	
	void OnDestroy()
	{
		DisconnectDelegates();
	}
	
	void OnEnable()
	{
		ConnectDelegates();
		InitAnimation();
	}
	
	/// <summary>
	/// Clicks are ignored until the appear animation is done. Outside the tutorial a click opens
	/// the timebreaker panel and hides the button; in the tutorial it shows the tutorial panel
	/// instead.
	/// </summary>
	void OnClick()
	{
		if (isActive)
		{
			if (!FirstThreeMinutesController.Instance.IsInTutorial())
			{
				GUIController.Instance.OpenTimebreakerPanel();
				HideTimebreakerMenuButton(true);
			}
			else
			{
				ShowTutorialTimebreakerPanel();
			}
		}
	}
	
	
	
	
	
	
	private Vector3 smallScale = Vector3.one * 0.0005f;
	
	private Vector2 timePanelSmallScale = new Vector3(0.0005f, 1, 1);
	private float timeForTweening = 0.2f;
	
	
	
	private void InitAnimation ()
	{
		
		StartCoroutine(StartAnimation());
	}
	
	
	private IEnumerator StartAnimation ()
	{
		// Waits timeForTweening + 1 = 1.2 seconds, grows TimePanel's x scale from 0.0005 to 1 over
		// 0.2 seconds, and accepts clicks 0.2 seconds later, about 1.4 seconds after enabling.
		yield return new WaitForSeconds(timeForTweening + 1);
		
		TimePanel.SetActive(true);
		TimePanel.transform.localScale = timePanelSmallScale;
		iTween.ScaleTo(TimePanel, iTween.Hash(  "x", 1, "isLocal", true, "easetype" , iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time" , timeForTweening));

		
		yield return new WaitForSeconds(timeForTweening);
		isActive = true;
		
		// In the tutorial a finger points at the button, and the tutorial panel opens by itself
		// after 10 seconds unless the button is hidden first, which stops this coroutine.
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			StartCoroutine(ActivateTutorialTimebreakerTimer());
			FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.TimebreakerButton, false, false, false, false);
		}
	}
	
	
	private IEnumerator ActivateTutorialTimebreakerTimer()
	{
		yield return new WaitForSeconds(10);
		ShowTutorialTimebreakerPanel();
	}
	
	
	private void ShowTutorialTimebreakerPanel()
	{
		FingerAnimationController.Instance.RemoveFingerAnimation();
		HideTimebreakerMenuButton(true);
		GUIController.Instance.OpenFirstThreeMinutesTimebreaker();
	}
	
	
	
	/// <summary>
	/// Deactivating the object runs OnDisable, which clears isActive and unsubscribes from the lock
	/// events, and it stops any coroutine still running.
	/// </summary>
	public void HideTimebreakerMenuButton (bool withOutTaskQuest = false)
	{
		TimePanel.SetActive(false);
		gameObject.SetActive(false);
	}
	
	
	private IEnumerator StartHideAnimation (bool withOutTaskQuest= false)
	{
		iTween.ScaleTo(TimePanel, iTween.Hash(  "x", 0.0005f,"isLocal", true, "easetype" , iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time" , timeForTweening));
		
		yield return new WaitForSeconds(timeForTweening);
		
		TimePanel.SetActive(false);
		
		iTween.ScaleTo(gameObject, iTween.Hash (  "scale",  smallScale, "isLocal", true, "easetype" , iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time" , timeForTweening));
		
		yield return new WaitForSeconds(timeForTweening);
		
		if (!withOutTaskQuest)
		{
			//show task quest button
			GUIController.Instance.PanelTaskQuestButton.SetActive(true);
			
		}
		gameObject.SetActive(false);
	}
}
