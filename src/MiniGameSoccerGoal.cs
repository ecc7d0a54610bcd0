/*
 * When the object named Pref_Ball_Game enters this trigger, raises the static OnGoalShoot event
 * with the ball's position if anything is subscribed.
 */
using UnityEngine;

public class MiniGameSoccerGoal : MonoBehaviour
{
	public delegate void MiniGameSoccerGoalShoot (Vector3 ballPosition);
	public static event MiniGameSoccerGoalShoot OnGoalShoot;



	void OnTriggerEnter (Collider collision)
	{
		if (collision.gameObject.name == "Pref_Ball_Game")
		{
		    if (OnGoalShoot != null)
		        OnGoalShoot(collision.transform.position);
		}
	}
}
