/*
 * Checks Helpers' conversion and formatting rules with fixed inputs: Unix time stamps in both
 * directions, the chance roll at its edges, price text and the three timer layouts.
 */
using System;
using System.Globalization;
using Xunit;

// The rules in Helpers that time stamps, chances, prices and the timers shown rest on.
[Collection("Engine")]
public class HelpersTests
{
    [Fact]
    public void UnixTimeStampsCountSecondsSince1970UtcAndComeBackAsLocalTime()
    {
        var time = new DateTime(2020, 5, 17, 10, 30, 15, DateTimeKind.Utc);
        int stamp = Helpers.UnixTimestampFromDateTime(time);

        // The stamp counts seconds from the epoch in UTC; converting back returns local time,
        // which is why it is compared with ToLocalTime.
        Assert.Equal(1589711415, stamp);
        Assert.Equal(time.ToLocalTime(), Helpers.TimeFromUnixTimestamp(stamp));
    }

    [Fact]
    public void TheTwoFacedDieTakesItsChanceAsAFraction()
    {
        // Repeated because the roll is random: a chance of 0 must never win and one just above 1
        // must always win, so the chance is a fraction, not a percentage.
        for (int i = 0; i < 50; i++)
        {
            Assert.False(Helpers.RollTwoFaceDiceWithChance(0f));
            Assert.True(Helpers.RollTwoFaceDiceWithChance(1.01f));
        }
    }

    [Fact]
    public void PricesShowTwoDecimals()
    {
        // The invariant culture fixes the decimal separator as a dot, whatever the machine's
        // culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("0.99", Helpers.PriceToString(0.99f));
        Assert.Equal("4.00", Helpers.PriceToString(4f));
    }

    [Fact]
    public void TimersShowHoursMinutesAndSeconds()
    {
        // 3725 seconds is 1 h 2 m 5 s. The plain form drops the seconds once there are hours, true
        // adds seconds, and a negative count shows as 0 m.
        Assert.Equal("1 h 2 m", Helpers.GetTimeStringFromSeconds(3725));
        Assert.Equal("5 m 0 s", Helpers.GetTimeStringFromSeconds(300, true));
        Assert.Equal("0 m", Helpers.GetTimeStringFromSeconds(-4));
        // The span forms cut 3725.9 down to 05 seconds; only the short form drops the leading zero
        // of the hours and leaves out an hours field when there are none.
        Assert.Equal("01:02:05", Helpers.GetTimespanStringFromSeconds(3725.9));
        Assert.Equal("14:59", Helpers.GetShortTimeSpanStringFromSeconds(899));
        Assert.Equal("1:02:05", Helpers.GetShortTimeSpanStringFromSeconds(3725));
    }
}
