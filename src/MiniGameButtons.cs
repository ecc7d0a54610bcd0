/*
 * Handles clicks on minigame buttons, choosing the action by the button's GameObject name. Each
 * click first locks all GUI buttons for half a second, then raises the matching static event for
 * outside listeners, then drives MiniGameController and the GUI. ClosePauseOrExitScreen searches
 * the button's parents to find which panel holds it (game-over, pause or wheel of fortune) and
 * picks an exit, restart or close path from that. Most follow-up steps run through Invoke after a
 * 0.5 or 1 second delay. Outside the tutorial, the button's collider also follows GUIController's
 * lock and unlock broadcasts.
 */
using UnityEngine;

public class MiniGameButtons : MonoBehaviour
{
	public delegate void MinigameExitButtonClicked();

	public delegate void MinigamePauseButtonClicked();

	public delegate void MinigameResumeButtonClicked();

	public delegate void MinigameRetryButtonClicked();

	private MiniGameWheelOfFortune miniGameWheelOfFortune;

	private MiniGamePauseMenu miniGamePauseMenu;

	private MiniGameGameOverMenu miniGameGameOverMenu;

	public static event MinigameExitButtonClicked OnExitButtonClicked;

	public static event MinigamePauseButtonClicked OnPauseButtonClicked;

	public static event MinigameResumeButtonClicked OnResumeButtonClicked;

	public static event MinigameRetryButtonClicked OnRetryButtonClicked;

	private void Awake()
	{
		ConnectDelegates();
	}

