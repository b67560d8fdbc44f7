using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// Values go over the wire as the text in EnumMember. Changing that text also changes the names
    /// that calendar clients display.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FreeBusyStatus : int
    {
        // NOTE: Use string enum values that matches with the naming convention of iCalendars (used by Microsoft Outlook to display values)

        [EnumMember(Value = "Free")]
        Free = 1,

        [EnumMember(Value = "BusyTentative")]
        BusyTentative = 2,

        [EnumMember(Value = "BusyUnavailable")]
        BusyUnavailable = 3,

        /// <summary>
        /// Busy is numbered after BusyTentative and BusyUnavailable. Ordering by number therefore
        /// does not rank these statuses by how busy they are.
        /// </summary>
        [EnumMember(Value = "Busy")]
        Busy = 4

    }

}
