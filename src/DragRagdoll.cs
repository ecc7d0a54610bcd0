/*
 * Lets the player drag a non-kinematic rigidbody with the mouse through a spring joint. On the
 * frame the left button goes down, Update raycasts from the main camera, attaches a kinematic
 * helper object's SpringJoint to the hit body and starts DragObject. DragObject keeps the helper
 * on the mouse ray at the click distance until the button is released. The single helper and its
 * joint are created once and reused for every drag.
 */
using UnityEngine;
using System.Collections;

public class DragRagdoll : MonoBehaviour {

	//	variables
	private bool					inDragMode;
	/// <summary>
	/// Spring and damper are copied onto the joint at each grab; drag and angularDrag replace the
	/// held body's own values only while it is held.
	/// </summary>
	public float					spring = 50.0f;
	public float					damper = 5.0f;
	public float					drag = 10.0f;
	public float					angularDrag = 5.0f;
	public float					distance = 0.2f;
	public bool						attachToCenterOfMass;
	
	private SpringJoint				springJoint;
	
	
	// raycast and start coroutine
	void  Update  (){
		// Make sure the user pressed the mouse down
		if (!Input.GetMouseButtonDown (0)) {
			// The flag is cleared only once the button is fully up, so it stays set for the whole
			// hold after a click.
			if (!Input.GetMouseButton (0))
				inDragMode = false;
			return;
		}
			
		RaycastHit hit;
		// Pixel position divided by screen size gives viewport coordinates, e.g. a mouse at (960,
		// 540) on a 1920x1080 screen becomes (0.5, 0.5), the screen centre.
		var ray = Camera.main.ViewportPointToRay (new Vector2 (Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height));
		if (!Physics.Raycast (ray, out hit, 100)) 
			return;
		
		// This is set for any hit within 100 units, even when the hit object has no usable
		// rigidbody.
		inDragMode = true;
		
		// We need to hit a rigidbody that is not kinematic
		if (!hit.rigidbody || hit.rigidbody.isKinematic) 
			return;
		
		// Made only on the first grab; being kinematic, the helper body is moved by its transform
		// and pulls the connected body through the spring.
		if (!springJoint) {
			var go = new GameObject ("Rigidbody dragger");
			Rigidbody body = go.AddComponent<Rigidbody> ();
			springJoint = go.AddComponent<SpringJoint> ();
			body.isKinematic = true;
		}
			
		springJoint.transform.position = hit.point;
		if (attachToCenterOfMass) {
			// The center-of-mass offset is made into a world point, then into the helper's local
			// space, because the joint anchor is local to the helper.
			var anchor = transform.TransformDirection (hit.rigidbody.centerOfMass) + hit.rigidbody.transform.position;
			anchor = springJoint.transform.InverseTransformPoint (anchor);
			springJoint.anchor = anchor;
		} else {
			springJoint.anchor = Vector3.zero;
		}
		
		springJoint.spring = spring;
		springJoint.damper = damper;
		springJoint.maxDistance = distance;
		springJoint.connectedBody = hit.rigidbody;
		
		// The hit distance fixes how far along the mouse ray the helper is held for this drag.
		StartCoroutine ("DragObject", hit.distance);
	}
	
	IEnumerator  DragObject ( float distance ){
		// The body's own drag values are saved so they can be put back when the button is
		// released.
		var oldDrag = springJoint.connectedBody.drag;
		var oldAngularDrag = springJoint.connectedBody.angularDrag;
		springJoint.connectedBody.drag = drag;
		springJoint.connectedBody.angularDrag = angularDrag;
		Ray ray;
		while (Input.GetMouseButton (0)) {
			ray = Camera.main.ViewportPointToRay (new Vector2 (Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height));
			springJoint.transform.position = ray.GetPoint (distance);
			yield return null;
		}
		// The body is checked because it may have been destroyed while held.
		if (springJoint.connectedBody) {
			springJoint.connectedBody.drag = oldDrag;
			springJoint.connectedBody.angularDrag = oldAngularDrag;
			springJoint.connectedBody = null;
		}
	}
	
	public bool isInDragMode()
	{
		return inDragMode;
	}
	
	public void moveDragPoint(float speed)
	{
		if (springJoint)
		{
			DebugController.Log(Time.time+" | in moveDragPoint!");
			var newSpringVec = springJoint.transform.position;
			// MoveTowards moves at most speed units per call toward the camera and stops on
			// reaching it.
			newSpringVec = Vector3.MoveTowards(newSpringVec, Camera.main.transform.position, speed);
			springJoint.transform.position = newSpringVec;
		}
	}
}
