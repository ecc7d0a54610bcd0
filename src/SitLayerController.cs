using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/*
 * Controls the sit layer of the animator. The sit layer handles only the feet animations.
 */

public class SitLayerController : MonoBehaviour {

    public static SitLayerController Instance;

    private bool isInitialized;

    public bool _debug;
    public bool EnableMovingFeet;

    public FeetAnimation[] FeetAnimations;                          // AnimatorHashes for the feet animation

    /// <summary>
    /// Runs through 'n' cycles of the animation until switching to a new one. 
    /// 
    /// </summary>
    public int MinFeetLoopCount;                                    // Looped through this amount of cycles of the choosen 
    public int MaxFeetLoopCount;                                    // animation. After the second, the third cycle will be played, and so on till a 
    // new one is chosen.
    [HideInInspector] public int FeetLoopCounter;           

    public float CheckIntervall = 4;                                // This is the intervall in which the sit layer animation
                                                                    // is checked for change

    /// <summary>
    /// Container for the animation flags, that can be played.
    /// </summary>
    private List<String> allowedFeetAnimations = new List<string>(); 
    private int loopTillSwitch;
    
    private bool isDisabled;

    private float timeTillNextCheck;
    
    private String lastPlayedAnimation;

    private bool startupCheck = true;

    /// <summary>
    /// Checks if the sit layer of the animator has been queried for override. This is done to ensure
    /// that the function is queried only once.
    /// </summary>
    private bool checkedSitLayerOnTransitionStart = false;

    /// <summary>
    /// The name of the feet idle state in the sit layer.
    /// </summary>
    public static readonly int FeetIdleState = Animator.StringToHash("Sit Layer.Frog_Baby_feet_idle");

    // Register event handlers.
    void Awake()
    {
        Instance = this;
        LaunchController.InitAwake += InitAwake;
        AnimationController.OnAnimatorStateChanged += OnAnimatorStateChanged;
    }

    private void InitAwake()
    {
        isInitialized = true;

        SetNewFeetAnimation();
    }

    #region Update

