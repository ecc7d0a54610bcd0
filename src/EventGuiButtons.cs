/*
 * Handles a click by GameObject name; the Facebook button opens the page in the Facebook app when
 * it is installed and in the browser otherwise.
 */
using UnityEngine;

public class EventGuiButtons : MonoBehaviour
{
	private void OnClick()
	{
		switch (this.name)
		{
		case "Button_Close":
			break;
		case "Button_VisitFacebook":
			VisitFacebook();
			break;
		}
	}
	
	private void VisitFacebook()
	{
		if (Helpers.CheckPackageAppIsPresent("com.facebook.katana"))
		{
			Application.OpenURL("fb://page/100000000000000");
		} else {
			Application.OpenURL("https://www.facebook.com/pages/Example-Page/100000000000000");
		}
	}

	private void OpenIOSFacebookPage()
	{
		float enterTime = Time.timeSinceLevelLoad;
		Application.OpenURL("fb://profile/100000000000000");

		if(Time.timeSinceLevelLoad - enterTime <= 1)
		{	
			Application.OpenURL("https://www.facebook.com/pages/Example-Page/100000000000000");
		}
	}
}
