/*
 * Keeps a running total of collected boost time from balloon events, reset whenever enabled and
 * clamped to 0–100; the indicator fills at amount/20, so 10 shows half.
 */
using UnityEngine;

public class BonusBoostGUI : MonoBehaviour {
	
	public UILabel CollectedTime;
	
	public UISprite ColletedTimeIndicator;
	
	int amount;
	
	void OnEnable()
	{
		BonusBoostModeMiniGameBallon.OnBonusBoostCollected += OnBonusBoostCollected;
		
		amount = 0;
		CollectedTime.text = "0";
		ColletedTimeIndicator.fillAmount = 0;
	}
	
	void OnDisable()
	{
		BonusBoostModeMiniGameBallon.OnBonusBoostCollected -= OnBonusBoostCollected;
	}
	
	void OnBonusBoostCollected (int amountToBeAdded)
	{
		amount = amount + amountToBeAdded;
		amount = Mathf.Clamp(amount, 0, 100);
		
		CollectedTime.text = amount.ToString();
		ColletedTimeIndicator.fillAmount = amount / 20f;
	}
}
