/*
 * The two field namespaces, ip and ea, numbered 0 and 1.
 */
namespace cyroRel.Web.Domain.Helpers;

public enum FieldNamespace
{
    ip,
    ea
}
