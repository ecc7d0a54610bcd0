/*
 * Drives the frog's head tracking: screen or world targets become a world point, and each frame
 * Update blends the IK look-at weight toward 1 or 0 while easing the head effector toward that
 * point. Public entry points check settings, input and the current animation before entering
 * look-at mode. Update also handles the finger-motion timeout and a timer that plays a happy
 * animation after sustained looking. Nothing runs until LaunchController raises InitAwake.
 */
#region

    using System;
    using UnityEngine;

#endregion

public class LookController : MonoBehaviour 
{
	public static LookController Instance;

	/// <summary>
	/// World point the head effector is eased toward in Update; every targeting method writes it.
	/// </summary>
	private Vector3 lookAtTarget;

	public bool _debug;
	public GUIText LookAtDebug;

	public bool IsInLookAtMode { 
		get; set; 
	}

	public float LookAtHappyTimer { 
		get; set; 
	}

	/// <summary>
	/// Lerp parameter shared by blend-in and blend-out; it accumulates over frames and is reset to
	/// 0 when a blend completes or StopLookAtModeNow runs.
	/// </summary>
	private float t;

	public LookAtSettings LookAtSettings;

	#region Init

	void Awake()
	{
		LaunchController.InitAwake  += InitAwake;
		Instance = this;
	}

	private bool isInitialized;
	void InitAwake()
	{
		isInitialized = true;
	}

	#endregion

	#region Update

	void Update()
	{
		if (!isInitialized)
		{
			return;
		}

		if (LookAtDebug != null)
		{
			LookAtDebug.text = "IsInLookAtMode: " + IsInLookAtMode + "\n" +
                               "GlobalLookAtWeight: " + FrogIk.Instance.GlobalLookAtWeight + "\n" +
							   "HappyMoodTimer: " + (int)LookAtHappyTimer + "/" + LookAtSettings.ContinuousLookAtTillHappyPlayTime;
		}

		// Counts up only while looking outside the menu state machine, otherwise decays; since the
		// test is >= 0 it can dip one frame's delta below zero.
		if (IsInLookAtMode && !AnimatorController.Instance.InMenuStateMachine())
        {
			LookAtHappyTimer += Time.deltaTime;
		}
		else if (LookAtHappyTimer >= 0)
        {
			LookAtHappyTimer -= Time.deltaTime;
		}
		
		// With the default 6 s, six seconds of net looking trigger this; the timer resets either
		// way, but the happy animation is skipped in the tutorial.
		if (IsInLookAtMode && LookAtHappyTimer >= LookAtSettings.ContinuousLookAtTillHappyPlayTime)
		{
			if (FirstThreeMinutesController.Instance.IsInTutorial())
			{
				LookAtHappyTimer = 0;
			}
			else
			{
				AnimationController.Instance.PlayLookAtHappyAnimation();
				LookAtHappyTimer = 0;
			}
		}

		if (IsInLookAtMode) 
		{
			if (FrogIk.Instance.GlobalLookAtWeight < 1f) 
			{
				// Mathf.Lerp clamps t to 1 and t keeps growing: BlendInTime 1 at 0.02 s frames
				// gives t 0.02 then 0.04, moving the weight 0 → 0.02 → 0.0592.
				t += Time.deltaTime * LookAtSettings.BlendInTime;
				FrogIk.Instance.GlobalLookAtWeight = Mathf.Lerp(FrogIk.Instance.GlobalLookAtWeight, 1f, t);

				// Snapping ends the asymptotic approach; refreshing LastFingerMotionTime makes the
				// timeout count from full blend.
				if (FrogIk.Instance.GlobalLookAtWeight > 0.99) 
				{
					FrogIk.Instance.GlobalLookAtWeight = 1f;
					t = 0;

					FrogInputHandler.Instance.LastFingerMotionTime = Time.time;
				}
			}

			// Exponential easing: Smoothing 5 at 0.02 s frames covers 10% of the remaining
			// distance each frame.
			FrogIk.Instance.IkBodyparts.Head.Effector.transform.position = Vector3.Lerp(FrogIk.Instance.IkBodyparts.Head.Effector.transform.position, 
                                                                                        lookAtTarget, 
                                                                                        Time.deltaTime * LookAtSettings.Smoothing);

			// Clearing the flag does not stop the head at once; later frames take the blend-out
			// branch.
			if (Time.time > FrogInputHandler.Instance.LastFingerMotionTime + LookAtSettings.TimeOut)
			{
				IsInLookAtMode = false;
			}
		}
		else if (FrogIk.Instance.GlobalLookAtWeight > 0f) 
		{
			// speedFactor comes from StopLookAtModeNow; a factor of 6 with BlendOutTime 2 adds 12
			// × deltaTime to t per frame.
			t += Time.deltaTime * LookAtSettings.BlendOutTime * speedFactor;
			FrogIk.Instance.GlobalLookAtWeight = Mathf.Lerp(FrogIk.Instance.GlobalLookAtWeight, 0f, t);

			if (FrogIk.Instance.GlobalLookAtWeight < 0.01) 
			{
				DisableLookAtAfterBlend ();
			}
		} 
	}

