/*
 * Makes the frog the physics body of the jumping mini game and drives its effects from the
 * controller's static events. On enable it subscribes to those events. The first time only, it
 * also loads a rainbow material and four effect prefabs, parents effect instances under the frog,
 * and adds a box collider, a kinematic rigidbody and a hidden trail. Play-state events switch the
 * rigidbody between kinematic and simulated through SetFrogPhysics, which also sets
 * FroggyJumpIsActive and so gates Update. Platform bounces arrive through OnPlatformJump and set
 * the upward velocity unless special fly mode holds the frog kinematic; the Exit state
 * unsubscribes and destroys the spawned effects.
 */
using UnityEngine;

public class MiniGameFroggyJumpObjectFrog : MonoBehaviour
{
    /// <summary>
    /// Besides holding the added rigidbody, a non-null value marks that the one-time setup in
    /// OnEnable has already run.
    /// </summary>
    private Rigidbody addedRigidbody;
    private BoxCollider addedBoxCollider;
    private TrailRenderer addedTrailRenderer;

    private Material materialRainbow;
    private GameObject specialFlyEffectResource;
    private GameObject specialFlyEffect;
    private GameObject highJumpEffectResource;
    private GameObject highJumpEffect;
    private GameObject fiveHighJumpsEffectResource;
    private GameObject fiveHighJumpsEffect;
    private GameObject coinMagnetEffectResource;
    private GameObject coinMagnetEffect;

    /// <summary>
    /// Gates Update; SetColliderAndRigidbodiesToFrog sets it false, and SetFrogPhysics then keeps
    /// it equal to "rigidbody is simulated".
    /// </summary>
    private bool froggyJumpIsActive;
    public bool FroggyJumpIsActive
    {
        get { return froggyJumpIsActive; }
        set { froggyJumpIsActive = value; }
    }

    /// <summary>
    /// While true, SetVelocity ignores platform bounces, because fly mode keeps the rigidbody
    /// kinematic.
    /// </summary>
    private bool specialFlyModeIsActive;

    private float specialFlyModeTargetHeight = 2f;
    private float specialFlyModeCurrentHeight;
    private float startHeight;

    void OnEnable()
    {
        // Subscriptions run on every enable and are balanced by OnDisable, while the loading and
        // component setup below run only once.
        MiniGameFroggyJumpController.OnChangePlayState += SetFrogObjectDependingOnPlayState;
        MiniGameFroggyJumpController.OnPlatformJump += SetVelocity;
        MiniGameFroggyJumpController.OnSpecialFlyMode += SetFrogToSpecialFlyMode;
        MiniGameFroggyJumpController.OnHighJumpMode += SetFrogToHighJumpMode;
        MiniGameFroggyJumpController.OnFiveHighJumpsMode += SetFrogToFiveHighJumpsMode;
        MiniGameFroggyJumpController.OnCoinMagnetMode += SetFrogToCoinMagnetMode;

        // On a second enable the components already exist, so returning here keeps the frog from
        // getting a second collider, rigidbody, trail and set of effects.
        if (addedRigidbody != null)
        {
            return;
        }

        materialRainbow = Resources.Load("Materials/FroggyJump_RainbowMaterial") as Material;
        specialFlyEffectResource = Resources.Load("Prefabs/MiniGames/MinigameFroggyJump_Rainbow_fx") as GameObject;
        highJumpEffectResource = Resources.Load("Prefabs/MiniGames/MinigameFroggyJump_HighJump_fx") as GameObject;
        fiveHighJumpsEffectResource = Resources.Load("Prefabs/MiniGames/MinigameFroggyJump_FiveHighJumps_fx") as GameObject;
        coinMagnetEffectResource = Resources.Load("Prefabs/MiniGames/MiniGameFroggyJump_CoinMagnet_Fx") as GameObject;

        // The three mode effects spawn one unit below the frog's pivot and then follow it as
        // children.
        Vector3 newPosition = transform.position;
        newPosition.y -= 1.0f;

        specialFlyEffect = Instantiate(specialFlyEffectResource, newPosition, Quaternion.identity) as GameObject;
        specialFlyEffect.transform.parent = transform;

        highJumpEffect = Instantiate(highJumpEffectResource, newPosition, Quaternion.identity) as GameObject;
        highJumpEffect.transform.parent = transform;

        fiveHighJumpsEffect = Instantiate(fiveHighJumpsEffectResource, newPosition, Quaternion.identity) as GameObject;
        fiveHighJumpsEffect.transform.parent = transform;

        // Starting from one unit below and adding 2 puts the coin magnet effect one unit above the
        // pivot.
        newPosition.y += 2f;
        coinMagnetEffect = Instantiate(coinMagnetEffectResource, newPosition, Quaternion.identity) as GameObject;
        coinMagnetEffect.transform.parent = transform;
        
        // This must run after the loads above, because it assigns materialRainbow to the new
        // trail.
        SetColliderAndRigidbodiesToFrog();
    }

