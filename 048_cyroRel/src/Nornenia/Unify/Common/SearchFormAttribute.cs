// Added for the build: search-form and aggregation model types (SearchForm, SearchFormInfo,
// SearchFormAttribute, NamedField, ResultBuckets) that the callers use and no part declares.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using cyroRel.Utils;
using Nornenia.Unify.Common.Search;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class SearchFormInfo
    {
        [DataMember, ProtoMember(1)] public int FormID { get; set; }
        [DataMember, ProtoMember(2)] public string Header { get; set; }

        public override string ToString() => $"SearchFormInfo: FormID='{FormID}', Header='{Header.ToStringEx()}'";
    }

    [ProtoContract, DataContract]
    public class SearchFormAttribute
    {
        [DataMember, ProtoMember(1)] public string Caption { get; set; }
        [DataMember, ProtoMember(2)] public SearchFormAttributeType SearchFormAttributeType { get; set; }
        [DataMember, ProtoMember(3)] public string FieldCommonName { get; set; }
        [DataMember, ProtoMember(4)] public string FieldName { get; set; }
        [DataMember, ProtoMember(5)] public SearchFormFieldTypeEnum FieldType { get; set; }
        [DataMember, ProtoMember(6)] public bool IsVisible { get; set; }
        [DataMember, ProtoMember(7)] public int Order { get; set; }
        // one search attribute ("Name:Value", SearchAttribute's text form) per entry: 065 SearchParamConversionBase and the 003 wizard take it as a list
        [DataMember, ProtoMember(8)] public List<string> DefaultSearchAttributeString { get; set; }
        [DataMember, ProtoMember(9)] public SearchFormFieldDisplayTypeEnum DefaultDisplayType { get; set; }
        [DataMember, ProtoMember(10)] public SearchFormFieldNodeType NodeType { get; set; }
        [DataMember, ProtoMember(11)] public int LocalizationID { get; set; }
        [DataMember, ProtoMember(12)] public bool AllowMultipleValuesField { get; set; }
        [DataMember, ProtoMember(13)] public bool RequiredField { get; set; }
        [DataMember, ProtoMember(14)] public float? BoostLeafNode { get; set; }
        [DataMember, ProtoMember(15)] public bool KeywordField { get; set; }
        // 003 SearchFormAttributeWizardViewModel writes it, the Display* view models turn values into lookup search values with it
        [DataMember, ProtoMember(16)] public SearchLookupField Lookup { get; set; }

        public override string ToString() => $"SearchFormAttribute: Caption='{Caption.ToStringEx()}', FieldCommonName='{FieldCommonName.ToStringEx()}', Type='{SearchFormAttributeType}', Order='{Order}'";
    }

    [ProtoContract, DataContract]
    public class SearchForm
    {
        [DataMember, ProtoMember(1)] public int ID { get; set; }
        [DataMember, ProtoMember(2)] public string Header { get; set; }
        [DataMember, ProtoMember(3)] public string ItemURI { get; set; }
        [DataMember, ProtoMember(4)] public string SearchContextForm { get; set; }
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

namespace Nornenia.Unify.Common.Search
{
    [ProtoContract, DataContract]
    public class NamedField
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public TypeEnum FieldType { get; set; }
        [DataMember, ProtoMember(3)] public SearchNodeType NodeType { get; set; }
    }

    [ProtoContract, DataContract]
    public class Bucket
    {
        [DataMember, ProtoMember(1)] public string Value { get; set; }
        [DataMember, ProtoMember(2)] public long Count { get; set; }
    }

    [ProtoContract, DataContract]
    public class ResultBuckets
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public TypeEnum FieldType { get; set; }
        [DataMember, ProtoMember(3)] public List<Bucket> Buckets { get; set; } = new List<Bucket>();
    }
}

namespace Nornenia.Unify.Common
{
    /// <summary>A field of an element format as offered for search forms (caption, type, format).</summary>
    [ProtoContract, DataContract]
    public class ElementFormatFieldDescription
    {
        [DataMember, ProtoMember(1)] public int ElementFormatID { get; set; }
        [DataMember, ProtoMember(2)] public string ElementFormatCaption { get; set; }
        [DataMember, ProtoMember(3)] public TypeEnum FieldType { get; set; }
        [DataMember, ProtoMember(4)] public CustomFormats Format { get; set; }
        [DataMember, ProtoMember(5)] public int LocalizationID { get; set; }
    }
}
