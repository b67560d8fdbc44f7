using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class ClientSettings
    {
        [DataMember, ProtoMember(1)] public string Language { get; set; }
        [DataMember, ProtoMember(2)] public List<OfflineItem> OfflineItems { get; set; } = new List<OfflineItem>();
        /// <summary>Folder the client showed last (003 MainViewModel.PersistLastItemUris, reopened at start).</summary>
        [DataMember, ProtoMember(3)] public string LastItemUri { get; set; }
        /// <summary>Documents the client showed last, reopened with LastItemUri.</summary>
        [DataMember, ProtoMember(4)] public string[] LastDocumentItemUris { get; set; }
    }
}
