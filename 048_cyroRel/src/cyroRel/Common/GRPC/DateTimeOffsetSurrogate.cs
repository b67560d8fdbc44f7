/*
 * Lets protobuf carry a DateTimeOffset as ticks plus an offset in minutes, converting implicitly
 * both ways.
 */
using ProtoBuf;

namespace cyroRel.Common.GRPC;

[ProtoContract]
public struct DateTimeOffsetSurrogate
{
    [ProtoMember(1)]
    public long Ticks { get; set; }

    [ProtoMember(2)]
    public short OffsetMinutes { get; set; }

    public static implicit operator DateTimeOffset(DateTimeOffsetSurrogate surrogate)
    {
        return new DateTimeOffset(surrogate.Ticks, TimeSpan.FromMinutes(surrogate.OffsetMinutes));
    }

    public static implicit operator DateTimeOffsetSurrogate(DateTimeOffset value)
    {
        // Ticks are the clock time at the offset, not UTC; offsets are whole minutes, so the short
        // holds them exactly.
        return new DateTimeOffsetSurrogate
        {
            Ticks = value.Ticks,
            OffsetMinutes = (short)value.Offset.TotalMinutes
        };
    }
}
