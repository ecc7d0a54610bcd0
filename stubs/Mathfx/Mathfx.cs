// Stand-in for the Mathfx interpolation helpers, written for this project's scripts.
using System;

public static class Mathfx
{
    // Eases in along a quarter cosine: slow start, full speed at the end.
    public static float Coserp(float start, float end, float value)
    {
        float t = 1f - (float)Math.Cos(Clamp01(value) * Math.PI * 0.5);
        return start + (end - start) * t;
    }

    // Springy interpolation: overshoots the end, swings back and settles exactly on it at value 1.
    public static float Berp(float start, float end, float value)
    {
        float t = Clamp01(value);
        float k = 1f - t;
        t = 1f - (float)Math.Cos(t * Math.PI * 2.5) * k * k;
        return start + (end - start) * t;
    }

    // Maps value linearly from the range [fromLow, fromHigh] onto [toLow, toHigh], without clamping.
    public static float map(float value, float fromLow, float fromHigh, float toLow, float toHigh)
    {
        if (fromHigh == fromLow) return toLow;
        return toLow + (value - fromLow) * (toHigh - toLow) / (fromHigh - fromLow);
    }

    static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
}
