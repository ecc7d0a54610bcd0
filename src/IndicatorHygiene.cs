/*
 * Mirrors the hygiene percentage on a UISlider, refreshed on each enable and on each
 * OnHygieneChanged event.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class IndicatorHygiene : MonoBehaviour {	
	private UISlider hygieneSlider;
	
	void Awake () {
		hygieneSlider = transform.GetComponent<UISlider>();
		NeedController.OnHygieneChanged += OnHygieneChanged;
	}
	
	void OnEnable() {
		// NeedController.Instance must exist whenever the slider is enabled.
		OnHygieneChanged(NeedController.Instance.GetHygienePercentage(), false);
	}
	
	void OnDisable(){
	}
	
	void OnDestroy(){
		NeedController.OnHygieneChanged -= OnHygieneChanged;
	}
	
	void OnHygieneChanged (int hygiene, bool instantUpdate = false) {
		// A hygiene of 25 gives a slider value of 0.25.
		hygieneSlider.value = hygiene / 100.0f;
	}
}
