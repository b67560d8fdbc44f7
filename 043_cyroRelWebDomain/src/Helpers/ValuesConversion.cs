/*
 * Turns the namespaced sections of a DTO value map into flat dictionaries. One overload copies the
 * properties of a single namespace's JSON object, and the other merges the ea and ip sections.
 */
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.Helpers;

public static class ValuesConversion {

    public static Dictionary<string, object?> ConvertFromDTO(this IDictionary<string, object?> dtoValues, FieldNamespace ns) {
        ArgumentNullException.ThrowIfNull(dtoValues);

        // Keys are case-insensitive, so two properties differing only in case make Add throw.
        var data = new Dictionary<string, object?>(StringComparer.InvariantCultureIgnoreCase);
        // A missing namespace entry yields an empty dictionary rather than an error.
        if (dtoValues.ContainsKey(ns.ToString())) {
            var part = dtoValues[ns.ToString()] as JObject;
            // An entry that is not already a JObject has its text parsed as JSON.
            part ??= JObject.Parse(dtoValues[ns.ToString()]!.ToString());
            if (part?.Count > 0) {
                foreach (var item in part) {
                    var key = item.Key;
                    var value = item.Value?.ToObject<object?>();
                    data.Add(key, value);
                }
            }
        }
        return data;
    }

    /// <summary>
    /// The merged result uses the default key comparer, so keys like "Name" and "name" from
    /// different namespaces both survive.
    /// </summary>
    public static Dictionary<string, object?> ConvertFromDTO(this IDictionary<string, object?> values) {
        ArgumentNullException.ThrowIfNull(values);

        // The ea pairs come first, so the union by key keeps the ea value when ea and ip share a
        // field name.
        return ConvertFromDTO(values, FieldNamespace.ea)
            .UnionBy(ConvertFromDTO(values, FieldNamespace.ip), t => t.Key)
            .ToDictionary(t => t.Key, t => t.Value);
    }
}
