/*
 * Once the intro bird's collider is hit, this undoes each lock that ShowBirdAndLockFrog set, marks
 * the event Started and stores the current bundle version as ChangeLogSeen, which ends the
 * pending-intro check in StartEvent and IsInEventTimeCheck; then it destroys itself.
 */
using UnityEngine;

public class HoliBird : MonoBehaviour
{
    private void Update()
    {
        if (Helpers.IsObjectHit(collider, name))
        {
            EventGuiController.Instance.PlayerHasSeenEventStart = true;

            StageController.Instance.IsStageChangeLocked = false;

            FrogIk.Instance.SetFrogCollider( true);
            AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = true;
            AnimationController.Instance.BehaviourAnimationSettings.EnableGestures = true;
            Walker.Instance.JumpTo(0f);

            EventController.Instance.EventState = GameEventState.Started;

            PlayerPrefs.SetInt("ChangeLogSeen", CurrentBundleVersion.Version);

            Destroy(this.gameObject);
        }
    }
}
