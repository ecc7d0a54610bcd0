/*
 * Tracks which sub-state machine the frog's Animator (reached through FrogIk.Instance.Animator) is
 * in, and wraps common Animator queries and parameter writes. Ten boolean flags cache membership
 * in each sub-state machine. They change when a layer 0 transition heads to a known entry or exit
 * state, and FixedUpdate polls for this once LaunchController raises InitAwake. A forced check
 * asks IsAnimatorInSubStateMachine instead, which matches the current state against the
 * AnimationSettings that AnimationController holds for it. Callers read the flags through the
 * In*StateMachine methods, request moves with GoToJumpIdle and GotoMenu, and clear leftover Start
 * triggers and Do bools in bulk.
 */
using UnityEngine;

public class AnimatorController : MonoBehaviour {

	/// <summary>
	/// Set by whichever component runs Awake last. It is null until then, and every other script
	/// reaches this controller only through it.
	/// </summary>
	public static AnimatorController Instance;
	
	public AnimatorController()
	{
	}

	/// <summary>
	/// Stays false until LaunchController raises InitAwake, so FixedUpdate does no polling before
	/// launch setup has run.
	/// </summary>
	private bool isInitialized;

	/// <summary>
	/// Cached membership flags, one per sub-state machine. Each changes only in four ways: during a
	/// layer 0 transition (by its destination state), by a forced check, by SetInMenuStateMachine,
	/// or by ResetInStateMachineFlags. Between transitions they hold the last value seen.
	/// </summary>
	bool animatorInMenuStatemachine;
	bool animatorInStageStatemachine;
	bool animatorInPlayGamesStatemachine;
	bool animatorInSleepStatemachine;
	bool animatorInClapHandsStatemachine;
	bool animatorInSkateboardStatemachine;
	bool animatorInPlayWithBallStateMachine;
	bool animatorInPlayWithPacifierStateMachine;
	bool animatorInPlayWithRattleStateMachine;
	bool animatorInPlayWithBricksStateMachine;
	

	void Awake()
	{
		Instance = this;
		
		// Polling starts only once the launch sequence raises InitAwake; if it is never raised,
		// the flags are never updated by FixedUpdate.
		LaunchController.InitAwake += InitAwake;
		
	}

	void InitAwake()
	{
		isInitialized = true;
	}

	void FixedUpdate()
	{
		if (!isInitialized)
		{
			return;
		}

		// Sampled once per fixed step. A transition that starts and ends between two fixed steps
		// is never seen, and the flags keep their old values until a forced check.
		CheckSubstateMachineStatus();
	}

	public void CheckSubstateMachineStatus(bool forceCheck = false)
	{
		// Without forceCheck, work is done only while layer 0 is mid-transition, because the
		// non-forced rules read the next state. With forceCheck during a transition, every method
		// except InClapHandsStateMachine still falls through to its transition rules instead of a
		// direct query.
		if (AnimatorInTransition() || forceCheck)
		{
			InMenuStateMachine(forceCheck);
			InPlayGamesStateMachine(forceCheck);
			InSleepStateMachine(forceCheck);
			InClapHandsStateMachine(forceCheck);
			InSkateboardStateMachine(forceCheck);
			InPlayWithBallStateMachine(forceCheck);
			InPlayWithPaciefierStateMachine(forceCheck);
			InPlayWithRattleStateMachine(forceCheck);
			InPlayWithBricksStateMachine(forceCheck);
			InStageStateMachine(forceCheck);
		}
	}

	public bool AnimatorInState(int targetAnimatorState, int animationLayer = 0)
	{
		// Compares the current state's nameHash with a hash such as one from AnimatorStates, on
		// layer 0 unless another layer is given. It requires FrogIk.Instance and its Animator to
		// exist.
		return FrogIk.Instance.Animator.GetCurrentAnimatorStateInfo(animationLayer).nameHash == targetAnimatorState;
	}

	public bool AnimatorInStateOrInTransitionToIt(int targetAnimatorState, int animationLayer = 0)
	{
		return AnimatorInState(targetAnimatorState, animationLayer) || AnimatorInTransitionTo(targetAnimatorState, animationLayer);
	}

