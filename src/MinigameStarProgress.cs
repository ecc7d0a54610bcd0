/*
 * Keeps a progress bar and star icon in step with the minigame point counter. On enable it shows
 * the current points and subscribes to point changes; on disable it unsubscribes and resets. Each
 * positive value is placed in a tier band (0 to bronze, bronze to silver, silver to gold, gold to
 * platin), mapped by Helpers.FXLinear onto a 0..1 fill and tweened with iTween, while a particle
 * effect travels along the bar. When the target star sprite changes or gold is reached, a sound
 * plays and delayed coroutines swap the sprite and add star effects.
 */
using System.Collections;
using UnityEngine;

public class MinigameStarProgress : MonoBehaviour
{
	public UIProgressBar GameStarProgress;

	public UISprite ProgressForeground;

	public UISprite GameStarSprite;

	public GameObject FxPointsFill;

	public GameObject FxStar;

	public GameObject FxStarOverlay;

	public GameObject FxGoldLoop;

	public string AudioClipStar;

	private bool reachGold;

	private bool fillAnimationIsActive;

	/// <summary>
	/// Seconds for the bar tween, and also how long HideProgressFillFx waits before checking the
	/// fill effect.
	/// </summary>
	private float timeForProgressTweening = 1f;

	private void OnEnable()
	{
		// Stops any bar tween left from before, then applies the current count so the bar is
		// correct without waiting for the next change event.
		iTween.Stop(base.gameObject);
		this.OnPointValueChanged(MiniGameController.Instance.PointCounter);
		MiniGameController.OnPointValueChanged += OnPointValueChanged;
	}

	private void OnDisable()
	{
		iTween.Stop(base.gameObject);
		this.ResetGameStarProgress();
		MiniGameController.OnPointValueChanged -= OnPointValueChanged;
	}

	private void OnPointValueChanged(int points)
	{
		// Zero or negative points reset to the empty bronze state; only positive values go through
		// the tier bands.
		if (points <= 0)
		{
			this.ResetGameStarProgress();
		}
		else
		{
			this.SetGameStarProgress(points);
		}
	}

	private void ResetGameStarProgress()
	{
		this.SetSpritesForStarAndProgressBar();
		this.FillPointProgress(0f);
		this.FxPointsFill.SetActive(false);
		this.reachGold = false;
		this.FxGoldLoop.SetActive(false);
	}

	private void SetSpritesForStarAndProgressBar()
	{
		this.GameStarSprite.spriteName = "iconGameStarBronze_Filled";
	}

	public void SetGameStarProgress(int points)
	{
		float min;
		float max;
		string text;
		// Example: with bronze at 100 and silver at 200, 150 points falls in the second band, so
		// min is 100, max is 200 and the target star is silver.
		if (0 <= points && points < HighScoreController.MinPointsBronze)
		{
			text = "iconGameStarBronze_Filled";
			this.ProgressForeground.spriteName = "barNeeds_filled02";
			min = 0f;
			max = (float)HighScoreController.MinPointsBronze;
			this.SetProgressAndAnimateBarAndStar(min, max, points, text, false);
		}
		else if (HighScoreController.MinPointsBronze <= points && points < HighScoreController.MinPointsSilver)
		{
			text = "iconGameStarSilver_Filled";
			this.ProgressForeground.spriteName = "barNeeds_filled02";
			min = (float)HighScoreController.MinPointsBronze;
			max = (float)HighScoreController.MinPointsSilver;
			this.SetProgressAndAnimateBarAndStar(min, max, points, text, false);
		}
		else if (HighScoreController.MinPointsSilver <= points && points < HighScoreController.MinPointsGold)
		{
			text = "iconGameStarGold_Filled";
			this.ProgressForeground.spriteName = "barNeeds_filled02";
			min = (float)HighScoreController.MinPointsSilver;
			max = (float)HighScoreController.MinPointsGold;
			this.SetProgressAndAnimateBarAndStar(min, max, points, text, false);
		}
		else if (HighScoreController.MinPointsGold <= points)
		{
			// Once gold has been shown, later scores do not retrigger the tween, sound or star
			// effects; reachGold is only cleared by ResetGameStarProgress.
			if (this.reachGold)
			{
				return;
			}
			text = "iconGameStarGold_Filled";
			this.ProgressForeground.spriteName = "barNeeds_filled05";
			min = (float)HighScoreController.MinPointsGold;
			max = (float)HighScoreController.MinPointsPlatin;
			this.SetProgressAndAnimateBarAndStar(min, max, points, text, true);
		}
	}

