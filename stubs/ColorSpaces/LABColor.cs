// Stand-in for the LABColor colour helper (CIE L*a*b*, D65 white), written for this project's scripts.
using System;
using UnityEngine;

public struct LABColor
{
    readonly float l, a, b;

    // The colour's r, g, b are taken as sRGB; the result is CIE L*a*b* via XYZ with the D65 white point.
    public LABColor(Color color)
    {
        double r = Linear(color.r), g = Linear(color.g), bl = Linear(color.b);
        double x = (0.4124564 * r + 0.3575761 * g + 0.1804375 * bl) / 0.95047;
        double y = 0.2126729 * r + 0.7151522 * g + 0.0721750 * bl;
        double z = (0.0193339 * r + 0.1191920 * g + 0.9503041 * bl) / 1.08883;
        double fx = F(x), fy = F(y), fz = F(z);
        l = (float)(116.0 * fy - 16.0);
        a = (float)(500.0 * (fx - fy));
        b = (float)(200.0 * (fy - fz));
    }

    // CIE76 colour difference (Delta E*ab).
    public static float Distance(LABColor x, LABColor y)
    {
        float dl = x.l - y.l, da = x.a - y.a, db = x.b - y.b;
        return (float)Math.Sqrt(dl * dl + da * da + db * db);
    }

    static double Linear(float c)
    {
        double v = Math.Min(1.0, Math.Max(0.0, c));
        return v <= 0.04045 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4);
    }

    static double F(double t)
    {
        const double e = 216.0 / 24389.0, k = 24389.0 / 27.0;
        return t > e ? Math.Pow(t, 1.0 / 3.0) : (k * t + 16.0) / 116.0;
    }
}
