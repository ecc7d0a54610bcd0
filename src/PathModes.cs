using UnityEngine;


/// <summary>
/// NODE, ONCE and AUTO are 0 in their enums, so each is what an unset field holds.
/// </summary>
public enum eOrientationMode
{
	NODE,	// use the orientation of the node (Location.rotation)
	TANGENT	// use the tangent of the path to orient
}
		
		
public enum eWrapMode
{
	ONCE, 	// when the object reaches the last point it wonâ€™t animate anymore
	LOOP	// when the object reaches the last point it will go back to the first point and start again
}
		
		
public enum eEndPointsMode
{
	AUTO,			// if the path is closed then both drag points will be joined and only one will be shown with a centered manipulator
	AUTOCLOSED,		// same as above but the path is closed, even if the first and last points aren’t joined
	EXPLICIT		// the drag points won’t be joined regardless of the CLOSED/OPEN state of the path
}
