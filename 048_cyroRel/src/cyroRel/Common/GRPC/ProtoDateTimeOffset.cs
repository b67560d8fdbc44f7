/*
 * Carries a DateTimeOffset over protobuf as a date-time and its offset, with implicit conversions
 * both ways and value equality over both fields.
 */
using System.Diagnostics;
using ProtoBuf;

namespace cyroRel.Common.GRPC;

[ProtoContract]
[DebuggerDisplay($"{{{nameof(UtcDateTime)}}} {{{nameof(Offset)}}}")]
public sealed class ProtoDateTimeOffset
{
    //--------
    [ProtoMember(1)]
    public DateTime UtcDateTime { get; set; }

    [ProtoMember(2)]
    public TimeSpan Offset { get; set; }

    //--------
    public override bool Equals(object? obj) => Equals(obj as ProtoDateTimeOffset);

    /// <summary>
    /// Both fields must match, so the same instant at different offsets compares unequal.
    /// </summary>
    public bool Equals(ProtoDateTimeOffset? other)
    {
        if (other is null) return false;

        if (!Offset.Equals(other.Offset)) return false;
        if (!UtcDateTime.Equals(other.UtcDateTime)) return false;
        return true;
    }

    public override int GetHashCode() => Offset.GetHashCode() ^ UtcDateTime.GetHashCode();

    //--------
    public static implicit operator DateTimeOffset?(ProtoDateTimeOffset? protoDateTime) => protoDateTime == null ? null : (DateTimeOffset)protoDateTime;
    public static implicit operator DateTimeOffset(ProtoDateTimeOffset protoDateTime)
    {
        return new DateTimeOffset(protoDateTime.UtcDateTime.Ticks, protoDateTime.Offset);
    }

    //--------
    public static implicit operator ProtoDateTimeOffset?(DateTimeOffset? dateTimeOffset) => dateTimeOffset == null ? null : (ProtoDateTimeOffset)dateTimeOffset.Value;
    public static implicit operator ProtoDateTimeOffset(DateTimeOffset dateTimeOffset)
    {
        // UtcDateTime gets the clock time at the offset, not UTC. The reverse conversion reads
        // those ticks with the same offset, so 10:00 at +02:00 comes back as 10:00 at +02:00.
        return new ProtoDateTimeOffset
        {
            UtcDateTime = dateTimeOffset.DateTime,
            Offset = dateTimeOffset.Offset
        };
    }
}
