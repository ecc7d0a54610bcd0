/*
 * Shows the player's karma on the attached UILabel and flashes it on each change. Awake caches the
 * label and waits for the launch init event before subscribing to karma changes. Each new value
 * resets any running effect, punches the scale and tints green for a rise or red for a drop, then
 * writes the number. lastValue starts at -1, so a first value of 0 or more counts as a rise.
 */
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ChangeKarmaAmount : MonoBehaviour
{
	// animation settings
	const float tweenTime = 0.35f;
	
	// labels and color
	UILabel karmaLabel;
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
		karmaLabel = GetComponent<UILabel>();
        LaunchController.InitAwake += InitAwake;
	}
	
    private void InitAwake()
	{
		Player.OnKarmaValueChanged += OnKarmaValueChanged;
	}

    private void OnKarmaValueChanged(int karma)
	{
		Reset();
		if(lastValue == karma )
		{
			return;
		}
		this.StopCoroutine("AnimateCoinValueChanged");
		// The punch only runs while the object is active in the hierarchy, but lastValue and the
		// text are still updated, so a hidden label shows the right value later.
		if(gameObject.activeInHierarchy)
		{
			if(lastValue <= karma)
			{
				this.StartCoroutine(AnimateCoinValueChanged(positivColor, positivOutlineColor));
			}
			else
			{
				this.StartCoroutine(AnimateCoinValueChanged(negativColor, negativOutlineColor));
			}
		}
		lastValue = karma;
		karmaLabel.text = string.Empty+karma;
	}
	
	private IEnumerator AnimateCoinValueChanged(Color color, Color effectColor)
	{
		Reset();
		iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 0.0f), "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", tweenTime));
		karmaLabel.color = color;
		karmaLabel.effectColor = effectColor;
		// Keeps the tint for the same 0.35 s the punch lasts.
		yield return new WaitForSeconds(tweenTime);
		Reset();
	}
	
	/// <summary>
	/// Stops any tween and restores the normal colours and unit scale, so an interrupted punch
	/// leaves nothing behind.
	/// </summary>
	private void Reset()
	{
		iTween.Stop(gameObject);
		karmaLabel.color = normalColor;
		karmaLabel.effectColor = normalOutlineColor;
		karmaLabel.transform.localScale = Vector3.one;
	}
}
