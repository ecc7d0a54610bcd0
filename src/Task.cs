/*
 * Represents one game task: a goal held in a TaskCondition, a list of rewards, and the display
 * data (title, description, icon and button keys) a task panel needs. Progress reports arrive
 * through CheckTask, which logs analytics and, once the condition is met, hands off to TaskSolved
 * to pay rewards or raise a solved message through the shared controller singletons. Generated
 * tasks get random targets from ModifyTask and are re-checked against current item data by
 * Validate. Save and Load persist progress, and generated tasks also persist their target id and
 * value. SetValuesForTaskCategory derives the icon and button key from type and target, and runs
 * again whenever the target changes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Task {
    
    /// <summary>
    /// Passed to TaskQuestController.SetTaskAsDone and to the task panel when a task is solved
    /// instantly, and written as "id" by Save.
    /// </summary>
    private int taskId;
	/// <summary>
	/// Read through GetSkipValue; CheckSoftgate sets it to 0 for a non-generated task once its
	/// softgate time has passed.
	/// </summary>
	private int skipValue;
    /// <summary>
    /// Minutes after startDateTime at which CheckSoftgate acts; zero or a negative value turns the
    /// softgate off.
    /// </summary>
    private int softgateMinutes;
	private string titleKey;
	private string descriptionKey;
    private string iconName;
    private string gotoTaskButtonKey;
    /// <summary>
    /// Written directly by CheckSoftgate and Load, whereas SetIsDone also refreshes the task
    /// counter button.
    /// </summary>
    private bool isDone;
    /// <summary>
    /// Set only by ModifyTask and never saved, so Load reads target_id and target_value only if
    /// ModifyTask already ran on this instance; Validate also returns at once while it is false.
    /// </summary>
    private bool isGenerated;
    public TaskType taskType;
	/// <summary>
	/// Holds the target id, target value, min-max range and current progress that this class reads,
	/// rerolls and saves.
	/// </summary>
	public TaskCondition taskCondition = new TaskCondition();
    /// <summary>
    /// Set to the current time on construction and replaced by the saved timeStamp in Load; the
    /// softgate and GetActualMinutes both measure from it.
    /// </summary>
    private DateTime startDateTime;
	/// <summary>
	/// BalanceTaskValues rewrites the XP and coin entries of this list in place, and CloneTask
	/// hands the same list instance to the copy.
	/// </summary>
	private List<Reward> taskRewards = new List<Reward>();

	private bool wasSkipped;
	/// <summary>
	/// Defaults to Easy; an Easy task keeps its authored target in ModifyTask, and the difficulty
	/// also feeds the XP and coin balancing formulas.
	/// </summary>
	private TaskDifficulty taskDifficulty = TaskDifficulty.Easy;

	public Task(){
        startDateTime = DateTime.Now;
    }
	
	/// <summary>
	/// Forwards a progress event's id and value to the condition. Whether or not the condition is
	/// met, item purchases, item uses and boost mode starts are logged, and they are tagged as
	/// quest based only when it is met. Other action types log nothing, except the solved event
	/// when the condition is met.
	/// </summary>
	public void CheckTask(int id, int value, Enums.AnalyticsType itemUsingType) {
        // Looked up for every event, but only the two item branches pass it on, so boost mode
        // events never read it.
        Item item = ItemController.Instance.GetItemByID(id);
		if (taskCondition.CheckTaskCondition(id, value)) {
            // Item was used by user
            if (itemUsingType == Enums.AnalyticsType.ItemBought) {
                ItemActionAnalytics(true, true, item);
            }else if (itemUsingType == Enums.AnalyticsType.ItemUsed) {
                ItemActionAnalytics(true, false, item);
            }else if (itemUsingType == Enums.AnalyticsType.BoostMode) {
                BoostModusAnalytics(true, value);
            }
            // Logged before TaskSolved, so the solved event is sent even when TaskSolved ends up
            // showing no message.
            TaskSolvedAnalytics();
            
			TaskSolved();
		}else {
            // Item was used by user
            if (itemUsingType == Enums.AnalyticsType.ItemBought) {
                ItemActionAnalytics(false, true, item);
            }else if (itemUsingType == Enums.AnalyticsType.ItemUsed) {
                ItemActionAnalytics(false, false, item);
            }else if (itemUsingType == Enums.AnalyticsType.BoostMode) {
                BoostModusAnalytics(false, value);
            }
        }
    }

    /// <summary>
    /// Expires a task once softgateMinutes have passed since startDateTime: a generated task is
    /// marked done, and any other task gets a skip cost of 0. The caller's flag picks the branch,
    /// not the isGenerated field.
    /// </summary>
    public void CheckSoftgate(bool isGeneratedTask) {
        if (softgateMinutes <= 0) {
            return;
        }


        // The cast truncates: with a 30 minute softgate, a task started 29.9 minutes ago counts as
        // 29 and nothing happens yet.
        int minutesPassed = (int)DateTime.Now.Subtract(startDateTime).TotalMinutes;
        if (minutesPassed >= softgateMinutes) {

            if (isGeneratedTask) {
                // Assigned on the field directly, so unlike SetIsDone this does not reinitialise
                // TaskCounterButton.
                isDone = true;
            }else {
                // Free task has to be skipped
                skipValue = 0;  
            }
        }
    }

	/// <summary>
	/// Whole minutes since startDateTime, truncated toward zero by the cast; 90 seconds gives 1.
	/// </summary>
	public int GetActualMinutes(){
		return (int)DateTime.Now.Subtract (startDateTime).TotalMinutes;
	}

	public TaskCondition GetTaskCondition() {
	    return taskCondition;
	}


    /// <summary>
    /// Returns the targetId of taskConditionTime or non-targetId of MainCondition
    /// </summary>
    public int GetTargetIdOfDaytimeCondition() {
        // For a Daytime task the time of day is the main target, while other types carry it in the
        // condition's time sub-condition.
        if (taskType == TaskType.Daytime) {
            return taskCondition.GetTargetId();
        }
        return taskCondition.GetTargetIdOfSubConditionTime();
    }

	/// <summary>
	/// Completes the task without its condition being met: it records the skip, solves the task
	/// with rewards paid at once, then logs a skipped event. The task name in that event is
	/// titleKey without ".Title", so "Feed01.Title" is logged as "Feed01".
	/// </summary>
	public void SkipTask(bool isFreeTask){
		wasSkipped = true;
		TaskSolved(true);
		
		// The caller's flag, not the current quest state, decides whether the skip is logged as a
		// free task or a quest task.
		if (isFreeTask) {
			Analytics.LogEvent("Task", "FreeTask", new string[] {"Task:" + titleKey.Replace(".Title", string.Empty), "Action:Skipped"});
		}else{
			Analytics.LogEvent("Task", "QuestTask", new string[] {"Task:" + titleKey.Replace(".Title", string.Empty), "Action:Skipped"});
		}
    }
 
    /// <summary>
    /// Event item tasks always go to the event solved message and ignore giveRewardsInstantly. For
    /// other types, giveRewardsInstantly drops the rewards into the scene, saves, marks the task
    /// done and tells the front fullscreen panel. Without it, a solved message is queued when a
    /// quest is active or free tasks can be solved, and nothing happens when neither holds.
    /// </summary>
    private void TaskSolved(bool giveRewardsInstantly = false) {
        switch (taskType) {
            case TaskType.CollectEventItem:
                MessageController.Instance.NewEventTaskSolvedMessage(this);
                break;

            default:
                if (giveRewardsInstantly) {
                    SceneRewardsController.Instance.DropRewardsIntoScene(GetRewards());

                    SaveController.Instance.Save();

                    TaskQuestController.Instance.SetTaskAsDone(GetTaskID());

                    // Only the panel at index 0 is told, with the task id passed as a string; with
                    // no fullscreen panel open this step is skipped.
                    if (GUIController.Instance.FullscreenPanelStack.Count > 0) {
                        GUIController.Instance.FullscreenPanelStack[0].GetComponent<TweenTaskQuestPanelManager>().OnPanelClicked(GetTaskID().ToString(), true);
                    }
                } else if (TaskQuestController.Instance.HasActiveQuest()) {
					// Both branches queue the same message; they differ only in which controller
					// check lets it through.
					MessageController.Instance.NewTaskSolvedMessage(this);

				} else if (TaskQuestController.Instance.CanSolveFreeTasks()) {
					MessageController.Instance.NewTaskSolvedMessage(this);
				}

	    break;
	    }
	}

    /// <summary>
    /// Overwrites the value of each XP and coin reward with a figure from AutoBalancing based on
    /// this task's difficulty and type; rewards of other types keep their values.
    /// </summary>
    void BalanceTaskValues() {
        foreach (Reward reward in taskRewards) {
            if (reward.GetRewardType() == RewardType.XP) {
                BalanceXpReward(reward);
            }
            if (reward.GetRewardType() == RewardType.Coins) {
                BalanceCoinReward(reward);
            }
        }
    }

	void BalanceXpReward(Reward reward) {
		// The category value comes from TaskQuestController per task type, so two tasks of the
		// same type and difficulty get the same XP.
		int categoryValue = TaskQuestController.Instance.GetTaskCategoryValue(taskType);
		int newValue = AutoBalancing.CalcTaskXpValue(taskDifficulty, taskType, categoryValue);
        reward.SetRewardValue(newValue);
	}
		
	/// <summary>
	/// Balances the task coin value 
	/// </summary>
	void BalanceCoinReward(Reward reward) {
		int categoryValue = TaskQuestController.Instance.GetTaskCategoryValue(taskType);
		// The coin factor takes no task data, so it scales the coin reward of every task alike.
		int coinFactor = TaskQuestController.Instance.GetCoinRewardFactor();
		int newValue = AutoBalancing.CalcTaskCoinReward(categoryValue, taskDifficulty, coinFactor);
        reward.SetRewardValue(newValue);
	}

	#region Getter & Setter

    /// <summary>
    /// Get the Localized Task description for the generated tasks (highscore, task conditions, itemIDs, etc.)
    /// </summary>
	public string GetDescriptionLocalizationForGeneratedTask() {
		// Starts from the localized text, replaces "<TargetID>" with a target name chosen by task
		// type, then replaces "<TargetValue>" with the condition's target value. Item types use
		// the item's localized name, and enum types build a key from the enum member name. Types
		// missing from the switch keep any "<TargetID>" text unchanged.
		string locaResult = Localization.Get(descriptionKey);
        switch (taskType) {
            case TaskType.FoodItem:
            case TaskType.Minigame:
            case TaskType.Clothing:
            case TaskType.HatOrGlasses:
            case TaskType.BodyColor:
            case TaskType.EyeColor:
            case TaskType.EnvCustBig:
		    case TaskType.EnvCustMiddle:
		    case TaskType.EnvCustBigOrMiddle:
			    if (locaResult.Contains("<TargetID>")) {
				    Item item = ItemController.Instance.GetItemByID(taskCondition.GetTargetId());

				    // A missing item triggers ModifyTask, so building the text can pick a new
				    // target and mark the task generated; if the second lookup also fails, the
				    // placeholder stays in the text.
				    if (item == null) {
						    ModifyTask();
						    item = ItemController.Instance.GetItemByID(taskCondition.GetTargetId());
					    }

					if (item != null) {
				        locaResult = Helpers.LocalizedStringWithID(locaResult, Localization.Get(item.ItemName));    
					}
                    
			    }
			    break;
		    case TaskType.Illness:
			    if (locaResult.Contains("<TargetID>")) {
				    // Concatenating an enum writes its member name; an id that is no defined
				    // member writes its number instead, so 99 gives "Task.Illness.99".
				    Illness illness = (Illness)taskCondition.GetTargetId();
				    locaResult = Helpers.LocalizedStringWithID(locaResult, Localization.Get("Task.Illness." + illness));
			    }
			    break;
            case TaskType.Needs:
                if (locaResult.Contains("<TargetID>")) {
                    EffectType effectType = (EffectType)taskCondition.GetTargetId();
				    locaResult = Helpers.LocalizedStringWithID(locaResult, Localization.Get("Task.Needs." + effectType));
                }
                break;
            case TaskType.Gestures:
			    if (locaResult.Contains("<TargetID>")) {
					    Enums.Gesture gestureType = (Enums.Gesture)taskCondition.GetTargetId();
				    locaResult = Helpers.LocalizedStringWithID(locaResult, Localization.Get("Task.Gesture." + gestureType));
			    }
                break;
		    case TaskType.Social:
			    if (locaResult.Contains("<TargetID>")) {
				    SocialTaskActions socialTaskAction = (SocialTaskActions)taskCondition.GetTargetId();
				    locaResult = Helpers.LocalizedStringWithID(locaResult, Localization.Get("Task.Social." + socialTaskAction));
			    }
                break;
		    case TaskType.Daytime:
			    if (locaResult.Contains("<TargetID>")) {
				    Enums.DayTime dayTimePeriod = (Enums.DayTime)taskCondition.GetTargetId();
				    locaResult = Helpers.LocalizedStringWithID(locaResult, Localization.Get("Task.Daytime." + dayTimePeriod));
			    }
			    break;

            case TaskType.MemoryCollectBonusCard:
			    if (locaResult.Contains("<TargetID>")) {
                    MiniGameMemoryCard.SpecialCard specialCard = 
                        (MiniGameMemoryCard.SpecialCard)taskCondition.GetTargetId();
                    
                    // Unlike the other enum cases, an undefined id falls back to XRay, so this key
                    // always names a member.
                    if (!Enum.IsDefined(typeof(MiniGameMemoryCard.SpecialCard), taskCondition.GetTargetId())) {
                        specialCard = MiniGameMemoryCard.SpecialCard.XRay;
                    }
					    
                    locaResult = Helpers.LocalizedStringWithID(locaResult, Localization.Get("Task.Memory." + specialCard));
			    }
                break;
        }
			
        // Checked for every type after the TargetID step, with the raw target value passed on, so
        // a Money target already scaled by 100 goes in scaled.
        if (locaResult.Contains("<TargetValue>")) {
            locaResult = Helpers.LocalizedStringWithValue(locaResult, taskCondition.GetTargetValue());
        }
		
		return locaResult;
	}

    // Set new TargetID or TargetValue for TaskCondition
	public void ModifyTask() {

		// Set before the difficulty check, so even an Easy task counts as generated from here on,
		// gets its target saved and goes through Validate.
		isGenerated = true;

		// An Easy task keeps its authored target and only refreshes its icon and button key.
		if (taskDifficulty == TaskDifficulty.Easy) {
			SetValuesForTaskCategory();
			return;
		}


		// Item-based cases draw from currently unlocked items; each case except FoodItem falls
		// back to a fixed id when no candidate is left, so a target id is always set.
		ItemController itemController = ItemController.Instance;
		List<int> itemIdList;
		int id;
        switch (taskType) {
            case TaskType.FoodItem:
					itemIdList = itemController.GetUnlockedItemIdsOfCategory(ItemCategory.Food);
					// An empty unlocked food list keeps the current target id; unlike the other
					// item cases there is no fallback id here.
					if (itemIdList.Count > 0) {
						// Random.Range with ints excludes the upper bound, so Range(0, Count)
						// gives an index from 0 to Count-1.
						id = itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
						taskCondition.SetTargetId(id);
					}
					// The exclusive upper bound holds here too: with min 3 and max 5 the target is
					// 3 or 4. The minigame-specific types further down add 1 to max so that max
					// itself can be drawn.
					taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()));
					break;
            case TaskType.Minigame:
					itemIdList = itemController.GetUnlockedItemIdsOfCategory(ItemCategory.Minigame);
                    if (itemIdList.Count > 0) {
					    id = itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
                    }else {
                        id = 18001;
                    }
					taskCondition.SetTargetId(id);
					
					// Needed for minigame task types to balance the target value easily via the design spreadsheets,
					//  but the gameplay time should be counted in seconds for the player.
					if (taskCondition.GetTaskConditionType() == TaskConditionType.TimeBased) {
						taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()) * 100);
					}else{
						taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()));
					}

					break;
				
            case TaskType.Needs:
					// Gives 1 to 4, the same ids Validate accepts and SetValuesForTaskCategory
					// maps to the need icons.
					taskCondition.SetTargetId(UnityEngine.Random.Range(1,5));
					taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()));
					break;
				
            case TaskType.Clothing:
					// Candidates are the unlocked suits within the condition's min-max range; the
					// fixed id 14000 and the suit currently worn are removed before the pick.
					itemIdList = itemController.GetUnlockItemIdsOfRangeAndCategory(ItemCategory.CustomizeSuits, taskCondition.GetMinValue(), taskCondition.GetMaxValue());
					itemIdList.Remove(14000);
                    itemIdList.Remove(itemController.GetCurrentCustomizationSuitID());
                    if (itemIdList.Count > 0) {
					    id = itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
                    }else {
                        id = 14001;
                    }
					taskCondition.SetTargetId(id);
					break;
				
            case TaskType.Illness:
					// Draws an integer from 1 to the member count minus 1, so 0 is never drawn;
					// Validate later rejects any id that is not a defined Illness member.
					taskCondition.SetTargetId(UnityEngine.Random.Range(1, Enum.GetValues(typeof(Illness)).Length));
					break;
				
            case TaskType.Gestures:
					// Draws a random index and stores the enum value at that index, so the target
					// id is always a defined Gesture member.
					Array gestures = Enum.GetValues(typeof(Enums.Gesture));
					int gesture = UnityEngine.Random.Range(0, gestures.Length);
					taskCondition.SetTargetId((int)gestures.GetValue(gesture));
					taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()));
					break;
				
            case TaskType.Money:
					// The target is scaled by 100: min 5 and max 10 give 500, 600, 700, 800 or
					// 900.
					taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue())*100);
					break;
				
            // Hats and glasses within range are pooled into one list, and the two fixed ids and
            // the hat and glasses currently worn are taken out before the pick.
            case TaskType.HatOrGlasses:
				    List<int> itemIdListGlasses = itemController.GetUnlockItemIdsOfRangeAndCategory(
                        ItemCategory.Glasses, taskCondition.GetMinValue(), taskCondition.GetMaxValue());
				    List<int> itemIdListHat = itemController.GetUnlockItemIdsOfRangeAndCategory(
                        ItemCategory.Hat, taskCondition.GetMinValue(), taskCondition.GetMaxValue());

				    itemIdListGlasses.AddRange(itemIdListHat);
					itemIdListGlasses.Remove(12000);
				    itemIdListGlasses.Remove(12500);
					itemIdListGlasses.Remove(itemController.GetCurrentCustomizationGlassesID()); 
					itemIdListGlasses.Remove(itemController.GetCurrentCustomizationHatID());
                    if (itemIdListGlasses.Count > 0) {
                        id = itemIdListGlasses[UnityEngine.Random.Range(0, itemIdListGlasses.Count)];
                    }else {
                        id = 12001;
                    }
					taskCondition.SetTargetId(id);
					break;
				
            case TaskType.Social:
				    int socialActionType = UnityEngine.Random.Range(2, 3);
					switch (socialActionType) {
						// Post
						case 2:
							taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()));
							taskCondition.SetTargetId(2);
							break;
						
						// Invit
						case 3:
							taskCondition.SetTargetId(3);
							taskCondition.SetTargetValue(taskCondition.GetMinValue());
							break;
						
						// Default is Post
						default:
							taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()));
							taskCondition.SetTargetId(2);
							break;
					}
					break;
				
				
            case TaskType.Daytime:
					// Draws a raw integer from 0 to the member count minus 1, which Validate later
					// checks with Enum.IsDefined.
					taskCondition.SetTargetId(UnityEngine.Random.Range(0, Enum.GetValues(typeof(Enums.DayTime)).Length));
					taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()));
					break;
				
            // There is nothing to randomise for these types; only the icon and button key are
            // refreshed below.
            case TaskType.NewHighScore:
            case TaskType.MiniGameCrown:
            case TaskType.MiniGameCoins:
					break;
				
		    case TaskType.EnvCustBigOrMiddle:
                    itemIdList = itemController.GetUnlockItemIdsOfRangeAndCategory(
                        ItemCategory.BigEnvCustomization,
                        taskCondition.GetMinValue(),
                        taskCondition.GetMaxValue());
					    
                    itemIdList.AddRange(itemController.GetUnlockItemIdsOfRangeAndCategory(
                        ItemCategory.MiddleEnvCustomization,
                        taskCondition.GetMinValue(),
                        taskCondition.GetMaxValue()));

				    itemIdList.Remove(itemController.GetCurrentCustomizationGlassesID());
				    itemIdList.Remove(itemController.GetCurrentCustomizationHatID());

                    if (itemIdList.Count > 0) {
                        id = itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
                    }else {
                        id = 22001;
                    }

				    taskCondition.SetTargetId(id);
				    break;

		    // Unlocked middle decorations within range are kept only if
		    // EnvironmentCustomizationController does not report them as in use; with none left,
		    // 21001 is used.
		    case TaskType.EnvCustMiddle:
                    itemIdList = itemController.GetUnlockItemIdsOfRangeAndCategory(
                        ItemCategory.MiddleEnvCustomization,
                        taskCondition.GetMinValue(),
                        taskCondition.GetMaxValue());
				    
				    // Remove already placed items
				    List<int> itemIdListNotPlaced = new List<int>();
				    foreach (int itemId in itemIdList) {
					    if (!EnvironmentCustomizationController.Instance.CheckIsUsedEnvCustomization(itemId)) {
						    itemIdListNotPlaced.Add(itemId);
					    }
				    }
				    itemIdList = itemIdListNotPlaced;
				    
				    if (itemIdList.Count > 0) {
					    id = itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
				    } else {
					    id = 21001;
				    }
				    
				    taskCondition.SetTargetId(id);
				    break;

            // Same filtering as the middle case, applied to big decorations, with 22001 as the
            // fallback.
            case TaskType.EnvCustBig:
                    itemIdList = itemController.GetUnlockItemIdsOfRangeAndCategory(
                        ItemCategory.BigEnvCustomization,
                        taskCondition.GetMinValue(),
                        taskCondition.GetMaxValue());

                    // Remove already placed items
                    List<int> itemIdList2 = new List<int>();
                    foreach (int itemId in itemIdList) {
                        if (!EnvironmentCustomizationController.Instance.CheckIsUsedEnvCustomization(itemId)) {
                            itemIdList2.Add(itemId);
                        }
                    }
                    itemIdList = itemIdList2;

                    if (itemIdList.Count > 0) {
                        id = itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
                    } else {
                        id = 22001;
                    }

                    taskCondition.SetTargetId(id);
                    break;
				
            case TaskType.BodyColor:
					itemIdList = itemController.GetUnlockItemIdsOfRangeAndCategory(ItemCategory.CustomizeColor, taskCondition.GetMinValue(), taskCondition.GetMaxValue());
                    itemIdList.Remove(itemController.GetCurrentCustomizationColorID());
                    if (itemIdList.Count > 0) {
					    id = itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
                    }else {
                        id = 16001;
                    }
					taskCondition.SetTargetId(id);
					break;
				
            case TaskType.EyeColor:
					itemIdList = itemController.GetUnlockItemIdsOfRangeAndCategory(ItemCategory.CustomizeEyeColor, taskCondition.GetMinValue(), taskCondition.GetMaxValue());
                    itemIdList.Remove(itemController.GetCurrentCustomizationColorID());
                    if (itemIdList.Count > 0) {
					    id = itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
                    }else {
                        id = 17001;
                    }
					taskCondition.SetTargetId(id);
					break;

		    // Each minigame-specific type fixes its minigame item id and draws a target from min
		    // to max inclusive, because the +1 offsets Range's exclusive upper bound: min 2 and
		    // max 4 give 2, 3 or 4.
		    case TaskType.WhackAWormHitWormsWithHelmet:
            case TaskType.WhackAWormCombo3:
            case TaskType.WhackAWormCombo5:
            case TaskType.WhackAWormCombo7:
		    case TaskType.WhackAWormReachLastLevel:
                    id = 18002;
				    taskCondition.SetTargetId(id);
				    taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()+1));
				    break;

		    case TaskType.ClapHandsClapLeft:
		    case TaskType.ClapHandsClapRight:
            case TaskType.ClapHandsClapCenter:
            case TaskType.ClapHandsReachPointsWithOneLife:
			    id = 18001;
				taskCondition.SetTargetId(id);
				taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()+1));
			    break;

            case TaskType.MemoryCollectBonusCard:
				    // Draws 1, 2 or 3; the description falls back to XRay for any id outside
				    // SpecialCard.
				    taskCondition.SetTargetId(UnityEngine.Random.Range(1,4));
				    taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()+1));
			    break;

            case TaskType.MemoryFirstMatch:
            case TaskType.MemoryReachLastLevel:
				    id = 18003;
				    taskCondition.SetTargetId(id);
				    taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()+1));
			    break;

            case TaskType.SkateboardCatchFlys:
            case TaskType.SkateboardJump:
            case TaskType.SkateboardAroundTheWorld:
				    id = 18004;
				    taskCondition.SetTargetId(id);
				    taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()+1));
				    break;

            case TaskType.JumpTheRopeJump:
				    id = 18005;
				    taskCondition.SetTargetId(id);
				    taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()+1));
			    break;

            case TaskType.RememberItWithoutJoker:
            case TaskType.RememberItFinalStage:
				    id = 18007;
				    taskCondition.SetTargetId(id);
				    taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()+1));
			    break;

            case TaskType.SoccerHitBarAndGoal:
            case TaskType.SoccerHitEckiAndGoal:
				    id = 18006;
				    taskCondition.SetTargetId(id);
				    taskCondition.SetTargetValue(UnityEngine.Random.Range(taskCondition.GetMinValue(), taskCondition.GetMaxValue()+1));
			    break;
		}

		// Runs for every non-Easy type, including those the switch does not name, so the icon and
		// button key follow the new target.
		SetValuesForTaskCategory();
	}

	// Make sure the data of generated tasks is still valid (items, condition min-max, etc)
	public void Validate() {
		// Authored, non-generated tasks are not checked. Each case compares what ModifyTask picked
		// against current data and calls ModifyTask again when it no longer fits.
		if (!this.isGenerated) { return;}
		int targetId = taskCondition.GetTargetId();
        switch (this.taskType) {
            case TaskType.None:
                	break;

            case TaskType.Minigame:
					Item item = ItemController.Instance.GetItemByID(targetId);
					 // The early return skips the category check, which would otherwise read a
					 // null item.
					 if (item == null) {
					 		ModifyTask();
					 		return;
					 	}

					 if (item.Category != ItemCategory.Minigame) {
					 		ModifyTask();
					 }
					break;


            case TaskType.FoodItem:
					item = ItemController.Instance.GetItemByID(targetId);
					if (item == null) {
						ModifyTask();
						return;
					}
					if (item.Category != ItemCategory.Food) {
						ModifyTask();
					}

                	break;


                case TaskType.Clothing:
					item = ItemController.Instance.GetItemByID(targetId);
					if (item == null) {
						ModifyTask();
						return;
					}
					if (item.Category != ItemCategory.CustomizeSuits) {
						ModifyTask();
					}
                break;


                case TaskType.HatOrGlasses:
					item = ItemController.Instance.GetItemByID(targetId);
					if (item == null) {
						ModifyTask();
						return;
					}
                	if (item.Category != ItemCategory.Hat &&  
                	    item.Category != ItemCategory.Glasses) {
                		ModifyTask();
                	}
                	break;


                case TaskType.BodyColor:
					item = ItemController.Instance.GetItemByID(targetId);
					if (item == null) {
						ModifyTask();
						return;
					}
					if (item.Category != ItemCategory.CustomizeColor) {
						ModifyTask();
					}
                	break;


                case TaskType.EyeColor:
					item = ItemController.Instance.GetItemByID(targetId);
					if (item == null) {
						ModifyTask();
						return;
					}
					if (item.Category != ItemCategory.CustomizeEyeColor) {
						ModifyTask();
					}
                	break;


                case TaskType.Needs:
					// A need outside 1 to 4 is rerolled, and SetValuesForTaskCategory then runs
					// for every Needs task, so the icon follows the target id even when that id
					// was valid.
					if (targetId < 1 || targetId > 4) {
						// ID 1 Hunger, 2 Fun, 3 Hygiene, 4 Mood


						ModifyTask();
					}
					SetValuesForTaskCategory();
                	break;


                case TaskType.Illness:
					// Enum-backed types only check that the stored id is still a defined member;
					// their target value is not range-checked.
					if (!Enum.IsDefined(typeof(Illness), targetId)) {
						ModifyTask();
					}
                	break;


                case TaskType.Gestures:
					if (!Enum.IsDefined(typeof(Enums.Gesture), targetId)) {
						ModifyTask();
					}
                	break;


                case TaskType.Money:
                	break;


                case TaskType.Social:
					if (!Enum.IsDefined(typeof(SocialTaskActions), targetId)) {
						ModifyTask();
					}
                	break;


                case TaskType.Special:
					if (!Enum.IsDefined(typeof(SpecialTaskActions), targetId)) {
						ModifyTask();
					}
                	break;


                case TaskType.EnvCustBigOrMiddle:
					item = ItemController.Instance.GetItemByID(targetId);
					if (item == null || (item.Category != ItemCategory.MiddleEnvCustomization 
                        && item.Category != ItemCategory.BigEnvCustomization)
                    ) {
						ModifyTask();
					}
					break;


                case TaskType.EnvCustMiddle:
					item = ItemController.Instance.GetItemByID(targetId);
					if (item == null || item.Category != ItemCategory.MiddleEnvCustomization) {
						ModifyTask();
					}
					break;


                case TaskType.EnvCustBig:
					item = ItemController.Instance.GetItemByID(targetId);
					if (item == null || item.Category != ItemCategory.BigEnvCustomization) {
						ModifyTask();
					}
                	break;


                case TaskType.Daytime:
					if (!Enum.IsDefined(typeof(Enums.DayTime), targetId)) {
						ModifyTask();
					}
                	break;
                case TaskType.NewHighScore:
                case TaskType.MiniGameCrown:
                case TaskType.MiniGameCoins:
                	break;
                case TaskType.MemoryCollectBonusCard:
					if (!Enum.IsDefined(typeof(MiniGameMemoryCard.SpecialCard), targetId)) {
						ModifyTask();
					}
                    break;
                // Types without their own case are checked only by target value, inclusive at both
                // ends: with min 3 and max 5, a target of 6 triggers ModifyTask while 5 does not.
                default:

					if (taskCondition.GetMinValue() > taskCondition.GetTargetValue() 
                        || taskCondition.GetTargetValue() > taskCondition.GetMaxValue()) 
                    {
						ModifyTask();
					}
                	break;
			}
	}


    public bool GetIsGeneratedTask() {
        return isGenerated;
    }

    public string GetTaskIconName() {
        return iconName;
    }

    public string GetGotoButtonLocaKey() {
        return gotoTaskButtonKey;
    }

    public bool IsDone() {
        return isDone;
    }

	public TaskType GetTaskType() {
		return this.taskType;
	}
	
	public string GetTitleKey() {
		return this.titleKey;
	}
	
	public string GetDescriptionKey() {
		return this.descriptionKey;
	}

	public int GetTaskID() {
		return this.taskId;
	}

    public int GetSkipValue() {
        return this.skipValue;
    }

	public TaskDifficulty GetDifficulty() {
		return this.taskDifficulty;
	}
	
	/// <summary>
	/// Returns the live list, so changes made by the caller reach this task and any clone that
	/// shares the list.
	/// </summary>
	public List<Reward> GetRewards() {
		return this.taskRewards;
	}

    public DateTime GetStartDateTime() {
        return startDateTime;
    }

	public int GetSoftgateMinutes(){
		return this.softgateMinutes;
	}



	// Setter --------------------------------------

	public void AddTaskReward(Reward reward) {
		this.taskRewards.Add(reward);
	}

	public void RemoveTaskReward(Reward reward) {
		this.taskRewards.Remove(reward);
	}
	
	public void SetTaskID(int newTaskID) {
		this.taskId = newTaskID;
	}

    public void SetTaskIconName(string newIconName) {
        this.iconName = newIconName;
    }
	
	public void SetTaskTitleKey(string title) {
		this.titleKey = title;
	}
	
	public void SetTaskDescriptionKey(string description) {
		this.descriptionKey = description;
	}
	
	public void SetTaskType(TaskType type) {
		this.taskType = type;
	}
	
	public void SetTaskDifficulty(TaskDifficulty difficulty) {
		this.taskDifficulty = difficulty;
	}
	
    public void SetTaskCondition(TaskCondition condition) {
		this.taskCondition = condition;
	}
	
	public void SetTaskRewards(List<Reward> rewards) {
		this.taskRewards = rewards;	
	}
	
	/// <summary>
	/// Use this instead of assigning isDone, so the task counter button, when one exists, is
	/// reinitialised.
	/// </summary>
	public void SetIsDone(bool done) {
		this.isDone = done;

	    if (TaskCounterButton.Instance) {
	        TaskCounterButton.Instance.InitTaskCounter(); 
	    }
	}

    public void SetSoftgateMinutes(int minutes) {
        this.softgateMinutes = minutes;
    }

    public void SetSkipValue(int value) {
        this.skipValue = value;
    }

    /// <summary>
    /// Copies the authored data into a new Task, which gets a fresh start time and is neither done
    /// nor generated.
    /// </summary>
    public Task CloneTask() {
        Task newTask = new Task();
        newTask.SetTaskID(taskId);
        newTask.SetTaskIconName(iconName);
        newTask.SetSkipValue(skipValue);
        newTask.SetTaskTitleKey(titleKey);
        newTask.SetTaskDescriptionKey(descriptionKey);
        newTask.SetTaskDifficulty(taskDifficulty);
        newTask.SetTaskType(taskType);
        newTask.SetSoftgateMinutes(softgateMinutes);
        // The reward list is passed by reference, so the clone and this task share one list and
        // balancing either changes the same Reward objects.
        newTask.SetTaskRewards(taskRewards);
        // The condition is copied through Clone rather than shared.
        newTask.SetTaskCondition(taskCondition.Clone());
        return newTask;
    }

	/// <summary>
	/// Restores saved progress onto a task whose definition is already set; each field is optional
	/// and applied only when present.
	/// </summary>
	public void Load (JSONObject jsonTask) {
		if (jsonTask != null) {
            // load task startTime
            JSONObject fieldTimeStamp = jsonTask.GetField("timeStamp");
            if (fieldTimeStamp != null) {
                // The stored number is cast to int before it is turned back into a DateTime.
                startDateTime = Helpers.TimeFromUnixTimestamp((int)fieldTimeStamp.n);
            }

			JSONObject task_is_done = jsonTask.GetField("is_done");
			if (task_is_done != null) {
				this.isDone = task_is_done.b;
			}
			JSONObject fieldCurrentValue = jsonTask.GetField("current_value");
			if (fieldCurrentValue != null) {
			    // A saved value above the condition's current target resets progress to 0, so a
			    // saved 7 against a target of 5 gives 0. The comparison uses the target held
			    // before target_value below is read.
			    int currentValue = (int)fieldCurrentValue.n;
			    if (currentValue > taskCondition.targetValue){
			        taskCondition.SetCurrentValue(0);
			    } else {
			        taskCondition.SetCurrentValue(currentValue);
			    }
			}


			// Target id and value are restored only when isGenerated is already true here, because
			// the flag itself is not part of the save.
			if (this.isGenerated) {

				// for generated Tasks only
				JSONObject fieldTargetId = jsonTask.GetField ("target_id");
				if (fieldTargetId != null) {
					this.taskCondition.SetTargetId((int)fieldTargetId.n);
				}

				JSONObject targetValue = jsonTask.GetField ("target_value");
				if (targetValue != null) {
					this.taskCondition.SetTargetValue((int)targetValue.n);
				}
			} 
		}

        // Runs even when jsonTask is null; a finished Illness task clears any current illness.
        if (taskType == TaskType.Illness && isDone) {
            IllnessController.Instance.SetIllness(Illness.None, false, false);
        }
	}


	/// <summary>
	/// Writes timeStamp, id, is_done and current_value for every task, plus target_id and
	/// target_value for generated ones, under the keys Load looks up.
	/// </summary>
	public JSONObject Save () {
		JSONObject jsonTask = new JSONObject(JSONObject.Type.OBJECT); 
	    jsonTask.AddField("timeStamp", Helpers.UnixTimestampFromDateTime(startDateTime));
		jsonTask.AddField("id", taskId);
		jsonTask.AddField("is_done", isDone);
		jsonTask.AddField("current_value", this.taskCondition.GetCurrentValue());

		if (this.isGenerated) {
			jsonTask.AddField("target_id", taskCondition.GetTargetId());
			jsonTask.AddField("target_value", taskCondition.GetTargetValue());
		}

		return jsonTask;
	}


    // Depends of TaskType, the values went be set for the GuiTaskPanel (localization, etc)
    public void SetValuesForTaskCategory() {
            // Special is the key for a type or target that the switch does not name.
            this.gotoTaskButtonKey = "Task.ToCategoryButton.Special";
            // Cases that set no icon keep the previous iconName, since only the button key is
            // reset above.
            switch (this.taskType) {
            case TaskType.FoodItem:
                this.iconName = "quest_feed";
                this.gotoTaskButtonKey = "Task.ToCategoryButton.FoodItem";
                break;

            case TaskType.Minigame:
            case TaskType.WhackAWormHitWormsWithHelmet:
            case TaskType.WhackAWormCombo3:
            case TaskType.WhackAWormCombo5:
            case TaskType.WhackAWormCombo7:
            case TaskType.WhackAWormReachLastLevel:
            case TaskType.ClapHandsClapLeft:
                case TaskType.ClapHandsClapRight:
                case TaskType.ClapHandsClapCenter:
                case TaskType.ClapHandsReachPointsWithOneLife:
            case TaskType.MemoryFirstMatch:
                case TaskType.MemoryCollectBonusCard:
                case TaskType.MemoryReachLastLevel:
            case TaskType.SoccerHitBarAndGoal:
                case TaskType.SoccerHitEckiAndGoal:
            case TaskType.JumpTheRopeJump:
            case TaskType.RememberItWithoutJoker:
            case TaskType.RememberItFinalStage:
            case TaskType.SkateboardCatchFlys:
                case TaskType.SkateboardJump:
                case TaskType.SkateboardAroundTheWorld:
                this.iconName = "quest_play_minigames";
                this.gotoTaskButtonKey = "Task.ToCategoryButton.Minigame";
                break;

            case TaskType.Needs:
                // An id outside 1 to 4 keeps the Special button key and the previous icon.
                switch (GetTaskCondition().GetTargetId()) {

                case 1:
                    this.iconName = "quest_hunger";
                    this.gotoTaskButtonKey = "Task.ToCategoryButton.Needs.Hunger";
                    break;
                case 2:
                    this.iconName = "quest_fun";
                    this.gotoTaskButtonKey = "Task.ToCategoryButton.Needs.Fun";
                    break;
                case 3:
                    this.iconName = "quest_hygiene";
                    this.gotoTaskButtonKey = "Task.ToCategoryButton.Needs.Hygiene";
                    break;
                case 4:
                    this.iconName = "quest_mood";
                    this.gotoTaskButtonKey = "Task.ToCategoryButton.Needs.Mood";
                    break;
                }
                break;

            case TaskType.Clothing:
                this.iconName = "quest_change_clothes";
                this.gotoTaskButtonKey = "Task.ToCategoryButton.Clothing";
                break;

            case TaskType.Illness:
                this.iconName = "quest_illness";
                this.gotoTaskButtonKey = "Task.ToCategoryButton.Illness";
                break;

            case TaskType.Gestures:
                    this.iconName = "quest_gesture";
                    this.gotoTaskButtonKey = "Task.ToCategoryButton.Gestures";
                    break;

            case TaskType.Money:
                    this.iconName = "quest_earn_money";
                    this.gotoTaskButtonKey = "Task.ToCategoryButton.Money";
                    break;

            case TaskType.HatOrGlasses:
                    this.iconName = "quest_change_hat";
                    this.gotoTaskButtonKey = "Task.ToCategoryButton.HatOrGlasses";
                    break;

            case TaskType.Social:
                    this.iconName = "quest_social";
                    // All social targets share one icon; ids 0 to 3 choose the button key, and any
                    // other id keeps the Special key.
                    switch (GetTaskCondition().GetTargetId()) {

                    case 0:
                        this.gotoTaskButtonKey = "Task.ToCategoryButton.Social.FB.Login";
                        break;

                    case 1:
                        this.gotoTaskButtonKey = "Task.ToCategoryButton.Social.FB.Like";
                        break;

                    case 2:
                        this.gotoTaskButtonKey = "Task.ToCategoryButton.Social.FB.Post";
                        break;

                    case 3:
                        this.gotoTaskButtonKey = "Task.ToCategoryButton.Social.FB.InviteFriends";
                        break;
                    }
                    break;

		    case TaskType.Special:
                    // Ids 1 to 8 pick the icon, with 1 and 2 sharing one; any other id keeps the
                    // previous icon.
                    switch (GetTaskCondition().GetTargetId()) {
                        case 1:
                            this.iconName = "quest_change_name";
                            break;
                        case 2:
                            this.iconName = "quest_change_name";
                            break;
                        case 3:
                            this.iconName = "dailybonus";
                            break;
                        case 4:
                            this.iconName = "sponsorPay";
                            break;
                        case 5:
                            this.iconName = "iconSnapshot";
                            break;
                        case 6:
                            this.iconName = "trophyFrogLife";
                            break;
                        case 7:
                            this.iconName = "iconCoinsPack01";
                            break;
                        case 8:
                            this.iconName = "iconKarma";
                            break;
                    }

			    this.gotoTaskButtonKey = "Task.ToCategoryButton.Special";
			    break; 

			case TaskType.EnvCustMiddle:
					this.iconName = "quest_deco_small";
					this.gotoTaskButtonKey = "Task.ToCategoryButton.EnvCustMiddle";
					break;

			case TaskType.EnvCustBig:
		    case TaskType.EnvCustBigOrMiddle:
					this.iconName = "quest_deco_big";
					this.gotoTaskButtonKey = "Task.ToCategoryButton.EnvCustBig";
                    break;

			case TaskType.Daytime:
				    this.iconName = "quest_visit_daytime";
				    this.gotoTaskButtonKey = "Task.ToCategoryButton.Daytime";
				    break;

            case TaskType.WakeUp:
                this.iconName = "quest_visit_daytime";
                this.gotoTaskButtonKey = "Task.ToCategoryButton.WakeUp";
                break;

	        case TaskType.BodyColor:
                    this.iconName = "quest_change_bodycolor";
				    this.gotoTaskButtonKey = "Task.ToCategoryButton.BodyColor";
				    break;
			
	        case TaskType.EyeColor:
                    this.iconName = "quest_change_bodycolor";
				    this.gotoTaskButtonKey = "Task.ToCategoryButton.EyeColor";
				    break;
			
            case TaskType.NewHighScore:
                    this.iconName = "quest_new_highscore";
				    this.gotoTaskButtonKey = "Task.ToCategoryButton.NewHighScore";
				    break;

            case TaskType.MiniGameCrown:
                this.iconName = "quest_play_minigames";
                this.gotoTaskButtonKey = "Task.ToCategoryButton.MiniGameCrown";
                break;
            case TaskType.MiniGameCoins:
                this.iconName = "quest_play_minigames";
                this.gotoTaskButtonKey = "Task.ToCategoryButton.MiniGameCoins";
                break;
		    case TaskType.ColorizePic:
				this.iconName = "quest_colorize";
    			this.gotoTaskButtonKey = "Task.ToCategoryButton.ColorizePic";
    			break;
		    case TaskType.Puzzle:
				this.iconName = "quest_puzzle";
    			this.gotoTaskButtonKey = "Task.ToCategoryButton.Puzzle";
    			break;

            case TaskType.BoostMode:
            this.iconName = "quest_boostmode";
            this.gotoTaskButtonKey = "Task.ToCategoryButton.BoostMode";
            break;
            case TaskType.Upgrade:
            this.iconName = "iconFunUpgrade";
            this.gotoTaskButtonKey = "Task.ToCategoryButton.Upgrade";
            break;
            case TaskType.Weather:
            this.iconName = "IconSunProtect";
            this.gotoTaskButtonKey = "Task.ToCategoryButton.Weather";
            break;

            // Unlisted types log a warning and keep the Special key and the previous icon.
            default:
                    DebugController.LogWarning("TaskType: " + GetTaskType() + " not integrated !! ");
				break;
        }
    }

    /// <summary>
    /// Calculated Task value and also set values for taskCategory
    /// </summary>
    public void SetTaskValueAfterRead(bool autobalance) {
        
        // The icon and button key are always set, while the rewards are rebalanced only when the
        // caller asks for it.
        SetValuesForTaskCategory();

        // Balance the task rewards
        if (autobalance) {
            BalanceTaskValues();
        }
    }

    /// <summary>
    /// The event is labelled "Quest" when the action met a task condition; otherwise it is "Promo"
    /// for an item with a game event type and "Regular" for the rest. The action is named Bought or
    /// Used.
    /// </summary>
    private void ItemActionAnalytics(bool isQuestBased, bool isBought, Item item) {
        string bonus;
        if (isQuestBased) {
            bonus = "Quest";
        }else if (item.GameEventType == GameEventType.None) {
            bonus = "Regular";
        }else {
            bonus = "Promo";
        }

        string type;
        if (isBought) {
            type = "Bought";
        }else {
            type = "Used";
        }

        // Nothing is logged during the tutorial; otherwise the event carries the item category,
        // the current level and the item name without ".Title".
        if (!FirstThreeMinutesController.Instance.IsInTutorial()) {
            Analytics.LogEvent(item.Category.ToString(), "Item", type, "Level", LevelController.Instance.GetCurrentLevel(),
                               new string[] {"Item:" + item.ItemName.Replace(".Title", string.Empty)}, true, new string[] {bonus});
        }
    }

    /// <summary>
    /// Log for all type of boostmodus. Boostmodus from levelup, energy, tasks,  etc
    /// </summary>
    private void BoostModusAnalytics(bool isQuestBased, int value) {
        // The label depends only on the caller's flag, with no separate promo case as there is for
        // items.
        string bonus;
        if (isQuestBased) {
            bonus = "Quest";
        }else {
            bonus = "Regular";
        }

        // A value of 0 is logged as a failed challenge; any other value is logged as started with
        // a BoostTime of 60 times the value, so 5 gives "BoostTime:300".
        if (value != 0) {
            Analytics.LogEvent("BoostMode", string.Empty, "Started", "Level", LevelController.Instance.GetCurrentLevel(), new string[] {"BoostTime:" + (60 * value)}, true, new string[] {bonus});
        } else {

            Analytics.LogEvent("BoostMode", string.Empty, "ChallengeFailed", "Level", LevelController.Instance.GetCurrentLevel(), null, true, new string[] {bonus});
        }
    }


    private void TaskSolvedAnalytics() {

        // The split between quest task and free task depends only on whether TaskQuestController
        // reports a current quest.
        Quest currentQuest = TaskQuestController.Instance.GetCurrentQuest();
        if (currentQuest != null) {
            Analytics.LogEvent("Task", "QuestTask", new string[] {"Task:" + titleKey.Replace(".Title", string.Empty), "Action:Solved"});
        }else {
            Analytics.LogEvent("Task", "FreeTask", new string[] {"Task:" + titleKey.Replace(".Title", string.Empty), "Action:Solved"});
        }
    }

    #endregion Getter & Setter

}// EoC Task
