/*
 * Names kinds of hierarchy sites, numbered NotSet (1) through AUSites (7), and serializes them in
 * JSON as the EnumMember text, which equals the member name in each case.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum HierarchySiteType : int

    {

        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        [EnumMember(Value = "GlobalSites")]
        GlobalSites = 2,

        [EnumMember(Value = "MySites")]
        MySites = 3,

        [EnumMember(Value = "SharedSites")]
        SharedSites = 4,

        [EnumMember(Value = "RecycleBin")]
        RecycleBin = 5,

        [EnumMember(Value = "MailBox")]
        MailBox = 6,

        [EnumMember(Value = "AUSites")]
        AUSites = 7

    }

}
