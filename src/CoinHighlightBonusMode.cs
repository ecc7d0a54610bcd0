/*
 * Pulses the coin sprite's color back and forth between its original color and an orange-gold
 * while a bonus boost is active or double coins in minigames is on. The boost flag is read on
 * enable and then kept current through the controller's static boost event, which is subscribed
 * only while the component is enabled.
 */
using UnityEngine;

public class CoinHighlightBonusMode : MonoBehaviour
{

	private UISprite sprite;
	private Color baseColor;
	private Color highlightColor;
	private float highlightAnimation;
	private bool highlightAnimationToggle;
	private bool isBonusBoostActive;
	
	void Awake()
	{
		sprite = GetComponentInChildren<UISprite>();
		baseColor = sprite.color;
		highlightColor = new Color(1f, 0.75f, 0f, 1f);
	}	
	
	private void OnEnable()
	{
		// The event reports only changes, so a coin enabled mid-boost needs this initial read to
		// start pulsing.
		isBonusBoostActive = (BonusBoostController.Instance.IsInBonusMode() || BonusBoostController.Instance.DoubleCoinsInMinigames);
		BonusBoostController.OnBonusBoostModeTriggered += OnBonusBoostModeTriggered;
	}

	private void OnDisable()
	{
		BonusBoostController.OnBonusBoostModeTriggered -= OnBonusBoostModeTriggered;
	}

	private void OnBonusBoostModeTriggered(BonusBoostController.BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInMinutes)
	{
		if (bonusBoostMode == BonusBoostController.BonusBoostMode.IsActive)
		{
			isBonusBoostActive = true;
		}
		else
		{
			isBonusBoostActive = false;
		}
	}
	
	private void Update()
	{
		if (isBonusBoostActive || BonusBoostController.Instance.DoubleCoinsInMinigames)
		{
			if (highlightAnimationToggle)
			{
				highlightAnimation += Time.deltaTime;
			}
			else
			{
				highlightAnimation -= Time.deltaTime;
			}
			
			// highlightAnimation ping-pongs between 0 and 1, taking one second each way. It starts
			// at 0 and falling, so the first frame clamps it to 0 and flips it to rising.
			if (highlightAnimation > 1)
			{
				highlightAnimation = 1;
				highlightAnimationToggle = !highlightAnimationToggle;
			}
			
			if (highlightAnimation < 0)
			{
				highlightAnimation = 0;
				highlightAnimationToggle = !highlightAnimationToggle;
			}		
			
			sprite.color = Color.Lerp(baseColor, highlightColor, highlightAnimation);
		}
	}	
}
