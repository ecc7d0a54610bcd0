using UnityEngine;

public class GuiElementBlink : MonoBehaviour
{

	private UISprite sprite;
	private bool blink = false;
	private float timer = 0f;
	/// <summary>
	/// Seconds the sprite stays red; Update waits twice this, 0.5 s, before each flash.
	/// </summary>
	private float deltaTime = 0.25f;

	void Awake ()
	{
		sprite = GetComponent<UISprite> ();
	}

	void OnEnable ()
	{
	
	}
	
	void OnDisable ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (blink) {
			timer += Time.deltaTime;
			// The timer is not reset when blinking stops, so leftover time carries into the next
			// OnEnergyLose.
			if (timer > 2f * deltaTime) {
				BlinkOnce ();
				timer = 0f;
			}
		}
	}

	public void OnEnergyLose ()
	{
		blink = true;
	}

	private void BlinkOnce ()
	{
		sprite.color = Color.red;
		Invoke ("ChangeColorBack", deltaTime);
	}

	private void ChangeColorBack ()
	{
		sprite.color = Color.white;
		// Ending blink here gives one flash per OnEnergyLose.
		blink = false;
	}
}
