using System.Runtime.Serialization;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class ServerSettings
    {
        /// <summary>Archive options that apply below one global site.</summary>
        [ProtoContract, DataContract]
        public class ArchiveOptions
        {
            [DataMember, ProtoMember(1)] public string SiteItemUri { get; set; }
            /// <summary>Id of the storage scheme new documents of the site are archived with.</summary>
            [DataMember, ProtoMember(2)] public int StorageScheme { get; set; }
            /// <summary>Retention in months; null = not set, -1 = keep forever.</summary>
            [DataMember, ProtoMember(3)] public int? RetentionTimeMonth { get; set; }
        }

        [DataMember, ProtoMember(1)] public List<ArchiveOptions> GlobalSiteArchiveOptions { get; set; }

        /// <summary>Fills every property that was not sent with its default (empty lists).</summary>
        public void SetUndefinedPropertiesToDefaults()
        {
            GlobalSiteArchiveOptions ??= new List<ArchiveOptions>();
        }

        /// <summary>The archive options of the global site the item belongs to, or null.</summary>
        public ArchiveOptions ArchiveOptionFind(ItemURI itemUri)
        {
            if (itemUri == null || GlobalSiteArchiveOptions == null)
                return null;
            var siteUri = itemUri.GetSiteItemUriOriginal();
            if (string.IsNullOrEmpty(siteUri))
                return null;
            return GlobalSiteArchiveOptions.FirstOrDefault(o => siteUri.ItemURIEquals(o.SiteItemUri));
        }
    }
}
