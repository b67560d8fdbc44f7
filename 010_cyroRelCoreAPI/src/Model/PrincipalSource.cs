using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// Hints where the user is coming from
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PrincipalSource : int
    {
        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        /// <summary>
        /// This user is registered in cyroRel: e.g., have been defined by the account supervisor in the 'Member Functions Definition'.
        /// </summary>
        [EnumMember(Value = "cyroRel")]
        CyroRel = 2,

        /// <summary>
        /// Active Directory: domain name without existing user matching the email address.
        /// </summary>
        [EnumMember(Value = "AD")]
        AD = 3,

        /// <summary>
        /// External users without the company's domain name.
        /// </summary>
        [EnumMember(Value = "External")]
        External = 4
    }
}
