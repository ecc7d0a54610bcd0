/*
 * Drives a flash object and thunder sounds from Update. InitLightning picks the interval range for
 * the weather strength and arms the schedule. Update shows a flash whenever the scheduled time
 * passes and hides it FlashSeconds later. StopLightning halts new flashes and hides any flash that
 * is showing.
 */
using UnityEngine;
using Random = UnityEngine.Random;

// Flashes lightning at random intervals while there is thunder, more often the stronger the
// weather, each flash followed by a thunder clap a little later.
public class Lightning2 : MonoBehaviour
{
    public GameObject LightningFlash;
    public string[] ThunderAudioClipPaths;
    public float FlashSeconds = 0.2f;

    private bool isActive;
    private float minInterval;
    private float maxInterval;
    private float nextFlashTime;
    private float flashEndTime;

    private void Update()
    {
        // The flash is hidden here, before the activity check, so a flash still ends on time after
        // StopLightning or while no flash is due.
        if (LightningFlash != null && LightningFlash.activeSelf && Time.time >= flashEndTime)
        {
            LightningFlash.SetActive(false);
        }

        if (!isActive || Time.time < nextFlashTime)
        {
            return;
        }
        Flash();
        // The next flash falls in the range InitLightning set; heavy weather, for example, waits 3
        // to 8 seconds.
        nextFlashTime = Time.time + Random.Range(minInterval, maxInterval);
    }

    public void InitLightning(CurrentWeather weather)
    {
        switch (weather.WeatherStrength)
        {
            case WeatherEnums.WeatherStrength.Heavy:
                minInterval = 3f;
                maxInterval = 8f;
                break;
            case WeatherEnums.WeatherStrength.Moderate:
                minInterval = 6f;
                maxInterval = 15f;
                break;
            default:
                minInterval = 10f;
                maxInterval = 25f;
                break;
        }
        // Only a fresh start schedules the first flash, within 0 to minInterval seconds. A
        // repeated call while active keeps the pending flash and only changes the later intervals.
        if (!isActive)
        {
            nextFlashTime = Time.time + Random.Range(0f, minInterval);
        }
        isActive = true;
    }

    public void StopLightning()
    {
        isActive = false;
        if (LightningFlash != null)
        {
            LightningFlash.SetActive(false);
        }
    }

    private void Flash()
    {
        if (LightningFlash != null)
        {
            LightningFlash.SetActive(true);
            flashEndTime = Time.time + FlashSeconds;
        }

        // The thunder comes later the further away the flash was.
        if (ThunderAudioClipPaths != null && ThunderAudioClipPaths.Length > 0 && SoundController.Instance != null)
        {
            // The integer Random.Range excludes its upper bound, so the index always names an
            // existing clip.
            SoundController.Instance.PlayOneShot(ThunderAudioClipPaths[Random.Range(0, ThunderAudioClipPaths.Length)], SoundController.SoundLayer.Environment, Random.Range(0.3f, 3f), Random.Range(0.5f, 1f));
        }
    }
}
