using System;
using UnityEngine;

/// <summary>
/// NeedAffection class specifies each action taken and how it affects the needs.
/// </summary>
public class NeedsAffection : MonoBehaviour {

	/// <summary>
	/// Per-action amounts added to the Fun and Hygiene needs.
	/// </summary>
	public NeedAffection VideoGames = new NeedAffection{Fun = 1};                   // VideoGames ->Fun+1
    public NeedAffection Cleaning = new NeedAffection{Hygiene = 5};                 // Cleaning ->Hygiene +5
	public NeedAffection MiniGames = new NeedAffection{Fun = 0.05f};

}


[Serializable]
public class NeedAffection
{
	public float Fun;
    public float Hygiene;
}
