/*
 * Keeps one static, app-wide stopwatch that records lap times. Start stamps the start time.
 * NewRound and Stop each append the time since that stamp to Rounds, and NewRound also restarts
 * the stamp. Stop, NewRound and a second Start do nothing unless the stopwatch is in the opposite
 * running state. The getters read the stored laps by index or take the latest one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyStopwatch : MonoBehaviour {

	public static bool IsRunning = false;

    private static System.DateTime startTime = new System.DateTime();
    private static List<TimeSpan> Rounds = new List<TimeSpan>();

    public static void Reset()
    {
        MonoBehaviour.print("Stopwatch: Reset!");
        IsRunning = false;
        // Reset returns the start stamp to the default DateTime, so nothing from the previous run
        // is kept.
        startTime = new DateTime();
        Rounds.Clear();
    }


    public static void Start()
    {
        if (IsRunning == true)
            return;

        MonoBehaviour.print("Stopwatch: Start!");
        IsRunning = true;
        startTime = System.DateTime.Now;
    }


    public static void Stop()
    {
        if (IsRunning == false)
            return;

        MonoBehaviour.print("Stopwatch: Stop!");

        // A Start/Stop pair with no NewRound in between stores exactly one round, covering the
        // whole run.
        Rounds.Add(System.DateTime.Now - startTime);
        IsRunning = false;
    }

    public static void NewRound()
    {
        if (IsRunning == false)
        {
            return;
        }

        MonoBehaviour.print("Stopwatch: Start new round!");

        // Each stored round is one lap, not a running total, because the stamp moves forward after
        // every lap.
        Rounds.Add(System.DateTime.Now - startTime);
        startTime = System.DateTime.Now;
        
    }

    public static string GetLastRoundFormated()
    {
        if (Rounds.Count > 0)
        {
            return Format(Rounds[Rounds.Count - 1]);
        }
        else
        {
            return "Error: No Rounds are saved!";
        }
    }

    public static TimeSpan GetLastRoundTimeSpan()
    {
        if (Rounds.Count > 0)
        {
            return Rounds[Rounds.Count - 1];
        }
        else
        {
            // Callers must check that at least one round exists first, because this method throws
            // when Rounds is empty.
            throw new Exception("Error: No round saved!");
        }
    }

    /// <summary>
    /// The index is zero-based into Rounds, while PrintAllRounds labels the same entries starting
    /// from 1.
    /// </summary>
    public static string GetRound(int round)
    {
        
        if (Rounds.Count < round)
        {
            MonoBehaviour.print("Error: there is no round " + round + " saved. There are " + Rounds.Count + " rounds saved!");
        }

        return Format(Rounds[round]);
    }

    public static TimeSpan GetRoundTimeSpan(int round)
    {
        
        if (Rounds.Count < round)
        {


            MonoBehaviour.print("Error: there is no round " + round + " saved. There are " + Rounds.Count + " rounds saved!");
        }

        return Rounds[round];
    }

    public static void PrintAllRounds()
    {
        for (int x = 0; x < Rounds.Count; x++)
        {
            MonoBehaviour.print("Round " + (x+1) + ": " + Format(Rounds[x]));
        }
    }

    private static string Format(TimeSpan timeSpan)
    {
        // Parts are not zero-padded and hours are dropped. For example, 1 min 5 s 30 ms gives
        // "1:5:30", and 1 h 2 min gives "2:0:0".
        return timeSpan.Minutes + ":" + timeSpan.Seconds + ":" + timeSpan.Milliseconds;
    }
}
