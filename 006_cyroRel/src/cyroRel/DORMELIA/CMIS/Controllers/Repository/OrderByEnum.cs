namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Values for CapabilitiesType.orderBy describing which orderBy properties for queries are supported.
/// </summary>
public enum OrderByEnum
{
    /// <summary>
    /// Do not support ORDER BY.
    /// </summary>
    none,

    /// <summary>
    /// Define a fixed set of sorting options common to CMIS-compliant repositories.
    /// </summary>
    common,

    /// <summary>
    /// Support the CMIS Query Language ORDER BY clause.
    /// </summary>
    custom
}
