/*
 * Shows or hides one effect object per level for the froggy jump mini-game. SpecialEffects is
 * indexed by level, given directly to SetNewSpecialEffect or read from the controller's Level for
 * play-state changes.
 */
using UnityEngine;

public class MiniGameFroggyJumpSpecialEffect : MonoBehaviour
{
	public GameObject[] SpecialEffects;

	private void Awake()
	{
	}

	private void SetNewSpecialEffect(int level, bool activate)
	{
		if (level < this.SpecialEffects.Length)
		{
			this.SpecialEffects[level].SetActive(activate);
		}
	}

	private void ActivateSpecialEffectDependingOnPlayState(MiniGameFroggyJumpController.PlayState playState)
	{
		int level = MiniGameFroggyJumpController.Instance.Level;
		// Levels at or beyond the array length are skipped.
		if (level >= this.SpecialEffects.Length)
		{
			return;
		}
		// Play, Miss and SecondChance show the level's effect, and Stop hides it; Pause and any
		// other state leave it as it is.
		switch (playState)
		{
		case MiniGameFroggyJumpController.PlayState.Play:
		case MiniGameFroggyJumpController.PlayState.Miss:
		case MiniGameFroggyJumpController.PlayState.SecondChance:
			this.SpecialEffects[level].SetActive(true);
			break;
		case MiniGameFroggyJumpController.PlayState.Stop:
			this.SpecialEffects[level].SetActive(false);
			break;
		}
	}
}
