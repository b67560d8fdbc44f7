using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.DTO;

/// <summary>Free extras of a note (ItemNoteType.Default): every JSON member is kept as it came.</summary>
public class ItemNoteExtrasDictionary : IItemNoteExtras
{
    public ItemNoteExtrasDictionary()
    {
    }

    public ItemNoteExtrasDictionary(IDictionary<string, object> data)
    {
        if (data != null)
            foreach (var entry in data)
                Data[entry.Key] = entry.Value;
    }

    [JsonIgnore]
    public ItemNoteType Type => ItemNoteType.Default;

    [JsonExtensionData]
    public IDictionary<string, object> Data { get; set; } = new Dictionary<string, object>();

    public string GetItemNoteType() => Type.ToString();

    /// <summary>The members as plain values (JSON tokens read by Newtonsoft become strings, numbers, …).</summary>
    public Dictionary<string, object> ToDictionary()
    {
        var result = new Dictionary<string, object>();
        foreach (var entry in Data)
            result[entry.Key] = entry.Value is JValue v ? v.Value : entry.Value is JToken t ? t.ToString(Formatting.None) : entry.Value;
        return result;
    }
}
