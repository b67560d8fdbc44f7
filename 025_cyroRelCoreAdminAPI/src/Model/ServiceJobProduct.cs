/*
 * Names the product a service job is tied to, with Any as 1 and Automatic as 4, exchanged as those
 * strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for ServiceJobProduct.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceJobProduct
    {
        [EnumMember(Value = "Any")]
        Any = 1,
        [EnumMember(Value = "NorneniaStorage")]
        NorneniaStorage = 2,
        [EnumMember(Value = "NorneniaForNotes")]
        NorneniaForNotes = 3,
        [EnumMember(Value = "Automatic")]
        Automatic = 4
    }
}
