/*
 * Decides whether the frog's worn clothes protect it against the current weather, and turns a lack
 * of protection into a timed challenge that can end in an illness. Weather, customization and menu
 * events all lead to OnWeatherChanged. It scores the weather and picks the highest-scoring
 * protection type. If no worn hat, glasses or suit carries that effect, it starts or defers a
 * challenge, and a coroutine checks again after the time limit and schedules the matching illness
 * if the frog is still unprotected. SetIllness and UseMedicine change the illness and raise static
 * events. SaveValues and LoadValues keep the state and the shared IllnessData timestamps as JSON
 * in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IllnessController : MonoBehaviour, ISaveController
{
    //Singleton
    public static IllnessController Instance;


    //Public Members
    public Illness Illness;
    /// <summary>
    /// Prefab placed under the object tagged SlotThermometer while the frog is ill.
    /// </summary>
    public GameObject ThermometerPref;
    /// <summary>
    /// OnWeatherChanged sets IsInChallenge or IsPending. A protective clothing change, the recheck
    /// coroutine, a new weather event or a cure sets it back to IsNotActive.
    /// </summary>
    public IllnessChallenge ActualIllnessChallenge;
    public EffectType CurrentIllnessChallengeProtectionType;
    /// <summary>
    /// Stamped only when a challenge really starts, not when StartIllnessChallenge just plays the
    /// animation.
    /// </summary>
    public DateTime IllnessChallengeStarted;
    /// <summary>
    /// Gate checked by SetIllness and OnWeatherChanged: while false, no illness is set, and a
    /// challenge is marked IsInChallenge but never timed.
    /// </summary>
    public bool IllnessChallengeAfterTutorial;
    /// <summary>
    /// Set by CanRewardForCorrectClothsBeGiven; once true, StartIllnessChallenge plays the weather
    /// animation and starts no timer or event.
    /// </summary>
    public bool IllnessChallengeWasAlreadyTriggeredInThisSession;

    //Events
    public delegate void IllnessOccuredAction(Illness newIllnes, bool wasIllbefore);
    /// <summary>
    /// Raised by SetIllness; wasIllbefore is true when the illness is restored from saved data.
    /// SetIllness stores the illness only when this event has a subscriber.
    /// </summary>
    public static event IllnessOccuredAction OnIllnessOccured;

    public delegate void IllnessCuredAction();
    /// <summary>
    /// SetIllness performs the cure only when this event has a subscriber.
    /// </summary>
    public static event IllnessCuredAction OnIllnessCured;

    public delegate void IllnessChallengeStartedAction(EffectType protectionType, int lengthInSeconds);
    /// <summary>
    /// Carries the protection type and the seconds the player has to change clothes.
    /// </summary>
    public static event IllnessChallengeStartedAction OnIllnessChallengeStarted;

    public delegate void IllnessChallengeDelayedAction(EffectType protectionType);
    /// <summary>
    /// Raised instead of a start while the customization inventory is open.
    /// </summary>
    public static event IllnessChallengeDelayedAction OnIllnessChallengeDelayed;

    public delegate void IllnessChallengeStoppedAction(bool isSuccessful, bool replacedByNewChallenge);
    /// <summary>
    /// isSuccessful tells whether the player ended up protected; replacedByNewChallenge is true
    /// only when new weather cut the challenge short.
    /// </summary>
    public static event IllnessChallengeStoppedAction OnIllnessChallengeStopped;


    //Editor Members
    public int IllnessChallengeSeconds = 90;

    //Private Members
    Dictionary<Illness, int> illnessCounterDic;
    /// <summary>
    /// Handle of the running recheck coroutine, kept so a new challenge or a weather change can
    /// stop it by reference.
    /// </summary>
    System.Collections.IEnumerator RecheckIfIsProtectedAgainstWeatherProtectionTypeTask;
    bool isInBonusBoostMode;
    /// <summary>
    /// Last weather seen by OnWeatherChanged, reused when the menu closes or clothes change; null
    /// until the first weather event.
    /// </summary>
    Weather cachedWeather;
    bool debugOutput;
    /// <summary>
    /// The frog's own illness, saved while visiting another frog and restored by ReturnToOwnFrog.
    /// </summary>
    Illness ownIllness;
    /// <summary>
    /// Minimum gap in hours between clothing rewards, compared with a strict greater-than.
    /// </summary>
    int NumberOfHoursTillNextRewardForCorrectCloths = 4;
    bool isVisiting;

    /// <summary>
    /// Static timestamps shared by every instance, saved and loaded as Unix timestamps.
    /// </summary>
    public static IllnessData IllnessData = new IllnessData();


    /// <summary>
    /// IsPending means the challenge waits for the customization inventory to close.
    /// </summary>
    public enum IllnessChallenge
    {
        IsNotActive = 0,
        IsInChallenge = 1,
        IsPending = 3
    }

    #region Public Functions
    //StartIllness
    public void StartIllnessChallenge(EffectType protectionType, int durationInSeconds)
    {

        // The animation plays on every call. The speech bubble shows only on the first challenge
        // of a session, and for freeze only outside the tutorial as well.
        switch (protectionType)
        {
            case EffectType.ProtectionFreeze:
                AnimationController.Instance.PlayAnimation(Enums.AnimationType.Freezing);
                if (!FirstThreeMinutesController.Instance.IsInTutorial() && !IllnessChallengeWasAlreadyTriggeredInThisSession)
                {
                    BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.CustomizeSuits, "IconSnowProtect");
                }
                break;
            case EffectType.ProtectionSun:
                AnimationController.Instance.PlayAnimation(Enums.AnimationType.Sweat);
                if (!IllnessChallengeWasAlreadyTriggeredInThisSession)
                {
                    BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.CustomizeSuits, "IconSunProtect");
                }
                break;
            case EffectType.ProtectionWind:
                AnimationController.Instance.PlayAnimation(Enums.AnimationType.Windy);
                if (!IllnessChallengeWasAlreadyTriggeredInThisSession)
                {
                    BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.CustomizeSuits, "IconWindProtect");
                }
                break;
            case EffectType.ProtectionPrecipitation:
                AnimationController.Instance.PlayAnimation(Enums.AnimationType.Shaking);
                if (!IllnessChallengeWasAlreadyTriggeredInThisSession)
                {
                    BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.CustomizeSuits, "IconRainProtect");
                }
                break;
        }

        // After a clothing reward check in this session the call ends here: no timestamp, no event
        // and no timer, so the animation is the only effect.
        if(IllnessChallengeWasAlreadyTriggeredInThisSession)
        {
            return;
        }
        IllnessChallengeStarted = DateTime.Now;
        CurrentIllnessChallengeProtectionType = protectionType;

        if (OnIllnessChallengeStarted != null)
        {
            OnIllnessChallengeStarted(protectionType, durationInSeconds);
        }

        // Stops any previous timer first so only one recheck coroutine runs.
        if(RecheckIfIsProtectedAgainstWeatherProtectionTypeTask != null)
        {
            StopCoroutine(RecheckIfIsProtectedAgainstWeatherProtectionTypeTask);
        }

        RecheckIfIsProtectedAgainstWeatherProtectionTypeTask = RecheckIfIsProtectedAgainstWeatherProtectionType(protectionType, durationInSeconds);

        StartCoroutine(RecheckIfIsProtectedAgainstWeatherProtectionTypeTask);
    }

    public int GetHoursLastIllnessCured()
    {
        // Whole hours since LastTimeIllnessOccured; the cast truncates, so 3.9 hours gives 3.
        double totalHours = DateTime.Now.Subtract(IllnessData.LastTimeIllnessOccured).TotalHours;
        return (int)totalHours;
    }

    public bool CanRewardForCorrectClothsBeGiven()
    {
        // Sets the session flag even when the reward is refused, which makes later
        // StartIllnessChallenge calls animation-only.
        IllnessChallengeWasAlreadyTriggeredInThisSession = true;
        // Strictly more than 4 hours: a reward given 4.5 hours ago allows another, one given
        // exactly 4 hours ago does not.
        if (DateTime.Now.Subtract(IllnessData.LastTimeRewardForCorrectClothsWasGiven).TotalHours > NumberOfHoursTillNextRewardForCorrectCloths)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void GiveRewardForCorrectCloths()
    {
        // Drops 5 XP, then stamps the time from which the 4-hour gap is measured.
        SceneRewardsController.Instance.DropXpReward(5, Enums.XpRewardType.IllnessChallenge);
        IllnessData.LastTimeRewardForCorrectClothsWasGiven = DateTime.Now;

    }

    //GetMostRelevantWeatherProtectionType
    public static EffectType GetMostRelevantWeatherProtectionType(CurrentWeather currentWeather)
    {

        // During the tutorial the answer is always freeze, whatever the weather.
        if(FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return EffectType.ProtectionFreeze;
        }

        Dictionary<EffectType, int> effectTypesDictionary = new Dictionary<EffectType, int>()
    {
        { EffectType.ProtectionFreeze, GetWeatherPoints(EffectType.ProtectionFreeze, currentWeather) },
        { EffectType.ProtectionSun, GetWeatherPoints(EffectType.ProtectionSun, currentWeather) },
        { EffectType.ProtectionPrecipitation, GetWeatherPoints(EffectType.ProtectionPrecipitation, currentWeather) },
        { EffectType.ProtectionWind, GetWeatherPoints(EffectType.ProtectionWind, currentWeather) }
    };

        List<KeyValuePair<EffectType, int>> weatherTypesList = new List<KeyValuePair<EffectType, int>>(effectTypesDictionary);

        // Ascending sort by score, so index 3, the last of the four entries, holds the highest
        // score. List.Sort is not stable, so which of two equal top scores wins is not fixed.
        weatherTypesList.Sort(delegate (KeyValuePair<EffectType, int> firstPair, KeyValuePair<EffectType, int> nextPair)
        {
            return firstPair.Value.CompareTo(nextPair.Value);
        });

        return weatherTypesList[3].Key;
    }

    //Debug
    [ContextMenu("setIllnessCold")]
    public void DebugSetIllnessCold()
    {
        // Inspector context-menu helpers; they go through SetIllness, so its tutorial, visit and
        // recording guards still apply.
        SetIllness(Illness.Cold, false);
    }

    [ContextMenu("setIllnessCough")]
    public void DebugSetIllnessCough()
    {
        SetIllness(Illness.Cough, false);
    }

    [ContextMenu("setIllnessStomach")]
    public void DebugSetIllnessStomach()
    {
        SetIllness(Illness.Stomach, false);
    }

    [ContextMenu("setIllnessHeadache")]
    public void DebugSetIllnessHeadache()
    {
        SetIllness(Illness.Headache, false);
    }

    [ContextMenu("checkIllnessDictionary")]
    public void DebugCheckIllnessDictionary()
    {
        // Lists each illness with its counter; InitAwake starts every count at 1.
        foreach (KeyValuePair<Illness, int> keyValuePair in illnessCounterDic)
        {
            DebugController.Log(keyValuePair.Key + " occured " + keyValuePair.Value + " times");
        }
    }


    //visiting
    public void VisitFrog(Illness newIllness)
    {
        // Saves the own illness only on the first visit, so visiting a second frog in a row keeps
        // the real one.
        if (!isVisiting)
        {
            ownIllness = this.Illness;
        }

        this.Illness = newIllness;
        isVisiting = true;
    }
    public void ReturnToOwnFrog()
    {
        // Restores the saved illness directly, without SetIllness, so no events fire and the
        // thermometer does not change.
        this.Illness = ownIllness;
        isVisiting = false;
    }

    #endregion

    #region Properties

    //IsIll
    public bool IsIll
    {
        get
        {
            // Reads the field, so while visiting it reports the visited frog's illness.
            return (this.Illness != Illness.None);
        }
    }

    public static int GetWeatherPoints(EffectType effectType, CurrentWeather weather)
    {
        // Scores how strongly the weather calls for one protection type; the highest of the four
        // scores decides the challenge.
        int result = 0;

        switch (effectType)
        {
            // The wind score is the Beaufort value mapped from the 4 to 9 range onto 0 to 100,
            // with no clamp in this method.
            case EffectType.ProtectionWind:
                //map Beaufort value
                result = (int)Mathfx.map(Wind.GetBeaufortValue(weather.WindVelocity), 4, 9, 0, 100);
                break;

            // Sunny gives 50; otherwise cloudy maps cloud cover 0 to 50 onto 50 to 0. A
            // temperature bonus, clamped to 0 to 50 over 20 to 35 degrees, is then added.
            case EffectType.ProtectionSun:
                //add condition
                if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_SUNNY) == WeatherEnums.WeatherCondition.CONDITION_SUNNY)
                {
                    result = 50;
                }
                else if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_CLOUDY) == WeatherEnums.WeatherCondition.CONDITION_CLOUDY)
                {
                    result = (int)Mathfx.map(weather.Cloudcover, 0, 50, 50, 0);
                }

                //add Temp
                result += (int)Mathf.Clamp(Mathfx.map(weather.Temperature, 20, 35, 0, 50), 0, 50);

                //Add Temp Min
                if (weather.Temperature < 20)
                {
                    // Below 20 degrees a penalty of up to -50 is added, and the sun score has no
                    // final clamp, so it can fall below zero.
                    result += (int)Mathf.Clamp(Mathfx.map(weather.Temperature, 0, 20, -50, 0), -50, 0);
                }

                break;

            // The first matching condition sets the base, checked in the order thunder, rain,
            // hail, sleet, drizzle, so rain with hail scores 80, not 90.
            case EffectType.ProtectionPrecipitation:
                //add priority on type
                if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) == WeatherEnums.WeatherCondition.CONDITION_THUNDER)
                {
                    result = 100;
                }
                else if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_RAIN) == WeatherEnums.WeatherCondition.CONDITION_RAIN)
                {
                    result = 80;
                }
                else if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_HAIL) == WeatherEnums.WeatherCondition.CONDITION_HAIL)
                {
                    result = 90;
                }
                else if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_SLEET) == WeatherEnums.WeatherCondition.CONDITION_SLEET)
                {
                    result = 80;
                }
                else if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_DRIZZLE) == WeatherEnums.WeatherCondition.CONDITION_DRIZZLE)
                {
                    result = 60;
                }

                //add multiplier Strenght
                switch (weather.WeatherStrength)
                {
                    // Strength scales the base in integer math: light drizzle gives 60*75/100 =
                    // 45, heavy rain 80*125/100 = 100. Any other strength leaves the base as is.
                    case WeatherEnums.WeatherStrength.None:
                        result = result * 50 / 100;
                        break;
                    case WeatherEnums.WeatherStrength.Light:
                        result = result * 75 / 100;
                        break;
                    case WeatherEnums.WeatherStrength.Heavy:
                        result = result * 125 / 100;
                        break;
                }
                // Caps heavy thunder, 125, at 100.
                result = Mathf.Clamp(result, 0, 100);
                break;
            // Sleet is checked before snow, so a condition with both scores 25.
            case EffectType.ProtectionFreeze:
                //add priority on type
                if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_SLEET) == WeatherEnums.WeatherCondition.CONDITION_SLEET)
                {
                    result = 25;
                }
                else if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) == WeatherEnums.WeatherCondition.CONDITION_SNOW)
                {
                    result = 50;
                }

                //add multiplier Strenght
                switch (weather.WeatherStrength)
                {
                    case WeatherEnums.WeatherStrength.None:
                        result = result * 75 / 100;
                        break;
                    case WeatherEnums.WeatherStrength.Light:
                        result = result * 100 / 100;
                        break;
                    case WeatherEnums.WeatherStrength.Heavy:
                        // Heavy snow gives 50*125/100 = 62 after integer division.
                        result = result * 125 / 100;
                        break;
                }

                //Add Temp          
                result += (int)Mathfx.map(weather.Temperature, 10, -10, 0, 50);

                // The temperature term maps 10 down to -10 degrees onto 0 up to 50, so colder
                // weather adds more before this clamp to 0 to 100.
                result = Mathf.Clamp(result, 0, 100);
                break;
            default:
                // Unlisted types score 0.
                return result;

        }
        return result;
    }

    //IsProtectedAgainstWeatherType
    public static bool IsProtectedAgainstWeatherType(EffectType isProtectedAgainstThisType)
    {
        // Checks hat, then glasses, then suit; any single effect of the asked type counts,
        // whatever its EffectValue.
        foreach (ItemEffect itemEffect in ItemController.Instance.GetCurrentCustomizedHat().ItemEffects)
        {
            if (itemEffect.EffectType == isProtectedAgainstThisType)
            {
                return true;
            }
        }
        foreach (ItemEffect itemEffect in ItemController.Instance.GetCurrentCustomizedGlasses().ItemEffects)
        {
            if (itemEffect.EffectType == isProtectedAgainstThisType)
            {
                return true;
            }
        }
        foreach (ItemEffect itemEffect in ItemController.Instance.GetCurrentCustomizedSuit().ItemEffects)
        {
            if (itemEffect.EffectType == isProtectedAgainstThisType)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region Public Methods

    //GetIllness
    public Illness GetIllness()
    {
        return this.Illness;
    }

    public void SetIllnessDelayed(int illnessID)
    {
        // Takes an illness as its integer value. It ignores the current illness and values not
        // defined in the enum, and otherwise sets the illness after 15 seconds.
        if (illnessID == (int)Illness)
        {
            return;
        }

        if (Enum.IsDefined(typeof(Illness), illnessID))
        {
            Illness newIllness = (Illness)illnessID;
            StartCoroutine(SetIllnessDelayedCoroutine(newIllness, 15));
        }
    }

    private System.Collections.IEnumerator SetIllnessDelayedCoroutine(Illness illness, float timeInSecondsTillIllnessIsTriggered) {
        yield return new WaitForSeconds(timeInSecondsTillIllnessIsTriggered);

        // isTask true keeps this path out of the analytics event.
        SetIllness(illness, false, true);
    }

    //SetIllness
    public void SetIllness(Illness newIllness, bool wasIllbefore = false, bool isTask = false)
    {
        // Three guards drop the request entirely: before the post-tutorial flag, while the frog is
        // visiting, or while a lip-sync video is recording.
        if(!IllnessChallengeAfterTutorial)
        {
            return;
        }

        if(VisitController.Instance != null && VisitController.Instance.IsVisiting)
        {
            return;
        }

        if (LipSync.Instance != null && LipSync.Instance.IsRecordingVideo)
        {
            return;
        }

        if (newIllness != Illness.None)
        {
            if (debugOutput)
            {
                DebugController.Log("frog is ill with " + this.Illness);
            }

            // The illness field and the thermometer change only when something listens to
            // OnIllnessOccured; the achievement and the timestamp below update regardless.
            if (OnIllnessOccured != null)
            {
                this.Illness = newIllness;
                OnIllnessOccured(newIllness, wasIllbefore);
                InstantiateThermometer();

            }

            TriggerIllnessGetAchievement();
            // GetHoursLastIllnessCured measures from this time.
            IllnessData.LastTimeIllnessOccured = DateTime.Now;

            if (!isTask)
            {
                Analytics.LogEvent("Illness", "Frog", "Occured", new string[] { "Illness:" + Illness.ToString() }, false, null);
            }
        }
        else
        {
            // The cure, its achievement and the cure timestamp all depend on a subscriber to
            // OnIllnessCured.
            if (OnIllnessCured != null)
            {
                TriggerIllnessCureAchievement();

                this.Illness = Illness.None;
                OnIllnessCured();

                RemoveThermometer();

                IllnessData.LastTimeIllnessCured = DateTime.Now;
            }
        }
    }

    //LoadValues
    public void LoadValues(bool afterPause = false)
    {
        // Reads the JSON written by SaveValues; with nothing saved, only StartAfterLoad runs.
        string illness = PlayerPrefs.GetString("Illness", string.Empty);
        if (!string.IsNullOrEmpty(illness))
        {
            JSONObject illnessJSON = new JSONObject(illness);
            JSONObject kindJSON = illnessJSON.GetField("kind");
            JSONObject timeJSON = illnessJSON.GetField("last_time");
            JSONObject lastTimeIllnessOccuredJSON = illnessJSON.GetField("last_time_illness_occured");
            JSONObject lastTimeIllnessCuredJSON = illnessJSON.GetField("last_time_illness_cured");
            JSONObject lastTimeRewardForCorrectClothsWasGivenJSON = illnessJSON.GetField("last_time_reward_for_correct_cloths_was_given");
            Dictionary<Illness, int> tempDit = new Dictionary<Illness, int>();

            // Counters are read only for keys InitAwake already put into illnessCounterDic, so
            // InitAwake must run first. They are gathered in a second dictionary because writing
            // to a dictionary while enumerating it throws.
            foreach (KeyValuePair<Illness, int> keyValuePair in illnessCounterDic)
            {
                JSONObject counterJSON = illnessJSON.GetField(keyValuePair.Key + "_counter");

                if (counterJSON != null)
                {
                    tempDit.Add(keyValuePair.Key, (int)counterJSON.n);
                }
            }

            foreach (KeyValuePair<Illness, int> keyValuePair in tempDit)
            {
                illnessCounterDic[keyValuePair.Key] = keyValuePair.Value;
            }

            if (kindJSON != null)
            {
                Illness newIllnes = (Illness) ((int)kindJSON.n);

                // A saved illness is restored through SetIllness with wasIllbefore true, so the
                // same guards and events apply; None restores nothing.
                if(newIllnes != Illness.None)
                {
                    SetIllness((Illness)((int)kindJSON.n), true);
                }              
            }
                  
            if (lastTimeIllnessOccuredJSON != null)
            {
                IllnessData.LastTimeIllnessOccured = Helpers.TimeFromUnixTimestamp((int)lastTimeIllnessOccuredJSON.n);

                // A timestamp later than now, as after the device clock was moved back, is pulled
                // back to now.
                if (IllnessData.LastTimeIllnessOccured > DateTime.Now)
                {
                    IllnessData.LastTimeIllnessOccured = DateTime.Now;
                }
            }

            if (lastTimeIllnessCuredJSON != null)
            {
                IllnessData.LastTimeIllnessCured = Helpers.TimeFromUnixTimestamp((int)lastTimeIllnessCuredJSON.n);

                if(IllnessData.LastTimeIllnessCured > DateTime.Now)
                {
                    IllnessData.LastTimeIllnessCured = DateTime.Now;
                }
            }

            if (lastTimeRewardForCorrectClothsWasGivenJSON != null)
            {
                IllnessData.LastTimeRewardForCorrectClothsWasGiven = Helpers.TimeFromUnixTimestamp((int)lastTimeRewardForCorrectClothsWasGivenJSON.n);

                if (IllnessData.LastTimeRewardForCorrectClothsWasGiven > DateTime.Now)
                {
                    IllnessData.LastTimeRewardForCorrectClothsWasGiven = DateTime.Now;
                }
            }
            else
            {
                // With no saved reward time, it is set to five hours ago, which exceeds the 4-hour
                // gap, so the first correct outfit can be rewarded at once.
                IllnessData.LastTimeRewardForCorrectClothsWasGiven = DateTime.Now.AddHours(-5);
            }
        }


        // Runs on every load, including after a pause; StartAfterLoad cancels the previous timer
        // so timers do not stack.
        StartAfterLoad();
    }

    //SaveValues
    public void SaveValues()
    {
        // Keys match the ones LoadValues reads; each counter is stored under the illness name plus
        // _counter.
        JSONObject illnessJSON = new JSONObject(JSONObject.Type.OBJECT);

        illnessJSON.AddField("kind", (int)Illness);
        illnessJSON.AddField("last_time_illness_occured", Helpers.UnixTimestampFromDateTime(IllnessData.LastTimeIllnessOccured));
        illnessJSON.AddField("last_time_illness_cured", Helpers.UnixTimestampFromDateTime(IllnessData.LastTimeIllnessCured));
        illnessJSON.AddField("last_time_reward_for_correct_cloths_was_given", Helpers.UnixTimestampFromDateTime(IllnessData.LastTimeRewardForCorrectClothsWasGiven));

        foreach (KeyValuePair<Illness, int> keyValuePair in illnessCounterDic)
        {
            illnessJSON.AddField(keyValuePair.Key + "_counter", keyValuePair.Value);
        }

        PlayerPrefs.SetString("Illness", illnessJSON.ToString());

        // ChecClothesProtection
        JSONObject ClothProtectionJSON = new JSONObject(JSONObject.Type.OBJECT);
        // The worn hat, glasses and suit's protection per type, saved under a separate key.
        ClothProtectionJSON.AddField("ProtectionSun", IsProtectedAgainstWeatherType(EffectType.ProtectionSun));
        ClothProtectionJSON.AddField("ProtectionPrecipitation", IsProtectedAgainstWeatherType(EffectType.ProtectionPrecipitation));
        ClothProtectionJSON.AddField("ProtectionFreeze", IsProtectedAgainstWeatherType(EffectType.ProtectionFreeze));
        ClothProtectionJSON.AddField("ProtectionWind", IsProtectedAgainstWeatherType(EffectType.ProtectionWind));
        PlayerPrefs.SetString("IllnessProtectionClothValues", ClothProtectionJSON.ToString());
    }

    public void SerializeValues(ref JSONObject json)
    {
        // Copies the saved string, URL-escaped, into the outgoing JSON, so SaveValues has to run
        // first for it to hold the current state.
        json.AddField("Illness", WWW.EscapeURL(PlayerPrefs.GetString("Illness", string.Empty)));
    }

    public void DeserializeValues(JSONObject json)
    {
        if (json.HasField("Illness"))
        {
            // Writes only to PlayerPrefs; the state changes once LoadValues reads it.
            PlayerPrefs.SetString("Illness", WWW.UnEscapeURL(json.GetField("Illness").str));
        }
    }

    //UseMedicine
    public void UseMedicine(Illness medicine)
    {
        // A medicine cures only the illness of the same enum value; a mismatch leaves the frog
        // ill.
        switch (this.Illness)
        {
            case Illness.None:
                break;
            case Illness.Cough:
                if (medicine == Illness.Cough)
                {
                    SetIllness(Illness.None);
                }
                break;
            case Illness.Cold:
                if (medicine == Illness.Cold)
                {
                    SetIllness(Illness.None);
                }
                break;
            case Illness.Headache:
                if (medicine == Illness.Headache)
                {
                    SetIllness(Illness.None);
                }
                break;
            case Illness.Stomach:
                if (medicine == Illness.Stomach)
                {
                    SetIllness(Illness.None);
                }
                break;
            default:
                DebugController.LogWarning(this.Illness + " not implemented yet!");
                break;

        }

        // Also runs when the frog was already healthy, and does not run when SetIllness refused
        // the cure. It clears the thermometer, reports the task, removes the illness message and
        // ends any challenge as successful.
        if (Illness == Illness.None)
        {
            RemoveThermometer();
            TaskQuestController.Instance.CheckTask(TaskType.Illness, (int)medicine);
            MessageController.Instance.RemoveExceptionInList(ExceptionTyp.Illness);

            ActualIllnessChallenge = IllnessChallenge.IsNotActive;

            if (OnIllnessChallengeStopped != null)
            {
                OnIllnessChallengeStopped(true, false);
            }

        }
    }

    #endregion

    #region Private Methods

    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so the pairs stay balanced.
        WeatherSystem.OnWeatherChanged += OnWeatherChanged;
        BonusBoostController.OnBonusBoostModeTriggered += OnBonusBoostModeTriggered;
        ItemController.OnCustomizationChanged += OnCustomizationChanged;
        MenuAnimationHandler.OnMenuOpenClosed += OnMenuOpenClosed;

        // Reads the current bonus mode once; later changes come through OnBonusBoostModeTriggered.
        isInBonusBoostMode = BonusBoostController.Instance.IsInBonusMode();

        // Each enable starts with no challenge.
        ActualIllnessChallenge = IllnessChallenge.IsNotActive;
    }

    void OnDisable()
    {
        WeatherSystem.OnWeatherChanged -= OnWeatherChanged;
        BonusBoostController.OnBonusBoostModeTriggered -= OnBonusBoostModeTriggered;
        ItemController.OnCustomizationChanged -= OnCustomizationChanged;
        MenuAnimationHandler.OnMenuOpenClosed -= OnMenuOpenClosed;
    }

    // Use this for initialization
    void Awake()
    {
        // The counter dictionary is built later, when LaunchController raises InitAwake.
        LaunchController.InitAwake += InitAwake;

        Instance = this;
    }

    //OnBonusBoostModeTriggered
    void OnBonusBoostModeTriggered(BonusBoostController.BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInMinutes)
    {
        // Only IsInChallenge and IsActive count as bonus mode; every other mode clears the flag.
        if (bonusBoostMode == BonusBoostController.BonusBoostMode.IsInChallenge || bonusBoostMode == BonusBoostController.BonusBoostMode.IsActive)
        {
            isInBonusBoostMode = true;
        }
        else
        {
            isInBonusBoostMode = false;
        }
    }

    void OnMenuOpenClosed(bool isOpen)
    {
        // When the menu that deferred a challenge closes, the cached weather is checked again,
        // which may now start the challenge.
        if(!isOpen && ActualIllnessChallenge == IllnessChallenge.IsPending)
        {
            OnWeatherChanged(cachedWeather, false);
        }
    }

    void IncreseIllnessTimer()
    {
        // Called every 60 seconds by the InvokeRepeating in StartAfterLoad.
        TriggerIllnessOccuredTimeAchievement();
    }

    //OnCustomizationChanged
    void OnCustomizationChanged()
    {
        // In the tutorial, any clothing change reports a successful stop.
        if(FirstThreeMinutesController.Instance.IsInTutorial())
        {
            if (OnIllnessChallengeStopped != null)
            {
                OnIllnessChallengeStopped(true, false);
            }
        }

        // Covers both IsInChallenge and IsPending, and relies on cachedWeather from an earlier
        // weather event.
        if (ActualIllnessChallenge != IllnessController.IllnessChallenge.IsNotActive)
        {
            // The challenge ends only once the player wears protection for the weather's current
            // most relevant type. The reward check that follows also marks the session as
            // triggered.
            if (IsProtectedAgainstWeatherType(GetMostRelevantWeatherProtectionType(cachedWeather.CurrentWeather)))
            {
                ActualIllnessChallenge = IllnessController.IllnessChallenge.IsNotActive;

                if (debugOutput)
                {
                    DebugController.Log("Illness: Player is now protected against current weather, StopIllnessChallenge");
                }

                if (OnIllnessChallengeStopped != null)
                {
                    OnIllnessChallengeStopped(true, false);
                }

                if (CanRewardForCorrectClothsBeGiven())
                {
                    GiveRewardForCorrectCloths();
                }

            }
        } else if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            // With no challenge, a clothing change re-runs the weather check, so taking protection
            // off can start one.
            OnWeatherChanged(cachedWeather, false);
        }
    }
    //OnWeatherChanged
    void OnWeatherChanged(Weather weather, bool isInstantChange)
    {
        // No challenge logic runs during a timebreaker, and the weather is not cached either.
        if (TimebreakerController.Instance.GetIsInTimebreaker())
        {
            return;
        }

        // New weather ends a running challenge. Success is judged against the previous cached
        // weather, since cachedWeather is replaced only afterwards.
        if (ActualIllnessChallenge == IllnessController.IllnessChallenge.IsInChallenge)
        {
            if(RecheckIfIsProtectedAgainstWeatherProtectionTypeTask != null)
            {
                StopCoroutine(RecheckIfIsProtectedAgainstWeatherProtectionTypeTask);
            }

            ActualIllnessChallenge = IllnessController.IllnessChallenge.IsNotActive;

            if (OnIllnessChallengeStopped != null)
            {
                OnIllnessChallengeStopped(IsProtectedAgainstWeatherType(GetMostRelevantWeatherProtectionType(cachedWeather.CurrentWeather)), true);
            }
        }

        cachedWeather = weather;
        StopCoroutine("RecheckIfIsProtectedAgainstWeatherProtectionType");

        // Null weather is cached, then handling stops here.
        if (weather == null)
        {
            return;
        }
        EffectType effectTypeProtection = GetMostRelevantWeatherProtectionType(weather.CurrentWeather);
        CurrentIllnessChallengeProtectionType = effectTypeProtection;

        if (debugOutput)
        {
            DebugController.Log("Illness: Most relevant protection type = " + effectTypeProtection);
        }

        if(IsProtectedAgainstWeatherType(effectTypeProtection))
        {
            if (debugOutput)
            {
                DebugController.Log("Illness: Player is protected against current weather");
            }
        }
        else
        {
            if (debugOutput)
            {
                DebugController.Log("Illness: Player is not protected against current weather, StartIllnessChallenge");
            }

            // While the clothing inventory is open the challenge waits as IsPending;
            // OnMenuOpenClosed resumes it on close.
            if(MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.FrogCustomizationInventoryOpen)
            {
                ActualIllnessChallenge = IllnessController.IllnessChallenge.IsPending;

                if (debugOutput)
                {
                    DebugController.Log("Illness: Player is in menu, Delay Challenge");
                }

                if (OnIllnessChallengeDelayed != null)
                {
                    OnIllnessChallengeDelayed(effectTypeProtection);
                }

                return;
            }


            ActualIllnessChallenge = IllnessController.IllnessChallenge.IsInChallenge;

            // Before the tutorial flag the state is IsInChallenge but nothing times it; a later
            // weather change or a protective clothing change clears it.
            if (!IllnessChallengeAfterTutorial)
            {
                return;
            }

            StartIllnessChallenge(effectTypeProtection, IllnessChallengeSeconds);
        }
    }


    //RecheckIfIsProtectedAgainstWeatherProtectionType
    System.Collections.IEnumerator RecheckIfIsProtectedAgainstWeatherProtectionType(EffectType protectionType, int durationInSeconds)
    {
        // Waits the full time limit, then checks the protection type it was given, not the
        // weather's current most relevant type.
        yield return new WaitForSeconds(durationInSeconds);

        // If the frog is protected by then, the coroutine ends without an event or a state change.
        if (IsProtectedAgainstWeatherType(protectionType))
        {
            yield break;
        }

        if (debugOutput)
        {
            DebugController.Log("Illness: Player failed to protected against current weather in time, SetIllness");
        }

        if (OnIllnessChallengeStopped != null)
        {
            OnIllnessChallengeStopped(false, false);
        }

        // Each unprotected type maps to one illness, set 4 seconds later through SetIllness: sun
        // to Headache, precipitation to Cough, freeze to Cold, wind to Stomach.
        switch (protectionType)
        {
            case EffectType.ProtectionSun:
                StartCoroutine(SetIllnessDelayedCoroutine(Illness.Headache, 4));
                break;
            case EffectType.ProtectionPrecipitation:
                StartCoroutine(SetIllnessDelayedCoroutine(Illness.Cough, 4));
                break;
            case EffectType.ProtectionFreeze:
                StartCoroutine(SetIllnessDelayedCoroutine(Illness.Cold, 4));
                break;
            case EffectType.ProtectionWind:
                StartCoroutine(SetIllnessDelayedCoroutine(Illness.Stomach, 4));
                break;
        }

        ActualIllnessChallenge = IllnessController.IllnessChallenge.IsNotActive;
    }

    #region Delegate

    //InitAwake
    void InitAwake()
    {
        // Every value of Illness, None included, starts with a count of 1.
        illnessCounterDic = new Dictionary<Illness, int>();

        foreach (Illness testIllness in Enum.GetValues(typeof(Illness)))
        {
            illnessCounterDic.Add(testIllness, 1);
        }
    }

    #endregion

    void StartAfterLoad()
    {
        // Cancels first so repeated loads keep a single timer, which fires at once and then every
        // 60 seconds.
        CancelInvoke("IncreseIllnessTimer");
        InvokeRepeating("IncreseIllnessTimer", 0.0f, 60.0f);
    }

    //InstantiateThermometer
    void InstantiateThermometer()
    {
        // Without a tagged slot in the scene, no thermometer appears.
        GameObject thermometerSlot = GameObject.FindGameObjectWithTag("SlotThermometer");

        if (thermometerSlot != null)
        {
            // Clears the slot first so repeated illnesses do not stack thermometers.
            Helpers.ClearSlot(thermometerSlot);

            GameObject temp = (GameObject)Instantiate(ThermometerPref, Vector3.zero, new Quaternion(0, 0, 0, 0));
            temp.transform.parent = thermometerSlot.transform;
            temp.transform.rotation = new Quaternion(0, 0, 0, 0);
            // Resets local position and scale after parenting so the thermometer sits at the
            // slot's origin at unit scale.
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
        }
    }

    void RemoveThermometer()
    {
        GameObject thermometerSlot = GameObject.FindGameObjectWithTag("SlotThermometer");

        if(thermometerSlot == null)
        {
            return;
        }

        if (thermometerSlot.transform.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so destroying children while iterating
            // the transform is allowed.
            foreach (Transform child in thermometerSlot.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }


    void TriggerIllnessCureAchievement()
    {
        // Each achievement report is skipped when no AchievementController exists.
        if (AchievementController.Instance != null)
        {
            AchievementController.Instance.CheckAchievement(AchievementType.Health, 1, 0);
        }
    }

    void TriggerIllnessGetAchievement()
    {
        if (AchievementController.Instance != null)
        {
            AchievementController.Instance.CheckAchievement(AchievementType.Health, 2, 1);
        }
    }

    void TriggerIllnessOccuredTimeAchievement()
    {
        if (AchievementController.Instance != null)
        {
            AchievementController.Instance.CheckAchievement(AchievementType.Health, 3, 0);
        }
    }

    #endregion
}
