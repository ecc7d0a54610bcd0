using UnityEngine;

/// <summary>
/// Shows and hides the stage GUI: the two stage exchange buttons at the screen sides and the
/// direction hint above them. Menus and fullscreen panels hide it while they are open, and the
/// stage controller and the menu camera switch it by the frog's state.
/// </summary>
public class StageGuiController : MonoBehaviour
{
	public enum StageGuiState
	{
		FrogNormalInUnlockedStage,
		FrogLiftUpInUnlockedStage
	}

	public static StageGuiController Instance;

	public GameObject StageExchangeButtonLeft;
	public GameObject StageExchangeButtonRight;
	public GameObject StageDirectionGui;

	private void Awake()
	{
		Instance = this;
	}

	public void ActiveStageButtons()
	{
		SetStageButtonsActive(true);
	}

	public void DeactivateStageButtons()
	{
		SetStageButtonsActive(false);
		HideStageDirectionGuiInstantly();
	}

	/// <summary>
	/// Called as StageGui.Instance.ActivateStageGui when a fullscreen panel opens.
	/// </summary>
	public void ActivateStageGui(bool active)
	{
		if (active)
		{
			ActiveStageButtons();
		}
		else
		{
			DeactivateStageButtons();
		}
	}

	/// <summary>
	/// On the ground the buttons are shown and the direction hint fades away; with the frog lifted
	/// up the hint is shown as well, pointing the way of the current stage.
	/// </summary>
	public void SetStageGuiDependingOnState(StageGuiState stageGuiState)
	{
		ActiveStageButtons();
		if (StageDirectionGui == null)
		{
			return;
		}
		StageDirectionGui directionGui = StageDirectionGui.GetComponent<StageDirectionGui>();
		switch (stageGuiState)
		{
			case StageGuiState.FrogNormalInUnlockedStage:
				if (StageDirectionGui.activeSelf && directionGui != null)
				{
					directionGui.StartFadeOutStageDirectionGui();
				}
				break;
			case StageGuiState.FrogLiftUpInUnlockedStage:
				if (StageDirectionGui.activeSelf)
				{
					if (directionGui != null)
					{
						directionGui.SetDirection();
					}
				}
				else
				{
					StageDirectionGui.SetActive(true);
				}
				break;
		}
	}

	public void HideStageDirectionGuiInstantly()
	{
		if (StageDirectionGui != null)
		{
			StageDirectionGui.SetActive(false);
		}
	}

	private void SetStageButtonsActive(bool active)
	{
		if (StageExchangeButtonLeft != null)
		{
			StageExchangeButtonLeft.SetActive(active);
		}
		if (StageExchangeButtonRight != null)
		{
			StageExchangeButtonRight.SetActive(active);
		}
	}
}
