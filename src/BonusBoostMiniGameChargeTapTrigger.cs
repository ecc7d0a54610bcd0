/*
 * Turns taps into scored hits for the charge mini game by following the needle's zone events.
 * Entering a scoring zone arms the trigger with that zone's performance, and reaching Miss disarms
 * it. A mouse-down read in OnGUI is then reported once through OnBonusBoostMiniGameTapTriggeredHit
 * with the armed performance, and a matching sound plays. Until the first scoring tap it also
 * lights a colored area for the current zone and, when the tutorial is on, shows a guiding finger.
 */
using UnityEngine;

public class BonusBoostMiniGameChargeTapTrigger : MonoBehaviour {
	public GameObject FxClapHand;
	public UISprite BackgroundSprite;
	public GameObject Indicator;
	public GameObject IntroLabel;
	public GameObject RedArea;
	public GameObject OrangeArea;
	public GameObject YellowArea;
	public GameObject GreenArea;

	public delegate void BonusBoostMiniGameTapTriggeredHitAction(bool isMissed, BonusBoostMiniGameChargeIndicator.HitPerformance hitPerformance);
	public static event BonusBoostMiniGameTapTriggeredHitAction OnBonusBoostMiniGameTapTriggeredHit;
	
	public string AudioHitPerfect;
	public string AudioHitGood;
	public string AudioHitOk;
	public string AudioMiss;
	
	private bool isActive = false;
	/// <summary>
	/// Set by a tap and cleared only when the trigger goes from disarmed to armed, or is disarmed.
	/// Moving from OK to Good to Perfect keeps it set, so one tap counts per pass through the
	/// scoring zones.
	/// </summary>
	private bool isClicked = false;
	
	private bool showTutorial = false;
	private bool isAfterFirstTutorialHit = false;
	/// <summary>
	/// Starts true so the DeactivateTrigger call in OnEnable removes any finger and leaves the flag
	/// false, ready for the next OK zone.
	/// </summary>
	private bool fingerIsAlreadyInit = true;

	private BonusBoostMiniGameChargeIndicator.HitPerformance currentHitPerformance;

	public void ActivateTrigger(BonusBoostMiniGameChargeIndicator.HitPerformance hitPerformance) {
		if(!Active) {
			isClicked = false;
		}
		Active = true;
		currentHitPerformance = hitPerformance;

		// The needle reaches OK first on its way in, so the finger appears as the scoring zones
		// begin. It is removed at the next Miss, and passing OK again on the way out does not
		// re-show it.
		if(hitPerformance == BonusBoostMiniGameChargeIndicator.HitPerformance.OK) {
			ShowTutorialFinger();
		}
	}
	
	public void DeactivateTrigger() {
		Active = false;
		isClicked = false;
		HideTutorialFinger();
		currentHitPerformance = BonusBoostMiniGameChargeIndicator.HitPerformance.Miss;
	}
	
	public bool Active {
		get {
			return isActive;
		}
		set {
			isActive = value;
		}
	}
	
	void OnEnable() {
		ShouldTutorialBeShown();
		if(!showTutorial) {
			IntroLabel.SetActive(false);
		}
		
		BonusBoostMiniGameChargeIndicator.OnBonusBoostMiniGameIndicatorReachedDirection += OnBonusBoostMiniGameIndicatorReachedDirection;
		BonusBoostModeMiniGameTime.OnBonusBoostMiniGameStop += GameOver;
		
		// A tap before the needle first reaches a scoring zone is therefore reported as a Miss.
		DeactivateTrigger();
	}
	
	void OnDisable() {
		BonusBoostMiniGameChargeIndicator.OnBonusBoostMiniGameIndicatorReachedDirection -= OnBonusBoostMiniGameIndicatorReachedDirection;
		BonusBoostModeMiniGameTime.OnBonusBoostMiniGameStop -= GameOver;
	}
	
	void OnGUI() {
		if(Event.current.isMouse && Event.current.type == EventType.MouseDown) {
			SimulateOnClick();
		}
	}

