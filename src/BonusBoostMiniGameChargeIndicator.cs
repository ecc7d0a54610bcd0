/*
 * Swings a needle back and forth across a half circle and reports which scoring zone it is in.
 * FixedUpdate advances a phase between 0 and π, faster as the fill bar reports more charge, and
 * raises OnBonusBoostMiniGameIndicatorReachedDirection once per zone change. The tap trigger
 * answers with its hit event, which this class shows as a fading ghost needle and a colored
 * effect. Both subscriptions last from OnEnable to OnDisable.
 */
using UnityEngine;

public class BonusBoostMiniGameChargeIndicator : MonoBehaviour {
	public GameObject Indicator;
	public GameObject IndicatorGhost;
	public GameObject effectSlot;
	private UISprite IndicatorGhostSprite;

	private GameObject effectGreen;
	private GameObject effectOrange;
	private GameObject effectRed;
	
	private float currentSpeed = 0.0f;
	private float currentStep = 0.0f;
	private int hitCounter = 0;

	public delegate void BonusBoostMiniGameIndicatorReachedDirectionAction(bool activate, HitPerformance hitPerformance);
	public static event BonusBoostMiniGameIndicatorReachedDirectionAction OnBonusBoostMiniGameIndicatorReachedDirection;

	public enum HitPerformance {
		Perfect = 0,
		Good,
		OK,
		Miss
	}

	/// <summary>
	/// Last zone raised through the event, so a zone is reported once on entry rather than on every
	/// tick spent in it.
	/// </summary>
	private HitPerformance notifiedPerformance = HitPerformance.Perfect;
	private HitPerformance lastHitPerformance = HitPerformance.Miss;

	private int indicatorDirection = 1;

	void OnEnable() {
		effectGreen = Resources.Load("Prefabs/BoostMode/BoostmodusSparkleTapGreen_fx") as GameObject;
		effectOrange = Resources.Load("Prefabs/BoostMode/BoostmodusSparkleTapOrange_fx") as GameObject;
		effectRed = Resources.Load("Prefabs/BoostMode/BoostmodusSparkleTapRed_fx") as GameObject;
		IndicatorGhostSprite = IndicatorGhost.GetComponent<UISprite>();
		IndicatorGhostSprite.alpha = 0.0f;
		BonusBoostMiniGameChargeFillBar.OnBonusBoostMiniGameChargeFillAmountChanged += OnBonusBoostMiniGameChargeFillAmountChanged;
		BonusBoostMiniGameChargeTapTrigger.OnBonusBoostMiniGameTapTriggeredHit += OnBonusBoostMiniGameTapTriggeredHit;
	}
	
	void OnDisable() {
		BonusBoostMiniGameChargeFillBar.OnBonusBoostMiniGameChargeFillAmountChanged -= OnBonusBoostMiniGameChargeFillAmountChanged;
		BonusBoostMiniGameChargeTapTrigger.OnBonusBoostMiniGameTapTriggeredHit -= OnBonusBoostMiniGameTapTriggeredHit;
	}

	void Update() {
		if(IndicatorGhostSprite.alpha > 0.0f) {
			// Each frame removes Time.deltaTime * 4 of the remaining alpha, about 6.7% per frame
			// at 60 frames per second.
			IndicatorGhostSprite.alpha = Mathf.Lerp(IndicatorGhostSprite.alpha, 0.0f, Time.deltaTime * 4.0f);
		}
	}

	void OnBonusBoostMiniGameTapTriggeredHit(bool isMissed, HitPerformance hitPerformance) {
		IndicatorGhostSprite.alpha = 1.0f;
		// Freezes a copy of the needle where the tap landed. Miss has no case below, so a missed
		// tap spawns no effect.
		IndicatorGhost.transform.localEulerAngles = Indicator.transform.localEulerAngles;
		switch(hitPerformance) {
		case HitPerformance.Perfect:
			NGUITools.AddChild(effectSlot, effectGreen);
			// A run of Perfect hits counts 1, 2, 3, 4 and then starts over at 1; any other hit
			// just adds one.
			if(lastHitPerformance != HitPerformance.Perfect || hitCounter > 3) {
				hitCounter = 0;
			}
			break;
		case HitPerformance.Good:
			NGUITools.AddChild(effectSlot, effectOrange);
			break;
		case HitPerformance.OK:
			NGUITools.AddChild(effectSlot, effectRed);
			break;
		}
		hitCounter++;
		lastHitPerformance = hitPerformance;
	}

