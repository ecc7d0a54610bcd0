using UnityEngine;

/// <summary>
/// Debug helper: pressing Space once ragdollifies this object and then removes it.
/// </summary>
[RequireComponent (typeof(clsragdollify))]
public class TeddyRagdoll : MonoBehaviour {
	
	private clsragdollify ClsRagdollify;
	private bool IsRagdoll;
	
	// Use this for initialization
	void Start ()
	{
		ClsRagdollify = GetComponent<clsragdollify>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The flag stops a second call within the same frame, because Destroy takes effect only at
		// the end of the frame.
		if(!IsRagdoll && Input.GetKeyDown(KeyCode.Space))
		{
			ClsRagdollify.metgoragdoll(new Vector3());
			IsRagdoll = true;
			Destroy(gameObject);
		}
	}
}
