/*
 * Exposes itself as the static Instance on Awake and holds the tap trigger objects.
 */
using UnityEngine;

public class MinigameCatchTheWormGUI : MonoBehaviour
{
	public static MinigameCatchTheWormGUI Instance;
	public GameObject[] TapTrigger;
	
	// Use this for initialization
	void Awake ()
	{
		Instance = this;
	}
}
