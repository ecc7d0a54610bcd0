/*
 * Runs the 3-2-1 countdown shown before a mini-game starts. The controller's start-animation event
 * triggers it, in bonus mode after a three-second boost overlay. StartCounter resets the state and
 * raises a flag. Update then grows each digit for 0.7 seconds, steps to the next, and after the
 * last one calls StartMinigameAfterCounter.
 */
using UnityEngine;

public class MG_GameStartHandler : MonoBehaviour
{

    public UILabel GameStartCounter;
    private bool startAnimation;
    private Color gameStartColor;
    private float gameStartTime;
    private Vector3 gameStartVectorScaleStart = Vector3.one * 0.0005f;
    private Vector3 gameStartVectorScaleEnd = new Vector3(2, 2, 1);

    private int gameStartCounter = 3;
    private float gameStartTimer = 0.7f;

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy.
        MiniGameController.OnGameStartAnimation += OnGameStartAnimation;
    }

    void OnDestroy()
    {
        MiniGameController.OnGameStartAnimation -= OnGameStartAnimation;
    }

    public void OnGameStartAnimation()
    {
        if (ShowBoostModeMessage() == true) {
            MinigameUiEffects.Instance.ShowOverlayMessage(Localization.Get("BoostMode.MiniGame"), "Icon_Memory_Coins", 3, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
            MinigameUiEffects.Instance.FadeInOutFullscreenOverlayBackgroundColor(new Color32(255, 255, 0, 255), 0.5f, 3);
            // Waits three seconds, the same figure passed to both overlay calls, before the digits
            // begin.
            Invoke("StartCounter", 3);
        }
        else {
            StartCounter();
        }
    }

    private bool ShowBoostModeMessage()
    {
        // In Jump Rope, once any miss is counted, no boost message is shown; otherwise it appears
        // only in bonus mode.
        if (MiniGameController.Instance.ActualMiniGame == MiniGame.JumpRope && MiniGameController.Instance.MissCounter > 0) {
            return false;
        }
        if (BonusBoostController.Instance.IsInBonusMode() == true) {
            return true;
        }
        return false;
    }

    private void StartCounter()
    {
        // The label's current colour is kept so later digits can be reset to it at full alpha.
        gameStartColor = GameStartCounter.color;
        gameStartCounter = 3;
        GameStartCounter.transform.localScale = gameStartVectorScaleStart;
        gameStartTime = Time.time;
        GameStartCounter.gameObject.SetActive(true);
        GameStartCounter.text = gameStartCounter.ToString();
        startAnimation = true;
        MiniGameController.Instance.PlayGameStartCounterAudio();
    }

    void Update()
    {
        if (startAnimation == true)
        {
            // Each digit scales toward 2 for 0.7 s, and then the counter is decremented. Starting
            // from 3, the label shows 3, 2 and 1, and the third timeout reaches 0, which hides the
            // label and starts the game.
            if (Time.time - gameStartTime < gameStartTimer)
            {
                // Lerping from the current scale by deltaTime times 4 eases toward the end scale,
                // but the scale need not reach it before the digit changes.
                GameStartCounter.transform.localScale = Vector3.Lerp(GameStartCounter.transform.localScale, gameStartVectorScaleEnd, Time.deltaTime * 4f);
            }
            else if ((--gameStartCounter) > 0)
            {
                gameStartTime = Time.time;
                GameStartCounter.transform.localScale = gameStartVectorScaleStart;
                GameStartCounter.text = gameStartCounter.ToString();
                GameStartCounter.color = new Color(gameStartColor.r, gameStartColor.g, gameStartColor.b, 1f);
            }
            else
            {
                // Resetting the counter and clearing the flag stops Update from ticking until the
                // next StartCounter call.
                gameStartCounter = 3;
                GameStartCounter.transform.localScale = gameStartVectorScaleStart;
                GameStartCounter.gameObject.SetActive(false);
                MiniGameController.Instance.StartMinigameAfterCounter();
                startAnimation = false;
            }
        }
    }
}
