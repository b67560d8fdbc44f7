/*
 * Wraps a possibly null list as the single field of a protobuf message.
 */
using ProtoBuf;

namespace cyroRel.Common.GRPC;

[ProtoContract]
public class ListValue<T>
{
    [ProtoMember(1)]
    public List<T>? Items { get; set; }
}
