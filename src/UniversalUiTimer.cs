/*
 * Shows a countdown label where each number grows from near-zero scale toward double size and then
 * steps down; after the last number it hides the label and raises the static OnTimerEnded event.
 * StartCounter resets state and starts the animation, Update drives it every frame, and
 * ThrowOnTimerEndedEvent is called by name after an optional delay.
 */
using System;

using UnityEngine;

public class UniversalUiTimer : MonoBehaviour
{
    public static UniversalUiTimer Instance;
    public UILabel GameStartCounter;

    private bool startAnimation;
    private Vector3 gameStartVectorScaleStart = Vector3.one * 0.0005f;
    private Vector3 gameStartVectorScaleEnd = new Vector3(2f, 2f, 1f);
    private Color gameStartColor;
    private int gameStartCounter = 3;
    private float gameStartTimer = 0.7f;
    private float gameStartTime;
    private int timerTime = 3;
    private bool eventAfterSound;
    private string textToAppend;

    private void Awake()
    {
        UniversalUiTimer.Instance = this;
    }

    public void StartCounter(int seconds, bool eventAfterSound = false, string textToAppend = null)
    {
        this.eventAfterSound = eventAfterSound;
        this.textToAppend = textToAppend;
        this.timerTime = seconds;
        // The label color is captured here so each later step can rebuild it with alpha forced
        // back to 1.
        this.gameStartColor = this.GameStartCounter.color;
        this.gameStartCounter = seconds;
        this.GameStartCounter.transform.localScale = this.gameStartVectorScaleStart;
        this.gameStartTime = Time.time;
        this.GameStartCounter.gameObject.SetActive(true);
        this.GameStartCounter.text = this.gameStartCounter + textToAppend;
        this.startAnimation = true;
        MiniGameController.Instance.PlayGameStartCounterAudio();
    }

    public delegate void OnTimerEndedAction();
    /// <summary>
    /// Static, so subscribers register on the class rather than on a specific timer instance.
    /// </summary>
    public static event OnTimerEndedAction OnTimerEnded;

    private void Update()
    {
        if (this.startAnimation)
        {
            // Example: with seconds 3 and gameStartTimer 0.7, the label shows 3, 2 and 1 for about
            // 0.7 s each, and after roughly 2.1 s the counter reaches 0 and the end branch runs.
            // The Lerp eases toward the end scale and may not reach it before a step.
            if (Time.time - this.gameStartTime < this.gameStartTimer)
                this.GameStartCounter.transform.localScale = Vector3.Lerp(this.GameStartCounter.transform.localScale, this.gameStartVectorScaleEnd, Time.deltaTime * 4);
            else
            {
                this.gameStartCounter--;
                if (this.gameStartCounter > 0)
                {
                    this.gameStartTime = Time.time;
                    this.GameStartCounter.transform.localScale = this.gameStartVectorScaleStart;
                    this.GameStartCounter.text = this.gameStartCounter + this.textToAppend;
                    this.GameStartCounter.color = new Color(this.gameStartColor.r, this.gameStartColor.g, this.gameStartColor.b, 1);
                }
                else
                {
                    // Restores the start values and hides the label; clearing startAnimation makes
                    // Update do nothing until StartCounter is called again.
                    this.gameStartCounter = this.timerTime;
                    this.GameStartCounter.transform.localScale = this.gameStartVectorScaleStart;
                    this.GameStartCounter.gameObject.SetActive(false);
                    if (LipSync.Instance != null && LipSync.Instance.IsRecordingVideo)
                    {
                        string text = LipSync.Instance.IsRecordingWithVoice 
                            ? Localization.Get("VideoRecord.SpeakNow") 
                            : Localization.Get("VideoRecord.Action");

                        MinigameUiEffects.Instance.ShowMessageBar(text, 2f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage, false);
                    }
                    // Invoke finds the method by its name string, so renaming
                    // ThrowOnTimerEndedEvent stops the event; eventAfterSound delays it by 0.75 s.
                    Invoke("ThrowOnTimerEndedEvent", eventAfterSound ? 0.75f : 0f);
                    this.startAnimation = false;
                }
            }
        }
    }

    private void ThrowOnTimerEndedEvent()
    {
        if (OnTimerEnded != null)
            OnTimerEnded();
    }
}
