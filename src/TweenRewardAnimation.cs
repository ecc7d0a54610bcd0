/*
 * Plays a short reward fly-out for coins, karma, XP or the fun need: an icon follows a curved
 * iTween path toward a point near the top of the screen while its value label drifts up and fades.
 * InitRewardAnimation or InitToyAnimation must be called first, because they fill the shared path
 * arrays, value and type and then schedule the tween starters. Update only fades the label once a
 * timed flag is set. When the icon's flight time has passed, the value is handed to
 * SceneRewardsController or NeedController and the whole GameObject is destroyed.
 */
using UnityEngine;

/// <summary>
/// TweenRewardAnimation handles the animation sequence when the player receives a reward (coin, karma or xp).
/// The icon moves along a path to its bundle at the top of the screen, while the label rises a bit and fades out.
/// Afterwards the object gets destroyed and the reward is added.
/// </summary>
public class TweenRewardAnimation : MonoBehaviour
{
	public UILabel Label;
	/// <summary>
	/// Set by the fade-out starters; once true, Update eases the label alpha toward zero every
	/// frame until the object is destroyed.
	/// </summary>
	private bool fadeOutLabel;
	public GameObject IconPanel;
	public UISprite Icon;
	private int rewardValue;
	private RewardType rewardType;
	public GameObject FxReward;

	private Vector3 startPosition;
	private Vector3 middleCurvePosition1;
	private Vector3 middleCurvePosition2;
	private Vector3 endPosition;

	private Vector3[] pathPositions;
	private Vector3[] funPathPositions;

	/// <summary>
	/// Passed to the toy label's iTween as its delay.
	/// </summary>
	private float funAnimationDelay;

	/// <summary>
	/// When true, the icon's arrival credits exactly one coin through DestroyObjectAndAddCoin,
	/// ignoring rewardValue and rewardType.
	/// </summary>
	private bool gestureCoin;
	private Color xpLabelColor = new Color(0.79f, 0.09f, 0.46f, 1f);
	private Color coinLabelColor = new Color(0.8f, 0.35f, 0.06f, 1f);
	private Color karmaLabelColor = new Color(0f, 0.05f, 1f, 1f);
	private Color funLabelColor = new Color(1f, 0.68f, 0f, 1f);

	private float timeForTweening = 1.0f;
	private Vector3 funNeedsPanelPunch = new Vector3(1.1f, 1.1f, 0f);
	private float timeForPunshTweening = 0.25f;

	private void Update()
	{
		if (fadeOutLabel)
		{
			// Lerping toward 0 by deltaTime*5 removes a fixed share per frame, about 8% of the
			// remaining alpha at 60 fps, so the label fades exponentially and is nearly invisible
			// after about a second.
			Label.alpha = Mathf.Lerp(Label.alpha, 0f, Time.deltaTime * 5f);
		}
	}

