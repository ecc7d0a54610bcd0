/*
 * Runs a swipe-driven golf mini-game. StartGame caches the main camera's MenuCamera and this
 * object's SwipeRecognizer, sets the minimum swipe length, places and locks the frog, and
 * subscribes StartNewRound to swipe gestures. Each recognized swipe tweens the ball forward. A
 * second tween runs in parallel and drives CameraChangePosition, so the camera's z follows the
 * ball over the same three seconds.
 */
using UnityEngine;

public class MGGolfController : MonoBehaviour
{
	public enum PlayState
	{
		Init,
		InitTimer,
		Play,
		Pause,
		Miss,
		Stop,
		Exit
	}

	private MenuCamera menuCamera;

	public MGGolfController.PlayState playState;

	private SwipeRecognizer swipeRecognizer;

	public GameObject GolfBall;

	private Vector2 touchPosition = Vector2.zero;

	private Vector3 touchInWorldPosition = Vector3.zero;

	private float deltaX;

	private float oldDeltaX;

	/// <summary>
	/// Minimum swipe length as a percentage of screen width; a value of zero or below leaves the
	/// recognizer's own MinDistance untouched.
	/// </summary>
	public float MinPercentagePartOfScreenForSwipe = 30f;

	public void StartGame()
	{
		this.menuCamera = Camera.main.GetComponent<MenuCamera>();
		this.swipeRecognizer = base.GetComponent<SwipeRecognizer>();
		if (this.MinPercentagePartOfScreenForSwipe > 0f)
		{
			// Dividing the width by 100/p equals width*p/100, so a 1080-pixel-wide screen at 30
			// gives 1080 / 3.333 = 324 pixels.
			this.swipeRecognizer.MinDistance = (float)Screen.width / (100f / this.MinPercentagePartOfScreenForSwipe);
		}
		// StartNewRound reads menuCamera, so it is cached above before any swipe can arrive; each
		// StartGame call adds another handler.
		this.swipeRecognizer.OnGesture += new GestureRecognizerTS<SwipeGesture>.GestureEventHandler(this.StartNewRound);
		AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;
		FrogIk.Instance.transform.localPosition = new Vector3(0.47f, -0.42f, -5.26f);
		FrogIk.Instance.transform.localEulerAngles = new Vector3(0f, 283f, 0f);
		AnimationController.Instance.LockFrog();
		MiniGameController.Instance.StartMiniGameCounter();
		this.playState = MGGolfController.PlayState.Init;
	}

	public void StartNewRound()
	{
	}

	public void StartNewRound(SwipeGesture gesture)
	{
		Vector3 to = new Vector3(0f, 0f, 25f);
		iTween.MoveTo(this.GolfBall, iTween.Hash(new object[]
		{
			"position",
			to,
			"easetype",
			iTween.EaseType.easeOutQuad,
			"time",
			3f
		}));
		// The value tween starts from the camera's current z and runs for 3 seconds like the
		// ball's move, so both end at z 25 together; iTween calls CameraChangePosition by name on
		// every update.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			this.menuCamera.MiniGameCameraPosition.z,
			"to",
			25f,
			"easetype",
			iTween.EaseType.easeOutCubic,
			"time",
			3f,
			"onupdate",
			"CameraChangePosition"
		}));
	}

	/// <summary>
	/// iTween passes a float for onupdate; here z is taken as a float.
	/// </summary>
	private void CameraChangePosition(float z)
	{
		// Only z changes; x and y are copied from the current position, so the camera keeps its
		// sideways and vertical placement.
		this.menuCamera.MiniGameCameraPosition = new Vector3(this.menuCamera.MiniGameCameraPosition.x, this.menuCamera.MiniGameCameraPosition.y, z);
	}

	public void ResumeGame(bool pause)
	{
	}
}
