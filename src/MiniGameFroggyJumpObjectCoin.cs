/*
 * Controls one collectible coin that is deactivated rather than destroyed when finished, so it can
 * be enabled again. Each enable shrinks the coin and subscribes it to the controller's play-state,
 * special-fly and coin-magnet events. A call 0.2 s later applies the current special-fly state,
 * which is also what restores the coin's visible scale. Update then compares the coin with the
 * Player-tagged object: close contact collects it, a frog far above dismisses it, and in magnet
 * mode a nearby coin first flies to the frog. Collecting or dismissing unsubscribes the events,
 * and deactivation is delayed so the hit effect has time to play.
 */
using System.Collections;
using UnityEngine;

public class MiniGameFroggyJumpObjectCoin : MonoBehaviour 
{
    public string CollectCoinAudio = null;
    public GameObject CoinHitEffect = null;
    public GameObject CoinToFrogEffect = null;

    private GameObject frog = null;
    private Vector3 smallScale = Vector3.one * 0.001f;
    private Vector3 spawnScale = Vector3.one * 0.75f;
    private Vector3 spawnLocalEulerAngles = Vector3.zero;
    /// <summary>
    /// Set after the first enable so the frog lookup runs only once for this coin.
    /// </summary>
    private bool coinIsStillInit = false;
    private bool checkDistance = false;
    private bool checkDistanceForCoinMagnetMode = false;
    private float rotationSpeed = 0f;
    private float timeForCoinToFrogTweening = 0.5f;

    #region monoBehaviour

    private void OnEnable()
    {
        checkDistance = true;
        transform.localScale = smallScale;
        spawnLocalEulerAngles = transform.localEulerAngles;
        rotationSpeed = Random.Range(250f, 350f);
        if (!coinIsStillInit) frog = GameObject.FindGameObjectWithTag("Player");

        MiniGameFroggyJumpController.OnChangePlayState += ChangeBehaviourDependingOnPlayState;
        MiniGameFroggyJumpController.OnSpecialFlyMode += SetCoinForSpecialFlyMode;
        MiniGameFroggyJumpController.OnCoinMagnetMode += SetCoinForCoinMagnetMode;

        Invoke("CheckForSpecialFlyModeAfterDelay", 0.2f);

        coinIsStillInit = true;
    }

    private void OnDisable()
    {
        MiniGameFroggyJumpController.OnChangePlayState -= ChangeBehaviourDependingOnPlayState;
        MiniGameFroggyJumpController.OnSpecialFlyMode -= SetCoinForSpecialFlyMode;
        MiniGameFroggyJumpController.OnCoinMagnetMode -= SetCoinForCoinMagnetMode;
    }

    private void OnDestroy()
    {
        UnRegisterDelegates();
    }

    #endregion

    public void DestroySpecialCoinAndEffects()
    {
        Destroy(gameObject);
    }

    //call it after 0.2 seconds delay to make sure the objects are init
    private void CheckForSpecialFlyModeAfterDelay()
    {
        SetCoinForSpecialFlyMode(MiniGameFroggyJumpController.Instance.SpecialFlyModeIsActive);
    }

    private void Update()
    {
        if(frog == null) return;

        if (checkDistance)
        {
            if(checkDistanceForCoinMagnetMode)
            {
                // Magnet mode pulls coins within 2.5 units. Starting the coroutine clears
                // checkDistance before it first yields, so later frames do not start it again.
                if(Mathf.Abs((frog.transform.position - transform.position).magnitude) < 2.5f)
                {
                    StartCoroutine(StartCoinToFrogAnimation());
                }
            }

            if (Mathf.Abs((frog.transform.position - transform.position).magnitude) < 1f)
            {
                PlayEffectDestroyCoin(true);
            }
            else if((frog.transform.position.y - this.transform.position.y) > 3f)
            {
                PlayEffectDestroyCoin(false);
            }
            else
            {
                transform.Rotate(new Vector3(0f, 0f, Time.deltaTime * rotationSpeed));
            }
        }
    }

