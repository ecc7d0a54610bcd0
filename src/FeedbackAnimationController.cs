/*
 * Turns touch gestures on the frog into rewards and drives the finger hints that show gestures
 * during the tutorial. The balancing XML is parsed into gestureFeedbacks.
 * StartAnimationFeedbackForGesture uses the first entry that matches a gesture to drop coins, XP
 * and a fun ball, drain energy and count the payout. Update checks every 60 seconds whether the
 * daytime or the date has changed; if so, every gesture becomes rewardable again. LoadValues
 * rebuilds the list from XML and then overlays the per-gesture usage and timing that SaveValues
 * stored as JSON in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public class FeedbackAnimationController : MonoBehaviour, ISaveController {

	/// <summary>
	/// Assigned in Awake, so any other script reading it before then gets null.
	/// </summary>
	public static FeedbackAnimationController Instance;
	public GameObject TutorialXpStar;
	public GameObject GestureCoin;
	public TextAsset DefaultGestureFeedbackTextAsset;
	public GameObject FxCoin;
	/// <summary>
	/// Reset to 0 on every gesture, so a gesture whose reward is not available drops no coins.
	/// </summary>
	private int coinCounter;
	/// <summary>
	/// Rebuilt from XML by ParseGestureFeedbackXml; every lookup below uses the first entry whose
	/// Gesture matches.
	/// </summary>
	public List<GestureFeedback> gestureFeedbacks = new List<GestureFeedback>();
	private bool liftUpFromTheBeginning;
	/// <summary>
	/// Used only to build unique lift-up coin names; it is saved and loaded, and
	/// SetAllGestureFeedbacksToPossible sets it back to zero.
	/// </summary>
	private int feedbackCoinLiftUpCounter;
	private bool canCoinLiftUp = true;
	
	private Enums.DayTime newDaytime;
	/// <summary>
	/// Daytime in which rewards were last reset; comparing it with the current daytime decides when
	/// gestures become available again.
	/// </summary>
	private Enums.DayTime actualDaytime;
	/// <summary>
	/// Set whenever coins drop or values are reset; compared by calendar date only.
	/// </summary>
	private DateTime lastCoinTime;
	/// <summary>
	/// Starts at 45 so that the first reset check happens about 15 seconds after initialization,
	/// and then every 60 seconds after timer returns to 0.
	/// </summary>
	private float timer = 45;
	
	
	public GameObject HappyBallMiniPrefab;
	private ArrayList funBalls;
	
	private bool isInitialized;

	
	private GameObject finger;
	private bool showFingerGesture;
	private bool repeatTickleAnimation = true;
	private bool checkForTutorialTickle;
	/// <summary>
	/// Together with animationToLoop, this stores what HideGestureFinger replays while the tutorial
	/// is running.
	/// </summary>
	private bool isAnimationLooped;
	private Enums.Gesture animationToLoop;
	/// <summary>
	/// Kept so that the running hint coroutine can be stopped by a tutorial tap or by
	/// StopFingerGestureAnimation.
	/// </summary>
	private IEnumerator taskPlayFingerAnimation;
	
	
	public void StopFingerGestureLoop() {
		FingerAnimationController.Instance.RemoveFingerAnimation();
	}
	
	
	private void Awake () {
		Instance = this;
		// Update does nothing until LaunchController raises InitAwake and isInitialized is set.
		LaunchController.InitAwake += InitAwake;
	}
	
	
	private void InitAwake () {
		isInitialized = true;
	}
	
	
	private void Update () {
		if (isInitialized) {
			timer += Time.deltaTime;
			if(timer > 60) {
				CheckForGestureTimerReset();	
			}
			
			
			if (Input.GetMouseButtonUp(0) && liftUpFromTheBeginning) {
				// Clears the lift-up flag one second after the mouse button is released.
				Invoke("ResetLiftUpParam", 1.0f);
			}


			// Only at tutorial checkpoint 4, after PlayFingerAnimation has armed
			// checkForTutorialTickle, does a press end the tickle hint and hand over to the
			// tutorial controller. Clearing repeatTickleAnimation makes this fire only once.
			if(checkForTutorialTickle && Input.GetMouseButtonDown(0) && repeatTickleAnimation && FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint == 4) {
				checkForTutorialTickle = false;
				repeatTickleAnimation = false;
				isAnimationLooped = false;
				StopCoroutine(taskPlayFingerAnimation);
				StartCoroutine(FirstThreeMinutesController.Instance.StopTickleAnimationAndThrowFunPoint(true));
			}
			
			
			if(showFingerGesture) {
			}
			
			
		}
	}

	/// <summary>
	/// Checks for gesture timer reset.
	/// </summary>
	private void CheckForGestureTimerReset () {
		// Called from Update and at the end of LoadValues, and always sets timer back to 0.
		// Example: the last coin came at 23:30 during Night and it is now 01:00, still Night; the
		// date differs, but yesterday equals the last coin's date, so no reset happens and the
		// night carries over midnight. After two days, the values are reset.
		newDaytime = DaytimeController.Instance.CurrentDaytime();
		
		if (newDaytime != actualDaytime) {
			SetNewTimeValues();
		} else if (DateTime.Now.Date != lastCoinTime.Date) {
			if(actualDaytime != Enums.DayTime.Night) {
				SetNewTimeValues();
			} else if(DateTime.Now.Date.AddDays(-1) != lastCoinTime.Date) {
				SetNewTimeValues();
			}
		}
		
		
		timer = 0;
	}


	/// <summary>
	/// Stops the finger gesture animation.
	/// </summary>
	private void StopFingerGestureAnimation () {
		// The field is null until PlayFingerAnimationForGesture has run at least once.
		if(taskPlayFingerAnimation != null) {
			StopCoroutine(taskPlayFingerAnimation);
		}
		isAnimationLooped = false;
		HideGestureFinger();
		FingerAnimationController.Instance.RemoveFingerAnimation();
	}


	/// <summary>
	/// Takes the daytime just read as the new baseline and makes every gesture rewardable again.
	/// </summary>
	private void SetNewTimeValues () {
		actualDaytime = newDaytime;
		lastCoinTime = DateTime.Now;
		SetAllGestureFeedbacksToPossible();
	}
	
	
	public void HideFeedbackGameAnimationSystem() {
		ToyController.Instance.StopPlayingWithToySession();
		FrogIk.Instance.SetFrogCollider(true);
	}


	public void StartAnimationFeedbackForGesture (Enums.Gesture gesture, float coinOffsetY = 0.0f) {
		// Gestures are ignored entirely during mini games, in the menu, or while a video is being
		// recorded; no task, achievement or reward is counted.
		if(MiniGameController.Instance.PlayingMiniGame || MenuCamera.Instance.IsInMenu || LipSync.Instance.IsRecordingVideo) {
			return;
		}

		TriggerTouchMeAchievement(gesture);

		coinCounter = 0;
		// The task and the achievement are counted on every gesture, even one whose reward has
		// already been used up.
		TaskQuestController.Instance.CheckTask(TaskType.Gestures, (int)gesture);
		
		// check if gesture is in list and is possible
		if (IsGestureRewardAvailable(gesture)) {
			// Counts the payout, spawns fun balls and drains energy only when the first matching
			// entry still allows a reward; the energy loss from XML is negated before ChangeNeed.
			coinCounter = GetGestureCoinReward(gesture);
			
			IncreaseRewardPayoutCounter(gesture);
			
			ThrowFunBallsIntoScene(gesture);
			NeedController.Instance.ChangeNeed(EffectType.Energy, -GetGestureEnergyLost(gesture));
		}
		
		if (coinCounter > 0) {
			lastCoinTime = DateTime.Now;
			
			// A lift-up always drops exactly one coin, whatever CoinGain is, and names it with the
			// lift-up counter. Other gestures drop CoinGain coins with names Coin_<gesture>0, 1,
			// and so on, and a last argument of 0, 0.4, 0.8 for i = 0, 1, 2.
			if (gesture == Enums.Gesture.LiftUp) {
				SceneRewardsController.Instance.DropSingleCoinReward(GestureCoin, 
				                                                                 Player.Instance.GetCoinValue(1), 
				                                                                 "Coin_" + gesture + feedbackCoinLiftUpCounter, 
				                                                                 FrogIk.Instance.transform.position + new Vector3(0.0f, 1.5f, 0.0f),
				                                                                 GestureCoin.transform.rotation);
			} else {
				for (int i = 0; i < coinCounter; i++) {
					SceneRewardsController.Instance.DropSingleCoinReward(GestureCoin, 
				                                                                 Player.Instance.GetCoinValue(1), 
				                                                                 "Coin_" + gesture + i, 
				                                                                 FrogIk.Instance.transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 1.5f, UnityEngine.Random.Range(-0.3f, 0.3f)),
				                                                                 GestureCoin.transform.rotation, 0.4f * i);
				}
			}
			
			// Every gesture that pays out coins also drops an XP reward of 2.
			SceneRewardsController.Instance.DropXpReward(2);
		}
		
	}
	

	private void TriggerTouchMeAchievement (Enums.Gesture gesture) {
		if(AchievementController.Instance != null) {
			AchievementController.Instance.CheckAchievement(AchievementType.TouchMe, (int)gesture, 1);
		}
	}
	
	
	public void ThrowCoinsIntoSceneInTutorial () {
		// Drops five coins, each worth Player.GetCoinValue(10), scattered around a point 1.5 above
		// the frog.
		for (int i = 0; i < 5; i++) {
			SceneRewardsController.Instance.DropSingleCoinReward(GestureCoin, 
			                                                                 Player.Instance.GetCoinValue(10), 
			                                                                 "TutorialCoin_" + i, 
			                                                                 FrogIk.Instance.transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 1.5f, UnityEngine.Random.Range(-0.2f, -0.5f)),
			                                                                 GestureCoin.transform.rotation);
		}
	}
	
	
	public void ThrowXpIntoSceneInTutorial () {
			SceneRewardsController.Instance.DropSingleXpReward(TutorialXpStar, 
			                                                   "TutorialStarXp", 
			                                                   FrogIk.Instance.transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 1.5f, 0.2f),
			                                                   TutorialXpStar.transform.rotation);
	}
	
	
	private void ThrowFunBallsIntoScene (Enums.Gesture gesture) {
		// Only one mini ball is created, carrying the whole FunGain count; it is placed under the
		// world GUI spawn panel and tracked in a new funBalls list.
		funBalls = new ArrayList();
		int funCoins = GetGestureFunReward(gesture);
		if (funCoins > 0) {
			GameObject funBall = (GameObject) Instantiate(HappyBallMiniPrefab, FrogIk.Instance.transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 1.9f, UnityEngine.Random.Range(0.0f, 0.4f)), HappyBallMiniPrefab.transform.rotation);
			funBall.name = "mini_" + 0;
			funBall.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
			funBalls.Add(funBall);
			funBall.GetComponent<HappyBallMiniHandler>().ThrowHappyMiniBallsIntoScene(funCoins, -1, true);
		}
	}

	
	private void ResetLiftUpParam() {
		liftUpFromTheBeginning = false;
	}
	
	
	private bool IsGestureRewardAvailable (Enums.Gesture gesture) {
		foreach(GestureFeedback gestureFeedback in gestureFeedbacks) {
			if(gestureFeedback.Gesture == gesture) {
				// Only the first matching entry is consulted; a gesture with no entry is never
				// rewarded.
				return gestureFeedback.IsGestureRewardPossible();
			}
		}

		return false;
	}

	
	private GestureFeedback GetGestureFeedbackOfType (Enums.Gesture gesture) {
		foreach(GestureFeedback gestureFeedback in gestureFeedbacks) {
			if(gestureFeedback.Gesture == gesture) {
				return gestureFeedback;
			}
		}
		
		return null;
	}
	
	
	private int GetGestureCoinReward (Enums.Gesture gesture) {
		GestureFeedback gestFeed = GetGestureFeedbackOfType(gesture);
		// Returns 0 when the gesture has no entry; the same holds for the fun and energy lookups
		// below.
		return gestFeed == null ? 0 : gestFeed.GetGestureReward().CoinGain;
	}


	private int GetGestureFunReward (Enums.Gesture gesture) {
		GestureFeedback gestFeed = GetGestureFeedbackOfType(gesture);
		return gestFeed == null ? 0 : gestFeed.GetGestureReward().FunGain;
	}


	private int GetGestureEnergyLost (Enums.Gesture gesture) {
		GestureFeedback gestFeed = GetGestureFeedbackOfType(gesture);
		return gestFeed == null ? 0 : gestFeed.GetGestureReward().EnergyLoss;
	}


	[ContextMenu("Set all Gestures Available")]
	public void SetAllGestureFeedbacksToPossible() {
		foreach(GestureFeedback gestureFeedback in gestureFeedbacks) {
			gestureFeedback.SetGestureAvailable();
		}
		feedbackCoinLiftUpCounter = 0;
	}
	
	
	private void IncreaseRewardPayoutCounter (Enums.Gesture gesture) {
		foreach(GestureFeedback gestureFeedback in gestureFeedbacks) {
			if(gestureFeedback.Gesture == gesture) {
				gestureFeedback.IncreaseRewardPayoutCounter();
				return;
			}
		}
	}
	
	
	/// <summary>
	/// Called at the start of LoadValues, before the list is cleared and rebuilt from XML.
	/// </summary>
	private void SetAllFeedbackBoolParamsFalse () {
		foreach(GestureFeedback gestureFeedback in gestureFeedbacks) {
			gestureFeedback.SetGestureUnAvailable();
		}
		
		canCoinLiftUp = false;
	}
	
	
	public int GetNumberOfUndoneGestures () {
		// Counts the entries that can still pay out in the current period.
		return gestureFeedbacks.Count(gestureFeedback => gestureFeedback.IsGestureRewardPossible());
	}
	
	#region ISaveController Members
	public void SaveValues () {
		// Writes a JSON object with four fields to the "Gestures" key in PlayerPrefs: per-gesture
		// usage, the lift-up counter, the daytime as an int, and lastCoinTime as a Unix timestamp.
		// LoadValues reads back the same field names.
		JSONObject gestureGainList = new JSONObject(JSONObject.Type.OBJECT);

		gestureGainList.AddField("GestureFeedback", GetGestureFeedbackUserValuesAsJsonArray());
		gestureGainList.AddField("lift_up_param", SaveFeedbackLiftUpCoins());
		gestureGainList.AddField("daytime", SaveFeedbackDaytime());
		gestureGainList.AddField("time", Helpers.UnixTimestampFromDateTime(SaveFeedbackDateTime()));
		
		PlayerPrefs.SetString("Gestures", gestureGainList.ToString());

	}


	public void LoadValues (bool afterPause = false) {
		// The XML has to be parsed before the saved usage is applied, because
		// UpdateGestureFeedback only changes entries that already exist in the list.
		SetAllFeedbackBoolParamsFalse();
		ParseGestureFeedbackXml();
		
		string savedJson = PlayerPrefs.GetString("Gestures", string.Empty);
		// On a first run there is nothing to restore, and the method returns before any daytime or
		// timer check.
		if (string.IsNullOrEmpty(savedJson)) {
			DebugController.Log("No saved values for gestures available!");
			return;
		}
		
		JSONObject json = new JSONObject(savedJson, -2, false,false);
		
		JSONObject gestureGains = json.GetField("GestureFeedback");
		if (gestureGains != null) {
			for(int i = 0; i < gestureGains.list.Count; i++) {
				JSONObject gestureGain = gestureGains.list[i];
				// An entry is applied only if all three fields are present; the default values set
				// here are overwritten or discarded.
				bool isError = false;
				Enums.Gesture gesture = Enums.Gesture.FallDownBack; 
				Enums.DayTime lastUsedDayTime = Enums.DayTime.Morning;
				int usedRewardPayoutsPerDaytime = 0;
				
				JSONObject jsonGesture = gestureGain.GetField("Gesture");
				if (jsonGesture != null) {
					gesture = (Enums.Gesture)(int)jsonGesture.n;
				} else {
					DebugController.LogWarning("Unable to parse 'gesture'");
					isError = true;
				}
				
				JSONObject jsonLastUsedDayTime = gestureGain.GetField("LastUsedDayTime");
				if (jsonLastUsedDayTime != null) {
					lastUsedDayTime = (Enums.DayTime)(int)jsonLastUsedDayTime.n;
				} else {
					DebugController.LogWarning("Unable to parse 'LastUsedDayTime'");
					isError = true;
				}
				
				JSONObject jsonUsedRewardPayoutsPerDaytime = gestureGain.GetField("UsedRewardPayoutsPerDayTime");
				if (jsonUsedRewardPayoutsPerDaytime != null) {
					usedRewardPayoutsPerDaytime = (int)jsonUsedRewardPayoutsPerDaytime.n;
				} else {
					DebugController.LogWarning("Unable to parse 'UsedRewardPayoutsPerDayTime'");
					isError = true;
				}
				
				if(!isError) {
					UpdateGestureFeedback(gesture, lastUsedDayTime, usedRewardPayoutsPerDaytime);
				} else {
					DebugController.LogWarning("Error while reading save of gesture out of json:\n"+ gestureGains.list[i].ToString());
				}
			}
		}
		
		JSONObject liftUp_param = json.GetField("lift_up_param");
		if(liftUp_param != null) {
			LoadFeedbackLiftUpCoins((int)liftUp_param.n);
		}
		
		JSONObject daytime = json.GetField("daytime");
		if(daytime != null) {
			int daytimeInt = (int)daytime.n;
			actualDaytime = (Enums.DayTime)daytimeInt;
			newDaytime = DaytimeController.Instance.CurrentDaytime(); // used to check if we are in another daytime as the one before
			// If the saved daytime differs from the current one, all gestures are made rewardable
			// again at once, before the date check below runs.
			if (newDaytime != actualDaytime) {
				actualDaytime = newDaytime;				
				SetAllGestureFeedbacksToPossible();
			}
			timer = 0;
		}
		
		JSONObject jsonTime = json.GetField("time");
		if(jsonTime != null) {
			lastCoinTime = Helpers.TimeFromUnixTimestamp((int)jsonTime.n);
		}

		// Runs after lastCoinTime has been restored, so that a date change since the last session
		// is caught at once.
		CheckForGestureTimerReset();
	}
	
	
	private void ParseGestureFeedbackXml () {
		gestureFeedbacks.Clear();
		
		TextAsset gestureFeedbackTxt = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "GestureFeedback");
		// The balancing asset supplied by LaunchController takes priority; the Inspector asset is
		// used only when that lookup returns null.
		if(gestureFeedbackTxt == null) { // use default asset from balancing folder of the launcher
			gestureFeedbackTxt = DefaultGestureFeedbackTextAsset;
		}
		
		if (gestureFeedbackTxt != null) {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(gestureFeedbackTxt.text);
			
			// Walks the document's top-level nodes, since any of them might be the "Gestures"
			// element. Each child of that element is parsed, and null results are skipped.
			XmlNodeList gestureFeedbackNodes = doc.ChildNodes;
			if(gestureFeedbackNodes.Count <= 0) {
				return;
			}
			
			for(int i = 0; i < gestureFeedbackNodes.Count; i++) {
				XmlNode rootNode = gestureFeedbackNodes.Item(i);
				
				if(rootNode != null && rootNode.Name.Equals("Gestures")) {
					if(rootNode.HasChildNodes) {
						foreach(XmlNode gestureFeedbackNode in rootNode.ChildNodes) {
							GestureFeedback gestureFeedback = GestureFeedback.ParseGestureFeedbackNode(gestureFeedbackNode);
							if(gestureFeedback != null) {
								gestureFeedbacks.Add(gestureFeedback);	
							}
						}
					} else {
						DebugController.LogWarning("Found Gestures node, but has no child-nodes, unable to parse!");
					}
				}
			}
		}
	}
	
	public void PlayFingerAnimationForGesture (Enums.Gesture gesture, bool hideOldFinger = true, bool isRepeating = false) {
		
		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.zero;
		iTween.LoopType loop = iTween.LoopType.none;
		bool startTween = true;
		// Looks up the object tagged "Player" on every call; this call throws if no such object
		// exists.
		Transform frog = GameObject.FindGameObjectWithTag("Player").transform;
		isAnimationLooped = isRepeating;
		animationToLoop = gesture;
		
		// Offsets are relative to the frog's x and y, with z set to the camera depth. Gestures not
		// listed here leave start and end at zero. Poke has no end point because its finger is not
		// tweened.
		switch(gesture) {
			case Enums.Gesture.SwipeBodyLeftRight1:
			case Enums.Gesture.SwipeBodyLeftRight2:
			case Enums.Gesture.SwipeBodyLeftRight3:
				start = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(-0.7f, 0.4f, -5.7f);
				end = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(0.7f, 0.4f, -5.7f);
				break;
			case Enums.Gesture.PullFeetAway:
				start = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(-0.7f, 0.1f, -5.7f);
				end = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(0.7f, 0.1f, -5.7f);
				break;
			case Enums.Gesture.LiftUp:
			case Enums.Gesture.FallDownBack:
				start = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(0.0f, 0.6f, -6.0f);
				end = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(0.0f, 2.0f, -6.0f);
				break;
			case Enums.Gesture.Tickle:
				Vector3 tutorNegativeOffset = new Vector3(0.0f, 0.2f, 0.0f);
				// During the first tutorial checkpoint, the tickle hint is shifted 0.2 upward.
				if(FirstThreeMinutesController.Instance.CurrentCheckPoint > 1) {
					tutorNegativeOffset = Vector3.zero;
				}
				start = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(-0.15f, 0.1f, -5.7f) + tutorNegativeOffset;
				end = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(0.15f, 0.2f, -5.7f) + tutorNegativeOffset;
				loop = iTween.LoopType.pingPong;
				break;
			case Enums.Gesture.Poke:
				start = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(-0.05f, 0.6f, -5.7f);
				startTween = false;
				break;
			case Enums.Gesture.Pet:
				start = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(-0.05f, 1.0f, -5.7f);
				end = new Vector3(frog.position.x, frog.position.y, 0.0f) + new Vector3(0.08f, 1.1f, -5.7f);
				loop = iTween.LoopType.pingPong;
				break;
		}
		
		// Only end is converted: first from world position to viewport, then scaled to pixels.
		// Example: viewport x 0.5 with a width factor of 1 on a 1080-pixel screen gives 540. The
		// tween uses this value as a local position; start is passed unchanged.
		Vector3 viewPort = Camera.main.WorldToViewportPoint(end);
		viewPort.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
		viewPort.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
		viewPort.z = 0.0f;
		end = viewPort;
		// The enumerator is stored before it starts so that it can be stopped later.
		taskPlayFingerAnimation = PlayFingerAnimation(start, end, startTween, loop, hideOldFinger);
		StartCoroutine(taskPlayFingerAnimation);
	}
	

	private IEnumerator PlayFingerAnimation (Vector3 start, Vector3 end, bool startTween, iTween.LoopType loopType, bool hideOldFinger = true) {
		
		if(FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint == 4) {
			// Arms the tap check in Update while the hint for tutorial checkpoint 4 is running.
			checkForTutorialTickle = true;
		}
		
		// Waits one second before showing the finger.
		yield return new WaitForSeconds(1.0f);
		if(hideOldFinger) {
			FingerAnimationController.Instance.RemoveFingerAnimation();
		}
		finger = FingerAnimationController.Instance.InitFingerForGestures(start, startTween);
		
		
		 if(startTween) {
			showFingerGesture = true;
			float time;
			// A ping-pong tween moves for 0.5 seconds per leg and runs for 3 seconds, which is six
			// legs. A one-way tween runs once for 2 seconds. After that the finger is hidden.
			if(loopType == iTween.LoopType.pingPong) {
				time = 0.5f;
			} else {
				time = 2.0f;
			}
			iTween.MoveTo(finger, iTween.Hash("position", end, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", loopType, "time", time));
			
			if(loopType == iTween.LoopType.pingPong) {
				yield return new WaitForSeconds(time * 6);
			} else {
				yield return new WaitForSeconds(time);
			}
			
			HideGestureFinger();
		} else {
			// A finger that is not tweened (Poke) is hidden after 3 seconds.
			Invoke("HideGestureFinger", 3.0f);
		}
	}
	
	
	private void HideGestureFinger () {
		showFingerGesture = false;
		if(finger) {
			iTween.Stop(finger);
			finger.SetActive(false);
		}
		
		if(FirstThreeMinutesController.Instance.IsInTutorial()) {
			// During the tutorial, hiding the finger starts the same hint again, so the hint keeps
			// repeating until its coroutine is stopped. Outside the tutorial, the finger animation
			// is removed.
			PlayFingerAnimationForGesture(animationToLoop, true, isAnimationLooped);
		} else {
			FingerAnimationController.Instance.RemoveFingerAnimation();
		}
	}
	
	public void SerializeValues (ref JSONObject json) {
		// Exports the raw saved JSON string, URL-escaped, without reading the in-memory list. The
		// in-memory state has to be written by SaveValues first.
		json.AddField("Gestures", WWW.EscapeURL(PlayerPrefs.GetString("Gestures", string.Empty)));
	}


	public void DeserializeValues (JSONObject json) {
		if (json.HasField("Gestures")) {
			// Only writes PlayerPrefs; the new values take effect the next time LoadValues runs.
			PlayerPrefs.SetString("Gestures", WWW.UnEscapeURL(json.GetField("Gestures").str));
		}
	}

	#endregion
	
	private JSONObject GetGestureFeedbackUserValuesAsJsonArray () {
		JSONObject gestureFeedback = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach(GestureFeedback gestFeeback in gestureFeedbacks) {
			JSONObject gestureFeedbackUserData = new JSONObject(JSONObject.Type.OBJECT);
			gestureFeedbackUserData.AddField("Gesture", (int)gestFeeback.Gesture);
			gestureFeedbackUserData.AddField("LastUsedDayTime", (int)gestFeeback.LastUsedDayTime);
			gestureFeedbackUserData.AddField("UsedRewardPayoutsPerDayTime", gestFeeback.UsedRewardPayoutsPerDayTime);
			gestureFeedback.Add(gestureFeedbackUserData);
		}
		
		return gestureFeedback;
	}
	
	
	private void UpdateGestureFeedback (Enums.Gesture gesture, Enums.DayTime lastUsedDayTime, int usedRewardPayoutsPerDayTime) {
		// Saved entries whose gesture is no longer in the XML are ignored.
		foreach(GestureFeedback gestFeeedback  in gestureFeedbacks) {
			if(gestFeeedback.Gesture == gesture) {
				gestFeeedback.LastUsedDayTime = lastUsedDayTime;
				gestFeeedback.UsedRewardPayoutsPerDayTime = usedRewardPayoutsPerDayTime;
				return;
			}
		}
	}
	public int SaveFeedbackLiftUpCoins() {
		return feedbackCoinLiftUpCounter;
	}
	
	public void LoadFeedbackLiftUpCoins(int coins) {
		feedbackCoinLiftUpCounter = coins;
	}

	public int SaveFeedbackDaytime() {
		// Stored as the enum's integer value; LoadValues casts it back the same way.
		return (int)actualDaytime;
	}
	
	public DateTime SaveFeedbackDateTime () {
		return lastCoinTime;
	}
}
