/*
 * Describes how long stored items are retained. The retention kind is written as camel-case text,
 * so ExpireAfterMonths becomes "expireAfterMonths". The months, label, date and expiry flag are
 * left out of the JSON whenever they are null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

public class RetentionInfoDTO
{
    [JsonConverter(typeof(StringEnumConverter), true)]
    public StorageRetention Type { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int? Months { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Label { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Date { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsExpired { get; set; }

    public enum StorageRetention
    {
        Default,

        Custom,

        Forever,

        // members cyroRel.Web.EnterpriseServices (065) names (DocumentService)
        ExpireAfterMonths
    }
}
