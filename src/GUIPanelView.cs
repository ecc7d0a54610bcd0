/*
 * Subclasses rebuild their view through CreateView every time they are enabled.
 */
using UnityEngine;

public abstract class GUIPanelView : MonoBehaviour {
	void OnEnable() {
		CreateView ();
	}

	protected virtual void CreateView() {

	}
}
