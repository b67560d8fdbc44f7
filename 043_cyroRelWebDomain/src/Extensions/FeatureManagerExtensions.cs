/*
 * Adds feature toggle checks by enum value, either for a single toggle or for an array combined
 * with And or Or. Both overloads pass the toggle's enum name to the feature manager.
 */
using System;
using System.Threading.Tasks;
using cyroRel.Web.Domain.ConfigDTO;
using Microsoft.FeatureManagement;

namespace cyroRel.Web.Domain.Extensions;

public static class FeatureManagerExtensions
{
    public static async Task<bool> IsEnabledAsync(
        this IFeatureManager featureManager, 
        FeatureToggle[] features, 
        LogicalOperator op = LogicalOperator.Or)
    {
        ArgumentNullException.ThrowIfNull(featureManager);

        // A null or empty array is false for both And and Or.
        if (features == null || features.Length == 0) return false;
        
        foreach (var feature in features)
        {
            // And stops at the first disabled toggle, and Or stops at the first enabled one, so
            // the toggles after that point are never queried.
            if (op == LogicalOperator.And &&
                !await featureManager.IsEnabledAsync(feature))
            {
                return false;
            }

            if (op == LogicalOperator.Or)
            {
                if (await featureManager.IsEnabledAsync(feature))
                    return true;
            }
        }

        // Reaching the end means every toggle was enabled for And, or none was enabled for Or.
        return op == LogicalOperator.And;
    }

    public static async Task<bool> IsEnabledAsync(this IFeatureManager featureManager, FeatureToggle feature)
    {
        ArgumentNullException.ThrowIfNull(featureManager);

        return await featureManager.IsEnabledAsync(feature.ToString());
    }
}
