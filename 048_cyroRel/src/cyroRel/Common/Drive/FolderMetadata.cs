/*
 * Protobuf subtype for folders that adds no fields; its ProtoInclude tag on Metadata marks a
 * serialized item as a folder.
 */
using System.Diagnostics;

using ProtoBuf;

namespace cyroRel.Common.Drive;

[ProtoContract]
[DebuggerDisplay("FolderMetadata {Name}")]
public class FolderMetadata : Metadata
{

}
