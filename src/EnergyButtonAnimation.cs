/*
 * Pulses this object's scale with an iTween punch while the timebreaker is active and energy is
 * under 15 percent. Timebreaker and menu events start or stop the pulse, and FixedUpdate keeps
 * restarting it. Each finished punch calls ReplayAnimation, which resets the scale and schedules
 * StartAnimation half a second later. The isInAnimation flag is shared by all paths, and every
 * start passes through CanPlayAnimation.
 */
using UnityEngine;

public class EnergyButtonAnimation : MonoBehaviour {
    private bool isInAnimation = false;
    private Vector3 spawnPosition = new Vector3(45, 40, 0);
    private Vector3 punshAmount = new Vector3 (1.05f, 1.05f, 1.0f);

    void OnEnable()
    {
        // Subscribing here and removing in OnDisable keeps a disabled button from reacting to
        // events.
        TimebreakerController.OnTimebreakerTriggered += HandleOnTimebreakerTriggered;
        MenuAnimationHandler.OnMenuOpenClosed += HandleOnMenuOpenClosed;
    }

    void OnDisable()
    {
        TimebreakerController.OnTimebreakerTriggered -= HandleOnTimebreakerTriggered;
        MenuAnimationHandler.OnMenuOpenClosed -= HandleOnMenuOpenClosed;
    }

    void HandleOnTimebreakerTriggered(bool isInTimebreaker)
    {
        // Nothing to do when the state already matches: leaving the timebreaker with no pulse
        // running, or entering it while one runs.
        if (!isInTimebreaker && !isInAnimation)
            return;

        if (isInTimebreaker && isInAnimation)
            return;

        if (isInTimebreaker) {
            StartAnimation();
        } else {
            StopAnimation();
        }
    }

    void HandleOnMenuOpenClosed(bool isOpen)
    {
        // Every case except an open while animating tries to start, and CanPlayAnimation still
        // blocks the start unless the menu is closed.
        if (isOpen && isInAnimation)
            StopAnimation();
        else
            StartAnimation();
    }
	
	void FixedUpdate () {
        if (!TimebreakerController.Instance || !TimebreakerController.Instance.IsInTimebreaker)
            return;
        
        if (NeedController.Instance.GetEnergyPercentage() >= 15)
            return;

        // If the flag is still set but no iTween component remains, the flag is cleared so the
        // start below can proceed.
        if (isInAnimation && GetComponent<iTween>() == null) {
            isInAnimation = false;
        }
        
        StartAnimation();
	}

    private void StartAnimation () {
        if (!CanPlayAnimation ())
            return;

        isInAnimation = true;
        
        // Punches x and y by 1.05 over one second with no loop, then calls ReplayAnimation on this
        // object.
        iTween.PunchScale(gameObject, iTween.Hash ("amount", punshAmount, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", 1f, "oncomplete", "ReplayAnimation", "oncompletetarget", gameObject));

    }

    private bool CanPlayAnimation () {
        return 
            MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed 
            && !isInAnimation
            && TimebreakerController.Instance.IsInTimebreaker;
    }

    void ReplayAnimation () {
        StopAnimation();
        // StopAnimation clears the flag first, so the delayed StartAnimation passes
        // CanPlayAnimation.
        Invoke("StartAnimation", 0.5f);
    }

    private void StopAnimation () {
        CancelInvoke("StartAnimation");
        iTween.Stop(gameObject);
        // The scale is reset because stopping the tween mid-punch can leave it off one.
        transform.localScale = Vector3.one;
        isInAnimation = false;
    }
}
