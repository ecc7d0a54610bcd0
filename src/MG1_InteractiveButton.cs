/*
 * Forwards clicks on this object to the MG1_Manager component on Manager, passing this object's
 * name, but only while ButtonActive is true. GUIController's LockButton and UnlockButton events
 * switch this object's collider off and on.
 */
using UnityEngine;

public class MG1_InteractiveButton : MonoBehaviour 
{	
	public GameObject Manager;

	private bool buttonActive;
	
	
	
	public bool ButtonActive
	{
		get{ return buttonActive;}
		set{ buttonActive = value;}
	}
	
	
	// Use this for initialization
	void Start () 
	{	
		ButtonActive = true;
	}
	
	void Awake() 
	{
		// These handlers are added here and removed in OnDestroy.
		GUIController.LockButton += LockButton;
		GUIController.UnlockButton += UnlockButton;
	}
	
	void OnDestroy()
	{
		GUIController.LockButton -= LockButton;
		GUIController.UnlockButton -= UnlockButton;
	}
	
	private void LockButton()
	{
		collider.enabled = false;
	}
	
	private void UnlockButton()
	{
		collider.enabled = true;
	}

	void OnClick()
	{
		// The lock comes before the active check, so an inactive button still starts the
		// half-second lock.
		GUIController.Instance.LockButtons(0.5f);

		if(buttonActive)
		{
			Manager.GetComponent<MG1_Manager>().ButtonPressed(name);
		}
	}
}
