/*
 * Flies a background balloon along random cubic Bezier curves. SetCurveParameters picks a new
 * curve, places the balloon and starts a wait. After flyIntervalTimer seconds Update switches to
 * flying and advances the curve parameter until it reaches 1, then picks the next curve.
 */
using UnityEngine;

public class BackgroundAnimationController : MonoBehaviour
{
	public GameObject Ballon;
	public GameObject Worm;
	public GameObject Fly;
	public GameObject Wasp;
	
	private GameObject actualFlyObject;
	/// <summary>
	/// Seconds to wait between the end of one flight and the start of the next.
	/// </summary>
	private float flyIntervalTimer = 5.0f;
	
	private bool flying;
	private bool waiting;
	private float flyIntervalTime;
	
	private float curveX;
	private float curveY;
	private float bezierTime;
	
	private float startPointX;
	private float controlPointX;
	private float controlPointSecondX;
	private float endPointX;
	
	private float startPointY;
	private float controlPointY;
	private float controlPointSecondY;
	private float endPointY;
  
	// Use this for initialization
	void Start () 
	{
		SetCurveParameters();
	}
	
    // Update is called once per frame
    void Update () 
	{
		if (flying == true)
		{
			// At 0.005 per second a flight lasts about 200 seconds, whatever the frame rate.
			bezierTime += Time.deltaTime * 0.005f;
	        
	        if (bezierTime >= 1.0f)
	        {
	          	flying = false;
	         	SetCurveParameters();
	        }
	        else
	        {
	          	// Cubic Bezier in Bernstein form; at t = 0.5 the weights are 0.125, 0.375, 0.375
	          	// and 0.125 for the start, the two control points and the end.
	          	curveX = Mathf.Pow((1 - bezierTime), 3) * startPointX
	          		+ 3 * Mathf.Pow((1 - bezierTime), 2) * Mathf.Pow(bezierTime, 1) * controlPointX
	          		+ 3 * Mathf.Pow((1 - bezierTime), 1) * Mathf.Pow(bezierTime, 2) * controlPointSecondX
	          		+ Mathf.Pow(bezierTime, 3) * endPointX;
	          	

	          	curveY = Mathf.Pow((1 - bezierTime), 3) * startPointY
	          		+ 3 * Mathf.Pow((1 - bezierTime), 2) * Mathf.Pow(bezierTime, 1) * controlPointY
	          		+ 3 * Mathf.Pow((1 - bezierTime), 1) * Mathf.Pow(bezierTime, 2) * controlPointSecondY
	          		+ Mathf.Pow(bezierTime, 3) * endPointY;
	
	         	Ballon.transform.position = new Vector3(curveX, curveY, Ballon.transform.position.z);
			  	// Spins 3 degrees per second around Y while moving.
			  	Ballon.transform.Rotate(new Vector3(0, Time.deltaTime * 3, 0));
	        }
		}
		
		if (waiting == true && (Time.time - flyIntervalTime > flyIntervalTimer))
		{
			waiting = false;
			flying = true;
		}
	}
	
	private void SetCurveParameters()
	{
		bezierTime = 0.0f;
		
		int direction;
		// About one flight in five runs from right to left; direction mirrors every X value of the
		// curve.
		if (Random.Range(0.0f, 1.0f) < 0.2f)
	        direction = -1;
	      else
	        direction = 1;
		
		Ballon.transform.position = new Vector3(-14 * direction, 3, 13.8f);
		
		startPointX = -12 * direction;
		controlPointX = Random.Range(-5.0f * direction, -3.0f * direction);
		controlPointSecondX = Random.Range(3.0f * direction, 5.0f * direction);
		endPointX = 14 * direction;
		
		startPointY = Random.Range(2.5f, 3.5f);
		controlPointY = Random.Range(1.25f, 8.5f);
		controlPointSecondY = Random.Range(1.25f, 8.5f);
		endPointY = Random.Range(2.5f, 3.5f);
		
		// Recording the time here starts the wait that Update checks before the next flight.
		flyIntervalTime = Time.time;
		waiting = true;
	}
}
