using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// Helpers the generated *Api methods use to turn parameters into strings and to pick the
    /// Content-Type and Accept headers.
    /// </summary>
    public static class ClientUtils
    {
        private static readonly Regex JsonRegex = new Regex("(?i)^(application/json|[^;/ \t]+/[^;/ \t]+[+]json)[ \t]*(;.*)?$");

        /// <summary>
        /// The query parameters for one value: with collection format "multi" every item of a
        /// collection becomes its own name=item; a dictionary gives one parameter per entry; any
        /// other value gives name=<see cref="ParameterToString"/>(value).
        /// </summary>
        public static Multimap<string, string> ParameterToMultiMap(string collectionFormat, string name, object value)
        {
            var parameters = new Multimap<string, string>();

            if (value is ICollection collection && collectionFormat == "multi")
            {
                foreach (var item in collection)
                    parameters.Add(name, ParameterToString(item));
            }
            else if (value is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                    parameters.Add(entry.Key.ToString(), ParameterToString(entry.Value));
            }
            else
            {
                parameters.Add(name, ParameterToString(value));
            }

            return parameters;
        }

        /// <summary>
        /// A value as it is sent in a path, query or header: dates in the configured format (ISO
        /// 8601 by default), booleans as true/false, collections comma-separated, other values in
        /// the invariant culture.
        /// </summary>
        public static string ParameterToString(object obj, IReadableConfiguration configuration = null)
        {
            var format = configuration?.DateTimeFormat ?? Configuration.ISO8601_DATETIME_FORMAT;
            if (obj is DateTime dateTime)
                return dateTime.ToString(format, CultureInfo.InvariantCulture);
            if (obj is DateTimeOffset dateTimeOffset)
                return dateTimeOffset.ToString(format, CultureInfo.InvariantCulture);
            if (obj is bool boolean)
                return boolean ? "true" : "false";
            if (obj is string str)
                return str;
            if (obj is ICollection collection)
                return string.Join(",", collection.Cast<object>().Select(o => ParameterToString(o, configuration)));

            return Convert.ToString(obj, CultureInfo.InvariantCulture);
        }

        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>The first JSON type of the list, else its first entry; null for an empty list.</summary>
        public static string SelectHeaderContentType(string[] contentTypes)
        {
            if (contentTypes == null || contentTypes.Length == 0)
                return null;

            foreach (var contentType in contentTypes)
            {
                if (IsJsonMime(contentType))
                    return contentType;
            }

            return contentTypes[0];
        }

        /// <summary>"application/json" when the list has it, else all entries comma-separated; null for an empty list.</summary>
        public static string SelectHeaderAccept(string[] accepts)
        {
            if (accepts == null || accepts.Length == 0)
                return null;

            if (accepts.Contains("application/json", StringComparer.OrdinalIgnoreCase))
                return "application/json";

            return string.Join(",", accepts);
        }

        public static bool IsJsonMime(string mime)
        {
            if (string.IsNullOrWhiteSpace(mime)) return false;

            return JsonRegex.IsMatch(mime) || mime.Equals("application/json-patch+json", StringComparison.OrdinalIgnoreCase);
        }
    }
}
