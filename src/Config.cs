using System;
using UnityEngine;
using System.Collections.Generic; // List ...

[Serializable]
public class Gestures
{
	public bool LiftUp;
	public bool Poke;
	public bool PullAway;
	public bool Spin;
	public bool Tickle;
	public bool PullOrSwipeOutsideOfMenu;
}

[Serializable]
public class StruggleSettings
{
	/// <summary>
	/// Heights are in world units. Struggling starts above 0.75 and stops below 0.3, and the gap
	/// between the two keeps the state from flickering around a single threshold.
	/// </summary>
	public float MaxDistanceToGround = 3.0f;
	public float LiftUpHappyStartHeight = 0.25f;
	public float StruggleStartHeight = 0.75f;
	public float StruggleStopHeight = 0.3f;
	public bool HeightDependingAnimationSpeed = false;
	public float MinAnimationSpeed = 1.0f;
	public float MaxAnimationSpeed = 2.0f;
}

[Serializable]
public class DebugOutput
{
	public bool ConsolePriorityQueue;
	public bool ConsoleTranstionInfo;
    public bool ConsoleAnimationInterruption;
	public bool ConsoleAnimationFxStop;
	public bool ConsoleRootRetransformation;
	public bool ConsoleLevelUp;
	public bool ConsoleSwipe;
	public bool ConsoleTickleTheFrog;
	public bool ConsoleFrogLockState;
	public bool ConsoleMenuState;
	public bool ConsoleFrogFall;
	public bool ConsoleWalker;
	public bool ConsoleWalkSound;
	public bool ConsoleCellphone;
	public bool ConsoleAnimationAudio;
}
 
[Serializable]
public class AnimationAudioClip
{
	public float Volume = 1;
	public float Delay;
	public bool IsLooping;
	public string AudioClipPath;

	public override string ToString()
	{
		return "AudioClipPath: " + AudioClipPath + ", Delay: " + Delay + ", Volume: " + Volume + ", isLooping: " + IsLooping;
	}
}

[Serializable]
public class CoinPhysics
{
	public bool EnableCoinPhysics = true;
	public float ExplosionForce = 2.5f;
	public float ExplosionRadius = 2.5f;
	public float ExplosionUpwardsModifier = 0.5f;
	public bool ShowExplosionDebug;
	public Material AlphaRedMaterial;
}

[Serializable]
public class FrogBehaviour
{
    public bool BusyOnStart = false;
    public bool AllowAnimationInterruption = true;
	public bool PlayGreetingAtStart = true;
	public bool LeaveMenuOnFrogTap = true;
    public bool SwipesWhileWalkEnabled = true;
	public float MinCleaningTimeForShake = 2.0f;
    public bool StabilzeFeet = false;
}

[Serializable]
public class BehaviourAnimationSettings
{
	public bool EnableBehaviourAnimations = true;
	public bool OverrideAnimatorRootMotion = true;
	/// <summary>
	/// Fields marked NonSerialized hold runtime state. They are not saved with the settings and
	/// start from their field initializers.
	/// </summary>
	[NonSerialized]
	public float BehaviourAnimationTimer = 0;
	public float BehaviourAnimationSpacingMaximum = 30.0f;
	public float BehaviourAnimationSpacingMinimum = 15.0f;
	/// <summary>
	/// A value of 0 leaves the random spacing between the minimum and maximum in use. Set a value
	/// to debug a specific animation.
	/// </summary>
	public float BehaviourAnimationSpacing = 0.0f;		// use this to debug a specific animation
	[NonSerialized]
	public float ForceUpdateTimer = 0;
	public float MinTimeBetweenForceUpdateAnimationConditions = 30.0f;
	[NonSerialized]
	public float SumOfAnimationLength = 0;
	[NonSerialized]
	public float NextBehaviorAnimationPlayTime = 5.0f;
	
	public bool UseDynamicAnimationPriorities = true;
	public float animationLengthBuffer = 0.1f;

    // Delays the first behaviour animation after start, so the frog does not make an odd test-screen movement at every game start.
    public float FirstBehaviourAnimationStartDelay = 8.0f;
	
    public bool UseStaticAnimationLength = false;
    public float AnimationLengthErrorThreshold = 0.05f;	// since animation lengths do not agree with imported fbx animation clips, we need a tolerance value

	private bool enableGestures = false;

	public bool EnableGestures
	{
		get { return enableGestures; }
		set { enableGestures = value; }
	}
}

[Serializable]
public class RootRetransformation
{
    public bool DoRootRetransformation = true;
    public float RootRetransformationSpeed = 10.0f;

    [NonSerialized]
    public bool RootRetransformationInProgress;
    [NonSerialized]
    public bool ForceRootRetransformation;
    [NonSerialized]
    public Quaternion RootStartRotation;
    [NonSerialized]
    public Vector3 RootStartPoint;
}

