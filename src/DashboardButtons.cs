/*
 * Ties the object's collider to GUIController's static LockButton and UnlockButton events and acts
 * on clicks according to the GameObject's name. It subscribes in Awake and OnEnable and
 * unsubscribes in OnDisable and OnDestroy.
 */
using UnityEngine;

public class DashboardButtons : MonoBehaviour {
	
	void Awake()
	{
		ConnectDelegates();
	}
	
	private void LockButton()
	{
		collider.enabled = false;
	}
	
	private void UnlockButton()
	{
		collider.enabled = true;
	}
	
	private void ConnectDelegates()
	{
		GUIController.LockButton += LockButton;
		GUIController.UnlockButton += UnlockButton;
	}

	private void DisconnectDelegates()
	{
		GUIController.LockButton -= LockButton;
		GUIController.UnlockButton -= UnlockButton;
	}
	
	private void OnEnable()
	{
		ConnectDelegates();
	}

	private void OnDisable()
	{
		DisconnectDelegates();
	}
	
	private void OnDestroy()
	{
		DisconnectDelegates();
	}
	
	/// <summary>
	/// "Button_FBConnect" first closes the menu instantly and calls OpenFacebook 0.5 s later. Any
	/// other name does nothing.
	/// </summary>
	private void OnClick()
	{
		switch(name)
		{
			case "Button_FBConnectFromMinigame":
				OpenFacebook();
				break;
			case "Button_FBConnect":
				MenuAnimationHandler.Instance.CloseMenuInstantly(false);
				Invoke("OpenFacebook", 0.5f);
				break;
		}
	}
	
	/// <summary>
	/// Toggles the connection: logging out deactivates the cloud store, and logging in activates it
	/// and starts a game-data recovery.
	/// </summary>
	private void OpenFacebook()
	{
		if(FacebookController.Instance.IsConnectedToFacebook)
		{
			Debug.Log("Calling FacebookSNS.Logout()");
			FacebookController.Instance.Logout();
			RecoverGameDataController.Instance.DeactivateCloudStore();
		}
		else
		{
			DebugController.Log("Calling FacebookSNS.Login()");
			FacebookController.Instance.Login();
			RecoverGameDataController.Instance.ActivateCloudStore();
			RecoverGameDataController.Instance.RecoverGameData(0, false, false);
		}
	}
}
