// A user's data with its ServerSettings / ClientSettings parts.
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class UnifyUserData
    {
        [DataMember, ProtoMember(1)] public ServerSettings ServerSettings { get; set; }
        [DataMember, ProtoMember(2)] public ClientSettings ClientSettings { get; set; }
    }
}
