/*
 * A type converter that offers the column names of a lookup repository as standard dropdown
 * values. It reads the repository id from an instance that implements IRepositoryIdConfiguration.
 * Only a positive id, with the static Provider available, produces real field names; otherwise the
 * list holds a single empty string. Reading Provider throws when ExtraAttributesStatics has no
 * scope, so the null checks only cover a scope whose Provider is null.
 */
using System;
using System.ComponentModel;
using System.Linq;
using cyroRel.Utils;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using Serilog;


namespace cyroRel.Plugins.Classification.ExtraAttributes;

[Obsolete("This class uses ExtraAttributesStatics.Provider")]
public class RepositoryFieldsConverter : StringConverter // NewValueBaseConverter
{
    private static readonly ILogger _log = Log.ForContext<RepositoryFieldsConverter>();

    // we use this instead of CurrentHierarchyProvider because this will be set beforehand
    private static API.IHierarchyProvider Provider => ExtraAttributesStatics.Provider;

    /// <summary>
    /// Returns null when there is no context or instance, or when the instance has the wrong type.
    /// Problems are logged, not thrown.
    /// </summary>
    internal static int? FindRepositoryId(ITypeDescriptorContext? context)
    {
        try
        {
            if (context?.Instance is IRepositoryIdConfiguration repositoryIdConfiguration)
            {
                return repositoryIdConfiguration.RepositoryId;
            }
            _log.Error("Failed to resolve RepositoryId from {Instance}: {InstanceType} does not implement {Type}", context?.Instance, context?.Instance?.GetType(), typeof(IRepositoryIdConfiguration));
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Failed to resolve RepositoryId from {Instance}", context?.Instance);
        }

        return default;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext? context)
    {
        var repositoryId = FindRepositoryId(context);
        // The pattern is false for null, 0 and negative ids, so dropdown support depends on a
        // valid id.
        if (repositoryId is > 0)
        {
            if (Provider != null)
            {
                return true;
            }
            _log.Error("ExtraAttributesObsoleteStatics.Provider is null!");
        }

        return false;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext? context)
    {
        var repositoryId = FindRepositoryId(context);
        if (repositoryId is > 0)
        {
            if (Provider != null)
            {
                // The cached field lookup is run synchronously. A failed result falls through to
                // DefaultCollection without being logged.
                var result = AsyncHelpers.RunSync(() => Provider.Lookup_GetFieldsCachedAsync(repositoryId.Value));
                if (result.IsSuccess)
                {
                    // Null field entries turn into null values in the list.
                    return new StandardValuesCollection(result.Result.Select(f => f?.ColumnName).ToArray());
                }
            }
            else
            {
                _log.Error("ExtraAttributesObsoleteStatics.Provider is null!");
            }
        }

        return DefaultCollection;
    }

    /// <summary>
    /// A new collection is built on each access. Its single empty string keeps the dropdown from
    /// being empty.
    /// </summary>
    private static StandardValuesCollection DefaultCollection => new(new[] { string.Empty });
}
