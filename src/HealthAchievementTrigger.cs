/// <summary>
/// Illness achievement triggers numbered 1 to 3, with no zero member.
/// </summary>
public enum HealthAchievementTrigger
{
    IllnessCure = 1,
    IllnessGet = 2,
    IllnessOccuredTime = 3
}
