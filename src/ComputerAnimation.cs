/*
 * Recolors the spotlight with a random RGB color at random intervals of 0.2 to 1.5 seconds,
 * counted down each physics step.
 */
using UnityEngine;

public class ComputerAnimation : MonoBehaviour 
{
	public Light SpotLight;
	
	private float timer = 0.2f;
	
	void FixedUpdate() 
	{
		if (timer < 0.0f)
		{
			timer = Random.Range(0.2f, 1.5f);
			SpotLight.color = new Color(Random.Range(0.0f, 1.0f),
											Random.Range(0.0f, 1.0f), 
											Random.Range(0.0f, 1.0f));	
		}
		
		timer -= Time.deltaTime;
	}
}
