/*
 * Holds one task goal and decides whether an event, given as an id and a value, meets it.
 * CheckTaskCondition first requires the sub-conditions to pass, then applies the rule picked by
 * conditionType. The Count and CountValue rules also build up progress in currentValue, so
 * repeated calls change state and their order matters. Clone copies the scalar settings and
 * progress but not the sub-condition list, so the copy starts with none.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class TaskCondition
{
    public TaskConditionType conditionType;
    public int targetValue;
    public int currentValue;
    public int targetId;
    public int minValue;
    public int maxValue;

    /// <summary>
    /// Sub-conditions are combined with AND by CheckSubConditions, so an empty list adds no
    /// requirement.
    /// </summary>
    private List<TaskSubCondition> subConditions = new List<TaskSubCondition>();

    public int maxTargetID;

    public TaskCondition() { }

    public TaskConditionType GetTaskConditionType()
    {
        return conditionType;
    }

    public void SetTaskConditionType(TaskConditionType type)
    {
        conditionType = type;
    }

    public int GetCurrentValue()
    {
        return currentValue;
    }

    public void SetCurrentValue(int value)
    {
        currentValue = value;
    }

    public int GetTargetValue()
    {
        return targetValue;
    }

    public void SetTargetValue(int value)
    {
        targetValue = value;
    }

    public int GetTargetId()
    {
        return targetId;
    }

    public void SetTargetId(int id)
    {
        targetId = id;
    }

    public void SetMaxTargetId(int id)
    {
        maxTargetID = id;
    }

    public int GetMaxTargetId()
    {
        return maxTargetID;
    }

    public int GetMaxValue()
    {
        return maxValue;
    }

    public void SetMaxValue(int value)
    {
        maxValue = value;
    }

    public int GetMinValue()
    {
        return minValue;
    }

    public void SetMinValue(int value)
    {
        minValue = value;
    }

    public void AddSubCondition(TaskSubCondition condition)
    {
        if (subConditions == null) subConditions = new List<TaskSubCondition>();
        subConditions.Add(condition);
    }

    public List<TaskSubCondition> GetSubConditions()
    {
        return subConditions;
    }

    private bool CheckSubConditions()
    {
        if (subConditions.Count <= 0) return true;

        bool res = true;
        foreach (TaskSubCondition sub in subConditions)
        {
            // The &= evaluates every sub-condition even after one has failed, so each one's check
            // runs on every call.
            res &= sub.CheckTaskSubCondition();
        }

        return res;
    }

    /// <summary>
    /// Returns the target id of the first Daytime sub-condition in list order, or -1 when there is
    /// none.
    /// </summary>
    public int GetTargetIdOfSubConditionTime()
    {
        if (subConditions.Count > 0)
        {
            foreach (TaskSubCondition sub in subConditions)
            {
                if (sub.GetTaskSubConditionType() == TaskSubConditionType.Daytime)
                {
                    return sub.GetTargetId();
                }
            }
        }

        return -1;
    }

    public bool CheckTaskCondition(int id, int value)
    {
        if (!CheckSubConditions())
        {
            return false;
        }

        switch (conditionType)
        {
            case TaskConditionType.ValueHigher:

                // A targetId of -1 matches any id; with targetValue 10, any id with value 12
                // passes and value 9 fails.
                if (id == targetId || targetId == -1)
                {
                    return value >= targetValue;
                }

                return false;

            case TaskConditionType.ValueLower:

                if (id == targetId || targetId == -1)
                {
                    return value <= targetValue;
                }

                return false;

            case TaskConditionType.Count:

                // Count ignores value and has no -1 wildcard. With targetValue 3, the third
                // matching call returns true. After that, currentValue stays clamped at 3 and
                // later matching calls keep returning true.
                if (targetId == id)
                {
                    currentValue++;

                    if (currentValue >= targetValue)
                    {
                        currentValue = targetValue;
                    }

                    return currentValue >= targetValue;
                }

                return false;
            // Equal ignores value, and Category passes whenever the sub-conditions pass.
            case TaskConditionType.Equal:

                return targetId == id;

            case TaskConditionType.Category:

                return true;

            case TaskConditionType.CountValue:
                // CountValue adds value for any id. With targetValue 100, values 40, 40 and 40
                // give 40, 80, then 100 after clamping from 120, so only the third call returns
                // true. A negative value lowers the progress.
                currentValue += value;
                if (currentValue >= targetValue)
                {
                    currentValue = targetValue;
                }
                return currentValue >= targetValue;

            case TaskConditionType.Range:
                // Both bounds are inclusive: with targetId 5 and maxTargetID 9, ids 5 and 9 pass
                // and 10 fails.
                return (targetId <= id && (!(id > maxTargetID)));

            default:
                // A type with no case here never completes the condition.
                DebugController.LogWarning("CheckTaskCondition with " + conditionType + " not integrated!");
                return false;
        }
    }

    public TaskCondition Clone()
    {
        TaskCondition cond = new TaskCondition();
        cond.SetCurrentValue(currentValue);
        cond.SetMaxValue(maxValue);
        cond.SetMinValue(minValue);
        cond.SetTargetId(targetId);
        cond.SetMaxTargetId(maxTargetID);
        cond.SetTargetValue(targetValue);
        cond.SetTaskConditionType(conditionType);

        return cond;
    }
}
