/*
 * Rocks a leaf about its local x axis each frame by sin(20t)·wind/7 degrees. The leaf stays still
 * until StartLeafAnimation gives it a nonzero wind, and each leaf starts at a random time.
 */
using System;
using UnityEngine;

public class LeafAnimationHandler : MonoBehaviour 
{
	int WindSituation;
	
	float animationTime = 0;
	
	void Start () 
	{
		animationTime = UnityEngine.Random.Range(0.0f, 100.0f);
		
	}
	
	void Update () 
	{
		animationTime += Time.deltaTime;
		transform.Rotate(Vector3.right, Mathf.Sin(animationTime*20)* (WindSituation/7f));
	}
	
	public void StartLeafAnimation(int windStrength)
	{
		WindSituation = windStrength;
	}
}
