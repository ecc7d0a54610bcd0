// Stand-in for the game engine's audio (UnityEngine), written for this project's scripts.
using System;

namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    // Plays its clip as the frames pass (the game's unscaled time, as AudioSettings.dspTime): its time moves on by the pitch,
    // wraps when it loops, and a clip that doesn't loop stops at its end. GetOutputData gives the last samples played (at
    // AudioSettings.outputSampleRate, by the volume; none while muted or stopped), GetSpectrumData their spectrum: the FFT
    // (MathNet.Numerics) of twice as many samples through the window asked for, each bin the amplitude of a sine at its
    // frequency. Nothing is heard.
    public class AudioSource : Behaviour
    {
        AudioClip m_clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float pan;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public int priority = 128;
        bool m_playing;
        float m_time, m_at, m_playedFrom;

        // A new clip plays from its start.
        public AudioClip clip { get { return m_clip; } set { if (value != m_clip) m_time = 0f; m_clip = value; } }
        public float time { get { Advance(); return m_time; } set { Advance(); m_time = value; } }
        public bool isPlaying { get { Advance(); return m_playing; } }

        // Plays from the time set (the start after Stop, the clip's end or a new clip); a source that plays starts again.
        public void Play() { Advance(); if (m_playing) m_time = 0f; m_playing = true; m_playedFrom = Time.unscaledTime; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_playing = false; m_time = 0f; }
        public void Pause() { Advance(); m_playing = false; }

        void Advance()
        {
            if (m_playing && m_clip != null)
            {
                m_time += (Time.unscaledTime - m_at) * pitch;
                if (m_time >= m_clip.length && loop && m_clip.length > 0f) m_time %= m_clip.length;
                else if (m_time >= m_clip.length) { m_playing = false; m_time = 0f; }
            }
            m_at = Time.unscaledTime;
        }

        public void GetOutputData(float[] samples, int channel) { Played(samples.Length, channel).CopyTo(samples, 0); }

        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            float[] played = Played(samples.Length * 2, channel);
            var bins = new System.Numerics.Complex[played.Length];
            double gain = 0;
            for (int i = 0; i < played.Length; i++)
            {
                double w = Window(window, i, played.Length);
                gain += w;
                bins[i] = played[i] * w;
            }
            MathNet.Numerics.IntegralTransforms.Fourier.Forward(bins, MathNet.Numerics.IntegralTransforms.FourierOptions.Matlab);
            for (int k = 0; k < samples.Length; k++) samples[k] = (float)(2 * bins[k].Magnitude / gain);
        }

        // The last count samples of the channel that the source has played since its Play, oldest first.
        float[] Played(int count, int channel)
        {
            var played = new float[count];
            float now = time;
            if (!m_playing || mute || m_clip == null || m_clip.samples == 0) return played;
            float rate = AudioSettings.outputSampleRate, since = Time.unscaledTime - m_playedFrom;
            for (int i = 0; i < count; i++)
            {
                float back = (count - i) / rate;
                if (back <= since)
                    played[i] = m_clip.Sample((long)Math.Floor((now - back * pitch) * m_clip.frequency), Math.Min(channel, m_clip.channels - 1)) * volume;
            }
            return played;
        }

        // The engine's windows (FFTWindow), over n samples.
        static double Window(FFTWindow window, int i, int n)
        {
            double x = 2 * Math.PI * i / n;
            switch (window)
            {
                case FFTWindow.Triangle: return 1 - Math.Abs(2.0 * i / n - 1);
                case FFTWindow.Hamming: return 0.54 - 0.46 * Math.Cos(x);
                case FFTWindow.Hanning: return 0.5 * (1 - Math.Cos(x));
                case FFTWindow.Blackman: return 0.42 - 0.5 * Math.Cos(x) + 0.08 * Math.Cos(2 * x);
                case FFTWindow.BlackmanHarris: return 0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x);
                default: return 1;
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public static class AudioSettings
    {
        public static int outputSampleRate { get; set; } = 44100;
        public static double dspTime { get { return Time.unscaledTime; } }
    }
}
