namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Values for CapabilitiesType.changesState indicating to which level 'change events' are supported.
/// </summary>
public enum CapabilityChangesEnum
{
    /// <summary>
    /// 'Change events' are not supported.
    /// </summary>
    none,

    /// <summary>
    /// Only changes to the object identifier of the object to which the 'change event' applies
    /// are supported.
    /// </summary>
    objectidsonly,

    /// <summary>
    /// Changes to the objects’ properties are supported.
    /// </summary>
    properties,

    /// <summary>
    /// Changes to the objects’ properties as well as changes to the content stream are supported.
    /// </summary>
    all
}
