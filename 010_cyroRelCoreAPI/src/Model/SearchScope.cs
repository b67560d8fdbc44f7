/*
 * Search scopes are written to JSON as their EnumMember text, such as "CurrentFolder". Numbering
 * starts at 1, so the default 0 names no scope.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Core.API.Model;

[JsonConverter(typeof(StringEnumConverter))]
public enum SearchScope
{
    [EnumMember(Value = "AllSites")]
    AllSites = 1,
    [EnumMember(Value = "AllFolders")]
    AllFolders = 2,
    [EnumMember(Value = "CurrentFolder")]
    CurrentFolder = 3,
}
