namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Values for CapabilitiesType.CapabilityQuery describing how queries on the repository should
/// behave.
/// </summary>
public enum CapabilityQueryEnum
{
    /// <summary>
    /// Do not support CMIS Query Language and any queries will be rejected.
    /// </summary>
    none,

    /// <summary>
    /// Only queries on the metadata are allowed.
    /// </summary>
    metadataonly,

    /// <summary>
    /// Only fulltext queries are allowed.
    /// </summary>
    fulltextonly,

    /// <summary>
    /// Both exist but cannot be combined.
    /// </summary>
    bothseparate,

    /// <summary>
    /// Both exist also in combination.
    /// </summary>
    bothcombined
}
