/*
 * Finds an extra attribute definition by name, ignoring case. FirstOrDefault returns null when
 * nothing matches or the sequence is empty.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Extensions;

public static class ExtraAttributeDefinitionExtensions
{
    public static ExtraAttributeDefinition GetByName(this IEnumerable<ExtraAttributeDefinition> attributes,
        string commonName)
    {
        return attributes.FirstOrDefault(a =>
            a.Name.Equals(commonName, StringComparison.OrdinalIgnoreCase));
    }
}
