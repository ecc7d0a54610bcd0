/*
 * Spins its object about the local Z axis, pulses its uniform scale with a sine of the game time,
 * and destroys the object once timeToLive seconds have passed since Awake.
 */
using UnityEngine;

namespace Assets.Scripts.Frog
{
	public class Rotate : MonoBehaviour {
		public float speed = 30.0f;
		public float blinkSpeed = 3.0f;
		public int timeToLive = 3;
		
		private float initLocalScale;
		private float initTime;
		
		void Awake () {
			initLocalScale = transform.localScale.x;
			initTime = Time.time;
		}
		
		// Update is called once per frame
		void Update () {
			if (Time.time > initTime + timeToLive) {
				Destroy (gameObject);
			}
			
			transform.Rotate (0, 0, speed * Time.deltaTime);
			
			float scaleChangeRatio = Mathf.Sin (Time.time * blinkSpeed); 
			transform.localScale = Vector3.one * initLocalScale * scaleChangeRatio;
		}
	}
}
