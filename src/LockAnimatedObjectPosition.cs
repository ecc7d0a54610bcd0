using UnityEngine;

/// <summary>
/// Small script for locking an bones position and rotation to an fixed state.
/// Use l.a. for locking the wasp sting particle switch bone position otherwise the
/// position will follow the animation
/// </summary>
public class LockAnimatedObjectPosition : MonoBehaviour {

	// Self
	Transform thisTransform;
	
	// Original rotation specified at "Awake" Time
	Quaternion	rotation;
	Vector3	position;
	
	void Awake () {
		thisTransform	= GetComponent<Transform>();
		// World-space values are stored, so moving the parent does not move this object.
		position	= thisTransform.position;		
		rotation	= thisTransform.rotation;
	}
	
	/// <summary>
	/// LateUpdate is called once per frame
	/// after the Update and animated are updated
	/// Setting the current position and rotation to the
	/// stored one
	/// </summary>
	void LateUpdate () {
		// The pose from Awake is reapplied after animation each frame, overriding animated
		// movement of this bone.
		thisTransform.position = position;
		thisTransform.rotation = rotation;
	}
}