    /// <summary>
    /// Turns the sit layer off once after the tutorial passes checkpoint 8. Checks transitions once
    /// per transition, and rotates feet loops when moving feet are enabled.
    /// </summary>
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }
        

        /// <summary>
        /// Extra condition in case the sitlayer was not disabled in newer versions.
        /// </summary>
        if (startupCheck 
            && FirstThreeMinutesController.Instance != null
            && FrogIk.Instance != null
            && FirstThreeMinutesController.Instance.CurrentCheckPoint > 8 
                && FrogIk.Instance.Animator.GetLayerWeight(CharacterAnimatorLayer.SitLayer) > 0)
        {
            DisableSitLayer();
            startupCheck = false;
        }

        if (AnimatorController.Instance != null && AnimatorController.Instance.IsInTransition())
        {
            // The flag is cleared only when no transition is running, so the override is evaluated
            // once per transition.
            if (!checkedSitLayerOnTransitionStart)
            {
                CheckSitLayerOverride();
            }
        }
        else
        {
            checkedSitLayerOnTransitionStart = false;
        }

        if (!EnableMovingFeet)
        {
            if (!isDisabled)
            {
                // Clears all feet flags once, and isDisabled keeps this from repeating every
                // frame.
                foreach (var feetAnimation in FeetAnimations)
                {
                  if(FrogIk.Instance != null) FrogIk.Instance.Animator.SetBool(feetAnimation.AnimatorFlag, false);
                }

                isDisabled = true;
            }
        }
        else
        {

            /// <summary>
            /// If the animator rests in the idle feed void, sets a new one after a time defined in the variable CheckIntervall.
            /// </summary>
            if (AnimatorController.Instance != null && AnimatorController.Instance.AnimatorInState(FeetIdleState, CharacterAnimatorLayer.SitLayer))
            {
                timeTillNextCheck += Time.deltaTime;
                if (timeTillNextCheck >= CheckIntervall)
                {
                    SetNewFeetAnimation();
                    timeTillNextCheck = 0;
                }
            }

            /// <summary>
            /// If the animator has passed a feet animation enough times (as defined in loopTillSwitch by variable MinFeetLoopCount and MaxFeetLoopCount),
            /// set a new one.
            /// </summary>
            else if (AnimatorController.Instance != null && EnableMovingFeet && AnimatorController.Instance.GetNormalizedTime(CharacterAnimatorLayer.SitLayer) - FeetLoopCounter >= 1f)
            {
                FeetLoopCounter++;
                
                if (FeetLoopCounter >= loopTillSwitch)
                {
                    SetNewFeetAnimation();
                }
            }

            isDisabled = false;
        }


    }

    #endregion


    #region Events
    void OnAnimatorStateChanged()
    {
        if (!checkedSitLayerOnTransitionStart)
        {
            CheckSitLayerOverride();
        }
    }

    #endregion

    #region Own Methods
    /// <summary>
    /// Sets a new feet animation (if allowed to). 
    /// </summary>
    void SetNewFeetAnimation()
    {
        if (_debug)
        {
            print(Time.time + " | SetNewFeetAnimation() called");
        }

        allowedFeetAnimations.Clear();
        foreach (var feetAnimation in FeetAnimations)
        {
            foreach (var allowedMood in feetAnimation.AllowedMoods)
            {
                if (allowedMood == NeedController.Instance.GetMoodState())
                {
                    allowedFeetAnimations.Add(feetAnimation.AnimatorFlag);
                    
                    if (_debug)
                    {
                        DebugController.Log(Time.time + " | Added Animation: " + feetAnimation.AnimatorFlag);
                    }
                    break;
                }
            }
        }
        
        if (allowedFeetAnimations.Count > 0)
        {
            string newFeetFlag = allowedFeetAnimations[Random.Range(0, allowedFeetAnimations.Count)];
            if (newFeetFlag != lastPlayedAnimation)
            {

                if (_debug)
                {
                    print(Time.time + " | Chose a diffrent flag than the last one, out of " + allowedFeetAnimations.Count);
                }

                if (!string.IsNullOrEmpty(lastPlayedAnimation))
                {
                    FrogIk.Instance.Animator.SetBool(lastPlayedAnimation, false);
                }

                FrogIk.Instance.Animator.SetBool(newFeetFlag, true);
                lastPlayedAnimation = newFeetFlag;

                FeetLoopCounter = 0;
                // Random.Range with ints excludes the maximum, so the count is MinFeetLoopCount to
                // MaxFeetLoopCount - 1.
                loopTillSwitch = Random.Range(MinFeetLoopCount, MaxFeetLoopCount);
            }
            else
            {
                
                if (_debug)
                {
                    print(Time.time + " | Chose the same flag, out of " + allowedFeetAnimations.Count + ", extend loopCycle");
                }
                loopTillSwitch += Random.Range(MinFeetLoopCount, MaxFeetLoopCount);

      
            }
        }
        else
        {
            if (_debug)
            {
                print(Time.time + " | No Animation could be selected, stop the current one");
            }

            if (!string.IsNullOrEmpty(lastPlayedAnimation))
            {
                FrogIk.Instance.Animator.SetBool(lastPlayedAnimation, false);
            }
            loopTillSwitch += Random.Range(MinFeetLoopCount, MaxFeetLoopCount);
        }
    }

    /// <summary>
    /// Decides if the sitlayer should be overriden by an specific animation
    /// uses FirstThreeMinutesController to decide status of tutorial
    /// </summary>
    /// <param name="forNextAnimation"></param>
    void CheckSitLayerOverride(bool forNextAnimation = true)
    {
        checkedSitLayerOnTransitionStart = true;

        int animatorHash;
        if (forNextAnimation && AnimatorController.Instance.IsInTransition())
        {
            animatorHash = FrogIk.Instance.Animator.GetNextAnimatorStateInfo(0).nameHash;
        }
        else
        {
            animatorHash = FrogIk.Instance.Animator.GetCurrentAnimatorStateInfo(0).nameHash;
        }
        AnimationSettings animSetting = AnimationController.Instance.GetAnimationSettings(animatorHash);
        if (animSetting == null)
        {
            DebugController.LogWarning(Time.time
                                       + " | There is no AnimationSetting for the AnimatorHash '" + animatorHash + "' defined!");
            return;
        }

        if (_debug)
        {
            print(Time.time + " | Check feed override for animation " + AnimationController.Instance.GetCurrentAnimationName());
        }

        switch (animSetting.FeetLayerOverride)
        {
            case Enums.FeetLayerOverride.None:
                if (_debug)
                {
                    print(Time.time + " | Animation ''" + AnimationController.Instance.GetCurrentAnimationName() + "'': FeetLayerOverrride: None!");
                }
                CheckSitLayer();
                break;
            case Enums.FeetLayerOverride.ForceOn:
                if (_debug)
                {
                    print(Time.time + " | Animation ''" + AnimationController.Instance.GetCurrentAnimationName() + "'': FeetLayerOverrride: ForceOn!");
                }
                EnableSitLayer();
                break;
            case Enums.FeetLayerOverride.ForceOff:
                if (_debug)
                {
                    print(Time.time + " | Animation ''" + AnimationController.Instance.GetCurrentAnimationName() + "'': FeetLayerOverrride: ForceOff!");
                }
                DisableSitLayer();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Check if the sat layer should be enabled.
    /// </summary>
    public void CheckSitLayer()
    {
        // The sit layer stays on through checkpoint 7 and turns off from checkpoint 8 on.
        if (FirstThreeMinutesController.Instance.CurrentCheckPoint <= 7)
        {
            EnableSitLayer();
        }
        else
        {
            DisableSitLayer();
        }
    }

    public void EnableSitLayer()
    {
        if (_debug)
        {
            print(Time.time + " | EnableSitLayer() called");
        }

        FrogIk.Instance.Animator.SetLayerWeight(CharacterAnimatorLayer.SitLayer, 1f);
    }

    public void DisableSitLayer()
    {
        if (_debug)
		{
            print(Time.time + " | DisableSitLayer() called");
        }

        FrogIk.Instance.Animator.SetLayerWeight(CharacterAnimatorLayer.SitLayer, 0f);
    }

    /// <summary>
    /// Sets the animator flag that handles wether the current tutorialanimaiton should end (ex. press feed buttoin)
    ///  or continue to be in the tutorial state (ex. in the frist three minutes)
    /// </summary>
    /// <param name="state"></param>
    public void SetAnimatorTutorialFlag(bool state)
    {
        if (_debug)
        {
            print(Time.time + " | SetAnimatorTutorialFlag(" + state + ") called!");
        }
        
        FrogIk.Instance.Animator.SetBool(AnimatorParams.IsInTutorialHash, state);
    }

    #endregion
}

[Serializable]
public class FeetAnimation
{
    public string Description;
    public Enums.Mood[] AllowedMoods;
    public string AnimatorFlag;
}
