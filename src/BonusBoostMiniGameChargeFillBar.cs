/*
 * Drives the charge mini game's fill bar. Tap hits add or remove charge by hit quality, and a
 * per-fixed-step drain pulls it down while the game runs. The visible bar eases toward the charge
 * and reports its value to listeners. Charge reaching 0.99 snaps to full and stops the drain, as
 * does the mini game timer's stop event. Step events from the charge mini game punch-scale the
 * matching clock and spawn an effect.
 */
using UnityEngine;

public class BonusBoostMiniGameChargeFillBar : MonoBehaviour {
	
	public delegate void BonusBoostMiniGameChargeFillAmountChangedAction (float fillAmount);	
	public static event BonusBoostMiniGameChargeFillAmountChangedAction OnBonusBoostMiniGameChargeFillAmountChanged;	
		
	public UISprite FillBar;
	public GameObject ProgressFx;
	
	public GameObject Step1Clock;
	public GameObject Step2Clock;
	public GameObject Step3Clock;
	public GameObject Step4Clock;
	
	public GameObject ReachedStepFx;
	
	float fillAmount; 
	
	bool gameIsRunning;
	
	Vector3 tweenPunshScale = new Vector3(2, 2, 1);
	
	float timeForTweening = 0.3f;
	
	void Awake()
	{
		// Also re-runs OnEnable when LaunchController.InitAwake fires. The handlers are replaced
		// rather than added twice, and this subscription is removed on destroy.
		LaunchController.InitAwake += OnEnable;
	}
	
	void OnEnable()
	{
		// Without a charge mini game nothing is reset or subscribed.
		if(BonusBoostModeMiniGameCharge.Instance == null){
			return;
		}
		
		fillAmount = 0;
		FillBar.fillAmount = 0;
		
		HideProgressFx();
		
		OnDisable();
		BonusBoostMiniGameChargeTapTrigger.OnBonusBoostMiniGameTapTriggeredHit += OnBonusBoostMiniGameTapTriggeredHit;
		BonusBoostModeMiniGameTime.OnBonusBoostMiniGameStop += GameOver;	
		
		BonusBoostModeMiniGameCharge.OnBonusBoostMiniGameChargedStepReached += OnBonusBoostMiniGameChargedStepReached;
		
		gameIsRunning = true;
	}
	
	void OnDestroy()
	{
		LaunchController.InitAwake -= OnEnable;
	}
	
	void OnDisable()
	{
		
		BonusBoostMiniGameChargeTapTrigger.OnBonusBoostMiniGameTapTriggeredHit -= OnBonusBoostMiniGameTapTriggeredHit;	
		BonusBoostModeMiniGameTime.OnBonusBoostMiniGameStop -= GameOver;
		
		BonusBoostModeMiniGameCharge.OnBonusBoostMiniGameChargedStepReached -= OnBonusBoostMiniGameChargedStepReached;

	}
	
	void OnBonusBoostMiniGameChargedStepReached (int step, bool isIncreased)
	{
		// Only increases animate; steps other than 1–4 are ignored.
		if(!isIncreased){
			return;
		}
		
		switch(step)
		{	
			case 1:
			StartTweenAndPlayFx(Step1Clock);
			break;			
			
			case 2:
			StartTweenAndPlayFx(Step2Clock);
			break;
			
			case 3:
			StartTweenAndPlayFx(Step3Clock);
			break;
						
			case 4:
			StartTweenAndPlayFx(Step4Clock);
			break;
		}
		
	}
	
	void OnBonusBoostMiniGameTapTriggeredHit (bool isMiss, BonusBoostMiniGameChargeIndicator.HitPerformance hitPerformance)
	{
		if(isMiss){
			// A miss costs 0.1; hits add 0.06, 0.11 or 0.18, so a perfect hit outweighs a miss.
			IncreaseDecreaseAndUpdateFillAmount(-0.1f);
			return;
		}
		else{
			
			switch(hitPerformance)
			{	
				case BonusBoostMiniGameChargeIndicator.HitPerformance.OK:
				IncreaseDecreaseAndUpdateFillAmount(0.06f);
				return;
				
				case BonusBoostMiniGameChargeIndicator.HitPerformance.Good:
				IncreaseDecreaseAndUpdateFillAmount(0.11f);
				return;
				
				case BonusBoostMiniGameChargeIndicator.HitPerformance.Perfect:
				IncreaseDecreaseAndUpdateFillAmount(0.18f );
				return;
			}
		}
	}
	
	void FixedUpdate()
	{
		if( gameIsRunning ){		
			// Pow(Sqrt(x),2) equals x, so the drain is 0.002 times the charge per fixed step:
			// 0.001 at half charge, nothing at zero.
			IncreaseDecreaseAndUpdateFillAmount(-(0.002f*Mathf.Pow(Mathf.Sqrt(fillAmount),2)));
		}
		else{
			// With the game stopped, the zero change still lets the displayed bar keep easing
			// toward the charge.
			IncreaseDecreaseAndUpdateFillAmount(0);
		}
	}	
	
	void IncreaseDecreaseAndUpdateFillAmount(float increaseBy)
	{		
		fillAmount = fillAmount + increaseBy;
		fillAmount = Mathf.Clamp(fillAmount, 0, 1);
		
		// Snapping at 0.99 ends the game even without an exact 1.0.
		if(fillAmount >= 0.99f)
		{
			fillAmount = 1;
			gameIsRunning = false;
		}
		
		// The bar closes 2.5% of the remaining gap per call, so it trails the charge and the
		// reported value is the displayed one.
		FillBar.fillAmount = Mathf.Lerp(FillBar.fillAmount, fillAmount, 0.025f);
		
		if(OnBonusBoostMiniGameChargeFillAmountChanged != null){
			OnBonusBoostMiniGameChargeFillAmountChanged(FillBar.fillAmount);
		}
	}
	

	void MoveFillAmount(float value)
	{
		FillBar.fillAmount = value;
	}
	
	void ShowAndMoveProgressFx()
	{
		ProgressFx.SetActive(true);
		ProgressFx.GetComponent<ParticleSystem>().Play();
		// 415 is the correct factor. was measure manually
		iTween.MoveTo(ProgressFx, iTween.Hash("y", (FillBar.transform.localPosition.y + 415 * fillAmount), "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", 0.025f));
	
		// Set the prograssfx indicator exactly the same way like the fill amount
		Vector3 progressFxStepPosition = ProgressFx.transform.localPosition;	
		ProgressFx.transform.localPosition = Vector3.Lerp(ProgressFx.transform.localPosition  + new Vector3(0, (415 * fillAmount), 0), new Vector3(progressFxStepPosition.x,fillAmount + 10f,progressFxStepPosition.z), 0.025f);
		
		// Hidden after the 0.3 second tween time.
		Invoke("HideProgressFx",timeForTweening);	
	}
	
	void HideProgressFx()
	{
		ProgressFx.SetActive(false);
	}
	
	void GameOver()
	{	
		gameIsRunning = false;
	}
	
	void StartTweenAndPlayFx(GameObject step)
	{	
		// Punches the clock to 2×2 scale over 0.3 seconds and adds the step effect as its child.
		iTween.PunchScale(step, iTween.Hash("amount", tweenPunshScale, "time", timeForTweening));
		NGUITools.AddChild(step, ReachedStepFx);
	}
}
