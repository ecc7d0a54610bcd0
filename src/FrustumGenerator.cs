/*
 * Builds four trigger planes along the main camera's side frustum planes, tags them Left, Right,
 * Bottom and Top, parents them to the camera and destroys its own object.
 */
using UnityEngine;

public class FrustumGenerator : MonoBehaviour 
{
	private Camera cam;
	private Plane[] planes;
	private readonly string[] tags = { "Left", "Right", "Bottom", "Top"};

	public bool GenerateFrustum = true;
	public string LayerName;
	public bool EnableRenderer;
	public float PlaneZOffset;

	private void Start()
	{
		if(!GenerateFrustum)
		{
			Destroy(gameObject);
			return;
		}
			
		
		cam = Camera.main;
		
		// frustum planes
		planes = GeometryUtility.CalculateFrustumPlanes(cam);
		// Unity returns planes as left, right, bottom, top, near, far, so stopping two short skips
		// near and far and keeps tags[i] aligned.
		for (var i = 0; i < planes.Length - 2; i++)
		{
			

			// Generate a plane that is sitting on the frustum plane
			var p = GameObject.CreatePrimitive(PrimitiveType.Plane);
			p.name = "Plane " + tags[i];
			Destroy(p.GetComponent<MeshCollider>());
			var box = p.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// -normal * distance is a point on the frustum plane.
			p.transform.position = -planes[i].normal * planes[i].distance;
			p.transform.rotation = Quaternion.FromToRotation(Vector3.up, planes[i].normal);
			p.transform.parent = cam.transform;
			p.layer = LayerMask.NameToLayer(LayerName);

			if(i != 3)
				p.transform.Translate(0, 0, PlaneZOffset, Space.Self);
			else
				p.transform.Translate(0, 0, -PlaneZOffset, Space.Self);

			p.tag = tags[i];

			if(!EnableRenderer)
				p.renderer.enabled = false;
		}
		
		Destroy(gameObject);
	}
}
