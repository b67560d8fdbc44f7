using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// The SearchOperator enum defines the operators which are available for use within search queries.
    /// </summary>
    [DataContract]
    public enum SearchOperator
    {
        /// <summary>
        /// Use this operator for general queries.
        /// </summary>
        [EnumMember]
        Equal = 1,

        /// <summary>
        /// Use this operator to search for multiple words within a search criteria. It will NOT split search words
        /// by spaces or other delimiters.
        /// </summary>
        [EnumMember]
        Like = 2,

        /// <summary>
        /// Use this operator for greater queries.
        /// </summary>
        [EnumMember]
        Greater = 3,

        /// <summary>
        /// Use this operator for greater-or-equal queries.
        /// </summary>
        [EnumMember]
        GreaterOrEqual = 4,

        /// <summary>
        /// Use this operator for less queries.
        /// </summary>
        [EnumMember]
        Less = 5,

        /// <summary>
        /// Use this operator for less-or-equal queries.
        /// </summary>
        [EnumMember]
        LessOrEqual = 6,

        /// <summary>
        /// Use this operator when the search result should belong to a list of values of the same data type.
        /// </summary>
        [EnumMember]
        In = 7,

        /// <summary>
        /// Use this operator when the search result should belong between two values of the same data type.
        /// </summary>
        [EnumMember]
        Between = 8,

        /// <summary>
        /// Use this operator to search for a geographical location inside a give geographical area.
        /// operator only available for Elasticsearch server
        /// </summary>
        [EnumMember]
        GeoWithin = 9,

        /// <summary>
        /// Use this operator to search for a geographical location inside a give geographical area (intersection query).
        /// operator only available for Elasticsearch server
        /// </summary>
        [EnumMember]
        GeoIntersect = 0xa,

        /// <summary>
        /// Use this search operator when the a match is only found at the beginning of a search result value.<br />
        /// The client should use this searchoperator to create a match_phrase_prefix query<br />
        /// This value is optimized to provide a fast answer - e.g. to create a search as you type query
        /// </summary>
        [EnumMember]
        SearchAsYouTypeStartsWith = 0xb,

        /// <summary>
        /// Use this search operator when the a the searchvalue after expansion should be found in the value.
        /// The client should use this searchoperator to create a match_phrase query<br />
        /// This value is optimized to provide a fast answer - e.g. to create a search as you type query
        /// </summary>
        [EnumMember]
        SearchAsYouTypeContains = 0xc,

        /// <summary>
        /// Use this searchOperator to search for empty values
        /// </summary>
        [EnumMember]
        Empty = 0xd,

        /// <summary>
        /// Use this operator to search for more than one keyword within a search criteria. It will split search words
        /// by spaces and other delimiters. Search will only return results where all search words are found in the given
        /// search column.
        /// </summary>
        [EnumMember]
        LikeKeyword = 0xe,

        /// <summary>
        /// Use this SearchOperator when a new condition group is started. Be aware that the next SearchOperator pair has to be the SearchOperator.GroupEnd, otherwise
        /// the group will be ignored.
        /// </summary>
        [EnumMember]
        GroupBegin = 100,

        /// <summary>
        /// Use this SearchOperator to end a condition group. Be aware that a group starter (SearchOperator.GroupBegin) has to be set before, otherwise this will be ignored
        /// </summary>
        [EnumMember]
        GroupEnd = 101,

        /// <summary>
        /// Use this operator for when values are typed within a search form.
        /// </summary>
        [EnumMember]
        SearchAsYouTypeEqual = 15,

        /// <summary>
        /// Use this operator when the search result should belong to a list of values, where each value was typed
        /// within the search form, eg. each "," causes the client to start a new search value.
        /// </summary>
        [EnumMember]
        SearchAsYouTypeIn = 16,

        /// <summary>
        /// <b>Only available for super-administrators and administrators.</b><br />
        /// Use this operator to search for documents/folders matching a custom DSL expression.
        /// </summary>
        [EnumMember]
        Script = 20,
        [EnumMember]
        None = 0,
        // members cyroRel.Forms (003) names (DisplayContextorDDViewModel, DisplayDateViewModel, DisplayTextBoxViewModel, DisplayViewModelBase.NonGeneric, SearchFormAttributeViewModel, SearchFormAttributeWizardViewModel, SearchQueryFormatter)
        [EnumMember]
        Contains = 103,
        [EnumMember]
        GreaterThanEqualTo_LessThanEqualTo = 105,
        [EnumMember]
        SelectPresets = 110,
        [EnumMember]
        Is = 111,
        [EnumMember]
        Keyword = 112,
        [EnumMember]
        IsNot = 113,
        [EnumMember]
        GreaterThanOrEqualMonth = 120,
        [EnumMember]
        TextContains = 121,
        [EnumMember]
        SundayBefore = 123,
        [EnumMember]
        MondayBefore = 124,
        [EnumMember]
        PreviousFridayUtil3PM = 125,
        [EnumMember]
        TextEqualAny = 126,
        [EnumMember]
        RealIntersect = 127,
        [EnumMember]
        Exists = 128,
        [EnumMember]
        FullText = 129,
        [EnumMember]
        PageQuery = 130,
        [EnumMember]
        PreviousWeekdayUntil = 131,
        [EnumMember]
        VectorSearch = 132,
        [EnumMember]
        LessThanTime = 134,
        [EnumMember]
        GreaterThanTime = 135,
        [EnumMember]
        Search = 136,
        [EnumMember]
        EntityJson = 137,
        [EnumMember]
        InCircleStrict = 138,
        [EnumMember]
        InBox = 139,
        [EnumMember]
        IntersectsCircle = 140,
        [EnumMember]
        IntersectsBox = 141,
        [EnumMember]
        DistanceMaximum = 142,
        [EnumMember]
        Overlaps = 143,
        // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions, SearchParamConversion)
        [EnumMember]
        BooleanOperatorAnd = 144,
        [EnumMember]
        DefinableRelation = 145,
        [EnumMember]
        NumericOperatorGreaterOrEquals = 146,
        [EnumMember]
        NumericOperatorLessOrEquals = 147,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions, StringSearchParam)
        [EnumMember]
        KeywordWildcard = 148,
        [EnumMember]
        NotContains = 149,
        [EnumMember]
        NotEquals = 150,
        [EnumMember]
        NotIn = 151,
        [EnumMember]
        Wildcard = 152,
        // member cyroRel.Web.EnterpriseServices (065) names (SearchQueryConversion)
        [EnumMember]
        CustomAdvanced = 153,
    }
}
