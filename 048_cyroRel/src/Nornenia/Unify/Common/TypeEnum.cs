using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Numbering differs from ValueType: DateTime is 2 here but 3 there. Convert between them by
    /// name, never by casting the number.
    /// </summary>
    [DataContract]
    public enum TypeEnum
    {
        [EnumMember]
        NotSet = 0,

        [EnumMember]
        String = 1,

        [EnumMember]
        DateTime = 2,

        [EnumMember]
        Decimal = 3,

        [EnumMember]
        GeoPoint = 4,

        [EnumMember]
        GeoArea = 5,

        [EnumMember]
        GeoRaster = 6,

        [EnumMember]
        StringFieldOnly = 7,

        [EnumMember]
        DecimalFieldOnly = 8,
        // 046 DocAttributes (ConvertValue): list and folder fields, converted to strings
        [EnumMember]
        List = 9,
        [EnumMember]
        Folder = 10,
    }
}
