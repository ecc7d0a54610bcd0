/*
 * Drives the in-game HUD of a mini game: the score multiplier badge, the countdown timer with tick
 * sounds, the item-limit counter, the sound button sprite and a pop-up message label. Awake
 * registers the component as the static Instance and subscribes to the controller's message and
 * sound events. It also records the multiplier container's starting position, which every later
 * multiplier move is measured from. Pop-up messages share one label and the isInAnimationMode
 * flag: showing a message hides the previous one, then a coroutine scales the label in and out and
 * checks the flag after each wait, so HideSpecialGameMessage ends it early. SetGameMode chooses
 * which of the lives, timer and item-count displays is visible.
 */
using UnityEngine;
using System.Collections;

public class MiniGameGui : MonoBehaviour
{
    public static MiniGameGui Instance; // singelton instance

    // Panels for PlayGui
    public GameObject PanelMinigamePlay;
    public GameObject MiniGamePanelTopLeft;
    public GameObject MiniGamePanelTopRight;
    public GameObject MiniGamePanelTopCenter;
    public GameObject MiniGamePauseButton;
    public UISprite MiniGameSoundButton;

    // Points, Highscore, PointMultiplier
    public UILabel PointCounter;

    // Message Animation
    public UILabel GameMessage;
    public GameObject TutorialPayAttentionLabel;

    public UILabel HighscoreLabel;
    public GameObject PointMultiplierContainer;
    public UILabel PointMultiplierLabel;

	// Timer
	public UILabel GameTimer;
	
	// Leben
	public GameObject PlayerLivesContainer;
	
	// ItemLimit
	public GameObject ItemCountContainer;
	public UISprite ItemCountSprite;
	public UILabel ItemCountLabel;
	
    /// <summary>
    /// True after MovePointMultiplier(-1) has moved the container to the offset position; false
    /// once it has been sent back to its stored position.
    /// </summary>
    bool PointMultiplierIn = false;
    /// <summary>
    /// Cleared by HideSpecialGameMessage; the message coroutines check it after each wait and stop
    /// when it is false.
    /// </summary>
    bool isInAnimationMode = false;
    /// <summary>
    /// Counts JumpRope tutorial messages that reached their shrink step; its parity alternates the
    /// hold time between 0.4 and 0.8 seconds.
    /// </summary>
    int tutorialCounter = 0;

    /// <summary>
    /// Near-zero scale used as the hidden start and end point of the message tweens.
    /// </summary>
    Vector3 invisibleScale = Vector3.one * 0.0005f;
    Vector3 bigScale = new Vector3(1.2f, 1.2f, 1f);
    /// <summary>
    /// Each message tween phase uses half of this, 0.2 seconds, and the JumpRope tutorial holds use
    /// it whole or doubled.
    /// </summary>
    float timeForTweening = 0.4f;
    float timeForPunshTween = 2.0f;
    /// <summary>
    /// Added to the stored y position when the multiplier container is moved away; with a stored y
    /// of 10 the target y is 48.
    /// </summary>
    int pointMultiplierContainerInOffset = 38;

    /// <summary>
    /// Local position read in Awake; the container returns here when the multiplier rises above 1.
    /// </summary>
    Vector3 pointMultiplierContainerOutPos;

    readonly Color32 counterDefaultColor = new Color32 (255, 255, 255, 255);
	readonly Color32 counterAlertColor = new Color32 (255, 0, 0, 255);
    
	readonly Color32 counterEffectDefaultColor = new Color32 (217, 86, 0, 255);
	readonly Color32 counterEffectAlertColor = new Color32 (255, 255, 255, 255);

    // AUDIOS
    private const string AudioClockTick1 = "Sounds/GUI/CountdownGamesEndTic_Var1";
    private const string AudioClockTick2 = "Sounds/GUI/CountdownGamesEndTic_Var2";
    private const string AudioClockFinished = "Sounds/GUI/CountdownGamesEndClockRing_Var1";

    /// <summary>
    /// Last seconds value checked for sounds; it starts at 0, so a first SetTimer call with 0 plays
    /// no ring.
    /// </summary>
    private int lastSoundSecound = 0;
	
