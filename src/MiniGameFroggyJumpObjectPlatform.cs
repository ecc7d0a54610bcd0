/*
 * Drives one reusable platform of the frog jumping game: its look, bounce strength, movement,
 * scoring and recycling. The controller calls InitPlatform with a frog, a type and a level. Most
 * types activate one of five child variants and set a jump velocity, some start tween movement,
 * and the level shrinks the scale. When the frog lands, OnCollisionEnter reports the bounce to the
 * controller, awards points once per placement, and may hide a broken platform or start coin
 * magnet mode. Update watches the frog's height and asks the controller to move the platform to
 * the top once the frog is four units above it; static controller events pause, hide or restore
 * it.
 */
using UnityEngine;
using System.Collections;

public class MiniGameFroggyJumpObjectPlatform : MonoBehaviour
{
    public GameObject HighAndLowPlatformsNormal;
    public GameObject HighAndLowPlatformsBroken;
    public GameObject HighAndLowPlatformsCoinMagnet;
    public GameObject HighAndLowPlatformsHighJump;
    public GameObject HighAndLowPlatformsFiveHighJump;
    public GameObject PlatformCoin;
    public Enums.FroggyJumpPlatformType PlatformType;
    public int PlatformIndex;
    public GameObject NormalBounceEffect;
    public GameObject BrokenEffect;
    public string[] CloudBounceSounds;

    /// <summary>
    /// Read once in Awake; it only decides whether Normal platforms get staggered animator start
    /// times.
    /// </summary>
    bool highQuality;
    BoxCollider boxCollider;
    float jumpVelocity;
    Transform frogTransform;
    /// <summary>
    /// Limits the miss count to one per contact by staying true for 4 seconds after a game-over
    /// trigger, until ResetGameOverParam clears it.
    /// </summary>
    bool hitGameOverPlatform;
    /// <summary>
    /// True only in the Play and Tutorial states, so the game-over trigger counts no misses while
    /// paused, stopped or in a second chance.
    /// </summary>
    bool checkForGameOver;
    /// <summary>
    /// Set by the first scoring hit, so later bounces on the same placement give no points. It is
    /// cleared by InitPlatform and when the platform is recycled to the top, and it is also passed
    /// to the controller with each bounce.
    /// </summary>
    bool wasHit;
    bool firstPlatformHit;
    /// <summary>
    /// Set once the controller has been asked to recycle this platform, so Update asks only once
    /// per InitPlatform.
    /// </summary>
    bool wasSetToTop;
    /// <summary>
    /// Armed for vertical-moving types and cleared when Update starts the movement, so the vertical
    /// tween starts only once the frog is close.
    /// </summary>
    bool checkToStartVerticalMovement;
    /// <summary>
    /// Keeps a broken platform that was hit at its tiny scale when fly mode ends and
    /// ChangeVisibility would otherwise restore it.
    /// </summary>
    bool brokenHidden;
    /// <summary>
    /// The scale computed from the level in InitPlatform; ShowBrokenPlatform and ChangeVisibility
    /// restore to it.
    /// </summary>
    Vector3 levelScale = Vector3.one;

    Vector3 spawnScale = Vector3.one;
    /// <summary>
    /// Platforms are hidden by shrinking to this scale rather than by deactivating, so their
    /// scripts keep running.
    /// </summary>
    Vector3 smallScale = Vector3.one * 0.001f;
    /// <summary>
    /// The bounce speed sent to the controller for each type. Normal-style platforms use 6.5,
    /// broken ones 6.8, five-high-jump ones 9.75 and accelerators 13.
    /// </summary>
    float normalJumpVelocity = 6.5f;
    float brokenJumpVelocity = 6.8f;
    float fiveHighJumpsJumpVelocity = 9.75f;
    float acceleratorJumpVelocity = 13f;
    /// <summary>
    /// Height, in world units, that the frog must be above this platform before it is recycled to
    /// the top.
    /// </summary>
    float minDistanceToFrogToMoveOnTop = 4f;

