/*
 * Turns stored boolean extra-attribute values into bool for DTOs, while values coming from DTOs
 * are returned unchanged. Text forms of true and false and the strings "1" and "0" are recognised;
 * anything else becomes null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
///     Does the conversion between the {0,1} from Unify Client and bool {true, false} for boolean extra attributes
///     values.
/// </summary>
public class ExtraAttributesBooleanConversion : IExtraAttributesFieldConversion
{
    public ValueTask<object> ConvertFromDTOValue(ExtraAttributeDefinition attributeDefinition, object value,
        CancellationToken cancellationToken = default)
    {
        return ValueTask.FromResult(value);
    }

    /// <summary>
    /// bool.TryParse accepts "True" or "false" in any casing. Failing that, only the exact strings
    /// "1" and "0" match, because constant patterns match string instances only. An int 1 therefore
    /// prints as "1", fails TryParse, misses both patterns and returns null.
    /// </summary>
    public ValueTask<object> ConvertToDTOValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition,
        object attributeValue, CancellationToken cancellationToken = default)
    {
        if (attributeValue == null)
        {
            return ValueTask.FromResult(attributeValue);
        }

        if (bool.TryParse(attributeValue.ToString(), out var boolParsed))
        {
            return ValueTask.FromResult((object)boolParsed);
        }

        switch (attributeValue)
        {
            case "1":
                return ValueTask.FromResult((object)true);
            case "0":
                return ValueTask.FromResult((object)false);
            default:
                return ValueTask.FromResult((object)null);
        }
    }

    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        // intentionally empty, not used
        return null;
    }
}
