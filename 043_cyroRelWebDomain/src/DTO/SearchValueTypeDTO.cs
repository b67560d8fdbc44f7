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

    Advanced = 101
#pragma warning restore CS1591
}
