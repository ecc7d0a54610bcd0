/*
 * Plays the attached AudioSource on loop, fades it to silence on request, then stops it.
 * PlayOnLoop cancels any running fade. InitFadeVolumeOut starts a fade unless one is already
 * running or the volume is already zero. Awake looks up the two GUIText fields by object name.
 */
using System;
using UnityEngine;

public class LoopSourceController : MonoBehaviour
{
    public bool FadeOutVolume;

    public GUIText gui_IdleSourceStatus;
    public GUIText gui_IdleSourceVolume;

    private float startVolume;
    private float fadeTime;
    private float t;

    private void Awake()
    {
        var go = GameObject.Find("GUI_IDLE_Source_Label");
        if (go)
        {
            gui_IdleSourceStatus = go.GetComponent<GUIText>();
        }
        
        go = GameObject.Find("GUI_IDLE_Source_Volume");
        if (go)
        {
            gui_IdleSourceVolume = go.GetComponent<GUIText>();
        }
    }

    public void PlayOnLoop(float volume)
    {
        FadeOutVolume = false;

        audio.volume = volume;
        audio.loop = true;
        audio.Play();
    }

	public void InitFadeVolumeOut(float timeToFadeOut)
    {
        if (FadeOutVolume)
        {
            return;
        }

        // A source already at zero volume has nothing to fade, so it is neither faded nor stopped.
        if (Math.Abs(audio.volume) < float.Epsilon)
        {
            return;
        }

        t = 0f;
        startVolume = audio.volume;
        fadeTime = timeToFadeOut;

        FadeOutVolume = true;
    }

    private void Update()
    {
        if (FadeOutVolume)
        {
            if (t <= 1.0f)
            {
                // timeToFadeOut acts as a rate: t grows by deltaTime times it, so the fade lasts
                // about 1 / timeToFadeOut seconds, for example 0.5 s for a value of 2.
                t += Time.deltaTime * fadeTime;
                audio.volume = Mathf.Lerp(startVolume, 0f, t);
            }
            else
            {
                FadeOutVolume = false;
                audio.Stop();
                t = 0f;
            }
        }
    }
}
