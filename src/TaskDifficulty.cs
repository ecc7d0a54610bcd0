/// <summary>
/// difficulty of a task
/// </summary>
public enum TaskDifficulty
{
    /// <summary>
    /// Starts at 1; default 0 names no difficulty.
    /// </summary>
    Easy = 1,
    Middle = 2,
    Hard = 3
}
