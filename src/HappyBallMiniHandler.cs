/*
 * Handles a small fun ball that is thrown upward into the scene and collected once. Collection
 * happens either by a tap whose ray hits the ball's own collider or automatically after
 * autoDestroyTimer seconds. The checkMiniBalls flag gates both paths and is cleared on collection,
 * so neither path can fire twice. Collecting spawns a reward tween at the ball's screen position,
 * hides the sprite, advances the tutorial if it is at the minigames checkpoint, and destroys the
 * ball after the given delay. At that checkpoint the timer is ignored, and taps are blocked until
 * a finger hint appears 1.5 seconds after the throw.
 */
using System;
using UnityEngine;

public class HappyBallMiniHandler : MonoBehaviour
{
	private bool scaleToSmall;
	private float scaleTime;
	private Vector3 startPosition;

	private GameObject tweenRewardPanel;
	public GameObject TweenRewardPrefab;
	private GameObject tweenReward;
	private int funAmount;
	private bool funForGestures;
	
	public float autoDestroyTimer = 5f;
	private bool checkMiniBalls;
    public LayerMask RayCastBallLayer;
    private Vector3 mousePositionInWorld;
    private RaycastHit hit;
    private Ray ray;
    private bool hitBall;
	private float autoDestroyTime;
	private float distCamToFrog;

	public string AudioClipPathCollect;
	public string AudioClipPathAppear;
	
	void Awake()
	{
		tweenRewardPanel = GameObject.FindGameObjectWithTag("TweenRewardPanel");
		checkMiniBalls = true;
		// Start of the auto-collect countdown: with the default 5 s, a ball created at time 10
		// collects itself on the first frame after time 15.
		autoDestroyTime = Time.time;
		SoundController.Instance.PlayOneShot(AudioClipPathAppear, SoundController.SoundLayer.GUI);
	}

    void Update()
    {    
	    // The tap ray is cast toward a point at the camera-to-player distance, at most 25 units,
	    // and only counts if it hits this ball's own collider.
	    if (Input.GetMouseButtonDown(0))
	    {
            distCamToFrog = Helpers.VectorDistance(MenuCamera.Instance.transform.position, Player.Instance.transform.position);
            // Mouse pixels are divided by screen size to give viewport coordinates from 0 to 1.
            // The depth is the camera-to-player distance, so the ray aims through the tapped point
            // at the player's depth.
            mousePositionInWorld = MenuCamera.Instance.camera.ViewportToWorldPoint(new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, distCamToFrog));
            ray = new Ray(MenuCamera.Instance.transform.position, mousePositionInWorld - MenuCamera.Instance.transform.position);
            if (checkMiniBalls && Physics.Raycast(ray, out hit, 25, (int)RayCastBallLayer) && hit.collider == collider)
            {
                // Disabling the collider as well as clearing the flag keeps later rays from
                // hitting this ball again.
                GetComponent<BoxCollider>().enabled = false;
                checkMiniBalls = false;
                GiveFun(0f);
                SoundController.Instance.PlayOneShot(AudioClipPathCollect, SoundController.SoundLayer.GUI);
            }
	    }
		
		if (checkMiniBalls)
		{
			// At the tutorial's fun ball checkpoint (the tickle's reward) the ball never
			// auto-collects; it waits for the player's tap.
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint == FirstThreeMinutesController.FirstThreeMinutesCheckpoint.MiniGames)
            {
                return;
            }
			
			if (Time.time - autoDestroyTime > autoDestroyTimer)
			{
				checkMiniBalls = false;
				GiveFun(0f);
				SoundController.Instance.PlayOneShot(AudioClipPathCollect, SoundController.SoundLayer.GUI);
			}	
		}
    }
	
	public void ThrowHappyMiniBallsIntoScene(int amount, int dir, bool forGestures = false)
	{
		funAmount = amount;
		funForGestures = forGestures;

        // The impulse is almost straight up (40–45), with a small random sideways push and a
        // near-zero depth component.
        Vector3 forceVector = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(40f, 45f), UnityEngine.Random.Range(-0.002f, 0.002f));
        GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        GetComponent<Rigidbody>().AddForce(forceVector, ForceMode.Impulse);
        
		
		
		if (FirstThreeMinutesController.Instance.CurrentCheckPoint == FirstThreeMinutesController.FirstThreeMinutesCheckpoint.MiniGames)
		{
            // Taps are blocked here until ShowFingerAnimationForTutorial sets the flag again 1.5 s
            // later; the timer path is already skipped at this checkpoint.
            checkMiniBalls = false;
            Invoke("ShowFingerAnimationForTutorial", 1.5f);
		}
	}

    private void ShowFingerAnimationForTutorial()
    {
        FingerAnimationController.Instance.StartFingerAnimationAtGameObject(this.gameObject, false, false, false, false);
        checkMiniBalls = true;
    }

    public void GiveFun(float delay)
    {
        iTween.Stop(this.gameObject);
        // Viewport values from 0 to 1 become pixel positions scaled by the UI factors. For
        // example, x 0.5 on a 1080-pixel-wide screen with factor 1 gives 540.
        Vector3 posToShow = Camera.main.WorldToViewportPoint(transform.position);
        posToShow.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
        posToShow.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;

        tweenReward = NGUITools.AddChild(tweenRewardPanel, TweenRewardPrefab);
        tweenReward.GetComponent<TweenRewardAnimation>().InitToyAnimation(posToShow, funAmount, delay, funForGestures);
        gameObject.GetComponentInChildren<UISprite>().enabled = false;
        
		if (FirstThreeMinutesController.Instance.CurrentCheckPoint == FirstThreeMinutesController.FirstThreeMinutesCheckpoint.MiniGames)
		{
            FirstThreeMinutesController.Instance.GoToNextCheckPoint();
		}

        Invoke("DestroyMiniObject", delay);
    }

    private void DestroyMiniObject()
    {
		// Gesture balls are not counted in the toy GUI. The Unity object check skips the counter
		// when no ToyGUIController exists.
		if (!funForGestures && ToyGUIController.Instance)
		{
			ToyGUIController.Instance.DecreaseFunBallCounter(name);
		}
		
		Destroy(gameObject);
    }

}
