/*
 * Static helpers that instantiate a prefab under an NGUI parent, reset its rotation and scale, and
 * copy the parent's layer, plus one that picks a currency icon name.
 */
using UnityEngine;

public class NGUIHelpers {
	/// <summary>
	/// The parent is set before the local values, so position, rotation and scale are relative to
	/// it. With a null parent, the instance is returned unparented and unchanged.
	/// </summary>
	public static GameObject AddChildAtPosition(GameObject parent, GameObject prefab, Vector3 position) 
	{
		GameObject go = (GameObject)GameObject.Instantiate(prefab);
		
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			
			t.parent = parent.transform;
			
			t.localPosition = position;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			
			go.layer = parent.layer;
		}
		
		return go;
	}
	
	public static GameObject AddFullscreenAtOwnPosition(GameObject parent, GameObject prefab) 
	{
		GameObject go = (GameObject)GameObject.Instantiate(prefab);
		
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			
			t.parent = parent.transform;
				
			t.transform.localPosition = prefab.transform.localPosition;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			
			go.layer = parent.layer;
		}
		
		return go;
	}
	
	/// <summary>
	/// Same steps as AddFullscreenAtOwnPosition, but scaled to (0.05, 0.05, 1).
	/// </summary>
	public static GameObject AddFeedbackAtOwnPosition(GameObject parent, GameObject prefab) 
	{
		GameObject go = (GameObject)GameObject.Instantiate(prefab);
		
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			
			t.parent = parent.transform;
				
			t.transform.localPosition = prefab.transform.localPosition;
			t.localRotation = Quaternion.identity;
			t.localScale = new Vector3(0.05f, 0.05f, 1);
			
			go.layer = parent.layer;
		}
		
		return go;
	}
	
	public static void SetCurrencySpriteAndDimensionForButtons(UISprite sprite, Currency currency)
	{
		// Only spriteName changes. Any currency other than Coins gets the karma icon.
		if(currency == Currency.Coins)
		{
			sprite.spriteName = "iconCoin";
		}
		else
		{
			sprite.spriteName = "iconKarma";
		}
		
	}
}
