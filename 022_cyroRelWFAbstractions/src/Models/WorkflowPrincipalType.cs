/*
 * Enum of principal kinds; Everyone is the type that FindPrincipals passes when its type argument
 * is omitted.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public enum WorkflowPrincipalType
    {
        User,
        Group,
        NamedGroup,
        Everyone
    }
}
