namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Values for CapabilitiesType.getAcl describing which ACLs can be retrieved from the server.
/// </summary>
public enum CapabilityAclEnum
{
    /// <summary>
    /// ACLs cannot be retrieved from the server.
    /// </summary>
    none,

    /// <summary>
    /// ACLs can be retrieved from the server.
    /// </summary>
    discover,

    /// <summary>
    /// ACLs can be retrieved from the server and changed.
    /// </summary>
    manage
}
