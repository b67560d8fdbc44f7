/*
 * Newtonsoft-based helpers that turn log message text into a typed object only when it looks like
 * a JSON object. Any other input, or any parsing exception, yields default(T).
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Server.Helpers
{
    [ExcludeFromCodeCoverage]
    internal sealed class LogMessageHelpers
    {
        public static T? DeserializeJson<T>(string json)
        {
            var parsedJObject = JsonConvert.DeserializeObject<T>(json);
            return parsedJObject;
        }

        public static bool IsPotentialJson(string msg)
        {
            var trimmedMsg = msg.Trim();
            // Example: "  {\"a\":1} " passes after trimming, while "[1]" or "text" does not.
            return trimmedMsg.StartsWith('{') && trimmedMsg.EndsWith('}');
        }

        public static T? DeserializeIfPossible<T>(string msg)
        {
            // The empty catch turns any deserialization error into the default result.
            try
            {
                if (IsPotentialJson(msg))
                    return DeserializeJson<T>(msg);
            }
            catch
            {
            }

            return default;
        }
    }
}
