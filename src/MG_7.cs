using UnityEngine;
using Zeitgeist.MiniGameController;

/// <summary>
/// Empty component with no behaviour of its own.
/// </summary>
public class MG_7 : MonoBehaviour {
		
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
		
}
