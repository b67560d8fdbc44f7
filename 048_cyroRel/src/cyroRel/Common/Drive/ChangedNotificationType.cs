using ProtoBuf;

namespace cyroRel.Common.Drive
{
    [ProtoContract]
    public enum ChangedNotificationType
    {
        /// <summary>
        /// The numbers must match the gRPC values, so don't renumber them.
        /// </summary>
        Created = 0,    // same as GRPC
        Updated = 1,    // same as GRPC
        Deleted = 2,    // same as GRPC
        Renamed = 3     // same as GRPC  --- means metadata update
    }
}