    /// <summary>
    /// Base score for a hit. ActionAfterCollision multiplies it by type; for example, a Broken hit
    /// gives 2 × 5 = 10.
    /// </summary>
    int platformHitPoint = 2;

    /// <summary>
    /// Undoes HideBrokenPlatform's collider and scale changes, but leaves BrokenEffect active.
    /// </summary>
    public void ShowBrokenPlatform()
    {
        boxCollider.enabled = true;
        transform.localScale = levelScale;
        brokenHidden = false;
    }

    /// <summary>
    /// Subscriptions are made here and removed only in OnDestroy, so play-state and fly-mode events
    /// keep reaching the platform while it exists.
    /// </summary>
    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();

        MiniGameFroggyJumpController.OnChangePlayState += SetPlatformDependingOnPlayState;
        MiniGameFroggyJumpController.OnSpecialFlyMode += ChangeVisibility;

        if (DeviceSettings.Instance.IsHighQuality())
        {
            highQuality = true;
        }
        else
        {
            highQuality = false;
        }
    }

    void OnDestroy()
    {
        MiniGameFroggyJumpController.OnChangePlayState -= SetPlatformDependingOnPlayState;
        MiniGameFroggyJumpController.OnSpecialFlyMode -= ChangeVisibility;
    }

    /// <summary>
    /// Re-initialises a recycled platform. The child variant is swapped only when the type differs
    /// from the previous one, so a repeated type keeps its current child. Tweens and effects are
    /// reset first, so movement from an earlier placement does not carry over.
    /// </summary>
    public void InitPlatform(Transform frogObject, Enums.FroggyJumpPlatformType type, int level)
    {
        bool changedType = false;
        if (type != PlatformType)
        {
            changedType = true;
        }
        PlatformType = type;

        NormalBounceEffect.SetActive(false);
        BrokenEffect.SetActive(false);
        iTween.Stop(gameObject);
        checkToStartVerticalMovement = false;

        switch (type)
        {
            case Enums.FroggyJumpPlatformType.Normal:
            case Enums.FroggyJumpPlatformType.Fly:
            case Enums.FroggyJumpPlatformType.FlyNormal:
            case Enums.FroggyJumpPlatformType.Wasp:
                jumpVelocity = normalJumpVelocity;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsNormal);
                }
                break;
            case Enums.FroggyJumpPlatformType.Accelerator:
                jumpVelocity = acceleratorJumpVelocity;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsHighJump);
                }
                break;
            case Enums.FroggyJumpPlatformType.FiveHighJumps:
                jumpVelocity = fiveHighJumpsJumpVelocity;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsFiveHighJump);
                }
                break;
            case Enums.FroggyJumpPlatformType.Broken:
            case Enums.FroggyJumpPlatformType.FlyBroken:
                jumpVelocity = brokenJumpVelocity;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsBroken);
                }
                break;
            case Enums.FroggyJumpPlatformType.MoveHorizontalBroken:
                jumpVelocity = brokenJumpVelocity;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsBroken);
                }
                // Horizontal movement starts 0.2 s later through Invoke; vertical types are
                // instead armed for Update.
                InitNewPlatformMovement(true);
                break;
            case Enums.FroggyJumpPlatformType.MoveHorizontal:
                jumpVelocity = normalJumpVelocity;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsNormal);
                }
                InitNewPlatformMovement(true);
                break;
            case Enums.FroggyJumpPlatformType.MoveVerticalBroken:
                checkToStartVerticalMovement = true;
                jumpVelocity = brokenJumpVelocity;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsBroken);
                }
                break;
            case Enums.FroggyJumpPlatformType.MoveVertical:
                checkToStartVerticalMovement = true;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsNormal);
                }
                jumpVelocity = normalJumpVelocity;
                break;
            case Enums.FroggyJumpPlatformType.CoinMagnet:
                jumpVelocity = normalJumpVelocity;
                if (changedType)
                {
                    SetNewPlatform(HighAndLowPlatformsCoinMagnet);
                }
                ShowMagnet();
                break;
            // GameOver sets no velocity and swaps no child, so both keep their values from the
            // previous placement.
            case Enums.FroggyJumpPlatformType.GameOver:
                break;
        }

        //set values after init
        frogTransform = frogObject;
        boxCollider.enabled = true;

        // set platform scale depending on controller LEVEL
        Vector3 newSpawnScale = spawnScale;
        // Each level shrinks width and height by 0.0095 while depth stays 1. For example, level 10
        // gives x = y = 1 − 0.095 = 0.905.
        newSpawnScale.x = newSpawnScale.x - (level) * 0.0095f;
        newSpawnScale.y = newSpawnScale.x;
        transform.localScale = newSpawnScale;
        levelScale = newSpawnScale;

        wasHit = false;
        wasSetToTop = false;
        brokenHidden = false;

        //change visibility when special fly mode is active
        if (MiniGameFroggyJumpController.Instance.SpecialFlyModeIsActive)
        {
            ChangeVisibility(true);
        }

        // live animation of a few platforms
        if (highQuality && PlatformType == Enums.FroggyJumpPlatformType.Normal)
        {
            GetComponentInChildren<Animator>().speed = 0f;

            Invoke("StartAnimator", Random.Range(0f, 1f));
        }
    }

    /// <summary>
    /// Places the coin in world space on the side of x = 0 opposite the spawn point, with y
    /// jittered by up to ±0.03. For example, with an extent of 1.5 and a spawn x below 0, the coin
    /// x falls between 0.3 and 1.0.
    /// </summary>
    public void SetCoinPositionOfPlatform(Vector3 spawnPosition, float platformMaxExtentX)
    {
        Vector3 newPosition = spawnPosition;

        // check if coin should be on the left or right side of a platform
        if (spawnPosition.x < 0)
        {
            newPosition.x = Random.Range(platformMaxExtentX / 1.5f, platformMaxExtentX / 5f);
        }
        else
        {
            newPosition.x = Random.Range(-platformMaxExtentX / 5f, -platformMaxExtentX / 1.5f);
        }
        newPosition.y = spawnPosition.y + Random.Range(-0.03f, 0.03f);

        PlatformCoin.SetActive(true);
        PlatformCoin.transform.position = newPosition;
    }

    /// <summary>
    /// Deactivating all five variants first leaves only the passed one active.
    /// </summary>
    void SetNewPlatform(GameObject newPlatform)
    {
        HighAndLowPlatformsNormal.SetActive(false);
        HighAndLowPlatformsBroken.SetActive(false);
        HighAndLowPlatformsCoinMagnet.SetActive(false);
        HighAndLowPlatformsHighJump.SetActive(false);
        HighAndLowPlatformsFiveHighJump.SetActive(false);

        newPlatform.SetActive(true);
    }

    /// <summary>
    /// Runs later through Invoke, so the animator is looked up again and only changed if one still
    /// exists.
    /// </summary>
    void StartAnimator()
    {
        if (GetComponentInChildren<Animator>())
        {
            GetComponentInChildren<Animator>().speed = Random.Range(0.7f, 1f);
        }
    }

    /// <summary>
    /// Only horizontal movement is started here; vertical movement is started from Update.
    /// </summary>
    void InitNewPlatformMovement(bool horizontal)
    {
        if (horizontal)
        {
            Invoke("PlayPlatformHorizontalMovement", 0.2f);
        }
    }

    /// <summary>
    /// While the frog is at or below the platform, only the vertical-movement trigger is checked.
    /// For example, with the platform at y 10 and the frog at 8.5, the gap of 1.5 is under 2 and
    /// the tween starts. Once the frog is above, the platform may be recycled.
    /// </summary>
    void Update()
    {
        if (frogTransform == null)
        {
            return;
        }
        if (frogTransform.position.y <= transform.position.y)
        {
            if (checkToStartVerticalMovement)
            {
                if (Mathf.Abs(frogTransform.position.y - transform.position.y) < 2f)
                {
                    checkToStartVerticalMovement = false;
                    PlayPlatformVerticalMovement();
                }
            }
            return;
        }
        if (wasSetToTop)
        {
            return;
        }

        // For example, with the platform at y 3 and the frog at 7.2, the gap of 4.2 reaches the
        // 4-unit minimum, so the controller is asked to move this platform to the top.
        if (PlatformCanMoveToTop())
        {
            // set up for adding new platform
            wasSetToTop = true;

            // set up for a new hit
            wasHit = false;

            MiniGameFroggyJumpController.Instance.SetPlatformOnTop(false, gameObject);
        }
    }

    /// <summary>
    /// GameOver platforms and any object whose name contains "Tutorial" are never recycled; the
    /// others are recycled only once the frog is at least minDistanceToFrogToMoveOnTop above.
    /// </summary>
    bool PlatformCanMoveToTop()
    {
        if (PlatformType == Enums.FroggyJumpPlatformType.GameOver)
        {
            return false;
        }
        if (name.Contains("Tutorial"))
        {
            return false;
        }
        if ((frogTransform.position.y - transform.position.y) < minDistanceToFrogToMoveOnTop)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only collisions whose first contact normal has a negative y count as bounces.
    /// </summary>
    void OnCollisionEnter(Collision coll)
    {
        if (coll.contacts[0].normal.y < 0)
        {
            ActionAfterCollision(coll.contacts[0].point);
        }
    }

    /// <summary>
    /// Non-GameOver platforms report the hit height and velocity to the controller; MoveVertical
    /// always reports false instead of wasHit. The sound plays for every type, including GameOver,
    /// before the switch. Fly has no case here, so it gives no points and no effect.
    /// </summary>
    void ActionAfterCollision(Vector3 hitPoint)
    {
        if (PlatformType != Enums.FroggyJumpPlatformType.GameOver)
        {
            // reset effect for normal platform hit
            NormalBounceEffect.SetActive(false);
            BrokenEffect.SetActive(false);

            if (PlatformType == Enums.FroggyJumpPlatformType.MoveVertical)
            {
                MiniGameFroggyJumpController.Instance.InitObjectsForJumpAnimation(hitPoint.y, jumpVelocity, false);
            }
            else
            {
                MiniGameFroggyJumpController.Instance.InitObjectsForJumpAnimation(hitPoint.y, jumpVelocity, wasHit);
            }
        }

        // play sound if platform was hit
        SoundController.Instance.PlayOneShot(CloudBounceSounds[Random.Range(0, CloudBounceSounds.Length)], SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);

        switch (PlatformType)
        {
            case Enums.FroggyJumpPlatformType.Normal:
            case Enums.FroggyJumpPlatformType.FlyNormal:
            case Enums.FroggyJumpPlatformType.Wasp:
                PlayScaleTweenAnimation();
                GivePointsForPlatformHit(platformHitPoint);
                PlayBounceEffect();
                break;
            case Enums.FroggyJumpPlatformType.Broken:
            case Enums.FroggyJumpPlatformType.FlyBroken:
                HideBrokenPlatform();
                GivePointsForPlatformHit(platformHitPoint * 5);
                break;
            case Enums.FroggyJumpPlatformType.MoveHorizontalBroken:
                HideBrokenPlatform();
                GivePointsForPlatformHit(platformHitPoint * 7);
                break;
            case Enums.FroggyJumpPlatformType.MoveHorizontal:
                GivePointsForPlatformHit(platformHitPoint * 2);
                PlayBounceEffect();
                break;
            case Enums.FroggyJumpPlatformType.MoveVerticalBroken:
                HideBrokenPlatform();
                GivePointsForPlatformHit(platformHitPoint * 7);
                break;
            case Enums.FroggyJumpPlatformType.MoveVertical:
                GivePointsForPlatformHit(platformHitPoint * 2);
                PlayBounceEffect();
                break;
            case Enums.FroggyJumpPlatformType.Accelerator:
                PlayScaleTweenAnimation();
                GivePointsForPlatformHit(platformHitPoint * 4);

                // During the tutorial, hitting an accelerator whose name contains "11" ends
                // tutorial step 4.
                if (MiniGameFroggyJumpController.Instance.CurrentPlayState == MiniGameFroggyJumpController.PlayState.Tutorial)
                {
                    if (name.Contains("11"))
                    {
                        MiniGameFroggyJumpController.Instance.StopTutorialSequence(4);
                    }
                }
                break;
            case Enums.FroggyJumpPlatformType.FiveHighJumps:
                PlayScaleTweenAnimation();
                GivePointsForPlatformHit(platformHitPoint * 3);
                break;
            case Enums.FroggyJumpPlatformType.CoinMagnet:
                HideMagnetAfterHit();
                MiniGameFroggyJumpController.Instance.InitObjectsForCoinMagnetMode();
                PlayScaleTweenAnimation();
                GivePointsForPlatformHit(platformHitPoint * 2);
                break;
            case Enums.FroggyJumpPlatformType.GameOver:
                return;
        }
    }

    /// <summary>
    /// Hides only active renderers whose material name contains "Magnet", while ShowMagnet also
    /// searches inactive children.
    /// </summary>
    void HideMagnetAfterHit()
    {
        Renderer[] allRenderer = GetComponentsInChildren<Renderer>();
        foreach (Renderer currentRenderer in allRenderer)
        {
            if (currentRenderer.material.ToString().Contains("Magnet"))
            {
                currentRenderer.enabled = false;
            }
        }
    }

    void ShowMagnet()
    {
        foreach (Renderer currentRenderer in GetComponentsInChildren<Renderer>(true))
        {
            if (currentRenderer.material.ToString().Contains("Magnet"))
            {
                currentRenderer.enabled = true;
            }
        }
    }

    void PlayBounceEffect()
    {
        NormalBounceEffect.SetActive(true);
    }

    /// <summary>
    /// Scores at most once per placement, and the flag is set before the controller is told.
    /// </summary>
    void GivePointsForPlatformHit(int points)
    {
        if (wasHit)
        {
            return;
        }

        wasHit = true;
        MiniGameFroggyJumpController.Instance.IncreaseHitCounter(transform.position, points);
    }

    /// <summary>
    /// Only a GameOver platform reacts, only while checkForGameOver is set, and only to objects
    /// tagged "Player". Each entry counts at most one miss per 4-second window.
    /// </summary>
    void OnTriggerEnter(Collider coll)
    {
        if (PlatformType != Enums.FroggyJumpPlatformType.GameOver)
        {
            return;
        }
        if (checkForGameOver == false)
        {
            return;
        }
        if (coll.tag != "Player")
        {
            return;
        }

        if (hitGameOverPlatform == false)
        {
            hitGameOverPlatform = true;
            MiniGameFroggyJumpController.Instance.IncreaseMissCounter();

            StartCoroutine(ResetGameOverParam());
        }
    }

    /// <summary>
    /// The coin is unparented so the punch does not scale it, and it is reparented after 0.5 s; the
    /// Invoke delay matches the tween time.
    /// </summary>
    void PlayScaleTweenAnimation()
    {
        // detach coin so it is not scaled with the platform
        PlatformCoin.transform.parent = null;

        iTween.PunchScale(gameObject, iTween.Hash("x", 1f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f));
        Invoke("ResetCoinToPlatform", 0.5f);
    }

    void ResetCoinToPlatform()
    {
        // get coins back after punch scale
        PlatformCoin.transform.parent = transform;
    }

    /// <summary>
    /// Jumps the platform to x = 1.5 or −1.5 at random, then ping-pongs it to the other side,
    /// taking 3–7 s per leg.
    /// </summary>
    void PlayPlatformHorizontalMovement()
    {
        Vector3 newPosition = transform.position;
        float targetX;

        if (Random.Range(0, 2) == 0)
        {
            newPosition.x = -1.5f;
            targetX = 1.5f;
        }
        else
        {
            newPosition.x = 1.5f;
            targetX = -1.5f;
        }
        transform.position = newPosition;

        iTween.MoveTo(gameObject, iTween.Hash("x", targetX, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", Random.Range(3f, 7f)));
    }

    /// <summary>
    /// Ping-pongs between the current height and one unit above it, taking 2–4 s per leg.
    /// </summary>
    void PlayPlatformVerticalMovement()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", transform.position.y + 1f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong, "time", Random.Range(2f, 4f)));
    }

    /// <summary>
    /// Disables the collider so the frog cannot bounce again, shrinks the platform and plays the
    /// break effect. brokenHidden keeps it small through the next fly-mode change.
    /// </summary>
    void HideBrokenPlatform()
    {
        boxCollider.enabled = false;
        transform.localScale = smallScale;
        BrokenEffect.SetActive(true);
        brokenHidden = true;
    }

    IEnumerator ResetGameOverParam()
    {
        yield return new WaitForSeconds(4f);
        hitGameOverPlatform = false;
    }

    /// <summary>
    /// Play and Tutorial enable collisions, rendering and movement. Pause, Miss and SecondChance
    /// disable collisions and pause movement but keep the platform visible. Stop and Exit disable
    /// collisions and rendering and also hide the magnet.
    /// </summary>
    void SetPlatformDependingOnPlayState(MiniGameFroggyJumpController.PlayState playState)
    {
        switch (playState)
        {
            case MiniGameFroggyJumpController.PlayState.Play:
            case MiniGameFroggyJumpController.PlayState.Tutorial:
                checkForGameOver = true;
                boxCollider.enabled = true;
                ActivateRenderer(true);
                PauseMovingPlatforms(false);
                break;
            case MiniGameFroggyJumpController.PlayState.Pause:
            case MiniGameFroggyJumpController.PlayState.Miss:
            case MiniGameFroggyJumpController.PlayState.SecondChance:
                checkForGameOver = false;
                boxCollider.enabled = false;
                PauseMovingPlatforms(true);
                break;
            case MiniGameFroggyJumpController.PlayState.Stop:
            case MiniGameFroggyJumpController.PlayState.Exit:
                checkForGameOver = false;
                boxCollider.enabled = false;
                ActivateRenderer(false);

                if (PlatformType == Enums.FroggyJumpPlatformType.CoinMagnet)
                {
                    HideMagnetAfterHit();
                }
                break;
        }
    }

    /// <summary>
    /// GameOver platforms keep their scale. When showing again, a broken platform that was hit
    /// stays hidden.
    /// </summary>
    void ChangeVisibility(bool hidePlatform)
    {
        if (PlatformType == Enums.FroggyJumpPlatformType.GameOver)
        {
            return;
        }
        if (hidePlatform)
        {
            // Hidden by scale so it can be shown again; restoring uses the level-shrunk scale.
            transform.localScale = smallScale;
        }
        else if (!brokenHidden)
        {
            transform.localScale = levelScale;
        }
    }

    /// <summary>
    /// Toggles only the first renderer found in the hierarchy, and GameOver platforms are skipped.
    /// </summary>
    void ActivateRenderer(bool activate)
    {
        if (PlatformType == Enums.FroggyJumpPlatformType.GameOver)
        {
            return;
        }
        if (activate)
        {
            GetComponentInChildren<Renderer>().enabled = true;
        }
        else
        {
            GetComponentInChildren<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// Only moving types are paused or resumed; other types are left alone even while a punch-scale
    /// tween runs.
    /// </summary>
    void PauseMovingPlatforms(bool pause)
    {
        // pause/resume tweening
        if (PlatformType == Enums.FroggyJumpPlatformType.MoveHorizontal
            || PlatformType == Enums.FroggyJumpPlatformType.MoveHorizontalBroken
            || PlatformType == Enums.FroggyJumpPlatformType.MoveVertical
            || PlatformType == Enums.FroggyJumpPlatformType.MoveVerticalBroken)
        {
            if (pause)
            {
                iTween.Pause(gameObject);
            }
            else
            {
                iTween.Resume(gameObject);
            }
        }
    }
}
