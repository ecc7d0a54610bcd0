/*
 * Mirrors the fun percentage on a UISlider, mapping 0–100 to 0–1, on each OnFunChanged event and
 * on each enable.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class IndicatorFun : MonoBehaviour {	
	private UISlider funSlider;
	private NeedController needController;
	
	
	void Awake () {
		funSlider = transform.GetComponent<UISlider>();
		// Requires an object tagged PlayerController with a NeedController at Awake, because
		// OnEnable reads from this reference.
		needController = GameObject.FindGameObjectWithTag("PlayerController").GetComponent<NeedController>();
		NeedController.OnFunChanged += OnFunChanged;
	}
    void OnEnable()
    {
	    OnFunChanged(needController.GetFunPercentage());
    }
    void OnDisable(){
	}
	
	void OnDestroy(){
		NeedController.OnFunChanged -= OnFunChanged;
	}
	
	void OnFunChanged (int fun) {
		// For example, a fun value of 45 sets the slider to 0.45.
		funSlider.value = fun / 100.0f;
	}
}
