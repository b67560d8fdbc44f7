using System.Linq;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// The SearchOccurance enum defines the conjunctions which can be used to connect search result fields with
    /// each other.
    /// </summary>
    [DataContract]
    public enum SearchOccurance
    {
        /// <summary>
        /// This conjunction must be used to connect related fields. Related fields are scheme columns of the
        /// same search column. The additional use of MUST_NOT is recommended.
        /// </summary>
        [EnumMember]
        Must = 1,

        /// <summary>
        /// This conjunction should be used to connect unrelated fields.
        /// </summary>
        [EnumMember]
        Should = 2,

        /// <summary>
        /// This conjunction must be used to connect unrelated fields with grouped search expressions. The clause will
        /// cause all documents which match the search term of the grouped expression to be excluded from the
        /// search result.
        /// </summary>
        [EnumMember]
        MustNot = 3,

        /// <summary>
        /// Numbering starts at 1, so default(SearchOccurance), which is 0, is not a named member.
        /// </summary>
        [EnumMember]
        Filter = 4,
        [EnumMember]
        None = 0,
        // members cyroRel.Forms (003) names (ContextorLinkButtonViewModel, DisplayDateTimeViewModel, DisplayDateViewModel, DisplayRelativeDateValueViewModel, DisplayTextBoxViewModel, DuplicateDocumentsLocator, SearchQueryFormatter)
        [EnumMember]
        Include = 5,
        [EnumMember]
        Single = 8,
    };
}
