using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Core.API.Model;

[JsonConverter(typeof(StringEnumConverter))]
public enum Service
{
    /// <summary>
    /// The JSON text starts lowercase ("cyroRelWeb") while the member name is capitalised; the
    /// EnumMember value, not the name, decides the wire text.
    /// </summary>
    [EnumMember(Value = "cyroRelWeb")]
    CyroRelWeb = 1,
    [EnumMember(Value = "cyroRelCore")]
    CyroRelCore = 2,
    [EnumMember(Value = "cyroRelWF")]
    CyroRelWF = 3,
    [EnumMember(Value = "cyroRelIdentity")]
    CyroRelIdentity = 4,
    [EnumMember(Value = "cyroRelCloudSync")]
    CyroRelCloudSync = 5
}
