using System;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// enum defining the value type to which a value of a certain element should be converted to
    /// </summary>
    [DataContract]
    public enum ValueType
    {
        /// <summary>
        /// no type was set, hence the value should be used in the way it was sent to the client
        /// </summary>
        [EnumMember]
        NotSet = 0x00,

        /// <summary>
        /// indicates that the value should be represented as string value
        /// </summary>
        [EnumMember]
        String = 0x01,

        /// <summary>
        /// indicates that the value should be represented as relative date value
        /// </summary>
        [EnumMember]
        RelativeDate = 0x02,

        /// <summary>
        /// indicates that the value should be represented as date and time value
        /// </summary>
        [EnumMember]
        DateTime = 0x03,

        /// <summary>
        /// indicates that the value should be represented as file size value
        /// </summary>
        [EnumMember]
        FileSize = 0x04,

        /// <summary>
        /// indicates that the value should be represented as search result type
        /// </summary>
        [EnumMember]
        ItemType = 0x05,

        /// <summary>
        /// indicates that the value should be represented as a decimal number
        /// </summary>
        [EnumMember]
        Decimal = 0x06,

        /// <summary>
        /// indicates that the value should be represented as a geo point value
        /// </summary>
        [EnumMember]
        GeoPoint = 0x07,

        /// <summary>
        /// indicates that the value should be represented as a geo area value
        /// </summary>
        [EnumMember]
        GeoArea = 0x08,

        /// <summary>
        /// Use this ValueType to add a SearchResult column. For each column the user can enter a search value which
        /// will be treated like a normal string search value.
        /// Be aware that this ValueTypes triggers a different search path. The aggregated search values are no
        /// longer part of the graphical search query.
        /// Important: the "use" flag of the current element will be ignored when the element is of ValueType StringFieldOnly.
        /// If the user provides a value to the element (or the default value is set), it is always used.
        /// </summary>
        [EnumMember]
        StringFieldOnly = 0x09,

        /// <summary>
        /// Use this ValueType to add a SearchResult column. For each column the user can enter a search value which
        /// will be treated like a normal decimal/ number search value.
        /// Be aware that this ValueTypes triggers a different search path. The aggregated search values are no
        /// longer part of the graphical search query.
        /// Important: the "use" flag of the current element will be ignored when the element is of ValueType DecimalFieldOnly.
        /// If the user provides a value to the element (or the default value is set), it is always used.
        /// </summary>
        [EnumMember]
        DecimalFieldOnly = 0x0A,

        // date without time and whole number, told apart from DateTime/Decimal by 004 (Localizations.LabelForSearchOperator) and 003
        [EnumMember]
        Date = 106,

        [EnumMember]
        Number = 0x0C,
        // members cyroRel.Forms (003) names (DisplayContextorDDViewModel, SearchFormAttributeViewModel, SearchFormAttributeWizardViewModel, TokenViewModel, resultlistcontextorviewmodel)
        [EnumMember]
        NumericBetween = 13,
        [EnumMember]
        DateRange = 14,
        [EnumMember]
        StringContainer = 16,
        [EnumMember]
        SearchValueContainer = 17,
        [EnumMember]
        DecimalArray = 18,
        [EnumMember]
        StringLiteral = 19,
        [EnumMember]
        AnyOrNull = 20,
        [EnumMember]
        Geo1 = 21,
        [EnumMember]
        Geo2 = 22,
        [EnumMember]
        GeopointsByRadius = 23,
        [EnumMember]
        GeoareasByRadius = 24,
        // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
        [EnumMember]
        BuiltinStatus = 25,
        [EnumMember]
        Numeric = 26,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions, the *SearchParam helpers)
        [EnumMember]
        Boolean = 27,
        [EnumMember]
        Integer = 28,
        [EnumMember]
        Like = 29,
        [EnumMember]
        Memo = 30,
        [EnumMember]
        NumberArray = 31,
        [EnumMember]
        StringArray = 32,
        // member cyroRel.API (035) names (SearchHelper: attribute and fileHashes searches)
        [EnumMember]
        Custom = 33,
        // same numbers as SearchValueTypeDTO.Link, .IUID and .Advanced (065 DtoExtensions casts by number)
        [EnumMember]
        Link = 11,
        [EnumMember]
        IUID = 100,
        [EnumMember]
        Advanced = 101,
    }
}
