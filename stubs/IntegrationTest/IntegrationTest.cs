// Stand-in for the engine test tools' IntegrationTest helper, written for this project's scripts: Pass/Fail log the outcome and keep it in Results.
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
    public class Result
    {
        public readonly string Name;
        public readonly bool Passed;
        public Result(string name, bool passed) { Name = name; Passed = passed; }
    }

    public static readonly List<Result> Results = new List<Result>();

    public static void Pass(GameObject go = null)
    {
        var result = new Result(go != null ? go.name : "(current test)", true);
        Results.Add(result);
        Debug.Log("IntegrationTest passed: " + result.Name);
    }

    public static void Fail(GameObject go = null)
    {
        var result = new Result(go != null ? go.name : "(current test)", false);
        Results.Add(result);
        Debug.LogError("IntegrationTest failed: " + result.Name);
    }
}
