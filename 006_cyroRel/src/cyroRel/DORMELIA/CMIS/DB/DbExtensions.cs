namespace cyroRel.DORMELIA.CMIS.DB
{
    using System;
    using System.Data;
    using System.Globalization;
    using Nornenia.DB;

    internal static class DbExtensions
    {
        /// <summary>
        /// Oracle maps to Nornenia.DB's Oracle provider; a null or any other value throws
        /// NotImplementedException.
        /// </summary>
        public static DatabaseType ToDatabaseType(this Core.AdminAPI.Model.DatabaseType? dbType) 
            => dbType switch
            {
                Core.AdminAPI.Model.DatabaseType.MSSQL => DatabaseType.SQLSERVER,
                // Nornenia.DB has no MySQL provider: MySql falls to the not-supported branch below.
                Core.AdminAPI.Model.DatabaseType.Oracle => DatabaseType.ORACLE,
                _ => throw new NotImplementedException($"The database type '{dbType}' is not supported.")
            };

        /// <summary>
        /// Compensates ADO.NET's default behavior for reading DateTime objects which are
        /// considered UTC-kind according to documentation.
        /// </summary>
        /// <remarks>
        /// https://learn.microsoft.com/en-us/dotnet/api/system.data.datetimekind
        /// """
        /// The connection must be configured to create DateTime objects of Unspecified <see cref="DateTimeKind"/>
        /// (the default kind). Connections configured with legacy datetime mode always return Unspecified DateTime
        /// objects, regardless of the database type.
        /// (Works for both timestamp with or without timezone.)
        /// """
        /// </remarks>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static DateTime ForceAsUtc(this DateTime dateTime)
        {
            // MinValue and MaxValue pass through unchanged so sentinel values keep their meaning
            // and are never shifted by a zone offset.
            if(dateTime == DateTime.MinValue)
            {
                return DateTime.MinValue;
            }
            else if(dateTime == DateTime.MaxValue)
            {
                return DateTime.MaxValue;
            }
            else
            {
                // Relabels the stored value as UTC without moving the clock time; ToUniversalTime
                // on a UTC value leaves it as is. Example: 10:00 read from the database stays
                // 10:00 UTC.
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToUniversalTime();
            }
        }
        /// <summary>
        /// Interprets the value as local timezone and converts it to UTC.
        /// </summary>
        public static DateTime ForceLocalToUtc(this DateTime dateTime)
        {
            if(dateTime == DateTime.MinValue)
            {
                return DateTime.MinValue;
            }
            else if(dateTime == DateTime.MaxValue)
            {
                return DateTime.MaxValue;
            }
            else
            {
                // Treats the value as server local time and shifts it. Example: 10:00 on a UTC+2
                // server becomes 08:00 UTC.
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Local).ToUniversalTime();
            }
        }
        /// <summary>
        /// Like <see cref="DBAccess.NorneniaDBCommand.AddParameterIn(string, ColumnInfo, object)"/> but prevents duplicate
        /// parameter names. Name can be changed - do not rely on it.
        /// </summary>
        public static string AddParameterInCtr(this DBAccess.NorneniaDBCommand dbCmd, ColumnInfo info, object value)
        {
            // Appending the current parameter count makes names unique, so the same column can be
            // bound twice, e.g. "Id0" then "Id1". Callers must use the returned name.
            string countStr = dbCmd.Parameters.Count.ToString(CultureInfo.InvariantCulture);
            // Null values are sent as DBNull.
            return dbCmd.AddParameterIn(info.Name + countStr, info, value ?? DBNull.Value);
        }
        /// <summary>
        /// Like <see cref="DBAccess.NorneniaDBCommand.AddParameterIn(string, DbType, object)"/> but prevents duplicate
        /// parameter names. Name can be changed - do not rely on it.
        /// </summary>
        public static string AddParameterInCtr(this DBAccess.NorneniaDBCommand dbCmd, string name, DbType dbType, object value)
        {
            string countStr = dbCmd.Parameters.Count.ToString(CultureInfo.InvariantCulture);
            return dbCmd.AddParameterIn(name + countStr, dbType, value ?? DBNull.Value);
        }
    }
}
