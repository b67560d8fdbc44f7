/*
 * Protobuf contract for file metadata that adds length and a content ETag to the shared Metadata
 * fields.
 */
using System.Diagnostics;

using ProtoBuf;

namespace cyroRel.Common.Drive;

[ProtoContract]
[DebuggerDisplay("FileMetadata {Name}")]
public class FileMetadata : Metadata
{
    [ProtoMember(1)]
    public long? Length { get; set; }

    [ProtoMember(2)]
    public string? ContentETag { get; set; }
}
