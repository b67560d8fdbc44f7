using System;

using Nornenia.Unify.Common;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Specifies how a searchable field is dipslayed at the search customisation panel and how the field can be used in searching.
    /// </summary>
    public enum SearchFormFieldDisplayTypeEnum
    {
        /// <summary>
        /// undefined value
        /// </summary>
        NotSet = 0,
        
        /// <summary>
        /// should be used if the field is a text and used to search inside a context (arbitrary field)
        /// </summary>
        Contextor = 1,
        
        /// <summary>
        /// should be used if the field vlaue is a datetime field
        /// </summary>
        From = 2,
        
        /// <summary>
        /// should be used if the field vlaue is a datetime field
        /// </summary>
        To = 3,
        
        /// <summary>
        /// should be used if the field vlaue is a datetime field
        /// </summary>
        FromTo = 4,
        
        /// <summary>
        /// Values are explicit, so the gaps left by obsolete members do not shift the later
        /// numbers.
        /// </summary>
        FromToWithTime = 5,
        FromWithTime = 6,
        ToWithTime = 7,
        Equals = 8,
        EqualsWithTime = 9,
        RelativeDate = 10,
        /// <summary>
        /// Marked with error true, so any reference fails to compile; the numbers 11 to 14 stay
        /// reserved and should not be reused.
        /// </summary>
        [Obsolete("Not supported anymore!", error: true)]
        FromRelativeTo = 11,
        [Obsolete("Not supported anymore!", error: true)]
        FromRelativeToWithTime = 12,
        [Obsolete("Not supported anymore!", error: true)]
        FromToRelative = 13,
        [Obsolete("Not supported anymore!", error: true)]
        FromWithTimeToRelative = 14,
        FromRelative = 15,
        ToRelative = 16,
        Contains = 17,
        StartsWith = 18,
        EndsWith = 19,
        GeoRadius = 20,
        GeoArea = 21,
        GeoRadiusIntersect = 22,
        GeoRadiusWithin = 23,
        GeoAreaIntersect = 24,
        GeoAreaWithin = 25,
        GeoAreaPoint = 26,
        ContextorContains = 27,
    }
}
