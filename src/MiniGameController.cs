/*
 * Runs one mini-game session for the frog character: PlayMinigame loads and instantiates the
 * chosen game prefab, records the mute and bonus state, and resets score and misses. The loaded
 * MiniGameManager then drives play and reports back through PlayHitAnimation and
 * PlayMissAnimation. A third miss schedules StopMiniGame, which pays coins and fun into session
 * counters and opens the game-over flow. StartSecondChance can reset the misses and restart the
 * countdown first. ExitMinigame hands out all session rewards, restores sound and the scene,
 * clears the counters and destroys the game object. Static events let UI listeners follow points,
 * hearts, sound and start or stop.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MiniGameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last-awakened instance wins; other code reaches the controller through
    /// this field.
    /// </summary>
    public static MiniGameController Instance;

    /// <summary>
    /// Chosen per game in PlayMinigame and passed to MiniGameGui. Lives, Timer and ItemLimit decide
    /// which HUD layout the GUI shows.
    /// </summary>
    private MinigameMode gameMode;

    public GameObject CurrentMiniGame;
    public MiniGameManager CurrentMiniGameManager;

    public GameObject IdleAudioSource;

    public string AudioMiss;
    public string AudioHighScore;
    public string AudioCounter;
    public GameObject FxLostLife;
    /// <summary>
    /// The global mute state at the moment PlayMinigame ran. ExitMinigame compares it with the
    /// current state to undo any mute toggle made during play.
    /// </summary>
    private bool isGlobalMuted;

    private AnimationController animationController;
    private AnimatorController animatorController;
    private Player player;

    private MiniGame actualMiniGame;
    private int actualMiniGameNumber;

    private bool playingMiniGame;

    /// <summary>
    /// While true, Update adds frame time to GameTime. ResumeTimer and the start and exit paths
    /// switch it on and off.
    /// </summary>
    private bool updateFun;

    private int sessionCoinCounter;
    private int sessionHighscoreDiamondCounter;
    private int sessionFunCounter;
    private int pointCounter;
    /// <summary>
    /// Best score reached across second-chance retries of one session.
    /// ResetGameTimeAndCheckForNewHighscore only raises it; ExitMinigame clears it.
    /// </summary>
    private int highestPointCounterInCurrentRound;
    private int missCounter;
    private float gameTime;

    private DateTime playMiniGameStartet;
    private int actualGameID;

    /// <summary>
    /// One-frame request flag: Update raises OnGameStartAnimation on the next frame and clears it,
    /// so the countdown animation starts once per request.
    /// </summary>
    private bool showGameStartCounter;

    public GameObject PointCounterHit;

    private GameObject coinAnimator;

    /// <summary>
    /// Wheel-of-fortune winnings are summed by SetWheelOfFortuneRewards. They are paid out and
    /// zeroed in ExitMinigame.
    /// </summary>
    private int wheelOfFortuneCoinReward;
    private int wheelOfFortuneKarmaReward;
    private bool wheelOfFortuneIsActive;

    private bool reachedAllTargetsForActualMiniGame;

    /// <summary>
    /// Captured once in PlayMinigame so the coin doubling in AddMinigameRewards does not change if
    /// bonus mode ends mid-game.
    /// </summary>
    private bool startMiniGameAtBonusBoostMode;

    /// <summary>
    /// Guards Update and OnApplicationPause until InitAwake has found the character components and
    /// the player.
    /// </summary>
    private bool isInitialized;


    // events
    public delegate void OnPointValueHandler(int points);
    public static event OnPointValueHandler OnPointValueChanged;

    public delegate void OnMissAnimationHandler(int heartNumber);
    public static event OnMissAnimationHandler OnStartMissAnimation;

    public delegate void OnResetMissAnimationHandler();
    public static event OnResetMissAnimationHandler OnResetMissObjects;

    public delegate void OnResetLifesHandler(int lifes);
    public static event OnResetLifesHandler OnResetLifes;

    public delegate void OnGameStartHandler();
    public static event OnGameStartHandler OnGameStartAnimation;

    public delegate void OnGameMessageHandler(string message, Vector3 position, bool forTutorial);
    public static event OnGameMessageHandler OnGameMessageAnimation;

    public delegate void OnMiniGameSoundHandler(bool mute);
    public static event OnMiniGameSoundHandler OnMiniGameSound;

    public delegate void OnMinigameStartHandler(MiniGame minigame);
    public static event OnMinigameStartHandler OnMinigameStart;

    public delegate void OnMinigameStopHandler();
    public static event OnMinigameStopHandler OnMinigameStop;


    private void Awake()
    {
        Instance = this;
        // Initialisation is deferred to the launch sequence; until that event fires,
        // animationController, animatorController and player stay unset.
        LaunchController.InitAwake += InitAwake;
    }


    private void InitAwake()
    {
        GameObject characterController = GameObject.FindGameObjectWithTag("CharacterController");

        // If no object carries the tag, both controllers stay null, and later calls such as
        // PlayMinigame's LockFrog would fail.
        if (characterController)
        {
            animationController = characterController.GetComponent<AnimationController>();
            animatorController = characterController.GetComponent<AnimatorController>();
        }

        player = Player.Instance;

        isInitialized = true;
    }


    private void Update()
    {
        if (!isInitialized)
            return;

        if (updateFun)
        {
            // Accumulates seconds of active play; it is zeroed at game start and by
            // ResetGameTimeAndCheckForNewHighscore.
            GameTime += Time.deltaTime;
        }

        if (ShowGameStartCounter)
        {
            OnGameStartAnimation();
            ShowGameStartCounter = false;
        }
    }


    public void PlayGameStartCounterAudio()
    {
        SoundController.Instance.PlayOneShot(AudioCounter, SoundController.SoundLayer.Fx);
    }


    public void StartMiniGameCounter()
    {
        ShowGameStartCounter = true;
        // Passing firstStart as true makes ResumeTimer return at once, so the play clock is not
        // started here; StartMinigameAfterCounter starts it when the countdown ends.
        ResumeTimer(true, true);
    }


    /// <summary>
    /// Called once the countdown has finished. A paused manager, as after a second chance or pause,
    /// is resumed; otherwise a fresh round starts.
    /// </summary>
    public void StartMinigameAfterCounter()
    {
        updateFun = true;

        if (CurrentMiniGameManager.IsPause())
        {
            CurrentMiniGameManager.ResumeGame(true, true);
        }
        else
        {
            CurrentMiniGameManager.StartNewRound();
        }

        // In the tutorial the pause button stays hidden; PlayMinigame hid it at start.
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            FirstThreeMinutesGuiController.Instance.MinigamePauseButton.SetActive(true);
        }
        
        ResumeTimer(true);

        wheelOfFortuneIsActive = true;
    }


    /// <summary>
    /// Sets up a new session: it records the mute state and start time, resets score and misses
    /// through ResetGUI, then picks the prefab, mode and game number. It replaces any previous game
    /// instance, starts it, switches the camera and raises OnMinigameStart. itemID is kept as
    /// actualGameID for tasks and analytics, separate from ActualMiniGameNumber.
    /// </summary>
    public void PlayMinigame(int itemID, MiniGame miniGame)
    {
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            Analytics.LogStartEvent("Minigame", miniGame.ToString(), "PlayMinigame", new[] { "Points:", "Level:", "Coins:" });
        }

        // Listeners are told whether sound is off, and the same state is stored so ExitMinigame
        // can restore it.
        if (!SoundController.Instance.isMuted)
        {
            if (OnMiniGameSound != null)
                OnMiniGameSound(false);
            isGlobalMuted = false;
        }
        else
        {
            if (OnMiniGameSound != null)
                OnMiniGameSound(true);
            isGlobalMuted = true;
        }

        playMiniGameStartet = DateTime.Now;
        actualGameID = itemID;
        PlayingMiniGame = true;
        ActualMiniGame = miniGame;
        GameTime = 0;
        ReachedAllTargetsForActualMiniGame = false;

        // Jump rope keeps the frog's collider on; every other game turns it off until ExitMinigame
        // re-enables it.
        if (miniGame != MiniGame.JumpRope)
        {
            FrogIk.Instance.SetFrogCollider(false);
        }

        animationController.LockFrog();

        if (ActualMiniGame == MiniGame.SkateboardJump)
        {
            animationController.PlayJumpGame(true);
            animatorController.GoToJumpIdle();
        }

        if (IdleAudioSource)
        {
            IdleAudioSource.GetComponent<AudioSource>().enabled = false;
        }

        ResetGUI();

        BubbleFeedbackAnimationController.Instance.HideBubble();
        FirstThreeMinutesGuiController.Instance.MinigamePauseButton.SetActive(false);

        GameObject newMiniGame;
        string miniGameSelectorName = string.Empty;
        int miniGameSelectorIsSeriesMaxValue = 0;

        // Each case fixes the resource path and the number the rest of the game knows it by. Note
        // that SkateboardJump is number 4 and Memory is 3. Any MiniGame value not listed throws,
        // after the session fields above have already been set.
        switch (ActualMiniGame)
        {
            case MiniGame.ClapHands:
                gameMode = MinigameMode.Lives;
                newMiniGame = Resources.Load("Prefabs/MiniGames/MiniGame1_ClapHands") as GameObject;
                ActualMiniGameNumber = 1;
                // Clap hands drops the fat-arms layer weight to 0; ExitMinigame restores it from
                // FatThinController's current weight.
                FrogIk.Instance.Animator.SetLayerWeight(CharacterAnimatorLayer.FatArmsLayer, 0);
                break;

            case MiniGame.Worm:
                gameMode = MinigameMode.Lives;
                newMiniGame = Resources.Load("Prefabs/MiniGames/MiniGame2_CatchTheWorm") as GameObject;
                ActualMiniGameNumber = 2;
                break;

            case MiniGame.SkateboardJump:
                gameMode = MinigameMode.Lives;
                newMiniGame = Resources.Load("Prefabs/MiniGames/MiniGame3_CatchTheFly") as GameObject;
                ActualMiniGameNumber = 4;
                break;

            case MiniGame.Memory:
                gameMode = MinigameMode.Timer;
                newMiniGame = Resources.Load("Prefabs/MiniGames/MiniGame4_Memory") as GameObject;
                ActualMiniGameNumber = 3;
                break;

            case MiniGame.JumpRope:
                gameMode = MinigameMode.Lives;
                newMiniGame = Resources.Load("Prefabs/MiniGames/MiniGame5_JumpRope") as GameObject;
                ActualMiniGameNumber = 5;
                break;

            case MiniGame.Soccer:
                gameMode = MinigameMode.ItemLimit;
                miniGameSelectorName = "WM2014_soccer";
                newMiniGame = Resources.Load("Prefabs/MiniGames/MiniGame6_Soccer") as GameObject;
                // The soccer ball limit is read from the prefab asset before it is instantiated
                // and becomes the series maximum shown by the GUI.
                miniGameSelectorIsSeriesMaxValue = newMiniGame.GetComponent<MiniGameSoccerController>().GetBallLimit();
                
                ActualMiniGameNumber = 6;
                break;

            case MiniGame.RememberIt:
                gameMode = MinigameMode.Lives;
                newMiniGame = Resources.Load("Prefabs/MiniGames/MiniGame7_RememberIt") as GameObject;
                ActualMiniGameNumber = 7;
                break;
                
            case MiniGame.FroggyJump:
                gameMode = MinigameMode.Lives;
                newMiniGame = Resources.Load("Prefabs/MiniGames/MiniGame8_FroggyJump") as GameObject;
                ActualMiniGameNumber = 8;
                break;

            default:
                throw new ArgumentOutOfRangeException("miniGame");
        }

        // Needs ActualMiniGame already set, since the high score is looked up per game.
        SetCurrentHighscore();

        MiniGameGui.Instance.SetGameMode(gameMode, miniGameSelectorName, miniGameSelectorIsSeriesMaxValue);
        MiniGameGui.Instance.OpenMiniGamePlayGui(false);

        // Save state if currently we start a minigame in a bonus mode
        // Prevent a change of this state during the entire minigame
        startMiniGameAtBonusBoostMode = MiniGameStartAtBonusBoostMode();


        // Removes any instance left from a previous session before the new one is created and
        // parented under this controller.
        Destroy(CurrentMiniGame);
        CurrentMiniGame = Instantiate(newMiniGame) as GameObject;
        CurrentMiniGame.SetActive(true);
        Helpers.SetParent(CurrentMiniGame, gameObject);

        CurrentMiniGameManager = CurrentMiniGame.GetComponent<MiniGameManager>();
        // CurrentMiniGameManager must be assigned here before the countdown callbacks, pause
        // handling and game-over methods use it.
        CurrentMiniGameManager.StartGame();

        MenuCamera.Instance.SetCameraToMiniGame(true);

        if (OnMinigameStart != null)
        {
            OnMinigameStart(ActualMiniGame);
        }

        // Each game started costs hunger; see DecreaseHunger.
        DecreaseHunger();

        if (AchievementController.Instance != null)
        {
            AchievementController.Instance.CheckAchievement(AchievementType.Fun, (int)AchievementSubType.PlayGame, (int)ActualMiniGame);
        }

        DeviceSettings.Instance.StopAutoSleepTimer();
    }


    /// <summary>
    /// Toggles global sound: when unmuted it mutes and tells listeners true, otherwise it unmutes
    /// and tells them false.
    /// </summary>
    public void ResumeSound()
    {
        if (!SoundController.Instance.isMuted)
        {
            if (OnMiniGameSound != null)
                OnMiniGameSound(true);
            SoundController.Instance.Mute();
        }
        else
        {
            if (OnMiniGameSound != null)
                OnMiniGameSound(false);
            SoundController.Instance.UnMute();
        }
    }


    private bool MiniGameStartAtBonusBoostMode ()
    {
        return BonusBoostController.Instance.IsInBonusMode();
    }

    
    private void SetCurrentHighscore()
    {
        int highestScore = HighScoreController.Instance.GetHighScore(ActualMiniGame);
        MiniGameGui.Instance.SetHighscore(highestScore);
    }


    public void PlayHitAnimation(int points, bool withAnimation = true)
    {
        PlayHitAnimation(Vector3.zero, points, withAnimation);
    }


    /// <summary>
    /// Points are always added and broadcast; withAnimation only controls the floating label.
    /// Froggy jump never shows labels here. When labels show, there is a 10 percent roll for an
    /// extra motivation text at the hit point plus motivationOffset.
    /// </summary>
    public void PlayHitAnimation(Vector3 hitEffectPos, int points, bool withAnimation = true, float scale = 1.5f, Vector3 motivationOffset = new Vector3())
    {
        if (actualMiniGame != MiniGame.FroggyJump && withAnimation && MinigameUiEffects.Instance != null)
        {
            MinigameUiEffects.Instance.ShowPointsAtWorldPoint(hitEffectPos, points, 0.0f, 0.4f, scale);
            
            if (Helpers.RollTwoFaceDiceWithChance(0.10f))
            {
                ShowMotivationEffectAtWorldPoint(hitEffectPos + motivationOffset, 0.0f, scale);
            }
        }

        PointCounter += points;
        PointValueChanged();
    }

    
    public void ShowMotivationEffectAtWorldPoint(Vector3 hitEffectPos, float gravity = 0.0f, float scale = 3.0f)
    {
        // Random.Range with integer bounds excludes the upper one, so the localization key ends in
        // 1 to 4.
        MinigameUiEffects.Instance.ShowPointsAtWorldPoint(hitEffectPos, Localization.Get("Minigame.Motivation." + UnityEngine.Random.Range(1, 5)), 0.0f, 1.0f, scale, MinigameUiEffects.MinigameUiEffectColorStyle.HitLabel, new Vector2(0, 70));
    }


    public void ShowMotivationEffectAtScreenPoint(Vector2 hitEffectPos, Vector2 offset = new Vector2())
    {
        MinigameUiEffects.Instance.ShowPointsAtScreenPoint(hitEffectPos + offset, Localization.Get("Minigame.Motivation." + UnityEngine.Random.Range(1, 5)), 0.0f, 1.0f, 3.0f);
    }


    //Missing
    public void PlayMissAnimation(int mCounter)
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.5f));
        missCounter = mCounter;

        SoundController.Instance.PlayOneShot(AudioMiss, SoundController.SoundLayer.Fx);

        if (missCounter >= 3)
        {
            Invoke("StopMiniGame", 2f);
            MiniGameGui.Instance.ActivatePauseButton(false);

            if (OnStartMissAnimation != null)
            {
                OnStartMissAnimation(2);
            }
        }
        else
        {
            if (missCounter == 1)
            {
                if (OnStartMissAnimation != null)
                {
                    OnStartMissAnimation(0);
                }
            }
            else if (missCounter == 2)
            {
                if (OnStartMissAnimation != null)
                {
                    OnStartMissAnimation(1);
                }
            }
        }
    }

    /// <summary>
    /// Raises the event without a null check, so at least one listener must be subscribed before
    /// this is called.
    /// </summary>
    public void ShowGameMessageAnimation(string message, Vector3 position, bool forTutorial = true)
    {
        OnGameMessageAnimation(message, position, forTutorial);
    }

    /// <summary>
    /// Coins come from HighScoreController for the points and level and are doubled in bonus mode.
    /// Fun is tiered by the medal thresholds, e.g. points at or above silver but below gold add 50;
    /// 0 points below bronze add nothing.
    /// </summary>
    public void AddMinigameRewards()
    {
        var level = HighScoreController.Instance.GetCurrentLevel(ActualMiniGame);
        var coinValue = HighScoreController.Instance.GetCoinValue(PointCounter, level);

        if (StartMiniGameAtBonusBoostMode || BonusBoostController.Instance.DoubleCoinsInMinigames)
        {
            coinValue *= 2;
        }

        SessionCoinCounter += coinValue;

        if (PointCounter < HighScoreController.Instance.GetMinBronze())
        {
            if (PointCounter > 0)
            {
                SessionFunCounter += 15;
            }
        }
        else
        {
            if (PointCounter < HighScoreController.Instance.GetMinSilver())
            {
                SessionFunCounter += 25;
            }
            else
            {
                if (PointCounter < HighScoreController.Instance.GetMinGold())
                {
                    SessionFunCounter += 50;
                }
                else
                {
                    SessionFunCounter += 100;
                }
            }
        }
    }


    /// <summary>
    /// Reached through the delayed Invoke from PlayMissAnimation. The miss check makes it do
    /// nothing if StartSecondChance reset the counter during the two-second delay.
    /// </summary>
    public void StopMiniGame()
    {
        if (missCounter >= 3)
        {
            ResumeTimer(false);
            AddMinigameRewards();
            ResetGameTimeAndCheckForNewHighscore();
            OpenMinigameGameOverScreen();
        }
    }


    /// <summary>
    /// The counter is zeroed before the manager restarts, so the still-pending StopMiniGame call
    /// finds fewer than 3 misses and returns.
    /// </summary>
    public void StartSecondChance()
    {
        missCounter = 0;
        ResetMissObjects();
        CurrentMiniGameManager.SecondChance();
        StartMiniGameCounter();
        Analytics.LogEvent("SecondChance", string.Empty, "Used", "Points", PointCounter, new[] { "Minigame: " + actualGameID });
    }


    /// <summary>
    /// Medal level is chosen from the thresholds, with Wood when points are below bronze. With the
    /// effects layer visible, the game-over overlay is shown with 5 and that level; otherwise the
    /// game-over panel opens directly.
    /// </summary>
    public void OpenMinigameGameOverScreen()
    {
        if (MinigameUiEffects.Instance != null && MinigameUiEffects.Instance.IsVisible)
        {
            var level = HighScoreController.HighScoreLevel.Wood;

            if (pointCounter >= HighScoreController.Instance.GetMinBronze() && pointCounter < HighScoreController.Instance.GetMinSilver())
            {
                level = HighScoreController.HighScoreLevel.Bronze;
            }
            else
            {
                if (pointCounter >= HighScoreController.Instance.GetMinSilver() && pointCounter < HighScoreController.Instance.GetMinGold())
                {
                    level = HighScoreController.HighScoreLevel.Silver;
                }
                else
                {
                    if (pointCounter >= HighScoreController.Instance.GetMinGold())
                    {
                        level = HighScoreController.HighScoreLevel.Gold;
                    }
                }
            }

            MinigameUiEffects.Instance.ShowGameOverOverlay(5, level);
        }
        else
        {
            OpenMinigameGameOver();
        }

        // Logged on every call as a second chance not used; StartSecondChance logs the "Used"
        // counterpart.
        Analytics.LogEvent("SecondChance", string.Empty, "Not Used", "Points:", PointCounter, new[] { "Minigame: " + actualGameID });
    }

    public void InvokeOpenMinigameGameOver(float time)
    {
        // Delays past the effect tween so the panel opens after the overlay animation finishes.
        Invoke("OpenMinigameGameOver", time + MinigameUiEffects.Instance.TweenTime);
    }

    public void OpenMinigameGameOver()
    {
        CurrentMiniGameManager.PrepareForGameOverScreen();
        GUIController.Instance.OpenMinigameGameOver();
    }


    /// <summary>
    /// Zeroes score and misses and broadcasts both, so the HUD starts blank before a new game is
    /// loaded.
    /// </summary>
    public void ResetGUI()
    {
        PointCounterHit.SetActive(false);
        missCounter = 0;
        pointCounter = 0;
        PointValueChanged();
        ResetMissObjects();
    }
    

    /// <summary>
    /// Called at game over: it ends the play-clock reading, keeps the best score of the session and
    /// refreshes the displayed high score.
    /// </summary>
    public void ResetGameTimeAndCheckForNewHighscore()
    {
        GameTime = 0;

        if (PointCounter > highestPointCounterInCurrentRound)
        {
            highestPointCounterInCurrentRound = PointCounter;
        }

        SetCurrentHighscore();
    }


    public void SendPlayMiniGameStateToAnalytics()
    {
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            // The coin field is the interval for points divided by 20 in GetGoldGain, e.g. 59
            // points gives 2.
            Analytics.LogStopEvent("Minigame", ActualMiniGame.ToString(), "PlayMinigame", playMiniGameStartet, new[] { "Points:" + PointCounter, "Level:" + CurrentMiniGameManager.Level, "Coins:" + Helpers.GetMinigamesCoinGainInterval(GetGoldGain(PointCounter)) });
        }
    }


    /// <summary>
    /// Goes through Instance rather than this, so it acts on the registered controller.
    /// </summary>
    public void PauseMinigame()
    {
        GUIController.Instance.OpenMinigamePause();
        Instance.CurrentMiniGameManager.ResumeGame(false, true);
        Instance.ResumeTimer(false);
    }


    /// <summary>
    /// Finishes the session. It restores sound to the state saved at start, returns the camera and
    /// frog to normal, and drops the coin, karma, fun and wheel rewards into the scene. It then
    /// checks tasks and achievements, and only then clears the session counters, so those checks
    /// still see this session's totals. The level parameter is not read.
    /// </summary>
    public void ExitMinigame(int level = 0)
    {
        updateFun = false;

        animationController.IsPlayingMinigames = false;

        MenuCamera.Instance.SetCameraToMiniGame(false);

        FrogIk.Instance.SetFrogCollider(true);

        // Undoes a mute toggle made during play: it unmutes if sound was on at start, and mutes
        // again if it was off.
        if (!isGlobalMuted && SoundController.Instance.isMuted)
        {
            SoundController.Instance.UnMute(false);
        }
        else if (isGlobalMuted && !SoundController.Instance.isMuted)
        {
            SoundController.Instance.Mute();
        }

        IdleController.Instance.SetNewIdleIndexForMood(Enums.Mood.None, Enums.LockMode.UnlockNow);

        MiniGameGui.Instance.CloseMiniGamePlayGui();

        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            StartCoroutine(FirstThreeMinutesController.Instance.ChangeAnimationAndGiveCoinReward());
        }

        if (!HighScoreController.Instance.GetShowRewardValues())
        {
            GUIController.Instance.ShowNormalGameScreenAfterFullScreen(false);
        }
        else
        {
            GUIController.Instance.OpenCrownCompletedPanel();
        }

        // Session coins and high-score diamonds pass through Player.GetCoinValue before dropping;
        // wheel rewards below are dropped as stored.
        if (SessionCoinCounter > 0)
        {
            SceneRewardsController.Instance.DropCoinReward(Player.Instance.GetCoinValue(SessionCoinCounter));
        }

        if (SessionHighscoreDiamondCounter > 0)
        {
            SceneRewardsController.Instance.DropKarmaReward(Player.Instance.GetCoinValue(SessionHighscoreDiamondCounter));
        }

        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            if (SessionFunCounter > 0)
            {
                SceneRewardsController.Instance.DropFunReward(SessionFunCounter);
            }
        }
        else
        {
            // Show no fun bonus gui in tutorial
            MainMenuController.Instance.FunBonusBoostGui.SetActive(false);
        }

        if (wheelOfFortuneCoinReward > 0)
        {
            SceneRewardsController.Instance.DropCoinReward(wheelOfFortuneCoinReward);
        }

        if (wheelOfFortuneKarmaReward > 0)
        {
            SceneRewardsController.Instance.DropKarmaReward(wheelOfFortuneKarmaReward);
        }

        CheckMinigameTask();

        if (AchievementController.Instance != null)
        {
            AchievementController.Instance.CheckAchievement(AchievementType.Fun, (int)AchievementSubType.GetCoinsInMinigame, sessionCoinCounter);
        }

        // Must run before sessionCoinCounter is cleared below.
        player.CoinGainPerSession.Minigame += sessionCoinCounter;

        PlayingMiniGame = false;

        if (IdleAudioSource)
        {
            IdleAudioSource.GetComponent<AudioSource>().enabled = true;
        }
        sessionCoinCounter = 0;
        sessionHighscoreDiamondCounter = 0;
        sessionFunCounter = 0;
        pointCounter = 0;
        highestPointCounterInCurrentRound = 0;
        PointValueChanged();

        wheelOfFortuneCoinReward = 0;
        wheelOfFortuneKarmaReward = 0;

        if (FatThinController.Instance != null)
        {
            FrogIk.Instance.Animator.SetLayerWeight(CharacterAnimatorLayer.FatArmsLayer, FatThinController.Instance.currentWeight / FatThinController.MaxWeight);
        }

        FacebookController.Instance.GetLoginRewardsAfterMiniGames();

        if (OnMinigameStop != null)
        {
            OnMinigameStop();
        }

        if (ActualMiniGame == MiniGame.SkateboardJump)
        {
            WaterfallHills.Instance.EnableStageAfterMinigame();
        }

        MinigameUiEffects.Instance.CleanCachedItemEffects();

        // Destroying the game instance is the last step, after every reward and event has used the
        // session data.
        Destroy(CurrentMiniGame);

        DeviceSettings.Instance.StartAutoSleepTimer();
    }


    /// <summary>
    /// Only coins and karma are summed; other reward types are ignored. The totals are paid in
    /// ExitMinigame.
    /// </summary>
    public void SetWheelOfFortuneRewards(RewardType rewardType, int reward)
    {
        switch (rewardType)
        {
            case RewardType.Coins:
                wheelOfFortuneCoinReward += reward;
                break;
            case RewardType.Karma:
                wheelOfFortuneKarmaReward += reward;
                break;
        }
    }


    public void DecreaseHunger()
    {
        // The hunger maximum divided by 100, times 3, negated; a maximum of 100 gives -3.
        float needAmount = -(NeedController.Instance.GetHungerMax() / 100 * 3);

        NeedController.Instance.ChangeNeed(EffectType.Hunger, needAmount, true);
    }


    public void CheckMinigameTask()
    {
        TaskQuestController.Instance.CheckTask(TaskType.Minigame, actualGameID, PointCounter);
        // Two task checks run for the same game id: one against points, one against coins earned
        // this session.
        TaskQuestController.Instance.CheckTask(TaskType.MiniGameCoins, Instance.ActualGameID, SessionCoinCounter);
    }

    
    /// <summary>
    /// With firstStart set, nothing changes; otherwise the play clock runs exactly when resume is
    /// true.
    /// </summary>
    public void ResumeTimer(bool resume, bool firstStart = false)
    {
        if (firstStart)
        {
            return;
        }

        // Check if timer was paused or exited pause
        if (resume)
        {
            updateFun = true;
        }
        else
        {
            updateFun = false;
        }
    }


    public int GetGoldGain(int newPointCounter)
    {
        // Integer division truncates, e.g. 39 points give 1.
        int goldGain = newPointCounter / 20;
        return goldGain;
    }

    /// <summary>
    /// When the app is backgrounded during live play, it opens the pause menu and halts the game
    /// and clock. It skips the tutorial, a manager not in play, games already at 3 misses, and
    /// cases where the game-over or pause panel is already open.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (!isInitialized)
        {
            return;
        }

        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return;
        }

        if (CurrentMiniGameManager != null && !CurrentMiniGameManager.IsPlay())
        {
            return;
        }

        if (PlayingMiniGame && pause && MissCounter < 3)
        {
            // Panels are matched by a freshly created instance of the menu type.
            if (GUIController.Instance.IsPanelCurrentlyActive(new MiniGameGameOverMenu()))
            {
                return; // game over menu
            }

            if (!GUIController.Instance.IsPanelCurrentlyActive(new MiniGamePauseMenu()))
            {
                GUIController.Instance.OpenMinigamePause();
                CurrentMiniGameManager.ResumeGame(false, true);
                ResumeTimer(false);
            }
        }
    }


    /// <summary>
    /// Counts diamonds won this session; ExitMinigame drops them as karma and clears the count.
    /// </summary>
    public void IncreaseHighscoreDiamondCounter()
    {
        sessionHighscoreDiamondCounter++;
    }

    /// <summary>
    /// How a game ends, as told to the GUI: losing lives, a time limit or a fixed number of items
    /// such as soccer balls.
    /// </summary>
    public enum MinigameMode
    {
        Lives,
        Timer,
        ItemLimit
    }

    // *************
    // ** Getter & Setter
    // *************
    public MiniGame ActualMiniGame
    {
        get
        {
            return actualMiniGame;
        }
        set
        {
            actualMiniGame = value;
        }
    }

    public bool PlayingMiniGame
    {
        get
        {
            return playingMiniGame;
        }
        set
        {
            playingMiniGame = value;
        }
    }

    public int PointCounter
    {
        get
        {
            return pointCounter;
        }
        set
        {
            pointCounter = value;
        }
    }

    public int MissCounter
    {
        get
        {
            return missCounter;
        }
        set
        {
            missCounter = value;
        }
    }
    public int SessionCoinCounter
    {
        get
        {
            return sessionCoinCounter;
        }
        set
        {
            sessionCoinCounter = value;
        }
    }
    public int SessionFunCounter
    {
        get
        {
            return sessionFunCounter;
        }
        set
        {
            sessionFunCounter = value;
        }
    }
    public int ActualMiniGameNumber
    {
        get
        {
            return actualMiniGameNumber;
        }
        set
        {
            actualMiniGameNumber = value;
        }
    }
    public int ActualGameID
    {
        get
        {
            return actualGameID;
        }
        set
        {
            actualGameID = value;
        }
    }
    public float GameTime
    {
        get
        {
            return gameTime;
        }
        set
        {
            gameTime = value;
        }
    }

    public bool ShowGameStartCounter
    {
        get
        {
            return showGameStartCounter;
        }
        set
        {
            showGameStartCounter = value;
        }
    }

    public bool WheelOfFortuneIsActive
    {
        get
        {
            return wheelOfFortuneIsActive;
        }
        set
        {
            wheelOfFortuneIsActive = value;
        }
    }

    /// <summary>
    /// Read-only and private: only ExitMinigame reads it, and IncreaseHighscoreDiamondCounter
    /// changes the field directly.
    /// </summary>
    private int SessionHighscoreDiamondCounter
    {
        get
        {
            return sessionHighscoreDiamondCounter;
        }
    }

    // event methods
    public void PointValueChanged()
    {
        if (OnPointValueChanged != null)
        {
            OnPointValueChanged(PointCounter);
        }
    }

    public void ResetMissObjects()
    {
        if (OnResetMissObjects != null)
        {
            OnResetMissObjects();
        }
    }

    /// <summary>
    /// Lives map onto the miss counter as 3 minus lives, e.g. 1 life sets 2 misses, so the next
    /// miss ends the game.
    /// </summary>
    public void ResetLifes(int lifes = 3)
    {
        MissCounter = 3 - lifes;

        if (OnResetLifes != null)
        {
            OnResetLifes(lifes);
        }
    }

    public bool ReachedAllTargetsForActualMiniGame
    {
        get { return reachedAllTargetsForActualMiniGame; }
        set { reachedAllTargetsForActualMiniGame = value; }
    }

    /// <summary>
    /// Read by AddMinigameRewards to decide coin doubling; set once per session in PlayMinigame.
    /// </summary>
    public bool StartMiniGameAtBonusBoostMode
    {
        get { return startMiniGameAtBonusBoostMode; }
        set { startMiniGameAtBonusBoostMode = value; }
    }
}
