using System;

/// <summary>
/// condition types of a task
/// </summary>
public enum TaskConditionType
{
    //one level, value should be greater than n
    ValueHigher,
    //one level, value should be lower than n
    ValueLower,
    //one level
    Count,
    //more level
    Equal,
    //one category
    Category,
    //one level, count and value. Both conditions should be true
    CountValue,
    //one level, two values to calc between them
    Range,
    //minigame goal in seconds; the spreadsheet range is scaled by 100
    TimeBased
}
