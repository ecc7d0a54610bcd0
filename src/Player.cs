/*
 * Holds the pet's coin and karma balances and serves as the hub through which dragged or
 * button-triggered items are checked, paid for and applied. It also picks which state animations
 * to queue. DropItem decides from touch position, menu state and item category whether an item
 * applies at all. BuyAndUseItem and UnlockItem charge through CoinsRemove or KarmaRemove, and
 * UseItem then applies the effect through the need, illness, level, weather and customization
 * singletons. Every balance change goes through CurrenyValueChanged, and
 * EvaluateAnimationConditions hands a shuffled animation queue to AnimationController once
 * InitAwake has run. Balances, birthday and last food use times persist through PlayerPrefs in
 * SaveValues and LoadValues, with JSON export and import for the same keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Player : MonoBehaviour, ISaveController
{
	/// <summary>
	/// Set in Awake; if more than one Player awakes, the last one to do so is the one stored here.
	/// </summary>
	public static Player Instance;
	public delegate void OnCoinValueHandler(int coins);
	public delegate void OnKarmaValueHandler(int karma);
	/// <summary>
	/// Raised by CurrenyValueChanged with the current total. Both events fire on every balance
	/// change, whichever currency moved, so a listener that cares about one currency must compare
	/// against its own last value.
	/// </summary>
	public static event OnCoinValueHandler OnCoinValueChanged;
	public static event OnKarmaValueHandler OnKarmaValueChanged;

	public string AudioPathCoinIncrease;
	public string AudioPathBought;
	public string AudioPathApplyItem;
	public string AudioPathOk;
	public List<string> AudioPathDrink;

	/// <summary>
	/// Maps a food item ID to the local time it was last eaten. UseItem updates it, SaveValues
	/// writes each time as a Ticks string, and LoadValues rebuilds it from that string.
	/// </summary>
	public Dictionary<int, DateTime> LastFoodItemUsed = new Dictionary<int, DateTime>();

	/// <summary>
	/// Each entry pairs an animation type with its conditions and an And/Or link.
	/// EvaluateAnimationConditions walks the entries in list order, and that order matters because
	/// its same-type filter keeps only the first fulfilled entry of a type.
	/// </summary>
	public List<AnimationCondition> AnimationConditionList;
	public bool ShowAnimationConditionInConsole;
	public float MoodLevelForHappyMoodAnimation = 40f;
	public float MoodLevelForHappyJumpAnimation = 60f;
	public float MoodLevelForKissAnimation = 80f;
	public float MoodDecreaseWhenSick = 20f;

	public CoinGain CoinGainPerSession = new CoinGain();
	public GesturesPerSession GesturesPerSession = new GesturesPerSession();

	/// <summary>
	/// Set by UseItem: None after a medicine or sponge, otherwise the effect of the last potion
	/// drunk.
	/// </summary>
	public PotionEffect LastUsedPotionEffect{ get; private set; }

	public GameObject FoodItemPrefab;
	public GameObject FoodItemFx;

	// Needed values
	int coins;
	/// <summary>
	/// The Remove methods floor both balances at 0, but SetCoins, SetKarma and the Add methods
	/// store whatever result they get.
	/// </summary>
	int karma;

	// component references
	ItemController itemController;
	/// <summary>
	/// Filled in by InitAwake from the other controllers' singletons. They stay null until then,
	/// which is why evaluation checks isInitialized first.
	/// </summary>
	NeedController needController;
	IllnessController illnessController;
	WeatherSystem weatherSystem;
	MiniGameController miniGameController;

	/// <summary>
	/// True while an item is applied through the use button rather than dropped on the body.
	/// DropItem sets it for the length of its call, and UseItem reads it to choose the delayed
	/// move-to-frog animation.
	/// </summary>
	bool useButtonPressed = false;
	GameObject foodItemForPressedButton;

	/// <summary>
	/// Set to the current time in InitAwake and replaced by LoadValues whenever a non-zero saved
	/// timestamp exists.
	/// </summary>
	DateTime playerBirthday; //- When the frog was born

	/// <summary>
	/// Scales GetCoinValue; nothing in this class changes it from 1.
	/// </summary>
	float coinMultiplier = 1f;

	/// <summary>
	/// The last animation type added to a queue by EvaluateAnimationConditions. It persists between
	/// calls, so a type queued in one evaluation is skipped in the next unless another type was
	/// queued in between.
	/// </summary>
	Enums.AnimationType lastTimePlayedAnimation;

	/// <summary>
	/// Stays false until InitAwake has filled the component references; condition checks return
	/// early while it is false.
	/// </summary>
	bool isInitialized = false;

	/// <summary>
	/// Set at the start of UseItem and passed to the task checks, so quests can tell a newly bought
	/// item from an owned one.
	/// </summary>
	Enums.AnalyticsType itemUsingType;

	// Initialize values
	void Awake()
	{
		// Reference lookup is deferred to InitAwake, which runs when LaunchController raises its
		// event rather than in Awake.
		LaunchController.InitAwake += InitAwake;

		Instance = this;
	}

	private void InitAwake()
	{
		//Get References from other Classes
		itemController 		= ItemController.Instance;
		needController 		= NeedController.Instance;
		illnessController 	= IllnessController.Instance;
		miniGameController 	= MiniGameController.Instance;
		weatherSystem 		= WeatherSystem.Instance;

		playerBirthday = DateTime.Now;

		isInitialized = true;
	}

	void OnEnable()
	{
		// Any weather change re-evaluates the animation conditions, since many of them read the
		// current weather.
		WeatherSystem.OnWeatherChanged += OnWeatherChanged;
	}

	void OnDisable()
	{
		WeatherSystem.OnWeatherChanged -= OnWeatherChanged;
	}

	void OnWeatherChanged(Weather weather, bool isInstantChange)
	{
		ForceUpdateAnimationConditions();
	}

	void TriggerCoinCollectAchievement(int newCoins)
	{
		if (AchievementController.Instance != null)
		{
			// Reports the collected amount to the achievement system; the call is skipped when no
			// AchievementController exists.
			AchievementController.Instance.CheckAchievement(AchievementType.FrogLife, 3, newCoins);
		}
	}

	void TriggerCoinBlowAchievement(int spentCoins)
	{
		if (AchievementController.Instance != null)
		{
			AchievementController.Instance.CheckAchievement(AchievementType.FrogLife, 4, spentCoins);
		}
	}

	public  int 	GetCoins() 									{ return coins; }
	public  int 	GetKarma() 									{ return karma; }

	public void CoinsAdd( int amount, Enums.AutoSaveCause cause = Enums.AutoSaveCause.None ) 					
	{ 
		// The balance changes first so listeners of the currency events see the new total. The
		// money task and the collect achievement then receive the added amount, not the new total.
		coins += amount; 
		CurrenyValueChanged();

		TaskQuestController.Instance.CheckTask(TaskType.Money, 0, amount);

		TriggerCoinCollectAchievement(amount);
	}

	public void KarmaAdd( int amount, Enums.AutoSaveCause cause = Enums.AutoSaveCause.None ) 					
	{ 
		// Unlike CoinsAdd, this reports to no task and no achievement.
		karma += amount; 
		CurrenyValueChanged();
	}

	public void CoinsRemove( int amount, Enums.AutoSaveCause cause = Enums.AutoSaveCause.None ) 				
	{ 
		// Because of the clamp, the balance floors at 0 while the achievement and analytics still
		// get the full requested amount. For example, with 30 coins, removing 50 leaves 0 and
		// reports 50.
		coins -= amount; 
		// check for negative gold
		if( coins < 0 ) 
		{
			coins = 0;
		}
		CurrenyValueChanged();

		TriggerCoinBlowAchievement(amount);

		// Coins spent during the tutorial are not counted in analytics.
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			Analytics.Instance.SpentCoins += amount;	
		}

		
	}

	public void KarmaRemove( int amount, Enums.AutoSaveCause cause = Enums.AutoSaveCause.None ) 				
	{ 
		// Same clamping as CoinsRemove: with 5 karma, removing 8 leaves 0 while analytics still
		// adds 8.
		karma -= amount; 
		// check for negative karma
		if( karma < 0 )
		{
			karma = 0;
		}
		CurrenyValueChanged();

		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			Analytics.Instance.SpentKarma += amount;	
		}
	}

	public void SetCoins( int amount ) 												
	{ 
		// Overwrites the balance with no clamping and no task or achievement reporting;
		// DeserializeValues uses it when importing.
		coins = amount; 
		CurrenyValueChanged();

	}

	public void SetKarma( int amount ) 												
	{ 
		karma = amount; 
		CurrenyValueChanged();
	}

	// this method wraps currency values changed events
	public void CurrenyValueChanged( ) 												
	{
		// Fire Event
		if( OnCoinValueChanged != null )
			OnCoinValueChanged( coins );

		// Karma listeners are notified even when only coins changed, and coin listeners when only
		// karma changed.
		if( OnKarmaValueChanged != null )
			OnKarmaValueChanged( karma );

		// The coin sound plays on every balance change, including karma changes and loads, but
		// only when a SoundController exists.
		if( SoundController.Instance )
		{
			SoundController.Instance.PlayOneShot(AudioPathCoinIncrease, SoundController.SoundLayer.Fx);
		}
	}

	public void SetBirthdayValue( DateTime dateTime )
	{
		playerBirthday = dateTime;
	}

	public DateTime GetBirthdayValue()
	{
		return playerBirthday;
	}

	public Illness GetIllness()
	{
		// Depends on InitAwake having run, because illnessController is null before that.
		return illnessController.GetIllness();
	}

	public void EvaluateAnimationConditions()
	{
		// Before InitAwake the controller references are null, so evaluation is skipped and
		// AnimationController receives no queue.
		if (!isInitialized)
		{
			return;
		}

		List<Enums.AnimationType> animationQueue = new List<Enums.AnimationType>();

		// Evaluate the anim conditions
		foreach(AnimationCondition _animCondition in AnimationConditionList)
		{
			if (ShowAnimationConditionInConsole)
			{
				print("----- Check AnimationCondition " + _animCondition.Description + " -----");
			}

			// recognized condition by type
			bool[] conditionFulfilled = new bool[_animCondition.Conditions.Count];

			int iterator = 0;
			// Every condition of an entry is evaluated, even after an And link has already failed,
			// so the console log shows each result.
			foreach (Condition condition in _animCondition.Conditions)
			{
				conditionFulfilled[iterator] = CheckCondition(condition);
				if (ShowAnimationConditionInConsole)
				{
					print("* " + condition.ConditionType + ": " + conditionFulfilled[iterator]);
				}

				iterator++;
			}

			bool everythingFulfilled = false;

			// all requirements fulfilled
			if (_animCondition.ConditionLink == Enums.MultipleConditionLink.And)
			{
				// With And, an empty Conditions list counts as fulfilled because the loop never
				// finds a false. With Or, the starting value of false stands, so an empty Or entry
				// never fires.
				everythingFulfilled = true;
				foreach (bool conditionfullfilled in conditionFulfilled)
				{
					// check for AND Linking
					if (!conditionfullfilled)
					{
						everythingFulfilled = false;
						break;
					}
				}
			}
			else
			{
				// check for OR Linking
				foreach (bool conditionfullfilled in conditionFulfilled)
				{
					if (conditionfullfilled)
					{
						everythingFulfilled = true;
						break;
					}
				}
			}

			// Example: entries A (Hungry), B (Hungry) and C (Bored) are all fulfilled, and the
			// previous call left Bored as last. A is queued and becomes last, B is skipped as a
			// repeat, and C is queued because last is now Hungry.
			if (everythingFulfilled && lastTimePlayedAnimation != _animCondition.AnimationType)
			{
				animationQueue.Add(_animCondition.AnimationType);
				
				lastTimePlayedAnimation = _animCondition.AnimationType;
			}
		}

		// The queue is shuffled so fulfilled animations do not always play in list order.
		// AnimationController receives the list even when it is empty.
		Helpers.Shuffle(animationQueue);
		AnimationController.Instance.UpdateAnimationPrioQueue(animationQueue);
	}

	private bool CheckCondition(Condition condition)
	{
		// Guards direct calls; the need, illness and weather references are null before InitAwake.
		if (!isInitialized)
		{
			return false;
		}

		switch (condition.ConditionType)
		{
			case ConditionType.Hunger:
				// Need, mood and cloud-cover conditions pass MaxVal first and MinVal second to
				// Helpers.BetweenClosed, which makes the range decision.
				return Helpers.BetweenClosed(condition.MaxVal, condition.MinVal, needController.GetHungerPercentage());
			case ConditionType.Hygiene:
				return Helpers.BetweenClosed(condition.MaxVal, condition.MinVal, needController.GetHygienePercentage());
			case ConditionType.Mood:
				return Helpers.BetweenClosed(condition.MaxVal, condition.MinVal, needController.GetMood());
			case ConditionType.Fun:
				return Helpers.BetweenClosed(condition.MaxVal, condition.MinVal, needController.GetFunPercentage());
			case ConditionType.Cold:
				return illnessController.GetIllness() == Illness.Cold;
			case ConditionType.Cough:
				return illnessController.GetIllness() == Illness.Cough;
			case ConditionType.Headache:
				return illnessController.GetIllness() == Illness.Headache;
			case ConditionType.Stomache:
				return illnessController.GetIllness() == Illness.Stomach;
			case ConditionType.Sun:
				// Each weather-based case first checks for a current weather and treats missing
				// weather as not fulfilled.
				if(weatherSystem.GetCurrentWeather() == null)
					return false;
				// Sun requires no precipitation, the sunny flag set in the Condition bit set, and
				// any time of day except night. Blend below runs the same test without the night
				// check.
				return (weatherSystem.GetCurrentWeather().Precipitation == WeatherEnums.Preciptation.NoPrecipitation &&
					   (weatherSystem.GetCurrentWeather().Condition & WeatherEnums.WeatherCondition.CONDITION_SUNNY) != 0 &&
					   weatherSystem.GetDayTime () != WeatherEnums.DayTime.Night);
			case ConditionType.Snow:
				if(weatherSystem.GetCurrentWeather() == null)
					return false;
				return (weatherSystem.GetCurrentWeather().Precipitation == WeatherEnums.Preciptation.Snow);
			case ConditionType.Hail:
				if(weatherSystem.GetCurrentWeather() == null)
					return false;
				return (weatherSystem.GetCurrentWeather().Precipitation == WeatherEnums.Preciptation.Hail);
			case ConditionType.Rain:
				if(weatherSystem.GetCurrentWeather() == null)
					return false;
				// Sleet counts as rain for this condition.
				return (weatherSystem.GetCurrentWeather().Precipitation == WeatherEnums.Preciptation.Rain || 
				        weatherSystem.GetCurrentWeather().Precipitation == WeatherEnums.Preciptation.Sleet);
			case ConditionType.Temperature_C:
				if(weatherSystem.GetCurrentWeather() == null)
					return false;
				// The range is inclusive at both ends. With MinVal 5 and MaxVal 15, the values 5
				// and 15 pass and 15.5 fails.
				return (weatherSystem.GetCurrentWeather().Temperature >= condition.MinVal && 
				        weatherSystem.GetCurrentWeather().Temperature <= condition.MaxVal);
			case ConditionType.Blend:
				if(weatherSystem.GetCurrentWeather() == null)
					return false;
				return (weatherSystem.GetCurrentWeather().Precipitation == WeatherEnums.Preciptation.NoPrecipitation && 
				        (weatherSystem.GetCurrentWeather().Condition & WeatherEnums.WeatherCondition.CONDITION_SUNNY) != 0);
			case ConditionType.CloudCover:
				if(weatherSystem.GetCurrentWeather() == null)
					return false;
				return Helpers.BetweenClosed(condition.MaxVal, condition.MinVal, weatherSystem.GetCurrentWeather().Cloudcover);
			case ConditionType.WindSpeed:
				if(weatherSystem.GetCurrentWeather() == null)
					return false;
				// Wind speed has only a lower bound; MaxVal is ignored here.
				return weatherSystem.GetCurrentWeather().WindVelocity >= condition.MinVal;
			case ConditionType.NotIll:
				return IllnessController.Instance.GetIllness() == Illness.None;
			case ConditionType.IsAngry:
				return IdleController.Instance.currentAnimatorMood == Enums.Mood.Angry;
			case ConditionType.NotAngry:
				return IdleController.Instance.currentAnimatorMood != Enums.Mood.Angry;
			case ConditionType.TooMuchFood:
				// True only from a counter of 2 upward; a single extra feeding is not enough.
				return NeedController.Instance.TooMuchFoodCounter > 1;
			case ConditionType.HasNotPeedInThisSession:
				return !NeedController.Instance.HasPeedInThisSession;
			case ConditionType.NotIllAngryHungryDirtyBored:
				// All six tests must hold. The three need percentages must be strictly above 30,
				// so a value of exactly 30 fails.
				if (IllnessController.Instance.GetIllness() == Illness.None &&
				    IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsNotActive &&
				    IdleController.Instance.currentAnimatorMood != Enums.Mood.Angry &&
				    needController.GetHygienePercentage() > 30 &&
				    needController.GetHungerPercentage() > 30 &&
				    needController.GetFunPercentage() > 30)
				{
					return true;
				}
				else
				{
					return false;
				}
				
			case ConditionType.IsNotFreezeProtected:
				// These four cases depend on the illness challenge's protection type, not on the
				// weather values themselves.
				return IsNotProtectedAgainst(EffectType.ProtectionFreeze);
			case ConditionType.IsNotSunProtected:
				return IsNotProtectedAgainst(EffectType.ProtectionSun);
			case ConditionType.IsNotWindProtected:
				return IsNotProtectedAgainst(EffectType.ProtectionWind);
			case ConditionType.IsNotPrecipitationProtected:
				return IsNotProtectedAgainst(EffectType.ProtectionPrecipitation);
			case ConditionType.Thunder:
				if(weatherSystem.GetCurrentWeather() == null)
					return false;

				return ((weatherSystem.GetCurrentWeather().Condition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) != 0);
			case ConditionType.NotScared:
				return !IsScared();
			case ConditionType.IsScared:
				return IsScared();
			case ConditionType.NotSunProtected:
				return !IsSunProtected();
			case ConditionType.SunProtected:
				return IsSunProtected();
			case ConditionType.IsIllnessChallengeFreezeProtectionActive:
				// These four cases are true only while a challenge is running and its protection
				// type matches. Outside a challenge they are false, whatever protection type is
				// stored.
				if (IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsInChallenge) 
				{
					return (IllnessController.Instance.CurrentIllnessChallengeProtectionType == EffectType.ProtectionFreeze);
				}
				return false;
			case ConditionType.IsIllnessChallengePrecipitationProtectionActive:
				if (IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsInChallenge) 
				{
					return (IllnessController.Instance.CurrentIllnessChallengeProtectionType == EffectType.ProtectionPrecipitation);
				}
				return false;
			case ConditionType.IsIllnessChallengeWindProtectionActive:
				if (IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsInChallenge) 
				{
					return (IllnessController.Instance.CurrentIllnessChallengeProtectionType == EffectType.ProtectionWind);
				}
				return false;
			case ConditionType.IsIllnessChallengeSunProtectionActive:
				if (IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsInChallenge) 
				{
					return (IllnessController.Instance.CurrentIllnessChallengeProtectionType == EffectType.ProtectionSun);
				}
				return false;
			default:
				// Condition types without a case log a warning and count as not fulfilled.
				DebugController.LogWarning("Not implemented AnimationCondition:" + condition.ConditionType);
				return false;
		}
	}

	private bool IsNotProtectedAgainst(EffectType effectType)
	{
		// Returns false when there is no current weather. Otherwise it is true only if the running
		// challenge asks for this protection type and
		// IllnessController.IsProtectedAgainstWeatherType reports that protection as not in place.
		if (weatherSystem.GetCurrentWeather() == null)
			return false;
		
		EffectType conditionEffectType = IllnessController.Instance.CurrentIllnessChallengeProtectionType;
		
		if (conditionEffectType == effectType && !IllnessController.IsProtectedAgainstWeatherType(conditionEffectType))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private	bool IsSunProtected()
	{
		// Any glasses other than the default pair count as sun protection. Without an
		// ItemController the answer is false.
		if (ItemController.Instance != null)
		{
			Item glassesEquipped = ItemController.Instance.GetCurrentCustomizedGlasses();
			return glassesEquipped.ID != 12500; //default glasses
		}
		return false;
	}

	public void CheckFirstAnimationAchievements(Enums.AnimationType typeOfCurrentAnimation)
	{
		// Only sets the feedback bubble. Illness animations show a specific medicine key, while
		// need animations show a whole category with an empty key. Any other animation type leaves
		// the bubble unchanged.
		switch (typeOfCurrentAnimation)
		{
			case Enums.AnimationType.Coughing:
				BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.Medicine, "fir_blood_syrup");
				break;
			case Enums.AnimationType.Sick:
				BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.Medicine, "stomach_essence");
				break;
			case Enums.AnimationType.HoldHead:
				BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.Medicine, "lucky_mushroom");
				break;
			case Enums.AnimationType.RunnyNose:
				BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.Medicine, "honey");
				break;
			case Enums.AnimationType.Hungry:
				BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.Food, string.Empty);
				break;
			case Enums.AnimationType.Uncleaned:
				BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.Sponge, string.Empty);
				break;
			case Enums.AnimationType.Bored:
				BubbleFeedbackAnimationController.Instance.SetBubble(ItemCategory.Minigame, string.Empty);
				break;
		}
	}

	private bool IsScared()
	{
		// Scared when the current weather has thunder and EvolutionController reports a stage
		// other than adult, or when IllnessController reports illness. A null singleton makes its
		// branch false.
		if (weatherSystem.GetCurrentWeather() != null && ((weatherSystem.GetCurrentWeather().Condition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) != 0) && EvolutionController.Instance != null && EvolutionController.Instance.currentEvolutionState != Evolution.Adult)
		{
			return true;
		}
		else if (IllnessController.Instance != null && IllnessController.Instance.IsIll)
		{
			return true;
		}
		
		return false;
	}

	// Invokes new Evaluation of Animation Condition
	public void ForceUpdateAnimationConditions()
	{
		// Public entry point used by the weather handler and UsedMedicine to re-run the evaluation
		// right away.
		EvaluateAnimationConditions();
	}

	// Get methods fo Hat and glasses
	public Item GetCurrentHat() { return itemController.GetCurrentCustomizedHat(); }
	public Item GetCurrentGlasses() { return itemController.GetCurrentCustomizedGlasses(); }

	// who ever needs them, here they are ...
	public int GetCurrentHatID() { return itemController.GetCurrentCustomizationHatID(); }
	public int GetCurrentGlassesID() { return itemController.GetCurrentCustomizationGlassesID(); }
	public int GetCurrentCustomizationBodyID() { return itemController.GetCurrentCustomizationSuitID(); }
	public int GetCurrentCustomizationColorID() { return itemController.GetCurrentCustomizationColorID(); }
	public Item GetItemByID(int itemID) { return itemController.GetItemByID(itemID); }
	public Dictionary<int, Item> GetItemListByCategory(ItemCategory itemCategory) { return itemController.GetItemListByCategory(itemCategory); }

	public void ChangeIndicator()
	{
		// Re-evaluates unless the animation controller is both busy and lifted; either state alone
		// does not block it.
		if (!AnimationController.Instance.IsBusy || !AnimationController.Instance.IsLifted)
		{
			EvaluateAnimationConditions();
		}
	}

	/// <summary>
	/// An owned unique item passes without a price check. Otherwise the price is compared with
	/// coins when Currency is Coins and with karma for any other currency. On failure the matching
	/// not-enough panel opens as a side effect. Example: with 40 coins, a price of 40 passes and 41
	/// fails.
	/// </summary>
	public bool HasEnoughCurrency(Item item)
	{
		// if item is unique and has a count higher than 0 we get "true" in return
		if (item.IsUnique && item.Amount > 0)
			return true;

		// item has a price -> check user currency value
		if (item.Currency == Currency.Coins)
		{
			if ( (this.coins - item.Price) >= 0)
			{
				return true;
			}
			else
			{
				GUIController.Instance.OpenNotEnoughCoinsPanel();
				return false;
			} 
		}
		else
		{
			if ( (this.karma - item.Price) >= 0)
			{
				return true;
			}
			else
			{
				GUIController.Instance.OpenNotEnoughKarmaPanel();
				return false;
			} 
		}
	}
		
	public void DropItem(Item dragItem, bool buttonpressed = false)
	{
		// Items act only while the animator is in the menu state machine, entering or inside the
		// menu open state, or during the tutorial. Outside that, food, medicine and potions just
		// close the mouth.
		if (AnimatorController.Instance.InMenuStateMachine() || AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.MenuOpenState) || FirstThreeMinutesController.Instance.IsInTutorial())
		{
			// The flag stays set for every UseItem call made below and is cleared at the end of
			// this method.
			UseButtonPressed = buttonpressed;

			switch (dragItem.Category)
			{
			case ItemCategory.Food:

				// check if item was dropped over frog or button pressed
				if (TouchOverFrogBodyPart(Enums.BodyPart.Head) || buttonpressed)
				{
					// Feeding is refused only when hunger is 95 or more and the overfeeding
					// counter is 2 or more. Hunger 97 with counter 1 still eats; hunger 97 with
					// counter 2 does not.
					if (NeedController.Instance.GetHungerPercentage() < 95 || NeedController.Instance.TooMuchFoodCounter < 2)
					{
						// A sick frog or an empty stack does nothing here, and the mouth is left
						// as it is.
						if (dragItem.Amount > 0 && !IllnessController.Instance.IsIll)
						{
							if (dragItem.ItemState == ItemState.Free)
							{
								UseItem(dragItem, false);
							}
							else
							{
								BuyAndUseItem(dragItem);

								// highlight hunger bar in category indicator when filled to max
								if (NeedController.Instance.GetHungerPercentage() >= 99)
								{
									// After a bought meal that fills hunger to 99 or more, the bar
									// sprite is swapped and RevertCategoryIndicatorColor restores
									// it half a second later. Invoke finds that method by its
									// name, so renaming it stops the revert.
									CategoryIndicator.Instance.CategoryFilledSprite.spriteName = "barNeeds_filled03";
									Invoke("RevertCategoryIndicatorColor", 0.5f);
								}

							}
						}
					}
				}
				else
				{
					AnimationController.Instance.CloseMouth();
				}
				break;
			case ItemCategory.Minigame:
			case ItemCategory.Toy:
				// Outside the tutorial, toys and minigames need the menu pose. This return also
				// skips the reset of UseButtonPressed at the end of DropItem.
				if (!AnimatorController.Instance.IsInMenuPose() && !FirstThreeMinutesController.Instance.IsInTutorial())
					return;
				
				if (TouchOverFrogBodyPart(Enums.BodyPart.Any) || buttonpressed)
				{
					if (dragItem.ItemState == ItemState.Free)
					{
						UseItem(dragItem, false);
					}
					else
					{
						BuyAndUseItem(dragItem);
					}
				}
				break;
			case ItemCategory.Hat:
			case ItemCategory.EventHat:
				// The default hat skips both the touch test and the purchase and is applied
				// directly, wherever it was dropped.
				if((TouchOverFrogBodyPart(Enums.BodyPart.Any) || buttonpressed) && dragItem.ID != 12000) //checking that its not the default hat! 
				{
					if (dragItem.ItemState == ItemState.Free)
					{
						UseItem(dragItem, false);
					}
					else
					{
						BuyAndUseItem(dragItem);
					}
				}
				else if(dragItem.ID == 12000) //default hat!
				{
					UseItem(dragItem, false);
				}
				break;
			case ItemCategory.Glasses:
			case ItemCategory.EventGlasses:
				// Same rule as hats: the default glasses are applied directly without a touch test
				// or a purchase.
				if((TouchOverFrogBodyPart(Enums.BodyPart.Any) || buttonpressed) && dragItem.ID != 12500)
				{
					if (dragItem.ItemState == ItemState.Free)
					{
						UseItem(dragItem, false);
					}
					else
					{
						BuyAndUseItem(dragItem);
					}
				}
				else if(dragItem.ID == 12500) //default glasses!
				{
					UseItem(dragItem, false);
				}
				break;
			case ItemCategory.CustomizeColor:
			case ItemCategory.CustomizeEyeColor:
			case ItemCategory.EventBodyColor:
			case ItemCategory.EventEyeColor:
				if (TouchOverFrogBodyPart(Enums.BodyPart.Any) || buttonpressed)
				{
					if (dragItem.ItemState == ItemState.Free)
					{
						UseItem(dragItem, false);
					}
					else
					{
						BuyAndUseItem(dragItem);
					}
				}	
				break;
			case ItemCategory.CustomizeSuits:
			case ItemCategory.EventSuit:
				// During the tutorial the finger hint is removed before the suit is applied.
				if((TouchOverFrogBodyPart(Enums.BodyPart.Any) || buttonpressed) && dragItem.ID != 14000) //checking that its not the default custom suit
				{
					if (FirstThreeMinutesController.Instance.IsInTutorial())
					{
						FingerAnimationController.Instance.RemoveFingerAnimation();
					}

					if (dragItem.ItemState == ItemState.Free)
					{
						UseItem(dragItem, false);
					}
					else
					{
						BuyAndUseItem(dragItem);
					}
				}
				else if(dragItem.ID == 14000) //default suit!
				{
					UseItem(dragItem, false);
				}			
				break;
			case ItemCategory.LittleEnvCustomization:
			case ItemCategory.MiddleEnvCustomization:
			case ItemCategory.BigEnvCustomization:
			case ItemCategory.ShelterCustomization:
			case ItemCategory.EventMiddleEnvCustomization:
			case ItemCategory.EventBigEnvCustomization:
				//drop over customization slot
				if (EnvironmentCustomizationController.Instance.TouchIsOverCustomizationSlot() || buttonpressed)
				{
					if (dragItem.ItemState == ItemState.Free)
					{
						UseItem(dragItem, false);
					}
					else
					{
						BuyAndUseItem(dragItem);
					}
				}
				break;
			case ItemCategory.Sponge:
			case ItemCategory.Medicine:
				if (TouchOverFrogBodyPart(Enums.BodyPart.Head) || buttonpressed)
				{
					// Apart from this excluded ID, a medicine applies only when its Medicine value
					// equals the current illness. A mismatch plays the ok sound and closes the
					// mouth, and an item without a MedicineItem does nothing.
					if (dragItem.ID != 11001) //prevent that magic mushroom is used as medicine
					{
						if (dragItem.MedicineItem != null)
						{
							if (dragItem.MedicineItem.Medicine == IllnessController.Instance.GetIllness())
							{
								if (dragItem.ItemState == ItemState.Free)
								{
									UseItem(dragItem, false);
								}
								else
								{
									BuyAndUseItem(dragItem);
								}
							}
							else
							{
								SoundController.Instance.PlayOneShot(AudioPathOk, SoundController.SoundLayer.GUI);
								AnimationController.Instance.CloseMouth();
							}
						}	
					}
					else
					{
						AnimationController.Instance.CloseMouth();
					}
				}
				else
				{
					AnimationController.Instance.CloseMouth();
				}
				break;
			case ItemCategory.Potion:
				if(TouchOverFrogBodyPart(Enums.BodyPart.Head) || buttonpressed)
				{
					if (dragItem.PotionItem != null)
					{
						int oldPotionOverrideToShow = 0;
						// If a potion of the same group is already active, the feedback panel
						// opens and the new potion is not drunk.
						if(CheckPotionOverride(dragItem.PotionItem, out oldPotionOverrideToShow))
						{
							GUIController.Instance.OpenPotionFeedbackPanel();
						}
						else
						{
							if (dragItem.ItemState == ItemState.Free)
							{
								UseItem(dragItem, false);

							}
							else
							{
								// Only the bought path closes the mouth again afterwards.
								BuyAndUseItem(dragItem);
								AnimationController.Instance.CloseMouth();
							}
						}
					}
				}
				else
				{
					AnimationController.Instance.CloseMouth();
				}
				break;
			case ItemCategory.HungerUpgrade:
			case ItemCategory.HygieneUpgrade:
			case ItemCategory.FunUpgrade:
				// Upgrades do not go through BuyAndUseItem. The price is taken directly, one unit
				// is added to the inventory so the upgrade has an item to start from, and then
				// UseItem hands it to NeedUpgradeController. Any currency other than Coins is
				// charged as karma.
				if (dragItem.Currency == Currency.Coins)
				{
					// item has a price -> check user currency value
					if ( (this.coins - dragItem.Price) >= 0) // the user has enough coins
					{
						CoinsRemove( dragItem.Price, Enums.AutoSaveCause.InGameShop );

						// in order to start the upgrade we need to add the first need upgrade item to our inventory
						ItemController.Instance.AddItem(dragItem.ID, 1);

						UseItem(dragItem, true);

						// play sound
						PlayItemSound (dragItem, true);

					}
					else // not enough coins -> show message panel
					{
						GUIController.Instance.OpenNotEnoughCoinsPanel();
					} 
				}
				else
				{
					// item has a price -> check user currency value
					if ( (this.karma - dragItem.Price) >= 0) // the user has enough karma
					{
						KarmaRemove( dragItem.Price, Enums.AutoSaveCause.InGameShop );

						// in order to start the upgrade we need to add the first need upgrade item to our inventory
						ItemController.Instance.AddItem(dragItem.ID, 1);

						UseItem(dragItem, true);

						// play sound
						PlayItemSound (dragItem, true);
					}
					else // not enough karma -> show message panel
					{
						GUIController.Instance.OpenNotEnoughKarmaPanel();
					} 
				}
				break;
			default:
				// Categories without a case are only logged; nothing is charged or applied.
				DebugController.Log(dragItem.Category + " is not set for drop");
				break;
			}
		}
		else if (dragItem.Category == ItemCategory.Food || dragItem.Category == ItemCategory.Medicine || dragItem.Category == ItemCategory.Potion)
		{
			AnimationController.Instance.CloseMouth();
		}

		// Clears the flag on every path except the toy and minigame early return above.
		UseButtonPressed = false;
	}

	public bool CheckPotionOverride(PotionItem newPotionItem, out int oldPotionID)
	{
		// Returns true when drinking the new potion would replace an active one of the same group,
		// and writes that active potion's item ID to oldPotionID. The groups are evolution potions
		// (temporary or permanent), the XP boost, and weather potions. Any active member of a
		// group counts, whatever the new potion's exact effect.
		oldPotionID = 0;
		PotionEffect tmpEffect = newPotionItem.PotionEffect;

		switch (tmpEffect)
		{
		//Adult, Baby and Knirps
		case PotionEffect.Baby:
		case PotionEffect.PermaBaby:
		case PotionEffect.Knirps:
		case PotionEffect.PermaKnirps:
		case PotionEffect.Adult:
		case PotionEffect.PermaAdult:
			Evolution oldPotion = LevelController.Instance.GetCurrentPotion ();
			Evolution oldPermaEvolution = LevelController.Instance.GetCurrentPermaEvolution();

			// Both switches run, so a permanent evolution's ID wins over a temporary one:
			// temporary Baby plus permanent Adult ends with the permanent Adult ID.
			if(oldPotion != Evolution.None || oldPermaEvolution != Evolution.None)
			{
				switch (oldPotion) 
				{
				case Evolution.Baby:
					oldPotionID = 24001;
					break;

				case Evolution.Knirbs:
					oldPotionID = 24002;
					break;

				case Evolution.Adult:
					oldPotionID = 24003;
					break;
				}

				switch (oldPermaEvolution) 
				{
				case Evolution.Baby:
					oldPotionID = 24013;
					break;
				
				case Evolution.Knirbs:
					oldPotionID = 24014;
					break;
				
				case Evolution.Adult:
					oldPotionID = 24015;
					break;
				}

				return true;
			}
			break;
		case PotionEffect.XpBoost:
			// oldPotionID is set before the activity test, so it holds this ID even when the
			// result is false.
			oldPotionID = 24010;
			return LevelController.Instance.IsXpBoostPotionActive();
		case PotionEffect.NeedsBoost:
			//Has no visible effect so no override
			break;
		case PotionEffect.WeatherFog:
		case PotionEffect.WeatherHail:
		case PotionEffect.WeatherRain:
		case PotionEffect.WeatherSun:
		case PotionEffect.WeatherSnow:
		case PotionEffect.WeatherThunder:
			WeatherEnums.WeatherPotionType oldPotionWeather = WeatherSystem.Instance.GetCurrentWeatherPotion();
			// Any active weather potion blocks any new weather potion. An active type not listed
			// in the inner switch leaves the ID at 0 but still returns true.
			if(oldPotionWeather != WeatherEnums.WeatherPotionType.None)
			{
				switch (oldPotionWeather)
				{
				case WeatherEnums.WeatherPotionType.FogPotion:
					oldPotionID = 24004;
					break;

				case WeatherEnums.WeatherPotionType.HailPotion:
					oldPotionID = 24005;
					break;
				
				case WeatherEnums.WeatherPotionType.SnowPotion:
					oldPotionID = 24006;
					break;
				
				case WeatherEnums.WeatherPotionType.SunPotion:
					oldPotionID = 24007;
					break;
				
				case WeatherEnums.WeatherPotionType.ThunderPotion:
					oldPotionID = 24008;
					break;
				
				default:
					oldPotionID = 0;
					break;
				}

				return true;
			}
			break;
			default:
				// Effects not listed, such as Energy, are logged and never treated as an override.
				DebugController.Log("Potion with Effect " + tmpEffect + " not checked!");
				break;
		}
		// Ensures every false path that breaks out of the switch reports 0.
		oldPotionID = 0;
		return false;
	}

	private void RevertCategoryIndicatorColor()
	{
		// Called only by name through Invoke in DropItem, so the method name must stay in step
		// with that string.
		CategoryIndicator.Instance.CategoryFilledSprite.spriteName = "barNeeds_filled02";
	}

	// returns true if touch position is over frog for given collider
	private bool TouchOverFrogBodyPart(Enums.BodyPart bodyPart)
	{
		switch (bodyPart)
		{
		case Enums.BodyPart.Any:
			// Any passes the flag as true and accepts every hit part; a specific part passes false
			// and must match exactly. Both read the current mouse or touch position.
			return (FrogInputHandler.Instance.GetHitBodyPart(((Vector2)Input.mousePosition), true) != Enums.BodyPart.None);
		default:
			return (FrogInputHandler.Instance.GetHitBodyPart(((Vector2)Input.mousePosition), false) == bodyPart);
		}
	}

	public void UnlockItem(Item item)
	{
		switch (item.UnlockCurrency)
		{
			case Currency.Coins:
				// On success the order is: charge, play the bought sound, unlock, add one to the
				// inventory, apply as new, then log the unlock outside the tutorial. Example: 100
				// coins with UnlockValue 60 leaves 40, while UnlockValue 101 schedules the panel
				// instead.
				if ( (this.coins - item.UnlockValue) >= 0) // the user has enough coins
				{
					CoinsRemove( item.UnlockValue, Enums.AutoSaveCause.InGameShop );

					// play sound
					PlayItemSound (item, true);

					ItemController.Instance.UnlockItem(item.ID, true);

					ItemController.Instance.AddItem(item.ID, 1);

					UseItem(item, true);

					if (!FirstThreeMinutesController.Instance.IsInTutorial())
					{
						Analytics.LogEvent( item.Category.ToString(), "Item", "Unlocked", "Level", LevelController.Instance.GetCurrentLevel(), new string[] { "Item:" + item.ItemName.Replace(".Title", string.Empty) });	
					}
				}
				else // not enough coins -> show message panel
				{
					// The panel appears after 0.5 s through Invoke, which finds
					// ShowNotEnoughCoinsPanelAfterDelay by its name.
					Invoke("ShowNotEnoughCoinsPanelAfterDelay", 0.5f);
				} 
				break;
			case Currency.Karma:
				if ( (this.karma - item.UnlockValue) >= 0) // the user has enough karma
				{
					KarmaRemove( item.UnlockValue, Enums.AutoSaveCause.InGameShop );

					// play sound
					PlayItemSound (item, true);

					ItemController.Instance.UnlockItem(item.ID, true);

					ItemController.Instance.AddItem(item.ID, 1);

					UseItem(item, true);

					if (!FirstThreeMinutesController.Instance.IsInTutorial())
					{
						Analytics.LogEvent( item.Category.ToString(), "Item", "Unlocked", "Level", LevelController.Instance.GetCurrentLevel(), new string[] { "Item:" + item.ItemName.Replace(".Title", string.Empty) });	
					}
				}
				else // not enough karma -> show message panel
				{
					Invoke("ShowNotEnoughKarmaPanelAfterDelay", 0.5f);
				} 
				break;
				default:
					// Other unlock currencies are only logged; nothing is charged or unlocked.
					DebugController.LogWarning("Currency " + item.UnlockCurrency + " is not set for unlock!");
				break;
		}
		// The item is selected in the inventory on every path, including a failed purchase.
		Inventory.Instance.SetSelectedItem(item, true);
	}

	void ShowNotEnoughCoinsPanelAfterDelay()
	{
		GUIController.Instance.OpenNotEnoughCoinsPanel();
	}

	void ShowNotEnoughKarmaPanelAfterDelay()
	{
		GUIController.Instance.OpenNotEnoughKarmaPanel();
	}

	/// <summary>
	/// Chooses the price from the item's state. Locked items cost UnlockValue in UnlockCurrency and
	/// are unlocked. Unique items are reapplied for free if owned and otherwise cost Price. All
	/// other items cost Price per use, are not added to the inventory, and play no purchase sound.
	/// Each branch charges any currency other than Coins as karma.
	/// </summary>
	public void BuyAndUseItem(Item item)
	{
		//Buy locked items
		if (item.Locked)
		{
			//Coins?
			if (item.UnlockCurrency == Currency.Coins)
			{
				//Has enough?
				if ( (this.coins - item.UnlockValue) >= 0)
				{
					// remove coins
					CoinsRemove( item.UnlockValue, Enums.AutoSaveCause.InGameShop ); 

					// unlock item					
					ItemController.Instance.UnlockItem(item.ID, true);

					// add and use
					ItemController.Instance.AddItem(item.ID, 1);
					UseItem(item, true);

					// play sound
					PlayItemSound (item, true);
				}
				else
				{
					GUIController.Instance.OpenNotEnoughCoinsPanel(); 
				}
			}
			//Else Karma
			else
			{
				//Has enough?
				if ( (this.karma - item.UnlockValue) >= 0)
				{
					KarmaRemove( item.UnlockValue, Enums.AutoSaveCause.InGameShop ); 
					ItemController.Instance.UnlockItem( item.ID, true );
					ItemController.Instance.AddItem(item.ID, 1);
					UseItem(item, true);

					// play sound
					PlayItemSound (item, true);
				}
				else
				{
					GUIController.Instance.OpenNotEnoughKarmaPanel(); 
				}
			}
		} 

		//if item has not the locked state it is from another category and has to have the right currency
		//Buy unique Items (Minigames/toys/hat/shoes/glasses/suits/color/etc.)
		else if (item.IsUnique)
		{	
			// An owned unique item is reapplied without charge and counted as used, not bought.
			if (item.Amount > 0)
			{
				UseItem(item, false);
			}
			//check coins
			else if (item.Currency == Currency.Coins)
			{
				//Has enough?
				if ( (this.coins - item.Price) >= 0)
				{
					// remove coins
					CoinsRemove( item.Price, Enums.AutoSaveCause.InGameShop );

					// add and use
					ItemController.Instance.AddItem(item.ID, 1);
					UseItem(item, true);

					// play sound
					PlayItemSound (item, true);
				}
				else GUIController.Instance.OpenNotEnoughCoinsPanel(); 
			}
			//check karma
			else
			{
				//Has enough?
				if ( (this.karma - item.Price) >= 0)
				{
					// remove karma
					KarmaRemove( item.Price, Enums.AutoSaveCause.InGameShop ); 

					// add and use
					ItemController.Instance.AddItem(item.ID, 1);
					UseItem(item, true);

					// play sound
					PlayItemSound (item, true);
				}
				else GUIController.Instance.OpenNotEnoughKarmaPanel(); 
			}
		}
		// Buy non unique items like food/medicine/potions
		else
		{
			//Coins?
			if (item.Currency == Currency.Coins)
			{
				//Has enough?
				if ( (this.coins - item.Price) >= 0)
				{
					// remove coins
					CoinsRemove( item.Price, Enums.AutoSaveCause.InGameShop );

					// Consumables are charged and applied in one step. UseItem gets isNewItem
					// true, so tasks count the item as bought.
					UseItem(item, true);
				}
				else
				{
					GUIController.Instance.OpenNotEnoughCoinsPanel(); 

				}
			}
			//Else Karma
			else
			{
				//Has enough?
				if ( (this.karma - item.Price) >= 0)
				{
					// remove karma
					KarmaRemove( item.Price, Enums.AutoSaveCause.InGameShop ); 

					UseItem(item, true);
				}
				else
				{
					GUIController.Instance.OpenNotEnoughKarmaPanel();
				}
			}			
		}

		// Runs whether or not the purchase went through, so the inventory entry is refreshed
		// either way.
		if (Inventory.Instance != null)
		{
			Inventory.Instance.ReInitInventoryItemAfterBuyAndUse(item);	
		}
	}

	/// <summary>
	/// Applies an item's effect by category. For every category except the energy potion, it then
	/// checks wishes and refreshes the inventory entry. isNewItem changes the analytics type passed
	/// to tasks and, for customization, whether the dress-up or posing animation plays.
	/// </summary>
	public void UseItem(Item item, bool isNewItem = false)
	{
		if (isNewItem)
		{
			itemUsingType = Enums.AnalyticsType.ItemBought;
		}
		else
		{
			itemUsingType = Enums.AnalyticsType.ItemUsed;
		}

		switch (item.Category)
		{
		case ItemCategory.Food:

			// At tutorial checkpoint 2 the first effect of the food item is set to 100 on the item
			// itself. The change stays on that Item until RefillFoodItem rewrites its hunger
			// effect.
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 2)
			{
				item.ItemEffects[0].EffectValue = 100;
			}

			// Needs change before the item count drops or the eating animation starts.
			NeedController.Instance.ChangeNeeds(item.ItemEffects);

			// Button use outside the tutorial first moves the item toward the frog and starts
			// eating 0.5 s later through Invoke by name. Dropping onto the frog starts eating at
			// once.
			if (UseButtonPressed && !FirstThreeMinutesController.Instance.IsInTutorial())
			{
				Inventory.Instance.MoveItemToFrog();
				Invoke("StartEatingAfterUseButtonPressed", 0.5f);
			}
			else
			{
				AnimationController.Instance.Eating();
			}

			UseButtonPressed = false;

			CategoryIndicator.Instance.PunchBackground();

			// Started by name with the item as argument. StartCoroutine runs it up to its first
			// yield immediately, so its first Amount check sees the count from before RemoveItem
			// below.
			StartCoroutine("RefillFoodItem", item);

			ItemController.Instance.RemoveItem(item.ID, 1);

			// An existing ID is overwritten, so each food ID keeps only its latest time.
			if (LastFoodItemUsed.ContainsKey(item.ID))
			{
				LastFoodItemUsed[item.ID] = DateTime.Now;
			}
			else
			{
				LastFoodItemUsed.Add(item.ID, DateTime.Now);
			}
				
			Inventory.Instance.InitSelectedItem(item, false);

			BubbleFeedbackAnimationController.Instance.HideBubble();

            TaskQuestController.Instance.CheckTask(TaskType.FoodItem, item.ID, 1, itemUsingType );
			
			break;
		case ItemCategory.Minigame:
			SoundController.Instance.PlayOneShot(AudioPathOk, SoundController.SoundLayer.GUI);
			
			// Before the minigame starts, the menu closes, look-at stops, a happy idle is locked,
			// the bubble is hidden and trash is removed. The game itself starts 0.4 s later in
			// StartMiniGameAfterDelay.
			MenuAnimationHandler.Instance.CloseMenu(true, true);
			AnimationController.Instance.IsPlayingMinigames = true;
			LookController.Instance.StopLookAtModeInstantly ();
			IdleController.Instance.SetNewIdleIndexForMood(Enums.Mood.Happy, Enums.LockMode.Locked, false);
			BubbleFeedbackAnimationController.Instance.HideBubble();
			TrashController.Instance.RemoveAllTrashObjects();

			StartCoroutine(StartMiniGameAfterDelay(item));

			break;
		case ItemCategory.Toy:
			SoundController.Instance.PlayOneShot(AudioPathOk, SoundController.SoundLayer.GUI);
			MenuAnimationHandler.Instance.CloseMenu(true, true);
			AnimationController.Instance.IsPlayingMinigames = true;
			LookController.Instance.StopLookAtModeInstantly ();
			BubbleFeedbackAnimationController.Instance.HideBubble();
			TrashController.Instance.RemoveAllTrashObjects();

			// The toy session starts 0.3 s later and only if no toy session is already running.
			StartCoroutine(StartPlayingWithToyAfterDelay(item));

			break;
		case ItemCategory.Hat:
		case ItemCategory.EventHat:
			if (FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint == 1)
			{
				PlayItemSound(item, false);
			}

			// item is not customized yet, so play sound and customize it
			if (!ItemController.Instance.IsCurrentCustomizedItem(item.ID))
			{
				// play sound
				PlayItemSound (item, false);
				
				// Customization runs only if the item is not already worn, so reapplying the
				// current hat does nothing further. The dress-up or posing animation is skipped
				// during the tutorial.
				itemController.CustomizeHat(item.ID, true);
				TaskQuestController.Instance.CheckTask(TaskType.HatOrGlasses, item.ID, 0, itemUsingType);

				if (!FirstThreeMinutesController.Instance.IsInTutorial())
				{
					StartBuyCustomizationAnimation(isNewItem);	
				}
			}
			break;
		case ItemCategory.Glasses:
		case ItemCategory.EventGlasses:
			if (!ItemController.Instance.IsCurrentCustomizedItem(item.ID))
			{
				// play sound
				PlayItemSound (item, false);

				itemController.CustomizeGlasses(item.ID, true);
				TaskQuestController.Instance.CheckTask(TaskType.HatOrGlasses, item.ID, 0, itemUsingType );

				// Unlike hats and suits, glasses and colors start the customization animation
				// during the tutorial too.
				StartBuyCustomizationAnimation(isNewItem);
			}
			break;
		case ItemCategory.CustomizeSuits:
		case ItemCategory.EventSuit:
			if (!ItemController.Instance.IsCurrentCustomizedItem(item.ID))
			{
				// play sound
				PlayItemSound (item, false);

				itemController.CustomizeSuit(item.ID, true);
				TaskQuestController.Instance.CheckTask(TaskType.Clothing, item.ID, 0, itemUsingType);

				if (!FirstThreeMinutesController.Instance.IsInTutorial())
				{
					StartBuyCustomizationAnimation(isNewItem);	
				}
			}
			break;
		case ItemCategory.CustomizeColor:
		case ItemCategory.EventBodyColor:
			if (!ItemController.Instance.IsCurrentCustomizedItem(item.ID))
			{
				// play sound
				PlayItemSound (item, false);

				itemController.CustomizeBodyColor(item.ID, true);
				TaskQuestController.Instance.CheckTask(TaskType.BodyColor, item.ID, 0, itemUsingType);

				StartBuyCustomizationAnimation(isNewItem);
			}
			break;
		case ItemCategory.CustomizeEyeColor:
		case ItemCategory.EventEyeColor:
			if (!ItemController.Instance.IsCurrentCustomizedItem(item.ID))
			{
				// play sound
				PlayItemSound (item, false);

				itemController.CustomizeEyeColor(item.ID, true);
				TaskQuestController.Instance.CheckTask(TaskType.EyeColor, item.ID, 0, itemUsingType);

				StartBuyCustomizationAnimation(isNewItem);
			}
			break;
		case ItemCategory.Sponge:
		case ItemCategory.Medicine:
			// Taking medicine clears the last potion effect.
			LastUsedPotionEffect = PotionEffect.None;

			// AudioPathDrink needs at least one entry. Random.Range with int bounds excludes the
			// upper bound, so 3 paths give index 0, 1 or 2, and an empty list makes the indexing
			// throw.
			SoundController.Instance.PlayOneShot(AudioPathDrink[UnityEngine.Random.Range(0, AudioPathDrink.Count)], SoundController.SoundLayer.GUI);
	
			if (UseButtonPressed)
			{
				Inventory.Instance.MoveItemToFrog();
				Invoke("StartTakeMedicineAfterUseButtonPressed", 0.5f);
			}
			else
			{
				AnimationController.Instance.TakeMedicine();	
			}
			
			if (item.MedicineItem != null)
			{
				// Logs a Bought event for each use of an item with a MedicineItem. UsedMedicine
				// then cures the illness through IllnessController and re-evaluates the
				// animations.
				Analytics.LogEvent( item.Category.ToString(), "Item", "Bought", "Level", LevelController.Instance.GetCurrentLevel(), new string[] { "Item:" + item.ItemName.Replace(".Title", string.Empty) }, eventTags: new string[]{ "Regular" } );
				UsedMedicine(item);
			}
			break;
		case ItemCategory.Potion:
			// Potion need effects apply only when the item lists any; the specific potion effect
			// follows below.
			if (item.ItemEffects.Count > 0)
			{
				NeedController.Instance.ChangeNeeds(item.ItemEffects);
			}

			SoundController.Instance.PlayOneShot(AudioPathDrink[UnityEngine.Random.Range(0, AudioPathDrink.Count)], SoundController.SoundLayer.GUI);
			// Recorded before the animation, so anything reading LastUsedPotionEffect during the
			// drink already sees the new effect.
			LastUsedPotionEffect = item.PotionItem.PotionEffect;
			
			if (UseButtonPressed)
			{
				Inventory.Instance.MoveItemToFrog();
				Invoke("StartTakeMedicineAfterUseButtonPressed", 0.5f);
			}
			else
			{
				AnimationController.Instance.TakeMedicine();	
			}
			
			if (item.PotionItem != null)
			{
				// The Bought analytics event is logged only when isNewItem was true.
				if (itemUsingType == Enums.AnalyticsType.ItemBought)
                {
                    Analytics.LogEvent( item.Category.ToString(), "Item", "Bought", "Level", LevelController.Instance.GetCurrentLevel(), new string[] { "Item:" + item.ItemName.Replace(".Title", string.Empty) }, eventTags: new string[] { "Regular" } );
                }

                TaskQuestController.Instance.CheckTask(TaskType.Potion, item.ID, 0, itemUsingType);

				switch (item.PotionItem.PotionEffect)
				{
				//Adult, Baby and Knirps
				case PotionEffect.Baby:
					// Temporary evolution and weather potions pass PotionEffectDuration; permanent
					// evolution potions take no duration.
					LevelController.Instance.UseEvolutionPotion(Evolution.Baby, item.PotionItem.PotionEffectDuration);
					break;
				case PotionEffect.PermaBaby:
					LevelController.Instance.UsePermanentEvolutionPotion(Evolution.Baby);
					break;
				case PotionEffect.Knirps:
					LevelController.Instance.UseEvolutionPotion(Evolution.Knirbs, item.PotionItem.PotionEffectDuration);
					break;
				case PotionEffect.PermaKnirps:
					LevelController.Instance.UsePermanentEvolutionPotion(Evolution.Knirbs);
					break;
				case PotionEffect.Adult:
					LevelController.Instance.UseEvolutionPotion(Evolution.Adult, item.PotionItem.PotionEffectDuration);
					break;
				case PotionEffect.PermaAdult:
					LevelController.Instance.UsePermanentEvolutionPotion(Evolution.Adult);
					break;
				//Extra Xp
				case PotionEffect.XpBoost:
					LevelController.Instance.UseXpBoostPotion(item.PotionItem.PotionValue, item.PotionItem.PotionEffectDuration);
					break;
				//Needs up to 100%
				case PotionEffect.NeedsBoost:
					NeedController.Instance.SetFillAllNeeds ();
					break;
				//Weather
				case PotionEffect.WeatherFog:
					WeatherSystem.Instance.InitPotionWeather(WeatherEnums.WeatherPotionType.FogPotion, item.PotionItem.PotionEffectDuration);
					break;
				case PotionEffect.WeatherHail:
					WeatherSystem.Instance.InitPotionWeather(WeatherEnums.WeatherPotionType.HailPotion, item.PotionItem.PotionEffectDuration);
					break;
				case PotionEffect.WeatherSnow:
					WeatherSystem.Instance.InitPotionWeather(WeatherEnums.WeatherPotionType.SnowPotion, item.PotionItem.PotionEffectDuration);
					break;
				case PotionEffect.WeatherSun:
					WeatherSystem.Instance.InitPotionWeather(WeatherEnums.WeatherPotionType.SunPotion, item.PotionItem.PotionEffectDuration);
					break;
				case PotionEffect.WeatherThunder:
					WeatherSystem.Instance.InitPotionWeather(WeatherEnums.WeatherPotionType.ThunderPotion, item.PotionItem.PotionEffectDuration);
					break;
				//TimeLeap
				case PotionEffect.Energy:
					// The energy potion returns from UseItem here, skipping the menu close, the
					// wish check and the inventory update below.
					TimebreakerController.Instance.SkipTimebreaker(TimebreakerSkipType.EnergyPotion);
					return;
				}
				// The menu closes 0.48 s after drinking through the CloseMenu coroutine.
				StartCoroutine(CloseMenu(0.48f));
			}
			break;
		case ItemCategory.LittleEnvCustomization:
		case ItemCategory.MiddleEnvCustomization:
		case ItemCategory.BigEnvCustomization:
		case ItemCategory.EventMiddleEnvCustomization:
		case ItemCategory.EventBigEnvCustomization:
			// play sound
			PlayItemSound (item, false);

			// play present animation
			HedgehogController.Instance.PlayPresentAnimation(MainMenuController.Instance.GetActualCameraSlotDirection() == -1 ? Enums.Direction.Left : Enums.Direction.Right );

			// The present animation faces left when the camera slot direction is -1 and right
			// otherwise. The currently selected environment slot then takes the item.
			EnvironmentCustomizationController.Instance.CustomizeCurrentEnvSlot(item.ID); 

            if (item.Category == ItemCategory.MiddleEnvCustomization)
            {
                TaskQuestController.Instance.CheckTask(TaskType.EnvCustMiddle, item.ID, 0, itemUsingType);
            }

            if (item.Category == ItemCategory.BigEnvCustomization)
            {
                TaskQuestController.Instance.CheckTask(TaskType.EnvCustBig, item.ID, 0, itemUsingType);
            }

            // Every environment category in this case, little and event ones included, counts
            // toward the combined task. Only the non-event middle and big categories count toward
            // their own tasks.
            TaskQuestController.Instance.CheckTask(TaskType.EnvCustBigOrMiddle, item.ID, 0, itemUsingType);

			break;
		// When called from DropItem, the upgrade item has already been added to the inventory
		// before this point.
		case ItemCategory.HungerUpgrade:
		case ItemCategory.HygieneUpgrade:
		case ItemCategory.FunUpgrade:
			// start upgrade building process
			NeedUpgradeController.Instance.StartUpgrade(item);

			break;
		case ItemCategory.ShelterCustomization:
			// play sound
			PlayItemSound (item, false);

			// Shelter items go to the shelter slot, not the currently selected environment slot,
			// and have no present animation or task check.
			EnvironmentCustomizationController.Instance.CustomizeShelterEnvSlot(item.ID); 

			break;

		default:
			DebugController.LogWarning(item.Category + " not implemented yet!");
			break;
		}

		// Every applied item is offered to the wish check when a WishController exists.
		if (WishController.Instance != null)
		{
			WishController.Instance.CheckWishFulfilled(item.ID);
		}

		Inventory.Instance.UpdateInventoryItem(item);
	}

	IEnumerator RefillFoodItem(Item item)
	{
		// The checks are separate ifs, so after one wait Amount is read again, and a further wait
		// follows if it now equals a lower value. Any Amount outside 1 to 3 skips waiting
		// entirely.
		if (item.Amount == 3)
		{
			yield return new WaitForSeconds(10 * 60); // wait 10 minutes to refill
		}
		if (item.Amount == 2)
		{
			yield return new WaitForSeconds(15 * 60); // wait 15 minutes to refill
		}
		if (item.Amount == 1)
		{
			yield return new WaitForSeconds(30 * 60); // wait 30 minutes to refill
		}

		// Adds one unit and caps the count at 3: from 0 it becomes 1 at once, and a count already
		// at 3 stays 3.
		item.Amount = item.Amount + 1;
		item.Amount = Math.Min(3, item.Amount);

		// restore food item hunger value to its original state
		for (int i = 0; i < item.ItemEffects.Count; i++)
		{
			if (item.ItemEffects[i].EffectType == EffectType.Hunger)
			{
				// Each hunger effect is set to half its original value: an original 40 becomes 20.
				item.SetEffectValueForType(EffectType.Hunger, (item.ItemEffects[i].OriginalEffectValue / 2));
			}
		}
	}
		
	public void StartBuyCustomizationAnimation(bool isNewItem, bool hideButtons = true, bool returnToMenuCamera = true)
	{
		// New items trigger the dress-up animation; owned items only trigger posing.
		FrogIk.Instance.Animator.SetTrigger(isNewItem ? "StartDressUp" : "StartPosing");

        // For an owned item nothing else happens; the GUI, camera and interaction handling below
        // run only for newly bought items.
        if (!isNewItem)
        {
            return;
        }

       
		AnimationSettings dressUpAnim = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.DressUp);

		// Without DressUp settings the trigger still fires, but the GUI, camera and interaction
		// lock are left unchanged.
		if (dressUpAnim != null)
		{
			GUIController.Instance.HideCompleteGuiForBuyCustomizationAnimation(dressUpAnim.GetAnimationLength(), hideButtons);

			MenuCamera.Instance.MoveCameraForCustomizationAnimation();

			// trigger customization animation
			StartCoroutine ( ShowGuiAfterBuyCustomizationAnimation(dressUpAnim.GetAnimationLength(), hideButtons, returnToMenuCamera) );
		}

	}

	IEnumerator ShowGuiAfterBuyCustomizationAnimation(float animationLength, bool buttosWhereHidden, bool returnToMenuCamera)
	{
		// Frog interactions stay off for the full animation length, then the camera and GUI are
		// restored in that order.
		AnimationController.Instance.SetFrogInteractions(false);		
		yield return new WaitForSeconds(animationLength);
		AnimationController.Instance.SetFrogInteractions(true);
		
		MenuCamera.Instance.SetCameraToMenuMode(returnToMenuCamera);

		GUIController.Instance.ShowCompleteGuiAfterBuyCustomizationAnimation(buttosWhereHidden);

	}

	IEnumerator StartMiniGameAfterDelay(Item item)
	{
		yield return new WaitForSeconds(0.4f);

		// The item's ToyItem is read here, so minigame items must carry one; both the item ID and
		// its minigame are passed on.
		miniGameController.PlayMinigame(item.ID, item.ToyItem.MiniGame);
	}

	IEnumerator StartPlayingWithToyAfterDelay(Item item)
	{
		yield return new WaitForSeconds(0.3f);

		// A toy started while another toy session is running is ignored.
		if (!ToyController.Instance.PlayingWithToySession)
		{
			ToyController.Instance.PlayWithToy(item.ToyItem.Type, item.ID);
		}
	}

	IEnumerator CloseMenu( float delay = 0.48f )
	{
		yield return new WaitForSeconds(delay);
		MenuAnimationHandler.Instance.TryToCloseMenu();
	}

	void StartEatingAfterUseButtonPressed()
	{
		AnimationController.Instance.Eating();	
	}

	void StartTakeMedicineAfterUseButtonPressed()
	{
		AnimationController.Instance.TakeMedicine();	
	}

	void UsedMedicine(Item item)
	{
		// Re-evaluates right after the cure so illness-based animations drop out at once.
		illnessController.UseMedicine(item.MedicineItem.Medicine);
		ForceUpdateAnimationConditions();
	}

	public void ChangePlayerStates(EffectType effectType, float effectValue, bool isInMiniGame = false)
	{
		// Forwards one need change straight to NeedController.
		needController.ChangeNeed(effectType, effectValue);
	}

	public bool UseButtonPressed
	{
		get { return useButtonPressed; }
		set { useButtonPressed = value; }
	}

	public int GetCoinValue(int coinValue)
	{
		// The cast truncates: with a multiplier of 1.5, an input of 7 would give 10. Since
		// coinMultiplier stays at 1 here, the input comes back unchanged.
		return (int)(coinValue * coinMultiplier);
	}

	private void PlayItemSound(Item item, bool playBoughtSound)
	{
		// No item sound plays during the tutorial.
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			return;
		}

		// The bought sound plays only for purchases outside big and middle environment items and
		// the three upgrade categories; every other case plays the apply sound.
		if (playBoughtSound && item.Category != ItemCategory.BigEnvCustomization && item.Category != ItemCategory.MiddleEnvCustomization && item.Category != ItemCategory.HygieneUpgrade && item.Category != ItemCategory.HungerUpgrade && item.Category != ItemCategory.FunUpgrade)
		{
			SoundController.Instance.PlayOneShot(AudioPathBought, SoundController.SoundLayer.Fx);	
		}
		else
		{
			SoundController.Instance.PlayOneShot(AudioPathApplyItem, SoundController.SoundLayer.Fx);	
		}
	}

	// save player values
	public void SaveValues()
	{
		// Coins go under "Coins" and karma under "Gems", floored at 0. The birthday is stored as a
		// Unix timestamp int.
		PlayerPrefs.SetInt("Coins",  coins);
		PlayerPrefs.SetInt("Gems", Math.Max(0, karma));

		PlayerPrefs.SetInt("Birthday", Helpers.UnixTimestampFromDateTime(playerBirthday));

		// Stored as a JSON array of objects with an id and a value; the value is the time's Ticks
		// as a string, which LoadValues reads back with long.Parse.
		JSONObject lastUsedItems = new JSONObject(JSONObject.Type.ARRAY);

		foreach (var kvp in LastFoodItemUsed)
		{
			JSONObject lastUsedItem = new JSONObject(JSONObject.Type.OBJECT);
			lastUsedItem.AddField("id", kvp.Key);
			lastUsedItem.AddField("value", kvp.Value.Ticks.ToString());

			lastUsedItems.Add(lastUsedItem);
		}

		PlayerPrefs.SetString("LastFoodItemUsed", lastUsedItems.ToString());
	}

	// load player values
	public void LoadValues(bool afterPause = false)
	{

		// A missing key keeps the current in-memory coin value.
		coins = PlayerPrefs.GetInt("Coins", coins);

		// -1 marks a missing key. A saved Karma of 15 with no Gems becomes 30 karma and raises the
		// conversion flag. A missing Gems with Karma 0 gives 0 and also raises the flag. With both
		// keys missing, karma is 0 and no flag is set.
		int oldKarmaValue = PlayerPrefs.GetInt("Karma", -1);
		int newKarmaValue = PlayerPrefs.GetInt("Gems", -1);
		if (newKarmaValue < 0 && oldKarmaValue > 0)
		{
			//The new karma value is invalid but there is a value from an older save game -> convert it to the new savegame and set the convert notification
			karma = ConvertKarma(oldKarmaValue);
			PlayerPrefs.SetInt("ShowConvertionPanel", 1);
		}
		else
		{
			//The new karma value was bad: we set it to 0. If there was no karma in the savegame, we set the convert value.
			if (newKarmaValue < 0)
			{
				newKarmaValue = 0;

				if (oldKarmaValue == 0)
				{
					PlayerPrefs.SetInt("ShowConvertionPanel", 1);
				}
			}
			karma = newKarmaValue;
		}

		// The old key is removed and the resolved value is written under Gems at once, so later
		// loads take the else branch.
		PlayerPrefs.DeleteKey("Karma");
		PlayerPrefs.SetInt("Gems", karma);
		PlayerPrefs.Save();

		int birthday = PlayerPrefs.GetInt("Birthday", 0);
		// A zero or missing timestamp keeps the birthday set in InitAwake.
		if (birthday != 0)
		{
			playerBirthday = Helpers.TimeFromUnixTimestamp(birthday);	
		}

		// last food item used
		LastFoodItemUsed.Clear();

		string lastFoodItemsJson = PlayerPrefs.GetString("LastFoodItemUsed", string.Empty);

		if (!string.IsNullOrEmpty(lastFoodItemsJson))
		{
			JSONObject lastItemsUsed = new JSONObject(lastFoodItemsJson, -2, false, false);

			if (lastItemsUsed.IsArray)
			{
				for (int i = 0; i < lastItemsUsed.Count; i++)
				{
					JSONObject lastItemUsed = lastItemsUsed.list[i];

					JSONObject idObj = lastItemUsed.GetField("id");
					JSONObject valueObj = lastItemUsed.GetField("value");

					// Entries missing an id or a value are skipped. Dictionary.Add throws on a
					// repeated id, and long.Parse throws on a value that is not a number.
					if (idObj != null && valueObj != null)
					{
						LastFoodItemUsed.Add((int)idObj.n, new DateTime(long.Parse(valueObj.str)));
					}
				}
			}
		}

		// Fires the balance events with the loaded values, which also plays the coin sound.
		CurrenyValueChanged();
	}

	private int ConvertKarma(int oldKarma)
	{
		// Old karma is doubled, so 15 becomes 30.
		return Mathf.RoundToInt(oldKarma * 2.0f);
	}

	// serialize values
	public void SerializeValues(ref JSONObject json)
	{
		// Exports the stored PlayerPrefs values, not the live fields, so changes since the last
		// save or load are not included.
		json.AddField("Coins", PlayerPrefs.GetInt("Coins", 0));
		// LoadValues deletes this key, so after a load it is usually absent and exports as 0.
		json.AddField("Karma", PlayerPrefs.GetInt("Karma", 0));
		json.AddField("Gems", PlayerPrefs.GetInt("Gems", 0));

		json.AddField("Birthday", PlayerPrefs.GetInt("Birthday", 0));
	}

	// deserialize values
	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("Coins"))
		{
			// Coins and Gems update both the live balance and PlayerPrefs, and SetCoins and
			// SetKarma raise the balance events.
			SetCoins((int)json.GetField("Coins").n);
			PlayerPrefs.SetInt("Coins", (int)json.GetField("Coins").n);
		}

		if (json.HasField("Karma"))
		{
			// Karma goes only to PlayerPrefs. On the next LoadValues it is doubled into karma only
			// if Gems is then missing.
			PlayerPrefs.SetInt("Karma", (int)json.GetField("Karma").n);
		}

		if (json.HasField("Gems"))
		{
			SetKarma((int)json.GetField("Gems").n);
			PlayerPrefs.SetInt("Gems", (int)json.GetField("Gems").n);
		}

		if (json.HasField("Birthday"))
		{
			// The imported birthday reaches playerBirthday only on the next LoadValues.
			PlayerPrefs.SetInt("Birthday", (int)json.GetField("Birthday").n);
		}
	}

	public bool IsWearableItem(int itemId)
	{
		// An ID for which GetItemByID gives null is not wearable.
		var item = GetItemByID(itemId);

		if (item == null)
		{
			return false;
		}

		return IsWearableItem(item);
	}

	public bool IsWearableItem(Item item)
	{
		if (item == null)
		{
			return false;
		}

		// Wearable means a hat, glasses, suit, body color or eye color, in either the regular or
		// the event category.
		switch (item.Category)
		{
			case ItemCategory.Hat:
			case ItemCategory.Glasses:
			case ItemCategory.CustomizeSuits:
			case ItemCategory.CustomizeColor:
			case ItemCategory.CustomizeEyeColor:
			case ItemCategory.EventHat:
			case ItemCategory.EventGlasses:
			case ItemCategory.EventSuit:
			case ItemCategory.EventBodyColor:
			case ItemCategory.EventEyeColor:
				return true;
			default:
				return false;
		}
	}

}
