/*
 * Holds one extra requirement of a task condition. The sub-condition type picks which piece of
 * live game state to read, the condition type picks the comparison, and the target ID is the
 * expected value. CheckTaskSubCondition reads the current value from the matching controller
 * singleton and compares it with the target. The fields are filled through setters, for example by
 * TaskQuestParser.ParseTaskSubCondition.
 */
using UnityEngine;

public class TaskSubCondition {
    private TaskConditionType conditionType;
    private TaskSubConditionType subConditionType;
    private int targetId;
	
	#region Constructors
	public TaskSubCondition()
	{	
	}
	#endregion
	
	#region Targets
	public int GetTargetId()
	{
		return targetId;
	}
	
	public void SetTargetId(int id)
	{
		targetId = id;
	}
	#endregion
		
	#region TaskSubConditionType
	public void SetTaskSubConditionType(TaskSubConditionType type)
	{
		subConditionType = type;
	}
	
	public TaskSubConditionType GetTaskSubConditionType()
	{
		return subConditionType;
	}
	#endregion

    #region TaskConditionType
    public void SetConditionType(TaskConditionType type)
    {
        conditionType = type;
    }

    public TaskConditionType GetConditionType()
    {
        return conditionType;
    }
    #endregion

    #region AchievementConditionType
    /// <summary>
    /// Returns the same conditionType field as GetConditionType.
    /// </summary>
    public TaskConditionType GetAchievementConditionType()
    {
        return conditionType;
    }
    #endregion

    #region Methods for Checking
    /// <summary>
    /// Returns true only when conditionType is Equal and the live value equals targetId; every
    /// other comparison type yields false. actualValue stays -1 for a sub-condition type the first
    /// switch does not list, so only a targetId of -1 would then pass. Example: Hat with targetId 7
    /// passes only while the current hat ID is 7.
    /// </summary>
    public bool CheckTaskSubCondition()
    {
        int actualValue = -1;
        switch (subConditionType)
        {
            case TaskSubConditionType.Daytime:
                    // Daytime and Timebreaker values are enums cast to int, so targetId must hold
                    // the enum's underlying number.
                    actualValue = (int)DaytimeController.Instance.CurrentDaytime();
                break;
            case TaskSubConditionType.Suit:
                {
                    actualValue = ItemController.Instance.GetCurrentCustomizationSuitID();
                }
                break;
            case TaskSubConditionType.Hat:
                {
                    actualValue = ItemController.Instance.GetCurrentCustomizationHatID();
                }
                break;
            case TaskSubConditionType.Glasses:
                {
                    actualValue = ItemController.Instance.GetCurrentCustomizationGlassesID();
                }
                break;
            case TaskSubConditionType.Timebreaker:
                actualValue = (int)TimebreakerController.Instance.GetCurrentState();
                break;
            case TaskSubConditionType.Stage:
                actualValue = StageController.Instance.GetActualStageIndex();
                break;
        }
        switch (conditionType)
        {
            case TaskConditionType.Equal:
                {
                    if (targetId == actualValue)
                    {
                        return targetId == actualValue;
                    }
                }
                break;
            default:
                {
                    return false;
                }
                

        }
        return false;
    }
    #endregion
}
