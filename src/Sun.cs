/*
 * Computes sunrise and sunset for a date and a latitude and longitude in its constructor and
 * stores them in the two public fields. When the formula has no solution, it fills both fields
 * from the current clock, shifted by a year.
 */
using System;

public class Sun
{
    public DateTime Sunrise;
    public DateTime Sunset;

    public Sun(double Latitude, double Longtitude, int year, int month, int day)
    {
        float PI = 3.1415927f;
        float RAD = PI / 180f;
        // MINUTA is the reciprocal of RAD, so multiplying by it turns radians into degrees.
        float MINUTA = 1 / RAD;
        double lat = Latitude;
        double lng = Longtitude;
        int zone = 0;
        
        DateTime time = DateTime.Now;
        int mn = month;
        int dn = day;

        lat = RAD * lat;

        // Integer arithmetic truncates at each division, e.g. month 1 day 1 gives 1 and month 3
        // day 1 gives 60.
        int doy = 275 * mn / 9 - 2 * ((mn + 9) / 12) + dn - 30;
        double ecliptic = (4.8771 + 0.0172 * (doy + 0.5 - lng / 360));
        double d1 = 0.03342 * Math.Sin(ecliptic + 1.345);
        double earthtilt = MINUTA * (Math.Atan(Math.Tan(ecliptic + d1)) - Math.Atan(0.9175 * Math.Tan(ecliptic + d1)) - d1);
        double earthorbit = 0.3978 * Math.Sin(ecliptic + d1);
        double sqrtD = Math.Sqrt(1 - earthorbit * earthorbit);
        double d3 = (earthorbit * Math.Sin(lat) + 0.0145) / (Math.Cos(lat) * sqrtD);

        // The square root below needs d3 between -1 and 1, and outside that range no times come
        // from the formula.
        if (Math.Abs(d3) <= 1)
        {
            double d4 = MINUTA * Math.Atan(d3 / Math.Sqrt(1 - d3 * d3));
            double saariname = 6 - zone - (lng + earthtilt + d4) / 15;
            // The cast truncates, e.g. 6.75 gives hour 6 and minute 45, and a negative hour or
            // minute is clamped to 0.
            int h3 = ((int)saariname) % 24;
            int m3 = ((int)((saariname - h3) * 60)) % 60;
            if (h3 < 0)
                h3 = 0;
            if (m3 < 0)
                m3 = 0;
            Sunrise = new DateTime(year, month, day, h3, m3, 0);

            double saarinamel = 18 - zone - (lng + earthtilt - d4) / 15;
            int h4 = ((int)saarinamel) % 24;
            int m4 = ((int)((saarinamel - h4) * 60)) % 60;
            Sunset = new DateTime(year, month, day, h4, m4, 0);
        }
        else
        {
            if (d3 > 1)
            {
                // Here the date arguments are unused: sunrise lands a year before now and sunset a
                // year after, so the current time falls between them.
                Sunset = new DateTime(time.Year, time.Month, time.Day, time.Hour, 30, time.Second).AddYears(1);
                Sunrise = new DateTime(time.Year, time.Month, time.Day, time.Hour, 29, time.Second).AddYears(-1);
            }
            if (d3 < -1)
            {
                // Both times lie a year ahead, so the current time is before sunrise.
                Sunrise = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second).AddYears(1);
                Sunset = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second).AddYears(1);
            }
        }
    }

}
