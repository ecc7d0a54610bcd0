/*
 * Shows a tutorial pointer finger, and optionally a companion cycle sprite, as NGUI children. It
 * places them either at fixed local offsets or by projecting a world position through the main
 * camera into UI coordinates. Each new finger becomes fingerInstance and is added to fingers, so
 * RemoveFingerAnimation can destroy them together with the cycle and raise OnFingerRemove. The
 * move demo is a loop: StartFingerMoveAnimation stores positions, SetFingerDownAtSelectedItem
 * presses the finger, a move coroutine tweens finger and cycle with iTween, and
 * ResetFingerAfterDragDrop puts them back and starts again. isInDragDropAnimation is checked after
 * each wait, and StartFingerAnimationAtGameObject clears it to end the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FingerAnimationController : MonoBehaviour
{
	/// <summary>
	/// Signature of the parameterless event raised at the end of every RemoveFingerAnimation call.
	/// </summary>
	public delegate void OnFingerRemoveHandler();

	/// <summary>
	/// Assigned in Awake, so the controller that woke most recently is the one reached through this
	/// field.
	/// </summary>
	public static FingerAnimationController Instance;

	public GameObject FingerPrefab;

	public GameObject FingerSwipeEffect;

	public GameObject FingerPrefabWithTapSpriteAnimation;

	public GameObject FingerPrefabForGestures;

	public GameObject CyclePrefab;

	public GameObject ParentPanel;

	/// <summary>
	/// The finger created most recently; most methods act only on it, while earlier fingers stay in
	/// fingers until RemoveFingerAnimation.
	/// </summary>
	private GameObject fingerInstance;

	/// <summary>
	/// Only one cycle is referenced; creating another overwrites this field without destroying the
	/// previous one.
	/// </summary>
	private GameObject cycleInstance;

	/// <summary>
	/// Replaced by a new list on every OnEnable, so fingers created before a disable and re-enable
	/// are no longer reached by RemoveFingerAnimation.
	/// </summary>
	private List<GameObject> fingers;

	/// <summary>
	/// Seconds for each one-way move tween; the move coroutines also wait this long before their
	/// next step.
	/// </summary>
	private float timeForTweening = 0.7f;

	/// <summary>
	/// Seconds per leg of the ping-pong scrub; the wash phase waits ten times this, 3 seconds.
	/// </summary>
	private float timeForWashTweening = 0.3f;

	private Vector3 startDragPosition;

	private Vector3 targetDragPosition;

	private Vector3 cycleStartDragPosition;

	/// <summary>
	/// Added to the target for the first wash move, e.g. target (200, 300, 0) sends the finger to
	/// (220, 410, 0).
	/// </summary>
	private Vector3 targetWashOffset = new Vector3(20f, 110f, 0f);

	/// <summary>
	/// Centre of the back-and-forth scrub, 70 units left of the target.
	/// </summary>
	private Vector3 washOffset = new Vector3(-70f, 0f, 0f);

	/// <summary>
	/// Set true by StartFingerMoveAnimation and false by StartFingerAnimationAtGameObject; clearing
	/// it makes the loop coroutines stop at their next check.
	/// </summary>
	private bool isInDragDropAnimation;

	/// <summary>
	/// Kept so StopWashAnimation can stop the current press coroutine.
	/// </summary>
	private IEnumerator TaskSetFingerDownAtSelectedItem;

	public static event OnFingerRemoveHandler OnFingerRemove;

	private void Awake()
	{
		Instance = this;
	}

	private void OnEnable()
	{
		fingers = new List<GameObject>();
	}

	public void StartFingerAnimationForBundle()
	{
		// Index 0 leaves the prefab's tap sprite animation running; e.g. GetWidth 1280 and
		// GetHeight 720 put the finger at (640, 260).
		AddAndInitNewFinger(ParentPanel, FingerPrefabWithTapSpriteAnimation, 0);
		fingerInstance.transform.localPosition = new Vector3(UIHelper.Instance.GetWidth() / 2f, UIHelper.Instance.GetHeight() / 2f - 100f, 0f);
	}

	public void ShowFingerOnUpgradePackage(GameObject upgradePackage)
	{
		// Destroys all tracked fingers and the cycle first, and raises OnFingerRemove, so only the
		// new finger is left.
		RemoveFingerAnimation();
		fingerInstance = NGUITools.AddChild(ParentPanel, FingerPrefabWithTapSpriteAnimation);
		fingers.Add(fingerInstance);
		// Viewport coordinates run 0 to 1 and are scaled by screen size and the UIHelper factors,
		// e.g. viewport (0.5, 0.25) on 1920x1080 with factors 1 gives (960, 270).
		Vector3 vector = Camera.main.WorldToViewportPoint(upgradePackage.transform.position + new Vector3(0.2f, 0f, 0f));
		vector.x *= UIHelper.Instance.GetWidthOffsetFactor() * (float)Screen.width;
		vector.y *= UIHelper.Instance.GetHeightOffsetFactor() * (float)Screen.height;
		vector.z = 0f;
		fingerInstance.transform.localPosition = vector;
	}

	public void StartFingerMoveAnimation(Vector3 sPosition, Vector3 tPosition, Vector3 cPosition, bool washingAnimation = false)
	{
		// The finger returns here after every loop pass.
		startDragPosition = sPosition;
		// The target is taken from the object tagged Player, whatever tPosition holds.
		Vector3 vector = Camera.main.WorldToViewportPoint(GameObject.FindGameObjectWithTag("Player").transform.position);
		// Only half the screen width is used here, e.g. viewport x 0.6, width 1920 and factor 1
		// give 576, then 526 after the 50 shift below.
		vector.x *= UIHelper.Instance.GetWidthOffsetFactor() * ((float)Screen.width / 2f);
		vector.y *= UIHelper.Instance.GetHeightOffsetFactor() * (float)Screen.height;
		if (!washingAnimation)
		{
			vector.x -= 50f;
		}
		else
		{
			vector.x -= 100f;
		}
		vector.z = 0f;
		targetDragPosition = vector;
		cycleStartDragPosition = cPosition;
		// Must be true before the press coroutine runs, since that coroutine checks it after its
		// first wait.
		isInDragDropAnimation = true;
		if (washingAnimation)
		{
			InitFingerAnimation(true);
		}
		else
		{
			InitFingerAnimation(false);
		}
	}

	private void InitFingerAnimation(bool washAnimation)
	{
		// Builds a new press coroutine that, after pressing the finger, hands over to the wash or
		// the move coroutine.
		TaskSetFingerDownAtSelectedItem = SetFingerDownAtSelectedItem(washAnimation);
		StopCoroutine(TaskSetFingerDownAtSelectedItem);
		StartCoroutine(TaskSetFingerDownAtSelectedItem);
	}

	public void StopWashAnimation()
	{
		// Stops the press step and the scrub sequence; the objects and any tween already running
		// are left as they are.
		StopCoroutine(TaskSetFingerDownAtSelectedItem);
		StopCoroutine("MoveFingerForWashing");
	}

	/// <summary>
	/// After 0.5 s shows the cycle and switches the finger to sprite 2. It then starts the move
	/// coroutine by name, so the string calls elsewhere can stop it.
	/// </summary>
	private IEnumerator SetFingerDownAtSelectedItem(bool washingAnimation)
	{
		yield return new WaitForSeconds(0.5f);
		if (!isInDragDropAnimation)
		{
			yield break;
		}
		if ((bool)cycleInstance)
		{
			cycleInstance.SetActive(true);
			cycleInstance.GetComponentInChildren<UISprite>().MakePixelPerfect();
		}
		if ((bool)fingerInstance)
		{
			SetFingerSpriteDependingOnIndex(2);
		}
		if (washingAnimation)
		{
			StartCoroutine("MoveFingerForWashing");
		}
		else
		{
			StartCoroutine("MoveFingerForDragDrop");
		}
	}

	/// <summary>
	/// Waits 0.5 s, moves to target plus targetWashOffset in 0.7 s, scrubs around target plus
	/// washOffset for 3 s, then hides the finger, resets the cycle and restarts after 1 s.
	/// </summary>
	private IEnumerator MoveFingerForWashing()
	{
		yield return new WaitForSeconds(0.5f);
		if (!isInDragDropAnimation)
		{
			yield break;
		}
		if ((bool)fingerInstance)
		{
			iTween.MoveTo(fingerInstance, iTween.Hash("position", targetDragPosition + targetWashOffset, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening));
		}
		if ((bool)cycleInstance)
		{
			// The offset (-30, 30, 3) keeps the cycle up and to the left of the fingertip,
			// matching where it was created.
			iTween.MoveTo(cycleInstance, iTween.Hash("position", targetDragPosition + targetWashOffset + new Vector3(-30f, 30f, 3f), "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening));
		}
		yield return new WaitForSeconds(timeForTweening);
		if (!isInDragDropAnimation)
		{
			yield break;
		}
		if ((bool)fingerInstance)
		{
			iTween.MoveTo(fingerInstance, iTween.Hash("position", targetDragPosition + washOffset, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", timeForWashTweening));
		}
		if ((bool)cycleInstance)
		{
			iTween.MoveTo(cycleInstance, iTween.Hash("position", targetDragPosition + new Vector3(-40f, 40f, 3f) + washOffset, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", timeForWashTweening));
		}
		yield return new WaitForSeconds(timeForWashTweening * 10f);
		if (!isInDragDropAnimation)
		{
			yield break;
		}
		// The ping-pong tweens loop until stopped, so they must end before the objects are put
		// back.
		StopTweensForFingerAndCycle();
		if ((bool)fingerInstance)
		{
			fingerInstance.SetActive(false);
		}
		ResetCycleAfterDragDrop();
		yield return new WaitForSeconds(1f);
		// true restarts the wash variant rather than the plain move.
		ResetFingerAfterDragDrop(true);
	}

	/// <summary>
	/// Same loop without the scrub: 0.5 s wait, 0.7 s move, 0.5 s hold, release to sprite 1, cycle
	/// reset, 1 s pause, restart; about 3.2 s per pass after the press.
	/// </summary>
	private IEnumerator MoveFingerForDragDrop()
	{
		yield return new WaitForSeconds(0.5f);
		if (!isInDragDropAnimation)
		{
			yield break;
		}
		if ((bool)fingerInstance)
		{
			iTween.MoveTo(fingerInstance, iTween.Hash("position", targetDragPosition, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening));
		}
		if ((bool)cycleInstance)
		{
			iTween.MoveTo(cycleInstance, iTween.Hash("position", targetDragPosition + new Vector3(-30f, 30f, 3f), "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening));
		}
		yield return new WaitForSeconds(timeForTweening + 0.5f);
		if (!isInDragDropAnimation)
		{
			yield break;
		}
		StopTweensForFingerAndCycle();
		if ((bool)fingerInstance)
		{
			SetFingerSpriteDependingOnIndex(1);
		}
		ResetCycleAfterDragDrop();
		yield return new WaitForSeconds(1f);
		ResetFingerAfterDragDrop(false);
	}

	private void StopTweensForFingerAndCycle()
	{
		if ((bool)fingerInstance)
		{
			iTween.Stop(fingerInstance);
		}
		if ((bool)cycleInstance)
		{
			iTween.Stop(cycleInstance);
		}
	}

	/// <summary>
	/// Hides the cycle and returns it to its stored start, so the next press shows it there.
	/// </summary>
	private void ResetCycleAfterDragDrop()
	{
		if ((bool)cycleInstance)
		{
			UISprite componentInChildren = cycleInstance.GetComponentInChildren<UISprite>();
			if ((bool)componentInChildren)
			{
				componentInChildren.MakePixelPerfect();
			}
			cycleInstance.SetActive(false);
			cycleInstance.transform.localPosition = cycleStartDragPosition;
		}
	}

	private void ResetFingerAfterDragDrop(bool washingAnimation = false)
	{
		// Returns once the loop has been cancelled, so a pending reset cannot bring it back.
		if (!isInDragDropAnimation)
		{
			return;
		}
		if ((bool)fingerInstance)
		{
			fingerInstance.transform.localPosition = startDragPosition;
			fingerInstance.SetActive(true);
			SetFingerSpriteDependingOnIndex(1);
		}
		InitFingerAnimation(washingAnimation);
	}

	/// <summary>
	/// Cancels any running loop, then parents a finger to go: a static FingerPrefab on sprite 1
	/// when animated, otherwise the tapping prefab. With useSpecialOffset the offset is picked by
	/// the first name substring that matches.
	/// </summary>
	public void StartFingerAnimationAtGameObject(GameObject go, bool useSpecialOffset = false, bool withAnimation = false, bool buttonIsMinimized = false, bool washingAnimation = false)
	{
		isInDragDropAnimation = false;
		StopCoroutine("SetFingerDownAtSelectedItem");
		StopCoroutine("MoveFingerForWashing");
		StopCoroutine("MoveFingerForDragDrop");
		if (!withAnimation)
		{
			AddAndInitNewFinger(go, FingerPrefabWithTapSpriteAnimation, 0);
		}
		else
		{
			AddAndInitNewFinger(go, FingerPrefab, 1);
		}
		if (!useSpecialOffset)
		{
			fingerInstance.transform.localPosition = new Vector3(30f, -30f, -6f);
		}
		else if (go.name.Contains("Task1") || go.name.Contains("Task2"))
		{
			// Returns before the withAnimation block, so in this case no cycle or loop is created.
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 7 && buttonIsMinimized)
			{
				fingerInstance.transform.localPosition = new Vector3(-100f, -280f, -6f);
				return;
			}
			fingerInstance.transform.localPosition = new Vector3(-10f, -120f, -6f);
		}
		else if (go.name.Contains("ToCategory"))
		{
			fingerInstance.transform.localPosition = new Vector3(0f, -60f, -6f);
		}
		else if (go.name.Contains("FunIndicator"))
		{
			fingerInstance.transform.localPosition = new Vector3(0f, 150f, 0f);
		}
		else if (go.name.Contains("Toy_Skip"))
		{
			fingerInstance.transform.localPosition = new Vector3(110f, -140f, -6f);
		}
		else
		{
			fingerInstance.transform.localPosition = new Vector3(30f, -40f, -6f);
		}
		// Stops the sprite animation from looping and creates a hidden cycle 30 left and 30 above
		// the finger, e.g. finger (30, -30, -6) puts the cycle at (0, 0, -3). The loop then starts
		// from the finger's own position.
		if (withAnimation)
		{
			fingerInstance.GetComponentInChildren<UISpriteAnimation>().loop = false;
			cycleInstance = NGUITools.AddChild(go, CyclePrefab);
			cycleInstance.SetActive(false);
			cycleInstance.transform.localPosition = fingerInstance.transform.localPosition - new Vector3(30f, -30f, -3f);
			StartFingerMoveAnimation(fingerInstance.transform.localPosition, new Vector3(-50f, UIHelper.Instance.GetHeight() / 2f - 100f, fingerInstance.transform.localPosition.z), fingerInstance.transform.localPosition - new Vector3(30f, -30f, -3f), washingAnimation);
		}
	}

	public void ShowFingerForBonusBoostMode(GameObject parenPanel)
	{
		// Acts only when there is no live finger; a destroyed finger also tests false.
		if (!fingerInstance)
		{
			AddAndInitNewFinger(parenPanel, FingerPrefab, 0);
			fingerInstance.GetComponentInChildren<UISpriteAnimation>().enabled = false;
			if ((bool)fingerInstance)
			{
				// Nudges the new finger 30 right and 30 down from where the prefab placed it.
				fingerInstance.transform.localPosition += new Vector3(30f, -30f, 0f);
			}
			StopCoroutine("ChangeFingerSpriteInBonusBoostMode");
			StartCoroutine("ChangeFingerSpriteInBonusBoostMode");
		}
	}

	/// <summary>
	/// Press, release and removal follow 0.2 s apart, so the finger is gone about 0.6 s after it
	/// appears.
	/// </summary>
	private IEnumerator ChangeFingerSpriteInBonusBoostMode()
	{
		yield return new WaitForSeconds(0.2f);
		SetFingerSpriteDependingOnIndex(2);
		yield return new WaitForSeconds(0.2f);
		SetFingerSpriteDependingOnIndex(1);
		yield return new WaitForSeconds(0.2f);
		RemoveFingerAnimation();
	}

	/// <summary>
	/// Must be run through StartCoroutine. It places a sprite-1 finger over FrogIk's object,
	/// shifted 0.1 right and 0.2 up in world units, and presses it after 0.2 s without removing it.
	/// </summary>
	public IEnumerator PlayFingerAnimationForCuddling()
	{
		AddAndInitNewFinger(ParentPanel, FingerPrefab, 1);
		Vector3 pos = Camera.main.WorldToViewportPoint(FrogIk.Instance.transform.position + new Vector3(0.1f, 0.2f, 0f));
		pos.x *= UIHelper.Instance.GetWidthOffsetFactor() * (float)Screen.width;
		pos.y *= UIHelper.Instance.GetHeightOffsetFactor() * (float)Screen.height;
		pos.z = 0f;
		fingerInstance.transform.localPosition = pos;
		yield return new WaitForSeconds(0.2f);
		SetFingerSpriteDependingOnIndex(2);
	}

	/// <summary>
	/// direction is not read. Each case presses the finger after a delay, and all but Soccer also
	/// schedule its removal; in Soccer the finger stays for the soccer coroutines below. Other
	/// minigames get a finger at its default spot with nothing scheduled.
	/// </summary>
	public void ShowFingerAnimationForMinigame(int direction, Vector3 position)
	{
		AddAndInitNewFinger(ParentPanel, FingerPrefab, 1);
		switch (MiniGameController.Instance.ActualMiniGame)
		{
		case MiniGame.ClapHands:
			fingerInstance.transform.localPosition = position;
			Invoke("ChangeFingerSpriteOfMinigame", 0.4f);
			Invoke("RemoveFingerAnimation", 0.8f);
			break;
		case MiniGame.Worm:
			fingerInstance.transform.localPosition = position;
			Invoke("ChangeFingerSpriteOfMinigame", 0.4f);
			Invoke("RemoveFingerAnimation", 1.3f);
			break;
		case MiniGame.Memory:
			fingerInstance.transform.localPosition = position;
			Invoke("ChangeFingerSpriteOfMinigame", 0.4f);
			Invoke("RemoveFingerAnimation", 0.8f);
			break;
		case MiniGame.Soccer:
			fingerInstance.transform.localPosition = position;
			Invoke("ChangeFingerSpriteOfMinigame", 0.2f);
			break;
		}
	}

	private void ChangeFingerSpriteOfMinigame()
	{
		// Invoke can fire after the finger was removed, hence the check.
		if (fingerInstance != null)
		{
			SetFingerSpriteDependingOnIndex(2);
		}
	}

	public void ShowCycleAnimationForMinigame(Vector3 position)
	{
		cycleInstance = NGUITools.AddChild(ParentPanel, CyclePrefab);
		cycleInstance.GetComponentInChildren<UISprite>().MakePixelPerfect();
		cycleInstance.transform.localPosition = position;
		// The cycle removes itself 0.8 s later.
		Invoke("DeleteMinigameCycleInstance", 0.8f);
	}

	public void DeleteMinigameCycleInstance()
	{
		if ((bool)cycleInstance)
		{
			Object.Destroy(cycleInstance);
		}
	}

	public void ShowFingerOnFrogOrSkateboardInTutorial(bool frog, Vector3 objectPosition)
	{
		RemoveFingerAnimation();
		Vector3 vector = Camera.main.WorldToViewportPoint(objectPosition);
		// Here 50 is added to the scale before multiplying, so the shift grows with the viewport
		// value, e.g. viewport x 0.5, width 1000 and factor 1 give 0.5 × 1050 = 525.
		vector.x *= UIHelper.Instance.GetWidthOffsetFactor() * (float)Screen.width + 50f;
		vector.y *= UIHelper.Instance.GetHeightOffsetFactor() * (float)Screen.height + 50f;
		vector.z = 0f;
		// The frog uses sprite 1, anything else sprite 2.
		if (frog)
		{
			AddAndInitNewFinger(ParentPanel, FingerPrefab, 1);
		}
		else
		{
			AddAndInitNewFinger(ParentPanel, FingerPrefab, 2);
		}
		fingerInstance.transform.localPosition = vector;
	}

	public void ShowFingerForJumpRopeMinigame()
	{
		AddAndInitNewFinger(ParentPanel, FingerPrefab, 1);
		// x is the scaled screen width less 150, y a fixed 170.
		Vector3 localPosition = new Vector3((float)Screen.width * UIHelper.Instance.GetWidthOffsetFactor() - 150f, 170f, 0f);
		fingerInstance.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Does nothing unless fingerDown. Otherwise it shows the localized hint near the bottom,
	/// presses the finger with a cycle, holds 0.2 s for a short tap or 1 s for a long one, then
	/// releases and removes the cycle.
	/// </summary>
	public IEnumerator ChangeFingerForJumpRopeMinigame(bool fingerDown, bool normalTap)
	{
		if (fingerDown)
		{
			if (normalTap)
			{
				MiniGameController.Instance.ShowGameMessageAnimation(Localization.Get("Tutorial.Minigame.ShortTap"), new Vector3(0f, (float)(-Screen.height) * UIHelper.Instance.GetHeightOffsetFactor() + 100f, 0f));
			}
			else
			{
				MiniGameController.Instance.ShowGameMessageAnimation(Localization.Get("Tutorial.Minigame.LongTap"), new Vector3(0f, (float)(-Screen.height) * UIHelper.Instance.GetHeightOffsetFactor() + 100f, 0f));
			}
			SetFingerSpriteDependingOnIndex(2);
			ShowCycleForJumpRopeMinigame();
			if (normalTap)
			{
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				yield return new WaitForSeconds(1f);
			}
			SetFingerSpriteDependingOnIndex(1);
			DeleteMinigameCycleInstance();
		}
	}

	private void ShowCycleForJumpRopeMinigame()
	{
		// Reads fingerInstance for placement, so a finger must already exist, e.g. from
		// ShowFingerForJumpRopeMinigame.
		cycleInstance = NGUITools.AddChild(ParentPanel, CyclePrefab);
		cycleInstance.GetComponentInChildren<UISprite>().MakePixelPerfect();
		Vector3 localPosition = fingerInstance.transform.localPosition;
		localPosition.x -= 34f;
		localPosition.y += 40f;
		cycleInstance.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Works on the existing finger: it adds the swipe trail, tweens to the target, releases,
	/// removes all fingers and then passes the same duration to the soccer controller.
	/// </summary>
	public IEnumerator StartSoccerFingerAnimationForStraightShot(Vector3 targetPosition, float animationTime)
	{
		AddSwipeEffectToFinger();
		iTween.MoveTo(fingerInstance, iTween.Hash("position", targetPosition, "isLocal", true, "easetype", iTween.EaseType.easeInSine, "looptype", iTween.LoopType.none, "time", animationTime));
		yield return new WaitForSeconds(animationTime);
		SetFingerSpriteDependingOnIndex(1);
		yield return new WaitForSeconds(0.2f);
		RemoveFingerAnimation();
		MiniGameSoccerController.Instance.StartPerformStraightTutorialShotAfterFingerAnimation(animationTime);
	}

	public IEnumerator StartSoccerFingerAnimationForCurvedShot(Vector3 targetPosition, Vector3 pointVectorToOuterPoint, float animationTime)
	{
		// Three points (start, start plus the outer vector, target) make iTween follow a bend; the
		// same array is handed on so the shot can use it.
		Vector3[] path = new Vector3[3]
		{
			fingerInstance.transform.localPosition,
			fingerInstance.transform.localPosition + pointVectorToOuterPoint,
			targetPosition
		};
		AddSwipeEffectToFinger();
		iTween.MoveTo(fingerInstance, iTween.Hash("position", path[0], "movetopath", false, "path", path, "isLocal", true, "easetype", iTween.EaseType.easeInSine, "looptype", iTween.LoopType.none, "time", animationTime));
		yield return new WaitForSeconds(animationTime);
		SetFingerSpriteDependingOnIndex(1);
		yield return new WaitForSeconds(0.2f);
		RemoveFingerAnimation();
		MiniGameSoccerController.Instance.StartPerformCurvedTutorialShotAfterFingerAnimation(animationTime, path);
	}

	public void StartFingerAnimationForHedgehog()
	{
		fingerInstance = NGUITools.AddChild(ParentPanel, FingerPrefabWithTapSpriteAnimation);
		fingers.Add(fingerInstance);
		Vector3 vector = Camera.main.WorldToViewportPoint(GameObject.FindGameObjectWithTag("Hedgehog").transform.position + new Vector3(0.2f, 0.1f, 0f));
		vector.x *= UIHelper.Instance.GetWidthOffsetFactor() * (float)Screen.width;
		vector.y *= UIHelper.Instance.GetHeightOffsetFactor() * (float)Screen.height;
		vector.z = 0f;
		fingerInstance.transform.localPosition = vector;
	}

	public void StopFingerAnimationForDoubleTap()
	{
		RemoveFingerAnimation();
	}

	/// <summary>
	/// Returns the finger so the caller can drive it; the gesture prefab is used only when a move
	/// animation is wanted.
	/// </summary>
	public GameObject InitFingerForGestures(Vector3 position, bool withMoveAnimation = true)
	{
		if (withMoveAnimation)
		{
			fingerInstance = NGUITools.AddChild(ParentPanel, FingerPrefabForGestures);
		}
		else
		{
			fingerInstance = NGUITools.AddChild(ParentPanel, FingerPrefabWithTapSpriteAnimation);
		}
		fingers.Add(fingerInstance);
		Vector3 vector = Camera.main.WorldToViewportPoint(position);
		vector.x *= UIHelper.Instance.GetWidthOffsetFactor() * (float)Screen.width;
		vector.y *= UIHelper.Instance.GetHeightOffsetFactor() * (float)Screen.height;
		vector.z = 0f;
		fingerInstance.transform.localPosition = vector;
		return fingerInstance;
	}

	public void InitFingerForXpStar(Vector3 position)
	{
		fingerInstance = NGUITools.AddChild(ParentPanel, FingerPrefabWithTapSpriteAnimation);
		fingers.Add(fingerInstance);
		Vector3 vector = Camera.main.WorldToViewportPoint(position);
		vector.x *= UIHelper.Instance.GetWidthOffsetFactor() * (float)Screen.width;
		vector.y *= UIHelper.Instance.GetHeightOffsetFactor() * (float)Screen.height;
		vector.z = 0f;
		fingerInstance.transform.localPosition = vector;
	}

	/// <summary>
	/// Index 0 keeps the prefab's sprite animation; a positive index disables it and sets a fixed
	/// sprite.
	/// </summary>
	private void AddAndInitNewFinger(GameObject parentObject, GameObject fingerPrefab, int iconPointerIndex)
	{
		fingerInstance = NGUITools.AddChild(parentObject, fingerPrefab);
		if (iconPointerIndex > 0)
		{
			fingerInstance.GetComponentInChildren<UISpriteAnimation>().enabled = false;
			SetFingerSpriteDependingOnIndex(iconPointerIndex);
		}
		fingers.Add(fingerInstance);
	}

	public void SetFingerSpriteDependingOnIndex(int iconPointerIndex)
	{
		if ((bool)fingerInstance && (bool)fingerInstance.GetComponentInChildren<UISprite>())
		{
			// Builds names such as "iconPointer01" and "iconPointer02".
			fingerInstance.GetComponentInChildren<UISprite>().spriteName = "iconPointer0" + iconPointerIndex;
		}
	}

	private void AddSwipeEffectToFinger()
	{
		// Created at the finger's world position and parented to it, so the effect follows the
		// finger's tween.
		GameObject obj = Object.Instantiate(FingerSwipeEffect, fingerInstance.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = fingerInstance.transform;
	}

	public void RemoveFingerAnimation()
	{
		foreach (GameObject finger in fingers)
		{
			if (finger != null && finger.GetComponentInChildren<TrailRenderer>() != null)
			{
				TrailRenderer componentInChildren = finger.GetComponentInChildren<TrailRenderer>();
				if (componentInChildren != null)
				{
					// Detaching the trail first means it is not destroyed with the finger.
					componentInChildren.transform.parent = null;
				}
			}
			Object.Destroy(finger);
		}
		if (cycleInstance != null)
		{
			Object.Destroy(cycleInstance);
		}
		// Raised on every call, even when there was nothing to remove.
		FingerAnimationController.OnFingerRemove();
	}

	public GameObject GetFingerInstance()
	{
		return fingerInstance;
	}
}
