/*
 * Tracks the pet's level, experience and evolution stage, loading level settings from XML and
 * saving player progress to PlayerPrefs. XP arrives through AddXp, is scaled by an environment
 * boost plus an optional timed XP potion, and rolls over into StartLevelUp. That call advances the
 * level, notifies listeners and may start a timed evolution toward the stage that fits the new
 * level. Update polls that timer each frame, and StartEvolution switches the stage once no menu,
 * panel or mini game is blocking it. Evolution potions override the level-based stage until
 * DaytimeController's time ticks expire them. ReadLevelXml must fill xpSettings before LoadValues,
 * SetLevel or a level-up index into it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LevelController : MonoBehaviour, ISaveController
{
	/// <summary>
	/// xpProgress is currentXp divided by requiredXp; isLevelUp is true only when StartLevelUp
	/// raises it.
	/// </summary>
	public delegate void OnLevelValueHandler(int level, float xpProgress, bool isLevelUp = false);

	public delegate void OnXpBoostValueHandler(int percent);

	/// <summary>
	/// Per-level settings parsed from one Level XML element; RequiredXp stays 0 when the element
	/// has no RequiredXP child.
	/// </summary>
	private class LevelData
	{
		public int RequiredXp;
	}

	/// <summary>
	/// Set in Awake; the last instance to wake wins.
	/// </summary>
	public static LevelController Instance;

	public TextAsset DefaultLevelTextAsset;

	public bool DebugOutput;

	private int maxLevel;

	private int level;

	private int currentXp;

	private int requiredXp;

	/// <summary>
	/// Fraction added on top of the base factor of 1, so 0.25 means +25% XP.
	/// </summary>
	private float xpEnvBoost;

	private Evolution evolveToState;

	private bool inEvolutionTimer;

	/// <summary>
	/// Minutes the current evolution timer must run, taken from the Knirps or Adult duration for
	/// the target stage.
	/// </summary>
	private int evolutionDuration;

	private DateTime evolutionStartTime;

	private Evolution evolutionState = Evolution.Baby;

	/// <summary>
	/// While not None, CheckForEvolution does nothing, so level-ups never start an evolution timer.
	/// </summary>
	private Evolution permaEvolution;

	/// <summary>
	/// Timed stage override. While not None it also blocks level-based evolution until
	/// CheckPotionTime expires it.
	/// </summary>
	private Evolution evolutionPotion;

	private DateTime potionStartTime;

	private DateTime xpPotionStartTime;

	/// <summary>
	/// Boost fraction from UseXpBoostPotion: a boostValue of 50 is stored as 0.5.
	/// </summary>
	private float xpPotionFactor;

	private bool xpPotionActive;

	private List<Reward> actualRewardList;

	private Dictionary<int, LevelData> xpSettings;

	/// <summary>
	/// These thresholds, durations (in minutes) and skip values are defaults that ReadLevelXml
	/// overwrites.
	/// </summary>
	private int evolutionLevelKnirps = 10;

	private int evolutionDurationKnirps = 1;

	private int evolutionSkipValueKnrips = 80;

	private int evolutionLevelAdult = 20;

	private int evolutionDurationAdult = 4320;

	private int evolutionSkipValueAdult = 80;

	private int potionDurationInMinutes = 10080;

	private int xpPotionDurationInMinutes = 10080;

	/// <summary>
	/// The reward objects are reused: ParseCurrencyRewards changes their values in place, and
	/// StartLevelUpGui appends these same instances to each reward list.
	/// </summary>
	private Reward normalCoinReward = new Reward(RewardType.Coins, 100);

	private Reward highCoinReward = new Reward(RewardType.Coins, 200);

	private Reward normalKarmaReward = new Reward(RewardType.Karma, 1);

	private Reward highKarmaReward = new Reward(RewardType.Karma, 2);

	/// <summary>
	/// Start of the current level for analytics; replaced by the stored LevelStartTime once that
	/// key exists.
	/// </summary>
	private DateTime levelStartTime;

	public static event OnLevelValueHandler OnLevelValuesChanged;

	public static event OnXpBoostValueHandler OnXpBoostValueChanged;

	/// <summary>
	/// Treats the game as 100 levels of 1% each. For example, at level 5 with 30 of 120 XP: 4/100 +
	/// 0.01 * 0.25 = 0.0425. This throws if xpSettings has no entry for the current level.
	/// </summary>
	public float GetCurrentProgress()
	{
		float finishedLevelsProgress = (float)(GetCurrentLevel() - 1) / 100f;
		float currentLevelFraction = (float)currentXp / (float)xpSettings[GetCurrentLevel()].RequiredXp;
		return finishedLevelsProgress + 0.01f * currentLevelFraction;
	}

	/// <summary>
	/// Subscribes to static events. InitAwake loads the XML before saved values can be applied, and
	/// potion expiry is checked on each DaytimeController time change.
	/// </summary>
	private void Awake()
	{
		LaunchController.InitAwake += InitAwake;
		DaytimeController.OnTimeChanged += CheckPotionTime;
		Instance = this;
		levelStartTime = DateTime.Now;
	}

	private void InitAwake()
	{
		ReadLevelXml();
	}

	/// <summary>
	/// The timer is checked every frame, so an evolution that StartEvolution had to defer is
	/// retried until it can run.
	/// </summary>
	private void Update()
	{
		if (inEvolutionTimer)
		{
			CheckEvolutionTimer();
		}
	}

	public int GetEvolutionLevelToKnrips()
	{
		return evolutionLevelKnirps;
	}

	public int GetEvolutionLevelToAdult()
	{
		return evolutionLevelAdult;
	}

	public int GetMaxLevel()
	{
		return maxLevel;
	}

	public int GetCurrentLevel()
	{
		return level;
	}

	public int GetCurrentXp()
	{
		return currentXp;
	}

	public int GetRequiredXp()
	{
		return requiredXp;
	}

	public bool IsMaxLevelReached()
	{
		return level == maxLevel;
	}

	public int GetRequiredXpForLevel()
	{
		return xpSettings[level].RequiredXp;
	}

	public int GetRemainingXpRequieredForLevelUp()
	{
		return GetRequiredXp() - currentXp;
	}

	public Evolution GetEvolutionState()
	{
		return evolutionState;
	}

	public Evolution GetNextEvolutionState()
	{
		return evolveToState;
	}

	/// <summary>
	/// Returns 0 when no Knirbs or Adult evolution is pending.
	/// </summary>
	public int GetSkipValueForEvolution()
	{
		switch (evolveToState)
		{
		case Evolution.Knirbs:
			return evolutionSkipValueKnrips;
		case Evolution.Adult:
			return evolutionSkipValueAdult;
		default:
			return 0;
		}
	}

	public DateTime GetEvolutionStartTime()
	{
		return evolutionStartTime;
	}

	public int GetEvolutionDuration()
	{
		return evolutionDuration;
	}

	public bool InEvolution()
	{
		return inEvolutionTimer;
	}

	public float GetXpBoostFactor()
	{
		return CalcXpBoost();
	}

	public void SetEvolutionState(Evolution evolution)
	{
		evolutionState = evolution;
	}

	/// <summary>
	/// Loads the XML on demand if it has not been read yet. It sets the level directly and resets
	/// XP to 0, without raising events, starting an evolution or unlocking items.
	/// </summary>
	public void SetLevel(int value)
	{
		if (xpSettings == null)
		{
			ReadLevelXml();
		}
		if (xpSettings != null)
		{
			level = value;
			currentXp = 0;
			requiredXp = xpSettings[level].RequiredXp;
		}
		else
		{
			DebugController.Log("XpSettings was null!");
		}
	}

	/// <summary>
	/// requiredXp must be non-zero for the progress ratio to be finite.
	/// </summary>
	public void SetCurrentXp(int value)
	{
		currentXp = value;
		if (LevelController.OnLevelValuesChanged != null)
		{
			LevelController.OnLevelValuesChanged(level, (float)currentXp / (float)requiredXp);
		}
	}

	public void SetEnvXpBoost(float boostValue)
	{
		xpEnvBoost = boostValue;
		DisplayXpBoost();
	}

	private void DisplayXpBoost()
	{
		// Reports the total boost as a whole percent. For example, an env boost of 0.1 plus a
		// potion of 0.5 gives a factor of 1.6, shown as 60.
		int boostPercent = Mathf.RoundToInt((CalcXpBoost() - 1f) * 100f);
		if (LevelController.OnXpBoostValueChanged != null)
		{
			LevelController.OnXpBoostValueChanged(boostPercent);
		}
	}

	/// <summary>
	/// Boosts add up rather than multiply: the result is 1 plus the env boost, plus the potion
	/// fraction while the potion is active.
	/// </summary>
	private float CalcXpBoost()
	{
		float boostFactor = 1f + xpEnvBoost;
		if (xpPotionActive)
		{
			boostFactor += xpPotionFactor;
		}
		return boostFactor;
	}

	public void AddXp(int amount)
	{
		// Scaling happens before the max-level check and is rounded to the nearest int. For
		// example, 25 XP at a factor of 1.6 becomes 40.
		amount = Mathf.RoundToInt((float)amount * CalcXpBoost());
		// At max level, XP is discarded entirely.
		if (level < maxLevel)
		{
			currentXp += amount;
			if (LevelController.OnLevelValuesChanged != null)
			{
				LevelController.OnLevelValuesChanged(level, (float)currentXp / (float)requiredXp);
			}
			// At most one level-up happens per call. Any XP left over after subtracting requiredXp
			// stays in currentXp.
			if (currentXp >= requiredXp)
			{
				StartLevelUp();
			}
		}
	}

	/// <summary>
	/// Forces a level-up without adding XP, so currentXp can go negative when it is below
	/// requiredXp.
	/// </summary>
	public void AddLevel()
	{
		StartLevelUp();
	}

	private void StartLevelUp()
	{
		level++;
		// Carries the surplus into the new level. This runs before requiredXp is refreshed, so the
		// event reports the surplus against the previous level's requirement.
		currentXp -= requiredXp;
		if (LevelController.OnLevelValuesChanged != null)
		{
			LevelController.OnLevelValuesChanged(level, (float)currentXp / (float)requiredXp, true);
		}
		// Reads xpSettings at the already incremented level, so the XML needs an entry for every
		// reachable level.
		requiredXp = GetRequiredXpForLevel();
		CheckForEvolution();
		AnimationController.Instance.StartLevelUpAnimation();
		LevelAnalytics();
	}

	/// <summary>
	/// Picks the stage for the current level. For example, with thresholds 10 and 20, level 15
	/// means Knirbs with the Knirps duration. A timer starts only if that stage differs from the
	/// current one and no timer is already running.
	/// </summary>
	private void CheckForEvolution()
	{
		if (evolutionPotion != Evolution.None || permaEvolution != Evolution.None)
		{
			return;
		}
		Evolution evolution = Evolution.None;
		if (level < evolutionLevelKnirps)
		{
			evolution = Evolution.Baby;
		}
		if (level >= evolutionLevelKnirps && level < evolutionLevelAdult)
		{
			evolution = Evolution.Knirbs;
			evolutionDuration = evolutionDurationKnirps;
		}
		if (level >= evolutionLevelAdult)
		{
			evolution = Evolution.Adult;
			evolutionDuration = evolutionDurationAdult;
		}
		if (evolution != evolutionState && !inEvolutionTimer)
		{
			inEvolutionTimer = true;
			evolutionStartTime = DateTime.Now;
			evolveToState = evolution;
			GUIController.Instance.SetGuiForEvolution();
		}
	}

	/// <summary>
	/// It goes through the same blocking checks as the timer, so a skip while a menu, panel or mini
	/// game is open does nothing.
	/// </summary>
	public void SkipEvolutionTimer()
	{
		StartEvolution();
	}

	private void CheckEvolutionTimer()
	{
		// Compares elapsed wall-clock minutes with evolutionDuration, so time passed while the app
		// was closed also counts once the start time has been restored by LoadValues.
		if (inEvolutionTimer && DateTime.Now.Subtract(evolutionStartTime).TotalMinutes >= (double)evolutionDuration)
		{
			StartEvolution();
		}
	}

	private void StartEvolution()
	{
		// The evolution is deferred while the menu is not closed, a GUI panel is open or a mini
		// game is running. inEvolutionTimer stays true, so Update tries again.
		if (MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed || GUIController.Instance.IsAnyPanelOpen() || MiniGameController.Instance.PlayingMiniGame)
		{
			return;
		}
		inEvolutionTimer = false;
		evolutionState = evolveToState;
		AnimationController.Instance.StartEvolutionSequence(evolutionState);
		MenuCamera.Instance.CheckCameraSettingsAfterLevelUp();
	}

	/// <summary>
	/// If an evolution potion is still set but the stage now differs from it, the player is offered
	/// the chance to re-apply it.
	/// </summary>
	public void EvolutionDone()
	{
		DebugController.Log("EvolutionDone");
		GUIController.Instance.SetGuiForEvolution();
		GUIController.Instance.ShowCompleteGui();
		if (evolutionPotion != Evolution.None && evolutionPotion != evolutionState)
		{
			GUIController.Instance.OpenReenablePotionPotion();
		}
	}

	/// <summary>
	/// Applies the stage at once, with no timer. Because permaEvolution is no longer None, later
	/// level-ups stop starting evolutions.
	/// </summary>
	public void UsePermanentEvolutionPotion(Evolution evolution)
	{
		permaEvolution = evolution;
		evolutionState = evolution;
		AnimationController.Instance.StartEvolutionSequence(evolutionState);
		MenuCamera.Instance.CheckCameraSettingsAfterLevelUp();
	}

	/// <summary>
	/// duration is in minutes and replaces potionDurationInMinutes. CheckPotionTime measures expiry
	/// from potionStartTime.
	/// </summary>
	public void UseEvolutionPotion(Evolution evolution, int duration)
	{
		evolutionPotion = evolution;
		evolutionState = evolution;
		potionStartTime = DateTime.Now;
		potionDurationInMinutes = duration;
		AnimationController.Instance.StartEvolutionSequence(evolutionState);
		MenuCamera.Instance.CheckCameraSettingsAfterLevelUp();
	}

	public void ReenableEvolutionPotion()
	{
		evolutionState = evolutionPotion;
		AnimationController.Instance.StartEvolutionSequence(evolutionState);
		MenuCamera.Instance.CheckCameraSettingsAfterLevelUp();
	}

	/// <summary>
	/// Clears only the potion marker and leaves evolutionState as it is.
	/// </summary>
	public void StopEvolutionPotion()
	{
		evolutionPotion = Evolution.None;
	}

	/// <summary>
	/// Restarts the potion's clock and replaces any factor and duration from a previous potion,
	/// then pushes the new boost percent to listeners.
	/// </summary>
	public void UseXpBoostPotion(int boostValue, int duration)
	{
		xpPotionStartTime = DateTime.Now;
		xpPotionDurationInMinutes = duration;
		xpPotionFactor = (float)boostValue / 100f;
		xpPotionActive = true;
		DisplayXpBoost();
	}

	public bool IsXpBoostPotionActive()
	{
		return xpPotionActive;
	}

	/// <summary>
	/// Negative once the potion has run out but CheckPotionTime has not yet cleared it.
	/// </summary>
	public TimeSpan GetRemainingXpBoostPotionTime()
	{
		return xpPotionStartTime.AddMinutes(xpPotionDurationInMinutes).Subtract(DateTime.Now);
	}

	public Evolution GetCurrentPotion()
	{
		return evolutionPotion;
	}

	public Evolution GetCurrentPermaEvolution()
	{
		return permaEvolution;
	}

	public DateTime GetEvolutionPotionStartTime()
	{
		return potionStartTime;
	}

	public int GetEvolutionPotionDuration()
	{
		return potionDurationInMinutes;
	}

	public int GetXpPotionDuration()
	{
		return xpPotionDurationInMinutes;
	}

	public DateTime GetXpPotionStartTime()
	{
		return xpPotionStartTime;
	}

	public TimeSpan GetRemainingPotionTime()
	{
		return potionStartTime.AddMinutes(potionDurationInMinutes).Subtract(DateTime.Now);
	}

	/// <summary>
	/// The passed time is ignored; expiry is always measured against DateTime.Now.
	/// </summary>
	private void CheckPotionTime(DateTime dateTime)
	{
		if (xpPotionActive && DateTime.Now.Subtract(xpPotionStartTime).TotalMinutes >= (double)xpPotionDurationInMinutes)
		{
			xpPotionActive = false;
			DisplayXpBoost();
		}
		if (evolutionPotion != Evolution.None && DateTime.Now.Subtract(potionStartTime).TotalMinutes >= (double)potionDurationInMinutes)
		{
			RemovePotionEffect();
		}
	}

	/// <summary>
	/// Drops the potion and returns to the stage the current level gives, using the same thresholds
	/// as CheckForEvolution. The evolution sequence is played only if that stage differs from the
	/// one shown.
	/// </summary>
	private void RemovePotionEffect()
	{
		evolutionPotion = Evolution.None;
		Evolution evolution = Evolution.None;
		if (level < evolutionLevelKnirps)
		{
			evolution = Evolution.Baby;
		}
		if (level >= evolutionLevelKnirps && level < evolutionLevelAdult)
		{
			evolution = Evolution.Knirbs;
		}
		if (level >= evolutionLevelAdult)
		{
			evolution = Evolution.Adult;
		}
		if (evolution != evolutionState)
		{
			evolutionState = evolution;
			AnimationController.Instance.StartEvolutionSequence(evolutionState);
		}
	}

	public Evolution GetEvolutionForCurrentLevel()
	{
		if (level < evolutionLevelKnirps)
		{
			return Evolution.Baby;
		}
		if (level >= evolutionLevelKnirps && level < evolutionLevelAdult)
		{
			return Evolution.Knirbs;
		}
		return Evolution.Adult;
	}

	/// <summary>
	/// Every tenth level (10, 20, 30, and so on) adds the high coin and karma rewards; any other
	/// level adds the normal ones. They are appended to the list ItemController returned.
	/// </summary>
	public void StartLevelUpGui()
	{
		actualRewardList = ItemController.Instance.GetRewardItemsForLevelUp(level);
		if (level % 10 == 0)
		{
			actualRewardList.Add(highCoinReward);
			actualRewardList.Add(highKarmaReward);
		}
		else
		{
			actualRewardList.Add(normalCoinReward);
			actualRewardList.Add(normalKarmaReward);
		}
		GUIController.Instance.OpenRoadMapPanel();
		EnvironmentCustomizationController.Instance.LoadStageForCurrentLevel(level);
		TriggerAchievement(false);
	}

	private void TriggerAchievement(bool silent)
	{
		if (AchievementController.Instance != null)
		{
			AchievementController.Instance.CheckAchievement(AchievementType.FrogLife, 1, level, silent);
		}
	}

	/// <summary>
	/// Falls back to DefaultLevelTextAsset when no Levels balancing asset is available. Each
	/// single-value tag other than CurrencyRewards is read from its first occurrence and parsed as
	/// an int, so a missing tag throws.
	/// </summary>
	private void ReadLevelXml()
	{
		TextAsset textAsset = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "Levels");
		if (textAsset == null)
		{
			textAsset = DefaultLevelTextAsset;
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(textAsset.text);
		XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("MaxLevel");
		maxLevel = int.Parse(elementsByTagName[0].InnerText);
		XmlNodeList elementsByTagName2 = xmlDocument.GetElementsByTagName("EvolutionLevelKnirps");
		evolutionLevelKnirps = int.Parse(elementsByTagName2[0].InnerText);
		XmlNodeList elementsByTagName3 = xmlDocument.GetElementsByTagName("EvolutionDurationKnirps");
		evolutionDurationKnirps = int.Parse(elementsByTagName3[0].InnerText);
		XmlNodeList elementsByTagName4 = xmlDocument.GetElementsByTagName("EvolutionSkipKnirps");
		evolutionSkipValueKnrips = int.Parse(elementsByTagName4[0].InnerText);
		XmlNodeList elementsByTagName5 = xmlDocument.GetElementsByTagName("EvolutionLevelAdult");
		evolutionLevelAdult = int.Parse(elementsByTagName5[0].InnerText);
		XmlNodeList elementsByTagName6 = xmlDocument.GetElementsByTagName("EvolutionDurationAdult");
		evolutionDurationAdult = int.Parse(elementsByTagName6[0].InnerText);
		XmlNodeList elementsByTagName7 = xmlDocument.GetElementsByTagName("EvolutionSkipAdult");
		evolutionSkipValueAdult = int.Parse(elementsByTagName7[0].InnerText);
		XmlNodeList elementsByTagName8 = xmlDocument.GetElementsByTagName("CurrencyRewards");
		if (elementsByTagName8.Count > 0)
		{
			ParseCurrencyRewards(elementsByTagName8[0]);
		}
		// Level elements without attributes are skipped. A repeated LEVEL number keeps the element
		// that appears last.
		XmlNodeList elementsByTagName9 = xmlDocument.GetElementsByTagName("Level");
		xpSettings = new Dictionary<int, LevelData>();
		foreach (XmlNode item in elementsByTagName9)
		{
			if (item == null || item.Attributes == null)
			{
				continue;
			}
			int key = int.Parse(item.Attributes["LEVEL"].InnerText);
			LevelData levelData = ParseLevelData(item);
			if (xpSettings.ContainsKey(key))
			{
				xpSettings[key] = levelData;
			}
			else
			{
				xpSettings.Add(key, levelData);
			}
		}
	}

	/// <summary>
	/// Only the four known child names are applied; other children are ignored and their rewards
	/// keep their current values.
	/// </summary>
	private void ParseCurrencyRewards(XmlNode currencyRewardNode)
	{
		foreach (XmlNode childNode in currencyRewardNode.ChildNodes)
		{
			switch (childNode.Name)
			{
			case "NormalCoin":
				normalCoinReward.SetRewardValue(int.Parse(childNode.InnerText));
				break;
			case "NormalKarma":
				normalKarmaReward.SetRewardValue(int.Parse(childNode.InnerText));
				break;
			case "HighCoin":
				highCoinReward.SetRewardValue(int.Parse(childNode.InnerText));
				break;
			case "HighKarma":
				highKarmaReward.SetRewardValue(int.Parse(childNode.InnerText));
				break;
			}
		}
	}

	private LevelData ParseLevelData(XmlNode levelDataNode)
	{
		LevelData levelData = new LevelData();
		foreach (XmlNode childNode in levelDataNode.ChildNodes)
		{
			switch (childNode.Name)
			{
			case "RequiredXP":
				levelData.RequiredXp = int.Parse(childNode.InnerText);
				break;
			}
		}
		return levelData;
	}

	/// <summary>
	/// Needs xpSettings to already hold the saved level, which is 0 for a fresh save. Each JSON
	/// field is applied only when present, so missing fields keep their in-memory values.
	/// </summary>
	public void LoadValues(bool afterPause = false)
	{
		level = PlayerPrefs.GetInt("FrogLevel", 0);
		currentXp = PlayerPrefs.GetInt("CurrentXp", 0);
		evolutionState = (Evolution)PlayerPrefs.GetInt("EvolutionState", 1);
		permaEvolution = (Evolution)PlayerPrefs.GetInt("PermaEvolution", 0);
		requiredXp = xpSettings[level].RequiredXp;
		if (LevelController.OnLevelValuesChanged != null)
		{
			LevelController.OnLevelValuesChanged(level, (float)currentXp / (float)requiredXp);
		}
		string @string = PlayerPrefs.GetString("FrogEvolution", string.Empty);
		if (!string.IsNullOrEmpty(@string))
		{
			JSONObject jSONObject = new JSONObject(@string, -2, false, false);
			JSONObject field = jSONObject.GetField("InEvolution");
			if (field != null)
			{
				inEvolutionTimer = field.b;
			}
			JSONObject field2 = jSONObject.GetField("Start");
			if (field2 != null)
			{
				evolutionStartTime = Helpers.TimeFromUnixTimestamp((int)field2.n);
			}
			JSONObject field3 = jSONObject.GetField("State");
			if (field3 != null)
			{
				// The timer duration is not saved. It is rebuilt from the target stage and the XML
				// durations, and any other stage gets 0.
				evolveToState = (Evolution)(int)field3.n;
				switch (evolveToState)
				{
				case Evolution.Knirbs:
					evolutionDuration = evolutionDurationKnirps;
					break;
				case Evolution.Adult:
					evolutionDuration = evolutionDurationAdult;
					break;
				default:
					evolutionDuration = 0;
					break;
				}
			}
			if (inEvolutionTimer)
			{
				GUIController.Instance.SetGuiForEvolution();
			}
		}
		string string2 = PlayerPrefs.GetString("XpPotion", string.Empty);
		if (!string.IsNullOrEmpty(string2))
		{
			JSONObject jSONObject2 = new JSONObject(string2, -2, false, false);
			JSONObject field4 = jSONObject2.GetField("XpPotionActive");
			if (field4 != null)
			{
				xpPotionActive = field4.b;
			}
			JSONObject field5 = jSONObject2.GetField("XpPotionFactor");
			if (field5 != null)
			{
				xpPotionFactor = field5.n;
			}
			JSONObject field6 = jSONObject2.GetField("XpDuration");
			if (field6 != null)
			{
				xpPotionDurationInMinutes = (int)field6.n;
			}
			JSONObject field7 = jSONObject2.GetField("XpPotionTime");
			if (field7 != null)
			{
				xpPotionStartTime = Helpers.TimeFromUnixTimestamp((int)field7.n);
			}
		}
		string string3 = PlayerPrefs.GetString("LevelPotion", string.Empty);
		if (!string.IsNullOrEmpty(string3))
		{
			JSONObject jSONObject3 = new JSONObject(string3, -2, false, false);
			JSONObject field8 = jSONObject3.GetField("EvoPotion");
			if (field8 != null)
			{
				evolutionPotion = (Evolution)(int)field8.n;
			}
			JSONObject field9 = jSONObject3.GetField("EvoPotionTime");
			if (field9 != null)
			{
				potionStartTime = Helpers.TimeFromUnixTimestamp((int)field9.n);
			}
			JSONObject field10 = jSONObject3.GetField("EvoDuration");
			if (field10 != null)
			{
				potionDurationInMinutes = (int)field10.n;
			}
		}
		// Expires potions that ran out while the app was closed before items are unlocked for the
		// loaded level. The achievement is checked silently.
		CheckPotionTime(DateTime.Now);
		UnlockAllItemsToCurrentLevel();
		TriggerAchievement(true);
	}

	/// <summary>
	/// The evolution, XP potion and level potion blocks are always written, as empty JSON objects
	/// when inactive, so any state stored earlier under those keys is replaced.
	/// </summary>
	public void SaveValues()
	{
		PlayerPrefs.SetInt("FrogLevel", level);
		PlayerPrefs.SetInt("CurrentXp", currentXp);
		PlayerPrefs.SetInt("EvolutionState", (int)evolutionState);
		PlayerPrefs.SetInt("PermaEvolution", (int)permaEvolution);
		// Written only once here. After that, LevelAnalytics refreshes it on each level-up.
		if (!PlayerPrefs.HasKey("LevelStartTime"))
		{
			PlayerPrefs.SetString("LevelStartTime", levelStartTime.ToBinary().ToString());
		}
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		if (inEvolutionTimer)
		{
			jSONObject.AddField("InEvolution", inEvolutionTimer);
			jSONObject.AddField("Start", Helpers.UnixTimestampFromDateTime(evolutionStartTime));
			jSONObject.AddField("State", (int)evolveToState);
		}
		PlayerPrefs.SetString("FrogEvolution", jSONObject.ToString());
		JSONObject jSONObject2 = new JSONObject(JSONObject.Type.OBJECT);
		if (xpPotionActive)
		{
			jSONObject2.AddField("XpPotionActive", xpPotionActive);
			jSONObject2.AddField("XpPotionFactor", xpPotionFactor);
			jSONObject2.AddField("XpDuration", xpPotionDurationInMinutes);
			jSONObject2.AddField("XpPotionTime", Helpers.UnixTimestampFromDateTime(xpPotionStartTime));
		}
		PlayerPrefs.SetString("XpPotion", jSONObject2.ToString());
		JSONObject jSONObject3 = new JSONObject(JSONObject.Type.OBJECT);
		if (evolutionPotion != Evolution.None)
		{
			jSONObject3.AddField("EvoPotion", (int)evolutionPotion);
			jSONObject3.AddField("EvoPotionTime", Helpers.UnixTimestampFromDateTime(potionStartTime));
			jSONObject3.AddField("EvoDuration", potionDurationInMinutes);
		}
		PlayerPrefs.SetString("LevelPotion", jSONObject3.ToString());
	}

	/// <summary>
	/// Reads from PlayerPrefs rather than the fields, so it reflects the last SaveValues call. The
	/// potion blocks are copied as JSON strings.
	/// </summary>
	public void SerializeValues(ref JSONObject json)
	{
		json.AddField("FrogLevel", PlayerPrefs.GetInt("FrogLevel", 0));
		json.AddField("CurrentXp", PlayerPrefs.GetInt("CurrentXp", 0));
		json.AddField("EvolutionState", PlayerPrefs.GetInt("EvolutionState", 1));
		json.AddField("LevelPotion", PlayerPrefs.GetString("LevelPotion", string.Empty));
		json.AddField("XpPotion", PlayerPrefs.GetString("XpPotion"));
	}

	/// <summary>
	/// Writes only to PlayerPrefs, so the restored values take effect on the next LoadValues call.
	/// </summary>
	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("FrogLevel"))
		{
			PlayerPrefs.SetInt("FrogLevel", (int)json.GetField("FrogLevel").n);
		}
		if (json.HasField("CurrentXp"))
		{
			PlayerPrefs.SetInt("CurrentXp", (int)json.GetField("CurrentXp").n);
		}
		if (json.HasField("EvolutionState"))
		{
			PlayerPrefs.SetInt("EvolutionState", (int)json.GetField("EvolutionState").n);
		}
		if (json.HasField("LevelPotion"))
		{
			PlayerPrefs.SetString("LevelPotion", json.GetField("LevelPotion").str);
		}
		if (json.HasField("XpPotion"))
		{
			PlayerPrefs.SetString("XpPotion", json.GetField("XpPotion").str);
		}
	}

	public void UnlockAllItemsToCurrentLevel()
	{
		ItemController.Instance.UnlockAllItemsToCurrentLevel(level);
	}

	public void UnlockAllItemsToCurrentLevelForExistingUsers()
	{
		ItemController.Instance.UnlockAllItemsToCurrentLevelForExistingUsers(level);
	}

	public int GetEvolutionStateIndex()
	{
		return (int)evolutionState;
	}

	public List<Reward> ActualRewardList
	{
		get
		{
			return actualRewardList;
		}
	}

	/// <summary>
	/// The stored start time is a DateTime.ToBinary value kept as a string. After logging the new
	/// level it is reset to now, so the next level is timed from this point.
	/// </summary>
	private void LevelAnalytics()
	{
		DateTime now = DateTime.Now;
		if (PlayerPrefs.HasKey("LevelStartTime"))
		{
			long dateData = Convert.ToInt64(PlayerPrefs.GetString("LevelStartTime", DateTime.Now.ToBinary().ToString()));
			levelStartTime = DateTime.FromBinary(dateData);
		}
		TimeSpan timeSpan = now - levelStartTime;
		// Total whole minutes spent on the level. For example, 1 day, 2 hours and 5 minutes gives
		// 1440 + 120 + 5 = 1565.
		int value = timeSpan.Days * 24 * 60 + timeSpan.Hours * 60 + timeSpan.Minutes;
		Analytics.LogEvent("Level", string.Empty, "Reached", "LevelID", level, null, true, null);
		PlayerPrefs.SetString("LevelStartTime", now.ToBinary().ToString());
	}
}
