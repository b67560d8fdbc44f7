/*
 * Describes two database tables as NorneniaDBTableInfo subclasses whose public ColumnInfo fields
 * list their columns, and defines enums for plugin status, file kind and target runtime. Each
 * field is built from the column name, DbType, SQL type name, length kind and size values. The
 * table name comes in through a constructor, with or without a connection.
 */
using System.Data;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;

namespace Database
{
    internal class ConfigTableInfo : NorneniaDBTableInfo
    {
        /// <summary>
        /// The field name is only the C# handle; the first argument is the real column name, so
        /// IsEnabled, for example, refers to cia_disabled.
        /// </summary>
        public ColumnInfo ConfigId = new ColumnInfo("cia_unique_id", DbType.Int32, "int", LenType.fixed_len, 10, 0, false);
        public ColumnInfo ConfigName = new ColumnInfo("cia_name", DbType.String, "varchar", LenType.not_fixed_len, 50, -1, false);
        public ColumnInfo IsEnabled = new ColumnInfo("cia_disabled", DbType.Boolean, "bit", LenType.fixed_len, 1, 0, false);
        public ColumnInfo Category = new ColumnInfo("cia_fki_plugin_group_unq_id", DbType.String, "varchar", LenType.not_fixed_len, 20, -1, false);
        public ColumnInfo Priority = new ColumnInfo("cia_fki_owner_id", DbType.Int32, "int", LenType.fixed_len, 10, 0, false);
        public ColumnInfo Description = new ColumnInfo("cia_version", DbType.AnsiString, "varchar", LenType.not_fixed_len, 30, -1, true);
        public ColumnInfo Notes = new ColumnInfo("cia_file_version", DbType.AnsiString, "varchar", LenType.not_fixed_len, 30, -1, true);
        public ColumnInfo IsLocked = new ColumnInfo("cia_valid", DbType.Boolean, "bit", LenType.fixed_len, 1, 0, false);
        public ColumnInfo Owner = new ColumnInfo("cia_load_type", DbType.AnsiString, "varchar", LenType.not_fixed_len, 20, 0, false);

        
        /// <summary>
        /// Hands both the table name and the connection to the base constructor, unlike the
        /// one-argument form below.
        /// </summary>
        public ConfigTableInfo(string tableName, NorneniaDBConnection connection) : base(tableName, connection)
        {
        }
        /// <summary>
        /// Runs the parameterless base constructor and then sets only TableName, so no connection
        /// is supplied here.
        /// </summary>
        public ConfigTableInfo(string tableName)
        {
            TableName = tableName;
        }
    }

    /// <summary>
    /// Same layout as ConfigTableInfo, for columns prefixed cpsp_.
    /// </summary>
    internal class EventTableInfo : NorneniaDBTableInfo
    {
        public ColumnInfo EventId = new ColumnInfo("cpsp_unique_id", DbType.Int32, "int", LenType.fixed_len, 10, 0, false);
        public ColumnInfo SourceId = new ColumnInfo("cpsp_fki_plugin_instance_unique_id", DbType.Int32, "int", LenType.fixed_len, 10, 0, false);
        public ColumnInfo EventName = new ColumnInfo("cpsp_param", DbType.String, "varchar", LenType.not_fixed_len, 100, -1, false);
        public ColumnInfo EventMessage = new ColumnInfo("cpsp_value", DbType.String, "varchar", LenType.not_fixed_len, 100, -1, false);
        /// <summary>
        /// Binary column of SQL type image, declared with no length: LenType.no_len and size 0.
        /// </summary>
        public ColumnInfo Payload = new ColumnInfo("cpsp_blob", DbType.Binary, "image", LenType.no_len, 0, 0, false);
        public ColumnInfo CreatedAt = new ColumnInfo("cpsp_last_write", DbType.DateTime, "datetime", LenType.no_len, 23, 3, false);
        public ColumnInfo Severity = new ColumnInfo("cpsp_crc", DbType.Int16, "int", LenType.fixed_len, 5, 0, true);

        public EventTableInfo(string tableName, NorneniaDBConnection connection) : base(tableName, connection)
        {
        }
        public EventTableInfo(string tableName)
        {
            TableName = tableName;
        }
    }
}

namespace Nornenia.Plugins
{
    /// <summary>
    /// Stopped is the first member, so it has the value 0 and is the default of an uninitialised
    /// PluginStatus.
    /// </summary>
    public enum PluginStatus
    {
        Stopped,
        Running,
        ShutDown
    }

    public enum FileType
    {
        Assembly,
        Config,
        Other
    }

    /// <summary>
    /// Unknown is the value 0, so a default FrameworkRuntime reads as Unknown.
    /// </summary>
    public enum FrameworkRuntime
    {
        Unknown,
        NetFramework,
        NetStandard,
        NetCore
    }
}