	void OnBonusBoostMiniGameChargeFillAmountChanged(float fillAmount) {
		// Fill 0.25 gives speed 0.35 and a phase step of 0.02 + 0.035 = 0.055 per tick; fill 0
		// still moves 0.02 per tick.
		currentSpeed = Mathf.Sqrt(fillAmount) * 0.7f;
	}

	void FixedUpdate() {
		if(indicatorDirection == 1) {
			currentStep = currentStep + (0.02f + currentSpeed / 10.0f);
			if(currentStep > Mathf.PI) {
				indicatorDirection = -1;
				currentStep = Mathf.PI;
			}
		}
		// Also runs in the tick that flips at π, so the phase steps back from π at once instead of
		// resting there.
		if(indicatorDirection == -1) {
			currentStep = currentStep - (0.02f + currentSpeed / 10.0f);
			if(currentStep < 0.0f) {
				indicatorDirection = 1;
				currentStep = 0;
			}
		}

		// Sin of the phase lies in 0..1, so by sin: 0.9 or more is Perfect, 0.8 up to 0.9 Good,
		// between 0.6 and 0.8 OK, and 0.6 or less Miss. The zones are disjoint, so at most one of
		// these four blocks fires per tick.
		if(Mathf.Abs(Mathf.Sin(currentStep) - 1) < 0.4f && Mathf.Abs(Mathf.Sin(currentStep) - 1) > 0.2f && notifiedPerformance != HitPerformance.OK) {
			notifiedPerformance = HitPerformance.OK;
			if(OnBonusBoostMiniGameIndicatorReachedDirection != null) {
				OnBonusBoostMiniGameIndicatorReachedDirection(true, HitPerformance.OK);
			}
		}
		if(Mathf.Abs(Mathf.Sin(currentStep) - 1) <= 0.2f && Mathf.Abs(Mathf.Sin(currentStep) - 1) > 0.1f && notifiedPerformance != HitPerformance.Good) {
			notifiedPerformance = HitPerformance.Good;
			if(OnBonusBoostMiniGameIndicatorReachedDirection != null) {
				OnBonusBoostMiniGameIndicatorReachedDirection(true, HitPerformance.Good);
			}
		}
		if(Mathf.Abs(Mathf.Sin(currentStep) - 1) <= 0.1f && notifiedPerformance != HitPerformance.Perfect) {
			notifiedPerformance = HitPerformance.Perfect;
			if(OnBonusBoostMiniGameIndicatorReachedDirection != null) {
				OnBonusBoostMiniGameIndicatorReachedDirection(true, HitPerformance.Perfect);
			}
		}
		if(Mathf.Abs(Mathf.Sin(currentStep) - 1) >= 0.4f && notifiedPerformance != HitPerformance.Miss) {
			notifiedPerformance = HitPerformance.Miss;
			if(OnBonusBoostMiniGameIndicatorReachedDirection != null) {
				OnBonusBoostMiniGameIndicatorReachedDirection(false, HitPerformance.Miss);
			}
		}

		// The angle depends only on the phase: -90 at 0, 0 at π/2 and 90 at π. For example, phase
		// π/6 gives (-180 + 0.5 * 180) / 2 = -45.
		if(indicatorDirection == 1) {
			if(currentStep <= Mathf.PI/2) {
				Indicator.transform.localEulerAngles = new Vector3(0.0f, 0.0f, (-180.0f + Mathf.Sin(currentStep) * 180.0f)/2);
			} else {
				Indicator.transform.localEulerAngles = new Vector3(0.0f, 0.0f, (180.0f - Mathf.Sin(currentStep) * 180.0f)/2);
			}
		}
		if(indicatorDirection == -1) {
			if(currentStep >= Mathf.PI/2) {
				Indicator.transform.localEulerAngles = new Vector3(0.0f, 0.0f, (180.0f - Mathf.Sin(currentStep) * 180.0f)/2);
			} else {
				Indicator.transform.localEulerAngles = new Vector3(0.0f, 0.0f, (-180.0f + Mathf.Sin(currentStep) * 180.0f)/2);
			}
		}
	}
}
