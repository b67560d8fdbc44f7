using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// DBSettingDTO
    /// </summary>
    [DataContract(Name = "DBSettingDTO")]
    public partial class DBSettingDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DBSettingDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public DBSettingDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DBSettingDTO" /> class.
        /// </summary>
        public DBSettingDTO(int archiveId = default(int), string name = default(string), bool isDefault = default(bool), DatabaseType? dbType = default(DatabaseType?), string dbScheme = default(string), string dbConnectionString = default(string))
        {
            this.ArchiveId = archiveId;
            this.Name = name;
            this.IsDefault = isDefault;
            this.DbType = dbType;
            this.DbScheme = dbScheme;
            this.DbConnectionString = dbConnectionString;
        }

        /// <summary>
        /// Gets or Sets ArchiveId
        /// </summary>
        [DataMember(Name = "archiveId", EmitDefaultValue = true)]
        public int ArchiveId { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets IsDefault
        /// </summary>
        [DataMember(Name = "isDefault", EmitDefaultValue = true)]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or Sets DbType
        /// </summary>
        [DataMember(Name = "dbType", EmitDefaultValue = true)]
        public DatabaseType? DbType { get; set; }

        /// <summary>
        /// Gets or Sets DbScheme
        /// </summary>
        [DataMember(Name = "dbScheme", EmitDefaultValue = true)]
        public string DbScheme { get; set; }

        /// <summary>
        /// Gets or Sets DbConnectionString
        /// </summary>
        [DataMember(Name = "dbConnectionString", EmitDefaultValue = true)]
        public string DbConnectionString { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class DBSettingDTO {\n");
            sb.Append("  ArchiveId: ").Append(ArchiveId).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  IsDefault: ").Append(IsDefault).Append("\n");
            sb.Append("  DbType: ").Append(DbType).Append("\n");
            sb.Append("  DbScheme: ").Append(DbScheme).Append("\n");
            sb.Append("  DbConnectionString: ").Append(DbConnectionString).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