	public void InitRewardAnimation(RewardType rewardtype, Vector3 start, int value, bool isBonus, float delay = 0f, bool gestureC = false)
	{
		rewardValue = value;
		rewardType = rewardtype;
		gestureCoin = gestureC;

		if (isBonus)
		{
			Label.text = "+" + value;
		}
		else
		{
			Label.text = value.ToString();
		}

		IconPanel.transform.localPosition = start;
		// Subtracting a negative offset places the label 10 units above the icon.
		Label.transform.localPosition = start - new Vector3(0, -10f, 0);

		startPosition = start;

		//this will spawn a custom path
		pathPositions = new Vector3[3];
		// The path starts 10 units above the spawn point; with movetopath false the icon is not
		// eased from its current position onto this first node.
		pathPositions[0] = startPosition + new Vector3(0, 10f, 0);

		switch (rewardtype)
		{
			case RewardType.Coins:
				Icon.spriteName = "iconCoin";
				Icon.MakePixelPerfect();
				Label.effectColor = coinLabelColor;

				// Coins arc across the screen: from the left half (x at most half width) the
				// control point shifts right, otherwise left, by half width minus 0 to 50, rising
				// 200 to 300 units; with width 1000 the shift is between 450 and 500.
				if (startPosition.x <= UIHelper.Instance.GetWidth() / 2f)
				{
					pathPositions[1] = startPosition + new Vector3(UnityEngine.Random.Range((UIHelper.Instance.GetWidth() / 2f) - 50, UIHelper.Instance.GetWidth() / 2f), Random.Range(200f, 300f), 0f);
				}
				else
				{
					pathPositions[1] = startPosition + new Vector3(-UnityEngine.Random.Range((UIHelper.Instance.GetWidth() / 2f) - 50, UIHelper.Instance.GetWidth() / 2f), Random.Range(200f, 300f), 0f);
				}

				endPosition = new Vector3(UIHelper.Instance.GetWidth()/2 - 117f, UIHelper.Instance.GetHeight() - 20f, 0f);
				break;
			case RewardType.Karma:
				Icon.spriteName = "iconKarma";
				Icon.MakePixelPerfect();
				Label.effectColor = karmaLabelColor;

				// Karma, like XP below, always bends left by between half width minus 50 and half
				// width before heading to its bar target.
				pathPositions[1] = startPosition + new Vector3(UnityEngine.Random.Range(-(UIHelper.Instance.GetWidth() / 2f), -(UIHelper.Instance.GetWidth() / 2f)+50), Random.Range(200f, 300f), 0f);
				endPosition = new Vector3((UIHelper.Instance.GetWidth() / 2f) + 34f, UIHelper.Instance.GetHeight() - 20f, 0f);
				break;
			case RewardType.XP:
				Icon.spriteName = "barIcon_XP";
				Icon.MakePixelPerfect();
				Label.effectColor = xpLabelColor;

				pathPositions[1] = startPosition + new Vector3(UnityEngine.Random.Range(-(UIHelper.Instance.GetWidth() / 2f), -(UIHelper.Instance.GetWidth() / 2f) + 50), Random.Range(200f, 300f), 0f);
				endPosition = new Vector3(40f, UIHelper.Instance.GetHeight() - 20f, 0f);
				break;
		}

		// For a type outside the three cases, pathPositions[1] stays at zero and endPosition keeps
		// its earlier value.
		pathPositions[2] = endPosition;

		// All three steps share one delay, so the effect, the label rise and the icon flight begin
		// together, and the reward is credited timeForTweening seconds after that.
		Invoke("ShowRewardEffect", delay);
		Invoke("StartLabelAnimation", delay);
		Invoke("StartIconAnimation", delay);
	}

	private void ShowRewardEffect()
	{
		NGUITools.AddChild(IconPanel, FxReward);
	}

	private void StartLabelAnimation()
	{
		iTween.MoveTo(Label.gameObject, iTween.Hash("position", Label.transform.localPosition + new Vector3(0, 15f, 0), "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", timeForTweening));
		// With timeForTweening at 1, fading starts about 0.56 seconds into the one-second rise.
		Invoke("StartLabelFadeOut", timeForTweening / 1.8f);
	}

	private void StartLabelFadeOut()
	{
		fadeOutLabel = true;
	}

	private void StartIconAnimation()
	{
		// The given position is the current one; iTween follows pathPositions over timeForTweening
		// seconds, easing in so the icon speeds up toward the target.
		iTween.MoveTo(IconPanel, iTween.Hash("position", IconPanel.transform.localPosition, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInSine, "time", timeForTweening, "path", pathPositions, "movetopath", false));
		if (!gestureCoin)
		{
			// The credit is timed to coincide with the end of the flight.
			Invoke("DestroyObjectAndAddReward", timeForTweening);
		}
		else
		{
			Invoke("DestroyObjectAndAddCoin", timeForTweening);
		}
	}

