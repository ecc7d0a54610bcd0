using UnityEngine;

/// <summary>
/// Keeps the stage the frog is shown in. The stage itself is owned and saved by LevelController
/// (PlayerPrefs "EvolutionState"); this controller reads it before the save game is loaded, so the
/// character is set up for the saved stage, and then follows LevelController, or the visited frog
/// while visiting. A stage change of the own frog plays the evolution sequence, during which
/// IsInEvolution is true; switching to or from a visited frog changes the stage at once.
/// </summary>
public class EvolutionController : MonoBehaviour
{
	public static EvolutionController Instance;

	public Evolution currentEvolutionState = Evolution.Baby;

	public float EvolutionSequenceDuration = 6f;

	private float evolutionEndTime;

	private bool wasVisiting;

	public bool IsInEvolution { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Called by LaunchController before InitAwake. Reads the same key and default as
	/// LevelController.LoadValues, so both agree once the save game is loaded.
	/// </summary>
	public void PreInitAwake()
	{
		currentEvolutionState = (Evolution)PlayerPrefs.GetInt("EvolutionState", 1);
		IsInEvolution = false;
		SetAnimatorEvolutionIndex();
	}

	private void Update()
	{
		if (SaveController.Instance == null || !SaveController.Instance.IsSaveLoaded())
		{
			return;
		}

		bool isVisiting = VisitController.Instance != null && VisitController.Instance.IsVisiting && VisitController.Instance.VisitedFrog != null;
		Evolution evolution = isVisiting ? VisitController.Instance.VisitedFrog.Evolution : LevelController.Instance.GetEvolutionState();

		if (evolution != currentEvolutionState)
		{
			currentEvolutionState = evolution;
			SetAnimatorEvolutionIndex();
			if (isVisiting == wasVisiting)
			{
				IsInEvolution = true;
				evolutionEndTime = Time.time + EvolutionSequenceDuration;
			}
		}
		wasVisiting = isVisiting;

		if (IsInEvolution && Time.time >= evolutionEndTime)
		{
			IsInEvolution = false;
		}
	}

	private void SetAnimatorEvolutionIndex()
	{
		if (FrogIk.Instance != null && FrogIk.Instance.Animator != null)
		{
			FrogIk.Instance.Animator.SetInteger(AnimatorParams.EvolutionIndexHash, (int)currentEvolutionState);
		}
	}
}
