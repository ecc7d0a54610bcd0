/*
 * Switches the movement of four limb effectors on or off together, driven by the public
 * activateEffectorMovement flag. Awake caches the PushEffector component of each assigned hand and
 * foot object. Update compares the flag with allEffMoveOff, so each effector's moveEffector is
 * written once per change of the flag rather than every frame.
 */
using UnityEngine;

namespace Assets.Scripts.Frog
{
	public class EffectorController : MonoBehaviour {

		public GameObject EffLeftHand;
		public GameObject EffRightHand;
		public GameObject EffLeftFoot;
		public GameObject EffRightFoot;

		private PushEffector pushEffLeftHand;
		private PushEffector pushEffRightHand;
		private PushEffector pushEffLeftFoot;
		private PushEffector pushEffRightFoot;

		public bool activateEffectorMovement = true;
		/// <summary>
		/// Records whether the four effectors were last switched off; the two checks in Update are
		/// mutually exclusive because each one flips this field.
		/// </summary>
		private bool allEffMoveOff = false;

		// Use this for initialization
		void Awake () {
			pushEffLeftHand = GetPushEffectorScript(EffLeftHand);
			pushEffRightHand = GetPushEffectorScript(EffRightHand);
			pushEffLeftFoot = GetPushEffectorScript(EffLeftFoot);
			pushEffRightFoot = GetPushEffectorScript(EffRightFoot);
		}

		/// <summary>
		/// Expects effector to be assigned; a GameObject without a PushEffector yields null, and
		/// that null is stored in the matching field.
		/// </summary>
		private PushEffector GetPushEffectorScript(GameObject effector)
		{
			return effector.GetComponent<PushEffector>();
		}

		private static void SetMoveEffector (PushEffector aPushEffector, bool newValue)
		{
			aPushEffector.moveEffector  = newValue;
		}

		// Update is called once per frame
		void Update () {
			if (activateEffectorMovement == false && allEffMoveOff == false) {
				SetMoveEffector(pushEffLeftHand, false);
				SetMoveEffector(pushEffRightHand, false);
				SetMoveEffector(pushEffLeftFoot, false);
				SetMoveEffector(pushEffRightFoot, false);
				allEffMoveOff = true;
			}

			if (activateEffectorMovement == true && allEffMoveOff == true) {
				SetMoveEffector(pushEffLeftHand, true);
				SetMoveEffector(pushEffRightHand, true);
				SetMoveEffector(pushEffLeftFoot, true);
				SetMoveEffector(pushEffRightFoot, true);
				allEffMoveOff = false;
			}
		}
	}
}
