/*
 * Drives one tappable bubble in a bonus mini game. Init names it by id, parents it under the
 * Environment object, pushes it out with a random impulse and schedules ActivateDestroyTimer after
 * one second. Once settled, Update floats the bubble along local Z with a sideways wobble and
 * decays any explosion push. While gesture checking is on, it raycasts new touches against this
 * bubble. A hit is reported to the owning mini game as a bad or bonus hit by id; otherwise the
 * bubble destroys itself five seconds after checking began.
 */
using UnityEngine;
using System;

public class BonusBoostBubbleHandler : MonoBehaviour
{
	public GameObject TweenRewardPrefab;
	public LayerMask RayCastCoinLayer;
	
	public string AudioClipPath;
	
	public int Amount;
	
	private Vector3 startPosition;
	private Vector3[] funPathPositions;

	private GameObject tweenRewardPanel;
	private GameObject tweenReward;
	
	private float autoDestroyTimer = 5.0f;
	private float autoDestroyTime;
	private int id;
	
	private Vector3 mousePositionInWorld;
	private RaycastHit rayHit;
	private Ray ray;
	
	private bool checkGesture;
  	private UISprite sprite;
        
  	private Color baseColor;
  	private Color highlightColor;
  	private float highlightAnimation;
  	private bool highlightAnimationToggle;
  	
	private float timeTillFly = 0.0f;
    private float speed = 0.0f;
    private float spin = 0.0f;
    private float explosionImpact = 0.0f;
    private Vector3 explosionDirection = Vector3.zero;
    private bool isBad = false;
  	private BonusBoostModeMiniGameBallon boostModeMiniGame;
  
	void Awake()
	{
	}
	
	public void Init(int newAmount, int theId, BonusBoostModeMiniGameBallon theBoostModeMiniGame, bool bad)
	{
		Amount = newAmount;
        isBad = bad;
        // The name must contain BonusBoostBubble and be unique per id, because Update compares the
        // hit object's name with it.
        name = "BonusBoostBubble" + theId;

		transform.parent = GameObject.FindGameObjectWithTag("Environment").transform;
		
		id = theId;
		boostModeMiniGame = theBoostModeMiniGame;
			
		Vector3 pushOutVelocity = new Vector3(UnityEngine.Random.Range(-24.0f, 24.0f), UnityEngine.Random.Range(40.0f, 70.0f), UnityEngine.Random.Range(2.0f, 3.0f));
		GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        GetComponent<Rigidbody>().AddForce(pushOutVelocity, ForceMode.Impulse);
		
		speed = UnityEngine.Random.Range(0.02f, 0.03f);
		// After half a second, or at once on the first collision, the bubble stops using physics
		// and starts floating.
		timeTillFly = 0.5f;
		
        // Delays tap detection and the auto-destroy clock until one second after spawning.
        Invoke("ActivateDestroyTimer", 1.0f);
	}
	
	public void ApplyExplosion(Vector3 direction, float impact)
	{
		explosionImpact = impact;
		explosionDirection = direction;
	}
	
	void OnCollisionEnter(Collision collision)
	{
        timeTillFly = 0.0f;
	}
	
	void Update()
	{
		timeTillFly -= Time.deltaTime;
		
		if (explosionImpact > 0.0f)
		{
			// Lerping toward 0 by deltaTime shrinks the push by about 1.7% per frame at 60 fps.
			explosionImpact = Mathf.Lerp(explosionImpact, 0.0f, Time.deltaTime);
			transform.localPosition += explosionDirection * explosionImpact;
		}
		
		spin += Time.deltaTime;
      
        if (timeTillFly < 0.0f)
        {
        	// Making the body kinematic lets the manual position changes below move it without
        	// physics.
        	GetComponent<Rigidbody>().isKinematic = true;
        	GetComponent<Rigidbody>().useGravity = false;
        	transform.localPosition += new Vector3(0.0f, 0.0f, speed);
			// Sideways wobble of at most 0.01 units per frame, following the sine of spin.
			transform.localPosition += new Vector3(Mathf.Sin(spin * 10) / 100, 0.0f, 0.0f);
        }
       	
 		if(checkGesture)
		{
			float distance = Helpers.VectorDistance(MenuCamera.Instance.transform.position, Player.Instance.transform.position);
			
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					if (collider.Raycast(Camera.main.ViewportPointToRay(new Vector3(touch.position.x/Screen.width, touch.position.y/Screen.height, distance)), out rayHit, Mathf.Infinity))
					{
						// Besides the collider hit, the name check makes sure the hit object is
						// this bubble.
						if (rayHit.collider.name.Contains("BonusBoostBubble") && this.name == rayHit.collider.gameObject.name)
						{
							// Turning off checking and the collider first makes a tap count only
							// once.
							checkGesture = false;
							GetComponent<BoxCollider>().enabled = false;
							
							StageController.Instance.TimeOutTime = DateTime.Now;
							
							SoundController.Instance.PlayOneShot(AudioClipPath, SoundController.SoundLayer.Fx, 0.0f, 1.0f, 0.0f, false);
							
							if (isBad)
							{
								boostModeMiniGame.HitBadBubble(id);
							}
							else
							{
								boostModeMiniGame.HitBonusBubble(id);
							}

							// Returning skips the auto-destroy check for this frame.
							return;
						}
					}
				}
			}

		    // The clock only starts with checking, so an untapped bubble lives about 1 + 5 = 6
		    // seconds.
		    if (Time.time - autoDestroyTime > autoDestroyTimer) 
			{
		    	checkGesture = false;
               	Destroy(gameObject);
		    }
		}
	}
	
	private void ActivateDestroyTimer()
	{
		checkGesture = true;
		autoDestroyTime = Time.time;
	}
}
