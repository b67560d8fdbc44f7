using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A user's data with its ServerSettings and ClientSettings parts.</summary>
    [ProtoContract, DataContract]
    public class UnifyUserData
    {
        [DataMember, ProtoMember(1)] public ServerSettings ServerSettings { get; set; }
        [DataMember, ProtoMember(2)] public ClientSettings ClientSettings { get; set; }
    }
}
