/*
 * Returns a provider's start-up data: the user, that user's data, the mail field view settings and
 * the service version, for DataContract and protobuf.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class InitProviderResult
    {
        [DataMember, ProtoMember(1)] public UnifyUser User { get; set; }
        [DataMember, ProtoMember(2)] public UnifyUserData UserData { get; set; }
        [DataMember, ProtoMember(3)] public List<MailFieldViewSettings> MailFields { get; set; }
        [DataMember, ProtoMember(4)] public ServiceVersion ServiceVersion { get; set; }
    }
}
