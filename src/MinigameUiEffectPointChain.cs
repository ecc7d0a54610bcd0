/*
 * Passes its amount and multiplier labels to the scale-and-fade base so Init can fill them.
 */
using UnityEngine;

public class MinigameUiEffectPointChain : MinigameUiEffectScaleUpAndFade {

    public UILabel Amount;
    public UILabel Multiplier;
	
	void Awake () {
        SetAmountLabelReference(Amount);
        SetMultiplierLabelReference(Multiplier);
    }
}
