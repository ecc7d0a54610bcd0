using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class IdleController : MonoBehaviour {

	/// <summary>
	/// The last IdleController to wake becomes the single shared instance.
	/// </summary>
	public static IdleController Instance;
	
	private bool isInitialized;	
	
	public bool TestMode;
	
	public bool _Debug;
	GUIText DebugGui;
	
	public Enums.Mood currentAnimatorMood = Enums.Mood.None;
	Enums.Mood moodToSet = Enums.Mood.None;
	
	Enums.LockMode idleLockState = Enums.LockMode.None;

	public IdleMoodBlendTreeSequences[] IdleAnimations;
	
	public bool UseNormalizedBlendtreeTime;
	
	int idleAnimationCount;
	public int IdleIndex;
	
	public int CurrentIdleSequencePart;
	public float NormalizedTimeEndOffset;
	int loopCounter;
	int loopsTillSwitch;

	bool firstIdleSoundPlay;
	
	private bool orderToSetNewIdleIndexAfterIdleLeft;
		
	private IdleBlendTreeSequence currentBlendTreeSequence;
	
	void Awake(){
		Instance = this;
		
		LaunchController.InitAwake += InitAwake;

		// The total across all moods is the divisor when the blend tree index is normalised to 0
		// to 1.
		idleAnimationCount = 0;
		foreach(IdleMoodBlendTreeSequences mood in IdleAnimations){
			foreach(IdleBlendTreeSequence sequence in mood.IdleBlendTreeSequences){
				idleAnimationCount += sequence.IdleBlendTreeAnimations.Length;
			}
		}
		
		DebugController.LogWarning("IdleAnimationCount: " + idleAnimationCount);
		
	}

	void InitAwake () {
		
		moodToSet = Enums.Mood.Neutral;
		// Done in awake for beeing before any other function call (e.g IdleHappyBreak => call: IdleState.Awake())
		SetNewIdleIndexForMood(moodToSet);
		
		if (TestMode) {
			AnimationController.Instance.FrogBehaviour.PlayGreetingAtStart = false;
			AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;
			BubbleFeedbackAnimationController.Instance.ActivateBubbleSystem = false;
		}
		
		
		isInitialized = true;
	}
	
	void OnEnable () {
		NeedController.OnMoodChanged += OnMoodChanged;
		
		IllnessController.OnIllnessOccured += OnIllnessOccured;
		IllnessController.OnIllnessCured += OnIllnessCured;
		
		SpinTheFrog.OnAnnoyance += OnAnnoyance;
		AnimationController.OnAnnoyance += OnAnnoyance;
		
		SleepController.OnGettingSleepy += OnGettingSleepy;
		SleepController.OnWakeUp += OnWakeUp;
		
		AnimationController.OnCalmDown += OnCalmDown;
		TickleTheFrog.OnCalmDown += OnCalmDown;
		
		TimebreakerController.OnTimebreakerTriggered += OnTimebreakerTriggered;
	}
	
	void OnDisable () {
		NeedController.OnMoodChanged -= OnMoodChanged;
		
		IllnessController.OnIllnessOccured -= OnIllnessOccured;
		IllnessController.OnIllnessCured -= OnIllnessCured;
		
		SpinTheFrog.OnAnnoyance -= OnAnnoyance;
		AnimationController.OnAnnoyance -= OnAnnoyance;
		
		SleepController.OnGettingSleepy -= OnGettingSleepy;
		SleepController.OnWakeUp -= OnWakeUp;
		
		AnimationController.OnCalmDown -= OnCalmDown;
		TickleTheFrog.OnCalmDown -= OnCalmDown;
		
		TimebreakerController.OnTimebreakerTriggered -= OnTimebreakerTriggered;
	}
	
	void OnTimebreakerTriggered (bool isInTimeBreaker)
	{
		AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = !isInTimeBreaker;
		
		moodToSet = isInTimeBreaker?Enums.Mood.Weird:NeedController.Instance.GetMoodCondition();
		// Entering a time breaker locks the idle to Weird; leaving it unlocks and restores the
		// needs-based mood.
		SetNewIdleIndexForMood(moodToSet,isInTimeBreaker?Enums.LockMode.Locked:Enums.LockMode.Unlocked);
	}

	void OnGettingSleepy(){
		moodToSet = Enums.Mood.Tired;
		SetNewIdleIndexForMood(moodToSet);
	}
	
	void OnWakeUp(bool forceAwakeIdle){
		if(forceAwakeIdle){
			moodToSet = NeedController.Instance.GetMoodCondition();
			Player.Instance.ForceUpdateAnimationConditions();
			SetNewIdleIndexForMood(moodToSet);
		}else{
			moodToSet = Enums.Mood.Tired;
			SetNewIdleIndexForMood(moodToSet);
		}
	}

	void OnAnnoyance(){
		moodToSet = Enums.Mood.Angry;
		SetNewIdleIndexForMood(moodToSet);
		
		// Update Player Conditions to inform the animator that there's annoyance
		Player.Instance.ForceUpdateAnimationConditions();
	}
	
	void OnCalmDown()
	{
		moodToSet = NeedController.Instance.GetMoodCondition();
		// Update Player Conditions to inform the animator that the annoyance is gone
		Player.Instance.ForceUpdateAnimationConditions();
		
		SetNewIdleIndexForMood(moodToSet);
	}
	
	// Illness
	
	// Illness signalers
	void OnIllnessOccured(Illness illness, bool wasIllbefore)
	{
		// Only stores the mood; the Ill index is chosen the next time idle is left, because
		// SetNewIdleIndexForMood forces Ill anyway while ill.
		moodToSet = Enums.Mood.Ill;
	}
	
	void OnIllnessCured()
	{
		moodToSet = NeedController.Instance.GetMoodCondition();
		SetNewIdleIndexForMood(moodToSet);
	}
	// Mood signaler
	void OnMoodChanged(Enums.Mood mood)
	{
		// Do not get idle as an illness is forcing the frog to also be ill
		if(!IllnessController.Instance.IsIll){
			
			moodToSet = TimebreakerController.Instance.IsInTimebreaker?Enums.Mood.Weird:mood;
			
			// if not idling we set a new idle index immediately, otherwise moodToSet is used when idle is left
			if(!AnimatorController.Instance.AnimatorInState(AnimatorStates.IdleState,0)){
				SetNewIdleIndexForMood(moodToSet);
			}
		}
		
		
	}
	
	void Update () {
		if(!isInitialized){return;}
		
		// AnimationController debug, create testing object if not existing
		if(_Debug){
			if(!DebugGui){
				GameObject go = new GameObject("IdleController DebugGUI");
				go.transform.position = new Vector3(0.4f,0.8f,0f);
				go.layer = LayerMask.NameToLayer("GUI");
				DebugGui = go.AddComponent<GUIText>();
			}
		}else{
			if(DebugGui){
				Destroy(DebugGui);
			}
		}

		CheckSoundAndCurrentIdleIndex();
		
		if(DebugGui){
			
			DebugGui.text = "NormalizedTime: " + AnimatorController.Instance.GetNormalizedTime(CharacterAnimatorLayer.BaseLayer) +
				"\nIdleIndexLockState: " + idleLockState +
				"\nAnimator's IdleIndex: " + FrogIk.Instance.Animator.GetFloat(AnimatorParams.IdleIndexHash) +
				"\nIdleController.Index: " + IdleIndex + 
				" \nNeedController.GetMoodState(): " + NeedController.Instance.GetMoodState() +
				"\nFirstThreeMinutesController.IsInTutorial(): " + FirstThreeMinutesController.Instance.IsInTutorial() +
				"\nAnimator.GetBool(''IsInTutorial''): " + FrogIk.Instance.Animator.GetBool(AnimatorParams.IsInTutorialHash) +
				"\nCurrentAnimatorMood: " + currentAnimatorMood +
				"\nSitLayerWeight: " + FrogIk.Instance.Animator.GetLayerWeight(CharacterAnimatorLayer.SitLayer) +
				"";

		}
	}
	
	void PlayIdleSound(IdleBlendTreeAnimation idleBlendTreeAnimation)
	{
		// Play Idle Sound
		if(idleBlendTreeAnimation.AudioClipPath.Count > 0 && !MiniGameController.Instance.PlayingMiniGame){
			
			// Plays when the probability beats a random 0 to 1 draw, so 0.3 plays about 30% of the
			// time; otherwise the frog sound layer is silenced.
			if(idleBlendTreeAnimation.AnimationAudioClipsPropability - UnityEngine.Random.value > 0.0f)
			{
				SoundController.Instance.PlayFrom(idleBlendTreeAnimation.AudioClipPath[UnityEngine.Random.Range(0,idleBlendTreeAnimation.AudioClipPath.Count)], SoundController.SoundLayer.Frog, idleBlendTreeAnimation.AudioClipStartTime, idleBlendTreeAnimation.AudioClipVolume);
			}else
			{
				SoundController.Instance.Stop(SoundController.SoundLayer.Frog);
			}
			
			
		}
		
	}
	
	void SetIdleIndex(int newIdleIndex)
	{

		IdleIndex = newIdleIndex;
		
		// Use 0-1 for blendtrees params
		float animatorIdleIndex = (UseNormalizedBlendtreeTime)?(float)IdleIndex/(float)idleAnimationCount:IdleIndex;
		
		// Set Animator Index
		FrogIk.Instance.Animator.SetFloat(AnimatorParams.IdleIndexHash, animatorIdleIndex);
	}
	
	void SetNextAnimationSegment()
	{
		// If last index, jump back to the idle blend tree's first index
		if(CurrentIdleSequencePart + 1 > currentBlendTreeSequence.IdleBlendTreeAnimations.Length-1){
			
			SetIdleIndex(currentBlendTreeSequence.IdleBlendTreeAnimations[0].IdleIndex);
			CurrentIdleSequencePart = 0;
		}else{
			// next index
			SetIdleIndex(IdleIndex + 1);
			CurrentIdleSequencePart++;
		}
		
		// Tutorial Fix for Sound
		if(FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint > 1){
			
			// During the tutorial past checkpoint 1, only the first neutral sound plays, whatever
			// the current sequence is.
			PlayIdleSound(GetIdleBlendTreeSequenceOfMood(Enums.Mood.Neutral).IdleBlendTreeAnimations[0] );
			
		}else{
		
			// Play next index
			PlayIdleSound( currentBlendTreeSequence.IdleBlendTreeAnimations[CurrentIdleSequencePart]);
			
		}
	
	}
	
	void CheckSoundAndCurrentIdleIndex()
	{

		// While transitioning, only the exit from idle matters; segments and sounds advance only
		// outside transitions.
		if(FrogIk.Instance.Animator.IsInTransition(CharacterAnimatorLayer.BaseLayer)){
			
			// Transition to another idle state, not our business
			if(AnimatorController.Instance.IsNextBaseStateAnIdleState()){
				return;
			}

			// Leaving idle state, remembers till animator is done with transition
			// Sets the new IdleSequence-State after we Left the Idle Index State, so we can use a new Random index
			if(AnimatorController.Instance.AnimatorInState(AnimatorStates.IdleState,CharacterAnimatorLayer.BaseLayer) && !orderToSetNewIdleIndexAfterIdleLeft){
				if(_Debug){ print(Time.time + " | Leaving IDLE-State, setting order to calculate a new IdleIndex, as soon as the animator is done with the transition"); }
				// Stop current running idle sound
				SoundController.Instance.Stop(SoundController.SoundLayer.Frog);
				// Reset loop counter
				loopCounter = 0;
				// remember that we need an new random idle index after the transition is done
				orderToSetNewIdleIndexAfterIdleLeft = true;
			}
			
			return;
		}
		
		
		// As we are not in a transition we are in one of the Idle states (sit idle, head idle or greet)
		if(AnimatorController.Instance.IsInIdleState() && !EvolutionController.Instance.IsInEvolution){
			
			// Play Idle sound for the first index
			if(firstIdleSoundPlay){
				firstIdleSoundPlay = false;
				// Tutorial Fix for Sound
				if(FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint > 1){
					PlayIdleSound(GetIdleBlendTreeSequenceOfMood(Enums.Mood.Neutral).IdleBlendTreeAnimations[0] );
				}else{
					PlayIdleSound(currentBlendTreeSequence.GetAnimationWithIdleIndex(IdleIndex) );
				}
				
			}
			
			// NormalizedTimeEndOffset starts the next segment slightly before the clip ends, e.g.
			// 0.05 triggers at 0.95.
			if(AnimatorController.Instance.GetNormalizedTime(CharacterAnimatorLayer.BaseLayer) >= 1- NormalizedTimeEndOffset){
				
				loopCounter++;
				
				// Next idle blend tree part
				SetNextAnimationSegment();
				
				// Fake an frog exit and enter of the idle
				AnimatorController.Instance.ForceStateNormalizedTime(0f);
			}
		}			
		
		// The new random index is chosen only once the animator has fully left idle, so the switch
		// is never visible mid-idle.
		if(orderToSetNewIdleIndexAfterIdleLeft && !AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.IdleState, CharacterAnimatorLayer.BaseLayer))
		{
			orderToSetNewIdleIndexAfterIdleLeft = false;
			if(_Debug){ print(Time.time + " | Set new IdleIndex, after leaving Idle-State for next Random Animation on enter!");}
			SetNewIdleIndexForMood(moodToSet);
		}

	}
	
	/// <summary>
	/// Illness overrides the mood except while walking; with LockMode.None the current lock is
	/// kept.
	/// </summary>
	public void SetNewIdleIndexForMood(Enums.Mood moodToSet = Enums.Mood.None, Enums.LockMode lockStatusChange = Enums.LockMode.None, bool isWalking = false){
		
		if(_Debug){ DebugController.Log ("SetNewIdleIndexForMood "+moodToSet); }
		if(!isWalking){
			if(IllnessController.Instance.IsIll){
				moodToSet = Enums.Mood.Ill;
			}
		}
		
		if(_Debug){ DebugController.Log(Time.time + " | SetNewIdleIndexForMood(moodToSet=" + moodToSet + ", lockStatusChange="+lockStatusChange+")"); }
		
		// Idle index locked
		if(lockStatusChange == Enums.LockMode.None && idleLockState == Enums.LockMode.Locked){
			if(_Debug){ DebugController.LogWarning(Time.time + " | IdleIndex is locked to " + idleLockState + " can not change it now!"); }
			return;
		}
		
		// already locked to this mood
		if(IsIdleIndexLocked() && lockStatusChange == Enums.LockMode.Locked && moodToSet == currentAnimatorMood){
			if(_Debug){ DebugController.Log(Time.time + " | No need to Lock the mood to " + moodToSet + ", already locked to this mood!"); }
			return;
		}
		
		// Get the new idle lock state
		idleLockState = lockStatusChange;
		
		// Select an index based on moodCondition
		Enums.Mood nextIdleMood = (moodToSet != Enums.Mood.None)?moodToSet:NeedController.Instance.GetMoodState();
		
		// Set to Animator for conditioning
		currentAnimatorMood = nextIdleMood;
		
		// Prevent idling spasm at checkpoint 6, so the frog doesn't complain while being idle
		if(FirstThreeMinutesController.Instance.CurrentCheckPoint < 7 && idleLockState != Enums.LockMode.Locked){
			if(_Debug) { DebugController.Log(Time.time + " | SetNewIdleIndexForMood() - IsInTutorial && !idleIndexLocked -> set mood to NeutralSitting");}
			nextIdleMood = Enums.Mood.NeutralSitting;
		}else if(_Debug) { DebugController.Log(Time.time + " | Now setting FrogMood to " + nextIdleMood);}
		
		// Search using mood
		foreach(IdleMoodBlendTreeSequences mood in IdleAnimations)
		{	
			if(mood.Mood == nextIdleMood){
				
				// Set Mood
				int animationIndex = UnityEngine.Random.Range(0,mood.IdleBlendTreeSequences.Length);

				// Variate next index
				int animationCount = mood.IdleBlendTreeSequences[animationIndex].IdleBlendTreeAnimations.Length;

				int nextIdleSequence = UnityEngine.Random.Range(0,animationCount);
				
				// A repeated part gets a second random offset; this can still land on the same
				// part, and a count of 1 always does.
				if(nextIdleSequence == CurrentIdleSequencePart){
					CurrentIdleSequencePart = (nextIdleSequence + UnityEngine.Random.Range(0,animationCount))%animationCount;
				}else{
					CurrentIdleSequencePart = nextIdleSequence;
				}

				currentBlendTreeSequence =  mood.IdleBlendTreeSequences[animationIndex];
				
				// Set a new index of the sequence
				SetIdleIndex(currentBlendTreeSequence.IdleBlendTreeAnimations[CurrentIdleSequencePart].IdleIndex);
				
				// Set the Sound to play on the first index (loop the tree)
				firstIdleSoundPlay = true;

				// Task Complete
				return;
			}
		}
		
		// With no matching mood entry, the current sequence and index stay unchanged.
		Debug.LogError(Time.time + " | Unable to find a IdleAnimationSequence for this mood: " + nextIdleMood);
	}
	
	IdleBlendTreeSequence GetIdleBlendTreeSequenceOfMood(Enums.Mood mood)
	{
		// Search using mood
		foreach(IdleMoodBlendTreeSequences idleAnimationSequence in IdleAnimations)
		{	
			if(idleAnimationSequence.Mood == mood){
				// An empty mood entry is skipped and the search goes on to later entries with the
				// same mood.
				if(idleAnimationSequence.IdleBlendTreeSequences.Length > 0){
					return idleAnimationSequence.IdleBlendTreeSequences[0];
					
				}else{
					DebugController.LogWarning(Time.time + " | Found a empty IdleBlendTreeSequence for the mood "+mood +", search for another");
				}
				
			}
		}
		
		Debug.LogError(Time.time + " | Unable to find a IdleBlendTreeSequence with the Mood");
		
		return null;
	}

	public bool IsIdleIndexLocked(){
		return idleLockState == Enums.LockMode.Locked;
	}
}

