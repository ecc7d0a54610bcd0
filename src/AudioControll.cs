/*
 * Plays a clip from Resources/Sounds as set by an AudioConfig, only while the current time of day
 * matches the config's or the config's is all. Looping configs keep one clip playing. Other
 * configs alternate between bursts of one-shots spaced by repeatOffset and random-length pauses,
 * then destroy the object. SetAudioConfig must run after Awake and before the first Update, which
 * reads the config without a null check.
 */
using UnityEngine;
public class AudioControll : MonoBehaviour {
    private AudioConfig audioConfig;
    private WeatherEnums.DayTime dayTime = WeatherEnums.DayTime.Day;
    private bool isCycle = false;
    private float startTime;
    private float repeatIntervall;
    private int repeatCycles = 0;
    private int maxRepeatCycles;
    private AudioSource audioSource;
    AudioClip clip;

    // Use this for initialization
    void Awake() {
        this.audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update() {
        if (this.dayTime == this.audioConfig.dayTime || this.audioConfig.dayTime == WeatherEnums.DayTime.all) {
            if (this.audioConfig.loop) {
                if (!this.audioSource.isPlaying) {
                    // Loads the clip only when none is assigned, so restarting a loop does not
                    // reload it.
                    if (this.audioSource.clip == null) {
                        this.clip = Resources.Load("Sounds/" + this.audioConfig.audioFileName) as AudioClip;
                        this.audioSource.clip = this.clip;
                    }
                    this.audioSource.loop = true;
                    this.audioSource.Play();
                }
                return;
            }

            if (this.isCycle) {
                if (Time.time > this.startTime + this.audioConfig.repeatOffset) {
                    // repeatCycles counts down per tick: with repeatCyclesCount 3, three ticks
                    // play sounds and the fourth starts a pause of fresh random length.
                    if (this.repeatCycles <= 0) {
                        this.isCycle = false;
                        this.repeatIntervall = Random.Range(this.audioConfig.minRepeatInterval, this.audioConfig.maxRepeatInterval);
                    } else {
                        this.PlaySound();
                        this.repeatCycles--;
                    }
                    this.startTime = Time.time;
                }
            } else {
                if (Time.time > this.startTime + this.repeatIntervall) {
                    // The first burst starts in SetAudioConfig without a decrement, so
                    // maxPlayCycles 2 gives three bursts before destruction after the next pause.
                    if (this.maxRepeatCycles <= 0) {
                        this.DestroyMySelf();
                    } else {
                        this.isCycle = true;
                        this.repeatCycles = this.audioConfig.repeatCyclesCount;
                        this.maxRepeatCycles--;
                    }
                }
            }
        }
    }

    public void SetAudioConfig(AudioConfig audioConfig) {
        this.audioConfig = audioConfig;
        this.audioSource.pitch = Random.Range(this.audioConfig.minPitch, this.audioConfig.maxPitch);
        this.repeatCycles = this.audioConfig.repeatCyclesCount;
        this.maxRepeatCycles = this.audioConfig.maxPlayCycles;

        this.audioSource.clip = this.clip;

        // Pushing startTime ahead delays the first sound by a random interval plus repeatOffset.
        this.startTime = Time.time + Random.Range(this.audioConfig.minRepeatInterval, this.audioConfig.maxRepeatInterval);
        this.isCycle = true;
    }

    void PlaySound() {
        this.clip = Resources.Load("Sounds/" + this.audioConfig.audioFileName) as AudioClip;
        this.audioSource.volume = Random.Range(this.audioConfig.minVolume, this.audioConfig.maxVolume) * AudioListener.volume;
        this.audioSource.PlayOneShot(this.clip);

        // Unloading waits half a second past the clip's length so the one-shot can finish first.
        this.Invoke("UnloadResource", this.clip.length + 0.5f);
    }

    void UnloadResource() {
        Resources.UnloadAsset(this.clip);
    }

    void DestroyMySelf() {
        Destroy(this.gameObject);
    }

    public void UpdateDayTime(WeatherEnums.DayTime dayTime) {
        this.dayTime = dayTime;
    }
}
