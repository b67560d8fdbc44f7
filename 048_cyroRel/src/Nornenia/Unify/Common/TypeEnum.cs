/*
 * Data-contract enum of field value kinds, from NotSet at 0 to NON_ENCRYPTED at 37. Values 11, 13,
 * 15, 16, 29 and 31 are unused. Every member is marked EnumMember, so DataContractSerializer can
 * write each named value. An int cast from an unused number has no member and cannot be
 * serialized.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [DataContract]
    public enum TypeEnum
    {
        [EnumMember]
        NotSet = 0,

        [EnumMember]
        String = 1,

        [EnumMember]
        DateTime = 2,

        /// <summary>
        /// Decimal is 3 here but 6 in Search.ValueType, and DateTime is 2 here but 3 there, so
        /// casting a number from one enum to the other changes its meaning.
        /// </summary>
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
        // members cyroRel.Forms (003) names (DisplayContextorDDViewModel, FormFieldsFetcher, ModifyFieldViewModel, SearchFormFieldTypeEnumHelper)
        [EnumMember]
        Simple = 12,
        [EnumMember]
        User = 14,
        [EnumMember]
        Bool = 17,
        [EnumMember]
        Int = 18,
        [EnumMember]
        Collection = 19,
        [EnumMember]
        File = 20,
        // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
        [EnumMember]
        AttributeDefinition = 21,
        [EnumMember]
        BuiltIn = 22,
        [EnumMember]
        DirectID = 23,
        [EnumMember]
        Dynamic = 24,
        [EnumMember]
        EntityDirectoryID = 25,
        [EnumMember]
        RelationDefinition = 26,
        [EnumMember]
        RelationalID = 27,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
        [EnumMember]
        Binary = 28,
        [EnumMember]
        Memo = 30,
        /// <summary>
        /// Number is 32 here and 12 in Search.ValueType, and NumberArray is 33 here and 31 there,
        /// so a numeric cast does not preserve either.
        /// </summary>
        [EnumMember]
        Number = 32,
        [EnumMember]
        NumberArray = 33,
        [EnumMember]
        StringArray = 34,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchService)
        [EnumMember]
        WKH = 35,
        [EnumMember]
        ELEMENTEXTRASORT = 36,
        [EnumMember]
        NON_ENCRYPTED = 37,
    }
}
