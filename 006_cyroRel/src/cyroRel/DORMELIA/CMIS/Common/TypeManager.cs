/*
 * Controls how much of a CmisObject is returned. CmisObjectDetails carries three detail flags.
 * ResultFilter is built from a comma-separated property filter string and trims an object's
 * Properties and SuccinctProperties in place. A null filter, from a null or "*" string, leaves
 * objects untouched.
 */
using Microsoft.AspNetCore.Http.Features;

namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// Record representing CMIS object details with filtering and detail level options.
/// </summary>
public record CmisObjectDetails(
    bool Succinct,
    bool IncludeACL,
    bool IncludeAllowableActions
)
{
    /// <summary>
    /// Creates a CmisObjectDetails instance with default values.
    /// </summary>
    /// <param name="succinct">Whether to include only succinct properties.</param>
    /// <param name="includeACL">Whether to include ACL information.</param>
    /// <param name="includeAllowableActions">Whether to include allowable actions.</param>
    /// <returns>A new CmisObjectDetails instance.</returns>
    public static CmisObjectDetails Create(bool? succinct = null, bool? includeACL = null, bool? includeAllowableActions = null)
    {
        // Each omitted flag becomes false.
        return new CmisObjectDetails(succinct ?? default, includeACL ?? default, includeAllowableActions ?? default);
    }

    /// <summary>
    /// Gets an instance with all details included.
    /// </summary>
    public static readonly CmisObjectDetails All = new(true, true, true);

    /// <summary>
    /// Gets an instance with succinct properties only.
    /// </summary>
    public static readonly CmisObjectDetails SuccinctOnly = new(true, false, false);
};

// Definition for CMIS object type filtering.
internal class ResultFilter
{
    private readonly HashSet<string> filterItems;

    public ResultFilter(HashSet<string> filter)
    {
        filterItems = filter;
    }

    /// <summary>
    /// Mutates cmisObject in place and returns the same instance; a null filter returns it
    /// unchanged.
    /// </summary>
    public static CmisObject Apply(ResultFilter? filter, CmisObject cmisObject, CmisObjectDetails? objectDetails = null)
    {
        if (filter != null)
        {
            filter.Apply(cmisObject, objectDetails);
        }

        return cmisObject;
    }

    /// <summary>
    /// Null and "*" give null, meaning no filtering, while "" gives an empty set, which strips all
    /// properties. For example, "cmis:name, cmis:objectId" gives those two trimmed names.
    /// </summary>
    public static HashSet<string>? CreateFilter(string? filter)
    {
        if (filter == null)
        {
            return null;
        }

        if ( filter.Length == 0)
        {
            return [];
        }

        if (filter == "*")
        {
            return null;
        }

        // Blank entries are dropped, so ", ," yields an empty set and also strips everything.
        var items = filter.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return [.. items];
    }

    public static ResultFilter? TryCreateFilter(string? filter)
    {
        var items = CreateFilter(filter);
        if (items == null) return null;
        return new(items);
    }

    public List<CmisObject> Apply(List<CmisObject> cmisObjects, CmisObjectDetails? objectDetails = null)
    {
        foreach (var obj in cmisObjects)
        {
            if (obj != null)
                Apply(obj);
        }

        return cmisObjects;
    }

    public void ApplyNullable(CmisObject? cmisObject)
    {
        if (cmisObject != null)
            Apply(cmisObject);

        return;
    }

    /// <summary>
    /// Null details select both dictionaries. Succinct true selects only SuccinctProperties, and
    /// Succinct false selects only Properties.
    /// </summary>
    public void Apply(CmisObject cmisObject, CmisObjectDetails? objectDetails = null)
    {
        var succinct = objectDetails?.Succinct != true;
        var properties = objectDetails?.Succinct ?? true;

        // With an empty set, each selected dictionary is replaced by an empty one.
        if (filterItems.Count == 0)
        {
            if (cmisObject.Properties != null & succinct)
                cmisObject.Properties = [];
            if (cmisObject.SuccinctProperties != null & properties)
                cmisObject.SuccinctProperties = [];

            return;
        }

        if (cmisObject.Properties != null & succinct)
        {
            var copy = new Dictionary<string, PropertyValue>();
            // Matching uses the set's comparer; sets from CreateFilter compare case-sensitively.
            foreach (var item in cmisObject.Properties)
            {
                if (filterItems.Contains(item.Key))
                    copy[item.Key] = item.Value;
            }

            cmisObject.Properties = copy;
        }

        if (cmisObject.SuccinctProperties != null & properties)
        {
            var copy = new Dictionary<string, object>();
            foreach (var item in cmisObject.SuccinctProperties)
            {
                if (filterItems.Contains(item.Key))
                    copy[item.Key] = item.Value;
            }

            cmisObject.SuccinctProperties = copy;
        }
    }
}