    void OnDisable()
    {
        UnregisterDelegates();
    }

    void UnregisterDelegates()
    {
        MiniGameFroggyJumpController.OnChangePlayState -= SetFrogObjectDependingOnPlayState;
        MiniGameFroggyJumpController.OnPlatformJump -= SetVelocity;
        MiniGameFroggyJumpController.OnSpecialFlyMode -= SetFrogToSpecialFlyMode;
        MiniGameFroggyJumpController.OnHighJumpMode -= SetFrogToHighJumpMode;
        MiniGameFroggyJumpController.OnFiveHighJumpsMode -= SetFrogToFiveHighJumpsMode;
        MiniGameFroggyJumpController.OnCoinMagnetMode -= SetFrogToCoinMagnetMode;
    }

    /// <summary>
    /// Disables every collider already on the frog or its children, including those in the effect
    /// instances parented above, before adding its own box collider, so the added one is the only
    /// enabled collider. The rigidbody starts kinematic without gravity, so the frog stays put
    /// until a Play or Tutorial state calls SetFrogPhysics(false).
    /// </summary>
    void SetColliderAndRigidbodiesToFrog()
    {
        // disable all colliders due to possible playtime instantiate 
        Collider[] allCollider = GetComponentsInChildren<Collider>();
        for (int i = 0; i < allCollider.Length; i++)
        {
            allCollider[i].enabled = false;
        }

        //frog collider
        addedBoxCollider = gameObject.AddComponent<BoxCollider>();
        addedBoxCollider.size = new Vector3(0.6f, 0.15f, 1.0f);
        addedBoxCollider.center = new Vector3(0.0f, 0.05f, 0.0f);

        //add rigidbody
        addedRigidbody = gameObject.AddComponent<Rigidbody>();
        addedRigidbody.mass = 0.2f;
        addedRigidbody.isKinematic = true;
        addedRigidbody.useGravity = false;
        addedRigidbody.angularDrag = 0.0f;
        addedRigidbody.freezeRotation = true;

        //add trail
        addedTrailRenderer = gameObject.AddComponent<TrailRenderer>();
        addedTrailRenderer.startWidth = 0.5f;
        addedTrailRenderer.endWidth = 0.5f;
        addedTrailRenderer.time = 0.3f;
        addedTrailRenderer.material = materialRainbow;
        // The trail stays hidden until SetFrogToSpecialFlyMode(true) enables it.
        addedTrailRenderer.enabled = false;

        FroggyJumpIsActive = false;
    }

    /// <summary>
    /// Called on the Init state to reset visuals; it hides the trail and three effect objects but
    /// leaves specialFlyEffect as it is.
    /// </summary>
    void DeactivateEffects()
    {
        addedTrailRenderer.enabled = false;

        highJumpEffect.SetActive(false);
        fiveHighJumpsEffect.SetActive(false);
        coinMagnetEffect.SetActive(false);
    }

