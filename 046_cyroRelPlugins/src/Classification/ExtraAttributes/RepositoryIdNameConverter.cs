/*
 * A type converter that lists the repositories, as id and name pairs, from
 * ExtraAttributesStatics.ModuleCache as standard values. The property's current value is added
 * when the cache list lacks its id, so the value stays displayable. With no module cache the list
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes;

[Obsolete("This class uses ExtraAttributesStatics.ModuleCache")]
public class RepositoryIdNameConverter : StringConverter // NewValueBaseConverter
{
    private static readonly ILogger _log = Log.ForContext<RepositoryIdNameConverter>();

    private static IModuleCache? ModuleCache => ExtraAttributesStatics.ModuleCache;

    internal static KeyValuePair<int, string>? FindRepository(ITypeDescriptorContext? context)
    {
        try
        {
            if (context is { Instance: not null, PropertyDescriptor: not null })
            {
                // The property value is cast with as, so a value of any other type gives null, the
                // same as having no current repository.
                return context.PropertyDescriptor.GetValue(context.Instance) as KeyValuePair<int, string>?;
            }

            _log.Error("Failed to resolve RepositoryId from {Instance}: {InstanceType}! {Type} is not attached to a property of type KeyValuePair<int,string>?", context?.Instance, context?.Instance?.GetType(), typeof(RepositoryIdNameConverter));
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Failed to resolve RepositoryId from {Instance}", context?.Instance);
        }

        return default;
    }

    /// <summary>
    /// Standard values are always reported as supported, even when the cache is missing and the
    /// list ends up empty.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext? context) { return true; }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext? context)
    {
        var moduleCache = ModuleCache;

        if (moduleCache == null)
        {
            _log.Error("Could not fetch standard values: ExtraAttributesObsoleteStatics.ModuleCache is null!");
        }
        else
        {
            List<KeyValuePair<int, string>>? lookupRepositories;
            // Any exception while reading OrderedRepositories, or a null list, yields an empty
            // list. ToList copies the list, so the insert below does not change the cache.
            try { lookupRepositories = moduleCache.OrderedRepositories?.ToList() ?? []; } catch { lookupRepositories = []; } // ModuleCache.3.cs: synchronous OrderedRepositories

            var currentRepository = FindRepository(context);
            // The current value is added only when no cached entry has the same id, which avoids
            // duplicates.
            if (currentRepository != null && !lookupRepositories.Any(a => a.Key.Equals(currentRepository.Value.Key))) // Also, insert the the current repository so that it has a chance of being displayed correctly.
            {
                // The comparer orders entries by repository name using string.CompareTo.
                var comparer = new GenericComparer<KeyValuePair<int, string>>((a, b) => a.Value.CompareTo(b.Value));
                lookupRepositories.InsertOrdered(comparer, currentRepository.Value);
            }

            return new StandardValuesCollection(lookupRepositories);
        }

        return DefaultCollection;
    }

    /// <summary>
    /// An empty array, so the dropdown shows no entries.
    /// </summary>
    private static StandardValuesCollection DefaultCollection => new(Array.Empty<KeyValuePair<int, string>>());
}
