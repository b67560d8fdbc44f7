namespace cyroRel.Web.Domain.DTO;

// ReSharper disable once InconsistentNaming
public enum SearchValueTypeDTO
{
#pragma warning disable CS1591
    /// <summary>
    /// Numbered 0 to 11, then IUID=100 and Advanced=101, fixed apart from the rest.
    /// </summary>
    None,

    String,

    RelativeDate,

    DateTime,

    FileSize,

    ItemType,

    Decimal,

    GeoPoint,

    GeoArea,

    StringFieldOnly,

    DecimalFieldOnly,

    Link,

    IUID = 100,

    Advanced = 101,

    // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions, SearchParamConversion)
    // a name 048 Search.ValueType also has carries its number there (065 DtoExtensions casts by number); the others are unused in ValueType
    Unknown = 102,
    Text = 103,
    Checkbox = 104,
    CheckboxList = 105,
    Date = 106,
    FileSizeInKb = 107,
    MultiRadioboxList = 108,
    Person = 109,
    RelationalID = 110,
    Textarea = 111,
    Boolean = 27,
    GeoDistance = 113,
    GeoPolygon = 114,
    Integer = 28,
    Like = 29,
    Long = 117,
    Memo = 30,
    Number = 12,
    NumberArray = 31,
    RegEx = 121,
    StringArray = 32,
    StringList = 123,
    // member cyroRel.Web.EnterpriseServices (065) names (SearchQueryConversion: the $SEARCHTEXT$ filter)
    Value = 124,
#pragma warning restore CS1591
}
