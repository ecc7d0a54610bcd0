/*
 * Recognizes petting and tickling on the frog. A long press on a Head- or Leg-tagged object, after
 * many checks on walking, menus, camera, tutorial and animator state, locks the frog and enters
 * Pet or Tickle. Moves of the first finger then switch to Tickle on a leg, to TickleTimeOut on
 * another part during Tickle, or to TimeOut off the frog; lifting that finger also enters TimeOut.
 * Update resolves the timeouts by returning to Pet or leaving the petting session, and does
 * nothing until LaunchController.InitAwake has run.
 */
using UnityEngine;

/// <summary>
/// Petting and tickle gesture recognition
/// </summary>
public class TickleTheFrog : MonoBehaviour {
    public delegate void CalmDownAction();
    /// <summary>
    /// Raised when a pet or tickle session starts and on every finger move that touches a leg.
    /// </summary>
    public static event CalmDownAction OnCalmDown;
    
    /// <summary>
    /// Seconds in TimeOut without frog contact before the session ends.
    /// </summary>
    public float NoContactTimeOut = 3f;
    /// <summary>
    /// Seconds since the last leg contact before TickleTimeOut falls back to Pet.
    /// </summary>
    public float TickleTimeOut = 1f;
    public PetState PetStatus = PetState.None;
    private GameObject effectorAtTouchPoint;
    private LongPressRecognizer longPressRecognizer;
    private FingerUpDetector fingerUpDetector;
    private FingerMotionDetector fingerMotionDetector;
    private float lastFrogContactTime;
    private float lastFeetContact;
    private bool pettingInProgress;
    private bool isInitialized;

    private void Awake() {
        // Component lookups and gesture subscriptions wait for the launch event instead of running
        // here.
        LaunchController.InitAwake += InitAwake;
    }

    private void InitAwake() {
        longPressRecognizer = GetComponent<LongPressRecognizer>();
        fingerMotionDetector = GetComponent<FingerMotionDetector>();
        fingerUpDetector = GetComponent<FingerUpDetector>();

        longPressRecognizer.OnGesture += MyOnLongPress;
        fingerMotionDetector.OnFingerMove += MyOnFingerMove;
        fingerUpDetector.OnFingerUp += MyOnFingerUp;

        isInitialized = true;
    }

