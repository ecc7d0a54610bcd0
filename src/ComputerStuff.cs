/*
 * Serializable settings bundle holding the computer and gamepad prefabs, distance and
 * show-up/remove delays, plus runtime object references hidden from the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class ComputerStuff
{
	public GameObject ComputerPrefab;
	public GameObject GamePadPrefab;
	public float ComputerDistance = 0.5f;
	public float ComputerShowUpDelay = 0.5f;
	public float ComputerRemoveDelay = 0.5f;
	public float GamePadShowUpDelay = 2.78f;
	public float GamePadRemoveDelay = 0f;

	[HideInInspector]
	public GameObject TheComputer;

	[HideInInspector]
	public GameObject TheGamePad;
	
	public ToyEvoSetting[] GamepadEvoSettings;
}
