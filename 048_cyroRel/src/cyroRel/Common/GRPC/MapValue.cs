/*
 * Wraps a possibly null dictionary as the single field of a protobuf message.
 */
using ProtoBuf;

namespace cyroRel.Common.GRPC;

[ProtoContract]
public class MapValue<Tk, Tv>
{
    [ProtoMember(1)]
    public Dictionary<Tk, Tv>? Map { get; set; }
}
