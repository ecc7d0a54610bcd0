/*
 * Plays the shower effect in step with the sponge. It listens to Sponge's static emission event:
 * when the sponge starts emitting it starts its child particle systems, and when emission stops it
 * stops them one second later unless emission resumes first. SetShowerAnimation, called by Sponge,
 * toggles the animator's StartWash flag and plays or fades the shower sound. Instance points to
 * the most recently awakened handler.
 */
using UnityEngine;

public class SpongeParticleHandler : MonoBehaviour
{
    public static SpongeParticleHandler Instance;
    private AudioSource source;
    private ParticleSystem[] particleSystems;
    private bool isActive;
    private float deactivateIn;
    private Animator animator;
    private string showerSoundPath = "Sounds/Customizations/Shower";

    private void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();

    }

    private void Start()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    private void OnEnable()
    {
        Sponge.OnSpongeIsActive += OnSpongeIsActive;
    }

    private void OnDisable()
    {
        Sponge.OnSpongeIsActive -= OnSpongeIsActive;
    }

    private void Update()
    {
        // A deactivateIn of 0 means no stop is pending; only a positive value counts down.
        if (isActive && deactivateIn > 0)
        {
            deactivateIn -= Time.deltaTime;

            if (deactivateIn <= 0)
            {
                isActive = false;
                StopParticleSystems();
            }
        }
    }

    /// <summary>
    /// true starts the systems if needed and cancels any pending stop; false while active arms a
    /// 1-second countdown. For example, false then true within 0.5 s keeps the systems running.
    /// </summary>
    private void OnSpongeIsActive(bool spongeIsActive)
    {
        if (spongeIsActive && !isActive)
        {
            isActive = true;
            StartParticleSystems();
        }

        if (spongeIsActive)
        {
            deactivateIn = 0f;
        }

        if (!spongeIsActive && isActive)
        {
            deactivateIn = 1f;
        }
    }

    private void StartParticleSystems()
    {
        CancelInvoke("StopParticleSystems");

        for (int i = 0; i < particleSystems.Length; i++)
        {
            // Systems whose names start with "Tap_" are not started here, but StopParticleSystems
            // stops them along with the rest.
            if (!particleSystems[i].name.StartsWith("Tap_"))
            {
                particleSystems[i].Play();
            }
        }
    }

    private void StopParticleSystems()
    {
        CancelInvoke("StartParticleSystems");

        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }
    }

    public void SetShowerAnimation(bool isEnabled)
    {
        if (animator != null)
            animator.SetBool("StartWash", isEnabled);

        if (isEnabled)
            source = SoundController.Instance.Play(showerSoundPath);
        else
        {
            // Fades the sound out over 1 and drops the reference, so a second disable call does
            // nothing.
            if (source != null) SoundController.Instance.FadeSoundOut(source, 1);
            source = null;
        }
    }
}
