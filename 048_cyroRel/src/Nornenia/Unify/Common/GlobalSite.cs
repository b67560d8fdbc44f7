using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A global site (top folder shared by a group of owners) with its archive options.</summary>
    [ProtoContract, DataContract]
    public class GlobalSite
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public string ItemUri { get; set; }
        /// <summary>WebDavName of the site the global site is created in.</summary>
        [DataMember, ProtoMember(3)] public string Repository { get; set; }
        [DataMember, ProtoMember(4)] public HierarchyPropertiesGlobalSiteType Site { get; set; }
        [DataMember, ProtoMember(5)] public ServerSettings.ArchiveOptions Options { get; set; }
        [DataMember, ProtoMember(6)] public List<UnifyUser> Users { get; set; } = new List<UnifyUser>();
        [DataMember, ProtoMember(7)] public List<UnifyGroup> Groups { get; set; } = new List<UnifyGroup>();
        [DataMember, ProtoMember(8)] public List<Nornenia.API.UserDetails> UserDetails { get; set; } = new List<Nornenia.API.UserDetails>();
    }
}
