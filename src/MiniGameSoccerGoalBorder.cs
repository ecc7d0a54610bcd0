/*
 * Reacts when the ball hits the goal frame: it plays a random crossbar sound from the controller's
 * list, shows a "Tonk!" screen effect, raises OnHitBar and shakes the main camera unless the
 * camera is moving. A goal (OnGoalShoot) sets isGoal, which suppresses all of this until the
 * controller's next OnPlayerShoot clears it.
 */
using UnityEngine;

public class MiniGameSoccerGoalBorder : MonoBehaviour
{
	public delegate void MiniGameSoccerHitBar ();
	public static event MiniGameSoccerHitBar OnHitBar;


	/// <summary>
	/// Stays true from a goal until the next shot; the events are subscribed only while this
	/// component is enabled, so a disabled border keeps a stale value.
	/// </summary>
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
		    string[] audios = MiniGameSoccerController.Instance.SoundsCrossbarHit;
		    SoundController.Instance.Play(MiniGameSoccerController.Instance.SoundsPath + audios[Random.Range(0, audios.Length)], SoundController.SoundLayer.Fx, 0f, 1f, 1f);
            // show effect
		    MinigameUiEffects.Instance.ShowScreenEffectAtWorldPoint(collision.contacts[0].point, string.Empty, "Tonk!", 0.2f, 2f, 1f, MinigameUiEffects.MinigameUiEffectColorStyle.White);
		        	
			if (OnHitBar != null)
				OnHitBar();

            // shake camera
            if(!MiniGameSoccerController.Instance.IsCameraMoving)
                iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.5f));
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
