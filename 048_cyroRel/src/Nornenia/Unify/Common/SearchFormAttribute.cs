/*
 * One field of a search form: its caption, the field it searches and that field's type, how it is
 * displayed, whether it is visible and its order. It also holds default search values, required,
 * multi-value and keyword flags, an optional boost and a lookup. Numbered protobuf and
 * DataContract members carry it inside its SearchForm.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class SearchFormAttribute
    {
        [DataMember, ProtoMember(1)] public string Caption { get; set; }
        [DataMember, ProtoMember(2)] public SearchFormAttributeType SearchFormAttributeType { get; set; }
        [DataMember, ProtoMember(3)] public string FieldCommonName { get; set; }
        [DataMember, ProtoMember(4)] public string FieldName { get; set; }
        [DataMember, ProtoMember(5)] public SearchFormFieldTypeEnum FieldType { get; set; }
        [DataMember, ProtoMember(6)] public bool IsVisible { get; set; }
        /// <summary>
        /// Position among the form's attributes; nothing in this class sorts by it.
        /// </summary>
        [DataMember, ProtoMember(7)] public int Order { get; set; }
        // one search attribute ("Name:Value", SearchAttribute's text form) per entry: 065 SearchParamConversionBase and the 003 wizard take it as a list
        [DataMember, ProtoMember(8)] public List<string> DefaultSearchAttributeString { get; set; }
        [DataMember, ProtoMember(9)] public SearchFormFieldDisplayTypeEnum DefaultDisplayType { get; set; }
        [DataMember, ProtoMember(10)] public SearchFormFieldNodeType NodeType { get; set; }
        [DataMember, ProtoMember(11)] public int LocalizationID { get; set; }
        [DataMember, ProtoMember(12)] public bool AllowMultipleValuesField { get; set; }
        [DataMember, ProtoMember(13)] public bool RequiredField { get; set; }
        /// <summary>
        /// Nullable, so an unset boost stays distinct from an explicit 0.
        /// </summary>
        [DataMember, ProtoMember(14)] public float? BoostLeafNode { get; set; }
        [DataMember, ProtoMember(15)] public bool KeywordField { get; set; }
        // 003 SearchFormAttributeWizardViewModel writes it, the Display* view models turn values into lookup search values with it
        [DataMember, ProtoMember(16)] public SearchLookupField Lookup { get; set; }

        /// <summary>
        /// Names the attribute by caption, common name, type and order, without its default values
        /// or lookup.
        /// </summary>
        public override string ToString() => $"SearchFormAttribute: Caption='{Caption.ToStringEx()}', FieldCommonName='{FieldCommonName.ToStringEx()}', Type='{SearchFormAttributeType}', Order='{Order}'";
    }
}
