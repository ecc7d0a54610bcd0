// Stand-in for the HSBColor colour helper (hue, saturation, brightness), written for this project's scripts.
using System;
using UnityEngine;

public struct HSBColor
{
    public float H, S, B, A;

    public HSBColor(float h, float s, float b, float a) { H = h; S = s; B = b; A = a; }

    public static HSBColor FromColor(Color color)
    {
        float max = Math.Max(color.r, Math.Max(color.g, color.b));
        float min = Math.Min(color.r, Math.Min(color.g, color.b));
        float delta = max - min;
        float h = 0f;
        if (delta > 0f)
        {
            if (max == color.r) h = (color.g - color.b) / delta;
            else if (max == color.g) h = 2f + (color.b - color.r) / delta;
            else h = 4f + (color.r - color.g) / delta;
            h /= 6f;
            if (h < 0f) h += 1f;
        }
        return new HSBColor(h, max > 0f ? delta / max : 0f, max, color.a);
    }

    public Color ToColor()
    {
        float s = Mathf.Clamp01(S), v = Mathf.Clamp01(B);
        float h = (H - (float)Math.Floor(H)) * 6f;
        int sector = (int)h % 6;
        float f = h - (float)Math.Floor(h);
        float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
        switch (sector)
        {
            case 0: return new Color(v, t, p, A);
            case 1: return new Color(q, v, p, A);
            case 2: return new Color(p, v, t, A);
            case 3: return new Color(p, q, v, A);
            case 4: return new Color(t, p, v, A);
            default: return new Color(v, p, q, A);
        }
    }
}
