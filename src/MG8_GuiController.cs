/*
 * Shows a level number and a ball count, and lets other code toggle this object, the level panel
 * and the miss-animation handler's object.
 */
using UnityEngine;

public class MG8_GuiController : MonoBehaviour {
	
	public static MG8_GuiController Instance;
	
	public GameObject LevelUI;
	public UILabel LevelLable;
	public UILabel BallCountLable;
	
	
	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	public void HideUi(){
		gameObject.SetActive(false);
	}
	
	public void ShowUi(){
		gameObject.SetActive(true);
	}
	
	public void SetBallCount(int count){
		BallCountLable.text = "" + count;
	}
	
	public void SetLevel(int level){
		// The text is not localized, e.g. level 3 shows "Level 3".
		LevelLable.text = "Level " + level;
	}
	
	public void SetMissAnimationObjects(bool isVisable){
		if(MG_MissAnimationHandler.Instance != null){
			MG_MissAnimationHandler.Instance.gameObject.SetActive(isVisable);
		}
	}
	
	public void SetUiVisible(bool isVisable){
		if(LevelUI){
			LevelUI.SetActive(isVisable);	
		}
	}
	 
}