    private IEnumerator StartCoinToFrogAnimation()
    {
        UnRegisterDelegates();

        checkDistance = false;
        checkDistanceForCoinMagnetMode = false;
        transform.localEulerAngles = spawnLocalEulerAngles;
        // Targets one unit above the frog's position at the moment the tween starts, on the coin's
        // own z; the frog's later movement is not followed.
        Vector3 targetPos = frog.transform.position;
        targetPos.y++;
        targetPos.z = transform.position.z;

        CoinToFrogEffect.SetActive(true);
        iTween.MoveTo(gameObject, iTween.Hash("position", targetPos, "easetype", iTween.EaseType.linear, "time", timeForCoinToFrogTweening));
        // Scaling down starts halfway through the flight and takes a fifth of its time: from 0.25
        // s to 0.35 s of the 0.5 s flight.
        iTween.ScaleTo(gameObject, iTween.Hash("delay", timeForCoinToFrogTweening / 2, "scale", smallScale, "easetype", iTween.EaseType.linear, "time", timeForCoinToFrogTweening / 5));
        yield return new WaitForSeconds(timeForCoinToFrogTweening);
        SoundController.Instance.PlayOneShot(CollectCoinAudio, SoundController.SoundLayer.Fx);
        // Awards the same 5 as a direct hit, at the coin's final position.
        MiniGameFroggyJumpController.Instance.IncreaseHitCounter(transform.position, 5);

        CoinToFrogEffect.SetActive(false);
        iTween.Stop(gameObject);
        transform.localScale = smallScale;
        DestroyEffectAndCoin();
    }

    private void PlayEffectDestroyCoin(bool withEffect)
    {
        UnRegisterDelegates();

        checkDistance = false;

        if (withEffect)
        {
            CoinHitEffect.SetActive(true);
            //hit coin effect
            SoundController.Instance.PlayOneShot(CollectCoinAudio, SoundController.SoundLayer.Fx);
            MiniGameFroggyJumpController.Instance.IncreaseHitCounter(transform.position, 5);
        }

        transform.localScale = smallScale;
        // The coin is shrunk at once but kept active for 2 s, so the hit effect can play before
        // deactivation.
        Invoke("DestroyEffectAndCoin", 2f);
    }

    /// <summary>
    /// Also called from OnDestroy; removing a handler that is not subscribed does nothing, so
    /// repeated calls have no extra effect.
    /// </summary>
    private void UnRegisterDelegates()
    {
        MiniGameFroggyJumpController.OnChangePlayState -= ChangeBehaviourDependingOnPlayState;
        MiniGameFroggyJumpController.OnSpecialFlyMode -= SetCoinForSpecialFlyMode;
        MiniGameFroggyJumpController.OnCoinMagnetMode -= SetCoinForCoinMagnetMode;
    }

    private void DestroyEffectAndCoin()
    {
        gameObject.SetActive(false);
        if (CoinHitEffect) CoinHitEffect.SetActive(false);
        if (CoinToFrogEffect) CoinToFrogEffect.SetActive(false);
    }

    private void ChangeBehaviourDependingOnPlayState(MiniGameFroggyJumpController.PlayState playState)
    {
        switch(playState)
        {
            case MiniGameFroggyJumpController.PlayState.Pause:
            case MiniGameFroggyJumpController.PlayState.Miss:
            case MiniGameFroggyJumpController.PlayState.SecondChance:
                // Pause, Miss and SecondChance only suspend the distance checks; Play resumes
                // them.
                checkDistance = false;
                break;
            case MiniGameFroggyJumpController.PlayState.Init:
            case MiniGameFroggyJumpController.PlayState.Stop:
            case MiniGameFroggyJumpController.PlayState.Exit:
                // Init, Stop and Exit remove the coin without a reward or effect.
                PlayEffectDestroyCoin(false);
                break;
            case MiniGameFroggyJumpController.PlayState.Play:
                checkDistance = true;
                break;
        }
    }

    private void SetCoinForSpecialFlyMode(bool specialFlyModeIsActive)
    {
        // Ordinary coins are shrunk and ignored while special fly mode is active; a coin whose
        // name contains Special is shown at spawn scale in either case.
        if(!name.Contains("Special"))
        {
            if (specialFlyModeIsActive)
            {
                checkDistance = false;
                transform.localScale = smallScale;
            }
            else
            {
                checkDistance = true;
                transform.localScale = spawnScale;
            }
        }
        else
        {
            transform.localScale = spawnScale;
        }
    }

    private void SetCoinForCoinMagnetMode(bool coinMagnetModeIsActive)
    {
        if (coinMagnetModeIsActive)
        {
            checkDistanceForCoinMagnetMode = true;
        }
        else
        {
            checkDistanceForCoinMagnetMode = false;
        }
    }
}