[Serializable]
public class MyAnimatorStateInfo
{
	public string StateName;
	public string StateMachine;
	public int StateHash;

    #region Cstr. / Destr.

    public MyAnimatorStateInfo(int nameHash, string stateMachine, string stateName, bool checkReportedHash = false)
	{
		StateMachine = stateMachine;
		StateName = stateName;
		// The hash is always built from "StateMachine.StateName" rather than taken from the
		// reported nameHash. The reported value can belong to an overriding action-layer state
		// instead of the base-layer state that is wanted.
		StateHash = Animator.StringToHash(StateMachine + "." + StateName);

        // do not use nameHash from report function since this is calculated from animator result: Animator ResultNameHash = Animator.StringToHash(StateMachine + state.Name);
        // can not use it, because it is sometimes not the state hash that we want to have: sometimes we want to have the hash of a base layer animation,
        // but the animator reports the hash of the action overrided state in the action layer

        // for debugging only: check if cached hash is equal to hash reported by unity
        if (checkReportedHash)
		{
			if (StateHash != nameHash)
			{
				DebugController.LogError("Reported StateHash is not equal calculated one!");
			}
		}
	}

    /// <summary>
    /// Returns false and keeps the old hash when either name is empty.
    /// </summary>
    public bool UpdateStateHash()
    {
        if (string.IsNullOrEmpty(StateMachine))
        {
            return false;
        }

        if (string.IsNullOrEmpty(StateName))
        {
            return false;
        }

        StateHash = Animator.StringToHash(StateMachine + "." + StateName);
        return true;
    }

    #endregion
}

[Serializable]
public class LevelUpGuiAnimation
{
    public int AnimationStartFrame;
    public int ShowGuiFrame;
}

/**
 * Animationsettings that defines how an animation should be played and what an animation does.
 */
[Serializable]
public class AnimationSettings
{
	public string Description;

	public AnimationClip AnimationClip;

	public AnimationAudioClip[] AnimationAudioClips;
	public float AnimationAudioClipsPropability = 1.0f;
	public Enums.MultipleSoundBehaviour MultipleSoundBehaviour;
	public Enums.SoundPlayBehaviour SoundPlayBehaviour;

	public float ParticleEffectDelay;
	
	public string StartBoolName;		// Boolname for a behaviour animation/status flag
	public int StartBoolHash;
	public string GoToBoolName;		// Boolname for an action which adds an action layer
	public int GoToBoolHash;
    public bool IsLooping = false;

    #region test
    // animator state name could be overwritten here
    public List<MyAnimatorStateInfo> MyAnimatorStateInfo;
	#endregion
	
	public Enums.AnimationType AnimationType;
	public bool IsInterruptible = false;

	//Debug
	public bool ApplyRootMotion = true;

	//Animation Category
	public Enums.AnimationCategory AnimationCategory = Enums.AnimationCategory.Other;
	
	#region AnimationCategory -> priority stuff

	private int _priority;

	/// <summary>
	/// Lower numbers come first in the category table, with Illness at 0 and Other at 7.
	/// IncreasePriority subtracts from the value and DecreasePriority adds to it. The value is 0
	/// until ResetPriority is called.
	/// </summary>
	public int Priority {
		get {
			return _priority;
		}
		private set {
			_priority = value;
		}
	}

	public void ResetPriority()
	{
		Priority = GetDefaultPriority();
	}

	public void IncreasePriority(uint value)
	{
		// Values are cast from uint to int, so amounts above int.MaxValue wrap around to negative
		// numbers.
		Priority -= (int)value;
	}

	public void DecreasePriority(uint value)
	{
		Priority += (int)value;
	}

	public int GetDefaultPriority()
	{
		return GetPriorityOfAnimationCategory(AnimationCategory);
	}

    public static int GetPriorityOfAnimationCategory(Enums.AnimationCategory category)
    {
        switch (category)
        {
            case Enums.AnimationCategory.Illness:
                return 0;
            case Enums.AnimationCategory.Special:
                return 1;
            case Enums.AnimationCategory.Mood:
                return 2;
            case Enums.AnimationCategory.BasicNeed:
                return 3;
            case Enums.AnimationCategory.NeedSymptom:
                return 4;
            case Enums.AnimationCategory.MoodReaction:
                return 5;
            case Enums.AnimationCategory.EnvironmentInteraction:
                return 6;
            case Enums.AnimationCategory.Other:
                return 7;
            default:
                // Categories not in the table get 99 and sort after every listed category.
                return 99;
        }
    }

	#endregion
		
	public float AnimationLength = 1.0f;

	public bool LookAtAllowed = true;

	public List<MyAnimationEvent> AnimationEventsOnEnter = new List<MyAnimationEvent>();
	
	public Gestures AvailableGestures = new Gestures();

