/*
 * Runs a bonus fly that drifts sideways until it is tapped or goes out of range. Start picks a
 * random direction, and FixedUpdate moves the fly along x and stops it past x = 2 or -2. Update
 * destroys it after about 10 seconds and sends a hit on a touched, still-flying fly to
 * MG3_Manager.
 */
using System;
using UnityEngine;

public class ClapHands_BonusFly : MonoBehaviour
{
	private Vector3 position;
	
	private Vector3 mousePositionInWorld;
  	private Ray ray;
   	public string AudioHit;
	public string AudioFly;
	
	private bool flying  = false;
	private int flyDirection = 1;
	private float timeToLife = 10.0f;
    
	
	// Use this for initialization
	void Start ()
	{		
		// get a random fly direction
		if(UnityEngine.Random.Range(0,2)==0)
		{
			flyDirection = 1;
		}
		else
		{
			flyDirection = -1;
		}
		
		Flying = true;		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Counts down even after the fly stops, so a stopped fly is still destroyed after about 10
		// seconds.
		timeToLife -= Time.deltaTime;		
		
		if(timeToLife<0)
		{
			DeleteObject();
		}
		
		
		// find distance (this can be anything)
        float distCamToFrog = Helpers.VectorDistance(MenuCamera.Instance.transform.position, Player.Instance.transform.position);    

		foreach(Touch mobileTouch in Input.touches)			
		{
	    	if(mobileTouch.phase==TouchPhase.Began)			
			{
				RaycastHit hit;
				
				// A touch at (540, 960) on a 1080 x 1920 screen becomes viewport point (0.5, 0.5).
				if (collider.Raycast(
					Camera.main.ViewportPointToRay(
						new Vector3(mobileTouch.position.x / Screen.width, mobileTouch.position.y / Screen.height, distCamToFrog)
					), 
					out hit, 
					Mathf.Infinity) && Flying)
				{					
					MG3_Manager.Instance.HitFly();
					// Clearing Flying stops movement, so later touches on this fly score nothing.
					Flying = false;
	        	}
			}
		}
	
	}
	
	void FixedUpdate()
	{		
		if(Flying)
		{
			transform.position = new Vector3(transform.position.x+(Time.deltaTime*flyDirection), transform.position.y, transform.position.z);
			
			transform.localEulerAngles = new Vector3(0, 110 * flyDirection, 0);
						
			// Keeps one sound call pending, so the sound repeats about once a second while the fly
			// is flying.
			if(IsInvoking("PlayFlySound")==false)
			{
				Invoke("PlayFlySound", 1.00f);
			}
			
			if(flyDirection==1)
			{
				if(transform.position.x > 2.0f) //right
				{ 
					Flying = false;
				}
			}
			else
			
			
			if(transform.position.x < -2.0f) //left
			{ 
				Flying = false;
			}
			
		}
	}
	
	void PlayFlySound()
	{
		if(Flying)
		{						
			SoundController.Instance.PlayOneShot(AudioFly, SoundController.SoundLayer.Fx, 0, 1.0f, 0, false);			
		}
	}
	
	void ScaleObjectDown()
	{
		transform.localScale = new Vector3(0.0005f,0.0005f,0.0005f);		
		Invoke("DeleteObject", 0.5f);
	}
	
	void DeleteObject()
	{		
		Destroy(gameObject);
	}	
	
	public bool Flying
	{
		get { return flying; }
		set { flying = value; }
	}
}
