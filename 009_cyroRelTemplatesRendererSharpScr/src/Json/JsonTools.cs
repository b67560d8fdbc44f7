using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace cyroRel.Templates.Renderer.SharpScript.Json
{
    /// <summary>
    /// Turns JSON text into plain objects (dictionaries, lists, strings, numbers, booleans) that
    /// template expressions can walk.
    /// </summary>
    public static class JsonTools
    {
        /// <summary>
        /// A string holding a JSON object or array is parsed; anything else (other strings,
        /// invalid JSON, non-strings) is returned unchanged.
        /// </summary>
        public static object Parse(object value)
        {
            if (!(value is string text))
            {
                return value;
            }

            var trimmed = text.Trim();
            if (!(trimmed.StartsWith("{") || trimmed.StartsWith("[")))
            {
                return value;
            }

            try
            {
                using (var document = JsonDocument.Parse(trimmed))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return value;
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    if (element.TryGetInt32(out var i)) return i;
                    if (element.TryGetInt64(out var l)) return l;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
