/*
 * Runs the frog jump mini-game as a state machine: CurrentPlayState gates the per-frame work in
 * Update and LateUpdate, and each change is announced through static events. A pool of platforms
 * is stacked upward by SetPlatformOnTop, each a step above lastPlatformPosition. A landing goes to
 * InitObjectsForJumpAnimation, which picks a normal, five-high-jumps or high-jump path, and
 * FollowFrogMovement then sets a higher target that Update lerps MovingObject toward while
 * textures scroll and cameras tilt. Hits raise Level every 500 points with a texture fade, and
 * misses run a rescue until the third. StartGame comes first; the first run caches cameras,
 * materials and frog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class MiniGameFroggyJumpController : MiniGameManager
{
    /// <summary>
    /// Other objects react to state and mode changes through these static events rather than
    /// through a reference to the controller. Every bool event here is raised with true when its
    /// mode starts and with false when it ends.
    /// </summary>
    public delegate void OnChangePlayStateHandler(PlayState playState);
    public static event OnChangePlayStateHandler OnChangePlayState;

    /// <summary>
    /// Raised at the end of every landing that InitObjectsForJumpAnimation handles outside special
    /// fly mode. It carries the velocity after any five-high-jumps substitution and passes
    /// samePlatform through unchanged.
    /// </summary>
    public delegate void OnPlatformJumpHandler(float velocity, bool samePlatform = false);
    public static event OnPlatformJumpHandler OnPlatformJump;

    public delegate void OnSpecialFlyModeHandler(bool specialFlyModeIsActive);
    public static event OnSpecialFlyModeHandler OnSpecialFlyMode;

    public delegate void OnHighJumpModeHandler(bool highJumpModeIsActive);
    public static event OnHighJumpModeHandler OnHighJumpMode;

    public delegate void OnFiveHighJumpsModeHandler(bool fiveHighJumpsModeIsActive);
    public static event OnFiveHighJumpsModeHandler OnFiveHighJumpsMode;

    public delegate void OnCoinMagnetModeHandler(bool coinMagnetModeIsActive);
    public static event OnCoinMagnetModeHandler OnCoinMagnetMode;

    public delegate void OnWaspFollowingModeHandler(bool followedByWasp);
    public static event OnWaspFollowingModeHandler OnWaspFollowingMode;

    public delegate void OnFingerTutorialHandler(int tutorialStep);
    /// <summary>
    /// Raised with 1 to 4 by the tutorial sequences as each finger hint appears;
    /// StopTutorialSequence removes the hint again.
    /// </summary>
    public static event OnFingerTutorialHandler OnFingerTutorial;

    /// <summary>
    /// Set in Awake, so it refers to whichever controller woke last.
    /// </summary>
    public static MiniGameFroggyJumpController Instance = null;

    /// <summary>
    /// Update and LateUpdate only move the frog and scene in Play and Tutorial. Init, Pause, Miss,
    /// SecondChance, Stop and Exit freeze that work, while tweens and coroutines keep running.
    /// </summary>
    public PlayState CurrentPlayState = PlayState.Init;

    /// <summary>
    /// Root that carries the view upward. Update lerps it toward movingObjectsEndPosition, fly mode
    /// translates it directly, and its vertical gap to the frog is measured once after the intro
    /// move.
    /// </summary>
    public GameObject MovingObject;
    public GameObject GameCamera;
    public GameObject PlatformMovingPanel;
    public GameObject Platform;
    public GameObject Balloon;
    public GameObject Fly;
    public GameObject Wasp;
    public GameObject SpecialCoin;
    public GameObject TeleportFX;
    public Texture2D[] BackgroundPlaneTextures;
    public Texture2D[] ForegroundPlaneTextures;
    /// <summary>
    /// Added on top of each foreground scroll, so for the same move the foreground texture offset
    /// runs ahead of the background one. A 0.8 unit move gives 0.0089 on the background and 0.0389
    /// on the foreground.
    /// </summary>
    public float ForegroundOffsetIncrement = 0.03f;
    public Renderer BackgroundPlaneRenderer;
    public Renderer ForegroundPlaneRenderer;
    public string[] HighJumpSounds;
    public string[] FiveHighJumps;
    public string SpecialFlyModeSound;
    public string SpecialFlyModeEndSound;
    public string FallDownSound;

    private Camera mainCamera;
    private Camera backgroundCamera;
    private float mainCameraStartPositionY;
    private Vector3 gameCameraSpawnPosition;
    private Material backgroundPlaneTexture;
    private Material foregroundPlaneTexture;
    private Material backgroundPlaneMaterial;
    private Material foregroundPlaneMaterial;
    /// <summary>
    /// True from the start of a level-up fade until SetValuesForNextLevel finishes. During that
    /// time CheckForNextLevel does not start a second fade, although Level still holds the old
    /// value.
    /// </summary>
    private bool backplaneFadeEffectIsActive = false;
    private Transform frogTransform;
    private Vector3 frogSpawnPosition;
    private float frogOldPositionY;
    /// <summary>
    /// Vertical distance between MovingObject and the frog, written only after the first intro.
    /// Rescue, restart and exit all place one of them relative to the other with this value.
    /// </summary>
    private float offsetBetweenMovingObjectAndFrog;
    /// <summary>
    /// Time.frameCount of the last FollowFrogMovement call, or -1 before the first one. A second
    /// call in the same frame does not add the unfinished lerp distance a second time.
    /// </summary>
    private int followFrogMovementFrame = -1;
    private Vector3 oldScale;
    /// <summary>
    /// Camera tilt in degrees for five-high-jumps. A high jump uses a tenth of it, -2 degrees, and
    /// tilts back on its own.
    /// </summary>
    private float gameCameraSpecialRotationX = -20.0f;
    /// <summary>
    /// Horizontal limit in world units. Crossing it wraps the frog to 0.1 inside the opposite
    /// limit, which is 1.7 on the other side.
    /// </summary>
    private float frogMaxExtentX = 1.8f;
    private float balloonOffset = 1.6f;
    private GameObject balloon;
    /// <summary>
    /// Fixed-size pool allocated in InitPlatformsAndCoins. Slots stay null until they are filled,
    /// and in the tutorial only the indices placed by the tutorial setups hold platforms.
    /// </summary>
    private MiniGameFroggyJumpObjectPlatform[] platforms;
    private int platformStartDirection;
    private int platformCount = 25;
    /// <summary>
    /// Number of platforms SetPlatformOnTop has placed since ResetParams. Only the value 0 changes
    /// what the pattern is asked for.
    /// </summary>
    private int platformInitCount = 0;
    private bool platformsAreInTransition = false;
    private float timeForPlatformMovingTween = 0.4f;
    private float platformStartHeight = -0.55f;
    private float platformIterationHeight = 0.46f;
    private float platformIterationHeightMinOffset = -0.05f;
    private float platformIterationHeightMaxOffset = 0.1f;
    /// <summary>
    /// Extra height added to each random platform step. It is recomputed from hitCounter after
    /// every scored hit and cleared in ResetParams.
    /// </summary>
    private float platformIterationIncrement = 0.0f;
    private float platformMaxExtentX = 1.5f;
    /// <summary>
    /// Index of the platform placed last. SetPlatformOnTop ignores a request for that same
    /// platform, so one platform cannot be stacked twice in a row; the value -1 after a reset lets
    /// index 0 through.
    /// </summary>
    private int lastPlatformIndex = -1;
    /// <summary>
    /// Height recorded for the platform placed last, including the type offsets added after
    /// placement. The next platform is stacked a step above this height.
    /// </summary>
    private float lastPlatformPosition;
    private float targetHeightToMovePlatforms = 0.25f;
    private bool specialFlyModeIsActive = false;
    /// <summary>
    /// Length of special fly mode in seconds, counted in Update from specialFlyModeTime. The camera
    /// reset is scheduled one second before the mode ends.
    /// </summary>
    private float specialFlyModeTimer = 4.0f;
    private float specialFlyModeTime = 0.0f;
    /// <summary>
    /// Side picked once per round, -1 for left or +1 for right. Every fly-type platform of the
    /// round goes to this side, and the Fly object spawns just off centre on the other side.
    /// </summary>
    private int startDirectionForFlyPlatforms = 0;
    private bool fiveHighJumpsModeActive = false;
    private int fiveHighJumpsCounter = 0;
    /// <summary>
    /// Jump velocity that started the current five-high-jumps run. Later landings in the run report
    /// this value in place of their own.
    /// </summary>
    private float fiveHighJumpsVelocity = 0.0f;
    private GameObject[] coinChain;
    /// <summary>
    /// Size of the special coin chain laid out for fly mode. The coins are created inactive and
    /// only shown when fly mode starts.
    /// </summary>
    private int coinAmountForChain = 40;

    private float moveObjectsTo;
    private float moveObjectsSpeed;
    private Vector3 movingObjectsEndPosition;
    /// <summary>
    /// Target height for the main camera. It starts at 10 and climbs 0.1 with every camera follow
    /// at Level 0, and it also feeds the third argument of the frog hide calls through
    /// startPositionY / 10 - 1.
    /// </summary>
    private float startPositionY = 10.0f;
    private float timeToMoveToStartPosition = 5.0f;
    private float timeForRescueAnimation = 3.0f;
    /// <summary>
    /// Misses since the last start or second chance. The third miss leads to SecondChance instead
    /// of a rescue.
    /// </summary>
    private int missCounter = 0;
    private int hitCounter = 0;
    private bool firstStart = true;

    private bool isInTutorial = false;
    /// <summary>
    /// One flag per tutorial step, at index step minus one. A flag is set when its step begins and
    /// cleared by StopTutorialSequence, which ignores steps whose flag is false.
    /// </summary>
    private bool[] isInTutorialStep = new bool[5];

    private GameObject nextLevelEffectResource = null;
    private GameObject nextLevelEffect = null;
    private float yAngleRotation;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Per-frame frog work, run in Play and Tutorial only: screen wrap, a jump-height signal for
    /// the animator, and vertical scrolling. The scroll follows the frog by lerp in normal play and
    /// at constant speed in fly mode.
    /// </summary>
    void Update()
    {
        switch (CurrentPlayState)
        {
            case PlayState.Play:
            case PlayState.Tutorial:
                CheckLimitsOfFrogAndTransformFrogToOtherSide();
                // Height change of the frog since the last frame, scaled by 10 for the animator. A
                // rise of 0.05 units in a frame sends 0.5, and a fall sends a negative value.
                float deltaPositionY = frogTransform.position.y - frogOldPositionY;
                FrogIk.Instance.Animator.SetFloat("DeltaFroggyJumpHeight", deltaPositionY * 10.0f);
                frogOldPositionY = frogTransform.position.y;

                if (!specialFlyModeIsActive)
                {
                    if (platformsAreInTransition)
                    {
                        // Covers a share of the remaining gap each frame. With speed 0.4 and a
                        // 0.016 s frame the factor is 0.0512, so about 5 percent of the rest is
                        // covered per frame and the target is approached without being reached
                        // exactly. FollowFrogMovement adds that leftover to the next move.
                        MovingObject.transform.position = Vector3.Lerp(MovingObject.transform.position, movingObjectsEndPosition, Time.deltaTime * moveObjectsSpeed * 8.0f);
                    }
                    else
                    {
                        platformsAreInTransition = false;
                    }
                    BackgroundPlaneRenderer.transform.localPosition = Vector3.zero;
                }
                else
                {
                    // Seconds since fly mode began. While this is under the limit, the frog climbs
                    // 7.5 units per second and MovingObject 7.0, so over 4 seconds the frog rises
                    // 2 units relative to the view while both texture layers scroll at a steady
                    // rate.
                    float deltaTime = Time.time - specialFlyModeTime;
                    if (deltaTime < specialFlyModeTimer)
                    {
                        if (deltaTime < specialFlyModeTimer)
                        {
                            frogTransform.transform.Translate(new Vector3(0.0f, Time.deltaTime * 7.5f, 0.0f));
                            MovingObject.transform.Translate(new Vector3(0.0f, Time.deltaTime * 7.0f, 0.0f));
                        }
                        SetBackgroundPlaneTexture(backgroundPlaneMaterial.GetTextureOffset("_Diffuse2").y + Time.deltaTime * 0.3f);
                        SetForegroundPlaneTexture(foregroundPlaneMaterial.GetTextureOffset("_Diffuse2").y + Time.deltaTime * (0.3f + ForegroundOffsetIncrement));
                    }
                    else
                    {
                        // Once the time is up, StopSpecialFlyMode ends the mode and feeds in a
                        // regular landing, so the view returns to normal following.
                        StopSpecialFlyMode();
                    }
                    BackgroundPlaneRenderer.transform.localPosition = Vector3.zero;
                }
                break;
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so the depth pin and lean below override
    /// what Update and other scripts set.
    /// </summary>
    void LateUpdate()
    {
        if (CurrentPlayState == PlayState.Play || CurrentPlayState == PlayState.Tutorial)
        {
            // Pins the frog to its spawn depth, so it stays in the platform plane whatever pushes
            // it along z.
            frogTransform.position = new Vector3(frogTransform.position.x, frogTransform.position.y, frogSpawnPosition.z);

            // yAngleRotation is applied as the z Euler angle, a side lean of up to 10 degrees set
            // by MoveFrog. The lines below ease it toward 0 at 30 degrees per second, so a full 10
            // degree lean fades in about a third of a second and can overshoot zero by at most one
            // frame's step.
            frogTransform.transform.localEulerAngles = new Vector3(0.0f, -180.0f, yAngleRotation);
            if (yAngleRotation > 0.0f)
            {
                yAngleRotation -= Time.deltaTime * 30.0f;
            }
            if (yAngleRotation < 0.0f)
            {
                yAngleRotation += Time.deltaTime * 30.0f;
            }
        }
    }

    public override void StartGame()
    {
        InitGame();
    }

    /// <summary>
    /// Puts the game into Init, resets round values and starts either the full first intro or a
    /// shorter restart. Both paths build platforms only after a 5 second delay while the camera
    /// moves.
    /// </summary>
    private void InitGame()
    {
        CurrentPlayState = PlayState.Init;
        OnChangePlayState(CurrentPlayState);

        ResetParams();

        FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);

        GameCamera.SetActive(true);

        if (firstStart)
        {
            // On devices that are not high quality, the game camera draws into the shared render
            // texture. ResumeGame clears this assignment when pausing and restores it when
            // resuming.
            if (!DeviceSettings.Instance.IsHighQuality())
            {
                GameCamera.camera.targetTexture = RenderTargetRenderer.Instance.Rt;
            }

            mainCamera = Camera.main;
            backgroundCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;
            mainCameraStartPositionY = mainCamera.transform.position.y;
            gameCameraSpawnPosition = GameCamera.transform.position;
            backgroundPlaneMaterial = BackgroundPlaneRenderer.material;
            foregroundPlaneMaterial = ForegroundPlaneRenderer.material;

            // Players with a FroggyJump high score under 200 get the tutorial. The state is set
            // here without an event; PlayTutorialSequence1 raises it later.
            if (HighScoreController.Instance.GetHighScore(MiniGame.FroggyJump) < 200)
            {
                isInTutorial = true;
                CurrentPlayState = PlayState.Tutorial;
            }
            else
            {
                isInTutorial = false;
            }

            frogTransform = GameObject.FindGameObjectWithTag("Player").transform;
            oldScale = frogTransform.localScale;
            Vector3 oldPos = frogTransform.position;
            frogTransform.position = new Vector3(0.0f, oldPos.y, oldPos.z);
            frogSpawnPosition = frogTransform.position;

            // The frog behaviour is added only once; PlayExitAnimation later asks it to remove its
            // physics and itself.
            if (frogTransform.GetComponent<MiniGameFroggyJumpObjectFrog>() == null)
            {
                frogTransform.gameObject.AddComponent<MiniGameFroggyJumpObjectFrog>();
            }

            InitFrogJumpAnimation();
            // These two coroutines run side by side. The intro tween takes 5 seconds and platform
            // building waits the same 5 seconds, so the platforms appear as the camera arrives.
            StartCoroutine(MoveAllObjectsToStartPosition());
            StartCoroutine(InitPlatformsAndCoins(timeToMoveToStartPosition));
            if (!isInTutorial)
            {
                Invoke("ShowGameStartCounterAfterInit", timeToMoveToStartPosition);
            }
            else
            {
                // Started by name so that StopTutorialSequence can stop it with StopCoroutine by
                // name; Unity stops a coroutine that way only when it was started with the same
                // string.
                StartCoroutine("PlayTutorialSequence1");
            }
            firstStart = false;
        }
        else
        {
            // Later starts skip the caching and the intro. The frog and cameras tween back, and
            // the platforms, jump animation and start counter all follow after 5 seconds.
            StartCoroutine(ResetFrogAndCameraToStartPosition());
            StartCoroutine(InitPlatformsAndCoins(5.0f));
            Invoke("InitFrogJumpAnimation", 5.0f);
            Invoke("ShowGameStartCounterAfterInit", 5.0f);
        }
    }

    /// <summary>
    /// Clears per-round values. Cached references, firstStart, isInTutorial and
    /// offsetBetweenMovingObjectAndFrog are kept across rounds.
    /// </summary>
    private void ResetParams()
    {
        missCounter = 0;
        hitCounter = 0;
        Level = 0;
        platformIterationIncrement = 0.0f;
        platformInitCount = 0;
        platformsAreInTransition = false;
        moveObjectsTo = 0.0f;
        // With MovingObject above -10, the first FollowFrogMovement sees a negative leftover, so
        // no stale distance from the previous round is added.
        movingObjectsEndPosition.y = -10.0f;
        lastPlatformIndex = -1;

        startPositionY = 10.0f;

        fiveHighJumpsCounter = 0;
        fiveHighJumpsModeActive = false;

        backplaneFadeEffectIsActive = false;
    }

    private void ShowGameStartCounterAfterInit()
    {
        MiniGameController.Instance.StartMiniGameCounter();
    }

    /// <summary>
    /// First tutorial step. It waits half the intro time, shows the start message, then switches to
    /// Tutorial and raises the event, and shows the control hint with finger 1. The step ends when
    /// StopTutorialSequence(1) is called, which starts step 2.
    /// </summary>
    private IEnumerator PlayTutorialSequence1()
    {
        yield return new WaitForSeconds(timeToMoveToStartPosition / 2.0f);

        MinigameUiEffects.Instance.ShowTutorialStartMessage(3.0f);
        yield return new WaitForSeconds(4.0f);
        CurrentPlayState = PlayState.Tutorial;
        OnChangePlayState(CurrentPlayState);
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("MiniGameUiEffects.FroggyJump.ControlButton"), 10.0f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
        OnFingerTutorial(1);
        isInTutorialStep[0] = true;
    }

    /// <summary>
    /// Second step: after 4 seconds it shows the control-change hint and finger 2 and waits for
    /// StopTutorialSequence(2).
    /// </summary>
    private IEnumerator PlayTutorialSequence2()
    {
        yield return new WaitForSeconds(4.0f);
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("MiniGameUiEffects.FroggyJump.ChangeControl"), 5.0f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
        OnFingerTutorial(2);
        isInTutorialStep[1] = true;
    }

    /// <summary>
    /// Third step, which ends itself: after 15 seconds of the accelerometer hint it calls
    /// StopTutorialSequence(3), which moves on to step 4 unless step 3 was already stopped.
    /// </summary>
    private IEnumerator PlayTutorialSequence3()
    {
        MiniGameFroggyJumpGuiController.Instance.ShowAccelerometerTutorial();
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("MiniGameUiEffects.FroggyJump.ControlShake"), 15.0f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
        OnFingerTutorial(3);
        isInTutorialStep[2] = true;
        yield return new WaitForSeconds(15.0f);
        MiniGameFroggyJumpGuiController.Instance.HideAccelerometerTutorial();
        StopTutorialSequence(3);
    }

    /// <summary>
    /// Pauses play while SetPlatformsForTutorialStep2 adds the climbing platforms and the frog is
    /// tweened to x = 0 over 3.5 seconds. The tutorial resumes after 4 seconds.
    /// </summary>
    private IEnumerator PlayTutorialSequence4()
    {
        CurrentPlayState = PlayState.Pause;
        OnChangePlayState(CurrentPlayState);
        SetPlatformsForTutorialStep2();
        iTween.MoveTo(frogTransform.gameObject, iTween.Hash("x", 0.0f, "time", 3.5f));
        MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("MiniGameUiEffects.FroggyJump.FirstPlatform"), 10.0f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
        yield return new WaitForSeconds(4.0f);
        CurrentPlayState = PlayState.Tutorial;
        OnChangePlayState(CurrentPlayState);
        OnFingerTutorial(4);
        isInTutorialStep[3] = true;
    }

    /// <summary>
    /// Final step. It plays the end jump animation, pauses and shows the end message, then clears
    /// isInTutorial and calls InitGame. Because firstStart is already false, InitGame takes the
    /// restart path and builds normal platforms.
    /// </summary>
    private IEnumerator PlayTutorialSequence5()
    {
        isInTutorialStep[4] = true;
        yield return new WaitForSeconds(1.0f);
        FrogIk.Instance.Animator.SetTrigger("StartEndMegaJump");
        yield return new WaitForSeconds(0.5f);
        CurrentPlayState = PlayState.Pause;
        OnChangePlayState(CurrentPlayState);
        yield return new WaitForSeconds(0.5f);
        MinigameUiEffects.Instance.ShowTutorialEndMessage(3.0f);
        yield return new WaitForSeconds(3.0f);
        isInTutorial = false;
        InitGame();
        StopTutorialSequence(5);
    }

    /// <summary>
    /// Advances the tutorial chain. index is the step being finished, from 1 to 5, and any other
    /// value throws on the flag array. Steps 1 to 4 start the next sequence by name, while step 5
    /// only stops its own.
    /// </summary>
    public void StopTutorialSequence(int index)
    {
        // A step that is not running, or that was already stopped, is ignored, so repeated calls
        // for one step start its successor only once.
        if (!isInTutorialStep[index - 1])
        {
            return;
        }
        isInTutorialStep[index - 1] = false;
        FingerAnimationController.Instance.RemoveFingerAnimation();
        string sequenceToStop = "PlayTutorialSequence" + index;
        string sequenceToStart = "PlayTutorialSequence" + (index + 1);
        StopCoroutine(sequenceToStop);
        if (index < 5)
        {
            StartCoroutine(sequenceToStart);
        }
    }

    /// <summary>
    /// Tutorial row of five platforms at the start height, with x starting at -1.85 and rising in
    /// steps of 0.9: -1.85, -0.95, -0.05, 0.85 and 1.75.
    /// </summary>
    private void SetPlatformsForTutorialStep1()
    {
        for (int i = 0; i < 5; i++)
        {
            InitPlatformForTutorial(i, new Vector3(-platformMaxExtentX - 0.35f + 0.9f * i, platformStartHeight, -5.3f), Enums.FroggyJumpPlatformType.Normal);
        }
    }

    /// <summary>
    /// Fills slots 5 to 11 with a fixed climb, each tier 1.45 above the last. Slots 5 and 6 sit at
    /// y 0.9 (x -2.2 and -1.3), slots 7 and 8 at 2.35 (x 1.5 and 0.6), slot 9 at 3.8 and slot 10 at
    /// 5.25. An Accelerator goes in slot 11 at 6.7 plus 0.3, so at 7.0.
    /// </summary>
    private void SetPlatformsForTutorialStep2()
    {
        int startIndex = 5;
        int endIndex = startIndex + 2;
        float platformHeight = 1.45f;
        for (int i = startIndex; i < endIndex; i++)
        {
            InitPlatformForTutorial(i, new Vector3(-platformMaxExtentX - 0.7f + 0.9f * (i - startIndex), platformStartHeight + platformHeight, -5.3f), Enums.FroggyJumpPlatformType.Normal);
        }
        startIndex = endIndex;
        endIndex = startIndex + 2;
        for (int i = startIndex; i < endIndex; i++)
        {
            InitPlatformForTutorial(i, new Vector3(platformMaxExtentX - 0.9f * (i - startIndex), platformStartHeight + platformHeight * 2.0f, -5.3f), Enums.FroggyJumpPlatformType.Normal);
        }
        startIndex = endIndex;
        endIndex = startIndex + 1;
        for (int i = startIndex; i < endIndex; i++)
        {
            InitPlatformForTutorial(i, new Vector3(-0.7f, platformStartHeight + platformHeight * 3.0f, -5.3f), Enums.FroggyJumpPlatformType.Normal);
        }
        startIndex = endIndex;
        endIndex = startIndex + 1;
        for (int i = startIndex; i < endIndex; i++)
        {
            InitPlatformForTutorial(i, new Vector3(0.5f, platformStartHeight + platformHeight * 4.0f, -5.3f), Enums.FroggyJumpPlatformType.Normal);
        }
        InitPlatformForTutorial(endIndex, new Vector3(0.0f, platformStartHeight + platformHeight * 5.0f + 0.3f, -5.3f), Enums.FroggyJumpPlatformType.Accelerator);
    }

    /// <summary>
    /// Creates a platform under PlatformMovingPanel in the given slot. The platforms array must
    /// already exist, and index must be below platformCount, which is 25.
    /// </summary>
    private void InitPlatformForTutorial(int index, Vector3 pos, Enums.FroggyJumpPlatformType type = Enums.FroggyJumpPlatformType.Normal)
    {
        GameObject platformInstance = Instantiate(Platform, Vector3.zero, Platform.transform.rotation) as GameObject;
        platformInstance.name = "TutorialPlatform_" + index;
        platformInstance.transform.parent = PlatformMovingPanel.transform;
        platforms[index] = platformInstance.GetComponent<MiniGameFroggyJumpObjectPlatform>();
        platforms[index].PlatformIndex = index;
        platforms[index].transform.position = pos;
        platforms[index].GetComponent<MiniGameFroggyJumpObjectPlatform>().InitPlatform(frogTransform, type, Level);
    }

    /// <summary>
    /// First-start intro. The frog hangs under a balloon while MovingObject, the game camera, its
    /// field of view and the main camera all tween together for 5 seconds. Afterwards every tween
    /// is stopped and the frog-to-view gap is measured.
    /// </summary>
    private IEnumerator MoveAllObjectsToStartPosition()
    {
        balloon = Instantiate(Balloon, frogTransform.position + new Vector3(0.0f, balloonOffset, 0.15f), Quaternion.identity) as GameObject;
        balloon.transform.parent = frogTransform.transform;
        if (DeviceSettings.Instance.IsHighQuality())
        {
            MainMenuController.Instance.HideFrogForInventory(false, 2.0f);
        }
        SetCameraCullingSettings(true);
        iTween.MoveTo(MovingObject, iTween.Hash("y", -0.8f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition));
        iTween.MoveTo(GameCamera, iTween.Hash("position", new Vector3(0.0f, -1.84f, -2.5f), "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition));
        // ValueTo calls the named method on this object on every update, so ChangeFovOfGameCamera
        // and ChangeLocalEulerX must keep these names.
        iTween.ValueTo(gameObject, iTween.Hash("from", 60.0f, "to", 90.0f, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition, "onupdate", "ChangeFovOfGameCamera"));
        iTween.MoveTo(mainCamera.gameObject, iTween.Hash("y", startPositionY, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition));
        iTween.ValueTo(gameObject, iTween.Hash("from", 3.8f, "to", 20.0f, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition, "onupdate", "ChangeLocalEulerX"));
        yield return new WaitForSeconds(timeToMoveToStartPosition);
        StopTweens();
        Destroy(balloon);
        // Measured only here, so the value reflects the pose after the first intro and is reused
        // in all later rounds.
        offsetBetweenMovingObjectAndFrog = Mathf.Abs(MovingObject.transform.position.y - frogTransform.position.y);
    }

    private void ChangeLocalEulerX(float value)
    {
        Vector3 newAngle = mainCamera.transform.localEulerAngles;
        newAngle.x = value;
        mainCamera.transform.localEulerAngles = newAngle;
    }

    private void ChangeFovOfGameCamera(float value)
    {
        GameCamera.camera.fieldOfView = value;
    }

    /// <summary>
    /// Restart path. It clamps MovingObject to at most y 8 and hangs the frog the recorded gap
    /// below it. It then tweens both back to the spawn height while the main camera returns to y 10
    /// and the textures go back to level 0.
    /// </summary>
    private IEnumerator ResetFrogAndCameraToStartPosition()
    {
        SetCameraCullingSettings(true);
        WaterfallHills.Instance.EnableStageAfterMinigame();
        Vector3 pos = MovingObject.transform.position;
        // The clamp limits how far the frog is carried down on restart: with the view at 20, the
        // frog is placed as if the view were at 8.
        if (pos.y > 8.0f)
        {
            MovingObject.transform.position = new Vector3(pos.x, 8.0f, pos.z);
        }
        frogTransform.position = new Vector3(frogTransform.position.x, MovingObject.transform.position.y - offsetBetweenMovingObjectAndFrog, frogTransform.position.z);

        balloon = Instantiate(Balloon, frogTransform.position + new Vector3(0.0f, balloonOffset, 0.15f), Quaternion.identity) as GameObject;
        balloon.transform.parent = frogTransform;
        iTween.Stop(mainCamera.gameObject);

        iTween.MoveTo(mainCamera.gameObject, iTween.Hash("y", 10.0f, "easetype", iTween.EaseType.easeInOutSine, "time", 5.0f));
        iTween.ValueTo(gameObject, iTween.Hash("from", 3.8f, "to", 20.0f, "easetype", iTween.EaseType.easeInOutSine, "time", 5.0f, "onupdate", "ChangeLocalEulerX"));
        RotateGameCameraDependingOnJumpMode(0.0f, 3.0f);
        iTween.MoveTo(frogTransform.gameObject, iTween.Hash("position", new Vector3(0.0f, frogSpawnPosition.y, frogTransform.position.z), "easetype", iTween.EaseType.easeInOutSine, "time", 5.0f));
        iTween.MoveTo(MovingObject, iTween.Hash("y", frogSpawnPosition.y + offsetBetweenMovingObjectAndFrog, "easetype", iTween.EaseType.easeInOutSine, "time", 5.0f));
        StartCoroutine(ResetBackgroundTextures());
        yield return new WaitForSeconds(4.0f);
        StopTweens();
        BackgroundPlaneRenderer.transform.localPosition = Vector3.zero;
        Destroy(balloon);
    }

    /// <summary>
    /// The backdrop is hidden for the game-over screenshot only at Level 0, while
    /// ShowBackgroundPlaneAfterGameOverScreenshot shows it at any level.
    /// </summary>
    public void HideBackgroundPlaneForGameOverScreenshot()
    {
        if (Level == 0)
        {
            BackgroundPlaneRenderer.gameObject.SetActive(false);
        }
    }

    public void ShowBackgroundPlaneAfterGameOverScreenshot()
    {
        BackgroundPlaneRenderer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the previous round's objects at once, then builds a fresh pool after the delay. In
    /// normal play all 25 platforms are stacked upward and 40 special coins are made; in the
    /// tutorial only the five-platform row is laid.
    /// </summary>
    private IEnumerator InitPlatformsAndCoins(float delay)
    {
        DestroyAllPlatformsAndCoins();
        yield return new WaitForSeconds(delay);

        // A new array starts with every slot null, and the null checks in the rescue, the platform
        // search and the cleanup rely on that during the tutorial.
        platforms = new MiniGameFroggyJumpObjectPlatform[platformCount];
        platformStartDirection = 1;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            platformStartDirection = -1;
        }
        SetStartDirectionForFlyPlatforms();
        if (!isInTutorial)
        {
            for (int i = 0; i < platformCount; i++)
            {
                GameObject platformInstance = Instantiate(Platform, Vector3.zero, Platform.transform.rotation) as GameObject;
                platformInstance.name = "Platform_" + i;
                platformInstance.transform.parent = PlatformMovingPanel.transform;
                platforms[i] = platformInstance.GetComponent<MiniGameFroggyJumpObjectPlatform>();
                platforms[i].PlatformIndex = i;
                // Passing true makes SetPlatformOnTop use the fixed first-start positions for
                // indices 0 to 9. Each call stacks on the one before, because lastPlatformPosition
                // carries over between calls.
                SetPlatformOnTop(true, platformInstance);
            }

            coinChain = new GameObject[coinAmountForChain];
            for (int i = 0; i < coinAmountForChain; i++)
            {
                GameObject coin = Instantiate(SpecialCoin) as GameObject;
                coin.name = "SpecialCoin_" + i;
                coin.SetActive(false);
                coinChain[i] = coin;
            }
        }
        else
        {
            SetPlatformsForTutorialStep1();
        }
    }

    private void InitFrogJumpAnimation()
    {
        FrogIk.Instance.Animator.SetBool("DoPlayFroggyJump", true);
        AnimationController.Instance.JumpCharge(true);
    }

    /// <summary>
    /// Moves the given platform to its next place above the highest one and gives it a new type
    /// from the pattern. The position comes from lastPlatformPosition plus a step. Type rules then
    /// shift x and y, spawn Fly or Wasp objects and place the platform's coin, and the adjusted
    /// height is recorded so the stack keeps growing.
    /// </summary>
    public void SetPlatformOnTop(bool initForFirstStart, GameObject platform)
    {
        // In Tutorial the layout is fixed, so platforms are never moved.
        if (CurrentPlayState == PlayState.Tutorial)
        {
            return;
        }

        bool onlyUseNormalPlatforms = false;

        // The platform's slot index decides its first-start placement and is compared with
        // lastPlatformIndex to skip a repeat.
        int destroyIndex = platform.GetComponent<MiniGameFroggyJumpObjectPlatform>().PlatformIndex;
        if (destroyIndex == lastPlatformIndex)
        {
            return;
        }

        // The type is drawn before the position so that fly and wasp types can override the side
        // the platform lands on.
        Enums.FroggyJumpPlatformType platformType = GetNextPlatformTypeDependingOnLevel();

        Vector3 platformPosition = Vector3.zero;
        // First-start layout. Slots 0 to 4 form a row at the start height with x = index - 2, from
        // -2 to 2. Slots 5 to 9 sit 1.0 to 1.5 from centre on the round's start side, each 0.46
        // plus the increment above the last. If slot 4 is recorded at -0.55, slot 5 lands at -0.09
        // plus the increment.
        if (initForFirstStart)
        {
            if (destroyIndex < 5)
            {
                platformPosition = new Vector3(destroyIndex - 2.0f, platformStartHeight, -5.1f);
                onlyUseNormalPlatforms = true;
            }
            else if (destroyIndex < 10)
            {
                platformPosition = new Vector3(UnityEngine.Random.Range(platformMaxExtentX / 1.5f, platformMaxExtentX) * platformStartDirection, lastPlatformPosition + platformIterationHeight + platformIterationIncrement, -5.1f);
                onlyUseNormalPlatforms = true;
            }
        }
        if (!onlyUseNormalPlatforms)
        {
            // Ordinary step: x anywhere from -1.5 to 1.5, and y a base step of 0.46 plus the
            // increment plus -0.05 to 0.1. With the last platform at 2.0 and an increment of 0.02,
            // y falls between 2.43 and 2.58.
            platformPosition = new Vector3(UnityEngine.Random.Range(-platformMaxExtentX, platformMaxExtentX), lastPlatformPosition + platformIterationHeight + platformIterationIncrement + UnityEngine.Random.Range(platformIterationHeightMinOffset, platformIterationHeightMaxOffset), -5.1f);
        }

        // Any type whose name contains Fly is pushed to the round's fly side, 1.0 to 1.5 from
        // centre. Only the plain Fly type also spawns a Fly object 0.05 off centre on the opposite
        // side, at the same height.
        if (platformType.ToString().Contains("Fly"))
        {
            if (startDirectionForFlyPlatforms < 0)
            {
                platformPosition.x = UnityEngine.Random.Range(-platformMaxExtentX, -platformMaxExtentX / 1.5f);
            }
            else
            {
                platformPosition.x = UnityEngine.Random.Range(platformMaxExtentX / 1.5f, platformMaxExtentX);
            }

            if (platformType == Enums.FroggyJumpPlatformType.Fly)
            {
                int direction;
                if (startDirectionForFlyPlatforms > 0)
                {
                    direction = -1;
                }
                else
                {
                    direction = 1;
                }
                Instantiate(Fly, new Vector3(0.05f * direction, platformPosition.y, -5.1f), Fly.transform.rotation);
            }
        }
        // A Wasp platform spawns a wasp at the centre and is moved to a random side, 0.75 to 1.5
        // from centre.
        if (platformType == Enums.FroggyJumpPlatformType.Wasp)
        {
            Instantiate(Wasp, new Vector3(0.0f, platformPosition.y, -5.1f), Wasp.transform.rotation);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                platformPosition.x = UnityEngine.Random.Range(-platformMaxExtentX, -platformMaxExtentX / 2.0f);
            }
            else
            {
                platformPosition.x = UnityEngine.Random.Range(platformMaxExtentX / 2.0f, platformMaxExtentX);
            }
        }

        // These type offsets apply before the platform is placed: Accelerator and FiveHighJumps
        // sit 0.3 higher and broken types 0.25 higher.
        if (platformType == Enums.FroggyJumpPlatformType.Accelerator || platformType == Enums.FroggyJumpPlatformType.FiveHighJumps)
        {
            platformPosition.y += 0.3f;
        }

        if (platformType == Enums.FroggyJumpPlatformType.Broken ||
            platformType == Enums.FroggyJumpPlatformType.MoveHorizontalBroken ||
            platformType == Enums.FroggyJumpPlatformType.MoveVerticalBroken ||
            platformType == Enums.FroggyJumpPlatformType.FlyBroken)
        {
            platformPosition.y += 0.25f;
        }
        platform.transform.position = platformPosition;
        platform.GetComponent<MiniGameFroggyJumpObjectPlatform>().InitPlatform(frogTransform, platformType, Level);

        // Offsets applied after placement do not move the platform; they only raise the coin
        // position and the height recorded for the next step. A broken platform computed at 3.0 is
        // placed at 3.25 and recorded at 3.4, and a vertical mover is recorded 1.0 above its
        // place.
        if (platformType == Enums.FroggyJumpPlatformType.Broken ||
            platformType == Enums.FroggyJumpPlatformType.MoveHorizontalBroken ||
            platformType == Enums.FroggyJumpPlatformType.MoveVerticalBroken ||
            platformType == Enums.FroggyJumpPlatformType.FlyBroken)
        {
            platformPosition.y += 0.15f;
        }

        if (platformType == Enums.FroggyJumpPlatformType.CoinMagnet ||
            platformType == Enums.FroggyJumpPlatformType.Accelerator ||
            platformType == Enums.FroggyJumpPlatformType.FiveHighJumps)
        {
            platformPosition.y += 0.45f;
        }

        if (platformType == Enums.FroggyJumpPlatformType.MoveVertical ||
            platformType == Enums.FroggyJumpPlatformType.MoveVerticalBroken)
        {
            platformPosition.y += 1.0f;
        }

        // Moving and fly-type platforms get no coin, and neither does the first-start row of slots
        // 0 to 4.
        if (platformType != Enums.FroggyJumpPlatformType.Fly &&
            platformType != Enums.FroggyJumpPlatformType.FlyBroken &&
            platformType != Enums.FroggyJumpPlatformType.MoveHorizontal &&
            platformType != Enums.FroggyJumpPlatformType.MoveHorizontalBroken &&
            platformType != Enums.FroggyJumpPlatformType.MoveVertical &&
            platformType != Enums.FroggyJumpPlatformType.MoveVerticalBroken)
        {
            if (!initForFirstStart || destroyIndex >= 5)
            {
                platform.GetComponent<MiniGameFroggyJumpObjectPlatform>().SetCoinPositionOfPlatform(platformPosition, platformMaxExtentX);
            }
        }

        platformInitCount++;
        // Stored after the offsets above, so the next platform stacks on the adjusted height.
        lastPlatformPosition = platformPosition.y;
        lastPlatformIndex = destroyIndex;
    }

    /// <summary>
    /// Asks the pattern with true only for the first placement since ResetParams, and with false
    /// afterwards.
    /// </summary>
    private Enums.FroggyJumpPlatformType GetNextPlatformTypeDependingOnLevel()
    {
        Enums.FroggyJumpPlatformType platformType;
        if (platformInitCount == 0)
        {
            platformType = MiniGameFroggyJumpPlatformPattern.GetNextPlatformType(Level, true);
        }
        else
        {
            platformType = MiniGameFroggyJumpPlatformPattern.GetNextPlatformType(Level, false);
        }
        return platformType;
    }

    private void SetStartDirectionForFlyPlatforms()
    {
        startDirectionForFlyPlatforms = 1;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            startDirectionForFlyPlatforms = -1;
        }
    }

    /// <summary>
    /// Input handler. It moves the frog 0.038 units per input unit along its local x, against the
    /// sign of value, and adds value to the lean, clamped to 10 degrees either way. An input of 2
    /// moves the frog 0.076 and adds 2 degrees of lean.
    /// </summary>
    public void MoveFrog(float value)
    {
        frogTransform.Translate(0.038f * -value, 0.0f, 0.0f);
        yAngleRotation += value;
        yAngleRotation = Mathf.Clamp(yAngleRotation, -10.0f, 10.0f);
    }

    /// <summary>
    /// Wraps the frog across the screen edges. Beyond -1.8 it reappears at 1.7, and beyond 1.8 at
    /// -1.7, with a teleport effect at both points and a pop-in scale.
    /// </summary>
    private void CheckLimitsOfFrogAndTransformFrogToOtherSide()
    {
        if (frogTransform.position.x < -frogMaxExtentX)
        {
            Instantiate(TeleportFX, frogTransform.position, Quaternion.identity);
            frogTransform.transform.position = new Vector3(frogMaxExtentX - 0.1f, frogTransform.transform.position.y, frogTransform.transform.position.z);
            Instantiate(TeleportFX, frogTransform.position, Quaternion.identity);
            StartCoroutine("ScaleFrog");
        }
        else if (frogTransform.transform.position.x > frogMaxExtentX)
        {
            Instantiate(TeleportFX, frogTransform.position, Quaternion.identity);
            frogTransform.transform.position = new Vector3(-frogMaxExtentX + 0.1f, frogTransform.transform.position.y, frogTransform.transform.position.z);
            Instantiate(TeleportFX, frogTransform.position, Quaternion.identity);
            StartCoroutine("ScaleFrog");
        }
    }

    /// <summary>
    /// Stops every iTween on the frog, including any running move, and waits 0.01 seconds. It then
    /// shrinks the frog to 0.1 and springs it back over 0.5 seconds to the scale cached at first
    /// start.
    /// </summary>
    private IEnumerator ScaleFrog()
    {
        iTween.Stop(frogTransform.gameObject);
        yield return new WaitForSeconds(0.01f);
        frogTransform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        iTween.ScaleTo(frogTransform.gameObject, iTween.Hash("scale", oldScale, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
    }

    /// <summary>
    /// Handles a landing, and does nothing in fly mode. For a new platform, or in the tutorial,
    /// velocity picks the path: 13 or more is a high jump, above 9 starts a five-high-jumps run,
    /// and 9 or less either continues an active run or follows normally. A landing on the same
    /// platform outside the tutorial moves nothing but is still announced.
    /// </summary>
    public void InitObjectsForJumpAnimation(float frogHitPositionY, float jumpVelocity, bool samePlatform)
    {
        if (specialFlyModeIsActive)
        {
            return;
        }

        if (!samePlatform || CurrentPlayState == PlayState.Tutorial)
        {
            if (jumpVelocity < 13.0f)
            {
                if (jumpVelocity > 9.0f)
                {
                    // The tilt happens only when no run was counting.
                    // InitObjectsForFiveHighJumpsMode then resets the counter to 0, so a second
                    // fast landing restarts the run.
                    if (fiveHighJumpsCounter == 0)
                    {
                        RotateGameCameraDependingOnJumpMode(gameCameraSpecialRotationX, timeForPlatformMovingTween);
                    }
                    InitObjectsForFiveHighJumpsMode(jumpVelocity);
                }
                // Within a run, each landing counts up. A landing at velocity 10 sets the counter
                // to 1, and later slower landings make it 2, 3 and 4, each reported with velocity
                // 10. At 4, deactivation is scheduled after 0.4 / 1.7, about 0.24 seconds, and the
                // camera tilts back.
                if (fiveHighJumpsModeActive)
                {
                    if (fiveHighJumpsCounter < 5)
                    {
                        fiveHighJumpsCounter++;
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            FrogIk.Instance.Animator.SetTrigger("StartSpinning01");
                            SoundController.Instance.PlayOneShot(FiveHighJumps[1], SoundController.SoundLayer.Frog);
                        }
                        else
                        {
                            FrogIk.Instance.Animator.SetTrigger("StartSpinning02");
                            SoundController.Instance.PlayOneShot(FiveHighJumps[0], SoundController.SoundLayer.Frog);
                        }

                        if (fiveHighJumpsCounter == 4)
                        {
                            Invoke("DeactivateFiveHighJumpsMode", timeForPlatformMovingTween / 1.7f);
                            RotateGameCameraDependingOnJumpMode(0.0f, 1.0f);
                        }

                        // The landing reports the stored run velocity instead of its own, and the
                        // view follows faster, in 0.16 seconds, with 1.5 units of extra lift.
                        jumpVelocity = fiveHighJumpsVelocity;
                        FollowFrogMovement(frogHitPositionY, timeForPlatformMovingTween / 2.5f, 1.5f);
                    }
                    else
                    {
                        DeactivateFiveHighJumpsMode();
                        FollowFrogMovement(frogHitPositionY, timeForPlatformMovingTween);
                    }
                }
                else
                {
                    RotateGameCameraDependingOnJumpMode(0.0f, 2.0f);
                    FollowFrogMovement(frogHitPositionY, timeForPlatformMovingTween);
                }
            }
            else
            {
                // High jump: ends any five-high-jumps run and spins the frog. The view follows in
                // 0.2 seconds with 6 units of extra lift, the camera tilts 2 degrees and back, and
                // high-jump mode stays on for 1.5 seconds.
                DeactivateFiveHighJumpsMode();
                FrogIk.Instance.Animator.SetTrigger("StartSpinning01");
                SoundController.Instance.PlayOneShot(HighJumpSounds[UnityEngine.Random.Range(0, HighJumpSounds.Length)], SoundController.SoundLayer.Frog);
                FollowFrogMovement(frogHitPositionY, timeForPlatformMovingTween / 2.0f, 6.0f);
                RotateGameCameraDependingOnJumpMode(gameCameraSpecialRotationX / 10.0f, timeForPlatformMovingTween, true);
                OnHighJumpMode(true);
                Invoke("DeactivateHighJumpMode", 1.5f);
            }
        }
        // Reached for every landing outside fly mode, including same-platform landings that skip
        // all the camera work above.
        OnPlatformJump(jumpVelocity, samePlatform);
    }

    private void DeactivateHighJumpMode()
    {
        OnHighJumpMode(false);
    }

    /// <summary>
    /// Sets a new target for MovingObject above the landing. The distance is 3.8 minus the gap
    /// between MovingObject and the landing height, plus offset: with MovingObject at 5.0 and a
    /// landing at 2.0, it is 0.8 and the target is 5.8. Update lerps toward the target at speed
    /// animationSpeed, and the same value is the duration of the texture scroll and camera tween.
    /// </summary>
    private void FollowFrogMovement(float frogHitPositionY, float animationSpeed, float offset = 0.0f)
    {
        platformsAreInTransition = false;
        float deltaMovingObjectsEndPositionY = movingObjectsEndPosition.y - MovingObject.transform.position.y;
        float distance = 3.8f - Math.Abs(MovingObject.transform.position.y - frogHitPositionY) + offset;

        // If an earlier lerp has not reached its target yet, the remaining distance is added, so a
        // quick second jump does not lose height. Two clouds landed on in the same frame are one
        // landing, whose move is not added twice.
        if (deltaMovingObjectsEndPositionY > 0 && followFrogMovementFrame != Time.frameCount)
        {
            distance += deltaMovingObjectsEndPositionY;
        }
        followFrogMovementFrame = Time.frameCount;
        // In play the view never moves down: a negative distance leaves it in place. In the
        // tutorial, moves under 0.4 in either direction are ignored, but larger downward moves are
        // allowed.
        if (CurrentPlayState != PlayState.Tutorial)
        {
            if (distance < 0.0f)
            {
                platformsAreInTransition = false;
                return;
            }
        }
        else if (Mathf.Abs(distance) < 0.4f)
        {
            return;
        }
        moveObjectsTo = distance;
        movingObjectsEndPosition = MovingObject.transform.position + new Vector3(0.0f, moveObjectsTo, 0.0f);
        moveObjectsSpeed = animationSpeed;
        platformsAreInTransition = true;
        // Texture offsets move by 1/90 of the world distance, so 0.0089 for a 0.8 unit move.
        MoveBackgroundPlaneTexture(moveObjectsTo / 90.0f, moveObjectsSpeed);
        MoveAndRotateMainCamera(animationSpeed);
    }

    /// <summary>
    /// Stops all tweens on the game camera and on the background plane's parent, then tilts both to
    /// the same x angle so they stay aligned. With moveAutomaticallyBack, both return to 0 after
    /// tweenTime, and the return takes tweenTime again.
    /// </summary>
    private void RotateGameCameraDependingOnJumpMode(float target, float tweenTime, bool moveAutomaticallyBack = false)
    {
        iTween.Stop(GameCamera);
        iTween.Stop(BackgroundPlaneRenderer.transform.parent.gameObject);
        iTween.RotateTo(GameCamera, iTween.Hash("x", target, "easetype", iTween.EaseType.easeOutSine, "time", tweenTime));
        iTween.RotateTo(BackgroundPlaneRenderer.transform.parent.gameObject, iTween.Hash("x", target, "easetype", iTween.EaseType.easeOutSine, "time", tweenTime));
        if (moveAutomaticallyBack)
        {
            iTween.RotateTo(GameCamera, iTween.Hash("delay", tweenTime, "x", 0.0f, "easetype", iTween.EaseType.easeOutSine, "time", tweenTime));
            iTween.RotateTo(BackgroundPlaneRenderer.transform.parent.gameObject, iTween.Hash("delay", tweenTime, "x", 0.0f, "easetype", iTween.EaseType.easeOutSine, "time", tweenTime));
        }
    }

    /// <summary>
    /// The main camera moves only at Level 0. Each call raises its target height by 0.1 and tilts
    /// it to 20 + height / 10 degrees, so at height 10.1 the tilt is 21.01. From Level 1 on, the
    /// main camera stays where it is.
    /// </summary>
    private void MoveAndRotateMainCamera(float animationSpeed)
    {
        if (Level == 0)
        {
            startPositionY = startPositionY + 0.1f;
            iTween.MoveTo(mainCamera.gameObject, iTween.Hash("y", startPositionY, "easetype", iTween.EaseType.easeOutSine, "time", animationSpeed));
            iTween.ValueTo(gameObject, iTween.Hash("from", mainCamera.transform.localEulerAngles.x, "to", 20.0f + startPositionY / 10.0f, "easetype", iTween.EaseType.easeOutSine, "time", animationSpeed, "onupdate", "ChangeLocalEulerX"));
        }
    }

    /// <summary>
    /// The tweens belong to the renderer objects, so iTween.Stop on those objects stops them.
    /// onupdatetarget sends each value to the setters on this controller.
    /// </summary>
    private void MoveBackgroundPlaneTexture(float moveByValue, float tweenTime)
    {
        iTween.ValueTo(ForegroundPlaneRenderer.gameObject, iTween.Hash("from", foregroundPlaneMaterial.GetTextureOffset("_Diffuse2").y, "to", foregroundPlaneMaterial.GetTextureOffset("_Diffuse2").y + moveByValue + ForegroundOffsetIncrement, "easetype", iTween.EaseType.easeOutSine, "time", tweenTime, "onupdate", "SetForegroundPlaneTexture", "onupdatetarget", gameObject));
        iTween.ValueTo(BackgroundPlaneRenderer.gameObject, iTween.Hash("from", backgroundPlaneMaterial.GetTextureOffset("_Diffuse2").y, "to", backgroundPlaneMaterial.GetTextureOffset("_Diffuse2").y + moveByValue, "easetype", iTween.EaseType.easeOutSine, "time", tweenTime, "onupdate", "SetBackgroundPlaneTexture", "onupdatetarget", gameObject));
    }

    /// <summary>
    /// Both texture slots get the same vertical offset and keep their own horizontal offset, so the
    /// two slots scroll together.
    /// </summary>
    private void SetForegroundPlaneTexture(float value)
    {
        foregroundPlaneMaterial.SetTextureOffset("_Diffuse", new Vector2(foregroundPlaneMaterial.GetTextureOffset("_Diffuse").x, value));
        foregroundPlaneMaterial.SetTextureOffset("_Diffuse2", new Vector2(foregroundPlaneMaterial.GetTextureOffset("_Diffuse2").x, value));
    }

    private void SetBackgroundPlaneTexture(float value)
    {
        backgroundPlaneMaterial.SetTextureOffset("_Diffuse", new Vector2(backgroundPlaneMaterial.GetTextureOffset("_Diffuse").x, value));
        backgroundPlaneMaterial.SetTextureOffset("_Diffuse2", new Vector2(backgroundPlaneMaterial.GetTextureOffset("_Diffuse2").x, value));
    }

    private void SetBackgroundBlending(float value)
    {
        backgroundPlaneMaterial.SetFloat("_Blending", value);
        foregroundPlaneMaterial.SetFloat("_Blending", value);
    }

    private void SetForegroundAlpha(float value)
    {
        Color currentColor = foregroundPlaneMaterial.color;
        currentColor.a = value;
        foregroundPlaneMaterial.color = currentColor;
    }

    private void SetBackgroundColor(float value)
    {
        Color currentColor = backgroundPlaneMaterial.color;
        currentColor.a = value;
        backgroundPlaneMaterial.color = currentColor;
    }

    /// <summary>
    /// Starts or restarts a five-high-jumps run: the counter starts from 0 and velocity is kept as
    /// the run velocity.
    /// </summary>
    private void InitObjectsForFiveHighJumpsMode(float velocity)
    {
        fiveHighJumpsModeActive = true;
        fiveHighJumpsCounter = 0;
        fiveHighJumpsVelocity = velocity;
        OnFiveHighJumpsMode(true);
    }

    private void DeactivateFiveHighJumpsMode()
    {
        OnFiveHighJumpsMode(false);
        fiveHighJumpsModeActive = false;
        fiveHighJumpsCounter = 0;
    }

    /// <summary>
    /// The coin magnet stays on for 8 seconds; the coroutine that ends it is started by name.
    /// </summary>
    public void InitObjectsForCoinMagnetMode()
    {
        OnCoinMagnetMode(true);
        StartCoroutine("DeactivateCoinMagnetMode");
    }

    private IEnumerator DeactivateCoinMagnetMode()
    {
        yield return new WaitForSeconds(8.0f);
        // A null event has no subscribers and invoking it would throw, so the end of the magnet is
        // raised only when something listens.
        if (OnCoinMagnetMode != null)
        {
            OnCoinMagnetMode(false);
        }
    }

    /// <summary>
    /// Starts fly mode once, and a second hit while it runs is ignored. The coin chain is laid out,
    /// any five-high-jumps run ends and MovingObject jumps up at once. Update then carries the frog
    /// and the view for 4 seconds, the camera resets at 3 seconds and the end sound plays after 0.4
    /// seconds.
    /// </summary>
    public void InitObjectsForSpecialFlyMode(float flyHitPositon)
    {
        if (specialFlyModeIsActive)
        {
            return;
        }
        InitSpecialCoinsAndStartMovement();
        specialFlyModeIsActive = true;
        DeactivateFiveHighJumpsMode();
        // Same rule as FollowFrogMovement, with 1 unit less. With MovingObject at 5 and the fly at
        // 4, the distance is 3.8 - 1 - 1 = 1.8, so MovingObject moves to 6.8.
        float distance = 3.8f - Math.Abs(MovingObject.transform.position.y - flyHitPositon) - 1.0f;
        Vector3 pos = MovingObject.transform.position;
        pos.y += distance;
        MovingObject.transform.position = pos;
        specialFlyModeTime = Time.time;
        FrogIk.Instance.Animator.SetTrigger("StartMegaJump");
        SoundController.Instance.PlayOneShot(SpecialFlyModeSound, SoundController.SoundLayer.Fx);
        RotateGameCameraDependingOnJumpMode(-25.0f, 0.5f);
        Invoke("PlayEndSoundOfSpecialFlyAnimation", 0.4f);
        Invoke("ResetCameraAndBackgroundAfterFlyMode", specialFlyModeTimer - 1.0f);
        MoveAndRotateMainCamera(specialFlyModeTimer);
        OnSpecialFlyMode(true);
    }

    private void ResetCameraAndBackgroundAfterFlyMode()
    {
        RotateGameCameraDependingOnJumpMode(0.0f, 1.0f);
    }

    /// <summary>
    /// Lays the 40 chain coins above the frog, starting 3.5 up and 0.65 apart, so the last coin is
    /// 28.85 up. The coins come in blocks of ten, with blocks 0 and 2 following one layout and
    /// blocks 1 and 3 another. Direction 0 zigzags between two x values per block, and direction 1
    /// pairs coins by placing each odd coin at the previous coin's height. coinChain must have been
    /// built by a normal round.
    /// </summary>
    private void InitSpecialCoinsAndStartMovement()
    {
        float firstPos;
        float secondPos;
        int direction = UnityEngine.Random.Range(0, 2);
        for (int i = 0; i < coinChain.Length; i++)
        {
            coinChain[i].SetActive(true);
            switch (direction)
            {
                case 0:
                    // With the 1.5 limit, blocks 0 and 2 alternate between -0.375 and -0.75, and
                    // blocks 1 and 3 between 0.75 and 0.375.
                    if (i < 10 || (i >= 20 && i < 30))
                    {
                        firstPos = -platformMaxExtentX / 4.0f;
                        secondPos = -platformMaxExtentX / 2.0f;
                    }
                    else
                    {
                        firstPos = platformMaxExtentX / 2.0f;
                        secondPos = platformMaxExtentX / 4.0f;
                    }
                    if (i % 2 == 0)
                    {
                        coinChain[i].transform.position = new Vector3(firstPos, frogTransform.transform.position.y + 3.5f + i * 0.65f, -5.3f);
                    }
                    else
                    {
                        coinChain[i].transform.position = new Vector3(secondPos, frogTransform.transform.position.y + 3.5f + i * 0.65f, -5.3f);
                    }
                    break;

                case 1:
                    // Pairs straddle the centre: at ±0.3 in blocks 0 and 2 and at ±0.75 in blocks
                    // 1 and 3.
                    if (i < 10 || (i >= 20 && i < 30))
                    {
                        firstPos = -0.3f;
                        secondPos = 0.3f;
                    }
                    else
                    {
                        firstPos = -platformMaxExtentX / 2.0f;
                        secondPos = platformMaxExtentX / 2.0f;
                    }
                    if (i % 2 == 0)
                    {
                        coinChain[i].transform.position = new Vector3(firstPos, frogTransform.transform.position.y + 3.5f + i * 0.65f, -5.3f);
                    }
                    else
                    {
                        coinChain[i].transform.position = new Vector3(secondPos, frogTransform.transform.position.y + 3.5f + (i - 1) * 0.65f, -5.3f);
                    }
                    break;
            }
        }
    }

    private void PlayEndSoundOfSpecialFlyAnimation()
    {
        SoundController.Instance.PlayOneShot(SpecialFlyModeEndSound, SoundController.SoundLayer.Frog);
    }

    /// <summary>
    /// Ends fly mode and hands over to a normal follow. A synthetic landing 1 unit above the frog
    /// at velocity 7 takes the slow path, which tilts the camera back over 2 seconds and moves the
    /// view toward the frog.
    /// </summary>
    private void StopSpecialFlyMode()
    {
        platformsAreInTransition = false;
        specialFlyModeIsActive = false;
        OnSpecialFlyMode(false);
        FrogIk.Instance.Animator.SetTrigger("StartEndMegaJump");
        InitObjectsForJumpAnimation(frogTransform.transform.position.y + 1.0f, 7.0f, false);
    }

    public void InitObjectsForWaspMode()
    {
        MinigameUiEffects.Instance.ShowMessageBar("Wasp Attack!!", 2.0f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage, true);
        OnWaspFollowingMode(true);
    }

    public void DeactivateWaspMode()
    {
        OnWaspFollowingMode(false);
    }

    /// <summary>
    /// The prefix increment passes the new count, so 1 on the first miss. The Miss event is raised
    /// before CurrentPlayState changes, so listeners that read it still see the previous state.
    /// Misses 1 and 2 run a rescue, and the third hands over to SecondChance.
    /// </summary>
    public void IncreaseMissCounter()
    {
        MiniGameController.Instance.PlayMissAnimation(++missCounter);
        DeactivateFiveHighJumpsMode();
        RotateGameCameraDependingOnJumpMode(0.0f, 2.0f);
        frogTransform.localScale = oldScale;
        OnChangePlayState(PlayState.Miss);
        CurrentPlayState = PlayState.Miss;
        if (missCounter < 3)
        {
            StartCoroutine(PlayRescueAnimation());
        }
        else
        {
            OnChangePlayState(PlayState.SecondChance);
            CurrentPlayState = PlayState.SecondChance;
        }
    }

    /// <summary>
    /// Counts points only in Play, so tutorial hits score nothing. One hit in 20 shows a motivation
    /// effect on the same side as the hit, 1 to 2 units out and 5 to 7 up.
    /// </summary>
    public void IncreaseHitCounter(Vector3 hitPosition, int points)
    {
        if (CurrentPlayState != PlayState.Play)
        {
            return;
        }
        hitCounter += points;
        MiniGameController.Instance.PlayHitAnimation(hitPosition, points, true);
        if (UnityEngine.Random.Range(0, 20) == 0)
        {
            if (hitPosition.x < 0.0f)
            {
                MiniGameController.Instance.ShowMotivationEffectAtWorldPoint(new Vector3(UnityEngine.Random.Range(-2.0f, -1.0f), UnityEngine.Random.Range(5.0f, 7.0f), 0.0f), -5.3f);
            }
            else
            {
                MiniGameController.Instance.ShowMotivationEffectAtWorldPoint(new Vector3(UnityEngine.Random.Range(1.0f, 2.0f), UnityEngine.Random.Range(5.0f, 7.0f), 0.0f), -5.3f);
            }
        }
        CheckForNextLevel();
        CheckForNextPlatformIncrementHeight();
    }

    /// <summary>
    /// The threshold is 500 times the next level number, so levels are reached at a cumulative 500,
    /// 1000, 1500 points and so on.
    /// </summary>
    private void CheckForNextLevel()
    {
        if (backplaneFadeEffectIsActive)
        {
            return;
        }
        if (hitCounter >= 500 * (Level + 1))
        {
            StartNextLevelAnimation();
        }
    }

    private void StartNextLevelAnimation()
    {
        backplaneFadeEffectIsActive = true;
        StartCoroutine(PlayTextureFadeEffect());
    }

    /// <summary>
    /// Level-up sequence: a message, a one-second wait, then the blend value tweens to 1 over 4
    /// seconds through SetTextureBlending before SetValuesForNextLevel takes over.
    /// </summary>
    private IEnumerator PlayTextureFadeEffect()
    {
        MinigameUiEffects.Instance.ShowLevelUpMessageBar(3.0f, true);
        yield return new WaitForSeconds(1.0f);
        iTween.ValueTo(BackgroundPlaneRenderer.gameObject, iTween.Hash("from", backgroundPlaneMaterial.GetFloat("_Blending"), "to", 1.0f, "easetype", iTween.EaseType.easeOutSine, "time", 4.0f, "onupdate", "SetTextureBlending", "onupdatetarget", gameObject));
        yield return new WaitForSeconds(4.0f);
        iTween.Stop(BackgroundPlaneRenderer.gameObject);
        iTween.Stop(ForegroundPlaneRenderer.gameObject);
        StartCoroutine(SetValuesForNextLevel());
    }

    /// <summary>
    /// Raises Level, moves the new level's textures into _Diffuse and blends back to 0, then loads
    /// the following level's textures into _Diffuse2 for the next fade. Past the end of
    /// BackgroundPlaneTextures the textures stay unchanged. ForegroundPlaneTextures is indexed the
    /// same way, so it must be at least as long.
    /// </summary>
    private IEnumerator SetValuesForNextLevel()
    {
        Level++;
        if (Level < BackgroundPlaneTextures.Count())
        {
            backgroundPlaneMaterial.SetTexture("_Diffuse", BackgroundPlaneTextures[Level]);
            foregroundPlaneMaterial.SetTexture("_Diffuse", ForegroundPlaneTextures[Level]);
        }
        iTween.ValueTo(BackgroundPlaneRenderer.gameObject, iTween.Hash("from", backgroundPlaneMaterial.GetFloat("_Blending"), "to", 0.0f, "easetype", iTween.EaseType.easeOutSine, "time", 0.5f, "onupdate", "SetTextureBlending", "onupdatetarget", gameObject));
        yield return new WaitForSeconds(0.5f);
        if (Level + 1 < BackgroundPlaneTextures.Count())
        {
            backgroundPlaneMaterial.SetTexture("_Diffuse2", BackgroundPlaneTextures[Level + 1]);
            foregroundPlaneMaterial.SetTexture("_Diffuse2", ForegroundPlaneTextures[Level + 1]);
        }
        backplaneFadeEffectIsActive = false;
        // Reaching Level 1 deactivates all scenery stages; restart and exit call
        // EnableStageAfterMinigame.
        if (Level == 1)
        {
            WaterfallHills.Instance.DeactivateAllStages();
        }
    }

    private void CheckForNextPlatformIncrementHeight()
    {
        platformIterationIncrement = Helpers.FXLinear(hitCounter, 0.0f, 2000.0f, 0.0f, 0.04f);
    }

    /// <summary>
    /// Rescue after a miss. The frog drops 6 units in 3 seconds while the view follows half as far
    /// and the textures scroll back 0.3. Then every platform shows as broken, a balloon lifts the
    /// frog to the lowest usable platform, and the view and textures return before play or the
    /// tutorial resumes.
    /// </summary>
    private IEnumerator PlayRescueAnimation()
    {
        // Chosen before the fall, so the target is the lowest usable platform at the moment of the
        // miss.
        Vector3 frogTargetPositon = GetNextPlatformPosition();
        float targetFallPositionY = 6.0f;
        iTween.MoveTo(frogTransform.gameObject, iTween.Hash("y", frogTransform.transform.position.y - targetFallPositionY, "easetype", iTween.EaseType.easeInOutSine, "time", timeForRescueAnimation));
        iTween.MoveTo(MovingObject, iTween.Hash("y", frogTransform.transform.position.y - (targetFallPositionY / 2.0f), "easetype", iTween.EaseType.easeInOutSine, "time", timeForRescueAnimation));
        iTween.ValueTo(BackgroundPlaneRenderer.gameObject, iTween.Hash("from", backgroundPlaneMaterial.GetTextureOffset("_Diffuse").y, "to", backgroundPlaneMaterial.GetTextureOffset("_Diffuse").y - 0.3f, "easetype", iTween.EaseType.easeInOutSine, "time", timeForRescueAnimation, "onupdate", "SetBackgroundPlaneTexture", "onupdatetarget", gameObject));
        iTween.ValueTo(ForegroundPlaneRenderer.gameObject, iTween.Hash("from", foregroundPlaneMaterial.GetTextureOffset("_Diffuse").y, "to", foregroundPlaneMaterial.GetTextureOffset("_Diffuse").y - 0.3f - ForegroundOffsetIncrement, "easetype", iTween.EaseType.easeOutSine, "time", timeForRescueAnimation, "onupdate", "SetForegroundPlaneTexture", "onupdatetarget", gameObject));
        yield return new WaitForSeconds(timeForRescueAnimation / 2.0f);
        SoundController.Instance.PlayOneShot(FallDownSound, SoundController.SoundLayer.Frog);
        yield return new WaitForSeconds(timeForRescueAnimation / 2.0f);
        // Null slots are skipped because the tutorial only fills some indices.
        for (int i = 0; i < platforms.Length; i++)
        {
            if (platforms[i] == null)
            {
                continue;
            }
            platforms[i].ShowBrokenPlatform();
        }
        StopTweens();
        balloon = Instantiate(Balloon, frogTransform.position + new Vector3(0.0f, balloonOffset, 0.15f), Quaternion.identity) as GameObject;
        balloon.transform.parent = frogTransform;
        iTween.MoveTo(frogTransform.gameObject, iTween.Hash("position", frogTargetPositon, "easetype", iTween.EaseType.easeOutSine, "time", timeForRescueAnimation));
        iTween.MoveTo(MovingObject, iTween.Hash("y", frogTargetPositon.y + offsetBetweenMovingObjectAndFrog, "easetype", iTween.EaseType.easeOutSine, "time", timeForRescueAnimation));
        iTween.ValueTo(BackgroundPlaneRenderer.gameObject, iTween.Hash("from", backgroundPlaneMaterial.GetTextureOffset("_Diffuse").y, "to", backgroundPlaneMaterial.GetTextureOffset("_Diffuse").y + 0.3f, "easetype", iTween.EaseType.easeOutSine, "time", timeForRescueAnimation, "onupdate", "SetBackgroundPlaneTexture", "onupdatetarget", gameObject));
        iTween.ValueTo(ForegroundPlaneRenderer.gameObject, iTween.Hash("from", foregroundPlaneMaterial.GetTextureOffset("_Diffuse").y, "to", foregroundPlaneMaterial.GetTextureOffset("_Diffuse").y + 0.3f + ForegroundOffsetIncrement, "easetype", iTween.EaseType.easeOutSine, "time", timeForRescueAnimation, "onupdate", "SetForegroundPlaneTexture", "onupdatetarget", gameObject));

        yield return new WaitForSeconds(timeForRescueAnimation);
        StopTweens();
        BackgroundPlaneRenderer.transform.localPosition = Vector3.zero;
        ForegroundPlaneRenderer.transform.localPosition = new Vector3(0.0f, 0.0f, ForegroundPlaneRenderer.transform.localPosition.z);
        // Syncs the lerp target to where the view ended up, so the next FollowFrogMovement sees no
        // leftover from the target set before the fall.
        movingObjectsEndPosition.y = MovingObject.transform.position.y;
        Destroy(balloon);
        // A frog rescued in the tutorial goes on with it.
        PlayState playStateAfterRescue = isInTutorial ? PlayState.Tutorial : PlayState.Play;
        OnChangePlayState(playStateAfterRescue);
        CurrentPlayState = playStateAfterRescue;
    }

    /// <summary>
    /// Stops tweens on both cameras, the frog, MovingObject, the background renderer and any
    /// balloon; tweens on the game camera and the foreground renderer are not touched here.
    /// </summary>
    private void StopTweens()
    {
        iTween.Stop(mainCamera.gameObject);
        iTween.Stop(backgroundCamera.gameObject);
        iTween.Stop(frogTransform.gameObject);
        iTween.Stop(MovingObject);
        iTween.Stop(BackgroundPlaneRenderer.gameObject);
        if (balloon)
        {
            iTween.Stop(balloon);
        }
    }

    /// <summary>
    /// Finds the lowest platform of a type the frog can stand on, skipping broken types, wasp types
    /// and empty slots. It returns a point 0.3 above that platform.
    /// </summary>
    private Vector3 GetNextPlatformPosition()
    {
        float smallestDistance = 1000000.0f;
        int smallestPlatformIndex = 0;
        for (int i = 0; i < platforms.Length; i++)
        {
            if (platforms[i] == null)
            {
                continue;
            }
            if (platforms[i].transform.position.y < smallestDistance)
            {
                if (platforms[i].PlatformType == Enums.FroggyJumpPlatformType.Normal ||
                    platforms[i].PlatformType == Enums.FroggyJumpPlatformType.Fly ||
                    platforms[i].PlatformType == Enums.FroggyJumpPlatformType.FlyNormal ||
                    platforms[i].PlatformType == Enums.FroggyJumpPlatformType.MoveHorizontal ||
                    platforms[i].PlatformType == Enums.FroggyJumpPlatformType.MoveVertical ||
                    platforms[i].PlatformType == Enums.FroggyJumpPlatformType.Accelerator ||
                    platforms[i].PlatformType == Enums.FroggyJumpPlatformType.CoinMagnet ||
                    platforms[i].PlatformType == Enums.FroggyJumpPlatformType.FiveHighJumps)
                {
                    smallestDistance = platforms[i].transform.position.y;
                    smallestPlatformIndex = i;
                }
            }
        }
        // If no platform qualifies, slot 0 is used whatever its type, and if slot 0 is empty the
        // frog is sent 10 units straight up instead.
        if (platforms[smallestPlatformIndex] == null)
        {
            return frogTransform.position + new Vector3(0, 10.0f, 0);
        }
        return platforms[smallestPlatformIndex].transform.position + new Vector3(0.0f, 0.3f, 0.0f);
    }

    /// <summary>
    /// Called after the third miss. The miss count starts over, any fly mode and view lerp are
    /// cancelled, and the rescue brings the frog back and sets Play or Tutorial.
    /// </summary>
    public override void SecondChance()
    {
        missCounter = 0;
        GameCamera.SetActive(true);
        specialFlyModeIsActive = false;
        platformsAreInTransition = false;
        StartCoroutine(PlayRescueAnimation());
    }

    public override void PrepareForGameOverScreen()
    {
        Invoke("HideGameCamera", 0.3f);
    }

    private void HideGameCamera()
    {
        GameCamera.SetActive(false);
    }

    /// <summary>
    /// Pausing sets Pause at once, stops the timer and takes the game camera off the render
    /// texture, and culling and frog hiding follow 0.5 seconds later. Resuming restores the camera
    /// target or the frog hide and always sets Play. Both branches raise the state event.
    /// </summary>
    public override void ResumeGame(bool resume, bool enablePausePanel = true)
    {
        if (!resume)
        {
            Invoke("ChangeCameraSettingsForPause", 0.5f);
            CurrentPlayState = PlayState.Pause;
            MiniGameController.Instance.ResumeTimer(false);
            GameCamera.camera.targetTexture = null;
        }
        else
        {
            if (DeviceSettings.Instance.IsHighQuality())
            {
                // The third argument grows with the camera height: at startPositionY 12 it is 0.25
                // + 0.2 = 0.45.
                MainMenuController.Instance.HideFrogForInventory(false, 0.25f, 0.25f + (startPositionY / 10.0f - 1.0f));
            }
            else
            {
                GameCamera.camera.targetTexture = RenderTargetRenderer.Instance.Rt;
            }
            SetCameraCullingSettings(true);
            CurrentPlayState = PlayState.Play;
            MiniGameController.Instance.ResumeTimer(true);
        }
        OnChangePlayState(CurrentPlayState);
    }

    /// <summary>
    /// Runs 0.5 seconds after pausing and applies the frog hide with the same height-based value as
    /// resuming.
    /// </summary>
    private void ChangeCameraSettingsForPause()
    {
        if (DeviceSettings.Instance.IsHighQuality())
        {
            MainMenuController.Instance.HideFrogForInventory(false, 0.25f, 0.25f + (startPositionY / 10.0f - 1.0f));
        }
        SetCameraCullingSettings(true);
    }

    /// <summary>
    /// Leaves the game. The Exit state is announced, platforms and coins are removed, and the exit
    /// animation returns the frog and cameras to their original places before Level is reported.
    /// </summary>
    public override void ExitMiniGame()
    {
        CurrentPlayState = PlayState.Exit;
        OnChangePlayState(CurrentPlayState);
        GameCamera.SetActive(true);
        DestroyAllPlatformsAndCoins();
        StartCoroutine(PlayExitAnimation());
        frogTransform.localScale = oldScale;
        FrogIk.Instance.Animator.SetBool("DoPlayFroggyJump", false);
        AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(timeToMoveToStartPosition + 3.0f);
    }

    /// <summary>
    /// Returns at once if no round has built a pool yet, and skips empty slots. Each platform's
    /// coin clears its special coin and effects before the platform object is destroyed, and the
    /// chain coins get the same call.
    /// </summary>
    private void DestroyAllPlatformsAndCoins()
    {
        if (platforms == null)
        {
            return;
        }

        for (int i = 0; i < platforms.Length; i++)
        {
            if (platforms[i] != null)
            {
                platforms[i].GetComponent<MiniGameFroggyJumpObjectPlatform>().PlatformCoin.GetComponent<MiniGameFroggyJumpObjectCoin>().DestroySpecialCoinAndEffects();
                Destroy(platforms[i].gameObject);
            }
        }
        if (coinChain == null)
        {
            return;
        }
        for (int i = 0; i < coinChain.Length; i++)
        {
            if (coinChain[i] != null)
            {
                coinChain[i].GetComponent<MiniGameFroggyJumpObjectCoin>().DestroySpecialCoinAndEffects();
            }
        }
    }

    /// <summary>
    /// Works like the restart path, but the game camera goes back to its cached spawn position and
    /// a 60 degree field of view, and the main camera to its height from before the game. After 5
    /// seconds the frog's physics are removed, culling is restored and Level is passed to
    /// MiniGameController.
    /// </summary>
    private IEnumerator PlayExitAnimation()
    {
        SetCameraCullingSettings(true);
        WaterfallHills.Instance.EnableStageAfterMinigame();
        Vector3 pos = MovingObject.transform.position;
        if (pos.y > 8.0f)
        {
            MovingObject.transform.position = new Vector3(pos.x, 8.0f, pos.z);
        }
        frogTransform.position = new Vector3(frogTransform.position.x, MovingObject.transform.position.y - offsetBetweenMovingObjectAndFrog, frogTransform.position.z);

        balloon = Instantiate(Balloon, frogTransform.position + new Vector3(0.0f, balloonOffset, 0.15f), Quaternion.identity) as GameObject;
        balloon.transform.parent = frogTransform;
        iTween.MoveTo(frogTransform.gameObject, iTween.Hash("position", new Vector3(0.0f, frogSpawnPosition.y, frogTransform.position.z), "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition));
        RotateGameCameraDependingOnJumpMode(0.0f, 3.0f);
        iTween.MoveTo(mainCamera.gameObject, iTween.Hash("y", mainCameraStartPositionY, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition));
        iTween.ValueTo(gameObject, iTween.Hash("from", -3.0f, "to", 3.8f, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition, "onupdate", "ChangeLocalEulerX"));
        iTween.MoveTo(GameCamera, iTween.Hash("position", gameCameraSpawnPosition, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition));
        iTween.ValueTo(gameObject, iTween.Hash("from", 90.0f, "to", 60.0f, "easetype", iTween.EaseType.easeInOutSine, "time", timeToMoveToStartPosition, "onupdate", "ChangeFovOfGameCamera"));
        StartCoroutine(ResetBackgroundTextures());
        yield return new WaitForSeconds(timeToMoveToStartPosition);
        StopTweens();
        Destroy(balloon);
        frogTransform.GetComponent<MiniGameFroggyJumpObjectFrog>().RemovePhysicComponentsAndDestroyScript();
        SetCameraCullingSettings(false);
        MiniGameController.Instance.ExitMinigame(Level);
    }

    /// <summary>
    /// Returns both materials to level 0 in two one-second blends. With the blend under 0.5, level
    /// 0 goes into _Diffuse2 and the blend heads to 1; otherwise it goes into _Diffuse and the
    /// blend heads to 0. Level 0 is then set into _Diffuse and blended back to 0, and level 1 is
    /// loaded into _Diffuse2 for the next level-up. Each texture array needs at least two entries.
    /// </summary>
    private IEnumerator ResetBackgroundTextures()
    {
        float actualBlendValue = backgroundPlaneMaterial.GetFloat("_Blending");
        float targetBlendValue;
        if (actualBlendValue < 0.5f)
        {
            backgroundPlaneMaterial.SetTexture("_Diffuse2", BackgroundPlaneTextures[0]);
            foregroundPlaneMaterial.SetTexture("_Diffuse2", ForegroundPlaneTextures[0]);
            targetBlendValue = 1.0f;
        }
        else
        {
            backgroundPlaneMaterial.SetTexture("_Diffuse", BackgroundPlaneTextures[0]);
            foregroundPlaneMaterial.SetTexture("_Diffuse", ForegroundPlaneTextures[0]);
            targetBlendValue = 0.0f;
        }
        iTween.ValueTo(BackgroundPlaneRenderer.gameObject, iTween.Hash("from", backgroundPlaneMaterial.GetFloat("_Blending"), "to", targetBlendValue, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "SetTextureBlending", "onupdatetarget", gameObject));
        yield return new WaitForSeconds(1.0f);
        backgroundPlaneMaterial.SetTexture("_Diffuse", BackgroundPlaneTextures[0]);
        foregroundPlaneMaterial.SetTexture("_Diffuse", ForegroundPlaneTextures[0]);
        iTween.ValueTo(BackgroundPlaneRenderer.gameObject, iTween.Hash("from", backgroundPlaneMaterial.GetFloat("_Blending"), "to", 0.0f, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f, "onupdate", "SetTextureBlending", "onupdatetarget", gameObject));
        yield return new WaitForSeconds(1.0f);
        backgroundPlaneMaterial.SetTexture("_Diffuse2", BackgroundPlaneTextures[1]);
        foregroundPlaneMaterial.SetTexture("_Diffuse2", ForegroundPlaneTextures[1]);
    }

    /// <summary>
    /// Callback for the level-up and reset blends. It writes the same value to both materials, so
    /// the foreground follows the background blend.
    /// </summary>
    private void SetTextureBlending(float value)
    {
        backgroundPlaneMaterial.SetFloat("_Blending", value);
        foregroundPlaneMaterial.SetFloat("_Blending", value);
    }

    /// <summary>
    /// true hides the Frog, Clothes and Cellphone layers from the main camera and the
    /// MiniGameObject and Frog layers from the background camera; false shows them again. Clearing
    /// or setting a bit twice changes nothing, so repeated calls in one state have no further
    /// effect.
    /// </summary>
    private void SetCameraCullingSettings(bool setCullingToFroggyJump)
    {
        if (setCullingToFroggyJump)
        {
            mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Frog"));
            backgroundCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("MiniGameObject"));
            backgroundCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Frog"));
            mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Clothes"));
            mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Cellphone"));
        }
        else
        {
            mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Frog");
            backgroundCamera.cullingMask |= 1 << LayerMask.NameToLayer("MiniGameObject");
            backgroundCamera.cullingMask |= 1 << LayerMask.NameToLayer("Frog");
            mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Clothes");
            mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Cellphone");
        }
    }

    /// <summary>
    /// Tutorial counts as neither paused nor playing for these checks.
    /// </summary>
    public override bool IsPause()
    {
        return CurrentPlayState == PlayState.Pause;
    }

    public override bool IsPlay()
    {
        return CurrentPlayState == PlayState.Play;
    }

    public override bool IsStop()
    {
        return CurrentPlayState == PlayState.Stop;
    }

    /// <summary>
    /// After SecondChance the state is left as it is and only the view setup is restored; the state
    /// changes when the rescue ends. Otherwise any fly mode is ended and play resumes.
    /// </summary>
    public override void StartNewRound()
    {
        GameCamera.SetActive(true);
        if (CurrentPlayState == PlayState.SecondChance)
        {
            if (DeviceSettings.Instance.IsHighQuality())
            {
                MainMenuController.Instance.HideFrogForInventory(false, 0.25f, 0.25f + (startPositionY / 10.0f - 1.0f));
            }
            SetCameraCullingSettings(true);
        }
        else
        {
            if (SpecialFlyModeIsActive)
            {
                StopSpecialFlyMode();
            }
            CurrentPlayState = PlayState.Play;
            OnChangePlayState(CurrentPlayState);
        }
    }

    public bool SpecialFlyModeIsActive
    {
        get { return specialFlyModeIsActive; }
    }

    /// <summary>
    /// Play and Tutorial both run the per-frame game loop, and misses set Miss and SecondChance.
    /// Stop is only read by IsStop here.
    /// </summary>
    public enum PlayState
    {
        Init,
        Play,
        Tutorial,
        Pause,
        Miss,
        SecondChance,
        Stop,
        Exit
    }
}
