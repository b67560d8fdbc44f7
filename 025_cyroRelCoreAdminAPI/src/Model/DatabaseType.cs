/*
 * Database kinds held in DBSettingDTO.DbType; the string converter writes and reads each member by
 * its EnumMember name, not its number.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines DatabaseType
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DatabaseType
    {
        /// <summary>
        /// Numbering starts at 1, so zero names no member.
        /// </summary>
        [EnumMember(Value = "MSSQL")]
        MSSQL = 1,
        [EnumMember(Value = "Oracle")]
        Oracle = 2,
        [EnumMember(Value = "PostgreSQL")]
        PostgreSQL = 3,
        [EnumMember(Value = "Firebird")]
        Firebird = 4,
        [EnumMember(Value = "MySql")]
        MySql = 5
    }
}
