/*
 * A clickable wasp. It destroys itself when a mouse press, raycast from the menu camera against
 * RayCastCoinLayer, hits its own collider, or 25 s after Start. Its flight path is tweened from
 * outside.
 */
using UnityEngine;

public class MGFishingWasp : MonoBehaviour {
	// Auto destroy
	private float autoDestroyTimer = 25.0f;	
	
	// Clicking
	public LayerMask RayCastCoinLayer;
	
	private float distCamToFrog;
	private Vector3 mousePositionInWorld;
	private RaycastHit hit;
	private Ray ray;

	// Animation
	private WaspAnimationController waspAnimationController;
	
	// Vars
	private float autoDestroyTime;
	private int audioSoundNumber;
	private float frogPositionX;

	// Translation
	private UISprite flyObject;

	// Position
	private Vector3 position;

	// Curve variables
	private float curveX;
	private float curveY;
	
	private float startPointX;
	private float controlPointX;
	private float controlPointSecondX;
	private float endPointX;
	private float startPointY;
	private float controlPointY;
	private float controlPointSecondY;
	private float endPointY;

	private int flyDirection;
	private bool flying;
	private float timerIncrement = 0.25f;


	public int FlyDirection
	{
		get{ return flyDirection;}
		set{ flyDirection = value;}
	}
	


	public bool Flying
	{
		get{ return flying;}
		set{ flying = value;}
	}



	public Vector3 Position
	{
		get{ return position;}
		set{ position = value;}
	}


	public float TimerIncrement
	{
		get{ return timerIncrement;}
		set{ timerIncrement = value;}
	}
	
	public float FrogPositionX
	{
		get{ return frogPositionX;}
		set{ frogPositionX = value;}
	}
	
	
	// Use this for initialization
	void Start () {
		Flying = true;
		autoDestroyTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Clicking
		if(Input.GetMouseButtonDown(0)) 
		{
			// Builds a ray from the camera through the press point, projected at the
			// camera-to-frog distance, and tests it up to 50 units.
			distCamToFrog = Helpers.VectorDistance(MenuCamera.Instance.transform.position, Player.Instance.transform.position);
			mousePositionInWorld = MenuCamera.Instance.camera.ViewportToWorldPoint(new Vector3(Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height, distCamToFrog));		
			ray = new Ray(MenuCamera.Instance.transform.position, (mousePositionInWorld - MenuCamera.Instance.transform.position));
			
			if (Physics.Raycast(ray, out hit, 50, RayCastCoinLayer))
			{
				// Every wasp tests every click, so it also compares the hit object with itself to
				// react only to its own hit.
				if(hit.collider.name.Contains("Wasp_") && hit.collider.gameObject == gameObject)
				{
					// prevent multiple clickings
					GetComponent<SphereCollider>().enabled = false;
					
					Destroy();
					return;
				}
			}
		}
		
		
		// Destroy
		if(Time.time - autoDestroyTime > autoDestroyTimer)
		{
			Destroy();
		}
	}

	/// <summary>
	/// This parameterless Destroy hides nothing: the call with an argument resolves to the
	/// inherited Object.Destroy(gameObject).
	/// </summary>
	void Destroy()
	{
		Destroy(gameObject);
	}

	
	void OnTriggerEnter(Collider coll) 
	{

	}
	
	
	private void DeleteObject()
	{
		Destroy(gameObject);
	}
}
