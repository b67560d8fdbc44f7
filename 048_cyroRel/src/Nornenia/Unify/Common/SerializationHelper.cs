using Newtonsoft.Json;
using Nornenia.Unify.Common.Search;

namespace Nornenia.Unify.Common
{
    /// <summary>JSON (Newtonsoft) helpers for job messages, settings and stored search queries.</summary>
    public static class SerializationHelper
    {
        private static readonly JsonSerializerSettings SearchQuerySettings = new JsonSerializerSettings
        {
            // SearchParam.Values is typed object: the concrete value types travel with the JSON
            TypeNameHandling = TypeNameHandling.Auto,
            NullValueHandling = NullValueHandling.Ignore,
        };

        public static string ToJSON(object value) => value == null ? null : JsonConvert.SerializeObject(value);

        /// <summary>Null or blank text gives default.</summary>
        public static T FromJSON<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json);

        public static string ToJSONSearchQuery(SearchQuery query) => query == null ? null : JsonConvert.SerializeObject(query, SearchQuerySettings);

        /// <summary>Reads a query written by ToJSONSearchQuery; null or blank text gives null.</summary>
        public static SearchQuery FromJSONSearchQuery(string json) =>
            string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<SearchQuery>(json, SearchQuerySettings);

        /// <summary>
        /// A job's settings as the XML payload of JobQueue_AddAsync: 032's Serialization.WriteXmlData (the object in XmlSerializer
        /// form, UTF-8 bytes; null gives null). Callers: 066 JobQueueViewModel `jobSettings.WriteSettingsXML()` (its .2 copy
        /// `SerializationHelper.WriteSettingsXML(setting)`); the reading twin is 062 DeleteJob
        /// `desc.ReadSettingsXML&lt;DeleteJobSettings&gt;(true)` (a plain public-member settings class read back as XML).
        /// </summary>
        public static byte[] WriteSettingsXML<T>(this T settings) where T : class => Nornenia.Utils.Serialization.WriteXmlData(settings);
    }
}
