/*
 * Normalizes DateTime and DateTimeOffset values into a DateTime whose Kind is Utc or Local.
 * SetDateTimeKind labels Unspecified values without moving the clock time, and the conversion
 * methods use it to read or label results. Nullable overloads return null for null and otherwise
 * delegate.
 */
#nullable enable
#pragma warning disable CS1591
namespace copiedFromUtils.cyroRel.Utils;
using System;

static class DateTimeExtensions
{
    public static DateTime ToUTC(this DateTime dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
    {
        switch (dateTime.Kind)
        {
            case DateTimeKind.Utc:
                return dateTime;
            case DateTimeKind.Local:
                return dateTime.ToUniversalTime();
            case DateTimeKind.Unspecified:
            default:
                // Unspecified values are read as kindForUnspecified first, so with the Local
                // default 12:00 in a UTC+2 zone becomes 10:00 UTC, while Utc leaves 12:00
                // unchanged.
                return dateTime.SetDateTimeKind(kindForUnspecified)
                               .ToUniversalTime();
        }
    }

    public static DateTime? SetDateTimeKind(this DateTime? dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
    {
        if (dateTime is null)
        {
            return null;
        }

        return dateTime.Value.SetDateTimeKind(kindForUnspecified);
    }

    public static DateTime SetDateTimeKind(this DateTime dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
    {
        if (dateTime.Kind == DateTimeKind.Unspecified)
        {
            // Rebuilding from components drops ticks below one millisecond, so 10:00:00.1234567
            // becomes 10:00:00.123.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, kindForUnspecified);
        }

        return dateTime;
    }

    public static DateTime? ToLocal(this DateTimeOffset? dateTime)
    {
        if (dateTime is null)
        {
            return null;
        }

        return dateTime.Value.ToLocal();
    }

    public static DateTime ToLocal(this DateTimeOffset dateTime)
    {
        // DateTimeOffset.DateTime always has Kind Unspecified, so the Kind is stamped afterwards,
        // as the UTC variant below does with Utc.
        return dateTime.ToLocalTime()
                       .DateTime
                       .SetDateTimeKind(DateTimeKind.Local);
    }

    public static DateTime? ToUTC(this DateTimeOffset? dateTime)
    {
        if (dateTime is null)
        {
            return null;
        }

        return dateTime.Value.ToUTC();
    }

    public static DateTime ToUTC(this DateTimeOffset dateTime)
    {
        return dateTime.ToUniversalTime()
                       .DateTime
                       .SetDateTimeKind(DateTimeKind.Utc);
    }
}

#pragma warning restore CS1591
#nullable restore
