/*
 * Moves a jump rope fly sideways until it is tapped, passes the x bound, or its ten-second
 * lifetime runs out. Start sets Flying; FixedUpdate moves and turns the fly and repeats its sound
 * while Flying holds. Update counts down the lifetime and raycasts each new touch against the
 * fly's collider.
 */
using UnityEngine;

public class JumpRopeFly : MonoBehaviour
{
	private Vector3 position;

	private Vector3 mousePositionInWorld;

	private Ray ray;

	public string AudioHit;

	public string AudioFly;

	private bool flying;

	private int flyDirection = 1;

	/// <summary>
	/// Counted down in Update; at zero the object is destroyed, hit or not.
	/// </summary>
	private float timeToLife = 10f;

	public int FlyDirection
	{
		get
		{
			return flyDirection;
		}
		set
		{
			flyDirection = value;
		}
	}

	public bool Flying
	{
		get
		{
			return flying;
		}
		set
		{
			flying = value;
		}
	}

	public Vector3 Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	private void Start()
	{
		Flying = true;
	}

	private void Update()
	{
		timeToLife -= Time.deltaTime;
		if (timeToLife < 0f)
		{
			DeleteObject();
		}
		float distCamToFrog = Helpers.VectorDistance(MenuCamera.Instance.transform.position, Player.Instance.transform.position);
		Touch[] touches = Input.touches;
		foreach (Touch touch in touches)
		{
			if (touch.phase != TouchPhase.Began)
			{
				continue;
			}
			RaycastHit hitInfo;
			// Dividing touch pixels by the screen size gives 0–1 viewport coordinates. The Flying
			// check means only the first hit is reported.
			if (base.collider.Raycast(Camera.main.ViewportPointToRay(new Vector3(touch.position.x / (float)Screen.width, touch.position.y / (float)Screen.height, distCamToFrog)), out hitInfo, float.PositiveInfinity))
			{
				if (Flying)
				{
					JumpRopeGame.Instance.HitFly();
					Flying = false;
				}
			}
		}
	}

	private void FixedUpdate()
	{
		if (Flying)
		{
			// Moves one unit per second of physics time; starting from x = 0 it passes the 4.5
			// bound after 4.5 seconds.
			base.transform.position = new Vector3(base.transform.position.x + Time.deltaTime * (float)flyDirection, base.transform.position.y, base.transform.position.z);
			base.transform.localEulerAngles = new Vector3(0f, 110 * flyDirection, 0f);
			// The IsInvoking check keeps a single pending call, so the sound repeats about once a
			// second.
			if (!IsInvoking("PlayFlySound"))
			{
				Invoke("PlayFlySound", 1f);
			}
			if (Mathf.Abs(base.transform.position.x) > 4.5f)
			{
				Flying = false;
			}
		}
	}

	private void PlayFlySound()
	{
		if (Flying)
		{
			SoundController.Instance.PlayOneShot(AudioFly);
		}
	}

	private void ScaleObjectDown()
	{
		base.transform.localScale = new Vector3(0.0005f, 0.0005f, 0.0005f);
		Invoke("DeleteObject", 0.5f);
	}

	private void DeleteObject()
	{
		Object.Destroy(base.gameObject);
	}
}
