/*
 * Provides protobuf-net surrogates that carry DateTime and DateTimeOffset values over gRPC as a
 * UTC instant plus extra data. ProtoDateTime adds a flag for Local values, ProtoDateTimeOffset
 * keeps the original offset, and UtcDateTimeSurrogate stores raw seconds and nanos with its own
 * range check. Each type converts implicitly both ways, normalising to UTC going in and rebuilding
 * the value coming out.
 */
using System;
using ProtoBuf;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using cyroRel.Common;
using cyroRel.Utils;

namespace cyroRel.API.GRPC
{
    // ============================================================
    // 1) Timestamp surrogate for DateTime
    //    - Stores seconds (int64) + nanos (0..999,999,999)
    //    - Optional Kind flag (otherwise UTC/Local lost)
    // ============================================================
    [ProtoContract]
    public class ProtoDateTime
    {
        [ProtoMember(1)]
        public required Timestamp UtcDateTime { get; set; }

        [ProtoMember(2)]
        public bool Local { get; set; }

        public static implicit operator DateTime(ProtoDateTime protoDateTime)
        {
            // The instant is read as UTC, and values flagged Local are turned back into this
            // machine's local time.
            var dt = DateTime.SpecifyKind(protoDateTime.UtcDateTime.ToDateTime(), DateTimeKind.Utc);
            return !protoDateTime.Local ? dt : dt.ToLocalTime();
        }

        /// <summary>
        /// Unspecified is passed as the fallback kind, so an Unspecified input stays Unspecified
        /// and FromDateTime rejects it with ArgumentException.
        /// </summary>
        public static implicit operator ProtoDateTime(DateTime dateTime)
        {
            return FromDateTime(dateTime, DateTimeKind.Unspecified);
        }

        public static ProtoDateTime FromDateTime(DateTime dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
        {
            if (dateTime.Kind == DateTimeKind.Unspecified)
                dateTime = DateTime.SpecifyKind(dateTime, kindForUnspecified);

            if (dateTime.Kind == DateTimeKind.Unspecified)
                throw new ArgumentException("DateTimeKind.Unspecified is not allowed", nameof(dateTime));

            return new ProtoDateTime()
            {
                UtcDateTime = Timestamp.FromDateTime(dateTime.ToUniversalTime()),
                Local = dateTime.Kind == DateTimeKind.Local
            };
        }
    }


    // ============================================================
    // 2) Surrogate for DateTimeOffset (UTC instant + offset)
    // ============================================================
    [ProtoContract]
    [System.Diagnostics.DebuggerDisplay("{UtcDateTime} {Offset}")]
    public class ProtoDateTimeOffset
    {
        [ProtoMember(1)]
        public required Timestamp UtcDateTime { get; set; }

        [ProtoMember(2)]
        public TimeSpan Offset { get; set; }

        public static implicit operator DateTimeOffset(ProtoDateTimeOffset protoDateTime)
        {
            // The stored instant becomes an offset-zero value, and ToOffset moves it to the saved
            // offset without changing the instant: 12:00 UTC with +02:00 reads back as
            // 14:00+02:00.
            return new DateTimeOffset(protoDateTime.UtcDateTime.ToDateTime()).ToOffset(protoDateTime.Offset);
        }

        public static implicit operator ProtoDateTimeOffset(DateTimeOffset dateTime)
        {
            return new ProtoDateTimeOffset()
            {
                UtcDateTime = Timestamp.FromDateTimeOffset(dateTime.UtcDateTime),
                Offset = dateTime.Offset
            };
        }
    }



    // ============================================================
    // 3) UtcDateTimeSurrogate
    // ============================================================
    [ProtoContract]
    public struct UtcDateTimeSurrogate
    {
        private static ILogger? _log;
        public static void SetLogger(ILogger logger) => _log = logger;
        /// <summary>
        /// Created lazily from log4net on first use unless SetLogger ran earlier; the field is
        /// static, so one logger serves every surrogate.
        /// </summary>
        public static ILogger Log => _log ??= new LogWrapper(log4net.LogManager.GetLogger("cyroRel.API.GRPC.UtcDateTimeSurrogate"));

        [ProtoMember(1)] public long Seconds { get; set; }
        [ProtoMember(2)] public int Nanos { get; set; }

        /// <summary>
        /// Unspecified input is logged and treated as Local, Local is converted to UTC, and the
        /// result goes to FromUtcDateTime, whose Utc-only check therefore passes here.
        /// </summary>
        public static implicit operator UtcDateTimeSurrogate(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Unspecified)
            {
                Log.WithWarning("DateTime {dateTime} with Kind=Unspecified encountered during serialization. Treating it as Local!").Args(dateTime).Log();

                dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
            }

            if (dateTime.Kind == DateTimeKind.Local)
            {
                var utcDateTime = dateTime.ToUniversalTime();
                Log.WithDebug("DateTime {dateTime} with Kind=Local converted to UTC {utcDateTime}").Args(dateTime, utcDateTime).Log();
                dateTime = utcDateTime;
            }

            // else -> DateTimeKind.Utc -> pass through
            return FromUtcDateTime(dateTime);
        }

        public static implicit operator DateTime(UtcDateTimeSurrogate s) => s.ToUtcDateTime();

        public DateTime ToUtcDateTime()
        {
            if (!IsNormalized(Seconds, Nanos))
                throw new InvalidOperationException($"Timestamp contains invalid values: Seconds={Seconds}; Nanos={Nanos}");
            // Nanos are divided by the nanoseconds per tick (100), so digits below one tick are
            // dropped; 500,000,000 nanos add 5,000,000 ticks.
            return DateTime.UnixEpoch.AddSeconds(Seconds).AddTicks(Nanos / Duration.NanosecondsPerTick);
        }

        /// <summary>
        /// The lower bound is the same offset subtracted in FromUtcDateTime, so it maps to
        /// DateTime's earliest second; the upper bound is the last second of year 9999, keeping
        /// AddSeconds in range.
        /// </summary>
        private static bool IsNormalized(long seconds, int nanoseconds) =>
            nanoseconds >= 0 && nanoseconds <= 999_999_999 && seconds >= -62_135_596_800L && seconds <= 253_402_300_799L;

        public static UtcDateTimeSurrogate FromUtcDateTime(DateTime utcDateTime)
        {
            if (utcDateTime.Kind != DateTimeKind.Utc)
                throw new ArgumentException("Conversion from DateTime to Timestamp requires the DateTime kind to be Utc", nameof(utcDateTime));

            // Ticks count from year 1, and subtracting the constant rebases whole seconds onto the
            // Unix epoch: DateTime.UnixEpoch gives 0, and 1.5 s later gives Seconds 1, Nanos
            // 500,000,000.
            long seconds = utcDateTime.Ticks / TimeSpan.TicksPerSecond - 62_135_596_800L;
            // The tick remainder is below 10,000,000, so multiplied by 100 it stays under
            // 1,000,000,000 and fits in an int.
            int nanoseconds = (int)(utcDateTime.Ticks % TimeSpan.TicksPerSecond) * Duration.NanosecondsPerTick;

            return new UtcDateTimeSurrogate { Seconds = seconds, Nanos = nanoseconds };
        }
    }
}
