using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

/// <summary>
/// Values are explicit and not grouped by prefix, for example three-decimal formats at 18 to 20
/// after Text_Link at 17. Add new formats at the end with the next free number.
/// </summary>
[DataContract]
public enum CustomFormats
{
    [EnumMember]
    None = 0,
    [EnumMember]
    Number_IntegerNumber = 1,
    [EnumMember]
    Number_DecimalNumberOneDecimal = 2,
    [EnumMember]
    Number_DecimalNumberTwoDecimal = 3,
    [EnumMember]
    Number_CurrencyEuroTwoDecimal = 4,
    [EnumMember]
    Number_CurrencyDollarTwoDecimal = 5,
    [EnumMember]
    Date_Date = 6,
    [EnumMember]
    Date_Time = 7,
    [EnumMember]
    Text_Text = 8,
    [EnumMember]
    Text_Lookup = 9,
    [EnumMember]
    Text_LookupRep = 10,
    [EnumMember]
    System_Number_FileSize = 11,
    [EnumMember]
    Text_GeoPoint = 12,
    [EnumMember]
    Text_GeoArea = 13,
    [EnumMember]
    Text_EMail = 14,
    [EnumMember]
    Text_TelNumber = 15,
    [EnumMember]
    Text_GeoRaster = 16,
    [EnumMember]
    Text_Link = 17,
    [EnumMember]
    Number_DecimalNumberThreeDecimal = 18,
    [EnumMember]
    Number_CurrencyEuroThreeDecimal = 19,
    [EnumMember]
    Number_CurrencyDollarThreeDecimal = 20,
    [EnumMember]
    Number_IntegerNumberNotFormatted = 21
}