	public bool AnimatorInTransitionTo(int targetAnimatorState, int animationLayer = 0)
	{
		// GetNextAnimatorStateInfo only describes a real destination during a transition, so
		// outside one the method reports false.
		if (FrogIk.Instance.Animator.IsInTransition(animationLayer))
		{
			return FrogIk.Instance.Animator.GetNextAnimatorStateInfo(animationLayer).nameHash == targetAnimatorState;
		}
		
		return false;
	}

	public bool AnimatorInTransition(int layer = 0)
	{
		return FrogIk.Instance.Animator.IsInTransition(layer);
	}

	public bool IsNextBaseStateAnIdleState()
	{
		// Has no IsInTransition guard, unlike AnimatorInTransitionTo, so the answer reflects a
		// real destination only while layer 0 is transitioning.
		return FrogIk.Instance.Animator.GetNextAnimatorStateInfo(0).nameHash == AnimatorStates.IdleState;
	}

	public void SetInMenuStateMachine(bool isInMenuStateMachine)
	{
		// Overwrites the cached menu flag directly; the next transition or forced check can change
		// it again.
		this.animatorInMenuStatemachine = isInMenuStateMachine;
	}

	public bool InMenuStateMachine(bool forceCheck = false)
	{
		// Queries directly only outside a transition, because during one the current state is
		// still the source state, so the transition rules below are used instead.
		if (forceCheck && !AnimatorInTransition())
		{
			animatorInMenuStatemachine = IsAnimatorInSubStateMachine("Menu");
			return animatorInMenuStatemachine;
		}

		// Entry is a transition into MenuOpenState and exit is a transition into IdleState; any
		// other destination leaves the flag unchanged. Example: with the flag false, a transition
		// to MenuOpenState sets it true, and a later one to IdleState sets it false.
		if (AnimatorInTransition())
		{
			if (!animatorInMenuStatemachine)
			{
				if (AnimatorInTransitionTo(AnimatorStates.MenuOpenState))
				{
					animatorInMenuStatemachine = true;
				}
			}
			else
			{
				if (AnimatorInTransitionTo(AnimatorStates.IdleState))
				{
					animatorInMenuStatemachine = false;
				}
			}
		}

		return this.animatorInMenuStatemachine;
	}

	public bool InStageStateMachine(bool forceCheck = false)
	{
		if (forceCheck && !AnimatorInTransition())
		{
			animatorInStageStatemachine = IsAnimatorInSubStateMachine("Stage");
			return animatorInStageStatemachine;
		}

		if (AnimatorInTransition())
		{
			if (!animatorInStageStatemachine)
			{
				// Any of three jump-start destinations counts as entering the "Stage" sub-state
				// machine.
				if (AnimatorInTransitionTo(AnimatorStates.StageJumpTurnStartHygineState) ||
				    AnimatorInTransitionTo(AnimatorStates.StageJumpTurnStartFoodState) ||
				    AnimatorInTransitionTo(AnimatorStates.StageJumpCenterState))
				{
					animatorInStageStatemachine = true;
				}
			}
			else
			{
				// Exit is a move to IdleState or to MenuOpenState. On a move into MenuOpenState
				// this flag clears in the same pass that lets InMenuStateMachine set its own.
				if (AnimatorInTransitionTo(AnimatorStates.IdleState) || AnimatorInTransitionTo(AnimatorStates.MenuOpenState))
				{
					animatorInStageStatemachine = false;
				}
			}
		}

		return this.animatorInStageStatemachine;
	}

	public bool InPlayGamesStateMachine(bool forceCheck = false)
	{
		if (forceCheck && !AnimatorInTransition())
		{
			animatorInPlayGamesStatemachine = IsAnimatorInSubStateMachine("Play Games");
			return animatorInPlayGamesStatemachine;
		}

		if (AnimatorInTransition())
		{
			// Unlike the menu and stage rules, entry is tested whatever the flag's value, and exit
			// requires the flag to be set already.
			if (AnimatorInTransitionTo(AnimatorStates.PlayGamesSitDownState))
			{
				animatorInPlayGamesStatemachine = true;
			}

			if (animatorInPlayGamesStatemachine && AnimatorInTransitionTo(AnimatorStates.IdleState))
			{
				animatorInPlayGamesStatemachine = false;
			}
		}

		return this.animatorInPlayGamesStatemachine;
	}

