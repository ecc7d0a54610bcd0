/*
 * Makes the frog react to taps on its arms with a left or right poke animation. Setup waits for
 * LaunchController.InitAwake, which hooks MyOnTap to the TapRecognizer. A tap is ignored while IK,
 * the menu, walking, minigames or another poke is active. Otherwise the frog is locked, the poke
 * trigger fires, and one second later Update starts watching for the return to idle, when it
 * unlocks the frog with a 5-second pause before the next behaviour animation.
 */
using UnityEngine;

public class PokeTheFrog : MonoBehaviour
{
    private TapRecognizer tapRecognizer;

    private Enums.Direction pokeDirection;

    private bool reactivateFrogWhenBackToIdle = false;

    private bool isInitialized = false;

    private void Awake()
    {
        // The tap handler is hooked up only when LaunchController raises InitAwake, not in Awake
        // itself.
        LaunchController.InitAwake +=InitAwake;
    }

    private void InitAwake()
    {
        this.tapRecognizer = GetComponent<TapRecognizer>();
        this.tapRecognizer.OnGesture += MyOnTap;

        isInitialized = true;
    }


    void Update()
    {
        // Reactivation waits until the Animator is idle and out of any transition on layer 0.
        if (isInitialized)
            if (this.reactivateFrogWhenBackToIdle && AnimatorController.Instance.IsInIdleState() &&
                !FrogIk.Instance.Animator.IsInTransition(0))
            {
                this.reactivateFrogWhenBackToIdle = false;

                // Now wait for 5 seconds and then start the random animation
                AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(5);
                AnimationController.Instance.ReactivateFrog();
            }
    }

    private void MyOnTap(TapGesture gesture)
    {
        if (!AnimationController.Instance.GestureAllowed(Enums.GesturesType.Poke))
            return;

        // Do nothing if the frog has enabled ik, is at the start menu or is the frog walking already
        if (FrogIk.Instance.IkBodyparts.IkActive ||
            AnimatorController.Instance.InMenuStateMachine() || Walker.Instance.IsWalking ||
            AnimationController.Instance.IsPlayingMinigames)
            return;

        // Do nothing if poke animation currently
        if (AnimatorController.Instance.AnimatorInState(AnimatorStates.PokeLeftState) ||
            AnimatorController.Instance.AnimatorInState(AnimatorStates.PokeRightState))
            return;

        // Detect hit bodypart
        Enums.BodyPart hitBodypart = FrogInputHandler.Instance.GetHitBodyPart(gesture.Position, false);

        // Only arm hits count; any other body part ends the handler without feedback.
        switch (hitBodypart)
        {
            case Enums.BodyPart.ArmLeft:
                this.pokeDirection = Enums.Direction.Left;
                FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(Enums.Gesture.Poke);
                break;
            case Enums.BodyPart.ArmRight:
                pokeDirection = Enums.Direction.Right;
                FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(Enums.Gesture.Poke);
                break;
            default:
                return;
        }

        // A busy frog is poked only if the current animation can be interrupted. The current
        // effects are stopped with false.
        if (AnimationController.Instance.IsBusy)
        {
            // e.g. cleaning
            if (!AnimationController.Instance.InterruptibleAnimationPlaying())
                return;

            // Stop the stuff and do not return the frog.

            AnimationController.Instance.StopCurrentAnimationFx(false);
        }

        // The frog stays locked until Update sees it back in idle.
        AnimationController.Instance.LockFrog();

        switch (this.pokeDirection)
        {
            case Enums.Direction.Left:
                FrogIk.Instance.Animator.SetTrigger(AnimatorParams.GoToPokeLeftHash);
                Player.Instance.GesturesPerSession.Poke ++;
                break;
            case Enums.Direction.Right:
                FrogIk.Instance.Animator.SetTrigger(AnimatorParams.GoToPokeRightHash);
                Player.Instance.GesturesPerSession.Poke ++;
                break;
            default:
                Debug.LogError("Something with detecting the PokeDirection went wrong!");
                break;
        }

        // Invoke reactivation check
        Invoke("SetFrogReactivationStart", 1.0f);
    }

    private void SetFrogReactivationStart()
    {
        this.reactivateFrogWhenBackToIdle = true;
    }
}
