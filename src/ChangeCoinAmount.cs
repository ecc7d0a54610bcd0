/*
 * Shows the player's coin count on the attached UILabel and flashes it on each change. Awake
 * caches the label and waits for the launch init event before subscribing to coin changes. Each
 * new value resets any running effect, punches the scale and tints green for a rise or red for a
 * drop, then writes the number. lastValue starts at -1, so a first value of 0 or more counts as a
 * rise.
 */
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ChangeCoinAmount : MonoBehaviour
{
	// animation settings
	const float tweenTime = 0.35f;
	
	// labels and color
	UILabel coinLabel;
	int lastValue = -1;
	Color normalColor = Color.white;
	Color normalOutlineColor = new Color32(0xd9,0x56,0x00,0xff);
	
	// label colors
	Color negativColor = Color.red;
	Color negativOutlineColor = Color.white;
	Color positivColor = new Color32(0x04,0x81,0x00,0xff);
	Color positivOutlineColor = Color.white;
	
	void Awake()
	{
		coinLabel = GetComponent<UILabel>();
		LaunchController.InitAwake += InitAwake;
	}
	
	private void InitAwake()
	{
        Player.OnCoinValueChanged += OnCoinValueChanged;
	}
	
	private void OnCoinValueChanged(int coins)
	{
		Reset();
		if(lastValue == coins )
		{
			return;
		}
		this.StopCoroutine("AnimateCoinValueChanged");
		// The punch only runs while the object is active in the hierarchy, but lastValue and the
		// text are still updated, so a hidden label shows the right number when shown again.
		if(gameObject.activeInHierarchy)
		{
			if(lastValue <= coins)
			{
				this.StartCoroutine(AnimateCoinValueChanged(positivColor, positivOutlineColor));
			}
			else
			{
				this.StartCoroutine(AnimateCoinValueChanged(negativColor, negativOutlineColor));
			}
		}
		lastValue = coins;
		coinLabel.text = string.Empty+coins;
	}
	
	private IEnumerator AnimateCoinValueChanged(Color color, Color effectColor)
	{
		Reset();
		iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 0.0f), "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", tweenTime));
		coinLabel.color = color;
		coinLabel.effectColor = effectColor;
		// The colour is held for the same 0.35 s as the punch before Reset restores it.
		yield return new WaitForSeconds(tweenTime);
		Reset();
	}
	
	/// <summary>
	/// Stops any tween and restores white text, the orange outline and unit scale, so an
	/// interrupted punch never leaves the label enlarged or tinted.
	/// </summary>
	private void Reset()
	{
		iTween.Stop(gameObject);
		coinLabel.color = normalColor;
		coinLabel.effectColor = normalOutlineColor;
		coinLabel.transform.localScale = Vector3.one;
	}
}
