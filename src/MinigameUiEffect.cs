/*
 * Base for minigame UI effects, with a public flag that marks one as running.
 */
using UnityEngine;

public class MinigameUiEffect : MonoBehaviour {
	
	public bool IsRunning = false;
	
	
}
