using UnityEngine;

/// <summary>
/// Only holds FlyAwayNormalizedTime; the class itself does nothing at start or per frame.
/// </summary>
public class AttackWaspController : MonoBehaviour {

	public float FlyAwayNormalizedTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
