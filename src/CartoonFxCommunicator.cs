/*
 * Attached to every spawned cartoon effect to remember its animation id and type. When the object
 * is destroyed, it raises the static OnFxDestroyed event with that id, and CartoonFXController
 * then removes the effect's registration.
 */
using UnityEngine;

public class CartoonFxCommunicator : MonoBehaviour
{
    public static event FxDestroyAction OnFxDestroyed;

	public delegate void FxDestroyAction(uint uniqueAniamtionId);

	private uint myUniqueAnimationId;
	private Enums.AnimationType myAnimationType;

	public void Init(uint uniqueAnimationId, Enums.AnimationType animationType)
	{
		if (CartoonFXController.Instance != null && CartoonFXController.Instance.ConsoleDebugOutput)
		{
			print("CartoonFxCommunicator: MyAnimationId is: " + uniqueAnimationId);
		}

		myUniqueAnimationId = uniqueAnimationId;
		myAnimationType = animationType;
	}

	private void OnDestroy()
	{
	    // With no subscribers, nothing is raised or printed; CartoonFXController subscribes only
	    // while it is enabled.
	    if (OnFxDestroyed != null)
		{
			OnFxDestroyed(myUniqueAnimationId);

			if (CartoonFXController.Instance != null && CartoonFXController.Instance.ConsoleDebugOutput)
			{
				print("**** CartoonFx of of Animation " + myAnimationType + "(Id:" + myUniqueAnimationId + ")... I kill my self, I let the CartoonFxController know about this :'( ");
			}
		}
	}
}