    void Awake()
    {
        Instance = this;
        MiniGameController.OnGameMessageAnimation += ShowSpecialGameMessage;
        MiniGameController.OnMiniGameSound += ChangeButtonSound;
        // Both multiplier move targets are derived from this captured position.
        pointMultiplierContainerOutPos = PointMultiplierContainer.transform.localPosition;
    }
    /// <summary>
    /// Handler for the controller's sound event: true shows the muted sound sprite, false the
    /// normal one.
    /// </summary>
    void ChangeButtonSound(bool changeToMute)
    {
        if (changeToMute)
        {
            MiniGameSoundButton.spriteName = "Minigame_Ingame_SoundOffButton";
        }
        else
        {
            MiniGameSoundButton.spriteName = "Minigame_Ingame_SoundButton";
        }
    }

    void ShowSpecialGameMessage(string message, Vector3 position, bool forTutorial)
    {
        // The flag selects which of the two named coroutines is stopped and then restarted, so a
        // repeat call restarts that sequence instead of running a second copy. Stopping by name
        // works because the coroutines are also started by string.
        if (forTutorial)
        {
            StopCoroutine("PlayGameMessageAnimation");
        }
        else
        {
            StopCoroutine("PlayTutorialMessageAnimation");
        }

        // Hiding first stops tweens and resets the label; isInAnimationMode must be set true only
        // after this, because the hide clears it.
        HideSpecialGameMessage();
        isInAnimationMode = true;
        GameMessage.gameObject.SetActive(true);
        
        GameMessage.gameObject.transform.localPosition = position;

        // Starts from near zero so the coroutine's first tween scales the text up into view.
        GameMessage.transform.localScale = invisibleScale;
        GameMessage.text = message;


        if (forTutorial)
        {
            StartCoroutine("PlayGameMessageAnimation");
        }
        else
        {
            StartCoroutine("PlayTutorialMessageAnimation");
        }
    }

