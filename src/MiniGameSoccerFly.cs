/*
 * Moves this object along x at one unit per second in the direction of flyDirection until it
 * passes x = 3 or x = -3, then stops. While it moves, it plays the fly sound about once a second.
 * It reports any contact with the object named Pref_Ball_Game to the controller's HitFly, and it
 * destroys itself after ten seconds.
 */
using UnityEngine;




public class MiniGameSoccerFly : MonoBehaviour
{
	
	private Vector3 position;
	private Vector3 mousePositionInWorld;
	private Ray ray;
	private RaycastHit rayHit;
	
	public string AudioHit;
	public string AudioFly;
	
	private bool flying;
	public int flyDirection = 1;
	
	/// <summary>
	/// Seconds left before Update destroys the object; it counts down every frame, moving or not.
	/// </summary>
	private float timeToLife = 10f;
	

	
	#region GETTER
	
	public int FlyDirection { get { return flyDirection; } set { flyDirection = value; } }
	
	public bool Flying { get { return flying; } set { flying = value; } }
	
	public Vector3 Position { get { return position; } set { position = value; } }

	#endregion

	
	void Start()
	{
		Flying = true;
	}
	
	void Update()
	{
		timeToLife -= Time.deltaTime;
		if(timeToLife < 0f)
		{
			DeleteObject();
		}
	}
	
	
	#region Collision
	void OnTriggerEnter(Collider collision)
	{
		if(collision.gameObject.name == "Pref_Ball_Game")
		{
			MiniGameSoccerController.Instance.HitFly();
		}
	}

	#endregion


	void FixedUpdate()
	{
		if(Flying)
		{
			// In FixedUpdate, Time.deltaTime returns the fixed step, so the speed is one unit per
			// second; for example, flyDirection -1 moves left and sets the yaw to -110 degrees.
			transform.position = new Vector3(transform.position.x + Time.deltaTime * flyDirection, transform.position.y, transform.position.z);
			transform.localEulerAngles = new Vector3(0, 110*flyDirection, 0);
			
			if(!IsInvoking("PlayFlySound"))
			{
				Invoke("PlayFlySound",1f);
			}

			if(flyDirection == 1)
			{
				if(transform.position.x > 3)
				{
					Flying = false;
				}
			}
			
			if(flyDirection == -1)
			{
				if(transform.position.x < -3)
				{
					Flying = false;
				}
			}
		}
	}
	
	
	private void PlayFlySound()
	{
		if(Flying)
		{
			SoundController.Instance.PlayOneShot(AudioFly,SoundController.SoundLayer.Fx,0,1,0,false);
		}
	}
	
	/// <summary>
	/// Shrinks the object almost to nothing, then deletes it half a second later.
	/// </summary>
	private void ScaleObjectDown()
	{
		transform.localScale = new Vector3(0.0005f,0.0005f,0.0005f);
		
		Invoke("DeleteObject",0.5f);
	}
	private void DeleteObject()
	{
		Destroy(this.gameObject);
	}
}