    private void MyOnLongPress(LongPressGesture gesture) {
        // Each of the following checks ignores the press if it fails.
        if (Walker.Instance.IsWalking || AnimationController.Instance.IsPlayingMinigames || AnimatorController.Instance.InMenuStateMachine(false)) {
            return;
        }

        if (CameraPathController.Instance.IsMovingCamera) {
            return;
        }

        if (FirstThreeMinutesController.Instance.IsInTutorial()) {
            return;
        }

        if (AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.TickleState)
            || AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.PetState)) {
            return;
        }

        // Only one session at a time; a press during any non-None state is ignored.
        if (PetStatus != PetState.None) {
            return;
        }

        if (!AnimationController.Instance.GestureAllowed(Enums.GesturesType.Tickle)) {
            return;
        }

        if (MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed) {
            return;
        }

        if (gesture.Selection == null) {
            return;
        }

        // Head must match the tag exactly, while any tag containing "Leg" counts as a leg.
        if (!gesture.Selection.tag.Equals("Head") && !gesture.Selection.tag.Contains("Leg")) {
            return;
        }

        // Outside idle, an interruptible animation is interrupted and the press goes on; otherwise
        // the press is dropped.
        if (!AnimatorController.Instance.IsInIdleState()) {
            if (AnimationController.Instance.InterruptibleAnimationPlaying()) {
                AnimationController.Instance.TryToInterruptAnimation(Enums.AnimationInterruption.ReactivateInput, Enums.IkModes.Animation);
            }
            else {
                return;
            }
        }

        if (gesture.Selection.tag.Equals("Head")) {
            AnimationController.Instance.LockFrog();

            LookController.Instance.StartLookAtInstantly(gesture.Position);
            if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
                GuiTextDebug.Debug("MyOnLongPress at Body or Arm -> PetState.Pet");
            }

            PetStatus = PetState.Pet;
            pettingInProgress = true;
            AnimationController.Instance.SetPet(true);

            FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(Enums.Gesture.Pet);

            if (OnCalmDown != null) {
                OnCalmDown();
            }
        }
        else if (gesture.Selection.tag.Contains("Leg")) {
            AnimationController.Instance.LockFrog();
            LookController.Instance.StartLookAtInstantly(gesture.Position);

            PetStatus = PetState.Tickle;
            pettingInProgress = true;
            if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
                GuiTextDebug.Debug("MyOnLongPress at Leg -> PetState.Tickle");
            }

            AnimationController.Instance.SetTickle(true);

            FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(Enums.Gesture.Tickle);

            // Only a tickle started by a long press is counted; switching to Tickle by a finger
            // move is not.
            Player.Instance.GesturesPerSession.Tickle++;

            if (OnCalmDown != null) {
                OnCalmDown();
            }
        }
    }

    private void MyOnFingerMove(FingerMotionEvent e) {
        // Handles only the first finger, and only while a session is active and that finger is
        // still down.
        if (PetStatus == PetState.None || e.Finger.Index != 0 || !pettingInProgress) return;

        effectorAtTouchPoint = FrogInputHandler.Instance.GetEffectorAtTouchPoint(e.Position);

        if (effectorAtTouchPoint != null) {
            // Any effector under the finger counts as frog contact and refreshes the no-contact
            // timer, so touching a non-leg part while in TimeOut keeps the state but delays
            // leaving.
            lastFrogContactTime = Time.time;
            if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
                GuiTextDebug.Debug("Effector: " + effectorAtTouchPoint.tag + " PetState: " + PetStatus);
            }

            if (effectorAtTouchPoint.tag.Contains("Leg")) {
                lastFeetContact = Time.time;
                AnimationController.Instance.SetTickle(true);
                if (OnCalmDown != null) {
                    OnCalmDown();
                }

                if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
                    GuiTextDebug.Debug("Touched the Leg, switching PetState: " + PetStatus + " -> " + PetState.Tickle);
                }

                // Touching a leg switches to Tickle from any session state, including TimeOut and
                // TickleTimeOut.
                PetStatus = PetState.Tickle;
            }
            else if (PetStatus == PetState.Tickle) {
                // Leaving the leg during Tickle starts the tickle timeout, measured from
                // lastFeetContact.
                PetStatus = PetState.TickleTimeOut;

                if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
                    GuiTextDebug.Debug("Did not touched the Leg, switching PetState: " + PetStatus + " -> " + PetState.TickleTimeOut);
                }
            }
        }
        else if (PetStatus != PetState.TimeOut) {
            if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
                GuiTextDebug.Debug("No longer on the frog, switching PetState: " + PetStatus + " -> " + PetState.TimeOut);
            }

            // The timestamp is set only on entering TimeOut, so later moves off the frog do not
            // restart the countdown.
            lastFrogContactTime = Time.time;
            PetStatus = PetState.TimeOut;
        }
    }

    private void MyOnFingerDown(FingerDownEvent e) {
    }

    private void MyOnFingerUp(FingerUpEvent e) {
        if (e.Finger.Index != 0) {
            return;
        }

        // Stops finger-move handling until a new long press starts a session.
        pettingInProgress = false;

        if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
            GuiTextDebug.Debug("MyOnFingerUp fired!");
        }

        if (PetStatus != PetState.None) {
            if (PetStatus != PetState.TimeOut) {
                if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
                    GuiTextDebug.Debug("Currently at " + PetStatus + " goto TimeOut now!");
                }

                // The countdown starts when the finger lifts; if the state is already TimeOut, it
                // keeps its earlier start time.
                lastFrogContactTime = Time.time;
                PetStatus = PetState.TimeOut;
            }
        }
        else {
            if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
                GuiTextDebug.Debug("PetState.None... do nothing o_O");
            }
        }
    }

    /// <summary>
    /// Clears both animator flags, sets the state to None, holds off behaviour animations for at
    /// least 5 seconds and reactivates the frog.
    /// </summary>
    private void LeavePetingMode() {
        if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
            GuiTextDebug.Debug("LeavePetingMode...");
        }

        AnimationController.Instance.SetTickle(false);
        AnimationController.Instance.SetPet(false);
        PetStatus = PetState.None;

        AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(5f);
        AnimationController.Instance.ReactivateFrog();
    }

    /// <summary>
    /// Returns from tickling to petting while the frog stays locked.
    /// </summary>
    private void GoBackToPetting() {
        if (AnimationController.Instance.DebugOutput.ConsoleTickleTheFrog) {
            GuiTextDebug.Debug("GoBackToPetting...");
        }

        AnimationController.Instance.SetPet(true);
        AnimationController.Instance.SetTickle(false);
        PetStatus = PetState.Pet;
    }

    private void Update() {
        if (!isInitialized) {
            return;
        }

        if (PetStatus == PetState.TickleTimeOut) {
            // For example, with the last leg contact at 10.0 s and TickleTimeOut 1, petting
            // resumes at 11.0 s.
            if (Time.time - lastFeetContact >= TickleTimeOut) {
                GoBackToPetting();
            }
        }
        else if (PetStatus == PetState.TimeOut) {
            if (Time.time - lastFrogContactTime >= NoContactTimeOut) {
                LeavePetingMode();
            }
        }
    }

    /// <summary>
    /// None means no session. Pet and Tickle are active. TimeOut waits NoContactTimeOut before
    /// ending the session, and TickleTimeOut waits TickleTimeOut before returning to Pet.
    /// </summary>
    public enum PetState {
        None,
        Pet,
        Tickle,
        TimeOut,
        TickleTimeOut
    }
}
