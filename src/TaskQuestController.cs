/*
 * Runs the game's task system in two modes: a numbered quest read from a Quests XML asset, or,
 * while no quest matches the current ID, three daily tasks per daytime drawn from Easy, Middle and
 * Hard pools parsed from a Tasks XML asset. Game events enter through CheckTask and CheckSoftgate,
 * which forward to the active quest when currentQuest is set and otherwise to the unfinished tasks
 * of the current daytime, and many public methods branch on that same null test. When a quest
 * completes, CheckQuestSolved switches tooltips and starts a coroutine that waits for an idle UI
 * before opening the end panel. SaveValues and LoadValues keep the quest ID, quest progress and
 * the generated daytime tasks as JSON in PlayerPrefs, and SerializeValues and DeserializeValues
 * copy those stored strings to and from an outside JSON object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class TaskQuestController : MonoBehaviour, ISaveController
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static TaskQuestController Instance;

	/// <summary>
	/// Fallback Quests XML, used by ReadXml when LaunchController returns no balancing asset named
	/// Quests.
	/// </summary>
	public TextAsset DefaultQuestTextAsset;

	/// <summary>
	/// Fallback Tasks XML, used by ParseTaskXml when LaunchController returns no balancing asset
	/// named Tasks.
	/// </summary>
	public TextAsset DefaultTaskTextAsset;

	/// <summary>
	/// Quest XML, loaded lazily by ReadXml on the first ParseQuestXml call and reused for every
	/// later quest lookup.
	/// </summary>
	private XmlDocument xmlDocQuest;

	/// <summary>
	/// Stays null until a TaskCategoryValues element is parsed; GetTaskCategoryValue then returns 3
	/// for every type.
	/// </summary>
	private Dictionary<TaskType, int> taskCategoryValues;

	/// <summary>
	/// Master pools filled by ParseTaskXml; CreateTasks and GetTaskWithID take CloneTask results
	/// from them rather than handing out the pool entries themselves.
	/// </summary>
	public List<Task> easyTasks;

	public List<Task> middleTasks;

	public List<Task> hardTasks;

	/// <summary>
	/// Three tasks per daytime, written by CreateTasks and overwritten slot by slot by
	/// LoadDaytimeTaskList.
	/// </summary>
	public List<Task> morningTasks;

	public List<Task> noonTasks;

	public List<Task> afternoonTasks;

	public List<Task> eveningTasks;

	public List<Task> nightTasks;

	public Task ActualTaskToSkip;

	/// <summary>
	/// Today at 06:00 when CreateTasks runs, or the saved timestamp when LoadValues restores tasks;
	/// SaveValues writes this value, not the current time, so task age counts from generation.
	/// </summary>
	private DateTime taskGenerationTime;

	private Quest currentQuest;

	/// <summary>
	/// Can hold an ID with no matching quest element, in which case currentQuest is null and the
	/// daytime tasks are used.
	/// </summary>
	private int currentQuestID;

	/// <summary>
	/// Handed from SkipQuestTaskWithID to SkipQuestEndShowMessagePanel or SkipFreeTask after karma
	/// has been removed.
	/// </summary>
	private Task taskToSkip;

	public GameObject ChangeToFreeTaskFx;

	/// <summary>
	/// Defaults used until ParseTaskFactors overwrites them from the Factors element.
	/// </summary>
	private int exchangeCoinsToKarma = 100;

	private int coinRewardFactor = 4;

	private int xpRewardFactor = 5;

	private float skipValueFactor = 1.5f;

	/// <summary>
	/// Guard for the end-panel coroutine: true from the first frame of a run until five seconds
	/// after the panel opens, so calls made in that window do nothing.
	/// </summary>
	private bool checkGuiToShowTaskQuestEndPanel;

	/// <summary>
	/// Result of GetCurrentQuestState: None without a quest, New with no task done, Done with every
	/// task done, Continue otherwise.
	/// </summary>
	public enum CurrentQuestState
	{
		New,
		Continue,
		Done,
		None
	}

	private void Awake()
	{
		// Task XML parsing waits for the InitAwake event, when ParseTaskXml fetches the Tasks
		// asset from LaunchController.Instance.
		Instance = this;
		LaunchController.InitAwake += this.InitAwake;
		DaytimeController.OnDayTimeChanged += this.OnDayTimeChanged;
	}

	private void InitAwake()
	{
		this.ParseTaskXml();
	}

	private void OnDayTimeChanged(Enums.DayTime dayTime)
	{
		// Reports the new daytime as the id of a Daytime-type task check.
		this.CheckTask(TaskType.Daytime, (int)dayTime, 0, Enums.AnalyticsType.None, false);
	}

	public bool HasActiveQuest()
	{
		return this.currentQuest != null;
	}

	public Quest GetCurrentQuest()
	{
		return this.currentQuest;
	}

	public List<Task> GetTasksForCurrentDayTime()
	{
		// Morning and any value not matched below both return the morning list.
		Enums.DayTime currentDayTime = DaytimeController.Instance.CurrentDaytime();
		if (currentDayTime != Enums.DayTime.Morning)
		{
			if (currentDayTime == Enums.DayTime.Noon)
			{
				return this.noonTasks;
			}
			if (currentDayTime == Enums.DayTime.Afternoon)
			{
				return this.afternoonTasks;
			}
			if (currentDayTime == Enums.DayTime.Evening)
			{
				return this.eveningTasks;
			}
			if (currentDayTime == Enums.DayTime.Night)
			{
				return this.nightTasks;
			}
		}
		return this.morningTasks;
	}

	public bool CheckIfTaskIsDone(int taskID)
	{
		// Call only while a quest is active, because currentQuest is read without a null check; an
		// ID absent from the quest returns false.
		List<Task> questTasks = this.currentQuest.GetQuestTasks();
		for (int i = 0; i < questTasks.Count; i++)
		{
			if (questTasks[i].GetTaskID() == taskID)
			{
				return (!questTasks[i].IsDone()) ? false : true;
			}
		}
		return false;
	}

	public void FreeTaskSolved()
	{
		this.SetFreeTaskLabel();
	}

	/// <summary>
	/// True when at least one task of the current daytime is unfinished; an empty list gives false.
	/// </summary>
	public bool CanSolveFreeTasks()
	{
		List<Task> tasksForCurrentDayTime = this.GetTasksForCurrentDayTime();
		bool result = false;
		foreach (Task current in tasksForCurrentDayTime)
		{
			if (!current.IsDone())
			{
				result = true;
			}
		}
		return result;
	}

	public float GetSkipValueFactor()
	{
		return this.skipValueFactor;
	}

	public int GetExchangeCoinsToKarma()
	{
		return this.exchangeCoinsToKarma;
	}

	public int GetCoinRewardFactor()
	{
		return this.coinRewardFactor;
	}

	public int GetXpRewardFactor()
	{
		return this.xpRewardFactor;
	}

	public int GetTaskCategoryValue(TaskType taskType)
	{
		// Either a missing map or a missing entry gives the default 3.
		if (this.taskCategoryValues == null)
		{
			DebugController.LogWarning("TaskCategoryValue is null");
			return 3;
		}
		return (!this.taskCategoryValues.ContainsKey(taskType)) ? 3 : this.taskCategoryValues[taskType];
	}

	public void CheckTask(TaskType taskType, int id = 0, int value = 0, Enums.AnalyticsType analyticsType = Enums.AnalyticsType.None, bool checkAutomatically = false)
	{
		// During an evolution every check is dropped, both for the quest and for daily tasks.
		if (LevelController.Instance.InEvolution())
		{
			return;
		}
		if (this.currentQuest != null)
		{
			this.currentQuest.CheckQuest(taskType, id, value, analyticsType, checkAutomatically);
			this.CheckQuestSolved();
		}
		else
		{
			// Free-task mode: only unfinished tasks of the current daytime whose type matches are
			// checked.
			foreach (Task current in this.GetTasksForCurrentDayTime())
			{
				if (!current.IsDone() && current.GetTaskType() == taskType)
				{
					// For automatic checks, the first matching task with a Category condition
					// stops the loop, so later tasks in the list are not checked either.
					if (checkAutomatically && current.taskCondition.conditionType == TaskConditionType.Category)
					{
						break;
					}
					else
					{
						current.CheckTask(id, value, analyticsType);
					}
				}
			}
		}
	}

	/// <summary>
	/// Same routing as CheckTask: the quest handles it when active, otherwise each unfinished task
	/// of the current daytime.
	/// </summary>
	public void CheckSoftgate()
	{
		if (this.currentQuest != null)
		{
			this.currentQuest.CheckSoftgate();
		}
		else
		{
			foreach (Task current in this.GetTasksForCurrentDayTime())
			{
				if (!current.IsDone())
				{
					current.CheckSoftgate(true);
				}
			}
		}
	}

	/// <summary>
	/// False when there is no quest; with a quest, true only if every task is done, which also
	/// holds for a quest with no tasks.
	/// </summary>
	public bool AllTaskofQuestSolved()
	{
		bool result = false;
		if (this.currentQuest != null)
		{
			result = true;
			List<Task> questTasks = this.currentQuest.GetQuestTasks();
			for (int i = 0; i < questTasks.Count; i++)
			{
				if (!questTasks[i].IsDone())
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	public TaskQuestController.CurrentQuestState GetCurrentQuestState()
	{
		if (this.currentQuest == null)
		{
			return TaskQuestController.CurrentQuestState.None;
		}
		int doneTaskCount = 0;
		List<Task> questTasks = this.currentQuest.GetQuestTasks();
		for (int i = 0; i < questTasks.Count; i++)
		{
			if (questTasks[i].IsDone())
			{
				doneTaskCount++;
			}
		}
		// Tested before Done, so a quest with zero tasks reports New; for example 1 done of 3
		// gives Continue and 3 of 3 gives Done.
		if (doneTaskCount == 0)
		{
			return TaskQuestController.CurrentQuestState.New;
		}
		if (doneTaskCount == questTasks.Count)
		{
			return TaskQuestController.CurrentQuestState.Done;
		}
		return TaskQuestController.CurrentQuestState.Continue;
	}

	public void CheckQuestSolved()
	{
		if (this.currentQuest != null && this.currentQuest.CheckTasksSolved())
		{
			// Started on every completed check; the coroutine's own flag keeps overlapping runs
			// from opening the panel twice.
			base.StartCoroutine(this.CheckGuiToShowTaskQuestEndPanel());
			if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed)
			{
				// The Done tooltip appears only when the quest button is shown at more than half
				// scale and no minigame, toy session, timebreaker, level-up, video recording,
				// tutorial, lifted frog or open panel is active.
				if (GUIController.Instance.PanelTaskQuestButton.transform.localScale.x > 0.5f && !AnimationController.Instance.IsPlayingMinigames && !ToyController.Instance.PlayingWithToySession && !TimebreakerController.Instance.IsInTimebreaker && !GUIController.Instance.IsGuiPreparedForLevelUp() && !LipSync.Instance.IsRecordingVideo && !FirstThreeMinutesController.Instance.IsInTutorial() && !MenuCamera.Instance.FrogIsLiftedUp && !GUIController.Instance.IsAnyPanelOpen())
				{
					GUIController.Instance.PanelTaskQuestToolTippDone.SetActive(true);
				}
			}
			// The New and Continue tooltips are hidden whenever the quest is complete, whether or
			// not Done was shown.
			GUIController.Instance.PanelTaskQuestToolTippNew.SetActive(false);
			GUIController.Instance.PanelTaskQuestToolTippContinue.SetActive(false);
		}
	}

	private IEnumerator CheckGuiToShowTaskQuestEndPanel()
	{
		// Waiting one frame lets a run already in progress set the flag before this one tests it.
		yield return new WaitForEndOfFrame();
		if (this.checkGuiToShowTaskQuestEndPanel)
		{
			yield break;
		}
		this.checkGuiToShowTaskQuestEndPanel = true;
		// Polls once per fixed update until the UI is idle: no tutorial, level-up, toy session,
		// open panel, minigame, open menu, non-game camera mode, locked buttons, wheel of fortune,
		// timebreaker or zero energy.
		while (FirstThreeMinutesController.Instance.IsInTutorial() || GUIController.Instance.IsGuiPreparedForLevelUp() || ToyController.Instance.PlayingWithToySession || GUIController.Instance.IsAnyPanelOpen() || MiniGameController.Instance.PlayingMiniGame || MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed || MenuCamera.Instance.ActualCameraMode != MenuCamera.CameraMode.Game || GUIController.Instance.ButtonsAreLocked() || GUIController.Instance.WheelOfFortuneIsActive || TimebreakerController.Instance.GetIsInTimebreaker() || NeedController.Instance.Energy <= 0f)
		{
			yield return new WaitForFixedUpdate();
		}
		GUIController.Instance.DarkBackground.SetActive(true);
		// The dark background shows for one second before the panel opens.
		yield return new WaitForSeconds(1f);
		GUIController.Instance.OpenEndTaskQuestPanel();
		// The flag stays set five more seconds, so completions reported in that time start runs
		// that exit at once.
		yield return new WaitForSeconds(5f);
		this.checkGuiToShowTaskQuestEndPanel = false;
	}

	/// <summary>
	/// Here id is an index into the quest's task list, not a task ID, and only the tutorial acts on
	/// it.
	/// </summary>
	public void SetQuestTaskToDone(int id)
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			this.currentQuest.GetQuestTasks()[id].SetIsDone(true);
		}
	}

	public void SetCurrentQuest(int value)
	{
		this.currentQuestID = value;
		// An ID with no quest element leaves currentQuest null, which moves the controller to
		// daytime-task mode.
		this.ParseQuestXml();
	}

	/// <summary>
	/// Marks every task with this ID, in the quest when one is active, else in the current daytime
	/// list.
	/// </summary>
	public void SetTaskAsDone(int taskID)
	{
		if (this.HasActiveQuest())
		{
			foreach (Task current in this.currentQuest.GetQuestTasks())
			{
				if (current.GetTaskID() == taskID)
				{
					current.SetIsDone(true);
				}
			}
		}
		else
		{
			foreach (Task current2 in this.GetTasksForCurrentDayTime())
			{
				if (current2.GetTaskID() == taskID)
				{
					current2.SetIsDone(true);
				}
			}
		}
	}

	public void LoadPrevoiusQuest()
	{
		// Steps back one quest, clamped at 0, and reparses so currentQuest follows the new ID.
		this.currentQuestID--;
		if (this.currentQuestID < 0)
		{
			this.currentQuestID = 0;
		}
		this.ParseQuestXml();
	}

	public void LoadNextQuest()
	{
		// Advances only once every task of the current quest is done; otherwise nothing changes.
		if (!this.AllTaskofQuestSolved())
		{
			return;
		}
		if (this.currentQuestID == 55)
		{
			// Called by name through Invoke, so renaming ChangeSpriteToFreeTask breaks this
			// delayed call without a compile error.
			base.Invoke("ChangeSpriteToFreeTask", 0.6f);
		}
		this.currentQuestID++;
		// If the Quests XML has no quest with the incremented ID, ParseQuestXml sets currentQuest
		// to null and the daytime lists take over.
		this.ParseQuestXml();
		GUIController.Instance.PanelTaskQuestToolTippDone.SetActive(false);
		GUIController.Instance.PanelTaskQuestToolTippContinue.SetActive(false);
		// The New tooltip is shown only when the menu is closed, the top buttons are visible, the
		// quest button is above half scale and no panel, minigame, timebreaker, level-up or
		// tutorial is active.
		if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && GUIController.Instance.PanelTaskQuestButton.transform.localScale.x > 0.5f && !GUIController.Instance.IsAnyPanelOpen() && MenuAnimationHandler.Instance.TopButtonState == MenuAnimationHandler.TopButtonStates.Visible && !AnimationController.Instance.IsPlayingMinigames && !TimebreakerController.Instance.IsInTimebreaker && !GUIController.Instance.IsGuiPreparedForLevelUp() && !FirstThreeMinutesController.Instance.IsInTutorial())
		{
			GUIController.Instance.PanelTaskQuestToolTippNew.SetActive(true);
		}
		GUIController.Instance.StartTaskQuestSeen = false;
	}

	public void CheckForCurrentFrogAndLevelCustomization()
	{
		// Reports the worn customization with checkAutomatically true, so free tasks with a
		// Category condition stop the loop in CheckTask.
		this.CheckTask(TaskType.BodyColor, ItemController.Instance.GetCurrentCustomizationColorID(), 0, Enums.AnalyticsType.None, true);
		this.CheckTask(TaskType.EyeColor, ItemController.Instance.GetCurrentCustomizationEyeColorID(), 0, Enums.AnalyticsType.None, true);
		this.CheckTask(TaskType.Clothing, ItemController.Instance.GetCurrentCustomizationSuitID(), 0, Enums.AnalyticsType.None, true);
		this.CheckTask(TaskType.HatOrGlasses, ItemController.Instance.GetCurrentCustomizationHatID(), 0, Enums.AnalyticsType.None, true);
		// Hat and glasses are both checked under HatOrGlasses, so either one can satisfy a task of
		// that type.
		this.CheckTask(TaskType.HatOrGlasses, ItemController.Instance.GetCurrentCustomizationGlassesID(), 0, Enums.AnalyticsType.None, true);
		foreach (EnvironmentCustomizationSlot current in EnvironmentCustomizationController.Instance.GetCustomizationSlots())
		{
			// Each environment slot's item is reported as both a middle and a big customization,
			// and the task decides whether the ID matches.
			this.CheckTask(TaskType.EnvCustMiddle, current.GetCustomizedItemID(), 0, Enums.AnalyticsType.None, true);
			this.CheckTask(TaskType.EnvCustBig, current.GetCustomizedItemID(), 0, Enums.AnalyticsType.None, true);
		}
	}

	private void ChangeSpriteToFreeTask()
	{
		// Adds the effect prefab as a child of the quest button, then refreshes the tooltip state
		// through SetFreeTaskLabel.
		NGUITools.AddChild(GUIController.Instance.PanelTaskQuestButton, this.ChangeToFreeTaskFx);
		this.SetFreeTaskLabel();
	}

	/// <summary>
	/// Draws a random task of one difficulty whose type is not in taskTypes; if every task is
	/// excluded it falls back to any task of that difficulty, and an empty pool makes the indexing
	/// throw.
	/// </summary>
	private Task SelectTaskWithOutTypes(List<TaskType> taskTypes, TaskDifficulty difficulty)
	{
		List<Task> list = new List<Task>();
		switch (difficulty)
		{
		case TaskDifficulty.Easy:
			list = this.easyTasks;
			break;
		case TaskDifficulty.Middle:
			list = this.middleTasks;
			break;
		case TaskDifficulty.Hard:
			list = this.hardTasks;
			break;
		}
		if (taskTypes.Count < 1)
		{
			// With no exclusions any task in the pool can be drawn; Random.Range with int bounds
			// excludes the upper bound, so the index stays below Count.
			return list[UnityEngine.Random.Range(0, list.Count)].CloneTask();
		}
		List<Task> list2 = new List<Task>();
		for (int i = 0; i < list.Count; i++)
		{
			bool flag = false;
			TaskType taskType = list[i].GetTaskType();
			for (int j = 0; j < taskTypes.Count; j++)
			{
				if (taskType == taskTypes[j])
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				list2.Add(list[i].CloneTask());
			}
		}
		if (list2.Count == 0)
		{
			return list[UnityEngine.Random.Range(0, list.Count)].CloneTask();
		}
		return list2[UnityEngine.Random.Range(0, list2.Count)].CloneTask();
	}

	/// <summary>
	/// Fills each daytime with three tasks and varies their types using two lists: list holds the
	/// types to avoid, list2 collects the types drawn for the current daytime.
	/// </summary>
	public void CreateTasks()
	{
		List<TaskType> list = new List<TaskType>();
		List<TaskType> list2 = new List<TaskType>();
		this.morningTasks = new List<Task>(3);
		this.morningTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Easy));
		// Morning tasks avoid only types already drawn earlier that morning, since list starts
		// empty.
		list.Add(this.morningTasks[0].GetTaskType());
		this.morningTasks[0].ModifyTask();
		this.morningTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Middle));
		list.Add(this.morningTasks[1].GetTaskType());
		this.morningTasks[1].ModifyTask();
		this.morningTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Hard));
		list.Add(this.morningTasks[2].GetTaskType());
		this.morningTasks[2].ModifyTask();
		this.noonTasks = new List<Task>(3);
		// Noon avoids the three morning types plus earlier noon types, while list2 records only
		// noon's own types.
		this.noonTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Easy));
		list2.Add(this.noonTasks[0].GetTaskType());
		list.Add(this.noonTasks[0].GetTaskType());
		this.noonTasks[0].ModifyTask();
		this.noonTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Middle));
		list2.Add(this.noonTasks[1].GetTaskType());
		list.Add(this.noonTasks[1].GetTaskType());
		this.noonTasks[1].ModifyTask();
		this.noonTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Hard));
		list2.Add(this.noonTasks[2].GetTaskType());
		list.Add(this.noonTasks[2].GetTaskType());
		this.noonTasks[2].ModifyTask();
		// From here each daytime avoids only the previous daytime's types and its own earlier
		// picks; for example afternoon avoids noon's three types.
		list = list2;
		list2 = new List<TaskType>();
		this.afternoonTasks = new List<Task>(3);
		this.afternoonTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Easy));
		list2.Add(this.afternoonTasks[0].GetTaskType());
		list.Add(this.afternoonTasks[0].GetTaskType());
		this.afternoonTasks[0].ModifyTask();
		this.afternoonTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Middle));
		list2.Add(this.afternoonTasks[1].GetTaskType());
		list.Add(this.afternoonTasks[1].GetTaskType());
		this.afternoonTasks[1].ModifyTask();
		// The third afternoon slot is drawn from the Middle pool, unlike the Hard draw in the
		// other daytimes.
		this.afternoonTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Middle));
		list2.Add(this.afternoonTasks[2].GetTaskType());
		list.Add(this.afternoonTasks[2].GetTaskType());
		this.afternoonTasks[2].ModifyTask();
		list = list2;
		list2 = new List<TaskType>();
		this.eveningTasks = new List<Task>(3);
		this.eveningTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Easy));
		list2.Add(this.eveningTasks[0].GetTaskType());
		list.Add(this.eveningTasks[0].GetTaskType());
		this.eveningTasks[0].ModifyTask();
		this.eveningTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Middle));
		list2.Add(this.eveningTasks[1].GetTaskType());
		list.Add(this.eveningTasks[1].GetTaskType());
		this.eveningTasks[1].ModifyTask();
		this.eveningTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Hard));
		list2.Add(this.eveningTasks[2].GetTaskType());
		list.Add(this.eveningTasks[2].GetTaskType());
		this.eveningTasks[2].ModifyTask();
		list = list2;
		this.nightTasks = new List<Task>(3);
		// list still refers to the evening types, so night avoids those and its own earlier picks.
		this.nightTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Easy));
		list.Add(this.nightTasks[0].GetTaskType());
		this.nightTasks[0].ModifyTask();
		this.nightTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Middle));
		list.Add(this.nightTasks[1].GetTaskType());
		this.nightTasks[1].ModifyTask();
		this.nightTasks.Add(this.SelectTaskWithOutTypes(list, TaskDifficulty.Hard));
		list.Add(this.nightTasks[2].GetTaskType());
		this.nightTasks[2].ModifyTask();
		// Dates the set at 06:00 of today's local date, whatever time CreateTasks actually runs.
		this.taskGenerationTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 6, 0, 0);
	}

	/// <summary>
	/// taskID is used as an index into the quest's task list.
	/// </summary>
	public void SetTaskToIsNotDoneForTutorial(int taskID)
	{
		if (this.currentQuest != null)
		{
			List<Task> questTasks = this.currentQuest.GetQuestTasks();
			questTasks[taskID].SetIsDone(false);
		}
	}

	public void TriggerIllnessTask()
	{
		if (this.HasActiveQuest())
		{
			return;
		}
		foreach (Task current in this.GetTasksForCurrentDayTime())
		{
			if (!current.IsDone() && current.GetTaskType() == TaskType.Illness)
			{
			}
		}
	}

	public void TriggerIllnessQuest()
	{
		foreach (Task current in this.currentQuest.GetQuestTasks())
		{
			if (current.GetTaskType() == TaskType.Illness)
			{
				if (!current.IsDone())
				{
				}
			}
		}
	}

	public void SkipTaskAtIndex(int index)
	{
		// Indices at or past the list's Count are ignored.
		List<Task> tasksForCurrentDayTime = this.GetTasksForCurrentDayTime();
		if (index < tasksForCurrentDayTime.Count)
		{
			Task task = tasksForCurrentDayTime[index];
			if (task != null)
			{
				task.SkipTask(false);
			}
		}
	}

	/// <summary>
	/// In quest mode only the ID is matched and difficulty is ignored; in daily mode both must
	/// match; only the first match is handled in either mode.
	/// </summary>
	public void SkipQuestTaskWithID(int id, TaskDifficulty difficulty, GameObject parentPanel = null)
	{
		if (this.currentQuest != null)
		{
			List<Task> questTasks = this.currentQuest.GetQuestTasks();
			if (questTasks != null)
			{
				foreach (Task current in questTasks)
				{
					if (current.GetTaskID() == id)
					{
						// Exactly enough karma is accepted; for example karma 10 and skip cost 10
						// pass and leave 0.
						if (Player.Instance.GetKarma() - current.GetSkipValue() >= 0)
						{
							Player.Instance.KarmaRemove(current.GetSkipValue(), Enums.AutoSaveCause.DailyTasks);
							this.taskToSkip = current;
							this.SkipQuestEndShowMessagePanel();
						}
						else
						{
							GUIController.Instance.CloseTaskQuestPanel(parentPanel, false, false, false);
							DebugController.LogWarning("Not enough Karma for skipping questtask!");
							// Invoked by name after half a second, following the close of the task
							// panel.
							base.Invoke("OpenNotEnoughKarmaPanelAfterDelay", 0.5f);
						}
						break;
					}
				}
			}
		}
		else
		{
			foreach (Task current2 in this.GetTasksForCurrentDayTime())
			{
				if (current2.GetDifficulty() == difficulty && current2.GetTaskID() == id)
				{
					if (Player.Instance.GetKarma() - current2.GetSkipValue() >= 0)
					{
						Player.Instance.KarmaRemove(current2.GetSkipValue(), Enums.AutoSaveCause.DailyTasks);
						this.taskToSkip = current2;
						this.SkipFreeTask();
					}
					else
					{
						GUIController.Instance.CloseTaskQuestPanel(parentPanel, false, false, false);
						DebugController.LogWarning("Not enough Karma for skipping questtask!");
						base.Invoke("OpenNotEnoughKarmaPanelAfterDelay", 0.5f);
					}
					break;
				}
			}
		}
	}

	private void OpenNotEnoughKarmaPanelAfterDelay()
	{
		GUIController.Instance.OpenNotEnoughKarmaPanel();
		if (GUIController.Instance.FeedbackPanelStack.Count > 0)
		{
			// Marks the panel at index 0 of the feedback stack so it can tell that the task system
			// opened it; this expects that entry to carry a NotEnoughKarmaGui.
			GUIController.Instance.FeedbackPanelStack[0].GetComponent<NotEnoughKarmaGui>().CalledByTaskQuest = true;
		}
	}

	private void SkipQuestEndShowMessagePanel()
	{
		this.taskToSkip.SkipTask(false);
		// Rechecking right after the skip lets skipping the last open task start the
		// quest-complete flow.
		this.CheckQuestSolved();
	}

	private void SkipFreeTask()
	{
		// Daily tasks are skipped with true, quest tasks with false.
		this.taskToSkip.SkipTask(true);
	}

	public void SetFreeTaskLabel()
	{
		// In daily mode all three quest tooltips are hidden, but only while the menu is closed and
		// no toy, minigame, level-up, timebreaker or panel is active.
		if (!this.HasActiveQuest())
		{
			if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !ToyController.Instance.PlayingWithToySession && !AnimationController.Instance.IsPlayingMinigames && MenuAnimationHandler.Instance.TopButtonState == MenuAnimationHandler.TopButtonStates.Visible && !GUIController.Instance.IsGuiPreparedForLevelUp() && !TimebreakerController.Instance.IsInTimebreaker && !GUIController.Instance.IsAnyPanelOpen())
			{
				GUIController.Instance.PanelTaskQuestToolTippNew.SetActive(false);
				GUIController.Instance.PanelTaskQuestToolTippContinue.SetActive(false);
				GUIController.Instance.PanelTaskQuestToolTippDone.SetActive(false);
			}
		}
		else
		{
			if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !ToyController.Instance.PlayingWithToySession && !AnimationController.Instance.IsPlayingMinigames && MenuAnimationHandler.Instance.TopButtonState == MenuAnimationHandler.TopButtonStates.Visible && !GUIController.Instance.IsAnyPanelOpen() && !GUIController.Instance.IsGuiPreparedForLevelUp() && !TimebreakerController.Instance.IsInTimebreaker && GUIController.Instance.PanelTaskQuestButton.transform.localScale.x > 0.5f)
			{
				GUIController.Instance.SetTaskQuestToolTipp();
			}
			// The quest icon is refreshed on every call in quest mode, even when the tooltip is
			// left as it is.
			GUIController.Instance.SetActualTaskQuestIconDependingOnAtlas();
		}
	}

	public int GetCurrentQuestID()
	{
		return this.currentQuestID;
	}

	/// <summary>
	/// True once the player is past questID, or on it with at least one task done; always false
	/// without an active quest. Example for questID 5: current 7 gives true, current 5 with nothing
	/// done gives false.
	/// </summary>
	public bool HasSeenSpecialQuestToActivateNewButton(int questID)
	{
		if (this.HasActiveQuest())
		{
			if (this.currentQuestID > questID)
			{
				return true;
			}
			if (this.currentQuestID == questID)
			{
				foreach (Task current in this.currentQuest.GetQuestTasks())
				{
					if (current.IsDone())
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public void LoadValues(bool afterPause = false)
	{
		// The quest is parsed first so that saved progress has a currentQuest to load into; saved
		// progress is dropped when no quest matches.
		this.currentQuestID = PlayerPrefs.GetInt("Quest", 0);
		this.ParseQuestXml();
		string @string = PlayerPrefs.GetString("SavedQuest", string.Empty);
		if (!string.IsNullOrEmpty(@string))
		{
			JSONObject jSONObject = new JSONObject(@string, -2, false, false);
			JSONObject field = jSONObject.GetField("quest");
			if (field != null && this.currentQuest != null)
			{
				this.currentQuest.LoadQuest(field);
			}
		}
		string string2 = PlayerPrefs.GetString("SavedTasks", string.Empty);
		if (!string.IsNullOrEmpty(string2))
		{
			JSONObject jSONObject2 = new JSONObject(string2, -2, false, false);
			JSONObject field2 = jSONObject2.GetField("timestamp");
			if (field2 != null)
			{
				DateTime dateTime = Helpers.TimeFromUnixTimestamp((int)field2.n);
				// Tasks older than 24 hours, or dated more than 48 hours ahead, are regenerated;
				// for example a 06:00 set loaded at 07:00 the next day is 25 hours old and is
				// replaced.
				if (DateTime.Now.Subtract(dateTime).TotalHours >= 24.0 || DateTime.Now.Subtract(dateTime).TotalHours < -48.0)
				{
					this.CreateTasks();
				}
				else
				{
					// Fresh tasks are created first so every slot has a task of the right
					// difficulty, and the saved lists then overwrite them by index.
					this.CreateTasks();
					this.taskGenerationTime = dateTime;
					field2 = jSONObject2.GetField("MorningTasks");
					if (field2 != null)
					{
						this.LoadDaytimeTaskList(field2, ref this.morningTasks);
					}
					field2 = jSONObject2.GetField("NoonTasks");
					if (field2 != null)
					{
						this.LoadDaytimeTaskList(field2, ref this.noonTasks);
					}
					field2 = jSONObject2.GetField("AfternoonTasks");
					if (field2 != null)
					{
						this.LoadDaytimeTaskList(field2, ref this.afternoonTasks);
					}
					field2 = jSONObject2.GetField("EveningTasks");
					if (field2 != null)
					{
						this.LoadDaytimeTaskList(field2, ref this.eveningTasks);
					}
					field2 = jSONObject2.GetField("NightTasks");
					if (field2 != null)
					{
						this.LoadDaytimeTaskList(field2, ref this.nightTasks);
					}
				}
			}
		}
		else
		{
			this.CreateTasks();
			DebugController.LogWarning("SavedTasks are empty");
		}
		// Runs after both quest and task state are restored, so the check reaches the loaded
		// quest.
		if (this.GetCurrentQuestID() == 5 && PlayerPrefs.GetInt("SponsorPaySeen", -1) == 1)
		{
			this.CheckTask(TaskType.Special, 4, 1, Enums.AnalyticsType.None, false);
		}
		// Unity's object test is false for a missing or destroyed instance, so the counter is
		// refreshed only when it exists.
		if (TaskCounterButton.Instance)
		{
			TaskCounterButton.Instance.InitTaskCounter();
		}
	}

	private void LoadDaytimeTaskList(JSONObject jsonDaytimeTasks, ref List<Task> dayTimeList)
	{
		// Loops over the generated slots, so extra saved entries are ignored and slots missing
		// from the save keep their generated task.
		for (int i = 0; i < dayTimeList.Count; i++)
		{
			if (i < jsonDaytimeTasks.list.Count)
			{
				JSONObject jSONObject = jsonDaytimeTasks.list[i];
				int id = (int)jSONObject.GetField("id").n;
				// Replacement comes before Load so the saved state lands on the restored task;
				// when the ID is not found, the state is loaded into the freshly drawn task
				// instead.
				this.LoadPreviousCreatedTask(id, i, ref dayTimeList);
				dayTimeList[i].Load(jSONObject);
				dayTimeList[i].Validate();
				dayTimeList[i].SetValuesForTaskCategory();
			}
		}
	}

	/// <summary>
	/// Rebuilds the task in slot 0, 1 or 2 from the master list by its saved id. Slot 0 looks in
	/// Easy. Slot 1 looks in Middle. Slot 2 looks in the pool of the task drawn for it. If the id is not found, the slot keeps the task
	/// drawn by CreateTasks. Any index above 2 is ignored.
	/// </summary>
	private void LoadPreviousCreatedTask(int taskID, int index, ref List<Task> daytimeTaskList)
	{
		switch (index)
		{
		case 0:
		{
			Task taskWithID = this.GetTaskWithID(TaskDifficulty.Easy, taskID);
			if (taskWithID != null)
			{
				daytimeTaskList[0] = taskWithID;
				daytimeTaskList[0].ModifyTask();
			}
			break;
		}
		case 1:
		{
			Task taskWithID2 = this.GetTaskWithID(TaskDifficulty.Middle, taskID);
			if (taskWithID2 != null)
			{
				daytimeTaskList[1] = taskWithID2;
				daytimeTaskList[1].ModifyTask();
			}
			break;
		}
		case 2:
		{
			Task taskWithID3 = this.GetTaskWithID(daytimeTaskList[2].GetDifficulty(), taskID);
			if (taskWithID3 != null)
			{
				daytimeTaskList[2] = taskWithID3;
				daytimeTaskList[2].ModifyTask();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Returns the CloneTask result for the first task with this ID in the pool of that difficulty,
	/// or null when there is no match.
	/// </summary>
	private Task GetTaskWithID(TaskDifficulty difficulty, int taskID)
	{
		List<Task> list = null;
		switch (difficulty)
		{
		case TaskDifficulty.Easy:
			list = this.easyTasks;
			break;
		case TaskDifficulty.Middle:
			list = this.middleTasks;
			break;
		case TaskDifficulty.Hard:
			list = this.hardTasks;
			break;
		}
		if (list != null)
		{
			foreach (Task current in list)
			{
				if (current.GetTaskID() == taskID)
				{
					return current.CloneTask();
				}
			}
		}
		return null;
	}

	public void SaveValues()
	{
		// When a quest is active this is overwritten just below with the quest's own ID.
		PlayerPrefs.SetInt("Quest", this.currentQuestID);
		if (this.currentQuest != null)
		{
			JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
			jSONObject.AddField("quest", this.currentQuest.SaveQuest());
			PlayerPrefs.SetInt("Quest", this.currentQuest.GetQuestID());
			PlayerPrefs.SetString("SavedQuest", jSONObject.ToString());
		}
		JSONObject jSONObject2 = new JSONObject(JSONObject.Type.OBJECT);
		// The generation time, not the save time, so reloading does not reset the 24-hour limit in
		// LoadValues.
		jSONObject2.AddField("timestamp", Helpers.UnixTimestampFromDateTime(this.taskGenerationTime));
		if (this.morningTasks != null)
		{
			// Tasks are written in list order, which LoadDaytimeTaskList relies on to match saved
			// entries to slots by index; a null list is left out, so loading keeps generated tasks
			// for that daytime.
			JSONObject jSONObject3 = new JSONObject(JSONObject.Type.ARRAY);
			using (List<Task>.Enumerator enumerator = this.morningTasks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Task current = enumerator.Current;
					jSONObject3.Add(current.Save());
				}
			}
			jSONObject2.AddField("MorningTasks", jSONObject3);
		}
		if (this.noonTasks != null)
		{
			JSONObject jSONObject4 = new JSONObject(JSONObject.Type.ARRAY);
			using (List<Task>.Enumerator enumerator2 = this.noonTasks.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					Task current2 = enumerator2.Current;
					jSONObject4.Add(current2.Save());
				}
			}
			jSONObject2.AddField("NoonTasks", jSONObject4);
		}
		if (this.afternoonTasks != null)
		{
			JSONObject jSONObject5 = new JSONObject(JSONObject.Type.ARRAY);
			using (List<Task>.Enumerator enumerator3 = this.afternoonTasks.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					Task current3 = enumerator3.Current;
					jSONObject5.Add(current3.Save());
				}
			}
			jSONObject2.AddField("AfternoonTasks", jSONObject5);
		}
		if (this.eveningTasks != null)
		{
			JSONObject jSONObject6 = new JSONObject(JSONObject.Type.ARRAY);
			using (List<Task>.Enumerator enumerator4 = this.eveningTasks.GetEnumerator())
			{
				while (enumerator4.MoveNext())
				{
					Task current4 = enumerator4.Current;
					jSONObject6.Add(current4.Save());
				}
			}
			jSONObject2.AddField("EveningTasks", jSONObject6);
		}
		if (this.nightTasks != null)
		{
			JSONObject jSONObject7 = new JSONObject(JSONObject.Type.ARRAY);
			using (List<Task>.Enumerator enumerator5 = this.nightTasks.GetEnumerator())
			{
				while (enumerator5.MoveNext())
				{
					Task current5 = enumerator5.Current;
					jSONObject7.Add(current5.Save());
				}
			}
			jSONObject2.AddField("NightTasks", jSONObject7);
		}
		PlayerPrefs.SetString("SavedTasks", jSONObject2.ToString());
	}

	/// <summary>
	/// Reads PlayerPrefs rather than live fields, so SaveValues must run first for the output to
	/// match the current state; the JSON strings are URL-escaped.
	/// </summary>
	public void SerializeValues(ref JSONObject json)
	{
		json.AddField("Quest", PlayerPrefs.GetInt("Quest", 0));
		json.AddField("SavedQuest", WWW.EscapeURL(PlayerPrefs.GetString("SavedQuest", string.Empty)));
		json.AddField("SavedTasks", WWW.EscapeURL(PlayerPrefs.GetString("SavedTasks", string.Empty)));
	}

	/// <summary>
	/// Writes only to PlayerPrefs; the controller's fields change once LoadValues runs afterwards.
	/// </summary>
	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("Quest"))
		{
			PlayerPrefs.SetInt("Quest", (int)json.GetField("Quest").n);
		}
		if (json.HasField("SavedQuest"))
		{
			PlayerPrefs.SetString("SavedQuest", WWW.UnEscapeURL(json.GetField("SavedQuest").str));
		}
		if (json.HasField("SavedTasks"))
		{
			PlayerPrefs.SetString("SavedTasks", WWW.UnEscapeURL(json.GetField("SavedTasks").str));
		}
	}

	private void ParseTaskXml()
	{
		TextAsset textAsset = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "Tasks");
		if (textAsset == null)
		{
			textAsset = this.DefaultTaskTextAsset;
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(textAsset.text);
		// Only the first Factors element is read.
		XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("Factors");
		if (elementsByTagName.Count > 0)
		{
			this.ParseTaskFactors(elementsByTagName[0]);
		}
		// Every Easy, Middle and Hard element in the document adds to its pool, and each pool is
		// rebuilt, so a second call replaces earlier tasks.
		elementsByTagName = xmlDocument.GetElementsByTagName("Easy");
		this.easyTasks = new List<Task>();
		this.AddTaskToList(elementsByTagName, ref this.easyTasks);
		elementsByTagName = xmlDocument.GetElementsByTagName("Middle");
		this.middleTasks = new List<Task>();
		this.AddTaskToList(elementsByTagName, ref this.middleTasks);
		elementsByTagName = xmlDocument.GetElementsByTagName("Hard");
		this.hardTasks = new List<Task>();
		this.AddTaskToList(elementsByTagName, ref this.hardTasks);
	}

	private void AddTaskToList(XmlNodeList xmlNodes, ref List<Task> taskList)
	{
		foreach (XmlNode xmlNode in xmlNodes)
		{
			foreach (XmlNode xmlNode2 in xmlNode)
			{
				// Only direct children named Task are parsed, and tasks the parser rejects with
				// null are skipped.
				if (xmlNode2.Name == "Task")
				{
					Task task = TaskQuestParser.ParseTask(xmlNode2);
					if (task != null)
					{
						task.SetTaskValueAfterRead(true);
						taskList.Add(task);
					}
				}
			}
		}
	}

	/// <summary>
	/// Unknown factor elements are logged and ignored. Values are parsed with int.Parse under the
	/// current culture and float.Parse under the invariant culture, and a malformed value throws.
	/// </summary>
	private void ParseTaskFactors(XmlNode factorsNode)
	{
		foreach (XmlNode xmlNode in factorsNode)
		{
			string name = xmlNode.Name;
			switch (name)
			{
			case "ExchangeCoinToKarma":
				this.exchangeCoinsToKarma = int.Parse(xmlNode.InnerText);
				break;
			case "CoinRewardFactor":
				this.coinRewardFactor = int.Parse(xmlNode.InnerText);
				break;
			case "XpRewardFactor":
				this.xpRewardFactor = int.Parse(xmlNode.InnerText);
				break;
			case "SkipValueFactor":
				this.skipValueFactor = float.Parse(xmlNode.InnerText, CultureInfo.InvariantCulture);
				break;
			case "TaskCategoryValues":
				this.ParseTaskCategoryValues(xmlNode);
				break;
			default:
				DebugController.Log("Factor '" + xmlNode.Name + "' not parsed!");
				break;
			}
		}
	}

	private void ParseTaskCategoryValues(XmlNode categoryValueNodes)
	{
		// A new map replaces any earlier one; children whose element name matches no TaskType name
		// are ignored, and a repeated name makes Dictionary.Add throw.
		this.taskCategoryValues = new Dictionary<TaskType, int>();
		foreach (XmlNode xmlNode in categoryValueNodes.ChildNodes)
		{
			Array values = Enum.GetValues(typeof(TaskType));
			for (int i = 0; i < values.Length; i++)
			{
				if (((TaskType)((int)values.GetValue(i))).ToString() == xmlNode.Name)
				{
					this.taskCategoryValues.Add((TaskType)((int)values.GetValue(i)), int.Parse(xmlNode.InnerText));
				}
			}
		}
	}

	private void ReadXml()
	{
		TextAsset textAsset = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "Quests");
		if (textAsset == null)
		{
			textAsset = this.DefaultQuestTextAsset;
		}
		this.xmlDocQuest = new XmlDocument();
		this.xmlDocQuest.LoadXml(textAsset.text);
	}

	private void ParseQuestXml()
	{
		if (this.xmlDocQuest == null)
		{
			this.ReadXml();
		}
		// The first Quest element whose QuestID attribute equals currentQuestID wins; each Quest
		// element is expected to carry a numeric QuestID attribute.
		XmlNodeList elementsByTagName = this.xmlDocQuest.GetElementsByTagName("Quest");
		foreach (XmlNode xmlNode in elementsByTagName)
		{
			if (xmlNode.Attributes != null)
			{
				int questID = int.Parse(xmlNode.Attributes["QuestID"].InnerText);
				if (questID == this.currentQuestID)
				{
					this.currentQuest = TaskQuestParser.ParseQuest(xmlNode);
					this.currentQuest.SetTaskValues();
					return;
				}
			}
		}
		// With no match the controller drops its quest and the daytime tasks take over.
		this.currentQuest = null;
		DebugController.LogWarning(string.Concat(new object[]
		{
			"No quest with currentQuestID:",
			this.currentQuestID,
			" found!!!"
		}));
	}
}
