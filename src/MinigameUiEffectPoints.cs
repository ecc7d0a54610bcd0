/*
 * Points popup that registers only an amount label; the multiplier text is skipped.
 */
using UnityEngine;

public class MinigameUiEffectPoints : MinigameUiEffectScaleUpAndFade {

    public UILabel Amount;
	
	void Awake () {
        SetAmountLabelReference(Amount);	
	}
}
