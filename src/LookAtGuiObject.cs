using UnityEngine;

/// <summary>
/// Look at gui object.
/// Let the main frog look at a gui object, enemies with their eyes...
/// </summary>
public class LookAtGuiObject : MonoBehaviour {

	Camera guiCamera;
	
	Vector2 guiCamStWP;
	
	void Awake(){	
		
		GameObject go = GameObject.FindGameObjectWithTag("GUI Camera");
		
		if(!go){
			print("Unable to find the Gui camera GameObject, can not look at the object" );
			enabled = false;
		}else{

			guiCamera = go.GetComponent<Camera>();
			
			if(!guiCamera){
				print("Unable to find the Gui camera, can not look at the object" );
				enabled = false;
			}
		}
	}

	
	void Update(){
		// Without a LookController nothing happens; when the GUI camera is missing, Awake disables
		// this component.
		if(LookController.Instance)
		{
			if(!guiCamera){return;}
			
			// The target is projected through the GUI camera, giving a pixel position on the
			// screen for the look system.
			guiCamStWP = guiCamera.WorldToScreenPoint(transform.position);
			LookController.Instance.SetLookScreenTarget(guiCamStWP);
		}
	}
}