    /// <summary>
    /// The implicit bool checks skip effect objects that are already destroyed. The trail component
    /// is destroyed without a check.
    /// </summary>
    void DestroyEffects()
    {
        if (specialFlyEffect)
        {
            Destroy(specialFlyEffect);
        }

        Destroy(addedTrailRenderer);

        if (highJumpEffect)
        {
            Destroy(highJumpEffect);
        }
        if (fiveHighJumpsEffect)
        {
            Destroy(fiveHighJumpsEffect);
        }
        if (coinMagnetEffect)
        {
            Destroy(coinMagnetEffect);
        }
    }

    /// <summary>
    /// Does nothing unless physics is active. While rising, the collider is a trigger so the frog
    /// passes up through platforms; while falling it is solid so the frog lands. A vertical
    /// velocity of exactly 0 leaves the collider as it was.
    /// </summary>
    void Update()
    {
        if (FroggyJumpIsActive == false)
        {
            return;
        }
        if (rigidbody == null)
        {
            return;
        }
        if (rigidbody.velocity.y < 0)
        {
            if (collider.isTrigger)
            {
                collider.isTrigger = false;
            }
        }
        else if (rigidbody.velocity.y > 0)
        {
            if (collider.isTrigger == false)
            {
                collider.isTrigger = true;
            }
        }
        // Caps the fall speed. For example, a velocity of (0.2, -5, 0) becomes (0.2, -3, 0). The
        // cap is skipped while the rigidbody is kinematic.
        if (rigidbody.velocity.y < -3f)
        {
            if (addedRigidbody.isKinematic)
            {
                return;
            }
            rigidbody.velocity = new Vector3(rigidbody.velocity.x, -3f, rigidbody.velocity.z);
        }
    }

    /// <summary>
    /// Replaces the whole velocity, so any x or z speed is cleared, and nudges the frog 0.022 units
    /// toward negative x on every bounce. Bounces of velocity 7 or more do not trigger the
    /// jump-start animation.
    /// </summary>
    void SetVelocity(float velocity, bool samePlatform)
    {
        if (specialFlyModeIsActive)
        {
            return;
        }
        // A kinematic rigidbody ignores velocity, so bounces during non-play states are dropped.
        if (addedRigidbody && addedRigidbody.isKinematic)
        {
            return;
        }
        rigidbody.velocity = new Vector3(0f, velocity, 0f);

        //frog should jump to the right so decrease the x position of the frog
        transform.position = new Vector3(transform.position.x - 0.022f, transform.position.y, transform.position.z);

        if (velocity < 7f)
        {
            AnimationController.Instance.JumpStart();
        }
    }

    /// <summary>
    /// Entering fly mode shows the trail and freezes physics through PlaySpecialFlyModeAnimation;
    /// leaving it hides the trail and restores simulation.
    /// </summary>
    void SetFrogToSpecialFlyMode(bool flyModeIsActive)
    {
        if (flyModeIsActive)
        {
            // add trail
            addedTrailRenderer.enabled = true;
            PlaySpecialFlyModeAnimation();
            return;
        }

        // remove trail
        addedTrailRenderer.enabled = false;
        StopSpecialFlyModeAnimation();
    }

    /// <summary>
    /// The object is switched on before its particles are set to loop and play. Switching off only
    /// stops looping, so running particles finish their cycle and the object stays active.
    /// </summary>
    void SetFrogToHighJumpMode(bool highJumpModeIsActive)
    {
        if (highJumpModeIsActive)
        {
            highJumpEffect.SetActive(true);
            ActivateEffect(highJumpEffect);
        }
        else
        {
            DeactivateEffect(highJumpEffect);
        }
    }

    void SetFrogToFiveHighJumpsMode(bool fiveHighJumpsModeIsActive)
    {
        if (fiveHighJumpsModeIsActive)
        {
            fiveHighJumpsEffect.SetActive(true);
            ActivateEffect(fiveHighJumpsEffect);
        }
        else
        {
            DeactivateEffect(fiveHighJumpsEffect);
        }
    }