[System.Serializable]
public class IdleMoodBlendTreeSequences  {
	
	public string Description;
	public Enums.Mood Mood;	
	public IdleBlendTreeSequence[] IdleBlendTreeSequences;
	
}

[System.Serializable]
public class IdleBlendTreeSequence {
	
	public string Description;
	/// <summary>
	/// MinLoopCount and MaxLoopCount are not read by IdleController.
	/// </summary>
	public int MinLoopCount;
	public int MaxLoopCount = 1;
	
	public IdleBlendTreeAnimation[] IdleBlendTreeAnimations;
	
	public IdleBlendTreeAnimation GetAnimationWithIdleIndex(int idleIndex) {
		// Returns null when no animation has that index.
		return IdleBlendTreeAnimations.FirstOrDefault(idleBlendTreeAnimation => idleBlendTreeAnimation.IdleIndex == idleIndex);
	}
}

[System.Serializable]
public class IdleBlendTreeAnimation  {
	
	public string Description;
	public List<string> AudioClipPath;
	public float AudioClipStartTime;
	// The idle index set in the animatorController for the current IdleBlendTreeAnimation, used to jump between IdleBlendTreeAnimations
	public int IdleIndex;
	// between 0.0 & 1.0
	public float AnimationAudioClipsPropability = 1.0f;
	public float AudioClipVolume = 1.0f;
	
}
