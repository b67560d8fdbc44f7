/*
 * Sends the sort order as the string Ascending or Descending. The numbers are 1 and 2, unlike
 * System.ComponentModel.ListSortDirection, where Ascending is 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for ListSortDirection.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ListSortDirection
    {
        [EnumMember(Value = "Ascending")]
        Ascending = 1,
        [EnumMember(Value = "Descending")]
        Descending = 2
    }
}
