/*
 * Click handler whose only case, "Button_Customization", does nothing.
 */
using UnityEngine;

public class CustomizationFrogButtons : MonoBehaviour 
{
	private void OnClick()
	{	
		switch (this.name) 
		{
			case "Button_Customization":
				break;
		}
	}
}
