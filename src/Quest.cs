/*
 * Holds one quest's tasks and rewards, passes game events to the tasks whose type matches, logs
 * item and boost analytics for events that no matching task took, and saves or restores task
 * progress as JSON keyed by quest and task ids. The setters and Add methods build the quest, while
 * CheckQuest and the Checker methods drive it. GiveRewards hands the reward list to the scene;
 * callers use CheckTasksSolved to tell when all tasks are done.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Quest
{
	private int questId;
	
	private string questIconName;
	private string questTitle = string.Empty;
	private string questDescription = string.Empty;

	private List<Task> questTasks = new List<Task>();
	
	private List<Reward> questRewards = new List<Reward>();
	
	/// <summary>
	/// Only unfinished tasks of the given type see the event. isRightTaskType records whether any
	/// of them did, and the analytics below log only when none did.
	/// </summary>
	public void CheckQuest(TaskType taskType, int id, int value = 0, Enums.AnalyticsType analyticsType = Enums.AnalyticsType.None, bool checkAutomatically = false)
	{
		bool isRightTaskType = false;
		foreach (Task task in questTasks)
		{
			if (task.IsDone())
			{
				continue;
			}
			if(task.GetTaskType() == taskType)
			{
				// for quest with taskCondition Category only let the CheckQuest method work from an external call
				if(checkAutomatically && task.taskCondition.conditionType == TaskConditionType.Category)
				{
					return;
				}
				isRightTaskType = true;
				task.CheckTask(id, value, analyticsType);
			}
		}

		// Bought and used items go to item analytics and boost mode goes to boost analytics; any
		// other type logs nothing.
		if (analyticsType == Enums.AnalyticsType.ItemBought || analyticsType == Enums.AnalyticsType.ItemUsed)
			ItemActionAnalytics(id, analyticsType, isRightTaskType);
		else if (analyticsType == Enums.AnalyticsType.BoostMode)
			BoostModusAnalytics(value, isRightTaskType);
	}

	private void BoostModusAnalytics(int value, bool isRightTaskType)
	{
		if (!isRightTaskType)
		{
			// A nonzero value is logged as a start with BoostTime of value * 60, so 3 gives 180; a
			// value of zero is logged as a failed challenge.
			if (value != 0) 
			{
				Analytics.LogEvent("BoostMode", string.Empty, "Started", "Level", LevelController.Instance.GetCurrentLevel(), new string[]{"BoostTime:" + (value * 60)}, true, new string[]{"Regular"});	
			} 
			else 
			{
				Analytics.LogEvent("BoostMode", string.Empty, "ChallengeFailed", "Level", LevelController.Instance.GetCurrentLevel(), null, true, new string[]{"Regular"});
			}
		}
	}

	private void ItemActionAnalytics(int id, Enums.AnalyticsType itemUsingType, bool isRightTaskType)
	{
		Item item = ItemController.Instance.GetItemByID(id);
		string eventName = string.Empty;

		// No event name is set for a matched task or during the tutorial, and an empty name skips
		// the log call below.
		if (itemUsingType == Enums.AnalyticsType.ItemBought && !isRightTaskType && !FirstThreeMinutesController.Instance.IsInTutorial())
			eventName = "Bought";
		else if (itemUsingType == Enums.AnalyticsType.ItemUsed && !isRightTaskType && !FirstThreeMinutesController.Instance.IsInTutorial())
			eventName = "Used";

		string adTag = "Regular";
		// Items tied to a game event are tagged Promo and all others Regular.
		if (item.GameEventType != GameEventType.None)
			adTag = "Promo";

		if (!string.IsNullOrEmpty(eventName))
			Analytics.LogEvent(item.Category.ToString(), "Item", eventName, "Level", LevelController.Instance.GetCurrentLevel(), new string[]{"Item:" + item.ItemName.Replace(".Title", string.Empty)}, true, new string[]{adTag});
	}
	
	#region Getter/Setter
	
	public string GetQuestIconName()
	{
		return questIconName;
	}
	
	public int GetQuestID()
	{
		return questId;
	}
	
	public string GetQuestTitle()
	{
		return questTitle;
	}

	public string GetQuestDescription()
	{
		return questDescription;
	}
	
	public List<Task> GetQuestTasks()
	{
		return questTasks;
	}
	
	public List<Reward> GetQuestRewards()
	{
		return questRewards;
	}

	public int GetTaskCount()
	{
		return questTasks.Count;
	}
	
	public int GetSolvedTasksCount()
	{
		int solvedTasks = 0;
		
		foreach (Task task in questTasks)
		{
			if (task.IsDone())
			{
				solvedTasks++;
			}	
		}
		
		return solvedTasks;
	}
	
	public void SetQuestID(int id)
	{
		questId = id;
	}
	
	public void SetTitleKey (string key)
	{
		questTitle = key;
	}

	public void SetDescriptionKey (string key)
	{
		questDescription = key;
	}

	public void SetIconName(string icon)
	{
		questIconName = icon;
	}
	
	public void RemoveQuestReward(Reward reward)
	{
		questRewards.Remove(reward);
	}
	
	public void AddQuestReward(Reward reward)
	{
		questRewards.Add(reward);
	}

	public void AddQuestTask(Task task)
	{
		questTasks.Add(task);
	}

	public void RemoveTask(Task task)
	{
		questTasks.Remove(task);
	}
	#endregion

	#region Checker
	
	public void CheckSoftgate()
	{
		if (questTasks != null)
		{
			foreach (Task task in questTasks)
			{
				if (!task.IsDone())
				{
					task.CheckSoftgate(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Stays false for an empty task list; otherwise it becomes true only when the loop reaches the
	/// end without finding an unfinished task.
	/// </summary>
	public bool CheckTasksSolved()
	{
		bool isQuestSolved = false;
		
		foreach (Task t in questTasks)
		{
			if (!t.IsDone())
			{
				isQuestSolved = false;
				break;
			}
			
			isQuestSolved = true;
		}
		
		return isQuestSolved;
	}
	
	public void GiveRewards()
	{
		SceneRewardsController.Instance.PlaceRewardsIntoScene(questRewards);
	}
	
	public void SetTaskValues()
	{
		foreach (Task task in questTasks)
		{
			task.SetTaskValueAfterRead(false);
		}
	}
	#endregion
	
	#region Save/Load
	
	/// <summary>
	/// A missing id field leaves id at -1, and any id that differs from this quest's id leaves the
	/// quest untouched. Saved tasks are matched to existing tasks by id, and saved ids with no
	/// match are ignored. An exception is logged and ends the load, so tasks loaded before it keep
	/// their loaded state.
	/// </summary>
	public void LoadQuest(JSONObject jsonQuest)
	{
		try
		{
			int id = -1;
			
			JSONObject idJson = jsonQuest.GetField("id");
			
			if (idJson != null)
			{
				id = (int)idJson.n;
			}
			
			if (id != questId)
			{
				return;
			}
			
			JSONObject jsonTasks = jsonQuest.GetField("tasks");
			
			if (jsonTasks != null)
			{
				foreach (JSONObject jsonTask in jsonTasks.list)
				{
					int taskId = (int)jsonTask.GetField("id").n;
					
					foreach (Task t in questTasks)
					{
						if (t.GetTaskID() == taskId)
						{
							t.Load(jsonTask);
							break;
						}
					}
				}
			}
		}
		catch (Exception e)
		{
			DebugController.Log(e.ToString());
		}
	}
	
	/// <summary>
	/// Writes the quest id and one entry per task from Task.Save, which is the shape LoadQuest
	/// reads back.
	/// </summary>
	public JSONObject SaveQuest()
	{
		JSONObject jsonQuest = new JSONObject(JSONObject.Type.OBJECT);
		
		jsonQuest.AddField("id", questId);
		
		JSONObject jsonTasks = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach (Task t in questTasks)
		{
			jsonTasks.Add(t.Save());
		}
		
		jsonQuest.AddField("tasks", jsonTasks);
		
		return jsonQuest;
	}
	
	#endregion
}