    /// <summary>
    /// Animation for game messages.
    /// </summary>
    IEnumerator PlayGameMessageAnimation()
    {
        // Sequence: grow to full size over 0.2 s, pulse between full and 1.2 scale for 1 s, shrink
        // over 0.2 s, then hide, about 1.4 s in all. Each step first checks isInAnimationMode, so
        // a hide in between ends the sequence.
        iTween.Stop(GameMessage.gameObject);
        if (isInAnimationMode)
        {
            iTween.ScaleTo(GameMessage.gameObject, iTween.Hash("scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening / 2));    
        }
        else
        {
            yield break;
        }
        // The wait equals the tween time, so the next tween begins once the previous one has
        // finished.
        yield return new WaitForSeconds(timeForTweening / 2);
        if (isInAnimationMode)
        {
            // The ping-pong loop keeps repeating through the following 1-second wait.
            iTween.ScaleTo(GameMessage.gameObject, iTween.Hash("scale", bigScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", timeForTweening / 2));
        }
        else
        {
            yield break;
        }
        yield return new WaitForSeconds(1.0f);
        if (isInAnimationMode)
        {
            iTween.ScaleTo(GameMessage.gameObject, iTween.Hash("scale", invisibleScale, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", timeForTweening / 2));
        }
        else
        {
            yield break;
        }
        yield return new WaitForSeconds(timeForTweening / 2);
        if (isInAnimationMode)
        {
            HideSpecialGameMessage();
        }
    }
    /// <summary>
    /// Animation for tutorial messages
    /// </summary>
    /// <returns>The tutorial message animation.</returns>
    IEnumerator PlayTutorialMessageAnimation()
    {
        // Scales the label to 0.6 over 0.2 s, holds, shrinks over 0.2 s and hides. The hold is 2 s
        // for most games; for JumpRope it follows tutorialCounter parity, e.g. counter 0 waits 0.4
        // s and counter 1 waits 0.8 s. The hold begins as the grow tween starts, so it includes
        // those 0.2 s.
        iTween.Stop(GameMessage.gameObject);
        if (isInAnimationMode)
        {
            iTween.ScaleTo(GameMessage.gameObject, iTween.Hash("scale", Vector3.one * 0.6f, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening / 2));
        }
        else
        {
            yield break;
        }
        if (MiniGameController.Instance.ActualMiniGame == MiniGame.JumpRope)
        {
            if (tutorialCounter % 2 == 0)
            {
                yield return new WaitForSeconds(timeForTweening);
            }
            else
            {
                yield return new WaitForSeconds(timeForTweening * 2);
            }
        }
        else
        {
            yield return new WaitForSeconds(2.0f);
        }
        

        if (isInAnimationMode)
        {
            iTween.ScaleTo(GameMessage.gameObject, iTween.Hash("scale", invisibleScale, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", timeForTweening / 2));
        }
        else
        {
            yield break;
        }
        yield return new WaitForSeconds(timeForTweening / 2);
        // Reached only once a JumpRope message has passed its shrink step; a message cut off
        // earlier leaves the parity unchanged.
        if (MiniGameController.Instance.ActualMiniGame == MiniGame.JumpRope)
        {
            tutorialCounter++;
        }
        if (isInAnimationMode)
        {
            HideSpecialGameMessage();
        }
    }

    /// <summary>
    /// Resets the label to its hidden state and clears isInAnimationMode, which ends any running
    /// message coroutine at its next check.
    /// </summary>
    public void HideSpecialGameMessage()
    {
        isInAnimationMode = false;
        iTween.Stop(GameMessage.gameObject);
        GameMessage.text = string.Empty;
        GameMessage.transform.localScale = invisibleScale;
        GameMessage.transform.localEulerAngles = Vector3.zero;
        GameMessage.gameObject.SetActive(false);
    }

    public void SetPayAttentionLabel(bool activate)
    {
        TutorialPayAttentionLabel.SetActive(activate);
    }
    public void OpenMiniGamePlayGui(bool resumeGame = false)
    {
        // Hides the menu buttons, shows the play panel, then resets the multiplier display.
        MenuAnimationHandler.Instance.HideAllMenuButtonsForFullscreenPanel();
        PanelMinigamePlay.SetActive(true);
        ResetMinigameGuiForRestart();
        
    }

    public void CloseMiniGamePlayGui()
    {
        PanelMinigamePlay.SetActive(false);
    }
    /// <summary>
    /// Set the highscore value for gui.
    /// </summary>
    /// <param name="score">Score.</param>
    public void SetHighscore(int score)
    {
        if (HighscoreLabel != null)
        {
            // The text is the localized "Minigame.Highscore" string, a space and the score;
            // nothing happens when no label is assigned.
            HighscoreLabel.text = Localization.Get("Minigame.Highscore") + " " + score;
        }
    }
    /// <summary>
    /// Sets the point muliplier.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetPointMuliplier(float value)
    {
        // With the container moved away (PointMultiplierIn true), the label is made transparent. A
        // value above 1 then brings the container back, and the label reappears when that move
        // ends. Above 1 with the container already back, only a punch-scale plays. At 1 or below
        // with the container back, it is moved away. For example, 1.5 shows "x1.50".
        if (PointMultiplierIn)
        {
            PointMultiplierLabel.alpha = 0;
        }
        PointMultiplierLabel.text = "x" + value.ToString("0.00");
        if (value > 1)
        {
            if (PointMultiplierIn)
            {
                MovePointMultiplier(1);
            }
            else
            {
                TweenPunchScaleObject(PointMultiplierContainer, timeForPunshTween, 1.2f);
            }

        }
        else
        {
            if (!PointMultiplierIn)
            {
                MovePointMultiplier(-1);
            }
        }
    }
    /// <summary>
    /// -1 clears the label and moves the container to the stored position plus the y offset; any
    /// other value moves it back to the stored position. The move ignores time scale, so it also
    /// runs while the game is paused. When it finishes, iTween calls SetMultiplierLabelAlpha on
    /// this object.
    /// </summary>
    void MovePointMultiplier(int direction)
    {
        iTween.EaseType e;
        Vector3 pointMultiplierLocalPos;
        if (direction == -1)
        {
            PointMultiplierLabel.text = string.Empty;
            e = iTween.EaseType.easeInBack;
            pointMultiplierLocalPos = pointMultiplierContainerOutPos;
            pointMultiplierLocalPos.y += pointMultiplierContainerInOffset;
            PointMultiplierIn = true;
        }
        else
        {
            e = iTween.EaseType.easeInOutBack;
            pointMultiplierLocalPos = pointMultiplierContainerOutPos;
            PointMultiplierIn = false;
        }
        iTween.MoveTo(PointMultiplierContainer, iTween.Hash("position", pointMultiplierLocalPos, "time", 0.5f, "islocal", true, "easeType", e, "looptype", iTween.LoopType.none, "ignoretimescale", true, "oncomplete", "SetMultiplierLabelAlpha", "oncompletetarget", gameObject));

    }
    void SetMultiplierLabelAlpha()
    {
        // Restores label opacity only when the finished move was the return to the stored
        // position.
        if (!PointMultiplierIn)
        {
            PointMultiplierLabel.alpha = 1;
        }

    }
    public void SetItemLimitNumber(int value, bool playAnimation = true)
    {
        // Updates the item counter and, unless playAnimation is false, gives it a 1-second punch.
        ItemCountLabel.text = value.ToString();
        if (playAnimation)
        {
            TweenPunchScaleObject(ItemCountLabel.gameObject, 1.0f, 1.2f);
        }
    }
    void TweenPunchScaleObject(GameObject theObject, float time, float amount)
    {
        // Punches the scale by amount on each axis; ignoretimescale lets it play even when the
        // time scale is zero.
        iTween.PunchScale(theObject, iTween.Hash("amount", Vector3.one * (amount), "time", time, "looptype", iTween.LoopType.none, "ignoretimescale", true));   
    }

    /// <summary>
    /// Set the timer and plays the clock tick sounds
    /// </summary>
    /// <param name="seconds">Seconds.</param>
    public void SetTimer (int seconds)
	{
        // play sound
        if (lastSoundSecound != seconds)
        {
            // Sounds play once per new seconds value, so repeated calls with the same value stay
            // silent. From 9 down to 1 the ticks alternate, with even seconds using the first clip
            // and odd seconds the second; below 1 the ring plays.
            lastSoundSecound = seconds;
            if (seconds < 10 && seconds >= 1)
            {
                if (seconds % 2 == 0)
                {
                    SoundController.Instance.PlayOneShot (AudioClockTick1, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
                }
                else
                {
                    SoundController.Instance.PlayOneShot (AudioClockTick2, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
                }

            }

            if (seconds < 1)
            {
                SoundController.Instance.PlayOneShot (AudioClockFinished, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
            }
        }
        
        // set color
        if (seconds > 10)
        {
            // Alert colors apply at 10 seconds and below, one second before the ticks begin at 9.
            GameTimer.color = counterDefaultColor;
            GameTimer.effectColor = counterEffectDefaultColor;
        }
        else
        {
            GameTimer.color = counterAlertColor;
            GameTimer.effectColor = counterEffectAlertColor;            
        }
        
        // set text
        System.TimeSpan ts = System.TimeSpan.FromSeconds(seconds);
        // Formats minutes and two-digit seconds, e.g. 75 gives "1:15" and 9 gives "0:09".
        GameTimer.text = ts.Minutes + ":" + ts.Seconds.ToString("D2");
	}
	
	/// <summary>
    /// Sets the game effect type from minigamecontroller mode.
    /// Enable/Disable gui display items for special mode type.
    /// </summary>
    /// <param name="mode">Mode.</param>
    /// <param name="itemSpriteName">Item sprite name.</param>
    /// <param name="itemLimit">Item limit for ItemLimitMode.</param>
	public void SetGameMode(MiniGameController.MinigameMode mode, string itemSpriteName = null, int itemLimit = 0)
	{
		// Each handled mode shows one of lives, timer or item count and hides the other two;
		// ItemLimit also sets the counter sprite and starting number. Any other mode value leaves
		// the displays as they were.
		switch (mode)
        {
        case MiniGameController.MinigameMode.Lives:
            PlayerLivesContainer.SetActive(true);
            GameTimer.gameObject.SetActive(false);
            ItemCountContainer.gameObject.SetActive(false);
		    break;
		    case MiniGameController.MinigameMode.Timer:
            PlayerLivesContainer.SetActive(false);
            GameTimer.gameObject.SetActive(true);
            ItemCountContainer.gameObject.SetActive(false);
            break;
        case MiniGameController.MinigameMode.ItemLimit:
            PlayerLivesContainer.SetActive(false);
            GameTimer.gameObject.SetActive(false);
            ItemCountContainer.gameObject.SetActive(true);
            ItemCountSprite.spriteName = itemSpriteName;
            ItemCountLabel.text = itemLimit.ToString();
            break;
		}
	}
    public void ResetMinigameGuiForRestart()
    {
        // Passing 1 moves the multiplier container away unless it is already there.
        SetPointMuliplier(1f);
    }
    public void SetGuiVisibility(bool isVisible)
    {
        MiniGamePanelTopLeft.SetActive(isVisible);
        MiniGamePanelTopRight.SetActive(isVisible);
        MiniGamePanelTopCenter.SetActive(isVisible);
    }
    public void ActivatePauseButton(bool setButtonActive)
    {
        MiniGamePauseButton.SetActive(setButtonActive);
    }
}