	/// <summary>
	/// During the tutorial the collider is left as it is; otherwise the button stops taking clicks
	/// until UnlockButton runs.
	/// </summary>
	private void LockButton()
	{
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			GetComponent<Collider>().enabled = false;
		}
	}

	private void UnlockButton()
	{
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			GetComponent<Collider>().enabled = true;
		}
	}

	private void ConnectDelegates()
	{
		GUIController.LockButton += LockButton;
		GUIController.UnlockButton += UnlockButton;
	}

	/// <summary>
	/// Runs on disable and destroy so the static GUIController events stop calling into this
	/// component.
	/// </summary>
	private void DisconnectDelegates()
	{
		GUIController.LockButton -= LockButton;
		GUIController.UnlockButton -= UnlockButton;
	}

	private void OnEnable()
	{
		ConnectDelegates();
	}

	private void OnDisable()
	{
		DisconnectDelegates();
	}

	private void OnDestroy()
	{
		DisconnectDelegates();
	}

	/// <summary>
	/// A name that matches no case does nothing beyond the half-second lock.
	/// </summary>
	private void OnClick()
	{
		GUIController.Instance.LockButtons(0.5f);
		switch (base.name)
		{
		case "BtnPause":
			if (MiniGameButtons.OnPauseButtonClicked != null)
			{
				MiniGameButtons.OnPauseButtonClicked();
			}
			// The pause event is raised even during the tutorial, but the pause itself is skipped
			// there.
			if (!FirstThreeMinutesController.Instance.IsInTutorial())
			{
				FingerAnimationController.Instance.RemoveFingerAnimation();
				MiniGameController.Instance.PauseMinigame();
			}
			break;
		case "Button_Resume":
			if (MiniGameButtons.OnResumeButtonClicked != null)
			{
				MiniGameButtons.OnResumeButtonClicked();
			}
			if (!FirstThreeMinutesController.Instance.IsInTutorial())
			{
				miniGamePauseMenu = NGUITools.FindInParents<MiniGamePauseMenu>(base.gameObject);
				GUIController.Instance.CloseMinigamePause(miniGamePauseMenu.gameObject);
				// ResumeGame waits one second after the pause panel starts closing.
				Invoke("ResumeGame", 1f);
			}
			break;
		case "Button_Retry":
			if (MiniGameButtons.OnRetryButtonClicked != null)
			{
				MiniGameButtons.OnRetryButtonClicked();
			}
			if (!FirstThreeMinutesController.Instance.IsInTutorial())
			{
				// showGUI false sends a game-over retry down the restart or timebreaker-exit path
				// instead of an immediate exit.
				ClosePauseOrExitScreen(false, false);
			}
			break;
		case "Button_GoToWheelOfFortune":
			ClosePauseOrExitScreen(false, false);
			Invoke("ShowWheelOfFortunePanel", 1f);
			break;
		case "Button_ExitWheelAndMiniGame":
			// exit true with the default showGUI: from the pause menu this adds rewards and leads
			// to the game-over screen.
			ClosePauseOrExitScreen(true);
			Invoke("ExitMiniGame", 1f);
			break;
		case "Button_Exit":
			if (MiniGameButtons.OnExitButtonClicked != null)
			{
				MiniGameButtons.OnExitButtonClicked();
			}
			FingerAnimationController.Instance.RemoveFingerAnimation();
			MiniGameGui.Instance.ActivatePauseButton(false);
			ClosePauseOrExitScreen(true);
			break;
		case "BtnSound":
			MiniGameController.Instance.ResumeSound();
			break;
		}
	}

	/// <summary>
	/// Example: Retry on a game-over menu with no delayed timebreaker closes it and calls
	/// RestartMiniGame after 1s. If a timebreaker is delayed, the minigame music is deleted and the
	/// minigame exits instead. With exit true and showGUI false, the game-over branch only closes
	/// the panel.
	/// </summary>
	private void ClosePauseOrExitScreen(bool exit, bool showGUI = true)
	{
		// Read before any panel closes; it turns a retry into an exit.
		bool timebreakerDelayed = TimebreakerController.Instance.CheckTimebreakerDelayed();
		miniGameGameOverMenu = NGUITools.FindInParents<MiniGameGameOverMenu>(base.gameObject);
		if (miniGameGameOverMenu != null)
		{
			GUIController.Instance.CloseMinigameGameOver(miniGameGameOverMenu.gameObject, false);
			if (showGUI)
			{
				Invoke("ExitMiniGame", 1f);
				return;
			}
			if (!exit)
			{
				if (timebreakerDelayed)
				{
					SoundController.Instance.DeleteMinigameMusic();
					Invoke("ExitMiniGame", 1f);
					return;
				}
				Invoke("RestartMiniGame", 1f);
				return;
			}
		}
		else
		{
			// The pause menu is only searched when the button has no game-over menu among its
			// parents.
			miniGamePauseMenu = NGUITools.FindInParents<MiniGamePauseMenu>(base.gameObject);
			if (miniGamePauseMenu != null)
			{
				GUIController.Instance.CloseMinigamePause(miniGamePauseMenu.gameObject);
				if (exit)
				{
					MiniGameController.Instance.AddMinigameRewards();
					Invoke("StopMiniGameAfterClickOnExitInPauseMenu", 1f);
					Invoke("ShowGameOverPanel", 0.5f);
				}
				else
				{
					MiniGameController.Instance.AddMinigameRewards();
					// A pending bonus boost intro makes the restart begin outside bonus boost
					// mode.
					if (BonusBoostController.Instance.IsBonusBoostIntroPending)
					{
						MiniGameController.Instance.StartMiniGameAtBonusBoostMode = false;
					}
					if (timebreakerDelayed)
					{
						Invoke("ExitMiniGame", 1f);
						return;
					}
					Invoke("RestartMiniGame", 1f);
				}
				// Reached by both pause paths except the timebreaker exit, which returns first.
				MiniGameController.Instance.ResetGameTimeAndCheckForNewHighscore();
				return;
			}
			miniGameWheelOfFortune = NGUITools.FindInParents<MiniGameWheelOfFortune>(base.gameObject);
			if (miniGameWheelOfFortune != null)
			{
				// The wheel panel only closes here; the caller schedules whatever comes next.
				GUIController.Instance.CloseMiniGameWheelOfFortune(miniGameWheelOfFortune.gameObject);
				return;
			}
		}
	}

	private void ResumeGame()
	{
		MiniGameGui.Instance.OpenMiniGamePlayGui(true);
		MiniGameGui.Instance.ActivatePauseButton(false);
		MiniGameController.Instance.StartMiniGameCounter();
	}

	private void RestartMiniGame()
	{
		MiniGameController.Instance.SendPlayMiniGameStateToAnalytics();
		MiniGameController.Instance.CheckMinigameTask();
		MiniGameController.Instance.DecreaseHunger();
		MiniGameGui.Instance.ActivatePauseButton(false);
		MiniGameController.Instance.ResetGUI();
		MiniGameGui.Instance.OpenMiniGamePlayGui(false);
		MiniGameController.Instance.CurrentMiniGameManager.StartGame();
		MiniGameController.Instance.ResetGameTimeAndCheckForNewHighscore();
		if (AchievementController.Instance != null)
		{
			// The current minigame value is passed to the Fun achievement check as an int.
			AchievementController.Instance.CheckAchievement(AchievementType.Fun, 5, (int)MiniGameController.Instance.ActualMiniGame, false);
		}
	}

	private void StopMiniGameAfterClickOnExitInPauseMenu()
	{
		MiniGameController.Instance.StopMiniGame();
	}

	private void ExitMiniGame()
	{
		// The click's own 0.5s lock has run out by the time this 1s delayed call runs, so buttons
		// are locked again.
		GUIController.Instance.LockButtons(0.5f);
		MiniGameController.Instance.CurrentMiniGameManager.ExitMiniGame();
	}

	private void ShowWheelOfFortunePanel()
	{
		GUIController.Instance.OpenMiniGameWheelOfFortune();
	}

	/// <summary>
	/// Exiting from the pause menu invokes this at 0.5s, before StopMiniGame runs at 1s.
	/// </summary>
	private void ShowGameOverPanel()
	{
		MiniGameController.Instance.CurrentMiniGameManager.PrepareForGameOverScreen();
		GUIController.Instance.OpenMinigameGameOver();
	}
}
