namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Values for CapabilitiesType.renditionsState describing what kind of renditions are supported by
/// the repository.
/// </summary>
public enum CapabilityRenditionsEnum
{
    /// <summary>
    /// Do not support renditions.
    /// </summary>
    none,

    /// <summary>
    /// Support renditions for content-based rendering.
    /// </summary>
    read
}
