namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Values for CapabilitiesType.DeleteObject Describes what a delete operation means on the given
/// repository.
/// </summary>
public enum CapabilityDeleteObjectEnum
{
    /// <summary>
    /// Delete operations are not supported.
    /// </summary>
    none,

    /// <summary>
    /// Delete operations can fail if additional conditions are met.
    /// </summary>
    limited,

    /// <summary>
    /// Delete operations work unconditionally.
    /// </summary>
    full
}
