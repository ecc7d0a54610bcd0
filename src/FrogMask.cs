/*
 * Lets the user mark a swipe with two clicks and checks whether the line between them crosses the
 * frog. Each Update rebuilds body and feet outlines from the colliders of FrogIk's body parts,
 * flattens them to one depth and converts them to GUI coordinates. Once both swipe points are set,
 * CheckFrogIntersection projects them to the frog's depth and raycasts between them; the points
 * are then stored as the last swipe and cleared. The remaining helpers test 2D segments against
 * the fixed head square and draw outlines, marking the edge found in hitIndex.
 */
using UnityEngine;

using Assets.Scripts.Frog;

	public class FrogMask : MonoBehaviour {

		/// <summary>
		/// Scratch reference reused by Update: first the body collider, then the left leg start
		/// bone's collider, whose bounds set the feet's depth and top-right height.
		/// </summary>
		private Collider theCollider;
		public GameObject pointVisualPrefabRed;
		public GameObject pointVisualPrefabGreen;
		public GameObject pointVisualPrefabBlue;

		/// <summary>
		/// Corners run around the outline, so consecutive entries share an edge and index 3 joins
		/// back to index 0.
		/// </summary>
		private Vector3[] bodyBoundPoints = new Vector3[4];
		private Vector3[] feetBoundPoints = new Vector3[4];
		/// <summary>
		/// Added to the y of the two lower feet corners, placing them 0.1 world units below the end
		/// bones' bounds.
		/// </summary>
		private float FeetYCorrection = -0.1f;

		/// <summary>
		/// Screen-space outlines with y measured from the top of the screen; the head corners are
		/// fixed in Start, while body and feet are recomputed every Update.
		/// </summary>
		private Vector2[] headBoundGuiPoints = new Vector2[4];
		private Vector2[] bodyBoundGuiPoints = new Vector2[4];
		private Vector2[] feetBoundGuiPoints = new Vector2[4];

		/// <summary>
		/// Vector2.zero marks an unset point, so a click landing exactly on the screen origin is
		/// not recorded.
		/// </summary>
		private Vector2 swipeStartPoint = Vector2.zero;
		private Vector2 swipeEndPoint = Vector2.zero;

		private Vector2 lastStartPoint = Vector2.zero;
		private Vector2 lastEndPoint = Vector2.zero;

		/// <summary>
		/// Index of the head edge last found crossed by CheckForFrogIntersection, or -1 when none;
		/// DrawCustomRect colours that edge green.
		/// </summary>
		private int hitIndex = -1;

		/// <summary>
		/// Sets the head outline to a 200-pixel square with corners at 200 and 400 on both axes,
		/// listed in order around its edge.
		/// </summary>
		private void Start () {
			//calculate initial gui coordinates
			headBoundGuiPoints[0] = new Vector2(200, 200);
			headBoundGuiPoints[1] = new Vector2(400, 200);
			headBoundGuiPoints[2] = new Vector2(400, 400);
			headBoundGuiPoints[3] = new Vector2(200, 400);
	}

	// Update is called once per frame
	void Update () {
		// The first press fills the start point and the second fills the end point; further
		// presses are ignored until the evaluation below clears both.
		if (Input.GetMouseButtonDown (0)) {
			if (swipeStartPoint == Vector2.zero) {
			swipeStartPoint = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			} else if (swipeEndPoint == Vector2.zero) {
			swipeEndPoint = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			}
		}

		//calculate Positions for Body
		theCollider = FrogIk.Instance.IkBodyparts.Body.EndBone.collider;
		// Walks around the collider's XY extent: max, max shifted left by the width, min, and min
		// shifted right by the width. For example, bounds x 1..3 and y 0..2 give (3,2), (1,2),
		// (1,0), (3,0).
		bodyBoundPoints[0] = theCollider.bounds.max;
		bodyBoundPoints[1] = theCollider.bounds.max - new Vector3(theCollider.bounds.size.x, 0, 0);
		bodyBoundPoints[2] = theCollider.bounds.min;
		bodyBoundPoints[3] = theCollider.bounds.min + new Vector3(theCollider.bounds.size.x, 0, 0);
		
		// The corners carry the bounds' max or min z; setting all of them to the centre depth
		// keeps the four points in one plane before projection.
		SetZDistancesToColliderCenter(ref bodyBoundPoints, theCollider);
		
		//Convert into GUI coordinates
		bodyBoundGuiPoints = ConvertIntoGUICoordinates(bodyBoundPoints);

		//calculate Positions for Feet
		theCollider = FrogIk.Instance.IkBodyparts.LegLeft.StartBone.collider;
		// The top corners come from the two legs' start bones and the bottom corners from their
		// end bones; the right top corner borrows the left start bone's height.
		feetBoundPoints[0] = FrogIk.Instance.IkBodyparts.LegLeft.StartBone.collider.bounds.max;
		feetBoundPoints[1] = FrogIk.Instance.IkBodyparts.LegRight.StartBone.collider.bounds.min + new Vector3(0, theCollider.bounds.size.y, 0);
		feetBoundPoints[2] = FrogIk.Instance.IkBodyparts.LegRight.EndBone.collider.bounds.min + new Vector3(0, FeetYCorrection, 0);
		// This offset runs along the bone's local negative z by the collider's x extent, so it
		// turns with the bone.
		feetBoundPoints[3] = FrogIk.Instance.IkBodyparts.LegLeft.EndBone.collider.bounds.min + FrogIk.Instance.IkBodyparts.LegLeft.EndBone.collider.transform.TransformDirection(new Vector3(0, 0, ( - FrogIk.Instance.IkBodyparts.LegLeft.EndBone.collider.bounds.size.x))) + new Vector3(0, FeetYCorrection, 0);
		
		// All four feet corners take their depth from theCollider, which here is the left leg
		// start bone.
		SetZDistancesToColliderCenter(ref feetBoundPoints, theCollider);

		feetBoundGuiPoints = ConvertIntoGUICoordinates(feetBoundPoints);
	
		//evaluate
		if (swipeStartPoint != Vector2.zero && swipeEndPoint != Vector2.zero) {
			bool intersects = CheckFrogIntersection();
			DebugController.Log(intersects ? "Line intersects the frog" : "Line does not intersect the frog!");

			lastStartPoint = swipeStartPoint;
			lastEndPoint = swipeEndPoint;

			swipeStartPoint = Vector2.zero;
			swipeEndPoint = Vector2.zero;
		}
	}
	
	/// <summary>
	/// Returns true only if the first collider hit within the segment's length is tagged Head or
	/// Body, or has Leg anywhere in its tag.
	/// </summary>
	private bool CheckFrogIntersection()
	{
		//Smack it into the World//
		float distanceCameraToFrog = Vector3.Distance(Camera.main.transform.position, FrogIk.Instance.transform.position);
		
		// ScreenToWorldPoint reads z as depth from the camera, so both points land at the frog's
		// range before their z is forced to the frog's own z below.
		Vector3 startPoint = Camera.main.ScreenToWorldPoint(new Vector3(swipeStartPoint.x, swipeStartPoint.y, distanceCameraToFrog));
		Vector3 endPoint = Camera.main.ScreenToWorldPoint(new Vector3(swipeEndPoint.x, swipeEndPoint.y, distanceCameraToFrog));
		
		//set point depths to equal distance between camera and frog to make planar calculations work
		endPoint.z = FrogIk.Instance.transform.position.z;
		startPoint.z = FrogIk.Instance.transform.position.z;
		
		Ray ray = new Ray(startPoint, endPoint - startPoint);
		Debug.DrawRay(startPoint, endPoint - startPoint, Color.blue, 3f);

		RaycastHit hitInfo;
		
		if (Physics.Raycast(ray, out hitInfo, Vector3.Distance(startPoint, endPoint))) {
			if (hitInfo.collider.tag.Equals("Head") || hitInfo.collider.tag.Equals("Body") || hitInfo.collider.tag.Contains("Leg")) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only z is overwritten; x and y keep their bounds values, and the caller's array elements
	/// change in place.
	/// </summary>
	private static void SetZDistancesToColliderCenter(ref Vector3[] theVectors, Collider aCollider)
	{
		for (int i = 0; i < theVectors.Length; i++) {
			theVectors[i].z = aCollider.bounds.center.z;
		}
	}
	
	/// <summary>
	/// Pairs index i of each array, so theVectors must hold at least as many entries as theGizmos.
	/// </summary>
	private static void MoveGizmosToPositions(ref GameObject[] theGizmos, ref Vector3[] theVectors)
	{
		for (int i = 0; i < theGizmos.Length; i++) {
			theGizmos[i].transform.position = theVectors[i];
		}
	}
	
	/// <summary>
	/// Draws a closed outline edge by edge, with the modulo joining the last point back to the
	/// first; the edge starting at hitIndex is drawn green instead of color.
	/// </summary>
	private void DrawCustomRect(Vector2[] rectPoints, Color color)
	{
		for (int i = 0; i < rectPoints.Length; i++) {
			if (i == hitIndex) {
				GUIHelper.DrawLine(rectPoints[i], rectPoints[(i + 1) % rectPoints.Length], Color.green);
			} else {
				GUIHelper.DrawLine(rectPoints[i], rectPoints[(i + 1) % rectPoints.Length], color);
			}
		}
	}
	
	/// <summary>
	/// WorldToScreenPoint measures y from the bottom of the screen while GUI drawing measures it
	/// from the top, hence the flip. For example, with Screen.height 600, a screen y of 100 becomes
	/// 500. Assigning the Vector3 to a Vector2 drops the depth.
	/// </summary>
	private static Vector2[] ConvertIntoGUICoordinates(Vector3[] worldCoordinates)
	{
		Vector2[] result = new Vector2[worldCoordinates.Length];
		for (int i = 0; i < worldCoordinates.Length; i++) {
			result[i] = Camera.main.WorldToScreenPoint(worldCoordinates[i]);
			result[i].y = Screen.height - result[i].y;
		}
		return result;
	}

	/// <summary>
	/// Tests lineToCheck against the head square's edges in order and stops at the first edge
	/// LineIntersection accepts, storing its index in hitIndex; if none match, hitIndex is reset to
	/// -1.
	/// </summary>
	private bool CheckForFrogIntersection (Line lineToCheck)
	{
		bool intersection;
		Line head = new Line();
				
		//Check Intersections for Head
		{
			//calculate Head Intersection
			for (int i = 0; i < headBoundGuiPoints.Length; i++) {
				head.StartPoint = new Vector2 (headBoundGuiPoints [i].x, headBoundGuiPoints [i].y);
				head.EndPoint = new Vector2 (headBoundGuiPoints [(i + 1) % headBoundGuiPoints.Length].x, headBoundGuiPoints [(i + 1) % headBoundGuiPoints.Length].y);
				
				intersection = LineIntersection (lineToCheck, head);
				
				if (intersection == true) {
					DebugController.Log (i + " | Intersection between Line{" + lineToCheck.StartPoint + "," + lineToCheck.EndPoint + "} and PolyLine{" + head.StartPoint + "," + head.EndPoint + "}");
					hitIndex = i;
					return true;
				} else {
					DebugController.Log (i + " | NO Intersection between Line{" + lineToCheck.StartPoint + "," + lineToCheck.EndPoint + "} and PolyLine{" + head.StartPoint + "," + head.EndPoint + "}");
				}
			}
		}
		hitIndex = -1;
		return false;
	}
	

	
	//from http://stackoverflow.com/questions/4977491/determining-if-two-line-segments-intersect-or-not-in-actionscript
	private bool LineIntersection(Line line1, Line line2) {

		// Accepts when the single ratio mu lies strictly between 0 and 1. A zero denominator gives
		// infinity or NaN in float arithmetic, and either fails this test.
		float mu = 	((line1.StartPoint.x - line2.StartPoint.x) * (line2.StartPoint.y - line1.StartPoint.y) - (line1.StartPoint.y - line2.StartPoint.y) * (line1.EndPoint.x - line1.StartPoint.x))
					/	((line2.EndPoint.x - line2.StartPoint.x) * (line1.EndPoint.y - line1.StartPoint.y) - (line2.EndPoint.y - line2.StartPoint.y) * (line1.EndPoint.x - line1.StartPoint.x));

		DebugController.Log ("mu = " + mu);

		if( mu > 0 && mu < 1 ){
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The result depends only on the determinant of the two direction vectors: zero, meaning
	/// parallel or degenerate lines, gives false and anything else gives true. Since double.Epsilon
	/// is the smallest positive double, only an exact zero counts.
	/// </summary>
	private static bool LineIntersection2(Line line1, Line line2) {
		//from http://stackoverflow.com/questions/832681/how-do-you-detect-whether-two-3d-lines-intersect-and-where
		
		Vector2 s1 = line1.StartPoint;
		Vector2 e1 = line1.EndPoint;
		Vector2 s2 = line2.StartPoint;
		Vector2 e2 = line2.EndPoint;
		
		double s1x = s1.x;
		double e1x = e1.x;
		double s2x = s2.x;
		double e2x = e2.x;
		
		double s1y = s1.y;
		double e1y = e1.y;
		double s2y = s2.y;
		double e2y = e2.y;
		
		double a = e1y - s1y;
		double b = s1x - e1x;
		double e = e2y - s2y;
		double d = s2x - e2x;
		
		double determinant = a * d - e * b;
		
		if( System.Math.Abs(determinant) < double.Epsilon) {
			return false;
		}
		
		return true;
	}


	/// <summary>
	/// Applies the same parallel test in float. For example, (0,0)-(1,0) against (0,1)-(1,1) gives
	/// a denominator of (-1)(0) - (0)(-1) = 0, so the result is false.
	/// </summary>
	private bool LineIntersection3(Line line1, Line line2) {
		float x1 = line1.StartPoint.x;
		float y1 = line1.StartPoint.y;
		float x2 = line1.EndPoint.x;
		float y2 = line1.EndPoint.y;
		
		float x3 = line2.StartPoint.x;
		float y3 = line2.StartPoint.y;
		float x4 = line2.EndPoint.x;
		float y4 = line2.EndPoint.y;
		
		float denominator = ((x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4));
		
		if (Mathf.Abs (denominator) < float.Epsilon) {
			return false;
		}
		else {
			return true;
		}
	}
}

/// <summary>
/// Mutable pair of screen points; as a class it is shared by reference, which is why
/// CheckForFrogIntersection can reuse one instance for every edge.
/// </summary>
public class Line
{
	public Vector2 StartPoint;
	public Vector2 EndPoint;

	public Line(Vector2 startPoint, Vector2 endPoint) {
		StartPoint = startPoint;
		EndPoint = endPoint;
	}

	public Line() {
		StartPoint = Vector2.zero;
		EndPoint = Vector2.zero;
	}
}
