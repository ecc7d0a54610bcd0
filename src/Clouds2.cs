/*
 * Scrolls two cloud texture layers on the CloudLayer object's material along a direction taken
 * from the wind. Awake caches the material and picks a random base speed; InitClouds must follow
 * it because it reads that material, then scales each layer's speed by wind strength and sets the
 * direction through ApplyWind. FixedUpdate calls MoveClouds, which grows one shared offset, scales
 * it per layer, passes it through ClampUVOffset and writes it to four texture slots.
 */
using UnityEngine;

public class Clouds2 : MonoBehaviour {
	public GameObject CloudLayer;
	private Material Mat_Clouds;
	private Wind windData;
	private float minRotationMiddle = 0.07f;
	private float maxRotationMiddle = 0.09f;

	private float minRotationUpper = 0.07f;
	private float maxRotationUpper = 0.09f;

	private float rotationSpeedUpper;
	private float rotationSpeedMiddle;
	private float speedfactor;

	private Vector2 offsetHigh = new Vector2();
	private Vector2 offsetMiddle = new Vector2();
	
	public Vector2 cloudOffset;
	private float speed_clouds_tex;
	private Vector2 moveCloudTex;

	private Wind wind;

	void Awake()
	{
		speed_clouds_tex = Random.Range(0.008f, 0.012f);
		Mat_Clouds = CloudLayer.renderer.material;
	}

	void FixedUpdate() {
		MoveClouds();
	}

	public void InitClouds(Wind wind){
		this.wind = wind;
		// Speed scales linearly with the wind speed value, e.g. a value of 1 gives 0.51 + 0.6 =
		// 1.11, and 0 still leaves 0.51.
		speedfactor = 0.51f + 0.6f * wind.GetWindSpeedTyp();
		
		rotationSpeedUpper = Random.Range(minRotationUpper, maxRotationUpper) * speedfactor;
		rotationSpeedMiddle = Random.Range(minRotationMiddle, maxRotationMiddle) * speedfactor;
		offsetHigh = Mat_Clouds.GetTextureOffset("_CloudsHigh");
		offsetMiddle = Mat_Clouds.GetTextureOffset("_CloudsMiddle");
		
		ApplyWind ();
	}

	private static void ClampUVOffset(ref Vector2 uvOffset)
	{
		uvOffset.x = ClampDirection(uvOffset.x);
		uvOffset.y = ClampDirection(uvOffset.y);
	}
	
	private static float ClampDirection(float number)
	{
		float integer;
		
		if (Mathf.Sign(number) == 1)
		{
			// Mathf.Sign gives 1 for zero and positive input, so this branch keeps only the
			// fractional part, e.g. 2.3 becomes 0.3.
			integer = Mathf.Floor(number);
			number = (number - integer);
		}
		else
		{
			integer = Mathf.Ceil(number);
			number = (number + integer);
		}
		
		return number;
	}
	
	public void MoveClouds()
	{
		// Until InitClouds has run, moveCloudTex is zero, so the products below keep both layers
		// at offset zero.
		this.cloudOffset.x += speed_clouds_tex * Time.deltaTime;
		this.cloudOffset.y += speed_clouds_tex * Time.deltaTime;
		
		// Each layer takes the shared offset times the direction times its own speed, e.g.
		// cloudOffset.x 10, moveCloudTex.x -1 and rotationSpeedUpper 0.08 give -0.8.
		this.offsetHigh.x = this.cloudOffset.x * moveCloudTex.x * rotationSpeedUpper;
		this.offsetHigh.y = this.cloudOffset.y * moveCloudTex.y * rotationSpeedUpper;
		
		this.offsetMiddle.x = this.cloudOffset.x * moveCloudTex.x * rotationSpeedMiddle;
		this.offsetMiddle.y = this.cloudOffset.y * moveCloudTex.y * rotationSpeedMiddle;
		
		ClampUVOffset(ref offsetHigh);
		ClampUVOffset(ref offsetMiddle);
		
		Mat_Clouds.SetTextureOffset("_CloudsHigh", offsetHigh);
		Mat_Clouds.SetTextureOffset("_CloudsMiddle", offsetMiddle);
		
		Mat_Clouds.SetTextureOffset("_CloudsHigh2", offsetHigh);
		Mat_Clouds.SetTextureOffset("_CloudsMiddle2", offsetMiddle);
	}
	
	void ApplyWind ()
	{
		// Directions fall into 45-degree sectors centred on multiples of 45, and both ends of the
		// range give the same result with a random sideways x. Because dir is an int, 90 lands in
		// the 67.5 to 112.5 sector and gives (-1, 0); values outside 0 to 360 leave moveCloudTex
		// unchanged.
		int dir = wind.GetWindDirection ();
		if (dir >= 0 && dir < 22.5f) {
			moveCloudTex.x = Random.Range (-0.5f, 0.5f);
			moveCloudTex.y = 1;
		}
		if (dir >= 22.5f && dir < 67.5f) {
			moveCloudTex.x = -0.5f;
			moveCloudTex.y = 0.5f;
		}
		if (dir >= 67.5f && dir < 112.5f) {
			moveCloudTex.x = -1;
			moveCloudTex.y = 0;
		}
		if (dir >= 112.5f && dir < 157.5f) {
			moveCloudTex.x = -0.5f;
			moveCloudTex.y = -0.5f;
		}
		if (dir >= 157.5f && dir < 202.5f) {
			moveCloudTex.x = 0;
			moveCloudTex.y = -1;
		}
		if (dir >= 202.5f && dir < 247.5f) {
			moveCloudTex.x = 0.5f;
			moveCloudTex.y = -0.5f;
		}
		if (dir >= 247.5f && dir < 292.5f) {
			moveCloudTex.x = 1;
			moveCloudTex.y = 0;
		}
		if (dir >= 292.5f && dir < 337.5f) {
			moveCloudTex.x = 0.5f;
			moveCloudTex.y = 0.5f;
		}
		if (dir >= 337.5f && dir <= 360) {
			moveCloudTex.x = Random.Range (-0.5f, 0.5f);
			moveCloudTex.y = 1;
		}
	}
}
