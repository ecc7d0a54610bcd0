/*
 * Loads achievement definitions from an XML balancing asset into seven per-category dictionaries
 * keyed by achievement ID, then updates, queries and persists them. Definitions are read only when
 * LaunchController raises InitAwake, which Awake subscribes to, so every dictionary stays empty
 * until then. LoadValues must run after that, because saved progress is matched to definitions
 * through GetAchievementById's fixed ID ranges. Gameplay code reports progress through
 * CheckAchievement with a category, a target ID and a value, and the time-changed event reports
 * one FrogLife target the same way. Progress is written to PlayerPrefs as one JSON array and can
 * be copied into or out of a larger JSON document in URL-escaped form.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class AchievementController : MonoBehaviour, ISaveController
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awoken instance; other code reaches
    /// achievements through it.
    /// </summary>
    public static AchievementController Instance;

    /// <summary>
    /// Fallback XML, used when the balancing lookup for an asset named Achievements returns null;
    /// it must be assigned, since it is then the only source.
    /// </summary>
    public TextAsset DefaultAchievements;

    /// <summary>
    /// Each category dictionary maps achievement ID to its definition and live progress. The ID
    /// range an achievement falls in under GetAchievementById must match the XML section it is
    /// loaded from, or saved progress for it cannot be restored.
    /// </summary>
    private Dictionary<int, MyAchievement> frogLifeAchievements = new Dictionary<int, MyAchievement>();
    private Dictionary<int, MyAchievement> funAchievements = new Dictionary<int, MyAchievement>();
    private Dictionary<int, MyAchievement> healthAchievements = new Dictionary<int, MyAchievement>();
    private Dictionary<int, MyAchievement> touchMeAchievements = new Dictionary<int, MyAchievement>();
    private Dictionary<int, MyAchievement> weatherAchievements = new Dictionary<int, MyAchievement>();
    private Dictionary<int, MyAchievement> customizeAchievements = new Dictionary<int, MyAchievement>();
    private Dictionary<int, MyAchievement> socialAchievements = new Dictionary<int, MyAchievement>();

    /// <summary>
    /// Cached total, rebuilt by every GetAchievementPoints call; the field is only current right
    /// after such a call.
    /// </summary>
    private int achievementPoints = 0;

    /// <summary>
    /// While loading, set to each achieved entry in save order, so it ends as the last achieved one
    /// in that order; the public property can overwrite it later.
    /// </summary>
    private MyAchievement lastReachedAchievement = null;

    /// <summary>
    /// Once true, later silent completions raise no further SilentAchievement message; no shown
    /// code resets it, so at most one is raised per instance.
    /// </summary>
    private bool silentAchievementAchieved = false;

    void Awake()
    {
        Instance = this;
        // Reading is deferred to the launch controller's InitAwake event, so the text asset lookup
        // runs at that point rather than during this Awake.
        LaunchController.InitAwake += InitAwake;
        DaytimeController.OnTimeChanged += OnTimeChanged;
    }

    private void InitAwake()
    {
        ReadInAchievements();
    }

    /// <summary>
    /// SPECIAL CASE:
    /// check daily achievements every hour.
    /// </summary>
    /// <param name="dateTime"></param>
    private void OnTimeChanged(DateTime dateTime)
    {
        // check for some daily achievements
        CheckAchievement(AchievementType.FrogLife, 5, 1, false);
    }

    #region Achievements

    private void ReadInAchievements()
    {
        // Balancing data is preferred; the inspector-assigned default is used only when this
        // lookup yields null.
        TextAsset settingsAchievements = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "Achievements");
        if (settingsAchievements == null)
        {
            settingsAchievements = DefaultAchievements;
            DebugController.Log("TextAsset Achievements is null! Use defaults Achievements");
        }

        var xmlDoc = new XmlDocument();
        // LoadXml throws XmlException on malformed text, and nothing here catches it, so no
        // category after the failure gets read.
        xmlDoc.LoadXml(settingsAchievements.text);

        // Only the first element with each category tag is read; a missing tag leaves that
        // category empty, and any further elements with the same tag are ignored.
        var frogLifeAchievementNodes = xmlDoc.GetElementsByTagName("FrogLifeAchievements");
        if (frogLifeAchievementNodes.Count > 0)
        {
            ReadAchievementList(frogLifeAchievementNodes[0], ref frogLifeAchievements);
        }

        var funAchievementNodes = xmlDoc.GetElementsByTagName("FunAchievements");
        if (funAchievementNodes.Count > 0)
        {
            ReadAchievementList(funAchievementNodes[0], ref funAchievements);
        }

        var healthAchievementNodes = xmlDoc.GetElementsByTagName("HealthAchievements");
        if (healthAchievementNodes.Count > 0)
        {
            ReadAchievementList(healthAchievementNodes[0], ref healthAchievements);
        }

        var touchMeAchievementNodes = xmlDoc.GetElementsByTagName("TouchMeAchievements");
        if (touchMeAchievementNodes.Count > 0)
        {
            ReadAchievementList(touchMeAchievementNodes[0], ref touchMeAchievements);
        }

        var weatherAchievementNodes = xmlDoc.GetElementsByTagName("WeatherAchievements");
        if (weatherAchievementNodes.Count > 0)
        {
            ReadAchievementList(weatherAchievementNodes[0], ref weatherAchievements);
        }

        var customizeAchievementNodes = xmlDoc.GetElementsByTagName("CustomizeAchievements");
        if (customizeAchievementNodes.Count > 0)
        {
            ReadAchievementList(customizeAchievementNodes[0], ref customizeAchievements);
        }

        var socialAchievementNodes = xmlDoc.GetElementsByTagName("SocialAchievements");
        if (socialAchievementNodes.Count > 0)
        {
            ReadAchievementList(socialAchievementNodes[0], ref socialAchievements);
        }
    }

    /// <summary>
    /// Each child node of the list becomes one achievement. When two share an ID, the first one
    /// read is kept and later ones are dropped without a warning.
    /// </summary>
    private void ReadAchievementList(XmlNode listNode, ref Dictionary<int, MyAchievement> achievements)
    {
        var achievementNodes = listNode.ChildNodes;
        foreach (XmlNode achievementNode in achievementNodes)
        {
            MyAchievement achievement = ReadAchievement(achievementNode);
            if (!achievements.ContainsKey(achievement.GetID()))
            {
                achievements.Add(achievement.GetID(), achievement);
            }
        }
    }

    private MyAchievement ReadAchievement(XmlNode achievementNode)
    {
        // AchievementParser maps the attributes, conditions and rewards onto a new MyAchievement.
        return AchievementParser.ParseAchievement(achievementNode);
    }

    #endregion

    #region Check Achievements

    // if some special achievement is already completed, silent is set to true
    // so the achievement is not showed again
    public void CheckAchievement(AchievementType achievementType, int targetId, int targetValue, bool silent = false)
    {
        // no achievements for the first 3 minutes!
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            // During the tutorial, reports in every category are dropped, not queued, so that
            // progress is lost rather than applied later.
            return;
        }
        // While the current quest ID is 0, only FrogLife achievements can progress; reports for
        // any other category return here.
        if (TaskQuestController.Instance.GetCurrentQuestID() == 0 && achievementType != AchievementType.FrogLife)
        {
            return;
        }

        // Null only for an enum value that has no case in GetAchievementsByAchievementType; that
        // is logged and the call does nothing.
        Dictionary<int, MyAchievement> achievements = GetAchievementsByAchievementType(achievementType);
        if (achievements == null)
        {
            DebugController.LogWarning("No Achievement List found!");
            return;
        }

        // The whole category is scanned rather than looked up by target ID, so one report can
        // advance or complete several achievements. Achievements already achieved are skipped.
        foreach (MyAchievement achievement in achievements.Values)
        {
            // if achievement is not complete yet, check all conditions
            // and only calc/display the biggest possible achievement
            if (!achievement.IsAchieved())
            {
                // if target id is part of the achievement, update it
                achievement.CheckAchievementConditions(targetId, targetValue, silent);

                // IsAchieved is read again after the check to catch a completion caused by this
                // very call. Only a silent completion, and only the first one, raises the
                // SilentAchievement message.
                if (achievement.IsAchieved() && silent && !silentAchievementAchieved)
                {
                    MessageController.Instance.NewException(GameMessageType.SilentAchievement);
                    silentAchievementAchieved = true;
                }
            }
        }
    }

    /// <summary>
    /// CheckMetaAchievements
    /// ONLY
    /// is called at the begin of each achievement.
    /// if an achievement conditons has a meta condition, these meta condition
    /// are checked to return 0 or 1. So these achievement is checked.
    /// </summary>
    public void CheckMetaAchievements(AchievementType achievementType)
    {
        // No tutorial or quest gate applies here, unlike CheckAchievement.
        Dictionary<int, MyAchievement> achievements = GetAchievementsByAchievementType(achievementType);

        foreach (MyAchievement achievement in achievements.Values)
        {
            foreach (MyAchievementCondition condition in achievement.GetAchievementConditions())
            {
                // only check conditions with Meta condition and which is not achieved yet
                if (condition.GetConditionType() == AchievementConditionType.Meta &&
                    !achievement.IsAchieved())
                {
                    // Runs once for each Meta condition found while the achievement is still
                    // unachieved, passing 0 as both target ID and value.
                    achievement.CheckAchievementConditions(0, 0);
                }
            }
        }
    }

    #endregion

    #region Helper
    /// <summary>
    /// Returns false both for an ID that matches no loaded achievement and for one that is known
    /// but not yet achieved.
    /// </summary>
    public bool IsAchievementWithIdAchieved(int achievementId)
    {
        MyAchievement achievement = GetAchievementById(achievementId);
        if (achievement != null)
        {
            return achievement.IsAchieved();
        }
        return false;
    }

    /// <summary>
    /// The category is chosen from thousand-wide ID blocks starting at 100000. For example, 105003
    /// lies in 105000 to 105999 and is looked up among weather achievements. IDs from 103000 to
    /// 103999, or outside 100000 to 107999, return null without touching any dictionary.
    /// </summary>
    public MyAchievement GetAchievementById(int achievementId)
    {
        if (achievementId >= 100000 && achievementId < 101000)
        {
            return GetAchievementFromDictById(ref frogLifeAchievements, achievementId);

        }
        else if (achievementId >= 101000 && achievementId < 102000)
        {
            return GetAchievementFromDictById(ref funAchievements, achievementId);

        }
        else if (achievementId >= 102000 && achievementId < 103000)
        {
            return GetAchievementFromDictById(ref healthAchievements, achievementId);

        }
        else if (achievementId >= 104000 && achievementId < 105000)
        {
            return GetAchievementFromDictById(ref touchMeAchievements, achievementId);

        }
        else if (achievementId >= 105000 && achievementId < 106000)
        {
            return GetAchievementFromDictById(ref weatherAchievements, achievementId);

        }
        else if (achievementId >= 106000 && achievementId < 107000)
        {
            return GetAchievementFromDictById(ref customizeAchievements, achievementId);
        }
        else if (achievementId >= 107000 && achievementId < 108000)
        {
            return GetAchievementFromDictById(ref socialAchievements, achievementId);
        }
        return null;
    }

    /// <summary>
    /// Counts achieved entries whether or not their reward was collected; the type must map to a
    /// dictionary.
    /// </summary>
    public int GetAmountOfSolvedAchievements(AchievementType achievementType)
    {
        int counter = 0;
        Dictionary<int, MyAchievement> achievements = GetAchievementsByAchievementType(achievementType);
        foreach (MyAchievement achievement in achievements.Values)
        {
            if (achievement.IsAchieved())
            {
                counter++;
            }
        }
        return counter;
    }

    /// <summary>
    /// Formatted as achieved/total: 3 of 12 achieved gives "3/12", and an empty category gives
    /// "0/0".
    /// </summary>
    public string GetProgressOfAchievementType(AchievementType achievementType)
    {
        Dictionary<int, MyAchievement> achievements = GetAchievementsByAchievementType(achievementType);
        int total = achievements.Count;
        int achieved = 0;
        foreach (MyAchievement achievement in achievements.Values)
        {
            if (achievement.IsAchieved())
            {
                achieved++;
            }
        }

        return achieved + "/" + total;
    }

    /// <summary>
    /// Returns null, rather than throwing, when the ID is in the right range but absent from that
    /// category.
    /// </summary>
    private MyAchievement GetAchievementFromDictById(ref Dictionary<int, MyAchievement> dictionary, int achievementId)
    {
        if (dictionary.ContainsKey(achievementId))
        {
            return dictionary[achievementId];
        }
        return null;
    }

    /// <summary>
    /// Sums over every AchievementType enum value, so each value must have a dictionary case in
    /// GetAchievementsByAchievementType.
    /// </summary>
    public int CountOpenAchievementRewards()
    {
        int counter = 0;

        AchievementType[] types = (AchievementType[])Enum.GetValues(typeof(AchievementType));
        foreach (AchievementType a in types)
        {
            counter += CountOpenAchievementRewards(a);
        }

        return counter;
    }

    /// <summary>
    /// Counts achievements that are complete but whose reward has not yet been received.
    /// </summary>
    public int CountOpenAchievementRewards(AchievementType achievementType)
    {
        Dictionary<int, MyAchievement> achievements = GetAchievementsByAchievementType(achievementType);
        int counter = 0;
        foreach (MyAchievement achievement in achievements.Values)
        {
            if (achievement.IsAchieved() && !achievement.IsRewardReceived())
            {
                counter++;
            }
        }

        return counter;
    }

    /// <summary>
    /// Returns the live dictionaries, not copies, so changes a caller makes alter the stored state.
    /// </summary>
    public Dictionary<int, MyAchievement> GetAchievementsByAchievementType(AchievementType achievementType)
    {
        switch (achievementType)
        {
            case AchievementType.FrogLife:
                return frogLifeAchievements;
            case AchievementType.Fun:
                return funAchievements;
            case AchievementType.Health:
                return healthAchievements;
            case AchievementType.TouchMe:
                return touchMeAchievements;
            case AchievementType.Weather:
                return weatherAchievements;
            case AchievementType.Customize:
                return customizeAchievements;
            case AchievementType.Social:
                return socialAchievements;
            default:
                DebugController.Log("No dictionary for " + achievementType.ToString() + " integrated!");
                break;
        }
        return null;
    }

    /// <summary>
    /// Reset to zero before summing, so repeated calls do not accumulate.
    /// </summary>
    private void CalcAchievementPoints()
    {
        achievementPoints = 0;
        achievementPoints += CountAchievementPointsForDictionary(frogLifeAchievements);
        achievementPoints += CountAchievementPointsForDictionary(funAchievements);
        achievementPoints += CountAchievementPointsForDictionary(healthAchievements);
        achievementPoints += CountAchievementPointsForDictionary(touchMeAchievements);
        achievementPoints += CountAchievementPointsForDictionary(weatherAchievements);
        achievementPoints += CountAchievementPointsForDictionary(customizeAchievements);
        achievementPoints += CountAchievementPointsForDictionary(socialAchievements);
    }

    /// <summary>
    /// Only achieved entries count: achieved entries worth 10 and 25 plus an unachieved one worth
    /// 50 give 35.
    /// </summary>
    private int CountAchievementPointsForDictionary(Dictionary<int, MyAchievement> dict)
    {
        int sum = 0;
        foreach (MyAchievement achievement in dict.Values)
        {
            if (achievement.IsAchieved())
            {
                sum += achievement.GetPoints();
            }
        }
        return sum;
    }

    public int GetAchievementPoints()
    {
        // Recalculated before returning, so the value reflects the current achievement state.
        CalcAchievementPoints();
        return achievementPoints;
    }

    public MyAchievement LastReachedAchievement
    {
        get { return lastReachedAchievement; }
        set { lastReachedAchievement = value; }
    }

    /// <summary>
    /// The listed IDs get no offset, 101003 and 101004 are raised by 10.5 on Y, and every other
    /// achievement by 5.5.
    /// </summary>
    public Vector3 GetPositionOffestDependingOnId(MyAchievement achievement)
    {
        if (achievement.GetID() == 106009 ||
            achievement.GetID() == 106010 ||
            achievement.GetID() == 106011 ||
            achievement.GetID() == 106012 ||
            achievement.GetID() == 106013 ||
            achievement.GetID() == 106014 ||
            achievement.GetID() == 106015 ||
            achievement.GetID() == 105003 ||
            achievement.GetID() == 105005 ||
            achievement.GetID() == 105007)
        {
            return Vector3.zero;
        }
        else if (achievement.GetID() == 101003 || achievement.GetID() == 101004)
        {
            return new Vector3(0, 10.5f, 0);
        }
        else
        {
            return new Vector3(0, 5.5f, 0);
        }
    }

    public bool ShowFingerTutorialForFirstAchievement()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return false;
        }
        // True only outside the tutorial, when achievement 100000 is achieved but its reward is
        // still unclaimed.
        MyAchievement achievement = GetAchievementById(100000);
        if (achievement.IsAchieved() && !achievement.IsRewardReceived())
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Saving
    public void SaveValues()
    {
        JSONObject achievements = SaveAllAchievements();
        // All achievement progress lives under the single PlayerPrefs key Achievements.
        PlayerPrefs.SetString("Achievements", achievements.ToString());
    }

    /// <summary>
    /// Entries from all seven categories go into one flat array in category order; loading routes
    /// each entry back by its id field, not by its position.
    /// </summary>
    private JSONObject SaveAllAchievements()
    {
        JSONObject achievements = new JSONObject(JSONObject.Type.ARRAY);
        SaveAchievementOfDictionary(ref frogLifeAchievements, ref achievements);
        SaveAchievementOfDictionary(ref funAchievements, ref achievements);
        SaveAchievementOfDictionary(ref healthAchievements, ref achievements);
        SaveAchievementOfDictionary(ref touchMeAchievements, ref achievements);
        SaveAchievementOfDictionary(ref weatherAchievements, ref achievements);
        SaveAchievementOfDictionary(ref customizeAchievements, ref achievements);
        SaveAchievementOfDictionary(ref socialAchievements, ref achievements);
        return achievements;
    }

    private void SaveAchievementOfDictionary(ref Dictionary<int, MyAchievement> dict, ref JSONObject jsonAchievements)
    {
        foreach (MyAchievement achievement in dict.Values)
        {
            jsonAchievements.Add(achievement.SaveAchievement());
        }
    }

    public void LoadValues(bool afterPause = false)
    {
        // A missing or empty key leaves every achievement at its freshly parsed state.
        string achievementsString = PlayerPrefs.GetString("Achievements", string.Empty);
        if (!string.IsNullOrEmpty(achievementsString))
        {
            JSONObject jsonAchievements = new JSONObject(achievementsString, -2, false, false);
            LoadAchievements(jsonAchievements);
        }
    }

    public void SerializeValues(ref JSONObject json)
    {
        // Copies the saved string, URL-escaped, so it reflects the last SaveValues and not unsaved
        // in-memory progress.
        json.AddField("Achievements", WWW.EscapeURL(PlayerPrefs.GetString("Achievements", string.Empty)));
    }

    public void DeserializeValues(JSONObject json)
    {
        // Only the PlayerPrefs string is replaced; in-memory achievements change once LoadValues
        // runs afterwards.
        if (json.HasField("Achievements"))
            PlayerPrefs.SetString("Achievements", WWW.UnEscapeURL(json.GetField("Achievements").str));
    }


    public void LoadAchievements(JSONObject jsonObject)
    {
        string achievementsString = PlayerPrefs.GetString("Achievements");
        if (!string.IsNullOrEmpty(achievementsString))
        {
            JSONObject jsonAchievements = new JSONObject(achievementsString, -2, false, false);
            // Entries are applied in stored order, so the last achieved entry in that order ends
            // up in lastReachedAchievement.
            for (int i = 0; i < jsonAchievements.list.Count; i++)
            {
                LoadAchievement(jsonAchievements.list[i]);
            }
        }
    }

    private void LoadAchievement(JSONObject jsonAchievement)
    {
        if (jsonAchievement == null)
        {
            return;
        }

        JSONObject idJson = jsonAchievement.GetField("id");
        if (idJson != null)
        {
            // The numeric id is truncated to int and routed through GetAchievementById's ranges;
            // an id with no loaded achievement is logged and skipped.
            int id = (int) idJson.n;

            MyAchievement achievement = GetAchievementById(id);
            if (achievement != null)
            {
                achievement.LoadAchievement(jsonAchievement);

                if (achievement.IsAchieved())
                {
                    lastReachedAchievement = achievement;
                }
            }
            else
            {
                DebugController.LogWarning("Achievement with id:" + id + " not found!");
            }
        }
    }

    #endregion
}
