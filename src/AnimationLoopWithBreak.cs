/*
 * Pauses the Animator for BreakLength seconds each time layer 0 plays LoopCountTillBreak more
 * loops, then resumes it at normal speed, while separately playing a one-shot sound each time a
 * countdown expires.
 */
using UnityEngine;
public class AnimationLoopWithBreak : MonoBehaviour
{
    public int LoopCountTillBreak;
    public float BreakLength;

    Animator animator;
    bool isPaused;
    int offset;
    public string AudioPathSound;
    private float timer;
    public float AnimationLength;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }
    void Update()
    {
        if (!animator || isPaused)
        {
            return;
        }
        if (BreakLength <=0 || LoopCountTillBreak == 0)
        {
            return;
        }
        // normalizedTime keeps counting across loops, so with 2 loops per break the pauses come at
        // 2, then 4.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= (LoopCountTillBreak + offset))
        {
            PauseAnimation();
        }
        // The timer starts at zero, so the sound plays on the first unpaused frame.
        timer -= Time.deltaTime;
        if(timer < 0)
        {
            SoundController.Instance.PlayOneShot(AudioPathSound, SoundController.SoundLayer.Fx, 0, 1, 0, false);
            timer = AnimationLength;
        }
    }
    void PauseAnimation()
    {
        isPaused = true;
        animator.speed = 0;
        offset += LoopCountTillBreak;
        Invoke("RestartAnimation", BreakLength);
    }
    void RestartAnimation()
    {
        animator.speed = 1;
        isPaused = false;
    }

    void OnDestroy()
    {
        CancelInvoke("RestartAnimation");
    }
}
