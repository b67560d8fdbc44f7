using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// Remarks:
    /// Although it may seem natural, you cannot use the results from the enum DocumentDeleteStatus as bit flags.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DocumentDeleteStatus : int

    {
        [EnumMember(Value = "Deleted")]
        Deleted = 1,        // fully deleted

        [EnumMember(Value = "NotFound")]
        NotFound = 2,       // the desired object was not found

        [EnumMember(Value = "RetentionProtected")]
        RetentionProtected = 3,     // could not delete because retention

        [EnumMember(Value = "Locked")]
        Locked = 4,         // could not delete because it is locked

        /// <summary>
        /// Anything that is not deleted, missing, retention protected or locked ends up here.
        /// </summary>
        [EnumMember(Value = "Error")]
        Error = 5           // other error

    }

}