	private void SetProgressAndAnimateBarAndStar(float min, float max, int points, string spriteName, bool stopProgress = false)
	{
		float num = Helpers.FXLinear((float)points, min, max, 0f, 1f, true);
		if (stopProgress)
		{
			// In the gold band the bar is shown full whatever the point count.
			num = 1f;
		}

		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"to",
				num,
				"from",
				this.GameStarProgress.value,
				"onupdate",
				"FillPointProgress",
				"onupdatetarget",
				base.gameObject,
				"easetype",
				iTween.EaseType.easeInOutSine,
				"time",
				this.timeForProgressTweening
			}));
		this.FxPointsFill.SetActive(true);
		this.FxPointsFill.GetComponent<ParticleSystem>().Play();
		// Places the fill effect at the bar's current fill with the same 410 factor as the move
		// target below, so the effect starts and ends where the bar fill does.
		this.FxPointsFill.transform.localPosition = this.GameStarProgress.foregroundWidget.transform.localPosition + new Vector3(410f * this.GameStarProgress.value, 15f, 0f);

		Hashtable hashTable = iTween.Hash("x", this.GameStarProgress.foregroundWidget.transform.localPosition.x + 410f * num, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", this.timeForProgressTweening);
		iTween.MoveTo(this.FxPointsFill, hashTable);
		base.StartCoroutine(this.HideProgressFillFx());
		// The star sound and effects play only when the star sprite would change, or on every call
		// that reaches gold.
		if (!this.GameStarSprite.spriteName.Equals(spriteName) || stopProgress)
		{
			SoundController.Instance.PlayOneShot(this.AudioClipStar, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
			base.StartCoroutine(this.ChangeStarSpriteAfterDelay(spriteName));
			NGUITools.AddChild(this.GameStarSprite.gameObject, this.FxStarOverlay);
			base.StartCoroutine(this.ShowStarFxAfterDelay());
		}
		if (stopProgress)
		{
			base.StartCoroutine(this.HideProgressFillFx());
			this.FxGoldLoop.SetActive(true);
		}
		// Recorded after the checks above, so the gold effects run once and the early return in
		// SetGameStarProgress blocks repeats.
		this.reachGold = stopProgress;
	}

	private IEnumerator ShowStarFxAfterDelay()
	{
		yield return new WaitForSeconds(0.2f);
		NGUITools.AddChild(this.GameStarSprite.gameObject, this.FxStar);
		yield break;
	}

	private IEnumerator ChangeStarSpriteAfterDelay(string spriteName)
	{
		yield return new WaitForSeconds(0.4f);
		this.GameStarSprite.spriteName = spriteName;
		yield break;
	}

	private IEnumerator HideProgressFillFx()
	{
		yield return new WaitForSeconds(this.timeForProgressTweening);
		// The fill effect is hidden only if its particle system has stopped; otherwise it stays
		// active.
		if (!this.FxPointsFill.GetComponent<ParticleSystem>().isPlaying)
		{
			iTween.Stop(this.FxPointsFill);
			this.FxPointsFill.SetActive(false);
		}
		yield break;
	}

	/// <summary>
	/// Waits the given seconds, then destroys the effect object if it still exists.
	/// </summary>
	private IEnumerator DestroyFx(GameObject fx, float time)
	{
		yield return new WaitForSeconds(time);
		if (fx)
		{
			Destroy(fx);
		}
		yield break;
	}

	/// <summary>
	/// Invoked by name through iTween's onupdate on every tween step, so renaming it breaks the bar
	/// animation.
	/// </summary>
	private void FillPointProgress(float value)
	{
		this.GameStarProgress.value = value;
	}
}
