/*
 * Passes log, warning and error messages to Unity's Debug only when LaunchController reports
 * debugging enabled, and drops them otherwise.
 */
using UnityEngine;

public class DebugController
{
    public static void Log(string log)
    {
        if (LaunchController.IsDebuggingEnabled)
            Debug.Log(log);
    }

    public static void LogWarning(string warning)
    {
        if(LaunchController.IsDebuggingEnabled)
            Debug.LogWarning(warning);
    }

    public static void LogError(string errorText)
    {
        if (LaunchController.IsDebuggingEnabled)
            Debug.LogError(errorText);
    }
}
