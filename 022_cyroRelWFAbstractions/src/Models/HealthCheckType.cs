/*
 * Enum of seven health check kinds, with Mail first and so the default.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public enum HealthCheckType
    {
        Mail,
        Db,
        Templates,
        Persistence,
        Identity,
        Search,
        ItemDomain
    }
}
