/*
 * Lists the principal search scopes, from DisplayName to DownlevelLogonName, and sends them in
 * JSON as the EnumMember strings. NotSet is 1, so an unassigned field (0) and an explicit NotSet
 * are different.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for PrincipalSearchScope.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PrincipalSearchScope
    {
        [EnumMember(Value = "NotSet")]
        NotSet = 1,
        [EnumMember(Value = "DisplayName")]
        DisplayName = 2,
        [EnumMember(Value = "Fqdn")]
        Fqdn = 3,
        [EnumMember(Value = "Mail")]
        Mail = 4,
        [EnumMember(Value = "Guid")]
        Guid = 5,
        [EnumMember(Value = "Sid")]
        Sid = 6,
        [EnumMember(Value = "DownlevelLogonName")]
        DownlevelLogonName = 7
    }
}
