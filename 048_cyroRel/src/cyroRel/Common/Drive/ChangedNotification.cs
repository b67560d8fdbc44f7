/*
 * Protobuf message describing one change to a drive item: the change type, the affected, parent
 * and new item URIs, and optional metadata.
 */
using ProtoBuf;

namespace cyroRel.Common.Drive;

[ProtoContract]
public class ChangedNotification
{
    [ProtoMember(1)]
    public ChangedNotificationType Type { get; set; }

    [ProtoMember(2)]
    public string? ItemUri { get; set; }

    [ProtoMember(3)]
    public string? ParentItemUri { get; set; }

    [ProtoMember(4)]
    public string? NewItemUri { get; set; }

    [ProtoMember(5)]
    public Metadata? Metadata { get; set; }
}
