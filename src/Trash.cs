/*
 * Lets the player clear a trash object by touching it. Each new touch casts a ray from the main
 * camera against this object's own collider. A hit disables the collider, plays the sound and
 * effect, passes the object to TrashController, and sets the stage timeout time to now.
 */
using UnityEngine;

public class Trash : MonoBehaviour
{
	private Vector3 mousePositionInWorld;

	private Ray ray;

	private RaycastHit rayHit;

	public LayerMask RayCastRewardLayer;

	public string AudioPathHitSound;

	public GameObject TrashRemoveFx;

	private void Update()
	{
		float dist = Helpers.VectorDistance(MenuCamera.Instance.transform.position, Player.Instance.transform.position);
		Touch[] touches = Input.touches;
		foreach (Touch t in touches)
		{
			if (t.phase != TouchPhase.Began)
			{
				continue;
			}
			Ray myRay = UnityEngine.Camera.main.ViewportPointToRay(new Vector3(t.position.x / (float)Screen.width, t.position.y / (float)Screen.height, dist));
			// The hit must be on this object's collider, the collider's name must contain Trash,
			// and its object name must match this object's name.
			if (base.collider.Raycast(myRay, out rayHit, float.PositiveInfinity) && rayHit.collider.name.Contains("Trash") && base.name == rayHit.collider.gameObject.name)
			{
				// Turning off the collider first keeps later touches in the same loop from
				// removing the object again.
				base.collider.enabled = false;
				RemoveTrashObject();
				StageController.Instance.TimeOutTime = System.DateTime.Now;
			}
		}
	}

	private void RemoveTrashObject()
	{
		SoundController.Instance.PlayOneShot(AudioPathHitSound, SoundController.SoundLayer.Fx);
		UnityEngine.Object.Instantiate(TrashRemoveFx, base.transform.position, TrashRemoveFx.transform.rotation);
		TrashController.Instance.RemoveTrashObject(base.gameObject);
	}
}
