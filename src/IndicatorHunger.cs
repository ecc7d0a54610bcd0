/*
 * Mirrors the hunger percentage on a UISlider, refreshed in Awake, on each enable and on each
 * OnHungerChanged event.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class IndicatorHunger : MonoBehaviour {	
	private UISlider hungerSlider;
	
	void Awake () {
        hungerSlider = transform.GetComponent<UISlider>();
        // NeedController.Instance must already exist when Awake runs.
        OnHungerChanged(NeedController.Instance.GetHungerPercentage());
		NeedController.OnHungerChanged += OnHungerChanged;
	}

    void OnEnable()
    {
	    OnHungerChanged(NeedController.Instance.GetHungerPercentage());
    }
    void OnDisable(){
	}

	void OnDestroy(){
		NeedController.OnHungerChanged -= OnHungerChanged;
	}
	
	void OnHungerChanged (int hunger) {
		// A hunger of 60 becomes a slider value of 0.6.
		hungerSlider.value = hunger / 100.0f;
	}
}
