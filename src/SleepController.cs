/*
 * Tracks whether the character is asleep, keeps that flag and the bed time in PlayerPrefs, and
 * moves the character between the shelter sleep pose and the normal stage position. Going to sleep
 * sets the flag at once, and a coroutine poses the character half a second later. Waking runs a
 * screen transition, resets the pose and drops an XP reward scaled by the minutes slept. The
 * IsSleeping setter is the one place that keeps isSleeping, the bed-time timestamp and
 * currentSleepState in step, so the sleep minutes must be read before it is set to false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class SleepController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several controllers wake, the last one to run Awake is kept.
    /// </summary>
    public static SleepController Instance;
    public delegate void GeetingSleepyAction();
    /// <summary>
    /// Raised by DoYawn, FallASleepOnFeet and Exhausted, and only while the character is not
    /// sleeping.
    /// </summary>
    public static event GeetingSleepyAction OnGettingSleepy;
    public delegate void WakeUpAction(bool forceAwakeIdle);
    public static event WakeUpAction OnWakeUp;

    public int TapsFallbackInSleep = 2;
    public int TapsToWakeUpSleepy = 3;
    public int TapsToWakeUp = 4;
    public float MinTimeBetweenTaps = 0.5f;
    public float MaxTimeBetweenTaps = 10f;

    public int StartTiredHour = 21;
    public int StartTiredMinute = 30;

    public int CounterGoBackToSleep;

    public List<ShelterSleepSettings> ShelterSleepSettings = new List<ShelterSleepSettings>();

    /// <summary>
    /// Unix seconds; 0 means no bed time is known, and GetMinutesOfSleep then returns 0.
    /// </summary>
    private int goToBedTimeTimestamp; //timestamp of going to bed
    private bool goToSleep = false;
    private bool isSleeping = false;

    private int tapCounter = 0;
    private int sleepCounter = 0;
    private float lastTapTime = Mathf.NegativeInfinity;
    private float nextSleepyAnimationTime;

    public enum SleepState
    {
        AWake,
        Sleep,
        Exhausted,
    }

    /// <summary>
    /// Only the IsSleeping setter, SetToSleepForTimebreakerInstantly and SetExhaustedForTimebreaker
    /// write this field.
    /// </summary>
    private SleepState currentSleepState = SleepState.AWake;

    private void Awake()
    {
        Instance = this;

        // restore from persistent
        IsSleeping = PlayerPrefs.GetInt("IsSleeping", 0) == 1;

        AnimationController.OnTouchedFrog += OnTouchedTheFrog;
    }

    public bool IsSleeping
    {
        // Every assignment is persisted and resets currentSleepState to Sleep or AWake, which also
        // overwrites an Exhausted state.
        private set
        {
            isSleeping = value;
            PlayerPrefs.SetInt("IsSleeping", isSleeping ? 1 : 0);
            if (isSleeping)
            {
                // An existing key is kept, so re-entering sleep after a restart keeps the first
                // bed time; a new timestamp is taken only when none is stored.
                if (!PlayerPrefs.HasKey("GoToBedTime"))
                {
                    goToBedTimeTimestamp = Helpers.UnixTimestampFromDateTime(DateTime.Now);
                    PlayerPrefs.SetString("GoToBedTime", goToBedTimeTimestamp.ToString());
                }
                else if (!int.TryParse(PlayerPrefs.GetString("GoToBedTime"), out goToBedTimeTimestamp))
                {
                    goToBedTimeTimestamp = Helpers.UnixTimestampFromDateTime(DateTime.Now);
                }
            }
            else
            {
                if (PlayerPrefs.HasKey("GoToBedTime"))
                {
                    // Waking clears the bed time, which is why the XP reward reads the minutes
                    // before setting the flag to false.
                    PlayerPrefs.DeleteKey("GoToBedTime");
                    goToBedTimeTimestamp = 0;
                }
            }

            currentSleepState = isSleeping ? SleepState.Sleep : SleepState.AWake;
        }
        get
        {
            return isSleeping;
        }
    }

    public int GetMinutesOfSleep()
    {
        if (this.goToBedTimeTimestamp == 0)
            return 0;

        // The int cast truncates: a bed time 90 seconds ago gives 1.5 total minutes, which becomes
        // 1.
        return (int)(DateTime.Now - Helpers.TimeFromUnixTimestamp(this.goToBedTimeTimestamp)).TotalMinutes;
    }

    /// <summary>
    /// Each of the three guards returns with no change in state. Past them, a sleeping character is
    /// put back on the shelter, and an awake one becomes Exhausted and falls asleep standing.
    /// </summary>
    public void SetToSleepForTimebreakerInstantly()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return;
        }

        if (!TimebreakerController.Instance.IsInTimebreaker)
        {
            return;
        }

        if (TimebreakerController.Instance.UserSkippedTimebreakerByVideo)
        {
            return;
        }

        if (this.IsSleeping)
        {
            // The state is set directly; the flag is already true, so the setter is not needed
            // here.
            this.currentSleepState = SleepState.Sleep;
            MenuCamera.Instance.SetCameraMode(MenuCamera.CameraMode.Game);
            SetSleepOnShelterInstantly();
        }
        else
        {
            this.currentSleepState = SleepState.Exhausted;
            FallASleepOnFeet();
        }
    }

    /// <summary>
    /// The checks run in order and the first match decides. An open menu blocks sleep unless it is
    /// the timebreaker menu, and in that case the level-up GUI check below is never reached.
    /// </summary>
    private bool CanSleepNow()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return false;
        }

        if (MiniGameController.Instance.PlayingMiniGame)
        {
            return false;
        }

        if (ToyController.Instance.PlayingWithToySession)
        {
            return false;
        }

        if (CameraPathController.Instance != null && CameraPathController.Instance.IsInMenuPosition)
        {
            return false;
        }

        if (MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed)
        {
            if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.TimebreakerOpen)
                return true;

            return false;
        }

        if (GUIController.Instance.IsGuiPreparedForLevelUp())
        {
            return false;
        }

        return true;
    }

    private void Update()
    {
        // Nothing runs unless the sleeping flag is set and the character exists, so Exhausted
        // yawns are scheduled here only when both hold.
        if(!isSleeping)
        {
            return;
        }

        if(FrogIk.Instance == null)
        {
            return;
        }

        if (currentSleepState == SleepState.Exhausted && Time.time > nextSleepyAnimationTime) //play the next yawn animation
        {
            CalculateAndPlayNextYawnAnimationTime();
        }
    }

    private void CalculateAndPlayNextYawnAnimationTime()
    {
        FrogIk.Instance.Animator.SetTrigger(AnimatorParams.StartSleepyHash);
        AnimationSettings sleepyAnimationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.Sleepy, false);
        // Random.Range(10, 21) yields 10 to 20. With a 3-second sleepy clip, the next yawn falls
        // 13 to 23 seconds from now.
        nextSleepyAnimationTime = Time.time + sleepyAnimationSettings.GetAnimationLength() + Random.Range(10, 21);
    }

    public SleepState GetCurrentSleepState()
    {
        return currentSleepState;
    }

    //##############################
    public void SetSleepOnShelterInstantly()
    {
        DebugController.Log("SetSleepOnShelterInstantly() called...");

        if (!CanSleepNow())
        {
            return;
        }

        // A stored non-zero IsPlayingToy value skips sleeping even after CanSleepNow passed.
        int playingWithToy = PlayerPrefs.GetInt("IsPlayingToy", 0);
        if (playingWithToy == 0)
        {
            SendCharacterToSleepOnShelter(false);
            IsSleeping = true;
        }
    }

    [ContextMenu("PutToSleep - animated")]
    private void Debug_PutToSleep()
    {
        SendCharacterToSleepOnShelter(true);
    }

    [ContextMenu("PutToSleep - instant")]
    private void Debug_PutToSleepInstant()
    {
        SendCharacterToSleepOnShelter(false);
    }

    [ContextMenu("StandUp")]
    private void Debug_StandUp()
    {
        WakeUpCharacterFormSleepInShelter();
    }

    public void SendCharacterToSleepOnShelter(bool animated)
    {
        DebugController.Log("SendCharacterToSleepOnShelter(" + animated + ") called from...");
        if (animated)
        {
            // Both branches start the same coroutine, so the animated flag has no effect on the
            // pose.
            StartCoroutine(SetCharacterToShelterSleepPosition());
        }
        else
        {
            StartCoroutine(SetCharacterToShelterSleepPosition());
        }
        // The flag is set at once, before the delayed coroutine has placed the character.
        IsSleeping = true;
    }

    private IEnumerator SetCharacterToShelterSleepPosition()
    {
        yield return new WaitForSeconds(.5f); // wait for full shelter load, because the shelter animations reset the character's position

        int shelterId = EnvironmentCustomizationController.Instance.GetCurrentShelterCustomizationID();
        ShelterSleepSettings shelterSettings = GetShelterSleepSettingsByShelterId(shelterId);

        // On this early exit, and on the missing-slot exit below, the flag stays true although the
        // character is not posed.
        if (shelterSettings == null)
        {
            Debug.LogError("Unable to get ShelterSleepSettings for shelterId " + shelterId);
            yield break;
        }
        
        int whichSleepSate = shelterSettings.SleepLeft ? AnimatorParams.DoSleepLeftHash : AnimatorParams.DoSleepRightHash;

        if(shelterSettings.SleepLeft)
        {
            // The state is played from its start on layer 0, so the pose does not wait for a
            // transition.
            FrogIk.Instance.Animator.Play(AnimatorStates.SleepLeftState, 0, 0f);
        }
        else
        {
            FrogIk.Instance.Animator.Play(AnimatorStates.SleepRightState, 0, 0f);
        }
        FrogIk.Instance.Animator.SetBool(whichSleepSate, true);
        
        GameObject shelterSlotGameObject = EnvironmentCustomizationController.Instance.GetShelterSlotGameObject();
        if (shelterSlotGameObject == null)
        {
            Debug.LogError("Unable to get shelterSlot GameObject");
            yield break;
        }

        // Root retransformation is turned off before the move, and
        // RecoverCharacterFormSleepOnShelter turns it back on.
        AnimationController.Instance.RootRetransformation.DoRootRetransformation = false;
        // CharacterLocalPos is relative to the shelter slot and is converted into a world position
        // here.
        FrogIk.Instance.transform.position = shelterSlotGameObject.transform.TransformPoint(shelterSettings.CharacterLocalPos);
        FrogIk.Instance.transform.localEulerAngles = shelterSlotGameObject.transform.TransformVector(shelterSettings.CharacterLocalRot);

        AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.CloseMenuLock);
    }

    private ShelterSleepSettings GetShelterSleepSettingsByShelterId(int shelterId)
    {
        // The first entry with a matching id wins; if none matches, null is returned.
        foreach(ShelterSleepSettings shelterSetting in ShelterSleepSettings)
        {
            if(shelterSetting.ShelterId == shelterId)
            {
                return shelterSetting;
            }
        }

        return null;
    }

    public void WakeUpCharacterFormSleepInShelter(bool withScreenTransition = true)
    {
        // Waking is ignored during a timebreaker. Outside one, the sleep flag is cleared at the end
        // of the transition, or at once when no transition runs.
        if (!TimebreakerController.Instance.IsInTimebreaker)
        {
            if(withScreenTransition)
            {
                StartCoroutine(RecoverCharacterFormSleepOnShelter(true));
            }
            else
            {
                // Without a transition, the bed time is cleared here and no sleep experience is given.
                IsSleeping = false;
            }
        }
    }

    /// <summary>
    /// Plays the wake-up transition, returns the character to the north stage position, gives the
    /// sleep XP and only then clears the sleeping flag.
    /// </summary>
    private IEnumerator RecoverCharacterFormSleepOnShelter(bool animated)
    {
        ScreenTransition screenTransition = Camera.main.GetComponent<ScreenTransition>();
        screenTransition.BlendDirection = new Vector2(-1, 1);
        screenTransition.enabled = true;

        // The character is reset only after the frame in which the transition was enabled has
        // ended.
        yield return new WaitForEndOfFrame();

        FrogIk.Instance.Animator.SetBool(AnimatorParams.DoSleepLeftHash, false);
        FrogIk.Instance.Animator.SetBool(AnimatorParams.DoSleepRightHash, false);
        FrogIk.Instance.Animator.Play(AnimatorStates.IdleState, 0, 0f);
        // Without animation the character stays busy, because only the animated branch sets IsBusy
        // back to false.
        AnimationController.Instance.IsBusy = true;

        StageInfo actualStageInfo = CameraPathController.Instance.GetInfoByStageDirection(Stage.StageDirection.North);

        FrogIk.Instance.transform.position = actualStageInfo.NormalCharacterPosition.transform.position;
        FrogIk.Instance.transform.eulerAngles = actualStageInfo.NormalCharacterPosition.transform.eulerAngles;
        AnimationController.Instance.RootRetransformation.DoRootRetransformation = true;

        if (animated)
        {
            FrogIk.Instance.Animator.SetTrigger(AnimatorParams.StartYawnHash);
            AnimationController.Instance.IsBusy = false;
        }

        int minutesOfSleep = this.GetMinutesOfSleep();
        int xpGainFromSleep = 0;
        if (minutesOfSleep > 0)
        {
            // The XP is minutes times the rate, rounded, then clamped to 0..remaining. For
            // example, 120 minutes at 0.5 gives 60, and with 40 XP left to the next level the
            // reward is 40.
            xpGainFromSleep = Mathf.RoundToInt(minutesOfSleep * TimebreakerController.Instance.XpGainPerMinuteSleeping);

            // never give more than what is needed to reach the next level
            int xpToReachNextLevel = LevelController.Instance.GetRemainingXpRequieredForLevelUp();
            xpGainFromSleep = Mathf.Clamp(xpGainFromSleep, 0, xpToReachNextLevel);

            if (xpGainFromSleep > 0)
            {
                SceneRewardsController.Instance.DropXpReward(xpGainFromSleep);
            }
        }

        // This must come last, because the setter clears the bed time that GetMinutesOfSleep reads
        // above.
        IsSleeping = false;
    }

    /// <summary>
    /// Restores the current state with no animation: it poses a sleeping character again, or sets
    /// an awake one back at the stage position.
    /// </summary>
    private void AbortShelterTransition()
    {
        if (IsSleeping)
        {
            SendCharacterToSleepOnShelter(false);
        }
        else
        {
            StartCoroutine(RecoverCharacterFormSleepOnShelter(false));
        }
    }

    private void DoYawn()
    {
        if (!IsSleeping)
        {
            AnimationController.Instance.PlayAnimation(Enums.AnimationType.Yawn);
            if (OnGettingSleepy != null)
                OnGettingSleepy();
        }
    }

    private void FallASleepOnFeet()
    {
        if (!IsSleeping)
        {
            FrogIk.Instance.Animator.SetBool(AnimatorParams.StartAsleepOnFeetHash, true);
            if (OnGettingSleepy != null)
                OnGettingSleepy();
        }
    }

    private void Exhausted()
    {
        if (!IsSleeping)
        {
            // The body matches FallASleepOnFeet; both start the standing-sleep pose and notify
            // subscribers.
            FrogIk.Instance.Animator.SetBool(AnimatorParams.StartAsleepOnFeetHash, true);
            
            if (OnGettingSleepy != null)
                OnGettingSleepy();
        }
    }

    /// <summary>
    /// The first yawn plays at once and the next is scheduled before interactions are disabled and
    /// the standing-sleep pose starts.
    /// </summary>
    private void SetExhaustedForTimebreaker()
    {
        this.currentSleepState = SleepState.Exhausted;
        this.CalculateAndPlayNextYawnAnimationTime();
        AnimationController.Instance.SetFrogInteractions(false);
        Exhausted();
    }

    // frog reactions
    private void OnTouchedTheFrog()
    {
        // A touch reacts only while layer 0 is in one of the two shelter sleep states, and any
        // other state ignores it.
        if (AnimatorController.Instance.AnimatorInState(AnimatorStates.SleepLeftState, 0) || AnimatorController.Instance.AnimatorInState(AnimatorStates.SleepRightState, 0))
        {
            bool rollDice = Helpers.RollTwoFaceDiceWithChance(0.5f);
            // A true roll plays the let-me-sleep reaction and a false roll plays the wake-up one.
            // Both are only animator triggers, and the sleeping flag is not changed.
            int animatorHash = rollDice ? AnimatorParams.StartLetMeSleepHash : AnimatorParams.StartWakeupHash;
            FrogIk.Instance.Animator.SetTrigger(animatorHash);
        }
    }
    
    public void SetTired()
    {
        SetExhaustedForTimebreaker();
    }
}

/// <summary>
/// Serializable so the list can be filled in the Inspector, with one entry per shelter id.
/// </summary>
[Serializable]
public class ShelterSleepSettings
{
    public string Description;
    public int ShelterId;
    /// <summary>
    /// Chooses both the animator state and the bool that keeps the character in the left or right
    /// sleep pose.
    /// </summary>
    public bool SleepLeft;
    public Vector3 CharacterLocalPos;
    /// <summary>
    /// Passed through the slot's TransformVector before being set as local Euler angles.
    /// </summary>
    public Vector3 CharacterLocalRot;
}