	private float speedFactor = 1;
	private void DisableLookAtAfterBlend()
	{
		FrogIk.Instance.GlobalLookAtWeight = 0f;

		t = 0f;
		speedFactor = 1;

		// Only leaves LookAt if it is still the current mode, so an IK mode set elsewhere during
		// the blend is kept.
		if (FrogIk.Instance.IkModesSettings.GetCurrentIkModeName() == Enums.IkModes.LookAt)
		{
			FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation, true);
		}

		if (!AnimationController.Instance.IsWalking)
		{
			AnimationController.Instance.ReactivateFrog();
		}
	}

	#endregion

	#region Interface

	/// <summary>
	/// Guards run in order: feature flag, input permission, already looking (retarget or stop),
	/// animation permission, touch on the frog; only past all of them is IK switched and the frog
	/// locked.
	/// </summary>
	public void TryToStartLookAtMode(Vector3 touchPoint)
	{
		if (!LookAtSettings.EnableLookAt)
		{
			if (_debug)
			{
				print("TryToStartLookAtMode(" + touchPoint +") called but LookSettings.EnableLookAt is false!");
			}
			return;
		}
		
		if (!FrogInputHandler.Instance.LookAllowed())
		{
			if (_debug)
			{
				print("TryToStartLookAtMode(" + touchPoint + ") called but IsPlayingMinigames!");
			}
			return;
		}

		if (IsInLookAtMode)
		{
			if (AnimationController.Instance.LookAtAllowedForCurrentAnimation())
			{
				lookAtTarget = GetLookAtTargetWorldPoint(touchPoint);

				if (_debug)
				{
					print("TryToStartLookAtMode(" + touchPoint + ") - already in LookAt Mode, so update lookAtTarget");
				}
			}
			else
			{
				if (_debug)
				{
					print("Current animation allows no lookAt, but is enabled, so turn it off now...");
				}
				StopLookAtModeNow();
			}

			return;
		}

		if (!AnimationController.Instance.LookAtAllowedForCurrentAnimation())
		{
			IsInLookAtMode = false;
			
			if (_debug)
			{
                print("LookAt is not allowed for the current animation ''" + AnimationController.Instance.GetCurrentAnimationName() + "''");
			}

			return;
		}

		if (FrogInputHandler.Instance.GetEffectorAtTouchPoint(touchPoint))
		{
			if (_debug)
			{
				print("TryToStartLookAtMode(" + touchPoint + ") - LookAt allowed, but touch on the frog: Don't look there!");
			}
			return;
		}
        
		// Without this, a stale LastFingerMotionTime could end the mode on the first frame.
		FrogInputHandler.Instance.LastFingerMotionTime = Time.time;
		
		FrogIk.Instance.SetIkModeTo(Enums.IkModes.LookAt);
		AnimationController.Instance.LockFrog();
		IsInLookAtMode = true;

		if (_debug)
		{
			print("Set IkMode to LookAt and IsInLookAtMode to true!");
		}

		lookAtTarget = GetLookAtTargetWorldPoint(touchPoint);
	}

	/// <summary>
	/// Skips every guard of TryToStartLookAtMode and does not lock the frog.
	/// </summary>
	public void StartLookAtInstantly(Vector2 touchPoint)
	{
		if (_debug)
		{
			print("StartLookAtInstantly(" + touchPoint + ") called!");
		}
        
		FrogInputHandler.Instance.LastFingerMotionTime = Time.time;

		FrogIk.Instance.SetIkModeTo(Enums.IkModes.LookAt);
		IsInLookAtMode = true;

		lookAtTarget = GetLookAtTargetWorldPoint(touchPoint);
	}
	
	Vector3 GetLookAtTargetWorldPoint(Vector2 screenPoint)
	{
		// Dividing pixels by screen size gives viewport 0–1 values; z is the distance from the
		// camera.
		Vector3 lookAtTarget = Camera.main.ViewportToWorldPoint(new Vector3(screenPoint.x / Screen.width, screenPoint.y / Screen.height, FrogIk.Instance.LookAtCameraOffset));
		
		if (LookAtSettings.LimitLookAtPoint)
        {
			lookAtTarget.y = Mathf.Clamp(lookAtTarget.y, LookAtSettings.LookAtWorldPointYMinimum, float.PositiveInfinity);
		}

		return lookAtTarget;
	}

	public void SetLookScreenTarget(Vector2 lookScreenTarget)
	{
		if (!AnimationController.Instance.LookAtAllowedForCurrentAnimation())
		{
			if (IsInLookAtMode)
			{
				StopLookAtModeNow();
			}
			return;
		}
        
		// With a 1000 px screen and 0.66, y is clamped to [340, 1000] and truncated to whole
		// pixels.
		if (LookAtSettings.LimitLookAtPoint)
		{
			// Don't look at the bottom of the display
			lookScreenTarget.y = (int)Mathf.Clamp(lookScreenTarget.y, Screen.height * (1f - LookAtSettings.LookAtAreaFromTopToBottom), Screen.height);
		}

		// Not looking yet: go through the full start checks; already looking: retarget and refresh
		// the timeout.
		if (!IsInLookAtMode)
		{
			TryToStartLookAtMode(lookScreenTarget);
		}
		else
		{
			lookAtTarget = GetLookAtTargetWorldPoint(lookScreenTarget);
			FrogInputHandler.Instance.LastFingerMotionTime = Time.time;
		}
	}

	public void SetLookWorldTarget(Vector3 lookWorldTarget)
	{
		if (!AnimationController.Instance.LookAtAllowedForCurrentAnimation())
		{
			if (IsInLookAtMode)
			{
				StopLookAtModeNow();
			}
			return;
		}
        
		if (LookAtSettings.LimitLookAtPoint)
		{
			// Don't look at the bottom of the display
			lookWorldTarget.y = Mathf.Clamp(lookWorldTarget.y, LookAtSettings.LookAtWorldPointYMinimum, float.PositiveInfinity);
		}

		// Unlike the screen variant, this never starts look-at mode.
		lookAtTarget = lookWorldTarget;
		FrogInputHandler.Instance.LastFingerMotionTime = Time.time;
	}

	public void StopLookAtModeNow(float speedFactor = 1)
	{
		if (_debug)
		{
			print("StopLookAtModeNow() called!");
		}

		if (IsInLookAtMode)
		{
			t = 0f;
			this.speedFactor = speedFactor;
			IsInLookAtMode = false;
		}
	}

	public void StopLookAtModeInstantly()
	{
		if (IsInLookAtMode)
		{
			if (_debug)
			{
				print("StopLookAtModeInstantly() - Stop look at now!");
			}
			IsInLookAtMode = false;
		}
		else
		{
			if (_debug)
			{
				print("StopLookAtModeInstantly() - but not in LookAtMode!");
			}
		}

		// With the weight already 0, Update skips the blend-out branch, so DisableLookAtAfterBlend
		// does not run for this stop.
		FrogIk.Instance.GlobalLookAtWeight = 0f;
	}

	/// <summary>
	/// LookAt the center of the screen.
	/// </summary>
	public void LookAtScreenCenter()
	{
		if (_debug)
		{
			print("LookAtScreenCenter() called!");
		}

		Vector2 screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
		lookAtTarget = GetLookAtTargetWorldPoint(screenCenter);
		SetLookScreenTarget(screenCenter);
	}

	#endregion
}

/// <summary>
/// TimeOut and ContinuousLookAtTillHappyPlayTime are seconds; BlendInTime, BlendOutTime and
/// Smoothing multiply deltaTime as rates.
/// </summary>
[Serializable]
public class LookAtSettings
{
	public bool InterruptAnimationAtTap;
	public bool EnableLookAt = true;
	public float Smoothing = 5f;
	public float BlendInTime = 1f;
	public float BlendOutTime = 2f;
	public float TimeOut = 2f;
	public float ContinuousLookAtTillHappyPlayTime = 6f;
	public float MenuLeftSpeedFacter = 6f;
	public bool LimitLookAtPoint = true;
	public float LookAtAreaFromTopToBottom = 0.66f;
	public float LookAtWorldPointYMinimum = 0.3f;
}
