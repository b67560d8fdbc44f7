/*
 * A search form as it travels between client and service, written both by protobuf, by member
 * number, and by DataContract. It carries the form's header and the item it belongs to, its
 * attribute list and extra search parameters, and its sort, layout and result settings.
 */
using System.Runtime.Serialization;
using Nornenia.Unify.Common.Search;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class SearchForm
    {
        /// <summary>
        /// The protobuf member numbers identify each field on the wire, so changing or reusing a
        /// number breaks reading forms that were stored or sent before.
        /// </summary>
        [DataMember, ProtoMember(1)] public int ID { get; set; }
        [DataMember, ProtoMember(2)] public string Header { get; set; }
        [DataMember, ProtoMember(3)] public string ItemURI { get; set; }
        [DataMember, ProtoMember(4)] public string SearchContextForm { get; set; }
        /// <summary>
        /// DataContractSerializer runs no field initializers, so after such a round trip this list
        /// can be null; ToString guards it with ?.
        /// </summary>
        [DataMember, ProtoMember(5)] public List<SearchFormAttribute> Attributes { get; set; } = new List<SearchFormAttribute>();
        [DataMember, ProtoMember(6)] public bool IsDefaultLayout { get; set; }
        [DataMember, ProtoMember(7)] public string Layout { get; set; }
        [DataMember, ProtoMember(8)] public HierarchySiteType SiteType { get; set; }
        [DataMember, ProtoMember(9)] public List<SearchParam> AdditionalParams { get; set; } = new List<SearchParam>();
        [DataMember, ProtoMember(10)] public string SortByField { get; set; }
        [DataMember, ProtoMember(11)] public bool SortDescending { get; set; }
        [DataMember, ProtoMember(12)] public MailField SortByMailField { get; set; }
        [DataMember, ProtoMember(13)] public bool AutoBrowseToItem { get; set; }
        [DataMember, ProtoMember(14)] public int LabelWidth { get; set; }
        /// <summary>The form's result layout and result columns (065 SearchExtensions.ToCaptions, SearchService: ListViewMode and captions of a search form's results).</summary>
        [DataMember, ProtoMember(15)] public SearchFormResult Result { get; set; }

        public override string ToString() => $"SearchForm: ID='{ID}', Header='{Header.ToStringEx()}', ItemURI='{ItemURI.ToStringEx()}', Attributes='{Attributes?.Count}'";
    }
}
