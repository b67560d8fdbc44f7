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
        DecimalFieldOnly,
        // members cyroRel.Forms (003) names (DisplayContextorDDViewModel, SearchFormAttributeViewModel, SearchFormAttributeWizardViewModel, SearchFormFieldTypeEnumHelper, SearchFormKeywordParser)
        Text = 9,
        BigText = 10,
        Double = 12,
        Numeric = 13,
        NumericArray = 14,
        StringLitteral = 15,
        String1 = 16,
        Text1 = 17,
        Date1 = 18,
        Int1 = 19,
        Decimal1 = 20,
        GeoLoc1 = 21,
        GeoGeom1 = 22,
        Bool = 23,
        Int = 24,
        Unknown = 25,
        Collection = 26,
        File = 27,
        Number = 29,
        Loop = 30,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
        Long = 32,
        LongArray = 33,
        Memo = 34,
        StringArray = 35,

    }
}
