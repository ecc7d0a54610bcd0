/*
 * In Awake, sets the sprite's x scale to the screen width at an 800-unit height plus offset.
 * Example: 1920x1080 gives 1422 by integer division.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class ResizeToScreenWidth : MonoBehaviour 
{	
	private UISprite uiSprite;
	public int offset; 
	
	void Awake () 
	{
		uiSprite = GetComponent<UISprite>();
		
		int myReferenceWidth = 800;
		int scrW = Screen.width * myReferenceWidth / Screen.height;
		Vector3 myScale = uiSprite.transform.localScale;
		
	 	myScale.x = scrW + offset;
		uiSprite.transform.localScale = myScale;
	}
}
