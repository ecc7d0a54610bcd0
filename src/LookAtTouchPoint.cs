/*
 * Makes the Animator look toward where the pointer is pressed. On press, it places a look point
 * lookPointDistanceFromFrog nearer the camera than the frog's range, under the pointer, and spawns
 * a blue marker there. While the button is held, the point and marker follow the pointer; on
 * release, the marker is destroyed and looking stops after lookTimeOut seconds. Update eases
 * lookWeight toward 1 or 0, and OnAnimatorIK passes the weight and point to the Animator.
 */
using UnityEngine;

public class LookAtTouchPoint : MonoBehaviour {
	public GameObject LookAtPointPrefab;
	private GameObject LookAtPointGizmo;
	public float lookSmoother = 3.0f;
	private float lookWeight = 0;
	public float lookTimeOut = 2.0f;
	public float lookPointDistanceFromFrog = 2.0f;

	private Animator Avatar;
	private bool doLookAt = false;
	private Vector3 LookAtPoint;
	private Vector2 touchPoint;
	private Transform thisTransform;

	private void Start () {
		Avatar = GetComponent<Animator>();
		thisTransform = transform;
	}

	private void Update () {

		if (Input.GetMouseButtonDown (0)) {
			// A new press cancels any pending StopLookAt, so pressing again within lookTimeOut
			// keeps the look active without fading out.
			CancelInvoke("StopLookAt");
			doLookAt = true;
			touchPoint = Input.mousePosition;
			LookAtPoint = Camera.main.ScreenToWorldPoint (new Vector3 (touchPoint.x, touchPoint.y, Vector3.Distance(Camera.main.transform.position, thisTransform.position) - lookPointDistanceFromFrog));
			LookAtPointGizmo = (GameObject)Instantiate (LookAtPointPrefab, LookAtPoint, LookAtPointPrefab.transform.rotation);
			LookAtPointGizmo.renderer.material.color = Color.blue;
		}

		if (Input.GetMouseButtonUp (0)) {
			Destroy (LookAtPointGizmo);
			Invoke("StopLookAt", lookTimeOut);
		}

		if (Input.GetMouseButton (0)) {
			touchPoint = Input.mousePosition;
			LookAtPoint = Camera.main.ScreenToWorldPoint (new Vector3 (touchPoint.x, touchPoint.y, Vector3.Distance(Camera.main.transform.position, thisTransform.position) - lookPointDistanceFromFrog));
			LookAtPointGizmo.transform.position = LookAtPoint;
			print (LookAtPoint);
		}

		if (doLookAt) {
			lookWeight = Mathf.Lerp (lookWeight, 1, Time.deltaTime * lookSmoother);
		} else {
			lookWeight = Mathf.Lerp (lookWeight, 0, Time.deltaTime * lookSmoother);
		}
	}

	private void OnAnimatorIK (int layerIndex) {
		Avatar.SetLookAtWeight(lookWeight);
		Avatar.SetLookAtPosition(LookAtPoint);
	}
	
	private void StopLookAt () {
		doLookAt = false;
	}
	
}
