/*
 * Holds a swipe's start point, current point and elapsed time.
 */
using UnityEngine;

internal class GenericSwipeGesture
{
	public Vector2 Position;
	public Vector2 StartPosition;
	
	public float ElapsedTime;
}