	private void DestroyObjectAndAddReward()
	{
		switch (rewardType)
		{
			case RewardType.Coins:
				// rewardValue is passed unchanged to the SceneRewardsController method that
				// matches rewardType.
				SceneRewardsController.Instance.ReduceCoinBundle(rewardValue);
				break;
			case RewardType.Karma:
				SceneRewardsController.Instance.ReduceKarma(rewardValue);
				break;
			case RewardType.XP:
				SceneRewardsController.Instance.ReduceXp(rewardValue);
				break;
		}

		Destroy(gameObject);
	}

	private void DestroyObjectAndAddCoin()
	{
		//gesture coin always adds 1 coin and nothing else...
		SceneRewardsController.Instance.ReduceCoinBundle(1);

		Destroy(gameObject);
	}

	/* Toys */
	public void InitToyAnimation(Vector3 start, int value, float delay = 0, bool forGestures = false)
	{
		rewardValue = value;
		funAnimationDelay = delay;

		// Unlike InitRewardAnimation, the toy label never gets a plus sign.
		Label.text = string.Empty + rewardValue;

		IconPanel.transform.localPosition = start;
		Label.transform.localPosition = start - new Vector3(0, -10f, 0);

		Label.effectColor = funLabelColor;
		Icon.spriteName = "iconFace03";
		Icon.MakePixelPerfect();

		startPosition = start;

		//this will spawn a custom path
		funPathPositions = new Vector3[4];
		funPathPositions[0] = startPosition + new Vector3(0, 10f, 0);

		// The side test reads this object's own localPosition, not start, and the path bends
		// outward: from the left half it goes up and left by 20 and then 70 units, and from the
		// right half it mirrors this.
		if (transform.localPosition.x < (UIHelper.Instance.GetWidth() / 2f))
		{
			funPathPositions[1] = startPosition + new Vector3(-20f, 100f, 0f);
			funPathPositions[2] = startPosition + new Vector3(-70f, 200f, 0f);
		}
		else
		{
			funPathPositions[1] = startPosition + new Vector3(20f, 100f, 0f);
			funPathPositions[2] = startPosition + new Vector3(70f, 200f, 0f);
		}

		// Every toy path ends at the same fixed point with z of -2, whatever the screen size.
		funPathPositions[3] = new Vector3(330f, 50f, -2f);

		// These start at once; only ShowRewardEffect and the label's iTween delay wait for delay,
		// and the destroy call comes timeForTweening after this call.
		StartFunLabelAnimation();
		StartFunIconAnimation();

		Invoke("ShowRewardEffect", delay);
	}

	private void StartFunLabelAnimation()
	{
		iTween.MoveTo(Label.gameObject, iTween.Hash("delay", funAnimationDelay, "position", Label.transform.localPosition + new Vector3(0, 15f, 0), "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", timeForTweening));
		Invoke("StartFunLabelFadeOut", timeForTweening / 1.8f);
	}

	private void StartFunLabelFadeOut()
	{
		fadeOutLabel = true;
	}

	private void StartFunIconAnimation()
	{
		iTween.MoveTo(IconPanel, iTween.Hash("position", IconPanel.transform.localPosition, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInSine, "time", timeForTweening, "path", funPathPositions, "movetopath", false));
		Invoke("AnimateFunBarAndDestroyObject", timeForTweening);
	}

	private void AnimateFunBarAndDestroyObject()
	{
		// The value is applied to the fun need before any visual check, so it counts even when the
		// panel punch is skipped.
		NeedController.Instance.ChangeNeed(EffectType.Fun, rewardValue, true);

		// The fun panel gets a 1.1 punch for 0.25 seconds only when the menu is closed, the bottom
		// anchor is visible and no challenge is running.
		if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed
			&& GUIController.Instance.AnchorBottom.alpha > 0
			&& BonusBoostController.Instance.ActualBonusBoostMode != BonusBoostController.BonusBoostMode.IsInChallenge
		)
		{
			iTween.PunchScale(MenuAnimationHandler.Instance.PanelNeedsFun, iTween.Hash("amount", funNeedsPanelPunch, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", timeForPunshTweening));
		}

		Destroy(gameObject);
	}
}
