/*
 * Runs a fishing minigame. The public StartGame prepares the scene: lower gravity, a seated and
 * locked frog, a visible rod, a swipe threshold and empty item lists. It then waits in Init,
 * twitching the rod. The first swipe switches to Play and starts a timed Invoke chain. Fish rise
 * out of the water and the camera looks up, then switches to the game view. The items drop from
 * above under physics, wasps fly across from 6 s, and the round ends at 40 s. During Play, each
 * mouse press pushes nearby items away. StartGame must run first, because it creates menuCamera
 * and both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SwipeRecognizer))]
public class MGFishingController : MonoBehaviour {

	/// <summary>
	/// Only Init and Play are assigned in this class; Update acts only in Play.
	/// </summary>
	public enum PlayState{ Init=0, InitTimer, Play, Pause, Miss, Stop, Exit }
	
	private MenuCamera menuCamera;
	public PlayState playState;	
	
	// Input	
	private Vector2 touchPosition;
	private Vector3 touchInWorldPosition;

	private float deltaX;
	private float oldDeltaX;

	private SwipeRecognizer swipeRecognizer;
	
	
	// Spawn
	public List<GameObject> TrashPrefabs;
	public List<GameObject> FishPrefabs;
	
	private List<GameObject> activeFishes;
	private List<GameObject> activeTrashes;

	
	public GameObject WaspPrefab;
		
	// Scenen Objects
	public GameObject fishingRod;
	public GameObject basket;
	
	// Scene Borders
	private float SCENE_BORDER_LEFT = -2.7f;
	/// <summary>
	/// Spawned items start within a quarter of each border (x from -0.675 to 0.325) and end
	/// anywhere between -2.7 and 1.3.
	/// </summary>
	private float SCENE_BORDER_RIGHT = 1.3f;
	
	public float MinPercentagePartOfScreenForSwipe = 30.0f;
	
	
	#region GameController	
	public void StartGame(){	
		menuCamera = Camera.main.GetComponent<MenuCamera>();
		// Gravity is lowered to -4 so items fall slowly; EndRound restores -9.81.
		Physics.gravity = new Vector3 (0, -4.0f, 0); 
		
		swipeRecognizer = GetComponent<SwipeRecognizer>();
		// At zero or below, the recognizer keeps its own MinDistance. For example, 30 percent on a
		// 1080-pixel-wide screen gives 1080 / (100 / 30) = 324 pixels.
		if(MinPercentagePartOfScreenForSwipe > 0){
			swipeRecognizer.MinDistance = Screen.width/(100.0f/MinPercentagePartOfScreenForSwipe);
		}
		
		// Every recognized swipe reaches the private overload, which ignores it unless playState
		// is still Init.
		swipeRecognizer.OnGesture += StartGame;
		
		SitLayerController.Instance.EnableSitLayer();
		AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;
		FrogIk.Instance.Animator.SetBool("StartSitdown", true);
		FrogIk.Instance.transform.localPosition = new Vector3(0.25f, -0.4f, -4.38f);
		FrogIk.Instance.transform.localEulerAngles = new Vector3(0, 11, 0);
		AnimationController.Instance.LockFrog();
		fishingRod.SetActive(true);

		MiniGameController.Instance.StartMiniGameCounter();
		playState = PlayState.Init;
		
		activeFishes = new List<GameObject>();
		activeTrashes = new List<GameObject>();

        // Starts the idle rod-twitch loop, which repeats only while playState stays Init.
        Invoke("RepeatMoveFishingRod", 2.0f);
	}

	/// <summary>
	/// Switching to Play first makes later swipes no-ops, and it must precede MoveBasket, which
	/// positions the basket only in Play. The swipe velocity divided by 1000 becomes the fish count
	/// passed on to SpawnItems.
	/// </summary>
	private void StartGame(SwipeGesture gesture)
	{
		// Already in progress?
		if (playState != PlayState.Init)
			return;

		// Cast and conquer
		playState = PlayState.Play;

		// Get delta
		float swipeVelocity = gesture.Velocity;

		// Debug
		DebugController.Log("swipeVelocity: " + swipeVelocity);

		// Lets go!
		MoveBasket();
		FishedFish(swipeVelocity/1000);
	}

	//Update
	void Update () {
		
		if(playState != PlayState.Play)
		{
			return;
		}

        if(Input.GetMouseButtonDown(0)){

            // The press is projected to a world point as far from the camera as the frog is. It is
            // then flattened onto z = -1.75, the plane the items spawn in.
            float distCamToFrog = Helpers.VectorDistance(MenuCamera.Instance.transform.position, Player.Instance.transform.position);
            Vector3 reachedPositionInWorld = MenuCamera.Instance.camera.ViewportToWorldPoint(new Vector3(Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height, distCamToFrog));
            reachedPositionInWorld.z = -1.75f;
            Debug.Log(reachedPositionInWorld);

            for (int i = 0; i < activeFishes.Count; i++)
            {
                GameObject fish = activeFishes[i];
                // Radius 2 means only items within 2 units are pushed; VelocityChange makes the
                // push independent of each rigidbody's mass.
                fish.rigidbody.AddExplosionForce(15.0f, reachedPositionInWorld, 2.0f, 2.0f, ForceMode.VelocityChange);
            }
            
            for (int i = 0; i < activeTrashes.Count; i++)
            {
                GameObject trash = activeTrashes[i];
                trash.rigidbody.AddExplosionForce(15.0f, reachedPositionInWorld, 2.0f, 2.0f, ForceMode.VelocityChange);
            }
        }
	}	
	#endregion
	
	
	
	#region Minigame
	/// <summary>
	/// The basket is always shown, but it is placed only in Play; the swipe handler sets Play
	/// before calling this.
	/// </summary>
	private void MoveBasket(){
		basket.SetActive(true);

        if(playState == PlayState.Play)
        {
            
            // Position in game (middle of camera-view)
            basket.transform.position = new Vector3(-0.94f, 0.09f, -1.75f);
        }
	}

    /// <summary>
    /// Schedules twitches at 1, 2 and 3 s, then reruns itself after 4 s while still in Init. After
    /// a swipe, twitches already scheduled still play out, but no new cycle starts.
    /// </summary>
    private void RepeatMoveFishingRod()
    {
        Invoke("MoveFishingRod", 1.0f);
        Invoke("MoveFishingRod", 2.0f);
        Invoke("MoveFishingRod", 3.0f);

        if(playState == PlayState.Init)
        {
            Invoke("RepeatMoveFishingRod", 4.0f);
        }
    }
	
	public void StartNewRound(){
	}

    /// <summary>
    /// Restart fishing animation when nothing caught yet
    /// </summary>
    private void MoveFishingRod()
    {
        // iTween multiplies RotateBy amounts by 360, so the rod tips by 3.6 degrees and returns
        // after 0.25 s, for a net rotation of zero.
        iTween.RotateBy(fishingRod, iTween.Hash("x", -0.01f, "easetype", iTween.EaseType.easeOutCubic, "time", 0.25f));
        iTween.RotateBy(fishingRod, iTween.Hash("delay", 0.25f, "x", 0.01f, "easetype", iTween.EaseType.easeOutCubic, "time", 0.25f));
    }

    /// <summary>
    /// Fished fish! 
    /// </summary>
    /// <param name="swipeVelocity"></param>
    private void FishedFish(float swipeVelocity)
    {
        // The rod swings by 0.5 turns over 1.25 s and back over the next 1.25 s.
        iTween.RotateBy(fishingRod, iTween.Hash("x", 0.5f, "easetype", iTween.EaseType.easeOutCubic, "time", 1.25f));
        iTween.RotateBy(fishingRod, iTween.Hash("delay", 1.25f, "x", -0.5f, "easetype", iTween.EaseType.easeOutCubic, "time", 1.25f));

        // Timeline from the swipe: look up at 0.5 s, game view at 3.0 s, drop at 3.5 s. Items
        // spawn within 0.5 s and take 3 s to rise, so they have reached their end points before
        // the drop.
        Invoke("CameraLookUp", 0.5f);
        Invoke("CameraGameView", 3.0f);
        Invoke("StartPhaseTwo", 3.5f);

        // Totally random shit spawn
        SpawnItems(swipeVelocity);

        // Some wasps will spawn
        Invoke("SpawnWasps", 6.0f);

        // End round
        Invoke("EndRound", 40.0f);
    }

    /// <summary>
    /// Spawn items - they should not fall to the floor directly
    /// </summary>
    private void StartPhaseTwo()
    {
        // Fish i waits i seconds, so fish drop one per second, while all trash drops at once.
        for (int i = 0; i < activeFishes.Count; i++)
        {
            StartCoroutine(SpawnInGameFish(i, i));
        }

        for (int i = 0; i < activeTrashes.Count; i++)
        {
            GameObject trash = activeTrashes[i];
            trash.transform.position = new Vector3(trash.transform.position.x, 6.0f, trash.transform.position.z);
            // Hands the item from iTween to physics by turning off kinematic and turning on
            // gravity. It then adds a random push of up to 100 in x and up to 10 in z.
            trash.rigidbody.isKinematic = false;
            trash.rigidbody.useGravity = true;
            trash.rigidbody.AddForce(new Vector3(Random.Range(-100f, 100f), 0, Random.Range(-10f, 10f)));
        }
    }

    /// <summary>
    /// Nothing in this class removes entries from activeFishes, so index i still refers to the same
    /// fish after the wait.
    /// </summary>
    private IEnumerator SpawnInGameFish(int i, float delay)
    {
        yield return new WaitForSeconds(delay);

        GameObject fish = activeFishes[i];
        fish.transform.position = new Vector3(fish.transform.position.x, 6.0f, fish.transform.position.z);
        fish.rigidbody.isKinematic = false;
        fish.rigidbody.useGravity = true;
        fish.rigidbody.AddForce(new Vector3(Random.Range(-100f, 100f), 0, Random.Range(-10f, 10f)));
    }

    /// <summary>
    /// Ten wasps appear at random times within 4 s, that is, 6 to 10 s after the swipe.
    /// </summary>
    private void SpawnWasps()
    {
        for (int i = 0; i < 10; i++)
        {
            Invoke("SpawnWasp", Random.Range(0f, 4f));
        }
    }

    private void SpawnWasp()
    {
        // With -1, a wasp starts at x = 5 and ends at x = -5; with 1, it flies the other way. The
        // y rotation uses the same sign.
        int spawnRight = Random.value > 0.5f ? - 1 : 1;

        float height = Random.Range(0f, 3f);

        Vector3 startPos = new Vector3(-5f * spawnRight, height, -2f);
        Vector3 endPos = new Vector3(5f * spawnRight, height, -2f);
        
        GameObject wasp = Instantiate(WaspPrefab, startPos, Quaternion.identity) as GameObject;
        // MGFishingWasp's click check looks for this name in the hit collider's name.
        wasp.name = "Wasp_";
        wasp.transform.Rotate(new Vector3(0, 90.0f * spawnRight, 0));
        
        // The flight lasts 10 s; each wasp destroys itself after 25 s.
        iTween.MoveTo(wasp, iTween.Hash("position", endPos, "easetype", iTween.EaseType.easeOutCubic, "time", 10.0f));
    }
    
    /// <summary>
    /// Hide fishing rod
    /// </summary>
    private void EndRound()
    {
        // Restores default gravity, leaves the minigame through MiniGameController and resets the
        // camera.
        fishingRod.SetActive(false);

        Physics.gravity = new Vector3(0, -9.81f, 0);
        MiniGameController.Instance.ExitMinigame(); // success

        menuCamera.ResetCameraPosition();
    }
    
    #region Items
    /// <summary>
    /// The loop runs ceil(swipeVelocity) times. A velocity of 4500 gives 4.5, which spawns 5 fish
    /// (i = 0 to 4); 0 spawns none.
    /// </summary>
    private void SpawnItems(float swipeVelocity)
    {
        for (int i = 0; i < swipeVelocity; i++)
        {
            Invoke("SpawnFishItem", Random.Range(0.0f, 0.5f));
        }
    }
	
	private void ThrowItem(Vector3 randomStartPosition, Vector3 randomEndPosition, GameObject go)
	{
		// Instantiate has already placed the item at its start, so only the end point is tweened,
		// over 3 s.
		iTween.MoveTo(go, iTween.Hash("position", randomEndPosition, "easetype", iTween.EaseType.easeInOutQuad, "time", 3.0f));
	}
	
    /// <summary>
    /// Spawn trash item
    /// </summary>
	private void SpawnTrashItem()
	{
		// Items start below the water at y = -3 and rise to y = 20.
		Vector3 randomStartPosition = new Vector3(Random.Range(SCENE_BORDER_LEFT/4.0f, SCENE_BORDER_RIGHT/4.0f), -3, -1.75f);
		Vector3 randomEndPosition = new Vector3(Random.Range(SCENE_BORDER_LEFT, SCENE_BORDER_RIGHT), 20f, -1.75f);

		Quaternion rotation = Quaternion.Euler(0,0,0);
			
		// The integer Random.Range excludes its maximum, so any index from 0 to Count - 1 can be
		// picked. An empty prefab list makes the index 0 out of range and throws.
		GameObject go = Instantiate(TrashPrefabs[Random.Range(0, TrashPrefabs.Count)], randomStartPosition, rotation) as GameObject;
        go.name = "Trash_";
        ThrowItem(randomStartPosition, randomEndPosition, go);
		
		// Registered here for the drop in StartPhaseTwo and the push in Update.
		activeTrashes.Add(go);
	}

    /// <summary>
    /// Spawn fish item
    /// </summary>
    private void SpawnFishItem()
    {
		Vector3 randomStartPosition = new Vector3(Random.Range(SCENE_BORDER_LEFT/4.0f, SCENE_BORDER_RIGHT/4.0f), -3, -1.75f);
		Vector3 randomEndPosition = new Vector3(Random.Range(SCENE_BORDER_LEFT, SCENE_BORDER_RIGHT), 20, -1.75f);

        Quaternion rotation = Quaternion.Euler(0, 0, 0);

        GameObject go = Instantiate(FishPrefabs[Random.Range(0, FishPrefabs.Count)], randomStartPosition, rotation) as GameObject;
        go.name = "Fish_";
        ThrowItem(randomStartPosition, randomEndPosition, go);

        // Registered here for the staggered drop in SpawnInGameFish and the push in Update.
        activeFishes.Add(go);
    }
    #endregion
    #endregion

    #region Camera
    /// <summary>
    /// Called 0.5 s after the swipe, so the field of view narrows from 60 to 40 between 1.5 and 3.5
    /// s. It widens back between 3.5 and 5.5 s.
    /// </summary>
    private void CameraLookUp()
    {
        menuCamera.MiniGameCameraRotation = new Vector3(-60.0f, 16.0f, 0.0f);

        iTween.ValueTo(gameObject, iTween.Hash(
                            "delay", 1.0f,
                            "from", 60.0f,
                            "to", 40.0f,
                            "easetype", iTween.EaseType.easeOutCubic,
                            "time", 2.0f,
                            "onupdate", "CameraChangeFOV"));

        iTween.ValueTo(gameObject, iTween.Hash(
                            "delay", 3.0f,
                            "from", 40.0f,
                            "to", 60.0f,
                            "easetype", iTween.EaseType.easeOutCubic,
                            "time", 2.0f,
                            "onupdate", "CameraChangeFOV"));
    }

    /// <summary>
    /// iTween calls this by the name given as "onupdate", so renaming it stops the zoom without an
    /// error.
    /// </summary>
    private void CameraChangeFOV(float fov)
    {
        menuCamera.MiniGameCameraFieldOfView = fov;
    }

    private void CameraGameView()
    {
        menuCamera.MiniGameCameraRotation = new Vector3(0, 0, 0);
        menuCamera.MiniGameCameraPosition = new Vector3(-0.68f, 1.38f, -6.9f);
    }
    #endregion

    #region PauseGame
    public void ResumeGame(bool pause)
	{
	}
    #endregion
}
