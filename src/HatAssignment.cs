/*
 * Keeps one instance from the Hats prefabs as this object's child and cycles through the list. A
 * click in the upper half of the screen or the right arrow moves forward, and a lower-half click
 * or the left arrow moves back, wrapping at both ends. Every change goes through HatGenerator.
 */
using UnityEngine;

	public class HatAssignment : MonoBehaviour {
		public GameObject[] Hats;
		public int hatNumber = 0;
		private Quaternion ZeroRotation = new Quaternion (0, 0, 0, 0);
		
		private void Start () {
			HatGenerator ();
		}
		
		
		private void Update () {
			if (Input.GetMouseButtonDown (0)) {
				if (Input.mousePosition.y > Screen.height / 2) {
					HatSwitch (true);
				} else {
					HatSwitch (false);
				}
			}
			
			if (Input.GetKeyDown (KeyCode.RightArrow)) {
				if (hatNumber == Hats.Length - 1) {
					hatNumber = 0;
				} else {
					hatNumber ++;              
				}
				
				HatGenerator ();
			}
			
			if (Input.GetKeyDown ((KeyCode.LeftArrow))) {
				if (hatNumber == 0) {
					hatNumber = Hats.Length - 1;
				} else {
					hatNumber --;
				}
				HatGenerator ();
			}
			
		}
		private void HatSwitch (bool right) {
			if (right) {
				if (hatNumber == Hats.Length - 1) {
					hatNumber = 0;
				} else {
					hatNumber ++;              
				}

			} else {
				
				if (hatNumber == 0) {
					hatNumber = Hats.Length - 1;
				} else {
					hatNumber --;
				}
			}
			HatGenerator ();
		}
		
		private void HatGenerator () {
			// Removes every existing child of this object, not only earlier hats, before adding
			// the new one.
			foreach (Transform _child in transform) {
				Destroy (_child.gameObject);
			}
			
			GameObject hat;
			//instantiate (according name stuff)
			hat =  Instantiate (Hats [hatNumber], transform.position, ZeroRotation) as GameObject;
			
			//parent
			hat.transform.parent = transform;
			//rotate
			hat.transform.rotation = ZeroRotation;
		}
	}
