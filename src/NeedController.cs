/*
 * Tracks a character's hunger, hygiene, fun and energy, plus a mood derived from the first three.
 * While running, the needs drain once per wall-clock minute. On load, a banded formula applies the
 * time passed since the last save. Live changes go through ChangeNeed, ChangeNeeds and the Set
 * methods, which clamp values, apply illness caps and bonus-boost rules, then recompute mood in
 * CalcMood. Property assignments raise static events with rounded percentages when listeners
 * exist, and the state is persisted as one JSON string in PlayerPrefs. ChangeNeed and CalcMood use
 * the quest controller cached in InitAwake, so that launch step must run before them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

/// <summary>
/// Implements ISaveController through SaveValues, LoadValues, SerializeValues and
/// DeserializeValues; all need values live in private fields and are exposed through the properties
/// below, whose setters fire the change events.
/// </summary>
public class NeedController : MonoBehaviour, ISaveController
{
    /// <summary>
    /// Wasp is announced through OnDirtReasonChanged but never stored as currentDirtReason, so it
    /// is never saved; any rise in hygiene resets the stored reason to Dirt.
    /// </summary>
    public enum DirtReason
    {
        Dirt,
        Wasp,
        Bird
    }

    public delegate void OnHungerChangedHandler(int hunger);

    public delegate void OnFunChangedHandler(int fun);

    public delegate void OnHygieneChangedHandler(int hygiene, bool instantUpdate = false);

    public delegate void OnMoodChangedHandler(Enums.Mood mood);

    public delegate void OnMoodValueChangedHandler(float mood);

    public delegate void TooMuchFoodAction(bool isIncreased);

    public delegate void OnEnergyChangedHandler(int energy);

    public delegate void OnRecoverEnergyHandler(float currentFillAmount, float targetFillAmount);

    public delegate void OnDirtReasonChangedHandler(DirtReason dirtReason);


    /// <summary>
    /// Assigned in Awake; if several instances wake, the last one wins.
    /// </summary>
    public static NeedController Instance;

    /// <summary>
    /// Checked in order by GetMoodCondition and GetCurrentMoodIconName, where the first matching
    /// range wins; the icon lookup falls back to index 3, so at least four entries are needed.
    /// </summary>
    public MoodCondition[] MoodConditions;

    /// <summary>
    /// Saved and loaded with the needs, and cleared by ChangeNeed when hunger falls below 50 while
    /// TooMuchFoodCounter is positive.
    /// </summary>
    public bool HasPeedInThisSession;

    /// <summary>
    /// Counts feeds that arrive when hunger is already within 10 of the maximum; the hunger branch
    /// of ChangeNeed raises and lowers it.
    /// </summary>
    public int TooMuchFoodCounter = 0;

    /// <summary>
    /// Fixed maximums; EnergyMax further down is the only maximum that can change.
    /// </summary>
    private const float HygieneMax = 100f;

    private const float HungerMax = 100f;

    private const float FunMax = 100f;

    /// <summary>
    /// Live drain rate: each need loses Max / 2880 per minute, so 100 reaches 0 after 2880 minute
    /// ticks, or twice as many at night when DecreaseValue halves the step.
    /// </summary>
    private const float DecreaseFactorInGame = 2880f;

    /// <summary>
    /// Offline decay divisors for the bands up to 120 minutes, from 120 to 960 minutes, and beyond;
    /// used by CalcNeedValue and inverted by GetMinutesTillEffect.
    /// </summary>
    private const float DecreaseFactorChill = 600f;
    private const float DecreaseFactorFed = 3600f;
    private const float DecreaseFactorStarving = 4550f;

    public GameObject WashCoin;

    /// <summary>
    /// Kept on a 0 to 100 scale and overwritten by CalcMood with the average of the hunger, hygiene
    /// and fun percentages.
    /// </summary>
    private float mood = 50f;
    private float hygiene = 50f;
    private float hunger = 50;
    private float fun;
    private float energy = 100f;
    /// <summary>
    /// Not constant because ReadXml may replace it from balancing data before any energy clamp
    /// runs.
    /// </summary>
    private float EnergyMax = 100f;

    /// <summary>
    /// Per-minute energy rates derived in ReadXml; they stay 0 if the balancing tags are missing,
    /// which stops the live energy drain and the sleep gain.
    /// </summary>
    private double energyLossPerMinuteAwake;
    private double energyGainPerMinuteSleep;

    private float startHunger = 10f;
    private float hungerReducedPercent;

    /// <summary>
    /// Recomputed on every FixedUpdate from the clock and read by DecreaseValue to halve the live
    /// drain.
    /// </summary>
    private bool isNight;

    public static event OnHungerChangedHandler OnHungerChanged;
    public static event OnFunChangedHandler OnFunChanged;
    public static event OnHygieneChangedHandler OnHygieneChanged;
    public static event OnMoodChangedHandler OnMoodChanged;
    public static event OnMoodValueChangedHandler OnMoodValueChanged;
    public static event TooMuchFoodAction OnTooMuchFood;
    public static event OnEnergyChangedHandler OnEnergyChanged;
    public static event OnRecoverEnergyHandler OnRecoverEnergy;
    public static event OnDirtReasonChangedHandler OnDirtReasonChanged;

    private DirtReason currentDirtReason = DirtReason.Dirt;

    private Enums.Mood moodState = Enums.Mood.Neutral;

    private MessageController messageController;
    private TaskQuestController taskQuestController;

    /// <summary>
    /// Counts minute ticks with mood below 20; it is not reset when mood recovers, only after a
    /// mood message is sent.
    /// </summary>
    private int moodCounter;

    private uint minuteCounter;

    private bool isInitialized;

    /// <summary>
    /// Wall-clock time of the last minute tick; RecoverEnergyAndActivateUI and LoadValues also
    /// reset it, so the next tick waits a full minute.
    /// </summary>
    private DateTime lastUpdate;

    /// <summary>
    /// Starts at DateTime.MinValue, so without saved data the first wash check always qualifies for
    /// the coin reward.
    /// </summary>
    private DateTime lastWashTime;

    /// <summary>
    /// Cached boost state read by the Set methods; ChangeNeed and SetNewNeedValuesForLevel ask
    /// BonusBoostController directly instead.
    /// </summary>
    private bool isInBonusBoostMode;

    /// <summary>
    /// Hooks InitAwake so controller references are cached only when the launch sequence fires;
    /// until then FixedUpdate does nothing.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        LaunchController.InitAwake += InitAwake;
    }

    /// <summary>
    /// The setter stores the raw value without clamping; bounds and illness caps come only through
    /// SetHygiene or ChangeNeed. The event and the XP reward run only when OnHygieneChanged has a
    /// subscriber.
    /// </summary>
    public float Hygiene
    {
        get
        {
            return this.hygiene;
        }
        set
        {
            this.hygiene = value;

            if (NeedController.OnHygieneChanged != null)
            {
                // Rounded to the nearest percent, so a value such as 99.6 already counts as full;
                // the reward is dropped again on every later set that stays full.
                int result = this.CalcNeedPercentage(EffectType.Hygiene);

                NeedController.OnHygieneChanged(result);

                if (result >= 100f)
                    this.GiveXpReward(Enums.XpRewardType.FullNeedHygiene);
            }
        }
    }

    /// <summary>
    /// Same pattern as Hygiene: raw store, then a rounded percentage event and a full-need reward,
    /// only when there are subscribers.
    /// </summary>
    public float Hunger
    {
        get
        {
            return this.hunger;
        }
        set
        {
            this.hunger = value;

            if (NeedController.OnHungerChanged != null)
            {
                int result = this.CalcNeedPercentage(EffectType.Hunger);

                NeedController.OnHungerChanged(result);

                if (result >= 100f)
                    this.GiveXpReward(Enums.XpRewardType.FullNeedHunger);
            }
        }
    }

    /// <summary>
    /// Same pattern as Hygiene; clamping happens in SetFun and ChangeNeed, not here.
    /// </summary>
    public float Fun
    {
        get
        {
            return this.fun;
        }
        set
        {
            this.fun = value;

            if (NeedController.OnFunChanged != null)
            {
                int result = this.CalcNeedPercentage(EffectType.Fun);

                NeedController.OnFunChanged(result);

                if (result >= 100f)
                    this.GiveXpReward(Enums.XpRewardType.FullNeedFun);
            }
        }
    }

    /// <summary>
    /// Same pattern as Hygiene; the percentage is taken against EnergyMax, which ReadXml may
    /// change.
    /// </summary>
    public float Energy
    {
        get
        {
            return this.energy;
        }
        set
        {
            this.energy = value;

            if (NeedController.OnEnergyChanged != null)
            {
                int result = this.CalcNeedPercentage(EffectType.Energy);

                NeedController.OnEnergyChanged(result);

                if (result >= 100f)
                    this.GiveXpReward(Enums.XpRewardType.FullNeedEnergy);
            }
        }
    }

    /// <summary>
    /// Caches the quest and message controllers used by ChangeNeed, CalcMood and FixedUpdate, and
    /// starts the minute timer; isInitialized keeps FixedUpdate idle until this has run.
    /// </summary>
    private void InitAwake()
    {
        this.taskQuestController = TaskQuestController.Instance;
        this.messageController = MessageController.Instance;
        this.lastUpdate = DateTime.Now;
        this.isInitialized = true;
    }

    private void OnEnable()
    {
        LevelController.OnLevelValuesChanged += this.OnLevelValuesChanged;

        IllnessController.OnIllnessOccured += this.OnIllnessOccured;
        IllnessController.OnIllnessCured += this.OnIllnessCured;

        BonusBoostController.OnBonusBoostModeTriggered += OnBonusBoostModeTriggered;

        // Reads the current state, because a boost trigger fired while this component was disabled
        // would otherwise be missed.
        this.isInBonusBoostMode = BonusBoostController.Instance.IsInBonusMode();
    }

    private void OnDisable()
    {
        LevelController.OnLevelValuesChanged -= this.OnLevelValuesChanged;

        IllnessController.OnIllnessOccured -= this.OnIllnessOccured;
        IllnessController.OnIllnessCured -= this.OnIllnessCured;

        BonusBoostController.OnBonusBoostModeTriggered -= OnBonusBoostModeTriggered;
    }

    /// <summary>
    /// Every mode except IsCoolDown counts as active boost, which makes the Set methods pin needs
    /// at their maximum.
    /// </summary>
    void OnBonusBoostModeTriggered(BonusBoostController.BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInMinutes)
    {
        if (bonusBoostMode != BonusBoostController.BonusBoostMode.IsCoolDown)
            this.isInBonusBoostMode = true;
        else
            this.isInBonusBoostMode = false;
    }

    /// <summary>
    /// Takes a random 10 to 20 percent of each maximum off every need; for example hunger 100 minus
    /// 15 leaves 85. The Set methods clamp at 0, and while the boost flag is still set, hunger, fun
    /// and hygiene are refilled to maximum instead.
    /// </summary>
    public void ReduceNeedsAfterBonusBoostMode()
    {
        this.SetHunger(this.Hunger - (HungerMax * UnityEngine.Random.Range(10f, 20f) / 100f));
        this.SetFun(this.Fun - (FunMax * UnityEngine.Random.Range(10f, 20f) / 100f));
        this.SetHygiene(this.Hygiene - (HygieneMax * UnityEngine.Random.Range(10f, 20f) / 100f));
        this.SetEnergy(this.Energy - (this.EnergyMax* UnityEngine.Random.Range(10f, 20f) / 100f));
    }

    /// <summary>
    /// Adds 45 hygiene through SetHygiene, so 30 becomes 75; if the illness flag is still set at
    /// this point, the result is capped at half the maximum.
    /// </summary>
    private void OnIllnessCured()
    {
        this.SetHygiene(this.GetHygiene() + 50f - 5f);
    }

    /// <summary>
    /// Only the first illness costs 25 fun and caps hygiene at 50; an illness arriving while
    /// already ill changes nothing here.
    /// </summary>
    private void OnIllnessOccured(Illness illness, bool wasIllbefore)
    {
        if (!wasIllbefore)
        {
            this.SetFun(this.GetFun() - 25f);

            if (this.GetHygiene() > 50f)
                this.SetHygiene(50f);
        }
    }

    /// <summary>
    /// The timer compares wall-clock time, so the tick rate does not depend on the physics step; a
    /// tick runs once more than 60 seconds have passed.
    /// </summary>
    private void FixedUpdate()
    {
        if (isInitialized)
        {
            // Night runs from 22:00 to 06:59 local time.
            if (DateTime.Now.Hour < 7 || DateTime.Now.Hour >= 22)
                this.isNight = true;
            else
                this.isNight = false;


            if (DateTime.Now.Subtract(this.lastUpdate).TotalSeconds > 60.0)
            {
                this.lastUpdate = DateTime.Now;

                // No drain during the tutorial, but the low-mood check and the indicator refresh
                // still run.
                if (!FirstThreeMinutesController.Instance.IsInTutorial())
                    this.DecreaseNeeds();

                if (this.mood < 20f)
                {
                    this.moodCounter++;

                    // The fourth low-mood tick since the last message sends a mood message and
                    // restarts the count.
                    if (this.moodCounter > 3)
                    {
                        this.messageController.NewException(GameMessageType.Mood);

                        this.moodCounter = 0;
                    }
                }

                Player.Instance.ChangeIndicator();
            }
        }
    }

    /// <summary>
    /// Snapshot of the own fun, hunger and hygiene taken when a visit starts; energy is not part of
    /// it.
    /// </summary>
    private VisitFrogNeeds ownFrogNeeds;
    private bool isVisiting = false;

    public VisitFrogNeeds GetOwnFrogNeeds()
    {
        return this.ownFrogNeeds;
    }

    /// <summary>
    /// The snapshot is taken only on the first call of a visit, so switching between visited frogs
    /// keeps the original own values. Values go through the properties without clamping.
    /// UpdateNeedValues then runs with the current time, which gives almost no decay but still
    /// applies its tutorial, energy and timebreaker handling.
    /// </summary>
    public void SetNeedsForVisit(VisitFrogNeeds needs, int level)
    {
        if (!this.isVisiting)
        {
            this.ownFrogNeeds = new VisitFrogNeeds()
            {
                Fun = this.Fun,
                Hunger = this.Hunger,
                Hygiene = this.Hygiene
            };
        }

        this.isVisiting = true;

        this.Fun = needs.Fun;
        this.Hunger = needs.Hunger;
        this.Hygiene = needs.Hygiene;
        this.Energy = needs.Energy;

        this.UpdateNeedValues(DateTime.Now);
    }

    /// <summary>
    /// Restores the snapshot only while a visit is active, and energy keeps whatever the visit set;
    /// a second call finds isVisiting false and changes nothing.
    /// </summary>
    public void ReturnToOwnFrog()
    {
        if (this.isVisiting)
        {
            this.Fun = this.ownFrogNeeds.Fun;
            this.Hunger = this.ownFrogNeeds.Hunger;
            this.Hygiene = this.ownFrogNeeds.Hygiene;

            this.UpdateNeedValues(DateTime.Now);
        }

        this.isVisiting = false;
    }

    /// <summary>
    /// Only real level-ups trigger the refill.
    /// </summary>
    private void OnLevelValuesChanged(int level, float xp, bool isLevelUp)
    {
        if (isLevelUp)
            this.SetNewNeedValuesForLevel(level);
    }

    /// <summary>
    /// Assigns maximums through the properties, so no clamp or illness cap applies; outside bonus
    /// mode a level-up leaves the needs unchanged.
    /// </summary>
    private void SetNewNeedValuesForLevel(int level)
    {
        if(BonusBoostController.Instance.IsInBonusMode())
        {
            this.Fun = FunMax;
            this.Hunger = HungerMax;
            this.Hygiene = HygieneMax;
        }
    }

    /// <summary>
    /// Averages the per-need estimates for the same target; for example 300, 720 and 60 minutes
    /// give 360.
    /// </summary>
    public float GetMinutesTillMood(float targetMoodInPercent)
    {
        float minutesFun = this.GetMinutesTillEffect(EffectType.Fun, targetMoodInPercent);
        float minutesHygiene = this.GetMinutesTillEffect(EffectType.Hygiene, targetMoodInPercent);
        float minutesHunger = this.GetMinutesTillEffect(EffectType.Hunger, targetMoodInPercent);

        return (minutesFun + minutesHygiene + minutesHunger) / 3f;
    }

    /// <summary>
    /// Inverts the offline decay bands of CalcNeedValue to estimate minutes until a need, in
    /// percent, reaches the target. The first band's answer is used if it is at most 120, otherwise
    /// the second band's if it lies between 120 and 960, otherwise the third band's. Example: need
    /// 80 and target 40 give 600*40/80 = 300, too long, then 360*(560-400)/80 = 720, which is
    /// returned.
    /// </summary>
    public float GetMinutesTillEffect(EffectType effectType, float targetValueInPercent)
    {
        // Floor that keeps the divisions below from dividing by zero when a need is empty; it is
        // also the value used for effect types without a case.
        const float MIN_NEED_VALUE_FOR_CALC = 0.1f;

        float needValue = MIN_NEED_VALUE_FOR_CALC;

        switch (effectType)
        {
            case EffectType.None:
                return 0f;

            case EffectType.Hunger:
                needValue = (this.Hunger / HungerMax) * 100f;

                break;

            case EffectType.Hygiene:
                needValue = (this.Hygiene / HygieneMax) * 100f;

                break;

            case EffectType.Fun:
                needValue = (this.Fun / FunMax) * 100f;

                break;

            case EffectType.Energy:
                needValue = (this.Energy / this.EnergyMax) * 100f;

                break;
        }

        if(needValue < MIN_NEED_VALUE_FOR_CALC)
            needValue = MIN_NEED_VALUE_FOR_CALC;

        // Solves need - m*need/600 = target for m.
        float minutes = DecreaseFactorChill * (needValue - targetValueInPercent) / needValue;

        if (minutes <= 120f)
        {
            // A target at or above the current value gives a negative time, which is reported as 1
            // minute.
            if (minutes < 0f)
                minutes = 1f;

            return minutes;
        }
        else
        {
            // Solves need - m*need/3600 - 0.3*need = target, which gives m = 3600*(0.7 -
            // target/need).
            minutes = (DecreaseFactorFed/10f) * (7f * needValue - 10f * targetValueInPercent) / needValue;

            if (minutes > 120f && minutes <= 960f)
                return minutes;
            else
            {
                // Solves need - m*need/4550 - 0.36*need = target, which gives m = 4550*(0.64 -
                // target/need); the result is returned without a range check.
                minutes = (DecreaseFactorStarving/25f) * (16f*needValue - 25f*targetValueInPercent) / needValue;

                return minutes;
            }
        }
    }

    #region Getter/Setter

    public float GetHunger()
    {
        return this.Hunger;
    }

    public float GetHungerMax()
    {
        return HungerMax;
    }

    /// <summary>
    /// Converts an effect amount to a percent of HungerMax; with the maximum at 100 the input comes
    /// back unchanged, so 15 gives 15.
    /// </summary>
    public int CalcHungerPercentPlus(int effectValue)
    {
        return Mathf.RoundToInt((effectValue * 100f) / (HungerMax));
    }

    public int GetHungerPercentage()
    {
        return this.CalcNeedPercentage(EffectType.Hunger);
    }

    /// <summary>
    /// Bonus boost pins hunger at the maximum whatever value is passed; otherwise the value is
    /// clamped to 0..HungerMax.
    /// </summary>
    public void SetHunger(float value)
    {
        if (this.isInBonusBoostMode)
        {
            this.Hunger = HungerMax;
            return;
        }

        this.Hunger = Mathf.Clamp(value, 0f, HungerMax);
    }

    /// <summary>
    /// Raises any food value below 5 to 5, so 3 becomes 5 and 12 stays 12.
    /// </summary>
    public static int CalcMinFoodValue(int effectValue)
    {
        int saturationMin = 5;

        if (effectValue < saturationMin)
            effectValue = saturationMin;

        return effectValue;
    }

    public float GetFun()
    {
        return this.Fun;
    }

    public float GetFunMax()
    {
        return FunMax;
    }

    public void SetFun(float value)
    {
        if (this.isInBonusBoostMode)
        {
            this.Fun = FunMax;
            return;
        }

        this.Fun = Mathf.Clamp(value, 0f, FunMax);
    }
    public int GetFunPercentage()
    {
        return this.CalcNeedPercentage(EffectType.Fun);
    }

    /// <summary>
    /// While ill, hygiene is capped at half the maximum, so a requested 80 becomes 50.
    /// </summary>
    public void SetHygiene(float value)
    {
        if (this.isInBonusBoostMode)
        {
            this.Hygiene = HygieneMax;
            return;
        }

        if (IllnessController.Instance.IsIll)
        {
            this.Hygiene = Mathf.Clamp(value, 0f, HygieneMax/2);
        }
        else
        {
            this.Hygiene = Mathf.Clamp(value, 0f, HygieneMax);
        }
    }

    /// <summary>
    /// Unlike the other setters, this ignores bonus boost; illness caps energy at half of
    /// EnergyMax.
    /// </summary>
    public void SetEnergy(float value)
    {
        if (IllnessController.Instance.IsIll)
            this.Energy = Mathf.Clamp(value, 0f, this.EnergyMax/2);
        else
            this.Energy = Mathf.Clamp(value, 0f, this.EnergyMax);
    }

    public int GetEnergyPercentage()
    {
        return this.CalcNeedPercentage(EffectType.Energy);
    }

    public float GetEnergyMax()
    {
        return this.EnergyMax;
    }

    public float GetHygiene()
    {
        return this.Hygiene;
    }

    public float GetHygieneMax()
    {
        return HygieneMax;
    }

    public int GetHygienePercentage()
    {
        return this.CalcNeedPercentage(EffectType.Hygiene);
    }

    public float GetMood()
    {
        return this.mood;
    }

    public Enums.Mood GetMoodState()
    {
        return this.moodState;
    }

    /// <summary>
    /// Picks the icon of the first matching mood range; with no match it uses the fourth entry,
    /// which throws if fewer than four are configured.
    /// </summary>
    public string GetCurrentMoodIconName()
    {
        foreach (MoodCondition certainMood in this.MoodConditions)
        {
            if (Helpers.Between(certainMood.MoodMax, certainMood.MoodMin, this.mood))
                return certainMood.MoodIconName;
        }

        return this.MoodConditions[ 3 ].MoodIconName;
    }

    /// <summary>
    /// Goes through ChangeNeed, so it does nothing in bonus mode, counts as too much food when
    /// hunger is already within 10 of full, and recalculates mood after each need.
    /// </summary>
    public void SetFillAllNeeds()
    {
        this.ChangeNeed(EffectType.Hunger, HungerMax, true);
        this.ChangeNeed(EffectType.Fun, FunMax, true);
        this.ChangeNeed(EffectType.Hygiene, HygieneMax, true);
    }

    #endregion

    //reutrns the value of the need in percent between 0 and 100
    private int CalcNeedPercentage(EffectType effectType)
    {
        // Rounds to the nearest whole percent; types without a case, such as Mood, give 0.
        switch (effectType)
        {
            case EffectType.Hunger:

                return Mathf.RoundToInt((this.Hunger / HungerMax) * 100f);

            case EffectType.Hygiene:

                return Mathf.RoundToInt((this.Hygiene / HygieneMax) * 100f);

            case EffectType.Fun:

                return Mathf.RoundToInt((this.Fun / FunMax) * 100f);

            case EffectType.Energy:

                return Mathf.RoundToInt((this.Energy / this.EnergyMax) * 100f);

            default:

                return 0;
        }
    }

    /// <summary>
    /// Applies every effect without recalculating mood in between, then recalculates once at the
    /// end.
    /// </summary>
    public void ChangeNeeds(List<ItemEffect> itemEffects)
    {
        foreach (ItemEffect itemEffect in itemEffects)
            this.ChangeNeed(itemEffect.EffectType, itemEffect.EffectValue, false);

        this.CalcMood();
    }

    /// <summary>
    /// Adds effectValue, negative to drain, to one need while enforcing bounds, illness caps and
    /// the too-much-food bookkeeping, then reports the new percentage to the quest controller. In
    /// bonus mode every type except energy is ignored, which also stops the per-minute drain.
    /// </summary>
    public void ChangeNeed(EffectType effectType, float effectValue, bool calcMoodValue = true)
    {
        if (BonusBoostController.Instance.IsInBonusMode() && effectType != EffectType.Energy)
            return;

        switch (effectType)
        {
            case EffectType.None:

                break;

            case EffectType.Hunger:

                // Feeding when hunger is within 10 of full counts as overfeeding: hunger goes to
                // maximum, the counter rises and OnTooMuchFood fires. For example, hunger 92 plus
                // 20 takes this path.
                if (Mathf.Abs(HungerMax - this.Hunger) < 10f && effectValue > 0)
                {
                    this.Hunger = HungerMax;

                    this.TooMuchFoodCounter++;

                    if (OnTooMuchFood != null)
                        OnTooMuchFood(true);
                }
                else if (this.Hunger + effectValue > HungerMax && effectValue > 0f)
                {
                    // Overshooting from further away, for example 85 plus 20, just fills hunger to
                    // maximum and clears the counter.
                    this.Hunger = HungerMax;

                    this.TooMuchFoodCounter = 0;
                }
                else
                {
                    // Normal path, including every negative value: below 80 the counter drops to
                    // at most 1, and below 50 it is cleared along with HasPeedInThisSession. For
                    // example, counter 2 and hunger 60 minus 20 give 40, so the counter goes to 1,
                    // then 0.
                    this.Hunger += effectValue;

                    if (this.Hunger < 80f)
                    {
                        if (this.TooMuchFoodCounter > 1)
                        {
                            this.TooMuchFoodCounter = 1;
                        }
                    }
                    if (this.Hunger < 50f)
                    {
                        if (this.TooMuchFoodCounter > 0)
                        {
                            this.TooMuchFoodCounter = 0;

                            this.HasPeedInThisSession = false;
                        }
                    }
                }

                // Only the lower bound is enforced here; the branches above handle the upper one.
                if (this.Hunger < 0f)
                    this.Hunger = 0f;

                this.taskQuestController.CheckTask(TaskType.Needs, (int)effectType, this.CalcNeedPercentage(EffectType.Hunger));

                break;

            case EffectType.Fun:

                this.Fun = Mathf.Clamp(this.Fun + effectValue, 0f, FunMax);

                this.taskQuestController.CheckTask(TaskType.Needs, (int)effectType, this.CalcNeedPercentage(EffectType.Fun));

                break;

            case EffectType.Hygiene:

                this.Hygiene = Mathf.Clamp(this.Hygiene + effectValue, 0f, HygieneMax);

                // Any rise in hygiene resets the dirt reason to plain dirt.
                if (effectValue > 0f)
                    this.SetDirtReason(DirtReason.Dirt);

                // The illness cap is applied after the clamp, so washing while ill stops at half
                // the maximum.
                if (IllnessController.Instance.IsIll)
                {
                    this.Hygiene = Mathf.Clamp(this.Hygiene, 0, HygieneMax/2);
                }

                this.taskQuestController.CheckTask(TaskType.Needs, (int)effectType, this.CalcNeedPercentage(EffectType.Hygiene));

                break;

            case EffectType.Mood:

                // Mood changes are rounded to whole numbers and bounded to 0..100; the next
                // CalcMood, including the one at the end of this method when calcMoodValue is
                // true, replaces mood with the needs average again.
                if (this.mood + effectValue > 100f)
                    this.mood = 100;
                else
                    this.mood += Mathf.RoundToInt(effectValue);
                
                if (this.mood < 0)
                    this.mood = 0;

                break;

            case EffectType.Energy:

                // Energy is clamped to the full EnergyMax here, without the illness cap that
                // SetEnergy applies.
                this.Energy = Mathf.Clamp(this.Energy + effectValue, 0f, this.EnergyMax);

                break;

            default:

                DebugController.LogWarning("EffectType: " + effectType + " not used!");

                break;
        }

        if (calcMoodValue)
            this.CalcMood();
    }

    /// <summary>
    /// Hands the reward to the scene rewards controller if one exists; otherwise the full-need
    /// reward is skipped.
    /// </summary>
    private void GiveXpReward(Enums.XpRewardType xpRewardType)
    {
        if (SceneRewardsController.Instance != null)
            SceneRewardsController.Instance.DropXpReward(5, xpRewardType);
    }

    /// <summary>
    /// Ignored during minigames. Reports the new fill as a 0..1 fraction, together with the
    /// caller's target, for the UI. It resets the minute timer so the next drain tick comes a full
    /// minute later, and showUI also stops the timebreaker.
    /// </summary>
    public void RecoverEnergyAndActivateUI(int recoverValue, float targetFillAmount = 0f, bool showUI = false)
    {
        if (AnimationController.Instance.IsPlayingMinigames)
            return;

        this.Energy = Mathf.Clamp(this.Energy + recoverValue, 0f, this.EnergyMax);

        if (OnRecoverEnergy != null)
            OnRecoverEnergy(this.Energy / this.EnergyMax, targetFillAmount);

        this.lastUpdate = DateTime.Now;

        if (showUI)
            TimebreakerController.Instance.StopTimebreaker(true, true);
    }

    public float GetVitalityPercentageInverted()
    {
        return 1f - this.GetVitalityPercentage();
    }

    /// <summary>
    /// Returns a 0..1 fraction, not a percent; 40 of 100 energy gives 0.4, and the inverted form
    /// gives 0.6.
    /// </summary>
    public float GetVitalityPercentage()
    {
        return this.Energy / this.EnergyMax;
    }

    public float GetEnergyLossPerMinuteAwake()
    {
        return (float)this.energyLossPerMinuteAwake;
    }

    public float GetEnergyGainPerMinuteSleep()
    {
        return (float)this.energyGainPerMinuteSleep;
    }

    /// <summary>
    /// One live minute of drain: fun is spared while a toy or minigame is active. Energy rises by
    /// the sleep rate during a sleeping timebreaker and otherwise falls by the awake rate. Each
    /// ChangeNeed already recalculates mood, and the final CalcMood repeats it once more.
    /// </summary>
    private void DecreaseNeeds()
    {
        if (!ToyController.Instance.IsPlayingWithToy && !MiniGameController.Instance.PlayingMiniGame)
            this.ChangeNeed(EffectType.Fun, this.DecreaseValue(EffectType.Fun, this.Fun), true);

        this.ChangeNeed(EffectType.Hunger, this.DecreaseValue(EffectType.Hunger, this.Hunger), true);
        this.ChangeNeed(EffectType.Hygiene, this.DecreaseValue(EffectType.Hygiene, this.Hygiene), true);

        if (TimebreakerController.Instance.IsInTimebreaker && SleepController.Instance.IsSleeping)
            this.ChangeNeed(EffectType.Energy, (float)this.energyGainPerMinuteSleep, true);
        else
            this.ChangeNeed(EffectType.Energy, this.DecreaseValue(EffectType.Energy, this.Energy), true);

        CalcMood();
    }

    /// <summary>
    /// Returns the negative step for one minute, or 0 for a need already at or below 0. For
    /// example, hunger drains 100/2880, about 0.035 per minute, or about 0.017 at night; energy
    /// uses energyLossPerMinuteAwake.
    /// </summary>
    private float DecreaseValue(EffectType effectType, float effectValue)
    {
        if (effectValue <= 0f)
            return 0f;

        float value = 0f;

        switch (effectType)
        {
            case EffectType.Hunger:

                value = (-HungerMax / DecreaseFactorInGame);

                break;

            case EffectType.Fun:

                value = (-FunMax / DecreaseFactorInGame);

                break;

            case EffectType.Hygiene:

                value = (-HygieneMax / DecreaseFactorInGame);

                break;

            case EffectType.Energy:

                value = (float)-energyLossPerMinuteAwake;

                break;
        }

        if (this.isNight)
            value /= 2f;

        return value;
    }

    /// <summary>
    /// Catches the needs up for the time since lastSaveTime. LoadValues calls it with the saved
    /// timestamp; the visit methods call it with the current time, which yields almost no decay.
    /// </summary>
    private void UpdateNeedValues(DateTime lastSaveTime, bool afterPause = true)
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
            return;

        // The post-boost penalty applies only to a fresh load, where afterPause is false, and only
        // when the boost controller reports it is due.
        if(!afterPause && BonusBoostController.Instance.CheckIfNeedsShouldBeLowered())
        {
            this.ReduceNeedsAfterBonusBoostMode();
        }

        DateTime now = DateTime.Now;

        TimeSpan span = now.Subtract(lastSaveTime);

        double minutes = span.TotalMinutes;

        // Treats the gap as night if the save was made at 22:00 or later or before 06:00, or if it
        // is now 23:00 or later; FixedUpdate recomputes isNight from the clock on its next run.
        if (lastSaveTime.Hour >= 22)
            this.isNight = true;
        else
        {
            this.isNight = false;

            if (DateTime.Now.Hour > 22)
                this.isNight = true;

            if (lastSaveTime.Hour < 6)
                this.isNight = true;
        }

        // Fun is frozen offline while the saved toy flag is set.
        int isPlayingToy = PlayerPrefs.GetInt("IsPlayingToy", 0);

        if (isPlayingToy == 0)
            this.Fun = this.CalcNeedValue(EffectType.Fun, this.Fun, minutes);

        this.Hygiene = this.CalcNeedValue(EffectType.Hygiene, this.Hygiene, minutes);
        this.Hunger = this.CalcNeedValue(EffectType.Hunger, this.Hunger, minutes);

        // Offline energy changes only during a sleeping timebreaker, and not when the timebreaker
        // is being recovered after load; the recovery flag is consumed right after.
        if(!TimebreakerController.Instance.RecoverTimebreakerAfterLoad)
        {
            if (TimebreakerController.Instance.IsInTimebreaker && SleepController.Instance.IsSleeping)
                this.Energy = this.CalcNeedValue(EffectType.Energy, this.Energy, minutes);
        }

        TimebreakerController.Instance.RecoverTimebreakerAfterLoad = false;

        this.startHunger = this.Hunger;

        this.hungerReducedPercent = 0f;

        Player.Instance.ForceUpdateAnimationConditions();
    }

    /// <summary>
    /// Offline decay in three bands by elapsed minutes m: up to 120, the need loses m/600 of
    /// itself; from 120 to 960, it loses m/3600 plus 30 percent; beyond that, m/4550 plus 36
    /// percent. For a need of 80, 60 minutes give 72 and 240 minutes give about 50.7, and from
    /// about 2912 minutes on the result is 0. The loss jumps from 20 to 33 percent just past 120
    /// minutes.
    /// </summary>
    private float CalcNeedValue(EffectType effectType, float needValue, double minutesGone)
    {
        if (minutesGone <= 120.0)
        {
            // A negative gap, from a clock set back, falls into this band and raises the need; the
            // clamp below caps it.
            needValue -= (float)minutesGone * (needValue / DecreaseFactorChill);
        }
        else if (minutesGone > 120.0 && minutesGone <= 960.0)
        {
            needValue -= (float)minutesGone * (needValue / DecreaseFactorFed) + 0.3f * needValue;
        }
        else if (minutesGone > 960.0)
        {
            needValue -= (float)minutesGone * (needValue / DecreaseFactorStarving) + 0.36f * needValue;
        }

        switch (effectType)
        {
            case EffectType.Hunger:

                needValue = Mathf.Clamp(needValue, 0f, HungerMax);

                break;

            case EffectType.Fun:

                needValue = Mathf.Clamp(needValue, 0f, FunMax);

                break;

            case EffectType.Hygiene:

                needValue = Mathf.Clamp(needValue, 0f, HygieneMax);

                break;

            // Energy has already received the banded decay above; the sleep gain or awake loss for
            // the whole gap is applied on top before clamping.
            case EffectType.Energy:

                if (SleepController.Instance.IsSleeping)
                {
                    double minutesGainedSleeping = minutesGone * this.energyGainPerMinuteSleep;

                    needValue = Mathf.Clamp((float)((double)needValue + minutesGainedSleeping), 0f, EnergyMax);
                }
                else
                {
                    double minutesloosedAwake = minutesGone * this.energyLossPerMinuteAwake;

                    needValue = Mathf.Clamp((float)((double)needValue - minutesloosedAwake), 0f, this.EnergyMax);
                }

                break;
        }

        return needValue;
    }

    /// <summary>
    /// Mood is the average of the rounded hunger, hygiene and fun percentages using integer
    /// division, so 100, 99 and 99 give 298/3 = 99. Listeners get the value first, then animation
    /// conditions are re-evaluated, the mood state is derived and announced, and finally the quest
    /// controller receives the mood.
    /// </summary>
    private void CalcMood()
    {
        int hunger = this.CalcNeedPercentage(EffectType.Hunger);
        int hygiene = this.CalcNeedPercentage(EffectType.Hygiene);
        int fun = this.CalcNeedPercentage(EffectType.Fun);

        this.mood = Mathf.RoundToInt((hunger + hygiene + fun) / 3);

        if (NeedController.OnMoodValueChanged != null)
            NeedController.OnMoodValueChanged(this.mood);

        Player.Instance.EvaluateAnimationConditions();

        this.moodState = this.GetMoodCondition();

        if (NeedController.OnMoodChanged != null)
            NeedController.OnMoodChanged(this.moodState);

        taskQuestController.CheckTask(TaskType.Needs, 4, (int)this.mood);
    }

    /// <summary>
    /// Returns the Mood of the first range that Helpers.Between accepts for the current mood, or
    /// Neutral when none does.
    /// </summary>
    public Enums.Mood GetMoodCondition()
    {
        foreach (MoodCondition certainMood in this.MoodConditions)
        {
            if (Helpers.Between(certainMood.MoodMax, certainMood.MoodMin, this.mood))
                return certainMood.Mood;
        }

        return Enums.Mood.Neutral;
    }

    /// <summary>
    /// When the wash reward is available, drops a coin near the character, offset randomly by up to
    /// 0.3 on both horizontal axes and raised by 1.5.
    /// </summary>
    public void ThrowCoinRewardIntoSceneAfterWash()
    {
        if (this.CheckForWashCoinReward())
        {
            SceneRewardsController.Instance.DropSingleCoinReward(this.WashCoin, 5, "WashCoin", FrogIk.Instance.transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 1.5f, UnityEngine.Random.Range(-0.3f, 0.3f)), this.WashCoin.transform.rotation);
        }
    }

    /// <summary>
    /// Allows one coin per 240 minutes outside the tutorial; the check itself records the time, so
    /// calling it consumes the reward.
    /// </summary>
    private bool CheckForWashCoinReward()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
            return false;

        if (DateTime.Now.Subtract(this.lastWashTime).TotalMinutes > 240.0)
        {
            this.lastWashTime = DateTime.Now;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Stores any reason except Wasp, yet announces every reason, Wasp included.
    /// </summary>
    public void SetDirtReason(DirtReason dirtReason)
    {
        if (dirtReason != DirtReason.Wasp)
        {
            this.currentDirtReason = dirtReason;
        }

        if (OnDirtReasonChanged != null)
        {
            OnDirtReasonChanged(dirtReason);
        }
    }

    public void FrogHasPeedInThisSession()
    {
        this.HasPeedInThisSession = true;
    }


    #region ISaveController

    /// <summary>
    /// Writes all needs, the counters and flags, and the current time as a Unix timestamp into one
    /// JSON string under the PlayerPrefs key Needs; LoadValues uses that timestamp to compute
    /// offline decay.
    /// </summary>
    public void SaveValues()
    {
        JSONObject needsArray = new JSONObject(JSONObject.Type.OBJECT);

        needsArray.AddField("hunger", this.Hunger);
        needsArray.AddField("hygiene", this.Hygiene);
        needsArray.AddField("fun", this.Fun);
        needsArray.AddField("mood", this.mood);
        needsArray.AddField("energy", this.Energy);
        needsArray.AddField("hasPeed", this.HasPeedInThisSession);
        needsArray.AddField("dirtReason", (int)this.currentDirtReason);
        needsArray.AddField("tooMuchFoodCounter", this.TooMuchFoodCounter);
        needsArray.AddField("timestamp", Helpers.UnixTimestampFromDateTime(DateTime.Now));
        needsArray.AddField("lastWashTime", Helpers.UnixTimestampFromDateTime(this.lastWashTime));

        PlayerPrefs.SetString("Needs", needsArray.ToString());
    }

    /// <summary>
    /// ReadXml runs first so EnergyMax and the energy rates are in place before energy is clamped
    /// and caught up.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
        this.ReadXml();

        string needString = PlayerPrefs.GetString("Needs", string.Empty);

        if (!string.IsNullOrEmpty(needString))
        {
            // Without a saved timestamp the gap is zero, so no offline decay is applied.
            DateTime lastSaveTime = DateTime.Now;

            JSONObject needs = new JSONObject(needString);

            JSONObject funAmount = needs.GetField("fun");
            JSONObject hungerAmount = needs.GetField("hunger");
            JSONObject hygieneAmount = needs.GetField("hygiene");
            JSONObject moodAmount = needs.GetField("mood");
            JSONObject energyAmount = needs.GetField("energy");
            JSONObject dirtReason = needs.GetField("dirtReason");
            JSONObject tooMuchFoodCounter = needs.GetField("tooMuchFoodCounter");
            JSONObject timestamp = needs.GetField("timestamp");
            JSONObject lastWashTime = needs.GetField("lastWashTime");
            JSONObject hasPeedObj = needs.GetField("hasPeed");

            // Fun, hunger, hygiene and mood are written to the fields directly, so no change
            // events or rewards fire for them; energy goes through its property and does fire.
            if (funAmount != null)
                this.fun = Mathf.Clamp(funAmount.n, 0f, FunMax);

            if (hungerAmount != null)
                this.hunger = Mathf.Clamp(hungerAmount.n, 0f, HungerMax);

            if (hygieneAmount != null)
                this.hygiene = Mathf.Clamp(hygieneAmount.n, 0f, HygieneMax);

            if (moodAmount != null)
                this.mood = Mathf.Clamp(moodAmount.n, 0f, 100f);

            if (energyAmount != null)
            {
                // When the timebreaker is being recovered after load, energy is restored to full
                // instead of the saved amount.
                if (!TimebreakerController.Instance.RecoverTimebreakerAfterLoad)
                {
                    this.Energy = Mathf.Clamp(energyAmount.n, 0f, this.EnergyMax);
                }
                else
                {
                    this.Energy = EnergyMax;
                }
            }

            if (hasPeedObj != null)
                this.HasPeedInThisSession = hasPeedObj.b;

            if (dirtReason != null)
            {
                // Stored as an int; re-announcing it lets listeners show the saved dirt state.
                this.currentDirtReason = (DirtReason)(int)dirtReason.n;

                this.SetDirtReason(this.currentDirtReason);
            }

            if (tooMuchFoodCounter != null)
                this.TooMuchFoodCounter = (int)tooMuchFoodCounter.n;

            if (timestamp != null)
                lastSaveTime = Helpers.TimeFromUnixTimestamp((int)timestamp.n);
            
            if (lastWashTime != null)
                this.lastWashTime = Helpers.TimeFromUnixTimestamp((int)lastWashTime.n);

            // Catch-up runs after every field is restored, then mood is recomputed from the
            // caught-up needs.
            this.UpdateNeedValues(lastSaveTime, afterPause);

            this.CalcMood();
        }

        // The minute timer restarts even when nothing was saved.
        this.lastUpdate = DateTime.Now;
    }

    /// <summary>
    /// Exports the saved string URL-escaped under Needs; it reflects the last SaveValues call, not
    /// necessarily the live values.
    /// </summary>
    public void SerializeValues(ref JSONObject json)
    {
        json.AddField("Needs", WWW.EscapeURL(PlayerPrefs.GetString("Needs", string.Empty)));
    }

    /// <summary>
    /// Only rewrites PlayerPrefs; the live values change on the next LoadValues.
    /// </summary>
    public void DeserializeValues(JSONObject json)
    {
        if(json.HasField("Needs"))
            PlayerPrefs.SetString("Needs", WWW.UnEscapeURL(json.GetField("Needs").str, System.Text.Encoding.UTF8));
    }


    #endregion

    /// <summary>
    /// Reads energy balancing from the Timebreaker asset, falling back to the default asset. For
    /// example, MaxEnergy 100 and HoursAwakeToGetSleepy 16 give 100/16/60, about 0.104 energy lost
    /// per awake minute, and HoursToGainFullEnergy 8 gives about 0.208 gained per sleeping minute.
    /// Missing tags keep the previous values.
    /// </summary>
    private void ReadXml()
    {
        TextAsset textAsset =  LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "Timebreaker") ?? TimebreakerController.Instance.DefaultTimebreakerTextAsset;

        XmlDocument xmlDoc = new XmlDocument();

        xmlDoc.LoadXml(textAsset.text);

        XmlNodeList energyMaxAmount = xmlDoc.GetElementsByTagName("MaxEnergy");

        // MaxEnergy is parsed before the rates because both rates divide it; invariant culture
        // makes a decimal point parse the same under every device locale.
        if (energyMaxAmount.Count > 0)
            this.EnergyMax = float.Parse(energyMaxAmount[0].InnerText, System.Globalization.CultureInfo.InvariantCulture);

        XmlNodeList hoursAwakeToGetSleppyAmount = xmlDoc.GetElementsByTagName("HoursAwakeToGetSleepy");

        if (hoursAwakeToGetSleppyAmount.Count > 0)
        {
            float hoursAwakeToGetSleppy = float.Parse(hoursAwakeToGetSleppyAmount[0].InnerText, System.Globalization.CultureInfo.InvariantCulture);

            this.energyLossPerMinuteAwake = this.EnergyMax / hoursAwakeToGetSleppy / 60f;
        }

        XmlNodeList hoursToGainFullEnergyAmount = xmlDoc.GetElementsByTagName("HoursToGainFullEnergy");

        if (hoursToGainFullEnergyAmount.Count > 0)
        {
            float hoursToGainFullEnergy = float.Parse(hoursToGainFullEnergyAmount[0].InnerText, System.Globalization.CultureInfo.InvariantCulture);

            this.energyGainPerMinuteSleep = this.EnergyMax / hoursToGainFullEnergy / 60f;
        }
    }

    /// <summary>
    /// Returns -1 for effect types that are not needs.
    /// </summary>
    public float GetNeedMax(EffectType needType)
    {
        switch(needType)
        {
            case EffectType.Hunger:

                return this.GetHungerMax();

            case EffectType.Fun:

                return this.GetFunMax();

            case EffectType.Hygiene:

                return this.GetHygieneMax();

            case EffectType.Energy:

                return this.GetEnergyMax();

            default:
                return -1f;
        }
    }

    /// <summary>
    /// Uses the same -1 sentinel as GetNeedMax; the values are raw, not percentages.
    /// </summary>
    public float GetNeed(EffectType needType)
    {
        switch (needType)
        {
            case EffectType.Hunger:

                return this.Hunger;

            case EffectType.Fun:

                return this.Fun;

            case EffectType.Hygiene:

                return this.Hygiene;

            case EffectType.Energy:

                return this.Energy;

            default:
                return -1f;
        }
    }
}

/// <summary>
/// One mood band configured in the inspector: the MoodMin..MoodMax range passed to Helpers.Between,
/// plus the Mood state and icon name chosen when the current mood falls inside it.
/// </summary>
[Serializable]
public class MoodCondition
{
    public float MoodMin;

    public float MoodMax;

    public string MoodIconName;

    public Enums.Mood Mood;
}
