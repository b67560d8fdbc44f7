/*
 * Extends the base field definition with what a search form needs per field: hidden, required and
 * multiple flags, a value type, a display operator, a node type, a boost and a keyword flag.
 */
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO
{
    public class SearchFieldDefinitionDTO : FieldDefinitionBaseDTO
    {
        /// <summary>
        /// These nullable flags and BoostLeafNode are left out of the JSON when null, so unset
        /// means absent, not false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? Hidden { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? Required { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? Multiple { get; set; }
        public SearchValueTypeDTO ValueType { get; set; }
        public SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO Op { get; set; }
        /// <summary>
        /// Starts as Auto when no node type is given.
        /// </summary>
        public SearchFilterDTO.SearchFormFieldNodeTypeDTO NodeType { get; set; } = SearchFilterDTO.SearchFormFieldNodeTypeDTO.Auto;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? BoostLeafNode { get; set; }

        public bool KeywordField { get; set; }

        public override string ToString() => $"[{nameof(SearchFieldDefinitionDTO)}] " +
                                             $"{nameof(Hidden)}={Hidden}, " +
                                             $"{nameof(BoostLeafNode)}={BoostLeafNode}";
    }
}
