/*
 * Abstract base that each mini game implements to expose its start, round, pause and resume,
 * second-chance and exit steps and its play state.
 */
using UnityEngine;

public abstract class MiniGameManager : MonoBehaviour
{
    public int Level;
    
    public abstract void StartGame ();
    public abstract void StartNewRound ();
    public abstract void PrepareForGameOverScreen ();
    public abstract void SecondChance ();
    public abstract void ResumeGame (bool resume, bool enablePausePanel = true);
    public abstract void ExitMiniGame ();
    public abstract bool IsPause ();
    public abstract bool IsStop ();
    public abstract bool IsPlay ();

}
