/*
 * Makes the DragPanel fully transparent at start by setting its UIPanel alpha to zero.
 */
using UnityEngine;

public class DragFeedbackAnimationController : MonoBehaviour {
    public GameObject DragPanel;
    public UISprite DragCategoryProtection;
    private GUIController guiController;
	
	void Start () {
        // DragPanel must be assigned and must carry a UIPanel when Start runs.
        DragPanel.GetComponent<UIPanel>().alpha = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
	    
    }

    public void ShowDragFeedbackPanel (string spriteName) {
        
	}

    private void HideDragFeedbackPanel () {
        
	}
}
