using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Turns remaining seconds into timer texts and converts Unix timestamps and date strings.
/// </summary>
public static class TimeAddon
{
    /// <summary>
    /// The units a timer text shows, largest first. The largest unit takes the whole rest, so
    /// 90000 s as HoursMinutesSeconds reads 25:00:00.
    /// </summary>
    public enum TimeFormatOptions
    {
        MinutesSeconds,
        HoursMinutes,
        HoursMinutesSeconds,
        DaysHours,
        DaysHoursMinutes,
        DaysHoursMinutesSeconds,
    }

    private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Without units the parts are joined by colons, two digits each (3725 s as
    /// HoursMinutesSeconds gives "01:02:05"). With units each part carries its letter ("1h 2m 5s").
    /// </summary>
    public static string ConvertSecondsToTimeString(int seconds, TimeFormatOptions format, bool showUnits = false)
    {
        string name = format.ToString();
        bool days = name.Contains("Days");
        bool hours = name.Contains("Hours");
        bool minutes = name.Contains("Minutes");

        List<string> parts = new List<string>();
        int rest = seconds;

        if (days)
        {
            parts.Add(FormatPart(rest / 86400, "d", showUnits));
            rest %= 86400;
        }
        if (hours)
        {
            parts.Add(FormatPart(rest / 3600, "h", showUnits));
            rest %= 3600;
        }
        if (minutes)
        {
            parts.Add(FormatPart(rest / 60, "m", showUnits));
            rest %= 60;
        }
        if (name.EndsWith("Seconds"))
        {
            parts.Add(FormatPart(rest, "s", showUnits));
        }

        return string.Join(showUnits ? " " : ":", parts.ToArray());
    }

    private static string FormatPart(int value, string unit, bool showUnits)
    {
        return showUnits ? value + unit : value.ToString("00");
    }

    /// <summary>
    /// The Unix time (UTC seconds) that lies the given number of seconds from now.
    /// </summary>
    public static int GetUnixTimeAfterSeconds(int timeRemaining)
    {
        return (int)(DateTime.UtcNow - unixEpoch).TotalSeconds + timeRemaining;
    }

    /// <summary>
    /// The player's local time of a Unix timestamp.
    /// </summary>
    public static DateTime ConvertUnixToDateTime(int timestamp)
    {
        return unixEpoch.AddSeconds(timestamp).ToLocalTime();
    }

    public static string ConvertUnixToDateString(int unixTime, string format)
    {
        return ConvertUnixToDateTime(unixTime).ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Rewrites a date given in one pattern into another, e.g. "2020-05-31" from "yyyy-MM-dd" to
    /// "dd.MM.yyyy" gives "31.05.2020".
    /// </summary>
    public static string ConvertDateString(string date, string fromFormat, string toFormat)
    {
        return DateTime.ParseExact(date, fromFormat, CultureInfo.InvariantCulture).ToString(toFormat, CultureInfo.InvariantCulture);
    }
}
