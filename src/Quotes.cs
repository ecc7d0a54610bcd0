/*
 * Shows a quote animation for three seconds: SetupQuote picks the sprite prefix, activates the
 * object and schedules Disable to hide it; Awake starts this with the "Cool_" prefix.
 */
using UnityEngine;

public class Quotes : MonoBehaviour {
	UISpriteAnimation spriteAnimation;

// ------------------------------------------------------------------------------
	
	void Awake(){
		spriteAnimation = GetComponent<UISpriteAnimation>();
		SetupQuote("Cool_");
	}

// ------------------------------------------------------------------------------

	public void SetupQuote(string spriteName){
		spriteAnimation.namePrefix = spriteName;
		gameObject.SetActive(true);
		// Invoke finds Disable by its name string, so renaming that method would stop the hide.
		Invoke("Disable", 3);
	}

// ------------------------------------------------------------------------------

	void Disable(){
		gameObject.SetActive(false);
	}

// ------------------------------------------------------------------------------
}
