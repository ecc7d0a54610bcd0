/*
 * Runs a fly that drifts along x and can be tapped. FlyDirection defaults to 1 and may be set by
 * other code. FixedUpdate moves the fly one unit per second and stops it only once x exceeds 2, so
 * a fly moving left keeps going until it is tapped or its 10 seconds run out. A touch that hits
 * its collider while it is flying calls MG2_Controller.Instance.HitFly.
 */
using UnityEngine;

public class WhackAMoleFly : MonoBehaviour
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
		Flying = true;		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A fly is destroyed after about 10 seconds even if it was never tapped.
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
				
				if (collider.Raycast(
					Camera.main.ViewportPointToRay(
						new Vector3(mobileTouch.position.x / Screen.width, mobileTouch.position.y / Screen.height, distCamToFrog)
					), 
					out hit, 
					Mathf.Infinity) && Flying)
				{					
					MG2_Controller.Instance.HitFly();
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
			
			// Yaw is 110 degrees when moving right and -110 when moving left.
			transform.localEulerAngles = new Vector3(0, 110 * flyDirection, 0);
						
			// Keeps one PlayFlySound call pending, so the sound repeats about once a second.
			if(IsInvoking("PlayFlySound")==false)
			{
				Invoke("PlayFlySound", 1.00f);
			}
			
			if(transform.position.x > 2.0f) //right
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
	
	public int FlyDirection
	{
		get { return flyDirection; }
		set { flyDirection = value; }
	}	
	
	public bool Flying
	{
		get { return flying; }
		set { flying = value; }
	}
	
	public Vector3 Position
	{
		get { return position; }
		set { position = value; }
	}
}
