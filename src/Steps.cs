/*
 * Walks a frog through alternating left and right step animations in FixedUpdate and moves it
 * along world negative z during part of each step. Once the GameController's AnimationController
 * has been found and disabled, each tick reads the base-layer state and clears request flags whose
 * states have been entered. It then either asks for idle when stopNow is set or, from idle, starts
 * the next step. Each finished movement window's distance is logged with min, max and mean.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.Scripts.Frog;

public class Steps : MonoBehaviour {

	public bool walk;
	public bool stopNow;
	public bool move = false;

	public float walkSpeed = 0.12f;
	public float animationSpeed = 1.0f;
	
	public int StepAnimationFrames = 52;
	public int StepMoveStartFrame = 5;
	public int StepMoveStopFrame = 32;

	private Enums.Direction nextStep = Enums.Direction.Left;
	private List<float> stepDistances = new List<float>();
	private float minStepDistance = float.PositiveInfinity;
	/// <summary>
	/// Starting at the infinities makes the first recorded distance both the min and the max.
	/// </summary>
	private float maxStepDistance = float.NegativeInfinity;

	private float moveStartTime = 0f;
	private float moveStopTime = 1f;

	private Transform thisTransform;
	private Animator Avatar;
	private AnimatorStateInfo currentBaseState;
	private Vector3 startPoint;


	//references to the mecanim-states
	private static int	idleState = Animator.StringToHash("Base Layer.Frog_idle");
	private static int stepFwdLeftState = Animator.StringToHash("Base Layer.Frog_step_forward_left");
	private static int stepFwdRightState = Animator.StringToHash("Base Layer.Frog_step_forward_right");

	private bool AnimationControllerDisabled = false;
	
	void Awake () {
		thisTransform = transform;
		Avatar = GetComponent<Animator> ();

		startPoint = thisTransform.position;

		// Converts frame numbers into fractions of the step clip for comparison with
		// normalizedTime; the defaults give 5/52 ≈ 0.096 and 32/52 ≈ 0.615. Without the float
		// casts, integer division would give 0 for both.
		moveStartTime = (float) StepMoveStartFrame / (float)StepAnimationFrames;
		DebugController.Log ("moveStartTime: " + moveStartTime);
		moveStopTime = (float)StepMoveStopFrame / (float)StepAnimationFrames;
		DebugController.Log ("moveStopTime: " + moveStopTime);
	}
	
	/// <summary>
	/// The bools act as one-shot requests: once the animator is in the matching state the flag is
	/// cleared, and finishing a left step schedules a right one and vice versa.
	/// </summary>
	private void CheckResetAnimationFlags () {
		
		// RESET THE BOOL FLAGS USED FOR STEP ANIMATION
		if (currentBaseState.nameHash == Steps.stepFwdLeftState && Avatar.GetBool ("StartStepForward_L")) {
			Avatar.SetBool ("StartStepForward_L", false);
			nextStep = Enums.Direction.Right;
		}
		if (currentBaseState.nameHash == Steps.stepFwdRightState && Avatar.GetBool ("StartStepForward_R")) {
			Avatar.SetBool ("StartStepForward_R", false);
			nextStep = Enums.Direction.Left;
		}
		
		if (currentBaseState.nameHash == Steps.idleState && Avatar.GetBool (AnimatorParams.GoToIdleHash)) {
			Avatar.SetBool (AnimatorParams.GoToIdleHash, false);
		}
	}
	
	private void FixedUpdate () {

		//disable conflicting animationController scripts (don't mind the enumeration)
		if (!AnimationControllerDisabled) {
			GameObject gameController = GameObject.Find ("GameController");
			if (gameController != null) {
				gameController.GetComponent<AnimationController>().enabled = false;
				AnimationControllerDisabled = true;
			}
		}

		currentBaseState = Avatar.GetCurrentAnimatorStateInfo (0);
		
		CheckResetAnimationFlags ();
		
		// stopNow acts only while walking and is never cleared here, so setting walk back to true
		// is undone on the next tick while stopNow stays set.
		if (stopNow && walk) {
			walk = false;			
			Avatar.SetBool (AnimatorParams.GoToIdleHash, true);
		}
		
		if (!walk) {
			return;
		}
		
		// A step is requested only from idle, and nextStep picks which side.
		if (currentBaseState.nameHash == Steps.idleState) {
			Avatar.SetBool (nextStep == Enums.Direction.Left ? "StartStepForward_L" : "StartStepForward_R", true);
		}
		
		//set the walk speed properly
		Avatar.speed = animationSpeed;
		float currentSpeed = walkSpeed * animationSpeed;

		//constant velocity
		if (currentBaseState.nameHash == Steps.stepFwdLeftState || currentBaseState.nameHash == Steps.stepFwdRightState) {
			//calculate step length
			if (currentBaseState.normalizedTime >= moveStartTime && currentBaseState.normalizedTime < moveStopTime) {
				// Entering the window records the start position; the else branch closes the
				// window once normalizedTime leaves it within a step state.
				if (!move) {
					startPoint = thisTransform.position;
					move = true;
				}
			} else {
				// Distance is the straight line from the window's start to the current position,
				// collected for the min, max and mean reports.
				if (move) {
					move = false;
					float distance = Vector3.Distance(startPoint, thisTransform.position);
					minStepDistance = Mathf.Min(minStepDistance, distance);
					maxStepDistance = Mathf.Max(maxStepDistance, distance);
					stepDistances.Add(distance);
					DebugController.Log("Distance of Step " + stepDistances.Count + ": " + distance
					            		+ " | Min: " + minStepDistance + " | Max: " + maxStepDistance
					            		+ " | Diff: " + (Mathf.Abs(minStepDistance - maxStepDistance)) 
					                    + " | Mean: " + GetMeanStepDistance());
				}
			}

			if (move) {
				// Speed scales with animationSpeed just as playback does, so the window is shorter
				// in seconds while the distance per step stays about the same.
				thisTransform.Translate (new Vector3 (0.0f, 0.0f, -currentSpeed * Time.deltaTime), Space.World);
			}
		}
	}

	/// <summary>
	/// Returns 0 before any step has been measured, so no division by zero occurs.
	/// </summary>
	private float GetMeanStepDistance () {
		if (stepDistances.Count == 0) {
			return 0;
		} else {		
			float sum = 0.0f;
			for (int i = 0; i < stepDistances.Count; ++i) {
				sum += stepDistances[i];
			}

			return (sum / stepDistances.Count);
		}
	}
}
