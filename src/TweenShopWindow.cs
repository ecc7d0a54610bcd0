/*
 * Slides the shop's top, centre and bottom panels from their placed positions to local zero when
 * enabled and back again on hide, freezing or unfreezing the camera background around that.
 * HideShopPanels starts a timed coroutine that restores the frog and the normal or timebreaker GUI
 * and destroys the window about a second later. Spawn positions are recorded in OnEnable, so
 * hiding returns the panels to wherever they sat when enabled.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens the panels of the shop windows in and out.
/// </summary>
public class TweenShopWindow : MonoBehaviour
{
	public GameObject PanelTop;
	public GameObject PanelCenter;
	public GameObject PanelBottom;
	public UIPanel PanelPackages; //Only for Coin and Karma packages = Panel in a Panel
	public float DelayBeforeShowPanels;
	/// <summary>
	/// When true, the frog is hidden on enable and shown again after hiding.
	/// </summary>
	public bool AlterFrogLayer = true;

	private Vector3 panelTopSpawnPosition;
	private Vector3 panelCenterSpawnPosition;
	private Vector3 panelBottomSpawnPosition;

	private Vector3 panelTargetPosition = Vector3.zero;

	private void OnEnable()
	{
		if (AlterFrogLayer)
		{
			MainMenuController.Instance.HideFrogForInventory(true, 10f, 3f);
		}

		if (PanelTop)
		{
			panelTopSpawnPosition = PanelTop.transform.localPosition;
		}

		if (PanelCenter)
		{
			// Only x is kept for the centre panel; hiding restores that x while leaving its
			// current y and z.
			panelCenterSpawnPosition = new Vector3(PanelCenter.transform.localPosition.x, 0f, 0f);
		}

		if (PanelBottom)
		{
			panelBottomSpawnPosition = PanelBottom.transform.localPosition;
		}

		StartCoroutine(ShowPanels());
	}

	private IEnumerator ShowPanels()
	{
		yield return new WaitForSeconds(0.3f + DelayBeforeShowPanels);

		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			// Outside the tutorial, buttons are locked for one second, about the length of the
			// slide-in.
			GUIController.Instance.LockButtons(1f);
		}

		if (PanelTop)
		{
			StartMovingTween(PanelTop, panelTargetPosition, iTween.EaseType.easeOutSine, 0.4f);
		}

		if (PanelCenter)
		{
			StartMovingTween(PanelCenter, panelTargetPosition, iTween.EaseType.easeOutBack, 0.6f, 0.2f);
		}

		// At tutorial checkpoint 7 the bottom panel stays off screen until
		// MoveBottomIntoScreenInTutorial brings it in.
		if (PanelBottom && FirstThreeMinutesController.Instance.CurrentCheckPoint != 7)
		{
			StartMovingTween(PanelBottom, panelTargetPosition, iTween.EaseType.easeOutSine, 0.4f);
		}

		// The centre panel finishes at 0.8 seconds (0.2 delay plus 0.6), so the freeze starts
		// after every slide has ended.
		yield return new WaitForSeconds(1.0f);

		Camera.main.gameObject.GetComponent<FreezeBackground>().enabled = true;
	}

	public void HideShopPanels(bool showGui = true)
	{
		//we want to unfreeze the background as soon as possible, because the player can press a magic item
		Camera.main.gameObject.GetComponent<FreezeBackground>().enabled = false;

		//disable the screenshot plane for worlds map
		if (NGUITools.FindInParents<MiniGameGameOverMenu>(gameObject) != null)
		{
			// The TweenScreenshot is read from this same GameObject.
			GetComponent<TweenScreenshot>().ScreenShotPanel.SetActive(false);
		}

		if (PanelTop)
		{
			StartMovingTween(PanelTop, panelTopSpawnPosition, iTween.EaseType.easeInSine, 0.3f);
		}

		if (PanelCenter)
		{
			StartMovingTween(PanelCenter, new Vector3(panelCenterSpawnPosition.x, PanelCenter.transform.localPosition.y, PanelCenter.transform.localPosition.z), iTween.EaseType.easeInBack, 0.6f);
		}

		if (PanelBottom)
		{
			StartMovingTween(PanelBottom, panelBottomSpawnPosition, iTween.EaseType.easeInSine, 0.3f);
		}

		StartCoroutine(ShowGuiAfterDelayAndDestroyPanel(showGui));
	}

	private void StartMovingTween(GameObject panel, Vector3 targetPos, iTween.EaseType easeType, float timeForTweening, float delay = 0f)
	{
		iTween.MoveTo(panel, iTween.Hash("delay", delay, "position", targetPos, "islocal", true, "easetype", easeType, "time", timeForTweening));
	}

	private IEnumerator ShowGuiAfterDelayAndDestroyPanel(bool showGui)
	{
		// The 0.3 second wait matches the top and bottom slide-out time.
		yield return new WaitForSeconds(0.3f);

		if (showGui || NGUITools.FindInParents<MiniGameGameOverMenu>(gameObject) != null)
		{
			if (AlterFrogLayer)
			{
				MainMenuController.Instance.ShowFrogAfterInventory(true, 10f);
			}
		}

		yield return new WaitForSeconds(0.2f);

		//stop them overflying each other
		if (showGui)
		{
			if (TimebreakerController.Instance.GetIsInTimebreaker())
			{
				GUIController.Instance.ClosePanelAndGoBackToTimebreakerGui();
			}
			else
			{
				GUIController.Instance.ShowNormalGameScreenAfterFullScreen();
			}
		}

		yield return new WaitForSeconds(0.5f);
		// Destroy comes 1.0 second after hiding began, after the 0.6 second centre slide has
		// finished.
		Destroy(gameObject);
	}

	/* Tutorial */
	public void MoveCenterOutOfScreenInTutorial()
	{
		StartMovingTween(PanelCenter, new Vector3(panelCenterSpawnPosition.x, PanelCenter.transform.localPosition.y, PanelCenter.transform.localPosition.z), iTween.EaseType.easeInBack, 0.6f);
	}

	public void MoveBottomIntoScreenInTutorial()
	{
		StartMovingTween(PanelBottom, panelTargetPosition, iTween.EaseType.easeOutSine, 0.4f);
	}
}
