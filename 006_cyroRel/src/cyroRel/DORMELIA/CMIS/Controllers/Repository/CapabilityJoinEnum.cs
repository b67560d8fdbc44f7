namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Values for join capability.
/// </summary>
public enum CapabilityJoinEnum
{
    /// <summary>
    /// Do not support JOIN.
    /// </summary>
    none,

    /// <summary>
    /// Only support INNER JOIN
    /// </summary>
    inneronly,

    /// <summary>
    /// INNER JOIN and (LEFT|RIGHT) OUTER JOIN are supported.
    /// </summary>
    innerandouter
}
