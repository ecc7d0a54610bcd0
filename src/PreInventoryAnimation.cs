/*
 * Pops a panel open by tweening its horizontal scale back to 1 and shows its label only when the
 * tween completes. Hiding just collapses the scale.
 */
using UnityEngine;

public class PreInventoryAnimation : MonoBehaviour {
	GameObject label;
	
	void Awake(){
		// Looked up once, as the first UILabel found on this object or its children.
		label = GetComponentInChildren<UILabel>().gameObject;
	}
	
	void OnEnable(){
		iTween.Stop (this.gameObject);
	}
	
	public void ShowPreInventoryLabelPanel(){
		SetScaleToSmall();
		
		label.SetActive(false);

		iTween.ScaleTo (this.gameObject, iTween.Hash(
                      "scale", Vector3.one,
                      "isLocal", true,
                      "easetype", iTween.EaseType.easeOutBack,
                      "looptype", iTween.LoopType.none,
                      "time", 0.1f,
                      "oncomplete", "ShowLabel",
                      "oncompletetarget", this.gameObject));
	}
	
	public void HidePreInventoryLabelPanel(){
		SetScaleToSmall();
	}
	
	/// <summary>
	/// Called by iTween through the oncomplete name in ShowPreInventoryLabelPanel, after the 0.1
	/// second scale-up.
	/// </summary>
	private void ShowLabel(){
		label.SetActive(true);
	}	
	
	private void SetScaleToSmall(){
		iTween.Stop (this.gameObject);
		
		Vector3 tempVect = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z);
		// Only x shrinks to 0.001, so the panel collapses sideways while y and z keep their scale.
		tempVect.x = 0.001f;
		transform.localScale = tempVect;
	}
	
}
