/*
 * Runs a skateboard mini-game in which the frog rides a board, charges a jump with a one-finger
 * touch, jumps on release and steers left or right to catch flies while dodging bees. Update
 * dispatches on playState (roll-in and roll-out, tutorial and countdown, play, miss, pause, stop).
 * In Play it also dispatches on jumpState (Idle, Charging, Jumping, Falling, with Eating
 * alongside). Invoke timers and coroutines move these states forward. InitNewFlyObject picks a
 * pattern by Level and builds a pattern object holding fly and bee objects. IncreaseHitCounter and
 * IncreaseMissCounter drive scoring, Level and the stop after three misses. StartGame must run
 * first, because it captures the start positions, wheels, environment and weather references the
 * rest reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MG5_Manager : MiniGameManager
{
	/// <summary>
	/// Category of a caught fly, chosen in IncreaseHitCounter from the fly object's name;
	/// HitFlyType uses it only to pick the bonus message.
	/// </summary>
	private enum FlyType
	{
		Normal,
		Big,
		Special,
		Coin,
		Crouch
	}

	/// <summary>
	/// Jump phase read every frame in Play. Charging starts on a one-finger touch and Jumping on
	/// release. Falling follows jumpingTimer seconds later via Invoke, and
	/// TranslateFrogToStartPosition returns the frog to Idle on landing.
	/// </summary>
	public enum JumpState
	{
		Idle,
		Charging,
		Jumping,
		Eating,
		Falling
	}

	/// <summary>
	/// Top-level phase. Init covers the board rolling in and, on exit, rolling out. InitTimer
	/// covers the tutorial and the pre-game countdown. Stop is entered on the third counted miss.
	/// </summary>
	public enum PlayState
	{
		Init,
		InitTimer,
		Play,
		Miss,
		Pause,
		Stop
	}

	/// <summary>
	/// Assigned in Awake, so it points at whichever instance woke last.
	/// </summary>
	public static MG5_Manager Instance;

	public GameObject Fly;
	public GameObject FlyWithCoin;
	public GameObject FlyWithCoinBag;
	public GameObject FlyForSpecialMode;
	public GameObject FlyBig;
	public GameObject FlyBad;
	public GameObject Skateboard;

	/// <summary>
	/// Clip names handed to SoundController. The jump and land lists are indexed with a random
	/// entry on every jump and landing, so they must not be empty.
	/// </summary>
	public string AudioClipSkateboardRollIn;
	public List<string> AudiClipSkateboardJump;
	public List<string> AudiClipSkateboardLand;
	public List<string> AudiClipFrogLand;
	
	public GameObject FxJump;
	/// <summary>
	/// Jump effect instance, parented to the body effector so it follows the frog. It is destroyed
	/// when falling starts, on Stop, at roll-out and at exit.
	/// </summary>
	private GameObject fxJumpObject;
	
	private GameObject flyObject;

	private Vector2 touchPosition;
	
	private float touchInWorldPositionX;
	private float oldTouchInWorldPositionX;

	private float yStartTouchPos;
	
	/// <summary>
	/// Captured once on the first StartGame. Mounting and landing put the frog at this y plus
	/// skateboardHeight, and dismounting puts it back at this y.
	/// </summary>
	private Vector3 frogStartPosition;
	private Vector3 bodyEffectorStartPosition;

	private float oldDeltaX;

	/// <summary>
	/// Board position at the first StartGame; the board lerps back here when it rolls out of the
	/// scene.
	/// </summary>
	private Vector3 skateBoardPosition;

	/// <summary>
	/// Number of full flips left in the current board spin. RotateSkateboard takes one off per
	/// completed 360 degrees and stops at exactly zero.
	/// </summary>
	private float skateboardRotationCounter;
	private ArrayList skateBoardWheels;

	private int missCounter;
	private int hitCounter;

	/// <summary>
	/// Height the frog rides above the ground. It is added to the frog and effector heights while
	/// mounted and also serves as the landing threshold in FrogIsFalling.
	/// </summary>
	private float skateboardHeight = 0.15f;

	/// <summary>
	/// Set per Level in InitNewFlyObject and subtracted from longWaitingTime. It is also exposed
	/// through LevelAccelerator.
	/// </summary>
	private float levelAccelerator;

	/// <summary>
	/// Fly spawn offset. InitFlyObject mirrors its x by flyDirection, so flies enter from the side
	/// opposite their travel.
	/// </summary>
	private Vector3 flyStartPosition = new Vector3(3f, 1.5f, -5.6f);

	private float fallingTimer;

	/// <summary>
	/// World y that FrogIsJumping lerps the body effector toward.
	/// </summary>
	private float jumpingHeight = 5.5f;

	/// <summary>
	/// Degrees left in the current flip, and the flip speed in degrees per second; a jump raises
	/// the speed to 1500.
	/// </summary>
	private float skateboardRotation = 360.0f;
	private float skateboardRotationSpeed = 45f;

	/// <summary>
	/// waitingTime is the time of the last pattern spawn. saveWaitingTime holds the seconds elapsed
	/// since then at pause. posSkateTime marks the start of a roll-in or roll-out.
	/// </summary>
	private float waitingTime;
	private float saveWaitingTime;
	private float posSkateTime;
	
	private bool initFrog;
	private bool initSkateboard;
	private bool waitingForNewFlyObjectInit;

	private bool frogOnSkateboard;
	private bool setSkateboardOutOfScreen;
	private bool frogIsFalling;
	private bool frogIsJumping;
	private bool eating;

	private bool moveSkateboardOut;

	private bool rotateSkateboard = true;
	
	private bool moveFrogAndSkateboardInTutorialInAir;
	private bool moveFrogAndSkateboardInTutorialNotInAir;
	
	private RaycastHit touchHit;
	
	/// <summary>
	/// counterForSpecialFly and counterToChangeFlyDirection are modulo intervals on flyCounter,
	/// randomised in ResetParams and widened when the two collide.
	/// </summary>
	private int counterForSpecialFly;
	private int counterToChangeFlyDirection;
	private int flyCounter;
	private int flyCounterInTutorial;
	private bool specialFlyModeIsActive;

	/// <summary>
	/// Either -1 or 1. It is negated when a direction change is due, and it sets the spawn side and
	/// the pattern's travel direction.
	/// </summary>
	private int flyDirection = -1;

	/// <summary>
	/// Seconds from take-off until Falling. It also scales the rise lerp and the fall step.
	/// </summary>
	private float jumpingTimer = 0.5f;
	/// <summary>
	/// Used by the tutorial coroutines as the delay between steps. InitNewFlyObject resets it to
	/// longWaitingTime minus levelAccelerator, for example 4.5 - 0.3 = 4.2 s at Level 2.
	/// </summary>
	private float waitingTimer = 3f;
	
	/// <summary>
	/// One-shot guard, so the mount animation and TranslateFrogOnSkateboard are triggered once per
	/// roll-in; PreExitMiniGame re-arms it.
	/// </summary>
	private bool jumpOnSkateboard = true;

	/// <summary>
	/// frogStillInAir is true from take-off to landing, so hits in between count toward a chain.
	/// frogStillInAirForMiss makes only the first miss count until landing or a new pattern.
	/// </summary>
	private bool frogStillInAir;
	private bool frogStillInAirForMiss;

	/// <summary>
	/// Countdown state: counterToShowCatchFlyIn counts patterns started since the last hit or miss,
	/// and the flag is set while ShowCatchFlyInCounter is running.
	/// </summary>
	private bool counterToCatchFlyInIsActive;
	private int counterToShowCatchFlyIn;

	private bool moveCamera;
	private float timeToMoveCamera;
	private bool cameraInTransition;
	private Vector3 targetAngels;

	/// <summary>
	/// Fall speed that grows each falling frame; FrogIsFalling resets it at the start of each fall.
	/// </summary>
	private float frogFallingAccelerator;
	
	/// <summary>
	/// The first StartGame does the full setup; later calls go to RestartGame.
	/// </summary>
	private bool firstStart = true;
	private bool frogCanTranslateByGestureInAir;

	/// <summary>
	/// Found by tag in StartGame. Steering past the edge spins them, and the start rotations are
	/// where ExitMiniGame tweens them back.
	/// </summary>
	private GameObject environment;
	private float environmentStartRotation;

	private GameObject weatherSystem;
	private float weatherSystemStartRotation;
	
	/// <summary>
	/// Base seconds per pattern before levelAccelerator is subtracted.
	/// </summary>
	private float longWaitingTime = 4.5f;
	
	public JumpState jumpState;
	public PlayState playState;
	
	private bool isInTutorialMode;
	/// <summary>
	/// Pattern most recently built by InitNewPattern.
	/// </summary>
	private GameObject actualPattern;
	/// <summary>
	/// Last value returned by GetNewPatternNumber, excluded from the next draw; -1 excludes
	/// nothing.
	/// </summary>
	private int lastPattern = -1;
	private int catchedFliesInAirCounter;
	/// <summary>
	/// Signed degrees the environment has been turned by steering, summed across the round for the
	/// around-the-world task.
	/// </summary>
	private float rotationCounter;
	/// <summary>
	/// Reset to 1 on every TranslateFrogAndSkateboard call. It holds 0.5 or 1.5 only while the
	/// touch is past the edge, and is read through RotationAccelerator.
	/// </summary>
	private float rotationAccelerator = 1.0f;

	private void Awake()
	{
		Instance = this;
	}

	private void Update()
	{
		switch (playState)
		{
			case PlayState.Init:
				// Roll-in waits until the frog has left idle (not even in transition back to it).
				// It then arms the 2.5 s board movement below by clearing initSkateboard.
				if(!initFrog)
				{
					// Waits until the frog has left idle, i.e. a mini-game start animation has
					// begun, before starting the roll-in timer and its sound.
					if(!AnimatorController.Instance.IsInIdleState() && !AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.IdleState))
					{
						SoundController.Instance.PlayOneShot(AudioClipSkateboardRollIn, SoundController.SoundLayer.Fx);
						initFrog = true;
						initSkateboard = false;
						posSkateTime = Time.time;
					}
				}
				
				// initSkateboard is false only during the 2.5 s roll-in; StartGame sets it true so
				// nothing moves before initFrog fires.
				if(!initSkateboard)
				{
					if(Time.time - posSkateTime < 2.5f)
					{
						MoveSkateBoardAndFrog(true);
					}
					else
					{
						initSkateboard = true;
						
						// Enters the tutorial if StartGame forced it (high score below 200) or the
						// preference flag was never written. The flag is written here, so the
						// second condition holds only once.
						if(isInTutorialMode || PlayerPrefs.GetInt("TutorialSkateboardSeen", 0) == 0)
						{
							PlayerPrefs.SetInt("TutorialSkateboardSeen", 1);
							
							isInTutorialMode = true;

							MinigameUiEffects.Instance.ShowTutorialStartMessage(3f);
							Invoke("StartTutorial", 3f);
							
							FrogIk.Instance.SetFrogCollider(true);
						}
						else 
						{
							InitGameStart();
						}
					}
				}
				
				// Set by RotateEnvironmentAndWeatherSystemToInitPosition on exit; the dismount and
				// roll-out run for 2 s from posSkateTime.
				if(setSkateboardOutOfScreen)
				{
					if(Time.time - posSkateTime < 2f)
					{
						MoveSkateBoardAndFrog(false);
					}
					else
					{
						setSkateboardOutOfScreen = false;
						
						// If the frog is still more than 0.01 above ground, it is dropped by the
						// board height before it walks back to x 0.
						if(AnimationController.Instance.DistToGround > 0.01f)
						{
							FrogIk.Instance.transform.Translate(0f, -skateboardHeight, 0f);
						}
						
						AnimationController.Instance.PlayJumpGame(false); // Jump stop and walk back
						FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
						Walker.Instance.WalkToPoint(0f, Enums.LockMode.Unlocked);
						
						PreExitMiniGame();
					}					
				}
				break;
			
			case PlayState.InitTimer:
				// In the tutorial no touch input is read. The coroutines set jumpState, and this
				// block replays the jump phases while the finger sprite follows the frog.
				if(isInTutorialMode)
				{
					Vector3 pos = Camera.main.WorldToViewportPoint(FrogIk.Instance.transform.position);
					
					// Converts the viewport fraction to UI units; the +50 sits inside the
					// multiplier, so it scales with the fraction. Example: viewport x 0.5, factor
					// 1, width 1000 gives 0.5 * 1050 = 525.
					pos.x *= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width) + 50f;
					pos.y *= (UIHelper.Instance.GetHeightOffsetFactor() * Screen.height) + 50f; 
					pos.z = 0; 

					if(FingerAnimationController.Instance.GetFingerInstance())
					{
						FingerAnimationController.Instance.GetFingerInstance().transform.localPosition = pos;
					}
					
					switch (jumpState)
					{
						case MG5_Manager.JumpState.Jumping:
							frogIsFalling = false;
							eating = false;
							RotateSkateboard();
							FrogIsJumping();
							break;
						
						case MG5_Manager.JumpState.Eating:
							if(!eating)
							{
								eating = true;
								Invoke("StopEating", 0.8f);
							}
							RotateSkateboard();
					
							if(frogIsJumping)
								FrogIsJumping();
							else
								FrogIsFalling();
							break;
					
						case MG5_Manager.JumpState.Falling:
							if(fxJumpObject)
							{
								Destroy(fxJumpObject);
							}
							
							FrogIsFalling();
							
							RotateSkateboard();
							FrogIk.Instance.SetIkModeTo(Enums.IkModes.Struggle);
							AnimationController.Instance.JumpFall();
							break;
					}
				}
				
				// Tutorial crouch step. Frog and board ease toward x 0, closing a deltaTime*2
				// share of the gap each frame, while the finger tracks the board with the second
				// pointer sprite.
				if(moveFrogAndSkateboardInTutorialNotInAir)
				{
					FrogIk.Instance.transform.transform.position = Vector3.Lerp(FrogIk.Instance.transform.transform.position, new Vector3(0f, FrogIk.Instance.transform.transform.position.y, FrogIk.Instance.transform.transform.position.z), Time.deltaTime * 2f);
					Skateboard.transform.position = Vector3.Lerp(Skateboard.transform.position, new Vector3(0f, Skateboard.transform.position.y, Skateboard.transform.position.z), Time.deltaTime * 2f);
					
					Vector3 pos = Camera.main.WorldToViewportPoint(Skateboard.transform.position);
					pos.x *= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width) + 50f;
					pos.y *= (UIHelper.Instance.GetHeightOffsetFactor() * Screen.height) + 50f; 
					pos.z = 0; 
					
					if(FingerAnimationController.Instance.GetFingerInstance() != null)
					{
						FingerAnimationController.Instance.GetFingerInstance().transform.localPosition = pos;
						
						UISprite finger = FingerAnimationController.Instance.GetFingerInstance().GetComponentInChildren<UISprite>();
						
						if(finger)
						{
							finger.spriteName = "iconPointer02";
						}
					}
				}
				
				// Tutorial in-air step: the body effector (not the frog root) and the board ease
				// toward x 0.8 the same way.
				if(moveFrogAndSkateboardInTutorialInAir)
				{
					FrogIk.Instance.IkBodyparts.Body.Effector.position = Vector3.Lerp(FrogIk.Instance.IkBodyparts.Body.Effector.position, new Vector3(0.8f, FrogIk.Instance.IkBodyparts.Body.Effector.position.y, FrogIk.Instance.IkBodyparts.Body.Effector.position.z), Time.deltaTime * 2f);
					Skateboard.transform.position = Vector3.Lerp(Skateboard.transform.position, new Vector3(0.8f, Skateboard.transform.position.y, Skateboard.transform.position.z), Time.deltaTime * 2f);
					
					Vector3 pos = Camera.main.WorldToViewportPoint(Skateboard.transform.position);
					pos.x *= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width) + 50f;
					pos.y *= (UIHelper.Instance.GetHeightOffsetFactor() * Screen.height) + 50f; 
					pos.z = 0;
					
					if(FingerAnimationController.Instance.GetFingerInstance() != null)
					{
						FingerAnimationController.Instance.GetFingerInstance().transform.localPosition = pos;
						
						UISprite finger = FingerAnimationController.Instance.GetFingerInstance().GetComponentInChildren<UISprite>();
						
						if(finger)
						{
							finger.spriteName = "iconPointer02";
						}
					}
				}
				break;
			
			case PlayState.Play:
				// The flag is set from outside through the setter. A destroyed Unity object
				// compares equal to null, so the next pattern spawns only while actualPattern
				// still exists.
				if(waitingForNewFlyObjectInit)
				{
					if(actualPattern != null)
					{
						waitingForNewFlyObjectInit = false;
						InitNewFlyObject();
					}
				}

				RotateFrogAndSkateboardDependingOnPosition();
				
				switch (jumpState)
				{
					case MG5_Manager.JumpState.Idle:
						FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
						
						// Exactly one touch starts charging; two or more touches leave the frog
						// idle.
						if(Input.touchCount == 1)
						{
							jumpState = MG5_Manager.JumpState.Charging;
							AnimationController.Instance.JumpCharge(true);
						}
						
						break;

					case MG5_Manager.JumpState.Charging:
						// Release is read through mouse button 0, which Unity raises for the first
						// touch while touch-to-mouse simulation is on (its default). Until
						// release, the frog and board follow the finger at on-board speed.
						if(Input.GetMouseButtonUp(0))
						{
							jumpState = MG5_Manager.JumpState.Jumping;
							
							rotateSkateboard = true;
							// Two flips at 1500 degrees per second take about 0.48 s, close to the
							// 0.5 s jumpingTimer.
							skateboardRotationCounter = 2.0f;
							skateboardRotationSpeed = 1500f;

							frogStillInAir = true;
							
							TaskQuestController.Instance.CheckTask(TaskType.SkateboardJump, 0, 1);

							frogIsJumping = false;

							FrogIk.Instance.SetIkModeTo(Enums.IkModes.Struggle);
							FrogIk.Instance.IkBodyparts.Body.Effector.transform.localEulerAngles = new Vector3(FrogIk.Instance.IkBodyparts.Body.Effector.transform.localEulerAngles.x, 180f, FrogIk.Instance.IkBodyparts.Body.Effector.transform.localEulerAngles.z);

							AnimationController.Instance.JumpStart();
							
							SoundController.Instance.PlayOneShot(AudiClipSkateboardJump[UnityEngine.Random.Range(0, AudiClipSkateboardJump.Count)], SoundController.SoundLayer.Fx);
							
							fxJumpObject = Instantiate(FxJump, FrogIk.Instance.transform.position, FxJump.transform.rotation) as GameObject;
							fxJumpObject.transform.parent = FrogIk.Instance.IkBodyparts.Body.Effector;
							
							TranslateFrogAndSkateboard(true);
						}
						else
						{
							TranslateFrogAndSkateboard(true);
						}
						break;

					// frogIsFalling is cleared here, so the next fall restarts its acceleration
					// from zero.
					case MG5_Manager.JumpState.Jumping:
						frogIsFalling = false;
						eating = false;
						RotateSkateboard();
						FrogIsJumping();
						TranslateFrogAndSkateboard(false);
						break;
					
					// StopEating is scheduled once per Eating entry. The frog keeps rising or
					// falling, depending on which phase it was in when eating began.
					case MG5_Manager.JumpState.Eating:
						if(!eating)
						{
							eating = true;
							Invoke("StopEating", 0.8f);
						}
						RotateSkateboard();
					
						if(frogIsJumping)
							FrogIsJumping();
						else
							FrogIsFalling();
						TranslateFrogAndSkateboard(false);
						break;
					
					case MG5_Manager.JumpState.Falling:
						if(fxJumpObject)
						{
							Destroy(fxJumpObject);
						}
						FrogIsFalling();
						
						RotateSkateboard();
						TranslateFrogAndSkateboard(false);
						FrogIk.Instance.SetIkModeTo(Enums.IkModes.Struggle);
						AnimationController.Instance.JumpFall();
						break;
				}
				break;
			
			// Miss and Pause read no input; CheckIfFrogIsLifted moves the frog out of charging or
			// mid-air states so it ends up landed.
			case PlayState.Miss:
				RotateSkateboard();
				CheckIfFrogIsLifted();
				RotateFrogAndSkateboardDependingOnPosition();
				break;
		
			case PlayState.Pause:
				RotateSkateboard();
				CheckIfFrogIsLifted();
				RotateFrogAndSkateboardDependingOnPosition();
				break;
			
			// Runs every frame after the third miss: the game timer stays paused and any remaining
			// patterns and FxFly objects are destroyed each frame.
			case PlayState.Stop:
				if(fxJumpObject)
				{
					Destroy(fxJumpObject);
				}
				
				MiniGameController.Instance.ResumeTimer(false, false);
				
				DeleteAllFlyObjects();
				RotateSkateboard();
				CheckIfFrogIsLifted();
				RotateFrogAndSkateboardDependingOnPosition();
				break;
		}
	}

	/// <summary>
	/// Starts the countdown. PlayState.Play is only set later, by ResetParams through StartNewRound
	/// or by ResumeGame.
	/// </summary>
	public void InitGameStart()
	{
		playState = PlayState.InitTimer;
		
		MiniGameController.Instance.StartMiniGameCounter();
		
		initSkateboard = true;
	}
	
	/// <summary>
	/// Called every frame in Miss, Pause and Stop. Charging is cancelled at once, Eating and
	/// Jumping hand off through delayed Invoke calls, and Falling keeps descending until landing
	/// sets Idle.
	/// </summary>
	private void CheckIfFrogIsLifted()
	{
		if(jumpState == MG5_Manager.JumpState.Charging)
		{
			jumpState = MG5_Manager.JumpState.Idle;
			AnimationController.Instance.JumpCharge(false);
		}
		else if(jumpState == MG5_Manager.JumpState.Eating)
		{
			Invoke("StopEating", 0.333f);
		}
		else if(jumpState == MG5_Manager.JumpState.Jumping)
		{
			Invoke("FrogIsFalling", 0.3f);
		}
		else if(jumpState == MG5_Manager.JumpState.Falling)
		{
			FrogIsFalling();
		}
	}
	
	/// <summary>
	/// Flip loop. At 1500 degrees per second and a 0.02 s frame, each frame turns 30 degrees, so
	/// one flip takes 12 frames. The frame that finishes a flip turns 0 and resets to 360, so
	/// overshoot is not carried over. When the counter reaches zero the board snaps to identity
	/// rotation and spinning stops.
	/// </summary>
	private void RotateSkateboard()
	{
		if(rotateSkateboard)
		{
			if(skateboardRotationCounter != 0)
			{
				float rotateAmount = skateboardRotationSpeed * Time.deltaTime;
				
				if(skateboardRotation > 0)
				{
					skateboardRotation -= rotateAmount;
				}
				else
				{
					skateboardRotationCounter -= 1;
					rotateAmount = 0;
					
					skateboardRotation = 360.0f;
				}
				
				Skateboard.transform.Rotate(rotateAmount, 0.0f, 0.0f);
			}
			else
			{
				rotateSkateboard = false;
				Skateboard.transform.rotation = new Quaternion(0f, 0f, 0f, 1f);
			}
		}
	}
	
	/// <summary>
	/// The first call of a jump schedules the switch to Falling. Each frame the effector then
	/// closes a deltaTime*0.5*6 = 3*deltaTime share of the gap to jumpingHeight, keeping its x and
	/// its start z.
	/// </summary>
	private void FrogIsJumping()
	{
		if(!frogIsJumping)
		{
			Invoke("ChangeStateToFallingAfterJumping", jumpingTimer);
			
			frogIsJumping = true;
		}
		
		FrogIk.Instance.IkBodyparts.Body.Effector.transform.position = Vector3.Lerp(FrogIk.Instance.IkBodyparts.Body.Effector.transform.position,
																				new Vector3(FrogIk.Instance.IkBodyparts.Body.Effector.transform.position.x, jumpingHeight, bodyEffectorStartPosition.z),
																				Time.deltaTime * jumpingTimer * 6f);
	}
	
	private void ChangeStateToFallingAfterJumping()
	{
		jumpState = MG5_Manager.JumpState.Falling;
		frogIsJumping = false;
	}
	
	/// <summary>
	/// Each falling frame adds 0.24*deltaTime to the accelerator and drops the effector by 0.5
	/// times it. After 1 s at 60 fps the accelerator is 0.24, so the drop is 0.12 per frame.
	/// Landing triggers once y is at or below the start height plus skateboardHeight.
	/// </summary>
	private void FrogIsFalling()
	{
		if(!frogIsFalling)
		{
			frogFallingAccelerator = 0f;
			
			frogIsFalling = true;
			AnimationController.Instance.JumpCharge(false);
			AnimationController.Instance.JumpFall();
		}
		
		Vector3 pos = FrogIk.Instance.IkBodyparts.Body.Effector.transform.position;
		
		if(pos.y > bodyEffectorStartPosition.y + skateboardHeight)
		{
			frogFallingAccelerator += 0.24f * Time.deltaTime;
			
			pos.y -= jumpingTimer * frogFallingAccelerator;
			FrogIk.Instance.IkBodyparts.Body.Effector.transform.position = pos;
		}
		else
		{
			TranslateFrogToStartPosition();
		}
	}
	
	/// <summary>
	/// Board yaw is 10 degrees per world unit of x, for example 14 degrees at the 1.4 edge. On the
	/// ground the whole frog turns to 180 plus that; in the air only the body effector turns.
	/// </summary>
	private void RotateFrogAndSkateboardDependingOnPosition()
	{
		float rotationAngelAmount = Skateboard.transform.position.x * 10;
		
		Vector3 tempAngels = Skateboard.transform.localEulerAngles;
		Skateboard.transform.localEulerAngles = new Vector3(tempAngels.x, rotationAngelAmount, tempAngels.z);
		
		if(jumpState != MG5_Manager.JumpState.Falling && jumpState != MG5_Manager.JumpState.Jumping && jumpState != MG5_Manager.JumpState.Eating)
		{
			tempAngels = FrogIk.Instance.transform.localEulerAngles;
			FrogIk.Instance.transform.localEulerAngles = new Vector3(tempAngels.x, 180f + rotationAngelAmount, tempAngels.z);

			FrogIk.Instance.IkBodyparts.Body.Effector.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		}
		else
		{
			FrogIk.Instance.IkBodyparts.Body.Effector.transform.localEulerAngles = new Vector3(0f, 180f + rotationAngelAmount, 0f);
		}
	}
	
	/// <summary>
	/// Maps the touch to a world x at the camera-to-frog depth. Inside ±1.4 the frog (the root on
	/// the board at speed 20, the effector in the air at speed 15) and the board lerp toward it.
	/// Past the edge the environment and weather spin instead.
	/// </summary>
	private void TranslateFrogAndSkateboard(bool frogIsOnSkateboard = false)
	{
		float speed = 20f;
		int rotationDirection = 1;

		if(!frogIsOnSkateboard)
			speed = 15f;
        
		rotationAccelerator = 1.0f;
		
		if(Input.touchCount == 1)
		{
			touchInWorldPositionX = Camera.main.ViewportToWorldPoint(new Vector3((Input.mousePosition.x / Screen.width), (Input.mousePosition.y / Screen.height), Helpers.VectorDistance(Camera.main.transform.position, FrogIk.Instance.transform.position))).x;
			
			if(touchInWorldPositionX > -1.4f && touchInWorldPositionX < 1.4f)
			{
				if(frogIsOnSkateboard)
				{
					FrogIk.Instance.transform.position = Vector3.Lerp(FrogIk.Instance.transform.position, new Vector3(touchInWorldPositionX, FrogIk.Instance.transform.position.y, FrogIk.Instance.transform.position.z), Time.deltaTime * speed);
				}
				else
				{	
					FrogIk.Instance.IkBodyparts.Body.Effector.position = Vector3.Lerp(FrogIk.Instance.IkBodyparts.Body.Effector.position, new Vector3(touchInWorldPositionX, FrogIk.Instance.IkBodyparts.Body.Effector.position.y, FrogIk.Instance.IkBodyparts.Body.Effector.position.z), Time.deltaTime * speed);
				}
				
				Skateboard.transform.position = Vector3.Lerp(Skateboard.transform.position, new Vector3(touchInWorldPositionX, Skateboard.transform.position.y, Skateboard.transform.position.z), Time.deltaTime * speed);
			}
			else
			{
				// Touch left of the band turns the world at +25 degrees per second, right of it at
				// -25. The accelerator is 1.5 when the turn runs against flyDirection's sign
				// pairing and 0.5 when it runs with it.
				if(touchInWorldPositionX < 0f)
				{
					rotationDirection = 25;
					
					if(flyDirection < 0)
					{
						rotationAccelerator = 0.5f;
					}
					else
					{
						rotationAccelerator = 1.5f;
					}
				}
				else
				{
					rotationDirection = -25;
					
					if(flyDirection < 0)
					{
						rotationAccelerator = 1.5f;
					}
					else
					{
						rotationAccelerator = 0.5f;
					}
				}
				
				environment.transform.Rotate(new Vector3(0f, 0f, Time.deltaTime * rotationDirection));
				weatherSystem.transform.Rotate(new Vector3(0f, Time.deltaTime * rotationDirection, 0f));
				
				// Both task checks run on every steering frame while the total stays past the
				// bound, and past 720 degrees both calls fire each frame.
				rotationCounter += Time.deltaTime * rotationDirection;
				
				if(Mathf.Abs(rotationCounter) > 360f)
				{
					TaskQuestController.Instance.CheckTask(TaskType.SkateboardAroundTheWorld, 0, 1);
				}
				
				if(Mathf.Abs(rotationCounter) > 720f)
				{
					TaskQuestController.Instance.CheckTask(TaskType.SkateboardAroundTheWorld, 0, 1);
				}
			}

			// deltaX is the touch's world-x change since the last touching frame, and every branch
			// spins each wheel 2000 degrees per unit. The old position is only updated while
			// touching, so the first frame of a new touch measures from where the last touch
			// ended.
			float deltaX = oldTouchInWorldPositionX - touchInWorldPositionX;
			
			for(int i = 0; i < skateBoardWheels.Count; i++)
			{
				if(rotationDirection == 1)
				{
					if(deltaX < oldDeltaX)
					{
						((Transform)skateBoardWheels[i]).Rotate(Vector3.up, deltaX * 2000f);
					}
					else
					{
						((Transform)skateBoardWheels[i]).Rotate(Vector3.up, deltaX * 2000f);
					}
				}
				else if(rotationDirection < 1)
				{
					((Transform)skateBoardWheels[i]).Rotate(Vector3.up, deltaX * 2000f);
				}
				else
				{
					((Transform)skateBoardWheels[i]).Rotate(Vector3.up, deltaX * 2000f);
				}
			}
			
			oldTouchInWorldPositionX = touchInWorldPositionX;
		}
	}
	
	/// <summary>
	/// Landing: clears the air flags and the chain, then snaps the effector and the frog root to
	/// the on-board heights. The effector's current x is kept, so the frog lands where it was
	/// steered.
	/// </summary>
	private void TranslateFrogToStartPosition()
	{
        frogStillInAir = false;
		frogStillInAirForMiss = false;
		catchedFliesInAirCounter = 0;
		
		SoundController.Instance.PlayOneShot(AudiClipSkateboardLand[UnityEngine.Random.Range(0, AudiClipSkateboardLand.Count)], SoundController.SoundLayer.Fx);
		
		FrogIk.Instance.IkBodyparts.Body.Effector.position = new Vector3(FrogIk.Instance.IkBodyparts.Body.Effector.position.x, bodyEffectorStartPosition.y + skateboardHeight, bodyEffectorStartPosition.z);
		FrogIk.Instance.transform.position = new Vector3(FrogIk.Instance.IkBodyparts.Body.Effector.position.x, frogStartPosition.y + skateboardHeight, frogStartPosition.z);
		
		Skateboard.transform.rotation = new Quaternion(0f, 0f, 0f, 1f);
		
		jumpState = MG5_Manager.JumpState.Idle;
		
		FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
	}
	
	/// <summary>
	/// With start true, the board eases toward the frog's x and z, the mount animation fires once,
	/// and the frog is lifted 0.7 s later. frogOnSkateboard turns on once the board is within 0.75
	/// to the frog's right. With start false, the first call schedules the dismount, after which
	/// the board eases back to skateBoardPosition at 7*deltaTime.
	/// </summary>
	private void MoveSkateBoardAndFrog(bool start)
	{
		if(start)
		{
			Skateboard.transform.position = Vector3.Lerp(Skateboard.transform.position, new Vector3(FrogIk.Instance.transform.position.x, Skateboard.transform.position.y, FrogIk.Instance.transform.position.z), Time.deltaTime * 1.7f);
			
			if(jumpOnSkateboard)
			{
				jumpOnSkateboard = false;
				FrogIk.Instance.Animator.SetBool("StartJumpOnSkateboard", true);
				
				Invoke("TranslateFrogOnSkateboard", 0.7f);
			}
			
			if(Skateboard.transform.position.x <= FrogIk.Instance.transform.position.x + 0.75f && !frogOnSkateboard)
			{
				frogOnSkateboard = true;
				FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
			}
		}
		else
		{
			if(frogOnSkateboard)
			{
				frogOnSkateboard = false;
				
				FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
				FrogIk.Instance.Animator.SetBool("StartJumpOnSkateboard", true);
				
				Invoke("MoveSkateboardOutOfScene", 0.2f);
				Invoke("TranslateFrogFromSkateboard", 0.6f);
			}
			
			if(moveSkateboardOut)
			{
				Skateboard.transform.position = Vector3.Lerp(Skateboard.transform.position, skateBoardPosition, Time.deltaTime * 7f);
			}
		}
	}
	
	private void MoveSkateboardOutOfScene()
	{
		if(fxJumpObject)
		{
			Destroy(fxJumpObject);
		}
		
		moveSkateboardOut = true;
	}
	
	/// <summary>
	/// Lifts the frog root and effector to their start heights plus skateboardHeight, keeping their
	/// current x.
	/// </summary>
	private void TranslateFrogOnSkateboard()
	{
		FrogIk.Instance.transform.position = new Vector3(FrogIk.Instance.transform.position.x, frogStartPosition.y + skateboardHeight, frogStartPosition.z);
		FrogIk.Instance.IkBodyparts.Body.Effector.position = new Vector3(FrogIk.Instance.IkBodyparts.Body.Effector.position.x, bodyEffectorStartPosition.y + skateboardHeight, bodyEffectorStartPosition.z);
		
		FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
	}
	
	/// <summary>
	/// Drops the root and effector to their start heights; unlike mounting, the effector keeps its
	/// current z.
	/// </summary>
	private void TranslateFrogFromSkateboard()
	{
		FrogIk.Instance.transform.position = new Vector3(FrogIk.Instance.transform.position.x, frogStartPosition.y, frogStartPosition.z);
		FrogIk.Instance.IkBodyparts.Body.Effector.position = new Vector3(FrogIk.Instance.IkBodyparts.Body.Effector.position.x, bodyEffectorStartPosition.y, FrogIk.Instance.IkBodyparts.Body.Effector.position.z);
	}
	
	private void StopEating()
	{
		eating = false;
	}

	/// <summary>
	/// Resets all round counters (which also sets Play) before spawning the first pattern, so the
	/// spawn uses Level 0 and fresh intervals.
	/// </summary>
	public override void StartNewRound()
	{
		ResetParams();
		
		InitNewFlyObject();
		
		FrogIk.Instance.SetFrogCollider(true);
	}
	
	/// <summary>
	/// Clears the misses and spawns a new pattern, but leaves the game in Pause, so no input is
	/// read until ResumeGame sets Play.
	/// </summary>
	public override void SecondChance()
	{
		missCounter = 0;
		playState = PlayState.Pause;
		waitingForNewFlyObjectInit = false;
		
		InitNewFlyObject();
		FrogIk.Instance.SetFrogCollider(true);
	}

	public override void PrepareForGameOverScreen()
	{
		
	}

	private void InitNewFlyObject()
	{
		frogStillInAirForMiss = false;
		
		// Tutorial spawns do not advance flyCounter, so the modulo schedules below start from zero
		// in the real game.
		if(!isInTutorialMode)
		{
			flyCounter ++;
		}
		
		// counterToShowCatchFlyIn grows with each pattern start and is cleared by every hit or
		// miss. At 2, a 5-second countdown begins, which counts a miss if nothing is caught.
		if(isInTutorialMode)
		{
			counterToShowCatchFlyIn = 0;
		}
		else if(counterToShowCatchFlyIn == 2 && !counterToCatchFlyInIsActive)
		{
			counterToCatchFlyInIsActive = true;
			
			StartCoroutine("ShowCatchFlyInCounter", 5);
		}
		
		// A direction flip is due every counterToChangeFlyDirection flies; a clash with a
		// special-fly slot or an active countdown widens the interval by 3 instead. Example with 6
		// and 12 at flyCounter 12: no flip, the interval becomes 9, and then 12 % 9 != 0 lets the
		// big fly spawn below.
		if(!isInTutorialMode && flyCounter % counterToChangeFlyDirection == 0)
		{
			if(!counterToCatchFlyInIsActive && flyCounter % counterForSpecialFly != 0)
			{
				flyDirection = -flyDirection;
			}
			else
			{
				counterToChangeFlyDirection += 3;
			}
		}
		
		// The big-fly pattern is added on top of the normal pattern chosen below, which then
		// replaces it as actualPattern; a clash widens this interval by 2.
		if(!isInTutorialMode && flyCounter % counterForSpecialFly == 0)
		{
			if(!counterToCatchFlyInIsActive && flyCounter % counterToChangeFlyDirection != 0)
			{
				StartPattern_FlyBig(flyDirection);
			}
			else
			{
				counterForSpecialFly += 2;
			}
		}
		
		// The tutorial steps through four fixed patterns in order; past the fourth call nothing
		// spawns, though the counter still grows.
		if(isInTutorialMode)
		{
			switch (flyCounterInTutorial)
			{
				case 0:
					StartPattern0(flyDirection);
				break;
				case 1:
					StartPattern1(flyDirection);
				break;
				case 2:
					StartPattern_Crouch(flyDirection);
				break;
				case 3:
					StartPattern_BeeAttackEasy(flyDirection);
				break;
			}
			
			flyCounterInTutorial ++;
		}
		else
		{
			// A caught special fly sets the flag, so the very next spawn is a mass pattern instead
			// of a level pattern.
			if(specialFlyModeIsActive)
			{
				specialFlyModeIsActive = false;
				StartPattern_FlyMass(flyDirection);
			}
			else
			{
				// Level picks the pool, and GetNewPatternNumber keeps the same index from
				// repeating. Level 0 keeps the levelAccelerator it already has, and a Level
				// outside 0 to 6 spawns nothing.
				switch (Level)
				{
				case 0:
					switch (GetNewPatternNumber(0, 2))
					{
						case 0:
							StartPattern0(flyDirection);
							break;
						case 1:
							StartPattern1(flyDirection);
							break;
					}
					break;
			
				case 1:
					levelAccelerator = 0.15f;
					
					switch (GetNewPatternNumber(0, 3))
					{
						case 0:
							StartPattern0(flyDirection);
							break;
						case 1:
							StartPattern1(flyDirection);
							break;
						case 2:
							StartPattern2(flyDirection);
							break;
					}
					break;
			
				case 2:
					levelAccelerator = 0.3f;
				
					switch (GetNewPatternNumber(0, 5))
					{
						case 0:
							StartPattern1(flyDirection);
							break;
						case 1:
							StartPattern2(flyDirection);
							break;
						case 2:
							StartPattern3(flyDirection);
							break;
						case 3:
							StartPattern_Crouch(flyDirection);
							break;
						case 4:
							StartPattern_BeeAttackEasy(flyDirection);
							break;
					}
					break;
			
				case 3:
					levelAccelerator = 0.45f;
				
					switch (GetNewPatternNumber(0, 6))
					{
						case 0:
							StartPattern2(flyDirection);
							break;
						case 1:
							StartPattern3(flyDirection);
							break;
						case 2:
							StartPattern4(flyDirection);
							break;
						case 3:
							StartPattern5(flyDirection);
							break;
						case 4:
							StartPattern_Crouch(flyDirection);
							break;
						case 5:
							StartPattern_BeeAttackMiddle(flyDirection);
							break;
					}
					break;
				
				case 4:
					levelAccelerator = 0.6f;
				
					switch (GetNewPatternNumber(0, 5))
					{
						case 0:
							StartPattern3(flyDirection);
							break;
						case 1:
							StartPattern4(flyDirection);
							break;
						case 2:
							StartPattern5(flyDirection);
							break;
						case 3:
							StartPattern_Crouch(flyDirection);
							break;
						case 4:
							StartPattern_BeeAttackMiddle(flyDirection);
							break;
					}
					break;
			
				case 5:
					levelAccelerator = 0.8f;
				
					switch (GetNewPatternNumber(0, 7))
					{
						case 0:
							StartPattern3(flyDirection);
							break;
						case 1:
							StartPattern4(flyDirection);
							break;
						case 2:
							StartPattern5(flyDirection);
							break;
						case 3:
							StartPattern6(flyDirection);
							break;
						case 4:
							StartPattern_BeeAttackMiddle(flyDirection);
							break;
						case 5:
							StartPattern_Crouch(flyDirection);
							break;
						case 6:
							StartPattern_BeeAttackHard(flyDirection);
							break;
					}
					break;
			
				case 6:
					levelAccelerator = 1.1f;
				
					switch (GetNewPatternNumber(0, 7))
					{
						case 0:
							StartPattern3(flyDirection);
							break;
						case 1:
							StartPattern4(flyDirection);
							break;
						case 2:
							StartPattern5(flyDirection);
							break;
						case 3:
							StartPattern6(flyDirection);
							break;
						case 4:
							StartPattern_Crouch(flyDirection);
							break;
						case 5:
							StartPattern_BeeAttackMiddle(flyDirection);
							break;
						case 6:
							StartPattern_BeeAttackHard(flyDirection);
							break;
					}
					break;
				}
			}
		}
		
		// Records the spawn time and sets the next wait: 4.5 s at Level 0 after a reset, down to
		// 4.5 - 1.1 = 3.4 s at Level 6.
		waitingTime = Time.time;
		waitingTimer = longWaitingTime - levelAccelerator;
	}
	
	/// <summary>
	/// The upper bound is exclusive, and the draw repeats until it differs from lastPattern. A
	/// range with a single value equal to lastPattern would never end, so every caller passes at
	/// least two values. lastPattern is shared across levels, so the index last used at one Level
	/// is also skipped at the next.
	/// </summary>
	private int GetNewPatternNumber(int from, int to)
	{
		int number = -1;
		
		do
		{
			number = UnityEngine.Random.Range(from, to);
		}
		while(number == lastPattern);
		
		lastPattern = number;
		
		return lastPattern;
	}

	/// <summary>
	/// Each Init call gives a height category and a delay in seconds from pattern start. Integer
	/// Random.Range excludes its upper bound, so Range(3, 5) yields 3 or 4.
	/// </summary>
	private void StartPattern0(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_0";
		
		InitNewPattern(pattern, flyDirection, 1.4f);
		
		if(isInTutorialMode)
		{
			InitFly(pattern, flyDirection, 4, 0f);
			InitBee(pattern, flyDirection, 5, 0f + 1.7f);
		}
		else
		{
			InitFly(pattern, flyDirection, UnityEngine.Random.Range(3, 5), 0f);
			InitBee(pattern, flyDirection, UnityEngine.Random.Range(2, 5), 0f + 1.7f);
		}
		
		counterToShowCatchFlyIn ++;
	}
	
	/// <summary>
	/// The middle fly carries a coin half the time, but only from Level 1 on.
	/// </summary>
	private void StartPattern1(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_1";
		
		InitNewPattern(pattern, flyDirection, 1.4f);
		
		if(isInTutorialMode)
		{
			InitBee(pattern, flyDirection, 2, 0f);
			InitFly(pattern, flyDirection, 3, 0f + 1.2f);
			InitBee(pattern, flyDirection, 2, 0f + 2.2f);
		}
		else
		{
			InitBee(pattern, flyDirection, UnityEngine.Random.Range(2, 5), 0f);
			
			if(Level > 0 && UnityEngine.Random.Range(0, 2) == 0)
			{
				InitFlyWithCoin(pattern, flyDirection, UnityEngine.Random.Range(3, 5), 0f + 1.2f);
			}
			else
			{
				InitFly(pattern, flyDirection, UnityEngine.Random.Range(3, 5), 0f + 1.2f);
			}
			
			InitBee(pattern, flyDirection, UnityEngine.Random.Range(2, 5), 0f + 2.8f);
		}
		
		counterToShowCatchFlyIn ++;
	}
	
	/// <summary>
	/// The third fly is a special, coin or plain fly with one chance in three each; a special roll
	/// becomes a plain fly while special mode is already pending.
	/// </summary>
	private void StartPattern2(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_2";
		
		InitNewPattern(pattern, flyDirection, 1.4f);
		
		InitFly(pattern, flyDirection, 2, 0f);
		InitBee(pattern, flyDirection, 3, 0f + 1f);
		
		switch (UnityEngine.Random.Range(0, 3))
		{
			case 0:
				if(!specialFlyModeIsActive)
					InitFlyForSpecialMode(pattern, flyDirection, 3, 0f + 2f);
				else
					InitFly(pattern, flyDirection, 3, 0f + 2f);
				break;
			case 1:
				InitFlyWithCoin(pattern, flyDirection, 3, 0f + 2f);
				break;
			case 2:
				InitFly(pattern, flyDirection, 3, 0f + 2f);
				break;
		}
		
		InitBee(pattern, flyDirection, 2, 0f + 3.3f);
		
		counterToShowCatchFlyIn ++;
	}
	
	/// <summary>
	/// Two objects share the 2.1 s delay at different heights, so a bee and a fly arrive together.
	/// </summary>
	private void StartPattern3(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_3";
		
		InitNewPattern(pattern, flyDirection, 1.4f);
		
		InitBee(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f);
		InitFly(pattern, flyDirection, 4, 0f + 1.2f);
		InitBee(pattern, flyDirection, 3, 0f + 2.1f);
		InitFly(pattern, flyDirection, 5, 0f + 2.100f);
		InitFly(pattern, flyDirection, 2, 0f + 3.1f);
		InitBee(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 3.9f);
		
		counterToShowCatchFlyIn ++;
	}
	
	/// <summary>
	/// A bonus fly comes one time in three; within that, special wins one time in three (about 1 in
	/// 9 overall) unless special mode is pending, otherwise a coin fly.
	/// </summary>
	private void StartPattern4(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_4";
		
		InitNewPattern(pattern, flyDirection, 1.4f);
		
		InitFly(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f);
		InitBee(pattern, flyDirection, 2, 0f + 0.7f);
		InitBee(pattern, flyDirection, 3, 0f + 1.6f);
		InitBee(pattern, flyDirection, 3, 0f + 2.2f);
		InitBee(pattern, flyDirection, 2, 0f + 2.6f);
		
		if(UnityEngine.Random.Range(0, 3) < 1)
		{
			if(UnityEngine.Random.Range(0, 3) < 1 && !specialFlyModeIsActive)
			{
				InitFlyForSpecialMode(pattern, flyDirection, 3, 0f + 3.1f);
			}
			else
			{
				InitFlyWithCoin(pattern, flyDirection, 3, 0f + 3.1f);
			}
		}
		else
		{
			InitFly(pattern, flyDirection, 3, 0f + 3.1f);
		}
		
		counterToShowCatchFlyIn ++;
	}
	
	/// <summary>
	/// Three objects at 1.5 s (two bees and a fly) arrive stacked at different heights.
	/// </summary>
	private void StartPattern5(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_5";
		
		InitNewPattern(pattern, flyDirection, 1.4f);
		
		InitFly(pattern, flyDirection, 2, 0f);
		
		InitFly(pattern, flyDirection, UnityEngine.Random.Range(4, 6), 0f + 0.8f);
		InitBee(pattern, flyDirection, 2, 0f + 1.5f);
		InitBee(pattern, flyDirection, 3, 0f + 1.500f);
		
		InitFly(pattern, flyDirection, 5, 0f + 1.500f);
		
		if(UnityEngine.Random.Range(0, 2) < 1)
			InitFly(pattern, flyDirection, 4, 0f + 2.2f);
		else
			InitFlyWithCoin(pattern, flyDirection, 4, 0f + 2.2f);
		
		InitBee(pattern, flyDirection, 3, 0f + 3.1f);
		InitBee(pattern, flyDirection, 4, 0f + 3.500f);
		InitBee(pattern, flyDirection, 2, 0f + 3.600f);
		
		counterToShowCatchFlyIn ++;
	}
	
	private void StartPattern6(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_6";
		
		InitNewPattern(pattern, flyDirection, 1.4f);
		
		if(UnityEngine.Random.Range(0, 2) == 0)
		{
			InitFly(pattern, flyDirection, 2, 0f);
		}
		else
		{
			InitFlyWithCoin(pattern, flyDirection, 2, 0f);
		}
		
		InitBee(pattern, flyDirection, UnityEngine.Random.Range(4, 6), 0f);
		
		InitFly(pattern, flyDirection, UnityEngine.Random.Range(4, 6), 0f + 1.1f);
		InitBee(pattern, flyDirection, 2, 0f + 1.5f);
		InitBee(pattern, flyDirection, 2, 0f + 2.500f);
		InitBee(pattern, flyDirection, UnityEngine.Random.Range(3, 5), 0f + 3.1f);
		
		counterToShowCatchFlyIn ++;
	}
	
	/// <summary>
	/// Uses a 1.5 pattern speed and ten plain-prefab flies named as mass flies, reached only after
	/// a special fly was caught.
	/// </summary>
	private void StartPattern_FlyMass(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_FlyMass";
		
		InitNewPattern(pattern, flyDirection, 1.5f);
		
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 6), 0f);
		
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 6), 0f + 0.5f);
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 5), 0f + 0.8f);
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 6), 0f + 1.0f);
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 5), 0f + 1.3f);
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 1.6f);
		
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 2.1f);
		
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 5), 0f + 2.8f);
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 3.0f);
		
		InitFlyInMass(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 3.5f);
		
		counterToShowCatchFlyIn ++;
	}

	/// <summary>
	/// A single big fly at speed 0; unlike the numbered patterns, it does not advance the countdown
	/// counter.
	/// </summary>
	public void StartPattern_FlyBig(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_FlyBig";
		
		InitNewPattern(pattern, flyDirection, 0f);
		
		InitFlyBig(pattern, flyDirection, 4, 0f);
	}
	
	/// <summary>
	/// In the tutorial, three crouch bees arrive together at heights 1, 2 and 4. The crouch and
	/// bee-attack patterns do not advance counterToShowCatchFlyIn.
	/// </summary>
	private void StartPattern_Crouch(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_Crouch";
		
		InitNewPattern(pattern, flyDirection, 1.6f);
		
		if(isInTutorialMode)
		{
			InitBeeToCrouch(pattern, flyDirection, 1, 0f + 0.8f);
			InitBeeToCrouch(pattern, flyDirection, 2, 0f + 0.8f);
			InitBeeToCrouch(pattern, flyDirection, 4, 0f + 0.8f);
		}
		else
		{
			InitBee(pattern, flyDirection, UnityEngine.Random.Range(3, 5), 0f + 0.6f);
			
			InitBee(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 1.2f);
			InitBeeToCrouch(pattern, flyDirection, 1, 0f + 1.2f);
			
			InitBeeToCrouch(pattern, flyDirection, 1, 0f + 2f);
			
			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				InitFly(pattern, flyDirection, UnityEngine.Random.Range(2, 5), 0f + 2.9f);
			}
			else
			{
				InitFlyInCrouchMode(pattern, flyDirection, UnityEngine.Random.Range(2, 5), 0f + 2.9f);
			}
			
			InitBee(pattern, flyDirection, 2, 0f + 3.9f);
		}
	}
	
	/// <summary>
	/// Category-0 bees open and close the pattern; the tutorial uses only the first one.
	/// </summary>
	private void StartPattern_BeeAttackEasy(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_BeeAttackEasy";
		
		InitNewPattern(pattern, flyDirection, 1.6f);
		
		if(isInTutorialMode)
		{
			InitBee(pattern, flyDirection, 0, 0f + 0.5f);
		}
		else
		{
			InitBee(pattern, flyDirection, 0, 0f + 0.5f);
			
			InitBee(pattern, flyDirection, UnityEngine.Random.Range(1, 3), 0f + 1.1f);
			InitBee(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 1.6f);

			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				InitFly(pattern, flyDirection, 4, 0f + 1.7f);
			}
			else
			{
				InitFlyWithCoin(pattern, flyDirection, 4, 0f + 1.7f);
			}
			
			InitBee(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 2.1f);
			InitBee(pattern, flyDirection, 0, 0f + 2.4f);
		}
	}
	
	private void StartPattern_BeeAttackMiddle(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_BeeAttackMiddle";
		
		InitNewPattern(pattern, flyDirection, 1.6f);
		
		InitBee(pattern, flyDirection, 0, 0f + 0.5f);
		InitBee(pattern, flyDirection, 0, 0f + 1f);
		
		InitFly(pattern, flyDirection, UnityEngine.Random.Range(2, 4), 0f + 0.5f);
		
		InitBee(pattern, flyDirection, 3, 0f + 1.3f);
		
		InitFly(pattern, flyDirection, 5, 0f + 1.3f);
		
		InitBee(pattern, flyDirection, 2, 0f + 2.100f);
		
		InitFly(pattern, flyDirection, 3, 0f + 2.400f);
		
		InitBee(pattern, flyDirection, 4, 0f + 3.100f);
		InitBee(pattern, flyDirection, 3, 0f + 3.300f);
	}
	
	/// <summary>
	/// Bees only: this pattern contains no fly to catch.
	/// </summary>
	private void StartPattern_BeeAttackHard(int flyDirection)
	{
		GameObject pattern = new GameObject();
		pattern.name = "Pattern_BeeAttackHard";
		
		InitNewPattern(pattern, flyDirection, 1.6f);
		
		InitBee(pattern, flyDirection, 0, 0f + 0.5f);
		
		InitBee(pattern, flyDirection, 1, 0f + 0.9f);
		
		InitBee(pattern, flyDirection, 2, 0f + 1.4f);
		
		InitBee(pattern, flyDirection, 3, 0f + 1.8f);
		InitBee(pattern, flyDirection, 3, 0f + 2.3f);
		InitBee(pattern, flyDirection, 3, 0f + 2.6f);
		
		InitBee(pattern, flyDirection, 2, 0f + 2.9f);
		InitBee(pattern, flyDirection, 1, 0f + 3.100f);
		
		InitBee(pattern, flyDirection, 3, 0f + 4.3f);
		InitBee(pattern, flyDirection, 2, 0f + 4.5f);
	}
	
	/// <summary>
	/// Records the pattern as actualPattern, which the Play update checks, and attaches the mover
	/// component with the direction and speed.
	/// </summary>
	private void InitNewPattern(GameObject pattern, int flyDirection, float accelerator)
	{
		actualPattern = pattern;
		
		pattern.AddComponent<MiniGame_CatchTheFlyPattern>();
		pattern.GetComponent<MiniGame_CatchTheFlyPattern>().InitPattern(flyDirection, accelerator);
	}
	
	/// <summary>
	/// These wrappers differ only in prefab and object name. IncreaseHitCounter matches the name
	/// for "Big", "Special", "Coin" and "Crouch" to score the catch.
	/// </summary>
	private void InitFly(GameObject pattern, int flyDirection, int flyHeightCategory, float delay)
	{
		InitFlyObject(pattern, delay, Fly, flyDirection, flyHeightCategory, "FlyGood");
	}
	
	private void InitFlyWithCoin(GameObject pattern, int flyDirection, int flyHeightCategory, float delay)
	{
		InitFlyObject(pattern, delay, FlyWithCoin, flyDirection, flyHeightCategory, "FlyGoodWithCoin");
	}
	
	/// <summary>
	/// Spawns the coin-bag prefab; its name contains "Crouch", so a catch scores 35 with the
	/// coin-bag message.
	/// </summary>
	private void InitFlyInCrouchMode(GameObject pattern, int flyDirection, int flyHeightCategory, float delay)
	{
		InitFlyObject(pattern, delay, FlyWithCoinBag, flyDirection, flyHeightCategory, "FlyGoodInCrouch");
	}
	
	private void InitFlyForSpecialMode(GameObject pattern, int flyDirection, int flyHeightCategory, float delay)
	{
		InitFlyObject(pattern, delay, FlyForSpecialMode, flyDirection, flyHeightCategory, "FlyGoodForSpecialMode");
	}
	
	private void InitFlyInMass(GameObject pattern, int flyDirection, int flyHeightCategory, float delay)
	{
		InitFlyObject(pattern, delay, Fly, flyDirection, flyHeightCategory, "FlyGoodInMass");
	}
	
	private void InitFlyBig(GameObject pattern, int flyDirection, int flyHeightCategory, float delay)
	{
		InitFlyObject(pattern, delay, FlyBig, flyDirection, flyHeightCategory, "FlyBig");
	}
	
	private void InitBee(GameObject pattern, int flyDirection, int flyHeightCategory, float delay)
	{
		InitFlyObject(pattern, delay, FlyBad, flyDirection, flyHeightCategory, "FlyBad");
	}
	
	private void InitBeeToCrouch(GameObject pattern, int flyDirection, int flyHeightCategory, float delay)
	{
		InitFlyObject(pattern, delay, FlyBad, flyDirection, flyHeightCategory, "FlyBadToCrouch");
	}
	
	/// <summary>
	/// Spawn x is the frog's start x minus 3*flyDirection: direction -1 spawns 3 units to the
	/// right, and 1 spawns 3 to the left. The prefab must carry MG5_Fly.
	/// </summary>
	private void InitFlyObject(GameObject pattern, float delay, GameObject go, int flyDirection, int flyHeightCategory, string flyName)
	{
		flyObject = Instantiate(go, new Vector3(frogStartPosition.x - (flyStartPosition.x * flyDirection), flyStartPosition.y, flyStartPosition.z), Quaternion.identity) as GameObject;
		flyObject.name = flyName;
		flyObject.GetComponent<MG5_Fly>().SetFlyParameters(flyDirection, flyHeightCategory, delay);
		flyObject.transform.parent = pattern.transform;
	}

	/// <summary>
	/// Started by name so StopCoroutine by name can cancel it. Each step shows the remaining
	/// seconds, waits 1 s and restarts with one less. From 5 it shows 5 to 1, then clears the flag
	/// and counts a miss with a null fly.
	/// </summary>
	IEnumerator ShowCatchFlyInCounter (int seconds)
	{
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Minigame.CatchTheFly.CatchFlyCounter") + " " + seconds + "s", 1.0f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
		
		yield return new WaitForSeconds(1f);
		
		if(--seconds > 0)
		{
			StartCoroutine("ShowCatchFlyInCounter", seconds);
		}
		else
		{
			counterToCatchFlyInIsActive = false;
			
			IncreaseMissCounter(null);
		}
	}
	
	/// <summary>
	/// The three steps run in parallel, offset by waits of 0, waitingTimer and 2*waitingTimer.
	/// InitNewFlyObject rewrites waitingTimer, so each wait reads its value at yield time.
	/// </summary>
	private void StartTutorial()
	{
		StartCoroutine(StartFrogAndFingerSequenceInTutorial_1());
		StartCoroutine(StartFrogAndFingerSequenceInTutorial_2());
		StartCoroutine(StartFrogAndFingerSequenceInTutorial_3());
	}
	
	/// <summary>
	/// Step one spawns the first pattern, points the finger at the frog, charges for 0.8 s and then
	/// jumps.
	/// </summary>
	private IEnumerator StartFrogAndFingerSequenceInTutorial_1()
	{
		InitNewFlyObject();
		
		FingerAnimationController.Instance.ShowFingerOnFrogOrSkateboardInTutorial(true, FrogIk.Instance.transform.position);
		
		playState = MG5_Manager.PlayState.InitTimer;
		
		initSkateboard = true;
		
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Tutorial.Minigame.CatchTheFly.TapAndLetGot"), 3f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
		
		yield return new WaitForSeconds(0.7f);
		
		FingerAnimationController.Instance.SetFingerSpriteDependingOnIndex(2);
		
		FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
		AnimationController.Instance.JumpCharge(true);
		
		yield return new WaitForSeconds(0.8f);
		
		FingerAnimationController.Instance.SetFingerSpriteDependingOnIndex(1);
		
		yield return new WaitForSeconds(0.1f);
		
		PrepareFrogForJumpingAnimationInTutorial();
	}
	
	/// <summary>
	/// Step two repeats the charge and jump at the board, then eases the frog toward x 0.8 in the
	/// air.
	/// </summary>
	private IEnumerator StartFrogAndFingerSequenceInTutorial_2()
	{
		yield return new WaitForSeconds(waitingTimer);

		InitNewFlyObject();
		FingerAnimationController.Instance.ShowFingerOnFrogOrSkateboardInTutorial(true, Skateboard.transform.position);
		
		yield return new WaitForSeconds(0.6f);
		
		FingerAnimationController.Instance.SetFingerSpriteDependingOnIndex(2);
		
		FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
		AnimationController.Instance.JumpCharge(true);
		
		yield return new WaitForSeconds(0.6f);
		
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Tutorial.Minigame.CatchTheFly.MoveInAir"), 3f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
		FingerAnimationController.Instance.SetFingerSpriteDependingOnIndex(1);
		
		yield return new WaitForSeconds(0.1f);
		
		PrepareFrogForJumpingAnimationInTutorial();
		
		yield return new WaitForSeconds(0.4f);
		
		FingerAnimationController.Instance.ShowFingerOnFrogOrSkateboardInTutorial(false, FrogIk.Instance.transform.position);
		moveFrogAndSkateboardInTutorialInAir = true;
	}
	
	/// <summary>
	/// Step three moves the frog back to x 0 for the crouch, then spawns and performs one more
	/// jump. It leaves tutorial mode and starts the real countdown 3 s after the end message.
	/// </summary>
	private IEnumerator StartFrogAndFingerSequenceInTutorial_3()
	{
		yield return new WaitForSeconds(2f * waitingTimer);

		moveFrogAndSkateboardInTutorialInAir = false;
		moveFrogAndSkateboardInTutorialNotInAir = true;
		
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Tutorial.Minigame.CatchTheFly.Crouch"), 3f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
		
		FingerAnimationController.Instance.ShowFingerOnFrogOrSkateboardInTutorial(false, FrogIk.Instance.transform.position);
		
		InitNewFlyObject();
		
		playState = MG5_Manager.PlayState.InitTimer;
		
		initSkateboard = true;

		yield return new WaitForSeconds(0.1f);
		
		FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
		AnimationController.Instance.JumpCharge(true);
		
		
		yield return new WaitForSeconds(waitingTimer);
		
		
		InitNewFlyObject();
		
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Tutorial.Minigame.CatchTheFly.Jump"), 3f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
		
		yield return new WaitForSeconds(1.5f);
		
		FingerAnimationController.Instance.SetFingerSpriteDependingOnIndex(1);
		
		yield return new WaitForSeconds(0.1f);
		
		PrepareFrogForJumpingAnimationInTutorial();
		
		yield return new WaitForSeconds(waitingTimer - 0.4f);

		MiniGameGui.Instance.TutorialPayAttentionLabel.SetActive(false);
		
		isInTutorialMode = false;
		waitingForNewFlyObjectInit = false;
		
		MinigameUiEffects.Instance.ShowTutorialEndMessage(3f);
		Invoke("InitGameStart", 3f);
	}
	
	/// <summary>
	/// Performs the same take-off as releasing a charge in Play, but with no touch steering and no
	/// jump task report.
	/// </summary>
	private void PrepareFrogForJumpingAnimationInTutorial()
	{
		FingerAnimationController.Instance.RemoveFingerAnimation();

		jumpState = MG5_Manager.JumpState.Jumping;
		
		rotateSkateboard = true;
		skateboardRotationCounter = 2.0f;
		skateboardRotationSpeed = 1500f;

		frogIsJumping = false;

		FrogIk.Instance.SetIkModeTo(Enums.IkModes.Struggle);
		FrogIk.Instance.IkBodyparts.Body.Effector.transform.localEulerAngles = new Vector3(0f, 180f, 0f);

		AnimationController.Instance.JumpStart();
		
		SoundController.Instance.PlayOneShot(AudiClipSkateboardJump[UnityEngine.Random.Range(0, AudiClipSkateboardJump.Count)], SoundController.SoundLayer.Fx);
		
		fxJumpObject = Instantiate(FxJump, FrogIk.Instance.transform.position, FxJump.transform.rotation) as GameObject;
		fxJumpObject.transform.parent = FrogIk.Instance.IkBodyparts.Body.Effector;
	}
	
	/// <summary>
	/// Tutorial catches are ignored. Each airborne catch extends the chain, and hitCounter sets
	/// Level by thresholds, for example 30 hits gives Level 3. Any catch cancels the countdown and
	/// clears its pattern counter.
	/// </summary>
	public void IncreaseHitCounter(GameObject fly, Vector3 flyPosition)
	{
		if (isInTutorialMode)
			return;
		
		if(frogStillInAir)
		{
			catchedFliesInAirCounter ++;
		}
		
		// The task is reported with the running chain length on every airborne catch from the
		// second on.
		if(catchedFliesInAirCounter >= 2)
		{
			TaskQuestController.Instance.CheckTask(TaskType.SkateboardCatchFlys, MiniGameController.Instance.ActualGameID, catchedFliesInAirCounter);
		}
		
		hitCounter ++;
		
		if(fly.name.Contains("Big"))
		{
			HitFlyType(FlyType.Big, flyPosition, 75);
		}
		else if(fly.name.Contains("Special"))
		{
			HitFlyType(FlyType.Special, flyPosition, 10);
			specialFlyModeIsActive = true;
		}
		else if(fly.name.Contains("Coin"))
		{
			HitFlyType(FlyType.Coin, flyPosition, 25);
		}
		else if(fly.name.Contains("Crouch"))
		{
			HitFlyType(FlyType.Crouch, flyPosition, 35);
		}
		else
		{
			HitFlyType(FlyType.Normal, flyPosition, 10);
		}
		
		if(hitCounter < 3)
		{
			Level = 0;
		}
		else if(hitCounter >= 3 && hitCounter < 10)
		{
			Level = 1;
		}
		else if(hitCounter >= 10 && hitCounter < 30)
		{
			Level = 2;
		}
		else if(hitCounter >= 30 && hitCounter < 50)
		{
			Level = 3;
		}
		else if(hitCounter >= 50 && hitCounter < 100)
		{
			Level = 4;
		}
		else if(hitCounter >= 100 && hitCounter < 150)
		{
			Level = 5;
		}
		else if(hitCounter >= 150)
		{
			Level = 6;
		}
		
		if(counterToCatchFlyInIsActive)
		{
			StopCoroutine("ShowCatchFlyInCounter");
		}
		
		counterToShowCatchFlyIn = 0;
		counterToCatchFlyInIsActive = false;
	}
	
	/// <summary>
	/// A single catch shows the base points. A chain shows a point chain, and the hit animation
	/// gets points times chain length, for example a coin fly as third in a chain gives 25 * 3 =
	/// 75.
	/// </summary>
	private void HitFlyType(FlyType hitFlyType, Vector3 flyPosition, int points)
	{
		switch (hitFlyType)
		{
			case FlyType.Normal:
				break;
			case FlyType.Coin:
				MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Bonus.CoinBonus"), 1.5f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
				break;
			case FlyType.Special:
				MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Bonus.SpecialFlyTime"), 1.5f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
				break;
			case FlyType.Big:
				MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Bonus.BigBonus"), 1.5f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
				break;
			case FlyType.Crouch:
				MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Bonus.CoinBagBonus"), 1.5f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
				break;
		}
			
		if(catchedFliesInAirCounter > 1)
		{
			MinigameUiEffects.Instance.ShowPointChainAtWorldPoint(flyPosition, points, catchedFliesInAirCounter, 0.05f, 0.4f, 1.5f, MinigameUiEffects.MinigameUiEffectColorStyle.HitLabel);
			MiniGameController.Instance.PlayHitAnimation(flyPosition, catchedFliesInAirCounter * points, false, 1.5f);
		}
		else
		{
			MiniGameController.Instance.PlayHitAnimation(flyPosition, points, true, 1.5f);
		}
	}
	
	/// <summary>
	/// Awards 10 points per airborne catch at the world origin when more than one fly was caught in
	/// the air.
	/// </summary>
	private void CheckFlyCounterAfterLandingAndGiveBonus()
	{
		if(catchedFliesInAirCounter > 1)
		{
			MiniGameController.Instance.PlayHitAnimation(Vector3.zero, catchedFliesInAirCounter * 10, true, 1.5f);
		}
	}

	/// <summary>
	/// Outside the tutorial a miss counts unless one was already counted since the last landing or
	/// spawn, but during a countdown every call counts. The third counted miss sets Stop and
	/// cancels a charge. The chain and countdown state are always cleared.
	/// </summary>
	public void IncreaseMissCounter(GameObject fly)
	{
		if(!isInTutorialMode)
        {
			if(!frogStillInAirForMiss || counterToCatchFlyInIsActive)
			{
				missCounter++;
				MiniGameController.Instance.PlayMissAnimation(missCounter);
				
				if(missCounter >= 3)
				{
					playState = MG5_Manager.PlayState.Stop;
					
					if(jumpState == MG5_Manager.JumpState.Charging)
					{
						AnimationController.Instance.JumpCharge(false);
						jumpState = MG5_Manager.JumpState.Idle;
					}
				}
			}
        }
		
		catchedFliesInAirCounter = 0;
		counterToShowCatchFlyIn = 0;
		counterToCatchFlyInIsActive = false;
		frogStillInAirForMiss = true;
	}
	
	/// <summary>
	/// Any later call only restarts. The first call also moves the background camera's near plane
	/// to 1.5, which ExitMiniGame sets back to 0.7.
	/// </summary>
	public override void StartGame()
	{
		if(!firstStart)
		{
			RestartGame();
			return;
		}
		
		Camera c = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;
		c.nearClipPlane = 1.5f;
		
		AnimationController.Instance.LockFrog();

		jumpState = MG5_Manager.JumpState.Idle;

		MiniGameController.Instance.ResetGUI();
		
		skateBoardWheels = new ArrayList();
		
		// Collects every transform under the board whose name contains "Wheel"; the board's own
		// transform is included in the search.
		Transform[] transformMembers = Skateboard.GetComponentsInChildren<Transform>();
		
		foreach (Transform t in transformMembers) 
		{
			if(t.name.Contains("Wheel"))
			{
				skateBoardWheels.Add(t);
			}
		}
		
		frogStartPosition = FrogIk.Instance.transform.position;
		bodyEffectorStartPosition = FrogIk.Instance.IkBodyparts.Body.Effector.position;
		
		skateBoardPosition = Skateboard.transform.position;
		
		
		// A high score below 200 forces the tutorial regardless of the stored preference.
		if(HighScoreController.Instance.GetHighScore(MiniGame.SkateboardJump) < 200)
		{
			isInTutorialMode = true;
		}
		
		
		playState = MG5_Manager.PlayState.Init;
		
		initFrog = false;
		// initSkateboard starts true, so the roll-in branch waits until the initFrog check clears
		// it.
		initSkateboard = true;
		
		setSkateboardOutOfScreen = false;
		
		moveSkateboardOut = false;
		
		DeleteAllFlyObjects();
		
		environment = GameObject.FindGameObjectWithTag("Environment");
		environmentStartRotation = environment.transform.localEulerAngles.y;
		
		weatherSystem = GameObject.FindGameObjectWithTag("WeatherSystem");
		weatherSystemStartRotation = weatherSystem.transform.localEulerAngles.z;
		
		WaterfallHills.Instance.EnableAllStages();
		
		firstStart = false;
	}
	
	/// <summary>
	/// Randomises the round: special or big flies every 8 to 14 flies and direction flips every 6
	/// to 11. The integer upper bounds are exclusive. Ends by entering Play.
	/// </summary>
	private void ResetParams()
	{
		hitCounter = 0;
		missCounter = 0;
		catchedFliesInAirCounter = 0;
		
		rotationCounter = 0f;
		
		Level = 0;
		levelAccelerator = 0f;
		
		counterForSpecialFly = UnityEngine.Random.Range(8, 15);
        counterToChangeFlyDirection = UnityEngine.Random.Range(6, 12);
        counterToShowCatchFlyIn = 0;
		counterToCatchFlyInIsActive = false;

		flyDirection = -1;
		
		lastPattern = -1;
        flyCounter = 0;
        flyCounterInTutorial = 0;

		frogStillInAir = false;
		frogStillInAirForMiss = false;
		
		waitingForNewFlyObjectInit = false;
		
		playState = PlayState.Play;
	}
	
	/// <summary>
	/// Destroying a pattern also removes the flies parented to it; FxFly-tagged objects are found
	/// and destroyed separately.
	/// </summary>
	private void DeleteAllFlyObjects()
	{
		MiniGame_CatchTheFlyPattern[] patterns = FindObjectsOfType<MiniGame_CatchTheFlyPattern>();
		
		for(int i = 0; i < patterns.Length; i++)
		{
			Destroy(patterns[i].gameObject);
		}
		
		GameObject[] flysWithFx = GameObject.FindGameObjectsWithTag("FxFly");
		
		for(int i = 0; i < flysWithFx.Length; i++)
		{
			Destroy(flysWithFx[i].gameObject);
		}
	}

	/// <summary>
	/// Clears flies and the GUI and restarts the countdown, without repeating the one-time setup
	/// from StartGame.
	/// </summary>
	public void RestartGame()
	{
		DeleteAllFlyObjects();
		rotationAccelerator = 1.0f;
		
		waitingForNewFlyObjectInit = false;
		
		MiniGameController.Instance.ResetGUI();
		
		playState = PlayState.InitTimer;
		MiniGameController.Instance.StartMiniGameCounter();
	}

	/// <summary>
	/// saveWaitingTime is captured only when the pause panel is disabled; otherwise resume reuses
	/// the last saved value. Example: spawn at 10 s, pause at 12 s, resume at 20 s gives
	/// waitingTime 18 s.
	/// </summary>
	public override void ResumeGame(bool resume, bool enablePausePanel = true)
	{
		if(!resume)
		{
			playState = PlayState.Pause;

			if(!enablePausePanel)
			{
				saveWaitingTime = Time.time - waitingTime;
			}
			
			MiniGameController.Instance.ResumeTimer(false, false);
		}
		else
		{
			rotationAccelerator = 1.0f;
			playState = PlayState.Play;
			waitingTime = Time.time - saveWaitingTime;
			
			MiniGameController.Instance.ResumeTimer(true, false);
		}
	}

	/// <summary>
	/// Clears flies, cancels a charge and tweens the world back; the coroutine then triggers the
	/// roll-out in Init.
	/// </summary>
	public override void ExitMiniGame()
	{
		DeleteAllFlyObjects();
		
		AnimationController.Instance.JumpCharge(false);
		
		StartCoroutine(RotateEnvironmentAndWeatherSystemToInitPosition());
		
		Camera c = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;
		c.nearClipPlane = 0.7f;
	}
	
	/// <summary>
	/// After the 0.5 s tweens, Init with setSkateboardOutOfScreen set runs the dismount and
	/// roll-out for 2 s from posSkateTime.
	/// </summary>
	private IEnumerator RotateEnvironmentAndWeatherSystemToInitPosition()
	{
		iTween.RotateTo(environment, iTween.Hash("y", environmentStartRotation, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f));
		iTween.RotateTo(weatherSystem, iTween.Hash("z", weatherSystemStartRotation, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f));
		iTween.MoveTo(FrogIk.Instance.gameObject, iTween.Hash("x", 0, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f));
		iTween.MoveTo(Skateboard, iTween.Hash("x", 0, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f));
		
		yield return new WaitForSeconds(0.5f);
		
		playState = PlayState.Init;
		
		FrogIk.Instance.Animator.SetBool("StartJumpFall", false);
		
		posSkateTime = Time.time;
		setSkateboardOutOfScreen = true;
	}
	
	/// <summary>
	/// Reports the final Level before resetting it and the session coin count, and re-arms the
	/// mount animation for the next start.
	/// </summary>
	private void PreExitMiniGame()
	{
		jumpOnSkateboard = true;
		
		if(fxJumpObject)
		{
			Destroy(fxJumpObject);
		}
			
		MiniGameController.Instance.ExitMinigame(Level);
		
		MiniGameController.Instance.SessionCoinCounter = 0;
		Level = 0;
	}

	public override bool IsPause()
	{
		return playState == PlayState.Pause;
	}

	public override bool IsPlay()
	{
		return playState == PlayState.Play;
	}

	public override bool IsStop()
	{
		return playState == PlayState.Stop;
	}
	
	public float LevelAccelerator
	{
		get{return levelAccelerator;}
	}
	
	/// <summary>
	/// Speed factor for the patterns, 0.5 or 1.5 while steering past the edge and 1 otherwise.
	/// </summary>
	public float RotationAccelerator
	{
		get{return rotationAccelerator;}
	}

	public bool SpecialFlyModeIsActive
	{
		get{return specialFlyModeIsActive;}
	}

	public int FlyDirection
	{
		get{return flyDirection;}
	}
	
	public bool IsInTutorialMode
	{
		get{return isInTutorialMode;}
	}

	/// <summary>
	/// Write-only; setting it true lets the Play update spawn the next pattern.
	/// </summary>
	public bool WaitingForNewFlyObjectInit
	{
		set{waitingForNewFlyObjectInit = value;}
	}
}
