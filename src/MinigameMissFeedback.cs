/*
 * Flashes a miss indicator whenever the controller raises its miss event. The sprite is set fully
 * opaque, then an iTween value tween from 1 to 0 over 0.5 seconds calls FadeOutMiss on each update
 * to fade it out.
 */
using UnityEngine;

public class MinigameMissFeedback : MonoBehaviour
{
    public UISprite MissAnimationSprite;
    void Awake()
    {
        // OnEnable removes any existing subscription before adding, so the handler is registered once;
        // OnDisable removes it.
        MiniGameController.OnStartMissAnimation += OnStartMissAnimation;
    }
    void OnEnable()
    {
        MiniGameController.OnStartMissAnimation -= OnStartMissAnimation;
        MiniGameController.OnStartMissAnimation += OnStartMissAnimation;
    }
    void OnDisable()
    {
        MiniGameController.OnStartMissAnimation -= OnStartMissAnimation;
    }
    void OnStartMissAnimation(int heartNumber)
    {

        MissAnimationSprite.alpha = 1;
        iTween.ValueTo(gameObject, iTween.Hash("to", 0f, "from", 1f, "onupdate", "FadeOutMiss", "onupdatetarget", gameObject, "time", 0.5f));
    }
    void FadeOutMiss(float value)
    {
        MissAnimationSprite.alpha = value;
    }
}
