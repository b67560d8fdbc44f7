/*
 * Normalizes DateTime and DateTimeOffset values to local or UTC DateTime values with a definite
 * Kind. Each nullable overload passes null through and otherwise hands off to its non-nullable
 * counterpart. The DateTime conversions switch on Kind, and an Unspecified value is first stamped
 * by SetDateTimeKind with the caller's chosen kind, which defaults to Local. The DateTimeOffset
 * conversions take the shifted DateTime, whose Kind is Unspecified, and stamp it through the same
 * helper.
 */
#nullable enable
using System;

namespace cyroRel.Utils
{
    public static class DateTimeExtensions
    {
        public static DateTime? ToLocal(this DateTime? dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
        {
            if (dateTime is null)
            {
                return null;
            }

            return ToLocal(dateTime.Value, kindForUnspecified);
        }

        public static DateTime ToLocal(this DateTime dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
        {
            // Local values come back unchanged. An Unspecified value is assumed to be in
            // kindForUnspecified before converting, so with the default Local it is also returned
            // as is, apart from the tick truncation done by SetDateTimeKind.
            switch (dateTime.Kind)
            {
                case DateTimeKind.Utc:
                    return dateTime.ToLocalTime();
                case DateTimeKind.Local:
                    return dateTime;
                case DateTimeKind.Unspecified:
                default:
                    return dateTime.SetDateTimeKind(kindForUnspecified).ToLocalTime();
            }
        }

        public static DateTime? ToUTC(this DateTime? dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
        {
            if (dateTime is null)
            {
                return null;
            }

            return ToUTC(dateTime.Value, kindForUnspecified);
        }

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
                    return dateTime.SetDateTimeKind(kindForUnspecified).ToUniversalTime();
            }
        }

        public static DateTime? SetDateTimeKind(this DateTime? dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
        {
            if (dateTime is null)
            {
                return dateTime;
            }

            return SetDateTimeKind(dateTime.Value, kindForUnspecified);
        }

        public static DateTime SetDateTimeKind(this DateTime dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
        {
            // Only Unspecified values are rebuilt, and rebuilding from components keeps
            // millisecond precision only, so 12:00:00.1234567 becomes 12:00:00.123. Values already
            // marked Utc or Local keep their kind even when a different kindForUnspecified is
            // passed.
            if (dateTime.Kind == DateTimeKind.Unspecified)
            {
                return new DateTime(
                    dateTime.Year,
                    dateTime.Month,
                    dateTime.Day,
                    dateTime.Hour,
                    dateTime.Minute,
                    dateTime.Second,
                    dateTime.Millisecond,
                    kindForUnspecified);
            }

            return dateTime;
        }

        public static DateTime? ToLocal(this DateTimeOffset? dateTime)
        {
            if (dateTime is null)
            {
                return null;
            }

            return ToLocal(dateTime.Value);
        }

        public static DateTime ToLocal(this DateTimeOffset dateTime)
        {
            // The default Local kind is applied here, so the result is marked Local and truncated
            // to milliseconds.
            return dateTime.ToLocalTime().DateTime.SetDateTimeKind();
        }

        public static DateTime? ToUTC(this DateTimeOffset? dateTime)
        {
            if (dateTime is null)
            {
                return null;
            }

            return ToUTC(dateTime.Value);
        }

        public static DateTime ToUTC(this DateTimeOffset dateTime)
        {
            return dateTime.ToUniversalTime().DateTime.SetDateTimeKind(DateTimeKind.Utc);
        }
    }
}
