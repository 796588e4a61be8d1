/*
 * Extension helpers for converting dates and times between zones, building query strings, and
 * formatting byte counts and durations for display.
 */
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Infrastructure.Blazor;

public static class Utilities
{
    public static DateTime ToDateTime(this DateOnly value)
    {
        return new DateTime(value.Year, value.Month, value.Day, 0, 0, 0, DateTimeKind.Unspecified);
    }

    public static DateTimeOffset ToDateTimeOffset(this DateOnly value, TimeZoneInfo timeZone)
    {
        // The offset is the one in force at midnight of that date in the given zone, so a date
        // that falls during daylight saving time gets the summer offset.
        return new DateTimeOffset(value.Year, value.Month, value.Day, 0, 0, 0,
            timeZone.GetUtcOffset(value.ToDateTime()));
    }

    public static DateTimeOffset ToDateTimeOffset(this DateTime value, TimeZoneInfo timeZone)
    {
        // Forcing Unspecified makes GetUtcOffset treat the clock value as local time in the given
        // zone, and lets the DateTimeOffset constructor accept any offset, which it rejects for
        // Utc or Local values whose kind disagrees with it.
        var dateTime = DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
        return new DateTimeOffset(dateTime, timeZone.GetUtcOffset(dateTime));
    }

    public static string ToQueryString(this DateTime dateTime)
    {
        return dateTime.ToString("o");
    }

    public static string ToQueryString(this IEnumerable<string> values, string parameterName)
    {
        // Only values are escaped, not the name: ["a b", "c"] with "tag" gives "tag=a%20b&tag=c",
        // and an empty sequence gives "".
        return string.Join("&", values.Select(value => parameterName + "=" + Uri.EscapeDataString(value)));
    }

    public static string ToQueryString(this IEnumerable<Guid> values, string parameterName)
    {
        return string.Join("&", values.Select(value => parameterName + "=" + Uri.EscapeDataString(value.ToString())));
    }

    public static string FormatFileSize(this int bytes)
    {
        string[] sizes = ["B", "KB", "MB", "GB", "TB"];
        int order = 0;
        // Integer division truncates, so 1536 becomes "1 KB", not "1.5 KB", and the "0.##" format
        // never shows decimals.
        while (bytes >= 1024 && order < sizes.Length - 1)
        {
            order++;
            bytes = bytes / 1024;
        }

        return $"{bytes:0.##} {sizes[order]}";
    }

    public static string FormatSeconds(this decimal seconds)
    {
        return FormatSeconds((double)seconds);
    }

    public static string FormatSeconds(this double seconds)
    {
        // Arms are checked in order: -1 gives "past", 0.0005 gives "500 μs", 0.25 gives "250 ms",
        // and 90 gives "1.5 m".
        return seconds switch
        {
            < 0 => "past",
            < 0.001 => $"{seconds * 1000 * 1000:0.##} μs",
            < 1 => $"{seconds * 1000:0.##} ms",
            < 60 => $"{seconds:0.##} s",
            _ => $"{seconds / 60:0.##} m"
        };
    }

    public static DateTime ToProfileTime(this DateTimeOffset value, ProfileSettings profileSettings)
    {
        // An unknown zone id throws TimeZoneNotFoundException; the returned DateTime holds the
        // profile's wall-clock time with Unspecified kind.
        var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(profileSettings.TimeZoneId);
        var profileDateTimeOffset = TimeZoneInfo.ConvertTime(value, timeZoneInfo);
        return profileDateTimeOffset.DateTime;
    }
}
