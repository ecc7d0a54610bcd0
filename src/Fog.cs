/*
 * Maps a visibility value to one of three RenderSettings fog densities and, for the thickest,
 * shows two fog planes whose textures FixedUpdate scrolls along the wind direction. Awake detaches
 * the front plane from its parent, starts with fog off, picks a random scroll speed and caches
 * both materials. StopFog resets the density, hides the planes and halts scrolling.
 */
using UnityEngine;

public class Fog : MonoBehaviour {
	private Wind wind;
	
	public GameObject FogPlaneFront;
	public GameObject FogPlaneGround;

	private float offsetSpeedFront;

	private float frontOffset;
	private float groundOffset;

	private Vector2 moveFrontTex;
	private Vector2 moveGroundTex;
	
	private Material matFogFront;
	private Material matFogGround;

	private bool isFog = false;
	
	private const float FogDensityNone = 0.01f;
	private const float FogDensityMist = 0.02f;
	private const float FogDensityFog = 0.03f;

	void Awake () {
		FogPlaneFront.transform.parent = null;
		// Runs before the materials are cached, which works because it touches only RenderSettings
		// and plane visibility.
		StopFog();

		offsetSpeedFront = Random.Range(0.01f, 0.025f);
		
		matFogFront = FogPlaneFront.renderer.material;
		matFogGround = FogPlaneGround.renderer.material;
	}

	void FixedUpdate () {
		// Scrolling runs only for dense fog, and both offsets grow at the same rate but along
		// separate directions.
		if (isFog) {
			frontOffset += offsetSpeedFront * Time.deltaTime;
			groundOffset += offsetSpeedFront * Time.deltaTime;
			
			matFogFront.mainTextureOffset = new Vector2(frontOffset * moveFrontTex.x, frontOffset * moveFrontTex.y);
			matFogGround.mainTextureOffset = new Vector2(groundOffset * moveGroundTex.x, groundOffset * moveGroundTex.y);
		}
	}

	public void InitFog(Wind wind, int visibility){
		StopFog();
		// Must be stored before ChangeFogDensity(2), which calls ApplyWind and reads it.
		this.wind = wind;

		ChangeFogDensity(0);
		// Visibility 1 or less gives dense fog, 2 to 8 gives mist with the planes hidden, and
		// above 8 keeps the no-fog density set just before.
		if (visibility <= 1) {
			isFog = true;
			ChangeFogDensity(2);
		}
		if (1 < visibility && visibility <= 8) {
			ChangeFogDensity(1);
		}
	}

	public void StopFog(){
		ChangeFogDensity(0);

		isFog = false;

		SetFogPlanes(false);
	}

	private void ChangeFogDensity(int strength){
		switch(strength){
				case 0:
					SetFogPlanes(false);
					RenderSettings.fogDensity = FogDensityNone;
					break;
				case 1:
					RenderSettings.fogDensity = FogDensityMist;
					SetFogPlanes(false);
		            break;
				case 2:
					RenderSettings.fogDensity = FogDensityFog;
					SetFogPlanes(true);
					ApplyWind ();
			        break;
		}
	}
	
	private void SetFogPlanes(bool actived){
		FogPlaneFront.gameObject.SetActive(actived);
		FogPlaneGround.gameObject.SetActive(actived);
	}
	
	private void ApplyWind ()
	{
		// Uses the same 45-degree sectors as the cloud code, with the ground layer moving in full
		// unit steps and the front in half steps. For example, 45 gives ground (-1, -1) and front
		// (-0.5, -0.5), and directions outside 0 to 360 keep the previous vectors.
		int dir = wind.GetWindDirection ();
		if (dir >= 0 && dir < 22.5f ) {
			moveGroundTex.x = 0;
			moveGroundTex.y = -1;
			moveFrontTex.x = Random.Range(-0.5f, 0.5f);
			moveFrontTex.y = -0.5f;
		}
		if(dir >= 22.5f && dir < 67.5f ) {
			moveGroundTex.x = -1;
			moveGroundTex.y = -1;
			moveFrontTex.x = -0.5f;
			moveFrontTex.y = -0.5f;
		}
		if(dir >= 67.5f && dir < 112.5f ) {
			moveGroundTex.x = -1;
			moveGroundTex.y = 0;
			moveFrontTex.x = -1;
			moveFrontTex.y = 0;
		}
		if(dir >= 112.5f && dir < 157.5f ) {
			moveGroundTex.x = -1;
			moveGroundTex.y = 1;
			moveFrontTex.x = -0.5f;
			moveFrontTex.y = 0.5f;
		}
		if(dir >= 157.5f && dir < 202.5f ) {
			moveGroundTex.x = 0;
			moveGroundTex.y = 1;
			moveFrontTex.x = Random.Range(-0.5f, 0.5f);
			moveFrontTex.y = 0.5f;
		}
		if(dir >= 202.5f && dir < 247.5f ) {
			moveGroundTex.x = 1;
			moveGroundTex.y = 1;
			moveFrontTex.x = 0.5f;
			moveFrontTex.y = 0.5f;
		}
		if(dir >= 247.5f && dir < 292.5f ) {
			moveGroundTex.x = 1;
			moveGroundTex.y = 0;
			moveFrontTex.x = 1;
			moveFrontTex.y = 0;
		}
		if(dir >= 292.5f && dir < 337.5f ) {
			moveGroundTex.x = 1;
			moveGroundTex.y = -1;
			moveFrontTex.x = 0.5f;
			moveFrontTex.y = -0.5f;
		}
		if(dir >= 337.5f && dir <= 360 ) {
			moveGroundTex.x = 0;
			moveGroundTex.y = -1;
			moveFrontTex.x = Random.Range(-0.5f, 0.5f);
			moveFrontTex.y = -0.5f;
		}
	}
}
