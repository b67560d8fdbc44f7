using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.Helpers;

public static class ValuesConversion {

    public static Dictionary<string, object?> ConvertFromDTO(this IDictionary<string, object?> dtoValues, FieldNamespace ns) {
        ArgumentNullException.ThrowIfNull(dtoValues);

        // Keys are matched case-insensitively, so "Name" and "name" collide.
        var data = new Dictionary<string, object?>(StringComparer.InvariantCultureIgnoreCase);
        if (dtoValues.ContainsKey(ns.ToString())) {
            var part = dtoValues[ns.ToString()] as JObject;
            // A value that is not a JObject is parsed from its string form. A non-JSON value
            // throws here.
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

    public static Dictionary<string, object?> ConvertFromDTO(this IDictionary<string, object?> values) {
        ArgumentNullException.ThrowIfNull(values);

        // Union on key-value pairs does not remove duplicate keys with different values, so the
        // pairs are grouped by key and the ea value is kept when ea and ip share a field name.
        return ConvertFromDTO(values, FieldNamespace.ea)
            .Union(ConvertFromDTO(values, FieldNamespace.ip))
            .GroupBy(t => t.Key)
            .ToDictionary(g => g.Key, g => g.First().Value);
    }
}
