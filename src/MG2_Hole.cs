/*
 * Forwards each new touch that hits this object's collider to MG2_Controller.Instance.CheckTap
 * with MoleID, and stores the starting position in Start. Lives, the start and end positions,
 * Delay, CanBeHit, Tapped and the added worm fields are only stored here, for other code to read
 * and set.
 */
using UnityEngine;

public class MG2_Hole : MonoBehaviour
{
	private Vector3 position;
	public int MoleID;
	
	private Vector3 mousePositionInWorld;
  	private Ray ray;
	private bool tapped;
	private int addedWormInteger;
	
	private GameObject addedWorm;
	public int Lives;
	public Vector3 StartPosition;
	public Vector3 EndPosition;
	
	public float Delay;
	
	public bool CanBeHit;
	
	// Use this for initialization
	void Start ()
	{
		// Position is copied once at Start, so later movement of the object does not change it.
		Position = gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// find distance (this can be anything)
		float distCamToFrog = Helpers.VectorDistance(MenuCamera.Instance.transform.position, Player.Instance.transform.position);    
		
		foreach(Touch mobileTouch in Input.touches)			
		{
			if (mobileTouch.phase == TouchPhase.Began)			
			{
			    RaycastHit hit;
			    if (collider.Raycast(
					Camera.main.ViewportPointToRay(
						new Vector3(mobileTouch.position.x / Screen.width, mobileTouch.position.y / Screen.height, distCamToFrog)
					), 
					out hit, 
					Mathf.Infinity
				))
				{
					MG2_Controller.Instance.CheckTap(MoleID);
				}
			}
		}
		
	}
	
	public Vector3 Position
	{
		get { return position; }
		set { position = value; }
	}
	
	public bool Tapped
	{
		get { return tapped; }
		set { tapped = value; }
	}
	
	public int AddedWormInteger
	{
		get { return addedWormInteger; }
		set { addedWormInteger = value; }
	}
	
	public GameObject AddedWorm
	{
		get { return addedWorm; }
		set { addedWorm = value; }
	}
}
