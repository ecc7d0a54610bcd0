/*
 * Schedules Android local notifications through EtceteraAndroid based on the current game state.
 * SetNotifications cancels the IDs scheduled last time and collects MyLocalNotification entries:
 * one daily reminder picked from a priority chain, a coin-dependent one two days out, a run of
 * return reminders, and task, evolution and sleep timers. It then sorts the entries by fire time
 * and schedules them, keeping the returned IDs. getNextFreeDateTime spreads fire times using
 * lastNotificationFireTime and lastFireTimeInNotifiList, which carry over from call to call, so
 * the order of its calls changes the results. LoadValues and SaveValues keep the last fire time
 * and the IDs as JSON in PlayerPrefs.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class NotificationController : MonoBehaviour, ISaveController {

    const string NotifiSound = "notifi_sound_02.m4a";

    /// <summary>
    /// When false, SetNotifications returns before anything is cancelled or scheduled.
    /// LoadJSONNotificationsObject can overwrite this value.
    /// </summary>
    private bool notificationActive = true;
    public bool NotificationActive
    {
        get { return notificationActive; }
        set { notificationActive = value; }
    }

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static NotificationController Instance;

    /// <summary>
    /// Task, need and daytime notifications are added only when their computed delay in minutes is
    /// strictly greater than this value.
    /// </summary>
    public int MinimumNotitificationTriggerTimeInMinutes;
    /// <summary>
    /// When false, GetNextIosBadgeNumber returns -10 for every notification.
    /// </summary>
    public bool DisplayAppBadget = false;

    private GameObject playerController;
    private string frogName;
    /// <summary>
    /// Scratch value reused to pick a message variant; with Random.Range(1, 3) it is 1 or 2, and
    /// with Random.Range(1, 4) it is 1 to 3.
    /// </summary>
    private int randomNotificationIndex = 0;
    /// <summary>
    /// Reference point for the spacing rules in getNextFreeDateTime. It starts 24 hours in the past
    /// and is persisted by SaveValues and LoadValues.
    /// </summary>
    private DateTime lastNotificationFireTime;
    private DateTime currentFireTime;
    /// <summary>
    /// -10 means no badge has been handed out in the current pass, so the next call to
    /// GetNextIosBadgeNumber starts again at 1.
    /// </summary>
    private int currentIosBadgeNumber = -10;
    /// <summary>
    /// Holds the result of the latest getNextFreeDateTime call. It starts at 1970, so its date
    /// cannot match on the first call.
    /// </summary>
    private DateTime lastFireTimeInNotifiList = new DateTime(1970, 1, 1);

    /// <summary>
    /// IDs returned by scheduleNotification. SetNotifications cancels and clears them before
    /// scheduling again, and SaveValues writes them out.
    /// </summary>
    private List<int> scheduledAndroidNotifications = new List<int>();
    private static bool consoleDebug = false;
    
    // TEST
    public bool EnableOneMinuteTestNotification;
    /// <summary>
    /// Set from outside together with AchievementName. It only takes effect when the daily-bonus,
    /// level-reward and one-open-task branches in SetNotifications do not apply.
    /// </summary>
    public bool AchievementIsAlmostComplete = false;
    public string AchievementName;
    public bool OpenedFromLocalNotification = false;
    
    private EffectType needUpgradeEffectType = EffectType.None;
    
    /// <summary>
    /// The integer value of each type is passed to scheduleNotification as its last argument, and
    /// CancelAllPendingNotifications also cancels every value by that number. Renumbering changes
    /// which pending notifications get cancelled.
    /// </summary>
    private enum NotificationTyp
    {
        None = 0,
        DayTimeTask = 1,
        NeedTimeTask = 2,
        SoftgateTaskExpired = 3,
        TimebreakerExpired = 4,
        DailyBonusCanGet = 5,
        NextLevelRewardApproach = 6,
        OneOpenTask = 7,
        AchievementAlmostComplete = 8,
        BonusBoostNotReachedToday = 9,
        NoNotificationWasTriggered = 10,
        LessThanHundredCoins = 11,
        MoreThanHundredCoins = 12,
        MoreThan2DaysAway = 13,
        NeedUpgradeCompleted = 14,
        EvolutionCompleted = 15,
        NotSleepingWith0PercentEnergy = 16,
        GainedEnoughXpDuringSleepToLevelUp = 17
    }
    
    private void Awake()
    {
        Instance = this;
        // Starting 24 hours back keeps the first getNextFreeDateTime call out of the 12-hour
        // window, so it is not pushed back a day.
        lastNotificationFireTime = DateTime.Now.AddHours(-24);
        currentFireTime = DateTime.Now;
    }
    
    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled controller does not keep handling
        // received notifications.
        EtceteraAndroidManager.notificationReceivedEvent += OnAndroidLocalNotificationReceidedEvent;
    }
    
    private void OnDisable()
    {
        EtceteraAndroidManager.notificationReceivedEvent -= OnAndroidLocalNotificationReceidedEvent;
    }

    public static void CancelAllPendingNotifications()
    {
        DebugController.Log(">>> Cancel all pendding Notifications <<<");
        EtceteraAndroid.cancelAllNotifications();
    }

    /// <summary>
    /// A null or empty list returns before anything is cancelled, including the cancel-all call.
    /// Otherwise the method cancels each stored ID, then all notifications, then every
    /// NotificationTyp number.
    /// </summary>
    public static void CancelAllPendingNotifications(List<int> scheduledAndoridNotificationsIds)
    {
        if (scheduledAndoridNotificationsIds == null)
        {
            if (consoleDebug)
            {
                GuiTextDebug.Debug("CancelAllNotifications(): scheduledAndoridNotificationsIds is null!");
            }
            return;
        }
        
        if (scheduledAndoridNotificationsIds.Count == 0)
        {
            if (consoleDebug)
            {
                GuiTextDebug.Debug("CancelAllNotifications(): No Notifications to cancel!");
            }
            return;
        }

        if (consoleDebug)
        {
            GuiTextDebug.Debug("CancelAllNotifications(): cancel " + scheduledAndoridNotificationsIds.Count + " Android notifications!");
        }
        
        foreach (int id in scheduledAndoridNotificationsIds)
        {
            EtceteraAndroid.cancelNotification(id);
        }
        
        EtceteraAndroid.cancelAllNotifications();
        
        // Enum.GetValues includes None, so ID 0 is cancelled as well.
        foreach (NotificationTyp value in Enum.GetValues(typeof(NotificationTyp)))
        {
            EtceteraAndroid.cancelNotification((int)value);
        }
    }
    
    /// <summary>
    /// Reads a "notifications" array of numeric IDs and cancels them, then applies
    /// "notification_active" if present. An exception while reading the array is logged, and the
    /// active flag is still read afterwards.
    /// </summary>
    public void LoadJSONNotificationsObject(JSONObject jsonObject)
    {
        if (jsonObject == null)
        {
            return;
        }
        
        JSONObject notificationsField = jsonObject.GetField("notifications");
        if (notificationsField != null)
        {
            try
            {
                if (notificationsField.list.Count > 0)
                {
                    List<int> notificationIDs = new List<int>();
                    for (int i = 0; i < notificationsField.list.Count; i++)
                    {
                        JSONObject notificationIDField = notificationsField.list[i];
                        // The numeric field is cast to int, which drops any fractional part.
                        int id = (int)notificationIDField.n;
                        notificationIDs.Add(id);
                    }

                    NotificationController.CancelAllPendingNotifications(notificationIDs);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("Notifications: " + exception.Message);
            }
        }
        
        JSONObject notificationActive = jsonObject.GetField("notification_active");
        if (notificationActive != null)
        {
            NotificationActive = notificationActive.b;
        }
    }

    public void SetNotifications()
    {
        if (!notificationActive)
        {
            if (consoleDebug)
            {
                GuiTextDebug.Debug("Notifications are disabled");
            }
            return;
        }

        frogName = PlayerPrefs.GetString("Frogname", "Froggy");
        // Resetting the counter makes badge numbers restart at 1 on every scheduling pass.
        currentIosBadgeNumber = -10;
        List<MyLocalNotification> localNotifications = new List<MyLocalNotification>();
        Quest currentQuest = TaskQuestController.Instance.GetCurrentQuest();
        needUpgradeEffectType = EffectType.None;
        // Cancelling has to happen before Clear, because the list holds the only copy of last
        // pass's IDs.
        CancelAllPendingNotifications(scheduledAndroidNotifications);
        scheduledAndroidNotifications.Clear();
        
        List<Task> currentTasks;
        bool isInFreeTasks = false;
        // With no active quest, the helpers get the day-time task list and isInFreeTasks = true,
        // so they count that list instead of quest totals.
        if (currentQuest != null)
        {
            currentTasks = TaskQuestController.Instance.GetCurrentQuest().GetQuestTasks();
        }
        else
        {
            currentTasks = TaskQuestController.Instance.GetTasksForCurrentDayTime();
            isInFreeTasks = true;
        }
        // These are the rewards for the level after the current one. The level-reward branch uses
        // only the first entry.
        List<Reward> rewards = ItemController.Instance.GetRewardItemsForLevelUp(LevelController.Instance.GetCurrentLevel()+1);
        string notificationMessage = string.Empty; 

        if (EnableOneMinuteTestNotification)
        {
            localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime(1), Message = GetNotificationLocalizedText("Notification.Test")});
        }

        // Only the first condition that holds in this if/else chain adds a notification. The daily
        // bonus takes priority over the level reward, one open task, the almost-complete
        // achievement and the bonus boost.
        if (DailyBonusController.Instance.CanGetDailyBonus() == true)
        {
            randomNotificationIndex = UnityEngine.Random.Range( 1, 3);
            // Example: at 15:00, GetMinutesToTimeOfDay(17, 30) returns 150 + 1440 = 1590, which
            // aims for 17:30 the next day before the spacing rules are applied.
            currentFireTime = getNextFreeDateTime(GetMinutesToTimeOfDay(17,30));
            localNotifications.Add(new MyLocalNotification() { FireTime = currentFireTime, Message = GetNotificationLocalizedText("Notification.DailyBonus.Var" + randomNotificationIndex), NotificationTyp = NotificationTyp.DailyBonusCanGet });
        }

        else if (IsEnoughtXPForNextLevel(currentQuest, currentTasks, isInFreeTasks) == true && rewards.Count > 0)
        {
            string itemName = ItemController.Instance.GetItemByID(rewards[0].GetRewardValue()).ItemName;
            notificationMessage = GetNotificationLocalizedText("Notification.LevelReward");
            notificationMessage = notificationMessage.Replace("<ItemName>", Localization.Get(itemName));
            currentFireTime = getNextFreeDateTime(30);
            localNotifications.Add(new MyLocalNotification() { FireTime = currentFireTime, Message = notificationMessage, NotificationTyp = NotificationTyp.NextLevelRewardApproach });
        }
        else if (GetNumberOfOpenTasks(currentQuest, currentTasks, isInFreeTasks) == 1)
        {
            randomNotificationIndex = UnityEngine.Random.Range(1, 3);
            currentFireTime = getNextFreeDateTime(30);
            localNotifications.Add(new MyLocalNotification() { FireTime = currentFireTime, Message = GetNotificationLocalizedText("Notification.OneOpenTask.Var" + randomNotificationIndex), NotificationTyp = NotificationTyp.OneOpenTask });
        }
        else if (AchievementIsAlmostComplete)
        {
            notificationMessage = GetNotificationLocalizedText("Notification.AchievementAlmostComplete");
            notificationMessage = notificationMessage.Replace("<AchievementName>", AchievementName);
            currentFireTime = getNextFreeDateTime(GetMinutesToTimeOfDay(17,30));
            localNotifications.Add(new MyLocalNotification() { FireTime = currentFireTime, Message = notificationMessage, NotificationTyp = NotificationTyp.AchievementAlmostComplete });
        }
        else if (!BonusBoostController.Instance.WasBonusBoostReachedToday())
        {
            currentFireTime = getNextFreeDateTime(GetMinutesToTimeOfDay(17, 30));
            localNotifications.Add(new MyLocalNotification() { FireTime = currentFireTime, Message = GetNotificationLocalizedText("Notification.BonusBoostNotReachedToday"), NotificationTyp = NotificationTyp.BonusBoostNotReachedToday });
        }
        else
        {
            // Random.Range(1, 3) yields 1 or 2, so one of the two cases below always sets the
            // message.
            randomNotificationIndex = UnityEngine.Random.Range(1, 3);
            currentFireTime = getNextFreeDateTime(GetMinutesToTimeOfDay(17,30));
            
            switch (randomNotificationIndex)
            {
                case 1:
                    notificationMessage = GetNotificationLocalizedText("Notification.WeatherProtection");
                    break;
                case 2:
                    notificationMessage = GetNotificationLocalizedText("Notification.CurrentLevel");
                    notificationMessage = notificationMessage.Replace("<Level>", LevelController.Instance.GetCurrentLevel().ToString());
                    break;
            }

            localNotifications.Add(new MyLocalNotification() { FireTime = currentFireTime, Message = notificationMessage, NotificationTyp = NotificationTyp.NoNotificationWasTriggered});
        }

        // This only advances the reference when it lies in the past. Every later
        // getNextFreeDateTime call in this pass is then held back to no earlier than the daily
        // reminder's time.
        if (lastNotificationFireTime < DateTime.Now)
        {
            lastNotificationFireTime = currentFireTime;
        }

        // Random.Range(1, 4) yields 1 to 3, matching the three cases. The day argument 2 targets
        // 17:30 two days ahead.
        if (Player.Instance.GetCoins() < 100)
        {
            randomNotificationIndex = UnityEngine.Random.Range(1, 4);
            
            switch (randomNotificationIndex)
            {
                case 1:
                    notificationMessage = GetNotificationLocalizedText("Notification.FreeCoinsOffers");
                    break;
                case 2:
                    notificationMessage = GetNotificationLocalizedText("Notification.EarnWithAchievements");
                    break;
                case 3:
                    notificationMessage = GetNotificationLocalizedText("Notification.EarnWithQuests");
                    break;
            }
            
            localNotifications.Add(new MyLocalNotification() { FireTime =  getNextFreeDateTime(GetMinutesToTimeOfDay(17,30,2)), Message = notificationMessage, NotificationTyp = NotificationTyp.LessThanHundredCoins});
        }
        else
        {
            randomNotificationIndex = UnityEngine.Random.Range(1, 4);
            
            switch (randomNotificationIndex)
            {
                case 1:
                    notificationMessage = GetNotificationLocalizedText("Notification.CurrentLevel");
                    notificationMessage = notificationMessage.Replace("<Level>", LevelController.Instance.GetCurrentLevel().ToString());
                    break;
                case 2:
                    notificationMessage = GetNotificationLocalizedText("Notification.XPToNextLevel");
                    notificationMessage = notificationMessage.Replace("<XP>", LevelController.Instance.GetRequiredXpForLevel().ToString());
                    notificationMessage = notificationMessage.Replace("<Level>", (LevelController.Instance.GetCurrentLevel() + 1).ToString());
                    break;
                case 3:
                    notificationMessage = GetNotificationLocalizedText("Notification.DailyBonus.Var1");
                    break;
            }
            
            localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime(GetMinutesToTimeOfDay(17,30,2)), Message = notificationMessage, NotificationTyp = NotificationTyp.MoreThanHundredCoins});
        }
        
        // i takes the values 5, 7, …, 21, which adds nine reminders aimed at 17:30 on every second
        // day from day 5 to day 21.
        for (int i = 5; i < 22; i+=2)
        {
            randomNotificationIndex = UnityEngine.Random.Range(1, 4);
            localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime(GetMinutesToTimeOfDay(17,30,i)), Message = GetNotificationLocalizedText("Notification.MoreThan2DaysAway.Var" + randomNotificationIndex), NotificationTyp = NotificationTyp.MoreThan2DaysAway});           
        }

        // Per-task notifications are built only for an active quest, and only for its unfinished
        // tasks.
        if (currentQuest != null)
        {
            foreach (Task task in currentQuest.GetQuestTasks())
            {
                if (task.IsDone() == true)
                {
                    continue;
                }
			
			
                if (task.GetTaskType() == TaskType.Daytime)
                {
                    // Passing true as the second argument skips the 12-hour, not-before-last and
                    // same-date rules; only the night window still applies.
                    int timeInMinutes = DaytimeController.Instance.GetTimeTillNotificationInMinutes((Enums.DayTime)task.GetTaskCondition().GetTargetId());
                    if (timeInMinutes > MinimumNotitificationTriggerTimeInMinutes)
                    {
                        randomNotificationIndex = UnityEngine.Random.Range(1, 3);
                        localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime(timeInMinutes, true), Message = GetNotificationLocalizedText("Notification.DayTimeTask.Var" + randomNotificationIndex), NotificationTyp = NotificationTyp.DayTimeTask });
                    }
                }

                if (task.GetSoftgateMinutes() > 0)
                {
                    // Minutes left = softgate length minus minutes elapsed since the task started.
                    // For example, 120 − 45 = 75.
                    int timeLeftInMinutes = task.GetSoftgateMinutes() - (int)DateTime.Now.Subtract(task.GetStartDateTime()).TotalMinutes;
                    if (timeLeftInMinutes > MinimumNotitificationTriggerTimeInMinutes)
                    {
                        localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime(timeLeftInMinutes, true), Message = GetNotificationLocalizedText("Notification.SoftgateTaskExpired"), NotificationTyp = NotificationTyp.SoftgateTaskExpired });
                    }
                }

                // For lower-than-target need tasks, a delay is computed only when the need is
                // still above the target. Otherwise timeInMinutes stays 0 and is dropped unless
                // the minimum is negative.
                if (task.GetTaskType() == TaskType.Needs && task.GetTaskCondition().GetTaskConditionType() == TaskConditionType.ValueLower)
                {
                    int timeInMinutes = 0;
                    switch ((EffectType)task.GetTaskCondition().GetTargetId())
                    {
                        case EffectType.Hunger:
                            if (NeedController.Instance.GetHungerPercentage() > task.GetTaskCondition().GetTargetValue())
                            {
                                timeInMinutes = GetMinutesTillHunger(task.GetTaskCondition().GetTargetValue());
                            }
                            break;
                        case EffectType.Fun:
                            if (NeedController.Instance.GetFunPercentage() > task.GetTaskCondition().GetTargetValue())
                            {
                                timeInMinutes = GetMinutesTillFun(task.GetTaskCondition().GetTargetValue());
                            }
                            break;
                        case EffectType.Hygiene:
                            if (NeedController.Instance.GetHygienePercentage() > task.GetTaskCondition().GetTargetValue())
                            {
                                timeInMinutes = GetMinutesTillHygiene(task.GetTaskCondition().GetTargetValue());
                            }
                            break;
                        case EffectType.Mood:
                            if (NeedController.Instance.GetMood() > task.GetTaskCondition().GetTargetValue())
                            {
                                timeInMinutes = GetMinutesTillMood(task.GetTaskCondition().GetTargetValue());
                            }
                            break;
                    }

                    if (timeInMinutes > MinimumNotitificationTriggerTimeInMinutes)
                    {
                        randomNotificationIndex = UnityEngine.Random.Range(1, 3);
                        localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime(timeInMinutes, true), Message = GetNotificationLocalizedText("Notification.NeedTimeTask.Var" + randomNotificationIndex), NotificationTyp = NotificationTyp.NeedTimeTask });
                    }
                }
            }
        }

        if (LevelController.Instance.InEvolution())
        {
            DateTime evolutionStartTime = LevelController.Instance.GetEvolutionStartTime();
            int levelDuration = LevelController.Instance.GetEvolutionDuration();
            // remaining is in seconds: the duration in minutes × 60, minus the seconds already
            // elapsed. Adding 300 and dividing by 60 adds five minutes, and the integer division
            // truncates. For example, 60 min with 1800 s elapsed gives (1800 + 300) / 60 = 35.
            int remaining = levelDuration * 60 - (int)DateTime.Now.Subtract(evolutionStartTime).TotalSeconds;

            localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime((remaining + 300) / 60, true), Message = GetNotificationLocalizedText("Notification.EvolutionCompleted"), NotificationTyp = NotificationTyp.EvolutionCompleted });
        }

        if (TimebreakerController.Instance.IsInTimebreaker && SleepController.Instance.IsSleeping == true)
        {
            localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime((TimebreakerController.Instance.GetSecondsTillVitalityRefreshed() + 300) / 60, true), Message = GetNotificationLocalizedText("Notification.Timebreaker"), NotificationTyp = NotificationTyp.TimebreakerExpired });
        }

        if (TimebreakerController.Instance.IsInTimebreaker)
        {
            if (SleepController.Instance.IsSleeping == false)
            {
                // DateTime.Now bypasses getNextFreeDateTime, so the night window is not applied
                // and the delay computed when scheduling is zero or slightly negative.
                localNotifications.Add(new MyLocalNotification() { FireTime = DateTime.Now, Message = GetNotificationLocalizedText("Notification.NotSleepingWith0PercentEnergy"), NotificationTyp = NotificationTyp.NotSleepingWith0PercentEnergy });
            }
            else
            {
                int requiredXpToReachNextLevel = LevelController.Instance.GetRemainingXpRequieredForLevelUp();
                float xpGainPerMinut = TimebreakerController.Instance.XpGainPerMinuteSleeping;
                // Example: 250 XP still needed at 10 XP per minute gives 25 + 1 = 26 minutes. This
                // call passes no second argument, so all spacing rules apply.
                int estimatedMinutes = Mathf.RoundToInt(requiredXpToReachNextLevel / xpGainPerMinut) + 1;
                
                localNotifications.Add(new MyLocalNotification() { FireTime = getNextFreeDateTime(estimatedMinutes), Message = GetNotificationLocalizedText("Notification.XpAmountForLevelUpReached"), NotificationTyp = NotificationTyp.GainedEnoughXpDuringSleepToLevelUp});
            }
        }

        //1. Sortiere von früheste bis letzte Notification
        if (localNotifications.Count > 1)
        {
            // Sorting by fire time before the loop means badge numbers, which are handed out in
            // loop order, rise with fire time.
            localNotifications = SortMyLocalNotificationAscending(localNotifications);
        }

        //2. CreateNotification
        foreach (MyLocalNotification localNotification in localNotifications)
        {
            CreateLocalNotification(localNotification.FireTime, localNotification.Message, localNotification.NotificationTyp, GetNextIosBadgeNumber());
        }
        
        localNotifications.Clear();
    }
    
    /// <summary>
    /// Minutes are counted from now plus one; for example, 14:00 with an offset of 30 gives 14:31.
    /// Unless dayIndependently is set, the result moves a day when the reference is under 12 hours
    /// old, is raised to the reference when earlier, and moves another day when it shares a date
    /// with the previous result. Every call overwrites lastFireTimeInNotifiList, so the order of
    /// calls in SetNotifications shapes each date.
    /// </summary>
    private DateTime getNextFreeDateTime(int offsetInMinutes, bool dayIndependently = false)
    {
        DateTime res = DateTime.Now.AddMinutes(offsetInMinutes + 1);
        double timeBetweenLastNotification = DateTime.Now.Subtract(lastNotificationFireTime).TotalHours;

        //Do not trigger two notification in less than 12 hours
        if (timeBetweenLastNotification < 12 && timeBetweenLastNotification >= 0 && !dayIndependently)
        {
            res = res.AddHours(24);
        }

        //Do not trigger notification before the last one
        if (res < lastNotificationFireTime && !dayIndependently)
        {
            res = lastNotificationFireTime;
        }

        // This keeps spaced notifications on separate calendar dates, which is why consecutive
        // calls tend to land on consecutive days.
        if (lastFireTimeInNotifiList.Date == res.Date && !dayIndependently)
        {
            res = res.AddHours(24);
        }

        //Do not trigger notification between 10pm and 8am
        int hoursToFix;
        // Example: 22:40 plus 7 hours gives 05:40 the next day, and the check below then moves it
        // to 08:40. 23:10 plus 8 hours gives 07:10, which becomes 08:10.
        if (res.Hour > 21)
        {
            hoursToFix = res.Hour - 23 + 8;
            res = res.AddHours(hoursToFix);
        }
        // Early-morning times move to 8 o'clock the same day with the minutes kept. For example,
        // 03:15 becomes 08:15.
        if (res.Hour < 8)
        {
            hoursToFix = 8 - res.Hour;
            res = res.AddHours(hoursToFix);
        }

        lastFireTimeInNotifiList = res;
        return res;
    }
    
    /// <summary>
    /// Returns the signed minute difference between the target time of day and now, plus day ×
    /// 1440. For example, at 19:00 with 17:30 and day 1 it returns −90 + 1440 = 1350, which is
    /// 17:30 tomorrow.
    /// </summary>
    private int GetMinutesToTimeOfDay(int hours, int minutes, int day = 1)
    {
        TimeSpan wantedTimeSpan = new TimeSpan(hours, minutes, 0);
        TimeSpan now = DateTime.Now.TimeOfDay;

        TimeSpan estimatedMinutes = wantedTimeSpan - now;

        int result;
        if (wantedTimeSpan.TotalMinutes <= now.TotalMinutes + 120 || wantedTimeSpan.TotalMinutes > now.TotalMinutes)
        {
            result = (int)estimatedMinutes.TotalMinutes + day * 1440;
        }
        else
        {
            result = (int)estimatedMinutes.TotalMinutes + (day - 1) * 1440;
        }

        return result;
    }
    
    /// <summary>
    /// Requires a non-null quest whenever isInFreeTasks is false. questXP is the value of the last
    /// XP reward on the quest. Any unfinished task whose XP reward plus current XP (and questXP in
    /// quest mode) reaches the requirement makes the result true. For example, 80 + 15 + 10 = 105 ≥
    /// 100.
    /// </summary>
    private bool IsEnoughtXPForNextLevel(Quest quest, List<Task> tasks, bool isInFreeTasks)
    {
        int currentXP = 0;
        int questXP = 0;
        bool res = false;
        bool allTasksDone = true;

        if (!isInFreeTasks)
        {
            //calculate needed xp
            foreach (Reward reward in quest.GetQuestRewards())
            {
                if (reward.GetRewardType() == RewardType.XP)
                {
                    questXP = reward.GetRewardValue();
                }
            }
        }

        foreach (Task task in tasks)
        {
            if (task.IsDone() == true)
            {
                continue;
            }
            
            allTasksDone = false;

            foreach (Reward reward in task.GetRewards())
            {
                if (reward.GetRewardType() == RewardType.XP)
                {
                    if (!isInFreeTasks)
                    {
                        currentXP = LevelController.Instance.GetCurrentXp() + reward.GetRewardValue() + questXP;
                    }
                    else
                    {
                        currentXP = LevelController.Instance.GetCurrentXp() + reward.GetRewardValue();
                    }
                    if (currentXP >= LevelController.Instance.GetRequiredXpForLevel() && !res)
                    {
                        res = true;
                    }
                }
            }
        }
        
        // When every task is done, only the quest reward is added to the current XP.
        if (allTasksDone)
        {
            currentXP = LevelController.Instance.GetCurrentXp() + questXP;
        }

        // This final check uses the XP value from the last task examined. If unfinished tasks
        // exist but none carries an XP reward, currentXP stays 0.
        if (currentXP >= LevelController.Instance.GetRequiredXpForLevel())
        {
            res = true;
        }
        return res;
    }
    
    /// <summary>
    /// Returns total minus solved. Quest mode uses the quest's own counts, and free-task mode
    /// counts the unfinished entries in currentTasks.
    /// </summary>
    private int GetNumberOfOpenTasks(Quest quest, List<Task> currentTasks, bool isInFreeTasks)
    {
        int questTasks = 0;
        int questSolvedTasks = 0;
        if (!isInFreeTasks)
        {
            questTasks = quest.GetTaskCount();
            questSolvedTasks = quest.GetSolvedTasksCount();
    }
        else
        {
            questTasks = currentTasks.Count;
            foreach (Task task in currentTasks)
            {
                if (task.IsDone())
                {
                    questSolvedTasks++;
                }
            }
        }
        
        return (questTasks - questSolvedTasks);
    }

    private static List<MyLocalNotification> SortMyLocalNotificationAscending(List<MyLocalNotification> list)
    {
        // Sorts the given list in place and returns that same instance.
        list.Sort((a, b) => a.FireTime.CompareTo(b.FireTime));
        return list;
    }

    /// <summary>
    /// Returns -10 when badges are disabled. Otherwise it returns 1 on the first call after
    /// SetNotifications resets the counter, then 2, 3 and so on.
    /// </summary>
    private int GetNextIosBadgeNumber()
    {
        if (!DisplayAppBadget)
        {
            return -10;
        }
        
        if (currentIosBadgeNumber <= -10)
        {
            currentIosBadgeNumber = 1;
            return currentIosBadgeNumber;
        }
        return currentIosBadgeNumber += 1;
    }

    /// <summary>
    /// The badge number only appears in the debug text; scheduling goes through the Android path
    /// alone.
    /// </summary>
    private void CreateLocalNotification(DateTime fireDate, string message, NotificationTyp notifiTyp, int iOSBadgeNumber)
    {
        if (consoleDebug)
        {
            GuiTextDebug.Debug("Try to create Notification with text: ''" + message + "'' at " + fireDate + " with iOOBadgeNumber " + iOSBadgeNumber);
        }

        CreateAndroidLocalNotification(fireDate, message, notifiTyp);
    }
    
    private void CreateAndroidLocalNotification(DateTime fireDate, string subtitle, NotificationTyp notifiTyp)
    {
        
        // The delay is counted in whole seconds from now, truncated, so a fire time in the past
        // gives zero or a negative value.
        long totalSeconds = (long)fireDate.Subtract(DateTime.Now).TotalSeconds;

        string contentTitle = "Hi Frog!";
        string tickerText = subtitle;
        string notifiTypToString = notifiTyp.ToString();
        // The returned ID is kept so the next pass or LoadValues can cancel this notification.
        int id = EtceteraAndroid.scheduleNotification(totalSeconds, contentTitle, subtitle, tickerText, notifiTypToString, (int)notifiTyp);
        scheduledAndroidNotifications.Add(id);
    }
    
    /// <summary>
    /// NeedController's float minute estimate is truncated to int, so fractional minutes are lost.
    /// </summary>
    private int GetMinutesTillMood(float targetMood)
    {
        return (int)NeedController.Instance.GetMinutesTillMood(targetMood);
    }

    private int GetMinutesTillHunger(float targetHunger)
    {
        return (int)NeedController.Instance.GetMinutesTillEffect(EffectType.Hunger, targetHunger);
    }

    private int GetMinutesTillHygiene(float targetHygiene)
    {
        return (int)NeedController.Instance.GetMinutesTillEffect(EffectType.Hygiene, targetHygiene);
    }

    private int GetMinutesTillFun(float targetFun)
    {
        return (int)NeedController.Instance.GetMinutesTillEffect(EffectType.Fun, targetFun);
    }

    /// <summary>
    /// frogName is read from PlayerPrefs at the start of SetNotifications, so substitution uses the
    /// name current for that pass.
    /// </summary>
    private string GetNotificationLocalizedText(string key)
    {
        string result = Localization.Get(key);
        return result.Replace("<Frogname>", frogName);
    }
    
    /// <summary>
    /// Registered in OnEnable. It marks that the app was opened from a local notification and sends
    /// an analytics event.
    /// </summary>
    private void OnAndroidLocalNotificationReceidedEvent(string signature)
    {
        OpenedFromLocalNotification = true;
        Analytics.LogEvent("LocalNotification", "Opened", new[] {"OS:Android"}, true, null);
    }
    
    private void OnIOSLocalNotificationReceidedEvent(System.Collections.IDictionary signature)
    {
        OpenedFromLocalNotification = true;
        Analytics.LogEvent("LocalNotification", "Opened", new[] { "OS:iOS" }, true, null);
    }
    
    /// <summary>
    /// A pending entry collected during SetNotifications and sorted by FireTime before it is
    /// scheduled.
    /// </summary>
    private class MyLocalNotification
    {
        public DateTime FireTime;
        public string Message;
        public NotificationTyp NotificationTyp = NotificationTyp.None;
    }

    /// <summary>
    /// If the "scheduled_notifications" PlayerPrefs key holds a value, everything is cancelled and
    /// the key is removed. The method then restores the last fire time and the stored IDs from the
    /// "Notifications" JSON and cancels those IDs. A missing "NotificationIDs" field returns before
    /// that final cancel.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
        string oldNotifications = PlayerPrefs.GetString("scheduled_notifications");

        if (!string.IsNullOrEmpty(oldNotifications))
        {
            CancelAllPendingNotifications();
            PlayerPrefs.DeleteKey("scheduled_notifications");
        }

        if (scheduledAndroidNotifications == null)
        {
            scheduledAndroidNotifications = new List<int>();
        }

        string raw = PlayerPrefs.GetString("Notifications", string.Empty);
        if (!string.IsNullOrEmpty(raw))
        {
            JSONObject notifications = new JSONObject(raw);

            JSONObject lastNotificationFieldNode = notifications.GetField("LastNotificationFireTime");
            if (lastNotificationFieldNode != null)
            {
                lastNotificationFireTime = Helpers.TimeFromUnixTimestamp((int)lastNotificationFieldNode.n);
            }

            JSONObject notificationIDsFieldNode = notifications.GetField("NotificationIDs");
            if (notificationIDsFieldNode == null)
            {
                return;
            }

            for (int i = 0; i < notificationIDsFieldNode.list.Count; i++)
            {
                JSONObject notificationIDFieldNode = notificationIDsFieldNode.list[i];

                try
                {
                    // SaveValues writes IDs as strings, which is why parsing uses the str field.
                    scheduledAndroidNotifications.Add(int.Parse(notificationIDFieldNode.str));
                }
                catch (Exception exp)
                {
                    DebugController.Log(exp.ToString());
                    
                    // When parsing fails, the numeric value is used instead, and IDs from
                    // notificationID − 250 up to notificationID + 249 are cancelled.
                    int notificationID = (int)notificationIDFieldNode.n;
                    for (int cancelIndex = notificationID - 250; cancelIndex < notificationID + 250; cancelIndex++)
                    {
                        EtceteraAndroid.cancelNotification(cancelIndex);
                    }
                }
            }
        }

        // The list is not cleared here, so these IDs are cancelled again at the start of the next
        // SetNotifications.
        CancelAllPendingNotifications(scheduledAndroidNotifications);
    }

    public void SaveValues()
    {
        JSONObject notifications = new JSONObject(JSONObject.Type.OBJECT);

        // The fire time is stored as a Unix timestamp and read back with
        // Helpers.TimeFromUnixTimestamp in LoadValues.
        notifications.AddField("LastNotificationFireTime", Helpers.UnixTimestampFromDateTime(lastNotificationFireTime));

        JSONObject notificationIDsFieldNode = new JSONObject(JSONObject.Type.ARRAY);
        foreach (int notificationID in scheduledAndroidNotifications)
        {
            notificationIDsFieldNode.Add(notificationID.ToString());
        }
        notifications.AddField("NotificationIDs", notificationIDsFieldNode);

        PlayerPrefs.SetString("Notifications", notifications.ToString());
    }

    /// <summary>
    /// Copies the saved PlayerPrefs JSON, URL-escaped, under the "Notifications" key.
    /// </summary>
    public void SerializeValues(ref JSONObject json)
    {
        json.AddField("Notifications", WWW.EscapeURL(PlayerPrefs.GetString("Notifications", string.Empty)));
    }

    /// <summary>
    /// Writes the unescaped text back to PlayerPrefs; it takes effect on the next LoadValues.
    /// </summary>
    public void DeserializeValues(JSONObject json)
    {
        if (json.HasField("Notifications"))
        {
            PlayerPrefs.SetString("Notifications", WWW.UnEscapeURL(json.GetField("Notifications").str));
        }
    }
}
