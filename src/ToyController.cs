/*
 * Runs the character's play sessions with toys and the game console. It starts a session, spawns
 * the toy prefab after configured delays, drives the character and toy animator flags, drops the
 * toy with physics at the end, and computes the fun earned from elapsed time. Session state lives
 * in the flags PlayingWithToySession, IsPlayingWithToy, IsCreatingNewToy and
 * InterruptedToySequence, together with currentToy and currentToyAnimation. PlayWithToy sets that
 * state and schedules StartToyAnimation and CreateToy through Invoke; Update pins roots and
 * switches animations; StopPlayingWithToySession and DropToy tear it down. SaveValues and
 * LoadValues persist through PlayerPrefs, SerializeValues and DeserializeValues copy the same
 * three keys to and from JSON, and Update stays idle until InitAwake has run.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public class ToyController : MonoBehaviour, ISaveController
{
	/// <summary>
	/// Assigned in Awake, so each Awake of this component overwrites it with the most recent
	/// instance.
	/// </summary>
	public static ToyController Instance;

	/// <summary>
	/// Enables the print and log traces in PlayWithToy, DropToy and the evolution lookups.
	/// </summary>
	public bool _Debug;
	/// <summary>
	/// When set, GetEvolution derives the evolution from the Player object's name instead of asking
	/// LevelController.
	/// </summary>
	public bool DoOverrideEvolution;
	/// <summary>
	/// When set, InitAwake turns off the greeting, the behaviour animations and look-at.
	/// </summary>
	public bool InTestMode;
	/// <summary>
	/// Extra seconds added to the CreateToy delay when PlayWithToy starts while the menu state is
	/// active.
	/// </summary>
	public float MenuToIdleTransitionDelay = 0.2f;

	public ComputerStuff ComputerStuff;
	/// <summary>
	/// SetCurrentToy and GetToyPefab both take the first entry whose ToyType matches, so later
	/// entries with the same type are never picked.
	/// </summary>
	public List<Toy> Toys;
	public bool IsPlayingWithConsole { get; set; }

	/// <summary>
	/// Set by SetCurrentToy and nulled at the start of a non-console PlayWithToy; its TheToy field
	/// holds the spawned instance.
	/// </summary>
	Toy currentToy;
	/// <summary>
	/// Chosen in PlayWithToy and replaced by SwitchToyAnimation or RestartToyAnimation; its delay
	/// values feed every scheduled Invoke.
	/// </summary>
	ToyAnimation currentToyAnimation;
	/// <summary>
	/// Captured in PlayWithToy and again in StartToyAnimation after the evolution offset; Update
	/// writes it back every frame when RetransformCharacterRoot is set, so animation cannot drift
	/// the root.
	/// </summary>
	private Vector3 characterOrigin = new Vector3(1000, 1000, 1000);
	/// <summary>
	/// Captured at the end of CreateToy and written back to the toy each frame when
	/// RetransformToyRoot is set.
	/// </summary>
	private Vector3 toyOrigin = new Vector3(1000, 1000, 1000);
	
	/// <summary>
	/// True only when the toy has more than one enabled animation and its SwitchAnimations is on;
	/// gates the loop-count switch in Update.
	/// </summary>
	bool switchAnimations;
	/// <summary>
	/// Accumulates frame time only while the loop threshold is passed; the switch fires once more
	/// than 2 seconds have gathered, then it is reset to zero.
	/// </summary>
	float coolDown;
	/// <summary>
	/// Subtracted from the target loop count so the switch triggers just before the loop ends; a
	/// target of 3 fires at normalizedTime 2.9.
	/// </summary>
	float toggleLoopCountOffset = 0.1f;
	/// <summary>
	/// Set by PauseCurrentToyAnimation; Update clears it and resumes once the animator reaches
	/// idle.
	/// </summary>
	public bool InterruptedToySequence { get; private set; }
	/// <summary>
	/// Guards PlayWithToy against starting a second toy while a CreateToy is still pending;
	/// CreateToy or DropToy clears it.
	/// </summary>
	public bool IsCreatingNewToy { get; private set; }
	/// <summary>
	/// Whether the toy is in active use right now; false between a drop and the pickup of a new
	/// toy, while the session flag stays true.
	/// </summary>
	public bool IsPlayingWithToy { get; private set; }
	/// <summary>
	/// Spans the whole play period, from PlayWithToy to StopPlayingWithToySession; SaveValues
	/// persists the session only while this is true.
	/// </summary>
	public bool PlayingWithToySession { get; private set; }
	public bool IsBothering { get; set; }
	/// <summary>
	/// When true, PlayWithToy sends "Kill" to every object tagged "Toy" before setting up the new
	/// one.
	/// </summary>
	public bool RemoveAllToysIfNewUse = true;
	
	/// <summary>
	/// Animator on the spawned toy, cached in CreateToy or looked up lazily by FindToyAnimator.
	/// </summary>
	Animator toyAnimator;

	public GUIText _guiNormalizedTime;
	public GUIText _guiNextLoopCount;
	
	/// <summary>
	/// The phase CalcGeneratedFun reports for the current elapsed time.
	/// </summary>
	public enum FunGenerationPhase
	{
		Growing = 0,
		Harvesting = 1,
		Losing = 2
	}

	/// <summary>
	/// Character height taken at init; StopPlayingWithToySession restores it to undo vertical
	/// evolution offsets.
	/// </summary>
	private float DefaultCharacterYPos;
	/// <summary>
	/// Set after the first tag lookup so FindBorderCollider runs at most once, even when tags are
	/// missing.
	/// </summary>
	private bool searchedBorderCollider;
	private GameObject[] borderPlanes = new GameObject[3];
	/// <summary>
	/// The state SetBorderCollider believes the planes are in; a call with the same value returns
	/// at once.
	/// </summary>
	[HideInInspector]
	public bool BorderColliderEnabled = true;

	#region sfx
	/// <summary>
	/// Clip name played once through SoundController when a non-console session starts.
	/// </summary>
	public string AudioClipStartClock;
	#endregion

	/// <summary>
	/// Session start; persisted as a Unix timestamp and used as the base for fun and play-time
	/// values.
	/// </summary>
	private DateTime startPlayTime;
	private float generatedFun;
	/// <summary>
	/// Item ID, not a toy type; used with ItemController to read DurationInMinutes and
	/// FunPerMinute.
	/// </summary>
	private int currentToyID;
	private FunGenerationPhase currentGenerationPhase;
	private bool isInitialized;
	/// <summary>
	/// Drawn with the integer Random.Range, whose maximum is exclusive; a min of 2 and max of 5
	/// yields 2, 3 or 4.
	/// </summary>
	int nextAnimationToggleLoopCount;

	/// <summary>
	/// Initialisation is deferred to LaunchController's InitAwake event rather than done here.
	/// </summary>
	void Awake()
	{
		Instance = this;
		LaunchController.InitAwake += InitAwake;
	}

	void InitAwake()
	{
		//Find Character and get starting position
		var player = GameObject.FindGameObjectWithTag("Player");
		if(player)
		{
			// Only the Y value is kept; StopPlayingWithToySession puts the character back at this
			// height.
			DefaultCharacterYPos = FrogIk.Instance.transform.position.y;
		}
		else
		{
			DebugController.Log("Error: Unable to find Character (Frog) in ToyController.cs");
		}

		if(InTestMode)
		{
			AnimationController.Instance.FrogBehaviour.PlayGreetingAtStart = false;
			AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;
			LookController.Instance.LookAtSettings.EnableLookAt = false;
		}

		// Update returns early until this is set.
		isInitialized = true;
	}

	/// <summary>
	/// Outside a session only the flag is written as 0; the old ID and time keys stay, and
	/// LoadValues ignores them when the flag is 0.
	/// </summary>
	public void SaveValues()
	{
		if(PlayingWithToySession)
		{
			PlayerPrefs.SetInt("IsPlayingToy", 1);
			PlayerPrefs.SetInt("StartPlayTime", Helpers.UnixTimestampFromDateTime(startPlayTime));
			PlayerPrefs.SetInt("PlayingToyItemID", currentToyID);
		}
		else
		{
			PlayerPrefs.SetInt("IsPlayingToy", 0);
		}
	}

	/// <summary>
	/// Restarts a saved session on launch and is skipped during the tutorial. PlayWithToy resets
	/// startPlayTime to now, so the saved timestamp must be restored after it for elapsed time to
	/// count from the original start.
	/// </summary>
	public void LoadValues(bool afterPause = false)
	{
		if(FirstThreeMinutesController.Instance.IsInTutorial())
		{
			return;
		}

		int isPlayingToy = PlayerPrefs.GetInt("IsPlayingToy", 0);

		if(isPlayingToy != 0)
		{
			currentToyID = PlayerPrefs.GetInt("PlayingToyItemID", 0);

			// An ID of 0 skips the restart, but the start time below is still restored.
			if(currentToyID != 0)
			{
				Item currentItem = ItemController.Instance.GetItemByID(currentToyID);

				PlayWithToy(currentItem.ToyItem.Type, currentItem.ID, appLaunch: true);
			}

			int unixTime = PlayerPrefs.GetInt("StartPlayTime", 0);

			// A missing timestamp (0) starts the clock from now.
			if(unixTime == 0)
			{
				startPlayTime = DateTime.Now;
			}
			else
			{
				startPlayTime = Helpers.TimeFromUnixTimestamp(unixTime);
			}
		}
	}

	/// <summary>
	/// Reads from PlayerPrefs rather than fields, so the output reflects the last SaveValues or
	/// DeserializeValues; the nested JSON is URL-escaped into one string field named "Toy".
	/// </summary>
	public void SerializeValues(ref JSONObject json)
	{
		JSONObject toySave = new JSONObject(JSONObject.Type.OBJECT);

		toySave.AddField("IsPlayingToy", PlayerPrefs.GetInt("IsPlayingToy", 0));
		toySave.AddField("PlayingToyItemID", PlayerPrefs.GetInt("PlayingToyItemID", 0));
		toySave.AddField("StartPlayTime", PlayerPrefs.GetInt("StartPlayTime", 0));

		json.AddField("Toy", WWW.EscapeURL(toySave.ToString()));
	}

	/// <summary>
	/// Reverses SerializeValues into PlayerPrefs only; each missing key leaves its existing pref,
	/// and LoadValues must run afterwards to change the in-memory state.
	/// </summary>
	public void DeserializeValues(JSONObject json)
	{
		if(json.HasField("Toy"))
		{
			var toySave = new JSONObject(WWW.UnEscapeURL(json.GetField("Toy").str));
			DebugController.Log(toySave.ToString());

			if(toySave.HasField("IsPlayingToy"))
			{
				PlayerPrefs.SetInt("IsPlayingToy", (int)toySave.GetField("IsPlayingToy").n);
			}

			if(toySave.HasField("PlayingToyItemID"))
			{
				PlayerPrefs.SetInt("PlayingToyItemID", (int)toySave.GetField("PlayingToyItemID").n);
			}

			if(toySave.HasField("StartPlayTime"))
			{
				PlayerPrefs.SetInt("StartPlayTime", (int)toySave.GetField("StartPlayTime").n);
			}
		}
	}

	public int GetCurrentToyID()
	{
		return currentToyID;
	}

	/// <summary>
	/// Fun from elapsed time, with D = DurationInMinutes and F = FunPerMinute. For example, with
	/// D=10 and F=2: 300s gives Growing with 5*2=10; 700s (up to 900) gives Harvesting with 20;
	/// 1050s gives extra 17.5-15=2.5 and percentage 0.75, so 15 in Losing; beyond 1200s it gives
	/// 20/3. The tutorial pays the full 20 at once.
	/// </summary>
	void CalcGeneratedFun()
	{
		// Truncated to whole seconds; 59.9s counts as 59.
		int passedSeconds = (int)DateTime.Now.Subtract(startPlayTime).TotalSeconds;
		Item itemToy = ItemController.Instance.GetItemByID(currentToyID);

		if( FirstThreeMinutesController.Instance.IsInTutorial() )
		{
			generatedFun = itemToy.ToyItem.DurationInMinutes * itemToy.ToyItem.FunPerMinute;
			currentGenerationPhase = FunGenerationPhase.Harvesting;
		}
		else if(passedSeconds <= itemToy.ToyItem.DurationInMinutes * 60f)	//1. phase toy grows
		{
			// Grows linearly without the 1.0 floor used by the later phases, so early values can
			// be below 1.
			generatedFun = passedSeconds / 60f * itemToy.ToyItem.FunPerMinute;
			currentGenerationPhase = FunGenerationPhase.Growing;
		}
		else if(passedSeconds <= (itemToy.ToyItem.DurationInMinutes + (itemToy.ToyItem.DurationInMinutes / 2f)) * 60f)	//2. phase generation of optimal fun (1-1.5x time of yield)
		{
			generatedFun = itemToy.ToyItem.DurationInMinutes * itemToy.ToyItem.FunPerMinute;

			if( generatedFun <= 1.0f )
			{
				generatedFun = 1.0f;
			}

			currentGenerationPhase = FunGenerationPhase.Harvesting;
		}
		else if(passedSeconds <= 2f * itemToy.ToyItem.DurationInMinutes * 60f)	//3. phase decrease fun production (1.5 - 2.0x yield)
		{
			// Minutes past 1.5x duration; within this branch it runs from 0 up to D/2, so
			// percentage falls from 1 to 0.5.
			float extraSecondsInMinutes = passedSeconds / 60f - (itemToy.ToyItem.DurationInMinutes + itemToy.ToyItem.DurationInMinutes / 2f);

			float percentage = 1.0f - (extraSecondsInMinutes / itemToy.ToyItem.DurationInMinutes);

			if(percentage < 0.33333334f)
			{
				generatedFun = itemToy.ToyItem.DurationInMinutes * itemToy.ToyItem.FunPerMinute * 0.33333334f;
			}
			else
			{
				generatedFun = itemToy.ToyItem.DurationInMinutes * itemToy.ToyItem.FunPerMinute * percentage;
			}

			if( generatedFun <= 1.0f )
			{
				generatedFun = 1.0f;
			}

			currentGenerationPhase = FunGenerationPhase.Losing;
		}
		else	//4. phase min fun (fun on 33.3333% of yield), after 2.0x yield time
		{
			generatedFun = itemToy.ToyItem.DurationInMinutes * itemToy.ToyItem.FunPerMinute * 0.33333334f;

			if(generatedFun <= 1.0f)
			{
				generatedFun = 1.0f;
			}

			currentGenerationPhase = FunGenerationPhase.Losing;
		}
	}

	/// <summary>
	/// Recomputes on every call, so the phase follows the wall clock.
	/// </summary>
	public FunGenerationPhase GetFunGenerationPhase()
	{
		CalcGeneratedFun();
		return currentGenerationPhase;
	}

	public DateTime GetStartPlayTime()
	{
		return startPlayTime;
	}

	public int GetPlayTime()
	{
		// Whole minutes, truncated.
		return (int)DateTime.Now.Subtract(startPlayTime).TotalMinutes;
	}

	public float GetGeneratedFun()
	{
		CalcGeneratedFun();
		return generatedFun;
	}

	public Toy GetCurrentToy()
	{
		return currentToy;
	}

	public float GetRemainingPlayTimeInMinutes()
	{
		Item itemToy = ItemController.Instance.GetItemByID(currentToyID);
		// Goes negative once play time exceeds the toy's duration.
		return itemToy.ToyItem.DurationInMinutes - GetPlayTime();
	}

	void Update()
	{
		if(!isInitialized)
			return;
		
		if(IsPlayingWithToy)
		{
			// Switching only runs inside the toy loop state on layer 0 and never during a
			// transition, so normalizedTime belongs to the loop itself.
			if(switchAnimations && AnimatorController.Instance.InToyLoopAnimation() && !AnimatorController.Instance.AnimatorInTransition(0))
			{
				// The integer part of normalizedTime counts finished loops; 2.95 passes a target
				// of 3 because the offset lowers it to 2.9.
				if(FrogIk.Instance.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= nextAnimationToggleLoopCount - toggleLoopCountOffset)	
				{
					if(coolDown > 2.0f)		//only switch once
					{
						AnimationLoopCountReached();
						coolDown = 0.0f;
					}
					else
					{
						coolDown += Time.deltaTime;
					}
				}
			}
			
			// Pinning every frame overrides any root motion from the toy animation.
			if(currentToyAnimation.RetransformCharacterRoot)
			{
				FrogIk.Instance.transform.position = characterOrigin;
			}
			
			if(currentToyAnimation.RetransformToyRoot && currentToy.TheToy != null)
			{
				currentToy.TheToy.transform.position = toyOrigin;
			}
		}

		// Recovery after PauseCurrentToyAnimation waits until the character is back in the idle
		// state before acting.
		if(PlayingWithToySession && InterruptedToySequence)
		{
			if(InterruptedToySequence && AnimatorController.Instance.AnimatorInState(AnimatorStates.IdleState))
			{
				InterruptedToySequence = false;
				StopBothering();
				// PlayingWithToySession is cleared so PlayWithToy restarts, and the session start
				// time is kept; a play that was already continued is not restarted.
				if(!IsPlayingWithToy)
				{
					DateTime sessionStart = startPlayTime;
					PlayingWithToySession = false;
					PlayWithToy(currentToy.ToyType, currentToyID);
					startPlayTime = sessionStart;
				}
			}
		}
		else
		{
			// Outside a session the interruption flag cannot outlive the session.
			InterruptedToySequence = false;
		}
	}

	/// <summary>
	/// The true path starts the console play: it locks the menu and frog, uses the first Console
	/// entry's first animation, and schedules computer and game pad spawning by method name. The
	/// false path acts only while DoPlayGamesHash is still set, so repeated stop calls do nothing.
	/// </summary>
	public void PlayVideoGames(bool doPlayGames)
	{
		if(doPlayGames)
		{
			FrogIk.Instance.Animator.SetBool(AnimatorParams.DoPlayGamesHash, true);
			AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.CloseMenuLock);
			AnimationController.Instance.LockFrog();
			
			//Get animation of toy
			foreach(var toy in Toys)
			{
				if(toy.ToyType == Enums.ToyType.Console)
				{
					if(toy.ToyAnimations.Count > 0)
					{
						currentToyAnimation = toy.ToyAnimations[0];
					}
					else
					{
						DebugController.LogWarning("Unable to set currentToyAnimation for Console, because no ToyAnimation is defined!");
					}
					break;
				}	
			}

			// Set before the props appear so Update treats the console like any other toy.
			IsPlayingWithToy = true;
			Invoke("CreateComputer", ComputerStuff.ComputerShowUpDelay);
			Invoke("CreateGamePad", ComputerStuff.GamePadShowUpDelay);
		}
		else
		{
			//maybe some bugs with updating animator while in menu state
			Player.Instance.ForceUpdateAnimationConditions();

			if( FrogIk.Instance.Animator.GetBool( AnimatorParams.DoPlayGamesHash ) )
			{
				FrogIk.Instance.Animator.SetBool(AnimatorParams.DoPlayGamesHash, false);
				AnimationController.Instance.IsPlayingMinigames = false;
				// The pending game pad spawn is cancelled so it cannot appear after leaving.
				CancelInvoke("CreateGamePad");
				AnimationController.Instance.OrderReactivateFrogWhenBackAtIDLE = true;

				AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay( 5.0f );

				// Removal is scheduled only if a computer exists and is not already flagged
				// "Remove", so a second stop doesn't queue it twice.
				if( ComputerStuff.TheComputer && ! ComputerStuff.TheComputer.GetComponent<Animator>().GetBool("Remove") )
				{
					Invoke("RemoveComputer", ComputerStuff.ComputerRemoveDelay);
					Invoke("RemoveGamePad", ComputerStuff.GamePadRemoveDelay);
				}
			}
		}
	}

	/// <summary>
	/// Spawns ComputerDistance along negative z from the character, then swings it 30 degrees about
	/// the character's vertical axis.
	/// </summary>
	void CreateComputer()
	{
		var theCharacterPosition = FrogIk.Instance.transform.position;
		theCharacterPosition.z -= ComputerStuff.ComputerDistance;

		ComputerStuff.TheComputer = (GameObject)Instantiate(ComputerStuff.ComputerPrefab,	theCharacterPosition,	ComputerStuff.ComputerPrefab.transform.rotation);
		
		// RotateAround changes both position and rotation, so the computer ends up on an arc
		// around the character.
		ComputerStuff.TheComputer.transform.RotateAround(FrogIk.Instance.transform.position, Vector3.up, 30f );
	}

	/// <summary>
	/// Spawned on the character; rotating about its own spawn point only turns it, and Translate
	/// then shifts it in its local axes by the evolution offset of the console animation chosen in
	/// PlayVideoGames.
	/// </summary>
	void CreateGamePad()
	{
		var theCharacterPosition = FrogIk.Instance.transform.position;
		
		ComputerStuff.TheGamePad = (GameObject)Instantiate(ComputerStuff.GamePadPrefab, theCharacterPosition, ComputerStuff.GamePadPrefab.transform.rotation);
        ComputerStuff.TheGamePad.transform.RotateAround(FrogIk.Instance.transform.position, Vector3.up, 30f);
		ComputerStuff.TheGamePad.transform.Translate(GetToyPositionOffsetForEvolution());
	}

	/// <summary>
	/// Only sets the "Remove" bool on the computer's Animator; the object is not destroyed here.
	/// </summary>
	void RemoveComputer()
	{
		if( ComputerStuff.TheComputer  && ! ComputerStuff.TheComputer.GetComponent<Animator>().GetBool("Remove") )
		{
			ComputerStuff.TheComputer.GetComponent<Animator>().SetBool("Remove", true);
		}
	}

	void RemoveGamePad()
	{
		// The game pad is removed whenever it exists.
		if( ComputerStuff.TheGamePad )
		{
			Destroy( ComputerStuff.TheGamePad );
		}
	}

	/// <summary>
	/// Starts a session. It rejects None or an active session, handles the console early, then
	/// clears old toys, picks the toy and animation, locks the frog and schedules StartToyAnimation
	/// and CreateToy. The appLaunch flag adds AppLaunchToyStartDelay so a restored session waits
	/// for the app to settle.
	/// </summary>
	public void PlayWithToy(Enums.ToyType toyType, int itemID, bool appLaunch = false)
	{
		if(_Debug) { print("PlayWithToy(" + toyType + ", " + itemID + ") called!"); }
		
		if (toyType == Enums.ToyType.None)
		{
			Debug.LogError("Unable to play with ToyType 'None'");
			return;
		}

		if(PlayingWithToySession)
		{
			Debug.LogError("Frog already plays with " + currentToy.ToyName);
			return;
		}

		// Set before the console branch so both paths record the item and start time that
		// SaveValues persists.
		PlayingWithToySession = true;
		currentToyID = itemID;
		startPlayTime = DateTime.Now;

		// If the console is already in use, a Console request falls through to the normal prefab
		// path.
		if(toyType == Enums.ToyType.Console && !IsPlayingWithConsole)
		{
			PlayVideoGames(true);

			IsPlayingWithConsole = true;
			PlayingWithToySession = true;

			SetCurrentToy(toyType);

			AnimationController.Instance.LockFrog();
			AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;

			ToyUi.Instance.Init();
			return;
		}

		if(IsCreatingNewToy)
		{
			DebugController.LogWarning("Already creating a new toy, return!");
			return;
		}

		IsCreatingNewToy = true;
		
		AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;


		currentToy = null;
		currentToyAnimation = null;
		
		//Remove Toys but not Hippie caus he stays in the scene always
		if(RemoveAllToysIfNewUse)
		{
			var toysFound = GameObject.FindGameObjectsWithTag("Toy");

			if(_Debug) { print("Found " + toysFound.Length + " toys"); }

			foreach(var foundToy in toysFound)
			{
				if(_Debug) { print("* " + foundToy.name + ", now SendMessage(''Kill'')"); }

				// DontRequireReceiver lets tagged objects without a Kill method pass silently.
				foundToy.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
			}
		}

		// If this returns, the session and creating flags set above are cleared again.
		if(IsPlayingWithToy)
		{
			DebugController.LogWarning("Currently playing with a toy, you can not set a new toy yet, stop to play with the current one first!");
			IsCreatingNewToy = false;
			PlayingWithToySession = false;
			return;
		}

		if(!SetCurrentToy(toyType))
		{
			Debug.LogError("Something went wrong when trying to set the toy " + toyType + " in SetCurrentToy(), abort!");
			return;
		}
		
		// Taken before StartToyAnimation applies the evolution offset; StartToyAnimation captures
		// it again afterwards.
		characterOrigin = FrogIk.Instance.transform.position;

		if(currentToy != null)
		{
			// With several enabled animations one is drawn at random; otherwise index 0 is used
			// even if it is disabled.
			if(currentToy.GetNumberOfEnabledToyAnimations() > 1)
			{
				currentToyAnimation = currentToy.ToyAnimations[GetRandomIndexAnimationToPlay(currentToy.ToyAnimations)];
				switchAnimations = currentToy.SwitchAnimations;
			}
			else
			{
				if(currentToy.GetNumberOfEnabledToyAnimations() == 0) { DebugController.LogWarning("You try to play with the toy '" + currentToy.ToyName + "', but all of its animations are disabled, playing animation 0, so the game will not break, fix this!"); }
				switchAnimations = false;
				currentToyAnimation = currentToy.ToyAnimations[0];
			}
		}

		AnimationController.Instance.LockFrog();
		
		IsPlayingWithToy = true;

		// Character animation starts after CharacterAnimationDelay, independently of when the toy
		// spawns.
		Invoke("StartToyAnimation", currentToyAnimation.CharacterAnimationDelay);

		// Spawn timing: with the menu open and no tutorial the delay is ToyInstantiateDelay plus
		// the menu delay (0.5+0.2 gives 0.7s); in the tutorial with the menu open only the menu
		// delay applies; in the tutorial without the menu the toy spawns right now, before
		// StartToyAnimation; otherwise the delay is ToyInstantiateDelay plus the launch delay.
		if(AnimatorController.Instance.AnimatorInState(AnimatorStates.MenuOpenState))
		{
			if(!FirstThreeMinutesController.Instance.IsInTutorial())
			{
				if(_Debug) { print(Time.time + " | PlayWithToy() - InMenuState && !IsInTutorial"); }
				
				Invoke("CreateToy", currentToyAnimation.ToyInstantiateDelay + MenuToIdleTransitionDelay);
			}
			else
			{
				if(_Debug) { print(Time.time + " | PlayWithToy() - InMenuState && IsInTutorial"); }

				Invoke("CreateToy", MenuToIdleTransitionDelay);
			}
		}
		else if(FirstThreeMinutesController.Instance.IsInTutorial())
		{
			if(_Debug) { print(Time.time + " | PlayWithToy() - !InMenuState && IsInTutorial"); }
			CreateToy();
		}
		else
		{
			if(_Debug) { print(Time.time + " | PlayWithToy() - !InMenuState && !IsInTutorial"); }
			if(appLaunch)
			{
				if(_Debug) { print(Time.time + " | PlayWithToy() - AppLaunch, so delay the toy for " + currentToyAnimation.AppLaunchToyStartDelay + "s"); }
			}

			float appLaunchTime = appLaunch ? currentToyAnimation.AppLaunchToyStartDelay : 0;
			Invoke("CreateToy", currentToyAnimation.ToyInstantiateDelay + appLaunchTime);
		}

		// First switch target for Update, drawn from the toy's min and max loop counts.
		nextAnimationToggleLoopCount = Random.Range(currentToy.MinAniLoopToToggle, currentToy.MaxAniLoopToToggle);

		PlayingWithToySession = true;
		ToyUi.Instance.Init();
		
		SoundController.Instance.PlayOneShot( AudioClipStartClock, SoundController.SoundLayer.Fx );
	}

	/// <summary>
	/// Starts at a random index and walks forward with wraparound until it meets an enabled
	/// animation. With 4 entries, a start at 3 and entry 3 disabled, it tries 0 next. After a full
	/// cycle with none enabled it returns 0.
	/// </summary>
	int GetRandomIndexAnimationToPlay(List<ToyAnimation> animationsOfToy)
	{
		int result = Random.Range(0, currentToy.ToyAnimations.Count);

		int numOfTries = 0;
		while(!(currentToy.ToyAnimations[result].IsEnabled))
		{
			result = (result + 1) % currentToy.ToyAnimations.Count;
			numOfTries++;
			
			if(numOfTries >= currentToy.ToyAnimations.Count)
			{
				DebugController.LogWarning("You try to play with the toy '" + currentToy.ToyName + "', but all of its animations are disabled, playing animation 0, so the game will not break, fix this!");
				return 0;
			}
		}

		return result;
	}

	/// <summary>
	/// The toy path clears every animation flag, drops the toy as end of session and restores the
	/// height; the console path stops the games. Both then restore behaviour animations outside the
	/// tutorial and clear the session flags.
	/// </summary>
	public void StopPlayingWithToySession()
	{
		if(!IsPlayingWithConsole)
		{
			if (currentToy == null)
			{
				DebugController.LogWarning("StopPlayingWithToySession() - there is no toy!");
				return;
			}

			foreach (var toyAnimation in currentToy.ToyAnimations)
			{
				//reset DoPlay animator bools
				FrogIk.Instance.Animator.SetBool(toyAnimation.AnimatorFlag, false);
				
				// Only unmounted toys receive animator flags, matching CreateToy, which sets the
				// flag only for them.
				if(currentToy.MountPoint == Enums.MountPoint.None)
				{
					try
					{
						//disable ToyDoPlay param in toy animator
						if(currentToy.TheToy  != null && toyAnimator != null)
						{
							SetToyAnimatorFlag(toyAnimation.AnimatorFlag, false);
						}
					}
					catch(Exception e)
					{
						Debug.LogError("Error trying to access toyAnimator or toyAnimation! " + e);
					}
				}
			}

			StopBothering();
			// Must run before PlayingWithToySession is cleared below, because DropToy returns at
			// once outside a session.
			DropToy(true);
			Vector3 pos = FrogIk.Instance.transform.position;
			pos.y = DefaultCharacterYPos;
			FrogIk.Instance.transform.position = pos;
		}
		else
		{
			PlayVideoGames(false);
			IsPlayingWithConsole = false;
			IsPlayingWithToy = false;
		}

		if(!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = true;
			AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay( 5.0f );
		}

		AnimationController.Instance.IsPlayingMinigames = false;
		PlayingWithToySession = false;
		InterruptedToySequence = false;
		MenuCamera.Instance.SetCameraToToy(false);
	}

	/// <summary>
	/// Ends the toy's active use. End of session destroys or deactivates it; otherwise the toy type
	/// decides how it falls with physics. Types without a case only get the Deactivate message at
	/// session end.
	/// </summary>
	public void DropToy(bool isEndOfPlaySession)
	{
		if(!PlayingWithToySession)
		{
			if(_Debug) { DebugController.Log("DropTyp(), not in a PlayWithToySession, return!"); }
			return;
		}
		
		if(currentToy == null)
		{
			DebugController.LogWarning("Can not drop the toy, its ''null''!");
			return;
		}
		
		// The toy is missing when CreateToy hasn't fired yet, so the pending spawn is cancelled to
		// keep it from appearing after the stop.
		if(currentToy.TheToy == null)
		{
			CancelInvoke("CreateToy");	//if toy animation got canceled before toy was created
			DebugController.LogWarning("Can not drop the toy, the reference to it is ''null''!");
			IsPlayingWithToy = false;
			IsCreatingNewToy = false;
			return;
		}

		switch (currentToy.ToyType)
		{
			case Enums.ToyType.Ball: BallPhysic(); break;
			case Enums.ToyType.Rattle: DropAsPhysicToy(); break;
			case Enums.ToyType.Pacifier: SpitPacifier(); break;

			case Enums.ToyType.Bricks:
			{
				if(BrickToyController.Instance != null)
				{
					BrickToyController.Instance.Kill();
					AnimationController.Instance.ReactivateFrog();
				}
				else
				{
					DestroyToy();
				}

				break;
			}

            case Enums.ToyType.Teddy: TeddyGoRagdoll(isEndOfPlaySession); break;
		}

		//Drop toy, this has to be last, to make sure any reference to toyAnimator is not lost before accessed.
		if(isEndOfPlaySession && currentToy != null && currentToy.TheToy != null)
		{
			currentToy.TheToy.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
		}
		IsPlayingWithToy = false;
	}

	/// <summary>
	/// Returns false when no entry matches, leaving currentToy as it was.
	/// </summary>
	bool SetCurrentToy(Enums.ToyType newToy)
	{
		foreach (var toy in Toys)
		{
			if (toy.ToyType.Equals(newToy))
			{
				currentToy = toy;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Invoked after CharacterAnimationDelay; the offset is applied in the character's local axes,
	/// and origin is recaptured so Update pins the shifted position.
	/// </summary>
	void StartToyAnimation()
	{
		FrogIk.Instance.Animator.SetBool(currentToyAnimation.AnimatorFlag, true);
		FrogIk.Instance.transform.Translate(GetCharacterPositionOffsetForEvolution());

		characterOrigin = FrogIk.Instance.transform.position;
	}

	/// <summary>
	/// Spawns the current toy at the character. An unmounted toy starts its animation through its
	/// own animator; a mounted toy snaps to and is parented under the object tagged with the
	/// MountPoint name. It then takes the evolution offset, records toyOrigin and clears
	/// IsCreatingNewToy.
	/// </summary>
	void CreateToy()
	{
		Vector3 theCharacterPosition = FrogIk.Instance.transform.position;

		if (currentToy == null)
		{
			Debug.LogError("currentToy is null");
			IsCreatingNewToy = false;
			return;
		}

		currentToy.TheToy = (GameObject)Instantiate(currentToy.ToyPrefab, theCharacterPosition, currentToy.ToyPrefab.transform.rotation);
		toyAnimator = currentToy.TheToy.GetComponent<Animator>();
		
		float scale = GetToyScaleForEvolution();		//scale slightly for evolutinos
		// A scale equal to 1 keeps the prefab's own localScale; 0.8 replaces it with a uniform
		// 0.8.
		if(Math.Abs(scale - 1) > Single.Epsilon)
		{
			currentToy.TheToy.transform.localScale = Vector3.one * scale;
		}
		
		if(currentToy.MountPoint == Enums.MountPoint.None)
		{
			SetToyAnimatorFlag(currentToyAnimation.AnimatorFlag, true);
		}
		else
		{
			var theToyMountpoint = GameObject.FindGameObjectWithTag(currentToy.MountPoint.ToString());
			if(!theToyMountpoint) { Debug.LogError("Unable to find ToyMountpoint with tag: " + currentToy.MountPoint); }

			currentToy.TheToy.transform.position = theToyMountpoint.transform.position;
			currentToy.TheToy.transform.rotation = theToyMountpoint.transform.rotation;
			currentToy.TheToy.transform.parent = theToyMountpoint.transform;
		}

		// Local space, so the offset follows the toy's rotation, which for mounted toys is the
		// mount's.
		currentToy.TheToy.transform.Translate(GetToyPositionOffsetForEvolution(), Space.Self);	//adjust toy for different evolutions
		toyOrigin = currentToy.TheToy.transform.position;

		// Toys without an InitToy method are allowed.
		currentToy.TheToy.SendMessage("InitToy", SendMessageOptions.DontRequireReceiver);
		IsCreatingNewToy = false;
	}

	/// <summary>
	/// Respawns the toy within a running session after a drop, but not while an interruption is
	/// pending. IsPlayingWithToy turns true at once, before the delayed CreateToy runs.
	/// </summary>
	public void GetNewToy()
	{
		if(InterruptedToySequence)
		{
			DebugController.LogWarning("... in InterruptedToySequence, return!");
			return;
		}

		if(IsBothering)
		{
			StopBothering();
		}

		if(!PlayingWithToySession)
		{
			return;
		}

		Invoke("CreateToy", currentToyAnimation.ToyAnimationDelayAfterPickup);
		IsPlayingWithToy = true;
	}

	/// <summary>
	/// Respawns via GetNewToy, then sets the chosen jump flag on both animators; any other enum
	/// value sets no flag.
	/// </summary>
	public void GetNewPacifierToy(Pacifier.SuckRestartAnimation suckResetAnimation)
	{
		if (!PlayingWithToySession)
		{
			return;
		}

		GetNewToy();

		switch (suckResetAnimation)
		{
			case Pacifier.SuckRestartAnimation.StartSuck:
				SetBothAnimators("JumpPacifierSuckStart", true);
				break;
			case Pacifier.SuckRestartAnimation.Suck:
				SetBothAnimators("JumpPacifierSuck", true);
				break;
		}

		if(IsBothering)
		{
			StopBothering();
		}

		IsPlayingWithToy = true;
	}

	/// <summary>
	/// Same respawn as GetNewToy, with the session and bother checks around it.
	/// </summary>
	public void GetNewRattleToy()
	{
		if(!PlayingWithToySession)
		{
			return;
		}

		GetNewToy();

		if(IsBothering)
		{
			StopBothering();
		}
		IsPlayingWithToy = true;
	}

	/// <summary>
	/// Draws a random animation and steps to the next index when it matches the current name. With
	/// 3 entries, the current at 1 and a roll of 1, it picks 2; with a single entry the same one is
	/// chosen again. Old flags are cleared on both animators before the new ones are set.
	/// </summary>
	void SwitchToyAnimation()
	{
		int newAnimationIndex = Random.Range(0, currentToy.ToyAnimations.Count);

		//if index is the same as the current one, we choose the next index
		if (currentToy.ToyAnimations[newAnimationIndex].Name == currentToyAnimation.Name)
		{
			newAnimationIndex = (newAnimationIndex + 1) % currentToy.ToyAnimations.Count;
		}

		FrogIk.Instance.Animator.SetBool(currentToyAnimation.AnimatorFlag, false);
		
		if(currentToy.TheToy != null)
		{
			currentToy.TheToy.GetComponent<Animator>().SetBool(currentToyAnimation.AnimatorFlag, false);
		}

		currentToyAnimation = currentToy.ToyAnimations[newAnimationIndex];

		FrogIk.Instance.Animator.SetBool(currentToyAnimation.AnimatorFlag, true);

		if(currentToy.TheToy != null)
		{
			currentToy.TheToy.GetComponent<Animator>().SetBool(currentToyAnimation.AnimatorFlag, true);
		}
	}

	/// <summary>
	/// Disabling also clears the current animation flag, so re-enabling doesn't resume it by
	/// itself.
	/// </summary>
	public void DisableToyAnimator()
	{
		if(toyAnimator != null || FindToyAnimator())
		{
			toyAnimator.enabled = false;
			SetToyAnimatorFlag(currentToyAnimation.AnimatorFlag, false);
		}
		else
		{
			Debug.LogError("Can not Disable the ToyAnimator: Was not found!");
		}
	}

	public void EnableToyAnimator()
	{
		if(toyAnimator != null || FindToyAnimator())
		{
			toyAnimator.enabled = true;
		}
		else
		{
			Debug.LogError("Can not Enable the ToyAnimator: Was not found!");
		}
	}

	/// <summary>
	/// Looks up only when nothing is cached and a toy exists, and reports true after doing the
	/// lookup.
	/// </summary>
	bool FindToyAnimator()
	{
		if(toyAnimator == null && currentToy != null && currentToy.TheToy  != null)
		{
			toyAnimator = currentToy.TheToy.GetComponent<Animator>();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Re-picks an animation when switching is enabled, then sets only the current animation's flag
	/// on both animators and clears the rest. The toy's flag waits for ToyAnimationDelayAfterPickup
	/// via a coroutine, and the method finishes by sending "Reset", any GoTo flag and a fresh loop
	/// target.
	/// </summary>
	public void RestartToyAnimation()
	{
		if (switchAnimations)
		{
			if(currentToy.GetNumberOfEnabledToyAnimations() > 1)
			{
				int newAnimationIndex = GetRandomIndexAnimationToPlay(currentToy.ToyAnimations);
				currentToyAnimation = currentToy.ToyAnimations[newAnimationIndex];
			}
		}

		float delay = currentToyAnimation.ToyAnimationDelayAfterPickup;	//for talk animation only

		if(currentToy != null && currentToy.TheToy  != null)
		{
			// This local reads the component directly and hides the cached field inside the block.
			Animator toyAnimator = currentToy.TheToy.GetComponent<Animator>();

			foreach (var toyAnimation in currentToy.ToyAnimations)
			{
				if (!toyAnimation.AnimatorFlag.Equals(currentToyAnimation.AnimatorFlag))
				{
					//reset the current animation
					toyAnimator.SetBool(toyAnimation.AnimatorFlag, false);
					FrogIk.Instance.Animator.SetBool(toyAnimation.AnimatorFlag, false);
				}
				else
				{
					FrogIk.Instance.Animator.SetBool(toyAnimation.AnimatorFlag, true);

					if(delay > 0)
					{
						StartCoroutine(SetToyAnimatorFlagDelayed(toyAnimation.AnimatorFlag, true, delay));
					}
					else
					{
						toyAnimator.SetBool(toyAnimation.AnimatorFlag, true);
					}
				}
			}

			if(currentToy != null && currentToy.TheToy  != null)
			{
				EnableToyAnimator();
				toyAnimator.SetBool("Reset", true);
				
				if(!string.IsNullOrEmpty(currentToyAnimation.GoToAnimatorFlag))
				{
					FrogIk.Instance.Animator.SetBool(currentToyAnimation.GoToAnimatorFlag, true);
					toyAnimator.SetBool(currentToyAnimation.GoToAnimatorFlag, true);
				}
			}
			
			nextAnimationToggleLoopCount = Random.Range(currentToy.MinAniLoopToToggle, currentToy.MaxAniLoopToToggle);
			AnimationController.Instance.SetBotherAnimation(false);
		}
		
		// Set even when no toy object exists, which also stops Update's interruption recovery from
		// restarting the session.
		IsPlayingWithToy = true;
	}

	/// <summary>
	/// Marks the toy as in use again; when set before idle is reached, Update's recovery skips the
	/// restart.
	/// </summary>
	public void SetContinuePlayWithToy()
	{
		IsPlayingWithToy = true;
	}

	/// <summary>
	/// Does nothing when no toy exists; otherwise the frog is reactivated together with the
	/// destroy.
	/// </summary>
	void DestroyToy()
	{
		if(currentToy.TheToy != null)
		{
			Destroy(currentToy.TheToy);
			AnimationController.Instance.ReactivateFrog();
		}
	}
	
	/// <summary>
	/// Detaches the toy from its mount, stops the animator from overriding physics and lets gravity
	/// take it. The explosion is centred on the body, so the upwards modifier, which lowers the
	/// centre, supplies the push.
	/// </summary>
	void DropAsPhysicToy()
	{
		currentToy.TheToy.transform.parent = null;

		if (toyAnimator != null)
		{
			toyAnimator.enabled = false;
		}
		var col = currentToy.TheToy.GetComponent<Collider>();

		if (col != null)
		{
			col.enabled = true;
		}

		var rBody = currentToy.TheToy.GetComponent<Rigidbody>();
		rBody.isKinematic = false;
		rBody.useGravity = true;
		rBody.interpolation = RigidbodyInterpolation.Interpolate;

		rBody.AddExplosionForce(currentToy.ToyPhysicSettings.Force, rBody.transform.position, currentToy.ToyPhysicSettings.ExplosionRadius, currentToy.ToyPhysicSettings.UpwardsModifier);
	}

	/// <summary>
	/// Only detaches the toy; no physics is switched on.
	/// </summary>
	void ThrowRattleAway()
	{
		currentToy.TheToy.transform.parent = null;
	}

	/// <summary>
	/// Turns the ball into a physics object, moves its hierarchy onto the bone position, then hands
	/// control to its Ball script.
	/// </summary>
	void BallPhysic()
	{
		currentToy.TheToy.GetComponent<Animator>().enabled = false;
		currentToy.TheToy.GetComponentInChildren<Collider>().enabled = true;

		var rigidBody = currentToy.TheToy.GetComponent<Rigidbody>();
		rigidBody.isKinematic = false;
		rigidBody.useGravity = true;
		rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
		
		//Let the ball hirarchie lay like the bone.... 
		RestoreHirarchieToBonePos(currentToy.TheToy);
		
		var ballScript = currentToy.TheToy.GetComponent<Ball>();
		if(ballScript)
		{
			ballScript.SetActive();
		}
		else
		{
			DebugController.LogWarning("Unable to activate the Ball-Script, did not found one!");
		}
	}

	/// <summary>
	/// Frees the pacifier and pushes it away from the last child named "ExplosionPoint", shifted by
	/// a random offset within radius 0.85 in the XY plane. GoPhysical is sent without options, so
	/// the toy needs a receiver for it.
	/// </summary>
	void SpitPacifier()
	{
		currentToy.TheToy.GetComponent<Animator>().enabled = false;

		var rigidBody = currentToy.TheToy.GetComponentInChildren<Rigidbody>();
		rigidBody.isKinematic = false;
		rigidBody.useGravity = true;

		GameObject explosionPoint = null;
		Transform[] trans = currentToy.TheToy.GetComponentsInChildren<Transform>();

		for (int i = 0; i < trans.Length; i++)
		{
			if (trans[i].name.Equals("ExplosionPoint"))
			{
				explosionPoint = trans[i].gameObject;
			}
		}

		float randomOffset = 0.85f;
		Vector2 rndPos = Random.insideUnitCircle;
		Vector3 randomVector = (Vector3)(rndPos * randomOffset);

		if (explosionPoint != null)
		{
			//if random offset goes upwards, set it down, by inverting it
			if (randomVector.y > explosionPoint.transform.position.y)
			{
				randomVector.y = -randomVector.y;
			}

			rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
			rigidBody.AddExplosionForce(currentToy.ToyPhysicSettings.Force, explosionPoint.transform.position + randomVector, 1.0f);
		}
		else
		{
			DebugController.LogWarning("Unable to create explosion, did not found the bone!");
		}

		currentToy.TheToy.SendMessage("GoPhysical");
	}

	/// <summary>
	/// At session end the teddy is destroyed. Otherwise a clskinetify variant stays in place and
	/// switches to ragdoll, while a clsragdollify variant is swapped for the returned ragdoll,
	/// which becomes currentToy.TheToy so later drops target it. Both are pushed away from the
	/// character's body effector.
	/// </summary>
	public void TeddyGoRagdoll(bool isEndOfPlaySession)
	{
		if(currentToy == null || currentToy.TheToy == null)
		{
			Debug.LogError("Unable to set toy Teddy to ragdoll mode, because no reference to current toy is set!");
			return;
		}
		
		if(isEndOfPlaySession)
		{
			DestroyToy();
			return;
		}

		//This is for the kinetify teddy
		var kineScript = currentToy.TheToy.GetComponent<clskinetify>();
		if(kineScript)
		{
			kineScript.metgodriven();
			
			var animate = currentToy.TheToy.GetComponent<Animator>();
			if(animate)
			{
				animate.enabled = false;
			}

			currentToy.TheToy.SendMessage("SetRagdoll");
			// Moves the whole hierarchy to "NoCharCollision" so the falling parts don't collide
			// with the character.
			Helpers.ChangeLayerInHirarchie(ref currentToy.TheToy, "NoCharCollision");
			
			var pos = FrogIk.Instance.IkBodyparts.Body.Effector.transform.position;

			foreach (var rigidBody in currentToy.TheToy.GetComponentsInChildren<Rigidbody>())
			{
				rigidBody.AddExplosionForce(currentToy.ToyPhysicSettings.Force, pos, currentToy.ToyPhysicSettings.ExplosionRadius);
			}
		}

		//This is for the ragdollify teddy
		var ragScript = currentToy.TheToy.GetComponent<clsragdollify>();
		if(ragScript)
		{
			var teddyRagdoll = ragScript.metgoragdoll(new Vector3());
			
			if(teddyRagdoll != null)
			{
				Destroy(currentToy.TheToy);

				currentToy.TheToy = teddyRagdoll.gameObject;

				currentToy.TheToy.SendMessage("SetRagdoll");
				Helpers.ChangeLayerInHirarchie(ref currentToy.TheToy, "NoCharCollision"); 

				var pos = FrogIk.Instance.IkBodyparts.Body.Effector.transform.position;
				
				foreach (var rigidBody in teddyRagdoll.gameObject.GetComponentsInChildren<Rigidbody>())
				{
					rigidBody.AddExplosionForce(currentToy.ToyPhysicSettings.Force, pos, currentToy.ToyPhysicSettings.ExplosionRadius);
				}
			}
		}
	}

	/// <summary>
	/// Reseeds from the current millisecond (0 to 999) before drawing the next target, then
	/// switches.
	/// </summary>
	void AnimationLoopCountReached()
	{
		Random.seed = DateTime.Now.Millisecond;
		nextAnimationToggleLoopCount = Random.Range(currentToy.MinAniLoopToToggle, currentToy.MaxAniLoopToToggle);
		SwitchToyAnimation();
	}

	/// <summary>
	/// Name checks run in order, so "dragon_baby" resolves to Baby; any name without the listed
	/// substrings counts as Adult.
	/// </summary>
	Evolution GetEvolution()
	{
		if(DoOverrideEvolution)
		{
			var player = GameObject.FindGameObjectWithTag("Player");
			if(player.name.Contains("baby"))
			{
				return Evolution.Baby;
			}
			else if(player.name.Contains("knirps") || player.name.Contains("knirbs"))
			{
				return Evolution.Knirbs;
			}
			else if(player.name.Contains("dragon"))
			{
				return Evolution.Dragon;
			}
			else
			{
				return Evolution.Adult;
			}
		}
		else
		{
			return LevelController.Instance.GetEvolutionState();
		}

	}

	/// <summary>
	/// Uses the first ToyEvoSettings entry for the current evolution; with no animation, no entries
	/// or no match the scale is 1.
	/// </summary>
	float GetToyScaleForEvolution()
	{
		if(currentToyAnimation == null || currentToyAnimation.ToyEvoSettings.Count == 0)
		{
			return 1;
		}

		Evolution evo = GetEvolution();
		if(_Debug) { print("is an " + evo); }
		for (int i = 0; i < currentToyAnimation.ToyEvoSettings.Count; i++)
		{
			if(currentToyAnimation.ToyEvoSettings[i].EvolutionState == evo)
			{
				return currentToyAnimation.ToyEvoSettings[i].Scale;
			}
		}

		DebugController.LogWarning("Unable to find a ToyEvoSetting for the evolution '" + evo + "' of toy " + currentToy.ToyName);
		return 1;
	}

	/// <summary>
	/// Same lookup as the scale, but falls back to a zero offset and logs why.
	/// </summary>
	Vector3 GetToyPositionOffsetForEvolution()
	{
		if(currentToyAnimation == null || currentToyAnimation.ToyEvoSettings.Count == 0)
		{
			if (currentToyAnimation == null) { DebugController.LogWarning("Unable to search for ToyEvosettings, because currentToyAnimation is null"); }
			if (currentToyAnimation != null && currentToyAnimation.ToyEvoSettings.Count == 0) { DebugController.LogWarning("Unable to search for ToyEvosettings, because no ToyEvosettings are set on the currentToy!"); }
			return Vector3.zero;
		}

		Evolution evo = GetEvolution();
		for (int i = 0; i < currentToyAnimation.ToyEvoSettings.Count; i++)
		{
			if(currentToyAnimation.ToyEvoSettings[i].EvolutionState == evo)
			{
				if(_Debug) { DebugController.Log("Found ToyPositionOffset of " + currentToyAnimation.ToyEvoSettings[i].ToyPositionOffset + " for the Evolution " + evo); }
				return currentToyAnimation.ToyEvoSettings[i].ToyPositionOffset;
			}
		}

		DebugController.LogWarning("Unable to find a ToyEvoSetting for the evolution '" + evo + "' of toy " + currentToy.ToyName);
		return Vector3.zero;
	}

	/// <summary>
	/// Offset for the character in StartToyAnimation; zero when no entry matches.
	/// </summary>
	Vector3 GetCharacterPositionOffsetForEvolution()
	{
		if(currentToyAnimation == null || currentToyAnimation.ToyEvoSettings.Count == 0)
		{
			return Vector3.zero;
		}

		Evolution evo = GetEvolution();
		for (int i = 0; i < currentToyAnimation.ToyEvoSettings.Count; i++)
		{
			if(currentToyAnimation.ToyEvoSettings[i].EvolutionState == evo)
			{
				return currentToyAnimation.ToyEvoSettings[i].CharacterPositionOffset;
			}
		}

		DebugController.LogWarning("Unable to find a ToyEvoSetting for the evolution '" + evo + "' of toy " + currentToy.ToyName);
		return Vector3.zero;
	}

	//HardFix
	//Some toys will not be at the right position after ragdolling, because the root transform stays at start position.
	public void RestoreHirarchieToBonePos(GameObject aObject)
	{
		// GetComponentsInChildren includes the object itself, so the root is tested for "bone"
		// too; only the first match is used.
		var transforms = aObject.transform.GetComponentsInChildren<Transform>();
		GameObject bone = null;

		foreach (var aTransform in transforms)
		{
			if(aTransform.gameObject.name.Contains("bone"))
			{
				bone = aTransform.gameObject;
				break;
			}
		}
		if(bone != null)
		{
			var newRootpos = bone.transform.position;
			aObject.transform.position = newRootpos;
			// Each transform, the bone included, is set to the bone's original world position, so
			// the whole hierarchy collapses onto that point.
			foreach (var aTransform in transforms)
			{
				aTransform.transform.position = newRootpos;
			}
		}
	}

	/// <summary>
	/// Returns null when no toy has the type.
	/// </summary>
	public GameObject GetToyPefab(Enums.ToyType toyType)
	{
		return Toys
			.Where(toy => toy.ToyType == toyType)
			.Select(toy => toy.ToyPrefab)
			.FirstOrDefault();
	}

	/// <summary>
	/// Only TheToy is replaced; the cached toyAnimator is not refreshed.
	/// </summary>
	public void SetCurrentToyReference(GameObject newToyReference)
	{
		if(currentToy == null)
		{
			Debug.LogError("Can not replace the current Toys GameObject reference, because currentToy is null!");
			return;
		}

		currentToy.TheToy = newToyReference;
	}

	/// <summary>
	/// Returns without updating BorderColliderEnabled when a plane is missing, so planes already
	/// changed keep the new value and the next call runs again.
	/// </summary>
	public void SetBorderCollider(bool value)
	{
		//nothing to Do
		if(BorderColliderEnabled == value) return;

		if(!searchedBorderCollider) FindBorderCollider();

		for (int i = 0; i < borderPlanes.Length; i++)
		{
			if(borderPlanes[i] == null)
			{
				DebugController.LogWarning("Can set BorderPlane Collider with index " + i + " because its null... abort!");
				return;
			}
			borderPlanes[i].GetComponent<Collider>().enabled = value;

		}

		BorderColliderEnabled = value;
	}

	/// <summary>
	/// Tags Top, Left and Right fill indices 0, 1 and 2.
	/// </summary>
	void FindBorderCollider()
	{
		borderPlanes[0] = GameObject.FindGameObjectWithTag("Top");
		borderPlanes[1] = GameObject.FindGameObjectWithTag("Left");
		borderPlanes[2] = GameObject.FindGameObjectWithTag("Right");

		searchedBorderCollider = true;
	}
	
	public ToyPhysicSettings GetCurrentToyPhysicSettings()
	{
		if(currentToy != null)
		{
			return currentToy.ToyPhysicSettings;
		}

		return null;
	}

	/// <summary>
	/// Waits scaled game time before setting the flag.
	/// </summary>
	IEnumerator SetCharAnimatorFlagDelayed(string flagName, bool value, float delay)
	{
		yield return new WaitForSeconds(delay);
		FrogIk.Instance.Animator.SetBool(flagName, value);
	}

	IEnumerator SetToyAnimatorFlagDelayed(string flagName, bool value, float delay)
	{
		yield return new WaitForSeconds(delay);
		SetToyAnimatorFlag(flagName, value);
	}

	/// <summary>
	/// Stops the current animation and marks the session interrupted; Update resumes it at idle
	/// unless IsPlayingWithToy is set again first.
	/// </summary>
	public void PauseCurrentToyAnimation()
	{
		if(!PlayingWithToySession) { return; }
		
		InterruptedToySequence = true;
		IsPlayingWithToy = false;

		FrogIk.Instance.Animator.SetBool(currentToyAnimation.AnimatorFlag, false);

		if(currentToy != null && currentToy.TheToy != null && toyAnimator != null)
		{
			SetToyAnimatorFlag(currentToyAnimation.AnimatorFlag, false);
		}
	}

	/// <summary>
	/// Allowed only while the toy is actively used.
	/// </summary>
	public void StartBothering()
	{
		if(!IsPlayingWithToy)
		{
			DebugController.LogWarning("Not playing with a toy, can not bother!");
			return;
		}
		
		AnimationController.Instance.SetBotherAnimation(true);
		IsBothering = true;
	}

	/// <summary>
	/// Turns off the character's bother animation and sets "DoBother" on the toy's animator when
	/// one is cached.
	/// </summary>
	public void StopBothering()
	{
		AnimationController.Instance.SetBotherAnimation(false);
		if(toyAnimator)
		{
			SetToyAnimatorFlag("DoBother", true);
		}
	}

	/// <summary>
	/// The toy animator is re-enabled first, since DisableToyAnimator may have switched it off.
	/// </summary>
	public void SetBothAnimators(string animatorFlag, bool value)
	{
		FrogIk.Instance.Animator.SetBool(animatorFlag, value);
		if(toyAnimator)
		{
			toyAnimator.enabled = true;
			SetToyAnimatorFlag(animatorFlag, value);
		}
	}

	/// <summary>
	/// Toys with IsToyAnimated off are skipped before any lookup; currentToy must be set.
	/// </summary>
	public void SetToyAnimatorFlag(string animatorFlag, bool value)
	{
		if(!currentToy.IsToyAnimated)
		{
			return;
		}

		if(toyAnimator || FindToyAnimator())
		{
			toyAnimator.SetBool(animatorFlag, value);
		}
		else
		{
			Debug.LogError("Unable to set ToyAnimator flag '" + animatorFlag + "'=" + value + ", bacause no Animator found!");
		}
	}
}
