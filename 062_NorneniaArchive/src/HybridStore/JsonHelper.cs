namespace Nornenia.Archive.HybridStore
{
    /// <summary>Formats the JSON "Info" text of a HybridStore file for display.</summary>
    internal static class JsonHelper
    {
        /// <summary>Indented JSON; text that is empty or not JSON is returned unchanged.</summary>
        public static string FormatJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return json;
            try
            {
                return Newtonsoft.Json.Linq.JToken.Parse(json).ToString(Newtonsoft.Json.Formatting.Indented);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return json;
            }
        }
    }
}
