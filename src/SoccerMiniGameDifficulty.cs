/*
 * A serializable set of Inspector-editable values for one difficulty level, with no logic;
 * GoalieJumpMinDelay and PointsForNextLevel default to -1.
 */
using System;
using UnityEngine;


[Serializable]
public class SoccerMiniGameDifficulty
{
    public bool ShotPositionChanging = false;
    public bool FreekickWall = false;
    public float GoalkeeperWrongDirectionPropability = 0;
    public float GoalkeeperWrongReactionPropability = 0;
    public float GoalieJumpMinDelay = -1;
    public float GoalieJumpMaxDelay = 1;
    public int PointsForNextLevel = -1;
}
