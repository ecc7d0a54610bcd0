/*
 * Tracks which tagged border triggers this object currently overlaps: entering a collider tagged
 * Left, Right, Bottom or Top sets the matching Hit flag, and leaving it clears the flag, for other
 * code to read.
 */
using UnityEngine;

public class FrustumCollisionDetector : MonoBehaviour 
{
	public bool HitLeft { get; private set; }
	public bool HitRight { get; private set; }
	public bool HitTop { get; private set; }
	public bool HitBottom { get; private set; }
	
	private bool _Debug;
		
	private void OnTriggerEnter(Collider other)
	{		
		// Colliders with any other tag are ignored, leaving all flags unchanged.
		switch (other.tag)
		{
			case "Left":
			HitLeft = true;
			if(_Debug)
				print("Enter Left Border");
			break;
			case "Right":
			HitRight = true;
			if(_Debug)
				print("Enter Right Border");
			break;	
			case "Bottom":
			HitBottom = true;
			if(_Debug)
				print("Enter Bottom Border");
			break;
			case "Top":
			HitTop = true;
			if(_Debug)
				print("Enter Top Border");
			break;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		// A plain bool per tag: leaving any same-tagged collider clears it.
		switch (other.tag)
		{
			case "Left":
			HitLeft = false;
			if(_Debug)
				print("Exit Left Border");
			break;
			case "Right":
			HitRight = false;
			if(_Debug)
				print("Exit Right Border");
			break;	
			case "Bottom":
			HitBottom = false;
			if(_Debug)
				print("Exit Bottom Border");
			break;
			case "Top":
			HitTop = false;
			if(_Debug)
				print("Exit Top Border");
			break;
	   }
	}

	private void OnTriggerStay(Collider other)
	{
	}
}
