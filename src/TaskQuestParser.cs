/*
 * Converts quests and their tasks between XML nodes and Quest, Task, TaskCondition and
 * TaskSubCondition objects, in both directions. ParseQuest reads the QuestID attribute and
 * dispatches on child element names. It hands each reward to Reward and each task to ParseTask,
 * which parses the condition through ParseTaskCondition and ParseTaskSubCondition. The write
 * methods emit the same element names that the parsers read. All methods are static and keep no
 * state. The writers use the XmlDocument only to create nodes and return them unattached, so the
 * caller must append the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class TaskQuestParser {
	#region ParseQuest
	/// <summary>
	/// Child elements with unknown names fall through the switch, and a missing element leaves that
	/// field at the Quest's default. If the node has attributes but no QuestID, the indexer yields
	/// null and reading InnerText throws. Non-numeric text makes int.Parse throw. Unlike ParseTask,
	/// nothing here catches exceptions, so they reach the caller.
	/// </summary>
	public static Quest ParseQuest(XmlNode questNode)
	{
		Quest quest = new Quest();		
		// Attributes is null only for non-element nodes. For an element it is a possibly empty
		// collection, so this guard does not skip an element that lacks QuestID.
		if(questNode.Attributes != null)
		{
			quest.SetQuestID(int.Parse(questNode.Attributes["QuestID"].InnerText));
		}

		XmlNodeList childNodes = questNode.ChildNodes;
		foreach(XmlNode childNode in childNodes)
		{
			switch(childNode.Name)
			{
					case "QuestTitleKey":
						quest.SetTitleKey(childNode.InnerText);
					break;
					case "QuestDescriptionKey":
						quest.SetDescriptionKey(childNode.InnerText);
					break;
					case "QuestIconName":
						quest.SetIconName(childNode.InnerText);
					break;
					case "QuestRewards":
					{
						// Every child of QuestRewards goes to Reward.ParseRewardFromXML, whatever
						// its element name.
						foreach(XmlNode rewardNode in childNode.ChildNodes)
						{
							quest.AddQuestReward(Reward.ParseRewardFromXML(rewardNode));
						}
					}
					break;
					case "Tasks":
					{
						foreach(XmlNode taskNode in childNode.ChildNodes)
						{							
							// ParseTask returns null when any part of a task fails to parse, so
							// that task is dropped and the remaining tasks still load.
							Task newTask = ParseTask(taskNode);
							if(newTask != null)
							{
								quest.AddQuestTask(newTask);
							}
						}
					}
					break;
			}
		}

		return quest;	
	}

	/// <summary>
	/// Rewards and tasks are always wrapped in QuestRewards and Tasks container elements, which
	/// stay empty when the lists are empty, and are written in list order.
	/// </summary>
	public static XmlNode WriteQuestToXml(Quest quest, XmlDocument doc)
	{
		XmlElement questElement = doc.CreateElement("Quest");		

		XmlAttribute questIdAttribute = doc.CreateAttribute("QuestID");
		questIdAttribute.Value = quest.GetQuestID().ToString();
		questElement.Attributes.Append(questIdAttribute);

		XmlElement titleElement = doc.CreateElement("QuestTitleKey");
		titleElement.InnerText = quest.GetQuestTitle();
		questElement.AppendChild(titleElement);

		XmlElement descriptionElement = doc.CreateElement("QuestDescriptionKey");
		descriptionElement.InnerText = quest.GetQuestDescription();
		questElement.AppendChild(descriptionElement);

		XmlElement iconElement = doc.CreateElement("QuestIconName");
		iconElement.InnerText = quest.GetQuestIconName();
		questElement.AppendChild(iconElement);		

		XmlElement questRewardElement = doc.CreateElement("QuestRewards");
		foreach(Reward questReward in quest.GetQuestRewards())
		{
			questRewardElement.AppendChild(Reward.WriteRewardToXml(questReward, doc));
		}
		questElement.AppendChild(questRewardElement);

		XmlElement questReachGoalsElement = doc.CreateElement("Tasks");
		foreach(Task questReachGoal in quest.GetQuestTasks())
		{
			questReachGoalsElement.AppendChild(WriteTaskToXml(questReachGoal, doc));
		}
		questElement.AppendChild(questReachGoalsElement);

		return questElement;
	}

	#endregion
	
	#region Parsing Methods for SingleTask

	/// <summary>
	/// Uses the same dispatch as ParseQuest, but any exception from the body is caught: a missing
	/// TaskID attribute, a non-numeric int, an unknown enum name, or an error in reward or
	/// condition parsing. The exception is written to standard output and the half-filled Task is
	/// discarded by returning null.
	/// </summary>
	public static Task ParseTask(XmlNode taskNode)
	{
		Task newTask = new Task();
		
		try
		{
			if(taskNode.Attributes != null)
			{
				newTask.SetTaskID(int.Parse(taskNode.Attributes["TaskID"].InnerText));
			}
			
			XmlNodeList childNodes = taskNode.ChildNodes;
			foreach(XmlNode childNode in childNodes)
			{
				switch(childNode.Name)
				{
				case "TaskType":
					// Enum.Parse without the ignoreCase argument is case-sensitive. It also
					// accepts a numeric string and maps it to that underlying value even when no
					// member is defined for it.
					newTask.SetTaskType((TaskType)System.Enum.Parse(typeof(TaskType), childNode.InnerText));
					break;
				case "TaskTitleKey":
					newTask.SetTaskTitleKey(childNode.InnerText);
					break;
				case "TaskDescriptionKey":
						newTask.SetTaskDescriptionKey(childNode.InnerText);
					break;
				case "SkipValue":
					newTask.SetSkipValue(int.Parse(childNode.InnerText));
					break;
				case "Softgate":
					newTask.SetSoftgateMinutes(int.Parse(childNode.InnerText));
					break;
				case "Difficulty":
					newTask.SetTaskDifficulty((TaskDifficulty)System.Enum.Parse(typeof(TaskDifficulty), childNode.InnerText));
					break;
				case "TaskCondition":
					// Assigns the field directly, so a second TaskCondition element would replace
					// the first.
					newTask.taskCondition = ParseTaskCondition(childNode);
					break;
				case "TaskRewards":
					{
						foreach(XmlNode rewardNode in childNode.ChildNodes)
						{
							newTask.AddTaskReward(Reward.ParseRewardFromXML(rewardNode));
						}
					}
					break;					
				}
			}						
		}
		catch(System.Exception ex)
		{
			System.Console.WriteLine(ex.ToString());
			return null;
		}
		
		return newTask;
	}

	/// <summary>
	/// Every scalar field is written unconditionally, including zero SkipValue and Softgate,
	/// followed by the TaskCondition and TaskRewards blocks. WriteTaskCoditionToXml dereferences
	/// the condition, so GetTaskCondition must not return null here.
	/// </summary>
	public static XmlElement WriteTaskToXml(Task task, XmlDocument doc)
	{
		XmlElement taskElement = doc.CreateElement("Task");
		
		XmlAttribute idAttribute = doc.CreateAttribute("TaskID");
		idAttribute.Value = task.GetTaskID().ToString();
		taskElement.Attributes.Append(idAttribute);
		
		XmlElement taskTypeElement = doc.CreateElement("TaskType");
		taskTypeElement.InnerText = task.GetTaskType().ToString();
		taskElement.AppendChild(taskTypeElement);
		
		XmlElement taskTitleElement = doc.CreateElement("TaskTitleKey");
		taskTitleElement.InnerText = task.GetTitleKey();
		taskElement.AppendChild(taskTitleElement);
		
		XmlElement taskDescriptionElement = doc.CreateElement("TaskDescriptionKey");
		taskDescriptionElement.InnerText = task.GetDescriptionKey();
		taskElement.AppendChild(taskDescriptionElement);

		XmlElement taskSkipValueElement = doc.CreateElement("SkipValue");
		taskSkipValueElement.InnerText = task.GetSkipValue().ToString();
		taskElement.AppendChild(taskSkipValueElement);

		XmlElement taskSoftgateElement = doc.CreateElement("Softgate");
		taskSoftgateElement.InnerText = task.GetSoftgateMinutes().ToString();
		taskElement.AppendChild(taskSoftgateElement);						

		XmlElement taskDifficultyElement = doc.CreateElement("Difficulty");
		taskDifficultyElement.InnerText = task.GetDifficulty().ToString();
		taskElement.AppendChild(taskDifficultyElement);					

		taskElement.AppendChild(WriteTaskCoditionToXml(task.GetTaskCondition(), doc));
		taskElement.AppendChild(WriteTaskRewardsToXml(task.GetRewards(), doc));

		return taskElement;
	}

	/// <summary>
	/// Wraps each reward from Reward.WriteRewardToXml in a TaskRewards element, which stays empty
	/// for an empty list; rewards must be non-null.
	/// </summary>
	private static XmlElement WriteTaskRewardsToXml(List<Reward> rewards, XmlDocument doc)
	{		
		XmlElement rewardsElement = doc.CreateElement("TaskRewards");

		foreach(Reward reward in rewards)
		{
			rewardsElement.AppendChild(Reward.WriteRewardToXml(reward, doc));
		}

		return rewardsElement;
	}
	
	/// <summary>
	/// Has no exception handling, so a parse failure here propagates to ParseTask's catch and the
	/// whole task is discarded.
	/// </summary>
	private static TaskCondition ParseTaskCondition(XmlNode conditionNode)
	{
		TaskCondition taskCondition = new TaskCondition();
		
		XmlNodeList childNodes = conditionNode.ChildNodes;
		foreach(XmlNode childNode in childNodes)
		{			
			switch(childNode.Name)
			{
			case "ConditionType":
				taskCondition.SetTaskConditionType((TaskConditionType)System.Enum.Parse(typeof(TaskConditionType), childNode.InnerText));
				break;
			case "TargetValue":
				taskCondition.SetTargetValue(int.Parse(childNode.InnerText));
				break;
			case "TargetID":
				taskCondition.SetTargetId(int.Parse(childNode.InnerText));
				break;
			case "MinValue":
				taskCondition.SetMinValue(int.Parse(childNode.InnerText));
				break;
			case "MaxValue":
				taskCondition.SetMaxValue(int.Parse(childNode.InnerText));
				break;
            case "TargetMaxID":
                taskCondition.SetMaxTargetId(int.Parse(childNode.InnerText));
                break;
            case "SubConditions":
				{
					// Each child is parsed as a sub-condition regardless of its element name; the
					// writer names them SubCondition.
					foreach(XmlNode subconditionNode in childNode.ChildNodes)
						taskCondition.AddSubCondition(ParseTaskSubCondition(subconditionNode));
				}
				break;			
			}
		}
		
		return taskCondition;
	}

	/// <summary>
	/// ConditionType, TargetValue and TargetID are always written. MinValue, MaxValue and
	/// TargetMaxID are written only when positive, so a zero or negative value is omitted and keeps
	/// TaskCondition's default on re-parse. Example: MinValue 0 and MaxValue 10 produce only a
	/// MaxValue element.
	/// </summary>
	private static XmlElement WriteTaskCoditionToXml(TaskCondition condition, XmlDocument doc)
	{
		XmlElement conditionElement = doc.CreateElement("TaskCondition");

		XmlElement conditionTypeElement = doc.CreateElement("ConditionType");
		conditionTypeElement.InnerText = condition.GetTaskConditionType().ToString();
		conditionElement.AppendChild(conditionTypeElement);

		XmlElement targetValueElement = doc.CreateElement("TargetValue");
		targetValueElement.InnerText = condition.GetTargetValue().ToString();
		conditionElement.AppendChild(targetValueElement);

		XmlElement targetIdElement = doc.CreateElement("TargetID");
		targetIdElement.InnerText = condition.GetTargetId().ToString();
		conditionElement.AppendChild(targetIdElement);

		if(condition.GetMinValue() > 0)
		{
			XmlElement minElement = doc.CreateElement("MinValue");
			minElement.InnerText = condition.GetMinValue().ToString();
			conditionElement.AppendChild(minElement);
		}

		if(condition.GetMaxValue() > 0)
		{
			XmlElement maxElement = doc.CreateElement("MaxValue");
			maxElement.InnerText = condition.GetMaxValue().ToString();
			conditionElement.AppendChild(maxElement);
		}

        if (condition.GetMaxTargetId() > 0)
        {
            XmlElement maxIdElement = doc.CreateElement("TargetMaxID");
            maxIdElement.InnerText = condition.GetMaxTargetId().ToString();
            conditionElement.AppendChild(maxIdElement);
        }

		// The SubConditions element is always appended, possibly empty; GetSubConditions must
		// return a list.
		conditionElement.AppendChild(WriteTaskSubConditionToXml(condition.GetSubConditions(), doc));

		return conditionElement;
	}

	/// <summary>
	/// Reads ConditionType, SubConditionType and TargetID; other child names are ignored and parse
	/// errors propagate to the caller.
	/// </summary>
	public static TaskSubCondition ParseTaskSubCondition(XmlNode subConditionNode)
	{
		TaskSubCondition subCondition = new TaskSubCondition();
		
		XmlNodeList childNodes = subConditionNode.ChildNodes;
		foreach(XmlNode childNode in childNodes)
		{
			switch(childNode.Name)
			{
			case "ConditionType":
				subCondition.SetConditionType((TaskConditionType)System.Enum.Parse(typeof(TaskConditionType), childNode.InnerText));
				break;
			case "SubConditionType":
				subCondition.SetTaskSubConditionType((TaskSubConditionType)System.Enum.Parse(typeof(TaskSubConditionType), childNode.InnerText));
				break;
			case "TargetID":
				subCondition.SetTargetId(int.Parse(childNode.InnerText));
				break;
			}
		}
		
		return subCondition;
	}

	/// <summary>
	/// Builds one SubCondition element per entry, always writing all three fields under the names
	/// ParseTaskSubCondition reads.
	/// </summary>
	private static XmlNode WriteTaskSubConditionToXml(List<TaskSubCondition> subConditions, XmlDocument doc)
	{
		XmlElement subConditionsElement = doc.CreateElement("SubConditions");

		foreach(TaskSubCondition subCondition in subConditions)
		{
			XmlElement subConditionElement = doc.CreateElement("SubCondition");

			XmlElement conditionTypeElement = doc.CreateElement("ConditionType");
			conditionTypeElement.InnerText = subCondition.GetConditionType().ToString();
			subConditionElement.AppendChild(conditionTypeElement);
			
			XmlElement subConditionTypeElement = doc.CreateElement("SubConditionType");
			subConditionTypeElement.InnerText = subCondition.GetTaskSubConditionType().ToString();
			subConditionElement.AppendChild(subConditionTypeElement);
			
			XmlElement targetIdElement = doc.CreateElement("TargetID");
			targetIdElement.InnerText = subCondition.GetTargetId().ToString();
			subConditionElement.AppendChild(targetIdElement);
			
			subConditionsElement.AppendChild(subConditionElement);
		}
		
		return subConditionsElement;
	}
	#endregion
	
}
