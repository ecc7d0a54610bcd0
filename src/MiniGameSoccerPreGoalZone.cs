/*
 * When the object named Pref_Ball_Game enters this trigger, raises the static OnPreGoalZoneEntered
 * event with the ball's position if there are listeners.
 */
using UnityEngine;

public class MiniGameSoccerPreGoalZone : MonoBehaviour
{
	public delegate void MiniGameSoccerPreGoalEntered (Vector3 ballposition);
	public static event MiniGameSoccerPreGoalEntered OnPreGoalZoneEntered;



	void OnTriggerEnter (Collider collision)
	{
		if (collision.gameObject.name == "Pref_Ball_Game" && OnPreGoalZoneEntered != null)
			OnPreGoalZoneEntered(collision.gameObject.transform.position);
	}
}