    public Enums.FeetLayerOverride FeetLayerOverride;

	/**
	 * Returns the normalized time (0-1) of the given frame, returns -1 if an error occcured
	 */
	public float GetNormalizedTimeOfAnimationFrame(int frame, int startFrame = 0)
	{
		if (AnimationClip == null)
		{
			return -1;
		}

		float[] normalisedTimes = GetNormalizedTimeOfAnimationFrames(new int[] { frame }, startFrame);
		return normalisedTimes.Length > 0 ? normalisedTimes[0] : -1;
	}

	/**
	 * Returns the normalized times (0-1) of the given frames, returns empty array if an error occcured
	 */
	public float[] GetNormalizedTimeOfAnimationFrames(int[] frames, int startFrame = 0)
	{
		// The result depends on AnimationLength, not on the clip length, and the frame rate is cut
		// down to a whole number. This method does not check the clip for null itself.
		return Helpers.CalcNormaizedTimeFromAnimationFrames(frames, AnimationLength, (int) AnimationClip.frameRate, startFrame);
	}

	/// <summary>
	/// With static lengths turned on, the configured AnimationLength is returned even when it is 0
	/// or less, and only a warning is logged. Otherwise the clip length is used, or 0 if there is
	/// no clip.
	/// </summary>
	public float GetAnimationLength()
	{
		if (AnimationController.Instance.BehaviourAnimationSettings.UseStaticAnimationLength)
		{
			if (AnimationLength <= 0)
			{
				DebugController.LogWarning("AnimationLength of Animation " + Description + " is not valid with the value of " + AnimationLength);
			}
			return AnimationLength;
		}

		if (AnimationClip != null)
		{
			return AnimationClip.length;
		}

		DebugController.LogWarning("Unable to return AnimationLength of Animation " + Description);
		return 0;
	}

	public int GetAnimationLengthInFrames()
	{
        if (AnimationClip == null)
        {
            return -1;
        }

        // Rounds to the nearest frame. For example, 2.5 s at 30 fps gives 75 frames.
        return  Mathf.RoundToInt(GetAnimationLength() * AnimationClip.frameRate);
	}

	public void CheckAnimationEvents(Enums.MyAnimationEventTime eventTime)
	{
		if (AnimationEventsOnEnter.Count == 0)
		{
            // no animation event for this animation, so nothing to check, everything is fine
			return;
		}

		foreach (var animationEvent in AnimationEventsOnEnter)
		{
            if (eventTime != animationEvent.EventTime)
			{
                continue;
			}

		    if (animationEvent.AnimationConditions.Count == 0)
			{
                // no animation conditions, so the event has to be always triggered --> trigger all callbacks
                animationEvent.TriggerAllAnimationCallbacks();
                continue;
			}
            
			// With And, the flag starts as true and the first false condition ends the check. With
			// Or, it starts as false and the first true condition ends the check. Any other link
			// value leaves the flag false.
			bool shouldTrigger = animationEvent.ConditionLink == Enums.MultipleConditionLink.And;
			if (animationEvent.ConditionLink == Enums.MultipleConditionLink.Or)
			{
				shouldTrigger = false; // @note: initial value is changed to true if any condition is true...
			}

			foreach (var condition in animationEvent.AnimationConditions)
			{
				bool conditionToCheck = condition.CheckCondition();
				if (conditionToCheck && animationEvent.ConditionLink == Enums.MultipleConditionLink.Or)
				{
					shouldTrigger = true;	// @note: at least one condition is true, so it doesn't matter what other conditions may look like
					break;
				}
				if (conditionToCheck == false && animationEvent.ConditionLink == Enums.MultipleConditionLink.And)
				{
					shouldTrigger = false;	// @note: at least one condition is false, so it doesn't matter what other conditions may look like
					break;
				}
			}

			if (shouldTrigger)
			{
				animationEvent.TriggerAllAnimationCallbacks();
			}
		} // for all animationEvents (triggers)
	}

	#region Hash Functions
	
	/// <summary>
	/// An empty name leaves the earlier hash unchanged.
	/// </summary>
	public void UpdateHashes()
	{
		if (!string.IsNullOrEmpty(GoToBoolName))
		{
			GoToBoolHash = Animator.StringToHash(GoToBoolName);
		}

		if (!string.IsNullOrEmpty(StartBoolName))
		{
			StartBoolHash = Animator.StringToHash(StartBoolName);
		}
	}

	/// <summary>
	/// Returns the hash of the first entry whose state machine matches, or -1 when none matches.
	/// </summary>
	public int GetAnimatorStateHashOfStateMachine(string stateMachine = "Base Layer")
	{
		foreach (var item in MyAnimatorStateInfo)
		{
			if (item.StateMachine.Equals(stateMachine))
			{
				return item.StateHash;
			}
		}
		return -1;
	}
	
	#endregion
}
