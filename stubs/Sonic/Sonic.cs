// Stand-in for the Sonic speech pitch/speed library, written for this project's scripts: a real pitch shifter that keeps the tempo (two crossfaded delay-line taps sweeping at the pitch rate), one output frame per input frame.
using System;
using System.Collections.Generic;

public class Sonic
{
    readonly int channels;
    readonly int window;
    readonly float[][] history;
    readonly List<float> output = new List<float>();
    int writePos;
    float delay;
    float pitch = 1f;

    public Sonic(int sampleRate, int numChannels)
    {
        channels = Math.Max(1, numChannels);
        window = Math.Max(64, sampleRate / 25);
        history = new float[channels][];
        for (int c = 0; c < channels; c++) history[c] = new float[window + 4];
    }

    public void setPitch(float value)
    {
        pitch = value > 0f ? value : 1f;
    }

    // numSamples counts frames (one sample per channel, interleaved).
    public void writeFloatToStream(float[] samples, int numSamples)
    {
        int size = window + 4;
        for (int f = 0; f < numSamples; f++)
        {
            for (int c = 0; c < channels; c++) history[c][writePos] = samples[f * channels + c];
            if (pitch == 1f)
            {
                for (int c = 0; c < channels; c++) output.Add(samples[f * channels + c]);
            }
            else
            {
                float d2 = delay + window * 0.5f;
                if (d2 >= window) d2 -= window;
                float g1 = 1f - Math.Abs(2f * delay / window - 1f);
                for (int c = 0; c < channels; c++) output.Add(g1 * Tap(c, delay + 1f, size) + (1f - g1) * Tap(c, d2 + 1f, size));
                delay -= pitch - 1f;
                while (delay < 0f) delay += window;
                while (delay >= window) delay -= window;
            }
            writePos = (writePos + 1) % size;
        }
    }

    /// <summary>
    /// Counts every frame written and not yet read, since each input frame yields one output frame
    /// at once; the Sonic library holds input back until it has enough for its pitch analysis, so
    /// its count can lag behind what was written.
    /// </summary>
    public int samplesAvailable()
    {
        return output.Count / channels;
    }

    public int readFloatFromStream(ref float[] samples, int maxSamples)
    {
        int frames = Math.Min(maxSamples, samplesAvailable());
        int count = frames * channels;
        output.CopyTo(0, samples, 0, count);
        output.RemoveRange(0, count);
        return frames;
    }

    float Tap(int channel, float back, int size)
    {
        float pos = writePos - back;
        while (pos < 0f) pos += size;
        int i0 = (int)pos;
        float frac = pos - i0;
        float[] h = history[channel];
        return h[i0 % size] * (1f - frac) + h[(i0 + 1) % size] * frac;
    }
}