	public bool InSleepStateMachine(bool forceCheck = false)
	{
		if (forceCheck && !AnimatorInTransition() && !AnimatorInTransition())
		{
			animatorInSleepStatemachine = IsAnimatorInSubStateMachine("Sleeping Frog");
			return animatorInSleepStatemachine;
		}

		if (AnimatorInTransition())
		{
			// Lying down or sleeping on either side counts as entering the "Sleeping Frog"
			// sub-state machine.
			if (AnimatorInTransitionTo(AnimatorStates.LayDownState) || AnimatorInTransitionTo(AnimatorStates.SleepLeftState) || AnimatorInTransitionTo(AnimatorStates.SleepRightState))
			{
				animatorInSleepStatemachine = true;
			}

			if (animatorInSleepStatemachine && AnimatorInTransitionTo(AnimatorStates.IdleState))
			{
				animatorInSleepStatemachine = false;
			}
		}

		return this.animatorInSleepStatemachine;
	}

	public bool InClapHandsStateMachine(bool forceCheck = false)
	{
		// Queries directly even during a transition, when the current state is still the source
		// state.
		if (forceCheck)
		{
			animatorInClapHandsStatemachine = IsAnimatorInSubStateMachine("Clap Hands");
			return animatorInClapHandsStatemachine;
		}

		if (AnimatorInTransition())
		{
			if (AnimatorInTransitionTo(AnimatorStates.ClapHandsIdleState))
			{
				animatorInClapHandsStatemachine = true;
			}

			if (animatorInClapHandsStatemachine && AnimatorInTransitionTo(AnimatorStates.IdleState))
			{
				animatorInClapHandsStatemachine = false;
			}
		}

		return this.animatorInClapHandsStatemachine;
	}

	public bool InSkateboardStateMachine(bool forceCheck = false)
	{
		if (forceCheck && !AnimatorInTransition())
		{
			// This flag is resolved against the sub-state machine named "Jumping Frog", and entry
			// is a transition into JumpIdleState.
			animatorInSkateboardStatemachine = IsAnimatorInSubStateMachine("Jumping Frog");
			return animatorInSkateboardStatemachine;
		}

		if (AnimatorInTransition())
		{
			if (AnimatorInTransitionTo(AnimatorStates.JumpIdleState))
			{
				animatorInSkateboardStatemachine = true;
			}

			if (animatorInSkateboardStatemachine && AnimatorInTransitionTo(AnimatorStates.IdleState))
			{
				animatorInSkateboardStatemachine = false;
			}
		}

		return this.animatorInSkateboardStatemachine;
	}

	public bool InPlayWithBallStateMachine(bool forceCheck = false)
	{
		if (forceCheck && !AnimatorInTransition())
		{
			animatorInPlayWithBallStateMachine = IsAnimatorInSubStateMachine("Play with Ball");
			return animatorInPlayWithBallStateMachine;
		}

		if (AnimatorInTransition())
		{
			// Any of the three ball starts (soccer, throw, basketball) counts as entry.
			if (AnimatorInTransitionTo(AnimatorStates.BallSoccerStartState) || AnimatorInTransitionTo(AnimatorStates.BallThrowState) || AnimatorInTransitionTo(AnimatorStates.BallBasketballStartState))
			{
				animatorInPlayWithBallStateMachine = true;
			}
			
			if (animatorInPlayWithBallStateMachine && AnimatorInTransitionTo(AnimatorStates.IdleState))
			{
				animatorInPlayWithBallStateMachine = false;
			}
		}

		return this.animatorInPlayWithBallStateMachine;
	}
	
