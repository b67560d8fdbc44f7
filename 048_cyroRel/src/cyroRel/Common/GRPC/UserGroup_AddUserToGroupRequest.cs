using ProtoBuf;
using ProtoBuf.Grpc;
namespace cyroRel.Common.GRPC
{
/// <summary> Add user to group </summary>
[ProtoContract]
public class UserGroup_AddUserToGroupRequest
{
    /// <summary>
    /// The field numbers 1 and 2 are the wire contract. Renumbering them breaks compatibility with
    /// peers that are already deployed.
    /// </summary>
    [ProtoMember(1)]
    public int UserId { get; set; }

    [ProtoMember(2)]
    public int GroupId { get; set; }

}
}