	void OnBonusBoostMiniGameIndicatorReachedDirection(bool activate, BonusBoostMiniGameChargeIndicator.HitPerformance hitPerformance) {
		// Until the first scoring tap, every zone change hides all four areas and lights the one
		// for the new zone: orange for OK, yellow for Good, green for Perfect and red for Miss.
		if(!isAfterFirstTutorialHit) {
			OrangeArea.SetActive(false);
			YellowArea.SetActive(false);
			GreenArea.SetActive(false);
			RedArea.SetActive(false);
		}
		if(activate) {
			if(!isAfterFirstTutorialHit) {
				if(hitPerformance == BonusBoostMiniGameChargeIndicator.HitPerformance.OK) {
					OrangeArea.SetActive(true);
				}
				if(hitPerformance == BonusBoostMiniGameChargeIndicator.HitPerformance.Good) {
					YellowArea.SetActive(true);
				}
				if(hitPerformance == BonusBoostMiniGameChargeIndicator.HitPerformance.Perfect) {
					GreenArea.SetActive(true);
				}
			}
			
			ActivateTrigger(hitPerformance);
		} else {
			if(!isAfterFirstTutorialHit) {
				RedArea.SetActive(true);
			}
			DeactivateTrigger();
		}
	}
	
	private void GameOver() {
	}
	
	void OnDrag() {
	}
	
	void SimulateOnClick() {
		// A tap while disarmed still gets through once and reports a miss, then blocks further
		// taps until the trigger is armed again.
		if(isClicked) {
			return;
		}
		isClicked = true;

		if(Active) {
			Instantiate(FxClapHand, transform.position, FxClapHand.transform.rotation);
			// Ends the area highlighting for good, whether or not the tutorial is on.
			isAfterFirstTutorialHit = true;
			OrangeArea.SetActive(false);
			YellowArea.SetActive(false);
			GreenArea.SetActive(false);
			RedArea.SetActive(false);
		}
		if(OnBonusBoostMiniGameTapTriggeredHit != null) {
			// The first argument is true when the tap landed outside the scoring zones.
			OnBonusBoostMiniGameTapTriggeredHit(!Active, currentHitPerformance);
		}
		
		PlayHitSoundDependingOnHitArea(currentHitPerformance);
	}
	
	private void PlayHitSoundDependingOnHitArea(BonusBoostMiniGameChargeIndicator.HitPerformance hitPerformance) {
		switch(hitPerformance) {
		case BonusBoostMiniGameChargeIndicator.HitPerformance.Perfect:
			SoundController.Instance.PlayOneShot(AudioHitPerfect, SoundController.SoundLayer.Fx, 0.0f, 1.0f, 0.0f, false);
			break;
		case BonusBoostMiniGameChargeIndicator.HitPerformance.Good:
			SoundController.Instance.PlayOneShot(AudioHitGood, SoundController.SoundLayer.Fx, 0.0f, 1.0f, 0.0f, false);
			break;
		case BonusBoostMiniGameChargeIndicator.HitPerformance.OK:
			SoundController.Instance.PlayOneShot(AudioHitOk, SoundController.SoundLayer.Fx, 0.0f, 1.0f, 0.0f, false);
			break;
		case BonusBoostMiniGameChargeIndicator.HitPerformance.Miss:
			SoundController.Instance.PlayOneShot(AudioMiss, SoundController.SoundLayer.Fx, 0.0f, 1.0f, 0.0f, false);
			break;
		}
	}
	
	private void ShouldTutorialBeShown() {
		// A missing key reads as 1, so the tutorial shows until a different value is stored.
		if(PlayerPrefs.GetInt("BonusBoostModeMiniGameChargeTutorialSeen", 1) == 1) {
			showTutorial = true;
		} else {
			showTutorial = false;
		}
	}
	
	private void ShowTutorialFinger() {
		if(showTutorial && !fingerIsAlreadyInit) {
			fingerIsAlreadyInit = true;
			FingerAnimationController.Instance.ShowFingerForBonusBoostMode(BackgroundSprite.gameObject);
		}
	}
	
	private void HideTutorialFinger() {
		if(showTutorial && fingerIsAlreadyInit) {
			fingerIsAlreadyInit = false;
			FingerAnimationController.Instance.RemoveFingerAnimation();
		}
	}
}