	public bool InPlayWithPaciefierStateMachine(bool forceCheck = false)
	{
		if (forceCheck && !AnimatorInTransition())
		{
			animatorInPlayWithPacifierStateMachine = IsAnimatorInSubStateMachine("Play with Pacifier");
			return animatorInPlayWithPacifierStateMachine;
		}
		
		if (AnimatorInTransition())
		{
			if (AnimatorInTransitionTo(AnimatorStates.PacifierSitDownState))
			{
				animatorInPlayWithPacifierStateMachine = true;
			}
			
			if (animatorInPlayWithPacifierStateMachine && AnimatorInTransitionTo(AnimatorStates.IdleState))
			{
				animatorInPlayWithPacifierStateMachine = false;
			}
		}
		
		return this.animatorInPlayWithPacifierStateMachine;
	}
	
	public bool InPlayWithRattleStateMachine(bool forceCheck = false)
	{
		if (forceCheck && !AnimatorInTransition())
		{
			animatorInPlayWithRattleStateMachine = IsAnimatorInSubStateMachine("Play with Rattle");
			return animatorInPlayWithRattleStateMachine;
		}
		
		if (AnimatorInTransition())
		{
			if (AnimatorInTransitionTo(AnimatorStates.RattleShakeStartState))
			{
				animatorInPlayWithRattleStateMachine = true;
			}
			
			if (animatorInPlayWithRattleStateMachine && AnimatorInTransitionTo(AnimatorStates.IdleState))
			{
				animatorInPlayWithRattleStateMachine = false;
			}
		}
		
		return this.animatorInPlayWithRattleStateMachine;
	}
	
	public bool InPlayWithBricksStateMachine(bool forceCheck = false)
	{
		if (forceCheck && !AnimatorInTransition())
		{
			animatorInPlayWithBricksStateMachine = IsAnimatorInSubStateMachine("Play with Bricks");
			return animatorInPlayWithBricksStateMachine;
		}
		
		if (AnimatorInTransition())
		{
			if (AnimatorInTransitionTo(AnimatorStates.BrickSitDownState))
			{
				animatorInPlayWithBricksStateMachine = true;
			}
			
			if (animatorInPlayWithBricksStateMachine && AnimatorInTransitionTo(AnimatorStates.IdleState))
			{
				animatorInPlayWithBricksStateMachine = false;
			}
		}
		
		return this.animatorInPlayWithBricksStateMachine;
	}

	private bool IsAnimatorInSubStateMachine(string stateMachine)
	{
		// Looks up AnimationSettings by layer 0's current state hash. A state with no settings
		// counts as outside every sub-state machine.
		AnimationSettings animationSettings =  AnimationController.Instance.GetAnimationSettings(this.GetCurrentStateNameHash());
		if (animationSettings == null)
		{
			return false;
		}

		// Returns true only if an entry's StateHash is the current state and its StateMachine
		// string equals the argument exactly; string.Equals here is case-sensitive.
		foreach (MyAnimatorStateInfo stateInfo in animationSettings.MyAnimatorStateInfo)
		{
			if (AnimatorInState(stateInfo.StateHash) && stateInfo.StateMachine.Equals(stateMachine))
			{			
				return true;
			}
		}

        return false;
    }
	
	
	public bool IsInIdleState()
	{
		return AnimatorInState(AnimatorStates.IdleState);
	}
	
	public bool IsInMenuPose()
	{
		return AnimatorInState(AnimatorStates.MenuOpenState);
	}

	
	public bool InToyLoopAnimation()
	{
		// True only for the seven listed toy loop states on layer 0. States that lead into or out
		// of these loops return false.
		if (AnimatorInState(AnimatorStates.BallThrowState))
		{
			return true;
		}

		if (AnimatorInState(AnimatorStates.BallSoccerState))
		{
			return true;
		}

		if (AnimatorInState(AnimatorStates.BrickStackState))
		{
			return true;
		}

		if (AnimatorInState(AnimatorStates.BrickBalanceState))
		{
			return true;
		}

		if (AnimatorInState(AnimatorStates.BallBasketballLoopState))
		{
			return true;
		}

		if (AnimatorInState(AnimatorStates.TeddyCuddlyState))
		{
			return true;
		}

		if (AnimatorInState(AnimatorStates.TeddyLookingState))
		{
			return true;
		}

		return false;
	}