    /// <summary>
    /// Unlike the jump effects, the coin magnet effect is switched on and off directly, without
    /// particle looping.
    /// </summary>
    void SetFrogToCoinMagnetMode(bool coinMagnetModeIsActive)
    {
        if (coinMagnetModeIsActive)
        {
            coinMagnetEffect.SetActive(true);
        }
        else
        {
            coinMagnetEffect.SetActive(false);
        }
    }

    /// <summary>
    /// SetFrogPhysics(true) also sets FroggyJumpIsActive to false, so Update stops managing the
    /// collider while the frog flies.
    /// </summary>
    void PlaySpecialFlyModeAnimation()
    {
        AnimationController.Instance.JumpStart();
        SetFrogPhysics(true);
        specialFlyModeIsActive = true;
    }

    void StopSpecialFlyModeAnimation()
    {
        specialFlyModeIsActive = false;
        SetFrogPhysics(false);
    }

    /// <summary>
    /// Only clears looping; it neither stops the particles nor deactivates the object.
    /// </summary>
    void DeactivateEffect(GameObject effect)
    {
        ParticleSystem[] allParticles = effect.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < allParticles.Length; i++)
        {
            allParticles[i].loop = false;
        }
    }

    void ActivateEffect(GameObject effect)
    {
        ParticleSystem[] allParticles = effect.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < allParticles.Length; i++)
        {
            allParticles[i].loop = true;
            allParticles[i].Play();
        }
    }

    /// <summary>
    /// Play and Tutorial simulate the frog; Pause, Miss, SecondChance, Stop and Exit freeze it;
    /// Init resets the effects and starts the charge animation without changing physics.
    /// </summary>
    void SetFrogObjectDependingOnPlayState(MiniGameFroggyJumpController.PlayState playState)
    {
        switch (playState)
        {
            case MiniGameFroggyJumpController.PlayState.Play:
                SetFrogPhysics(false);
                break;
            case MiniGameFroggyJumpController.PlayState.Pause:
            case MiniGameFroggyJumpController.PlayState.Miss:
            case MiniGameFroggyJumpController.PlayState.SecondChance:
            case MiniGameFroggyJumpController.PlayState.Stop:
                SetFrogPhysics(true);
                break;
            // Unsubscribing here means later controller events no longer reach a frog whose
            // effects are destroyed. The repeat in OnDisable is harmless, because removing a
            // handler that is not subscribed does nothing in C#.
            case MiniGameFroggyJumpController.PlayState.Exit:
                SetFrogPhysics(true);
                UnregisterDelegates();
                DestroyEffects();
                break;
            case MiniGameFroggyJumpController.PlayState.Init:
                DeactivateEffects();
                FrogIk.Instance.Animator.SetBool("DoPlayFroggyJump", true);
                AnimationController.Instance.JumpCharge(true);
                break;
            case MiniGameFroggyJumpController.PlayState.Tutorial:
                SetFrogPhysics(false);
                break;
        }
    }

    /// <summary>
    /// Returns before setup has added the rigidbody. Kinematic always goes with gravity off and
    /// FroggyJumpIsActive false; simulated goes with gravity on, FroggyJumpIsActive true and no
    /// interpolation.
    /// </summary>
    void SetFrogPhysics(bool setToKinematic)
    {
        if (addedRigidbody == null)
        {
            return;
        }

        addedRigidbody.isKinematic = setToKinematic;
        addedRigidbody.useGravity = !setToKinematic;
        FroggyJumpIsActive = !setToKinematic;

        if (!setToKinematic)
        {
            addedRigidbody.interpolation = RigidbodyInterpolation.None;
        }
        else
        {
            addedRigidbody.interpolation = RigidbodyInterpolation.Extrapolate;
        }
    }

    /// <summary>
    /// Removes only the box collider, the rigidbody and this script; the trail and effect objects
    /// are not touched here.
    /// </summary>
    public void RemovePhysicComponentsAndDestroyScript()
    {
        Destroy(GetComponent<BoxCollider>());
        Destroy(GetComponent<Rigidbody>());
        Destroy(this);
    }
}
