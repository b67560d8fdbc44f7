/*
 * Request for one page of notes on an item, with optional parent, type, creator and value filters.
 * ContinueId is the paging token that matches the one in ListItemNotesResult.
 */
using System.Runtime.Serialization;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Notes;

[DataContract]
[ProtoContract]
public class ListItemNotesRequest : IPointerPagedRequest
{
    [DataMember]
    [ProtoMember(1)] 
    public string ItemUri { get; set; }

    [DataMember]
    [ProtoMember(2)] 
    public long? ParentId { get; set; }

    [DataMember]
    [ProtoMember(3)] 
    public string ContinueId { get; set; }

    [DataMember]
    [ProtoMember(4)] 
    public int? PageSize { get; set; }

    [DataMember]
    [ProtoMember(5)] 
    public string FilterOnType { get; set; }

    [DataMember]
    [ProtoMember(6)] 
    public int? FilterOnCreatorId { get; set; }

    [DataMember]
    [ProtoMember(7)] 
    public string FilterValue { get; set; }

    [DataMember]
    [ProtoMember(8)] 
    public DocListFilterOperator? FilterValueOperator { get; set; }

    /// <summary>
    /// AdvancedFilter is a public field rather than a property, but its attributes still include it
    /// in both serializers.
    /// </summary>
    [DataMember]
    [ProtoMember(9)]
    public List<DocListFilter> AdvancedFilter;

    [DataMember]
    [ProtoMember(10)]
    public bool OmitChildren { get; set; }

    public override string ToString()
    {
        // The text leaves out FilterValue, its operator, AdvancedFilter and OmitChildren.
        return $"Uri: {ItemUri}, Parent: {ParentId}, ContinueId: {ContinueId}, PageSize: {PageSize}, FilterType: {FilterOnType}, FilterCreatorId: {FilterOnCreatorId}";
    }
}
