/*
 * Spawns short-lived animated props (a wasp, a bird) at the frog's position and polls the
 * character animator at the end of each frame. Once a target state reaches a normalized time
 * derived from a frame number, it applies fun, hygiene and illness changes. The same
 * frame-to-normalized-time conversion through AnimationSettings decides when the level-up GUI
 * opens. It also attaches toy-menu props to tagged body mounts and shakes the camera after a
 * delay. Other code reaches it through the static Instance, which Awake assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic; // List, Dictionary
using UnityEngine;

public class AnimationEventHandler : MonoBehaviour
{
    /// <summary>
    /// Fallback normalized time for opening the level-up GUI, used whenever a frame cannot be
    /// turned into a usable time below 1.
    /// </summary>
    private const float DEFAULT_SHOW_LEVELUPGUI_TIME = 0.94f;
    /// <summary>
    /// Matches the -1 that AnimationSettings.GetNormalizedTimeOfAnimationFrame returns when it has
    /// no clip.
    /// </summary>
    private const float ERROR = -1f;

    /// <summary>
    /// Only gates log output; behaviour is the same either way.
    /// </summary>
    public bool _debug = false;

    [Header("WaspAttack"), Space(10f)]
    public GameObject WaspAttackPrefab;
    /// <summary>
    /// Added to the frog's world position when the wasp is spawned.
    /// </summary>
    public Vector3 WaspAttackOffset;
    /// <summary>
    /// Frame of the wasp animation at which the fun, dirt and headache effects are applied;
    /// converted to normalized time with start frame 0.
    /// </summary>
    public int WaspAttackEffectAnimationFrame = 150;

    [Space(25f, order = 0), Header("Toy Menu", order = 1)]
    public GameObject ToyMenuWormPrefab;
    public Vector3 ToyMenuWormOffset;
    /// <summary>
    /// Uniform scale: multiplied by Vector3.one, so 0.5 gives (0.5, 0.5, 0.5).
    /// </summary>
    public float ToyMenuWormScale;
    public GameObject ToyMenuBallPrefab;
    public Vector3 ToyMenuBallOffset;
    public float ToyMenuBallScale;

    [Space(25f, order = 0), Header("Bird Shit", order = 1)]
    public GameObject BirdShitPrefab;
    public Vector3 BirdShitOffset;
    public int BirdShitEffectAnimationFrame = 183;

    [Space(25f, order = 0), Header("LevelUpGUI-Showup-Settings", order = 1)]
    public LevelUpGuiAnimation LevelUpGuiBabyLevelUp;
    public LevelUpGuiAnimation LevelUpGuiLevelUp;
    public LevelUpGuiAnimation LevelUpGuiEvolution;

    public static AnimationEventHandler Instance;

    #region Unity Callbacks

    private void Awake()
    {
        Instance = this;
        // InitAwake is subscribed here but has an empty body.
        LaunchController.InitAwake += InitAwake;
    }

    #endregion

    private void InitAwake()
    {
    }

    #region WaspAttack

    public void InitWaspAttackAnimation()
    {
        if (WaspAttackPrefab != null)
        {
            if (_debug) DebugController.Log("InitWaspAttackAnimation() called, creating wasp...");

            var waspGo = Instantiate(WaspAttackPrefab, FrogIk.Instance.transform.position + WaspAttackOffset, WaspAttackPrefab.transform.rotation) as GameObject;

            // Both coroutines run independently: one removes the prop when its own clip ends, the
            // other watches the frog's animator.
            StartCoroutine(KillAnimatedObjectAfterFirstAnimationDone(waspGo));
            StartCoroutine(WaitToApplyWaspAttackEffect());
        }
        else if (_debug)
        {
            DebugController.LogWarning("InitWaspAttackAnimation() called, wasp prefab is null!");
        }
    }

    private IEnumerator WaitToApplyWaspAttackEffect()
    {
        var waspAttackAnimationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.WaspAttack);
        // If the settings have no clip this is -1, so the effect fires on the first frame the wasp
        // state is entered.
        var effectNormalizedTime = waspAttackAnimationSettings.GetNormalizedTimeOfAnimationFrame(WaspAttackEffectAnimationFrame);
        while (true)
        {
            yield return new WaitForEndOfFrame();

            // Checking the state first keeps a normalized time left over from the previous state
            // from triggering the effect early.
            if (AnimatorController.Instance.AnimatorInState(AnimatorStates.WaspAttackState) &&
                AnimatorController.Instance.GetNormalizedTime() >= effectNormalizedTime)
            {
                var fun = NeedController.Instance.GetFun();
                var funMax = NeedController.Instance.GetFunMax();

                NeedController.Instance.SetDirtReason(NeedController.DirtReason.Wasp);
                
                // Sets fun to a loss of 75 percent of its maximum, e.g. funMax 200 gives -150; the
                // value read from GetFun is not used.
                fun = -(funMax / 100) * 75.0f;
                
                NeedController.Instance.ChangeNeed(EffectType.Fun, fun, true);

                IllnessController.Instance.SetIllness(Illness.Headache, false, false);
                Player.Instance.ForceUpdateAnimationConditions(); // update animations before needs are time based processed again, because of 0-dirtAnimations

                // Leaving the loop ends the coroutine, so the effect is applied once per call.
                break;
            }
        }
    }

	#endregion

	#region BirdShit

	public void InitBirdShitAnimation()
	{
		if (BirdShitPrefab != null)
		{
			if (_debug) DebugController.Log("InitBirdShitAnimation() called, creating bird...");

			var birdGo = Instantiate(BirdShitPrefab, FrogIk.Instance.transform.position + BirdShitOffset, BirdShitPrefab.transform.rotation) as GameObject;

			StartCoroutine(KillAnimatedObjectAfterFirstAnimationDone(birdGo));
			StartCoroutine(WaitToApplyBirdShotEffect());
		}
		else if (_debug)
		{
			DebugController.LogWarning("InitBirdShitAnimation() called, bird prefab is null!");
		}
	}

	private IEnumerator WaitToApplyBirdShotEffect()
	{
		var birdShitAnimationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.BirdShit);
		var effectNormalizedTime = birdShitAnimationSettings.GetNormalizedTimeOfAnimationFrame(BirdShitEffectAnimationFrame);
		while (true)
		{
			yield return new WaitForEndOfFrame();

			if (AnimatorController.Instance.AnimatorInState(AnimatorStates.BirdShitState) &&
				AnimatorController.Instance.GetNormalizedTime() >= effectNormalizedTime)
			{
                // Hygiene is zeroed before the dirt reason is set, then fun drops by 75 percent of
                // its maximum as in the wasp case.
                NeedController.Instance.SetHygiene(0);
				NeedController.Instance.SetDirtReason(NeedController.DirtReason.Bird);

				var fun = NeedController.Instance.GetFun();
				var funMax = NeedController.Instance.GetFunMax();
				fun = -(funMax / 100) * 75.0f;
				NeedController.Instance.ChangeNeed(EffectType.Fun, fun, true);
                Player.Instance.ForceUpdateAnimationConditions(); // update animations before needs are time based processed again, because of 0-dirtAnimations

				break;
			}
		}
	}

    #endregion
    
    #region LevelUp-GUIStart
    
    /// <summary>
    /// Returns a normalized time in [0, 1) for the GUI frame, or DEFAULT_SHOW_LEVELUPGUI_TIME when
    /// the settings are missing, the conversion yields the -1 sentinel, or the result is 1 or more.
    /// </summary>
    private float GetLevelUpGuiShowupNormalizedTimeFromFrame(Enums.AnimationType animation, int frame, int startFrame)
    {
        AnimationSettings animationSettings = AnimationController.Instance.GetAnimationSettings(animation);
        if (animationSettings == null)
        {
            Debug.LogError("Can not calculate LevelUpGui-ShowUpTime form Frame, because AnimationSettings of " + animation + " are null!");
            return DEFAULT_SHOW_LEVELUPGUI_TIME;
        }
        
        float etstimeOfFrame = animationSettings.GetNormalizedTimeOfAnimationFrame(frame, startFrame);
        // Compares against the sentinel with an epsilon tolerance instead of ==, so only a result
        // that is practically -1 counts as an error.
        if (Math.Abs(etstimeOfFrame - ERROR) < float.Epsilon)
        {
            Debug.LogError("Can not calculate LevelUpGui-ShowUpTime form Frame, because an error occured during the calculation, use '" + DEFAULT_SHOW_LEVELUPGUI_TIME + "' instead!");
            return DEFAULT_SHOW_LEVELUPGUI_TIME;
        }

        // An animator's normalized time passes 1 only after a full loop, and the state is left
        // before that happens, so the GUI would never open.
        if (etstimeOfFrame >= 1.0f)
        {
            if (_debug) DebugController.LogWarning("NormalizedTime for Frame " + frame + " of animation " + animation + "(StartFrame " + startFrame + ") is '" + etstimeOfFrame + "', this will not open the LevelUp-GUI, normalisedTime will never reach '" + etstimeOfFrame + "', because the transition to the next animation will start before this! Returning '" + DEFAULT_SHOW_LEVELUPGUI_TIME + "' instead!");
            return DEFAULT_SHOW_LEVELUPGUI_TIME;
        }

        return etstimeOfFrame;
    }

    public void SetupLevelupGuiShowupTimeForEvolution(Evolution evolutionTo)
    {
        if (_debug) DebugController.Log("SetupLevelupGuiShowupTimeForEvolution()");
        
        // Baby and Dragon choose the tutorial baby animation or the normal one. Knirbs and Adult
        // always use the normal level-up. Any other value starts no coroutine.
        switch (evolutionTo)
        {
            case Evolution.Baby:
            case Evolution.Dragon:
                // if in tutorial, show levelup animation if in BabyLevelUp. else the LevelUpLevelUp-Animation at frame
                float etstimeOfFrame;
                int state;
                if (FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    state = AnimatorStates.LevelUpBabyState;
                    etstimeOfFrame = GetLevelUpGuiShowupNormalizedTimeFromFrame(Enums.AnimationType.LevelUpBaby, LevelUpGuiBabyLevelUp.ShowGuiFrame, LevelUpGuiBabyLevelUp.AnimationStartFrame);
                }
                else
                {
                    state = AnimatorStates.LevelUpState;
                    etstimeOfFrame = GetLevelUpGuiShowupNormalizedTimeFromFrame(Enums.AnimationType.LevelUp, LevelUpGuiLevelUp.ShowGuiFrame, LevelUpGuiLevelUp.AnimationStartFrame);
                }

                StartCoroutine(OpenLevelUpGuiByNormalizedTime(etstimeOfFrame, state));
                break;

            case Evolution.Knirbs:
            case Evolution.Adult:
                // LevelUp-Animation at frame
                state = AnimatorStates.LevelUpState;
                etstimeOfFrame = GetLevelUpGuiShowupNormalizedTimeFromFrame(Enums.AnimationType.LevelUp, LevelUpGuiLevelUp.ShowGuiFrame, LevelUpGuiLevelUp.AnimationStartFrame);
                StartCoroutine(OpenLevelUpGuiByNormalizedTime(etstimeOfFrame, state));
                break;
        }
    }
    
    private IEnumerator OpenLevelUpGuiByNormalizedTime(float normalizedTime, int animatorState)
    {
        if (_debug) DebugController.LogWarning("Wait with LevelUpGUI till animation reached normalizedTime of " + normalizedTime);
        while (true)
        {
            // The condition is tested before the first yield, so the GUI can open in the same
            // frame the coroutine starts. Until the state and time match, it keeps polling without
            // limit.
            if (FrogIk.Instance.Animator != null
                && AnimatorController.Instance.AnimatorInState(animatorState)
                && AnimatorController.Instance.GetNormalizedTime() >= normalizedTime)
            {
                LevelController.Instance.StartLevelUpGui();
                if (_debug) DebugController.Log("Showing LevelUp-GUI via AnimationEventHandler using normalizedTime form given Frame");
                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }

	#endregion

	#region Effects

    public void InitScreenShake(float delay)
	{
		// The method is invoked by its name as a string, so renaming DoScreenShake breaks the
		// shake without a compile error.
		Invoke("DoScreenShake", delay);
	}

	private void DoScreenShake()
	{
        // Shakes the main camera by up to 0.015 units on x and y for 0.5 seconds.
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.015f, "y", 0.015f, "time", 0.5f));
	}

	#endregion

	#region ToyMenu

	public void InitToyMenuAnimation()
	{
		StartCoroutine(WaitForStateAndInstantiateToyMenuPrefabs());
	}

	private IEnumerator WaitForStateAndInstantiateToyMenuPrefabs()
	{
		while (true)
		{
			// Props are only created once the character is actually in the toy-menu state, so the
			// destroy components below see that state from the start.
			if (!AnimatorController.Instance.AnimatorInState(AnimatorStates.ToyMenuState))
			{
				yield return new WaitForEndOfFrame();
			}
			else
			{
				break;
			}
		}

		// The tagged mounts are looked up after the wait, when the character is in the menu pose.
		var mountRightHand = GameObject.FindGameObjectWithTag("MountRightHand");
		var mountLeftFoot = GameObject.FindGameObjectWithTag("SlotFootLeft");

		if (ToyMenuWormPrefab != null)
		{
			GameObject worm = Instantiate(ToyMenuWormPrefab) as GameObject;
			worm.transform.localScale = Vector3.one * ToyMenuWormScale;
			// The worm is not parented. BindToAnimatedObject is given the hand as target, plus a
			// fixed rotation correction and the configured offset.
			var bindScript = worm.AddComponent<BindToAnimatedObject>();
			bindScript.Target = mountRightHand.transform;
			bindScript.RotationCorrection = new Vector3(0, 180, 270);
			bindScript.PositionOffset = ToyMenuWormOffset;
			
			//enable worm destruction...
			var	script = worm.AddComponent<DestroyObjWhenCharLeftState>();
			// The worm is tied to ToyMenuState through this component; the ball gets the same
			// setup below.
			script.SetState(AnimatorStates.ToyMenuState);
		}

		if (ToyMenuBallPrefab != null)
		{
			GameObject ball = Instantiate(ToyMenuBallPrefab) as GameObject;
			// The ball, unlike the worm, is parented to the foot slot. Its scale, rotation and
			// position are then set in the slot's local space.
			ball.transform.parent = mountLeftFoot.transform;
			ball.transform.localScale = Vector3.one * ToyMenuBallScale;
			ball.transform.localEulerAngles = Vector3.zero;
			ball.transform.localPosition = ToyMenuBallOffset;
			
			//enable ball destruction...
			var	script = ball.AddComponent<DestroyObjWhenCharLeftState>();
			script.SetState(AnimatorStates.ToyMenuState);
		}
	}

    #endregion

	#region Common Animation Functions

	// Kills an animated gameobject after its first animation clip has played
	private IEnumerator KillAnimatedObjectAfterFirstAnimationDone(GameObject theObject)
	{
        // Without an Animator the prop is never removed by this coroutine.
        Animator objectAnimator = theObject.GetComponent<Animator>();
		if (objectAnimator == null)
		{
            DebugController.LogWarning("Animator of " + theObject.name + " is not set, can not autodestroy after animation!");
			yield break;
		}

		while (true)
		{
			// Waits one frame before the first check so the spawned animator has started its clip.
			yield return new WaitForEndOfFrame();
			// Uses layer 0 only; normalizedTime reaches 1 when the first pass of that layer's
			// current state is complete.
			if (objectAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				break;
			}
		}

        Destroy(theObject);
	}
    
	#endregion
}