    internal void ResetInStateMachineFlags()
    {
		// Afterwards every In*StateMachine reports false until a transition rule or a forced check
		// sets its flag again.
		this.animatorInClapHandsStatemachine = false;
		this.animatorInMenuStatemachine = false;
		this.animatorInPlayGamesStatemachine = false;
		this.animatorInSkateboardStatemachine = false;
		this.animatorInSleepStatemachine = false;
		this.animatorInPlayWithBallStateMachine = false;
		this.animatorInPlayWithRattleStateMachine = false;
		this.animatorInPlayWithPacifierStateMachine = false;
		this.animatorInPlayWithBricksStateMachine = false;
		this.animatorInStageStatemachine = false;
    }

    public void GoToJumpIdle()
    {
	FrogIk.Instance.Animator.SetBool(AnimatorParams.GoToJumpIdleHash, true);
        // The flags are cleared right after the request. The skateboard flag comes back only once
        // a transition into JumpIdleState is observed.
        ResetInStateMachineFlags();
    }

    internal void GotoMenu()
    {
		// InMenuStateMachine() also updates the cached flag if a transition is in progress. The
		// GoToMenu bool is set only when inside the menu sub-state machine but not yet in
		// MenuOpenState, and this method never sets it back to false.
		if (InMenuStateMachine() && !IsInMenuPose())
        {
			FrogIk.Instance.Animator.SetBool(AnimatorParams.GoToMenuHash, true);
		}
    }

	public float GetAnimatorSpeed()
	{
		return FrogIk.Instance.Animator.speed;
	}

	public float GetNormalizedTime(int layerIndex = 0)
	{
		return FrogIk.Instance.Animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime;
	}

	public int GetCurrentStateNameHash(int layerIndex = 0)
	{
		return FrogIk.Instance.Animator.GetCurrentAnimatorStateInfo(layerIndex).nameHash;
	}

	public int GetNextAnimationStateNameHash(int layerIndex = 0)
	{
		if (FrogIk.Instance.Animator.IsInTransition(layerIndex))
		{
			return FrogIk.Instance.Animator.GetNextAnimatorStateInfo(layerIndex).nameHash;
		}
		else
		{
			// -1 marks that the layer is not transitioning, and is returned instead of reading
			// GetNextAnimatorStateInfo.
			return -1;
		}
	}

	public bool IsInTransition(int layer = 0)
	{
		// Unlike the other queries, this one tolerates a missing FrogIk instance or Animator and
		// reports false.
		if (FrogIk.Instance == null)
		{
			return false;
		}

		if (FrogIk.Instance.Animator == null)
		{
			return false;
		}

		return FrogIk.Instance.Animator.IsInTransition(layer);
	}

	public void ForceStateNormalizedTime(float normalizedTime)
	{
		int stateHash = FrogIk.Instance.Animator.GetCurrentAnimatorStateInfo (0).nameHash;

		// Restarts the current layer 0 state at the given point, where 0 is its start and 1 its
		// end. For example, 0.5 jumps halfway through the state.
		FrogIk.Instance.Animator.Play(stateHash, 0, normalizedTime);
	}

	public void ResetAllAnimatorStartFlags()
	{
		foreach (AnimationSettings animationSettings in AnimationController.Instance.BehaviourAnimations)
		{
			// Only settings whose parameter name begins with "Start" are reset, and they are reset
			// as triggers; names with any other prefix are left alone.
			if (animationSettings.StartBoolName.StartsWith("Start"))
				 FrogIk.Instance.Animator.ResetTrigger(animationSettings.StartBoolHash);
		}

	}

	public void ResetAllAnimatorDoFlags()
	{
		foreach (AnimationSettings animationSettings in AnimationController.Instance.BehaviourAnimations)
		{
			// Only "Do" bools that are currently true are cleared and logged, so the log lists
			// exactly the flags that were still set.
			if (animationSettings.StartBoolName.StartsWith("Do") && FrogIk.Instance.Animator.GetBool(animationSettings.StartBoolHash))
			{
				DebugController.Log("DropItem -> ResetAllAnimatorDoFlags(): reset flag '" + animationSettings.StartBoolName + "'");

				FrogIk.Instance.Animator.SetBool (animationSettings.StartBoolHash, false);
			}
			
		}
		
	}

}
