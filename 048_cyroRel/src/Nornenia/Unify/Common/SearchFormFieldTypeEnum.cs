using System;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Specifies a type of searc hform field
    /// </summary>
    public enum SearchFormFieldTypeEnum
    {
        /// <summary>
        /// undefined value
        /// </summary>
        NotSet = 0,

        /// <summary>
        /// text values supported by the given field
        /// </summary>
        String,

        /// <summary>
        /// datetime values supported by the given field
        /// </summary>
        DateTime,

        /// <summary>
        /// number values supported by the given field
        /// </summary>
        Decimal,

        /// <summary>
        /// The values follow declaration order after NotSet, so Mixed is 4; append only to keep the
        /// later numbers stable.
        /// </summary>
        Mixed,

        /// <summary>
        // geo point values
        /// </summary>
        GeoPoint,

        /// <summary>
        // geo area values
        /// </summary>
        GeoArea,

        /// <summary>
        // upper layer for search calls which are performed against the string-referenced document header field set
        /// the field set is the result of the inverted index lookup queries 
        /// </summary>
        StringFieldOnly,

        /// <summary>
        // upper layer for search calls which are performed against the decimal-referenced document header field set
        /// the field set is the result of the inverted index lookup queries 
        /// </summary>
        DecimalFieldOnly

    }
}
