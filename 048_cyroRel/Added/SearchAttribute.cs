// Added for the build: Nornenia.Unify.Common.SearchAttribute, an attribute of a search term (name,
// value, operator, how it is displayed), declared in no part. Only its data is written here; the
// search-term parser SearchURI calls (CreateSearchAttributes) is not recoverable from the callers, so
// SearchURI stays out of the build.
using System;
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace Nornenia.Unify.Common
{
    [DataContract]
    public class SearchAttribute
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string ValueString { get; set; }
        [DataMember] public object Value { get; set; }
        [DataMember] public ValueType ValueType { get; set; }
        [DataMember] public SearchAttributeOperator Operator { get; set; }
        [DataMember] public SearchAttributeType Type { get; set; }
        [DataMember] public SearchAttributeDisplayType DisplayType { get; set; }
        /// <summary>The attribute as written in the search term.</summary>
        [DataMember] public string DisplayForm { get; set; }
        /// <summary>The short form shown in the search box.</summary>
        [DataMember] public string DisplayFormShort { get; set; }

        public SearchAttribute() { }

        /// <summary>A plain string attribute (SearchURI's hidden attributes: SearchContext, SiteType, FormID …).</summary>
        public SearchAttribute(string name, string valueString, SearchAttributeDisplayType displayType)
        {
            Name = name;
            ValueString = valueString;
            Value = valueString;
            ValueType = ValueType.String;
            Operator = SearchAttributeOperator.Equals;
            DisplayType = displayType;
        }

        public override string ToString() => $"SearchAttribute: Name='{Name.ToStringEx()}', Operator='{Operator}', ValueString='{ValueString.ToStringEx()}', DisplayType='{DisplayType}'";
    }
}
