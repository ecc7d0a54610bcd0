/*
 * Raises OnHitGoalkeeper when the object named Pref_Ball_Game collides with the keeper, except
 * between a goal and the next shot. isGoal is set by the goal's OnGoalShoot event and cleared by
 * the controller's OnPlayerShoot, and both are subscribed only while this component is enabled.
 */
using UnityEngine;

public class MiniGameSoccerGoalkeeper : MonoBehaviour
{
	public delegate void MiniGameSoccerHitGoalkeeper ();
	public static event MiniGameSoccerHitGoalkeeper OnHitGoalkeeper;


	private bool isGoal = false;

	void OnEnable ()
	{
		MiniGameSoccerGoal.OnGoalShoot += this.OnGoalShoot;
		MiniGameSoccerController.OnPlayerShoot += this.OnPlayerShoot;
	}

	void OnDisable ()
	{
		MiniGameSoccerGoal.OnGoalShoot -= this.OnGoalShoot;
		MiniGameSoccerController.OnPlayerShoot -= this.OnPlayerShoot;
	}


	void OnCollisionEnter (Collision collision)
	{
		if (collision.collider.name == "Pref_Ball_Game" && this.isGoal == false)
		{
			if (OnHitGoalkeeper != null)
				OnHitGoalkeeper();
		}
	}

	private void OnGoalShoot (Vector3 ballPosition)
	{
		this.isGoal = true;
	}

	private void OnPlayerShoot ()
	{
		this.isGoal = false;
	}
}
