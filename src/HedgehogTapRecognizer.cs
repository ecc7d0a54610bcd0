/*
 * On a tap, if the root Animator sits in the base idle state and is not blending, it fires one of
 * three tickle triggers, each with about equal chance.
 */
using UnityEngine;

public class HedgehogTapRecognizer : MonoBehaviour {

    Animator animator;
    bool hedgehogWasStilledTappedInCustomizationTutorial;
	
	void Awake () {
        // The Animator is taken from the hierarchy root, not from this object.
        animator = gameObject.transform.root.GetComponent<Animator>();
	}

    void OnTap()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).nameHash == HedgehogStandingAnimationController.IdleState && !animator.IsInTransition(0))
        {
            float value = Random.value;
            int tickle = 1;
            // Three bands of Random.value: 0.2 gives 1, 0.5 gives 2 and 0.9 gives 3. The soccer
            // idle state never matches the check above.
            if (value < 0.333333334f)
            {
                tickle = 1;
            }
            else if (value >= (0.333333334f) && value < (2.0f / 3.0f))
            {
                tickle = 2;
            }
            else
            {
                tickle = 3;
            }
            animator.SetTrigger("StartTickle0" + tickle);
        }
    }
}
