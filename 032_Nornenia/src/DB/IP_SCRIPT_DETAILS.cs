/*
 * Declares the column set of a script-details table as public ColumnInfo fields, which
 * DBTableBuilder.FromNorneniaDBTableInfo collects by reflection into DBColumns. Each field name,
 * through nameof, is also the column name, so renaming a field renames the column.
 */
using System;
using System.Data;

namespace Nornenia.DB
{
    public class IP_SCRIPT_DETAILS : NorneniaDBTableInfo
    {
        public ColumnInfo ID = new ColumnInfo(nameof(ID), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo SCRIPT_ID = new ColumnInfo(nameof(SCRIPT_ID), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo STATEMENT_GUID = new ColumnInfo(nameof(STATEMENT_GUID), DbType.AnsiString, "VARCHAR2", LenType.len, 38, 0, false);
        /// <summary>
        /// Boolean values are declared with the NUMBER type text, LenType.none and a size of 1;
        /// OBJECTNOTFOUNDEX and PREREQUISITE use the same shape.
        /// </summary>
        public ColumnInfo LOG_STATEMENT_ONLY = new ColumnInfo(nameof(LOG_STATEMENT_ONLY), DbType.Boolean, "NUMBER", LenType.none, 1, 0, false);
        public ColumnInfo STATEMENT = new ColumnInfo(nameof(STATEMENT), DbType.String, "VARCHAR2", LenType.len, 2147483647, 0, true);
        public ColumnInfo OBJECTNOTFOUNDEX = new ColumnInfo(nameof(OBJECTNOTFOUNDEX), DbType.Boolean, "NUMBER", LenType.none, 1, 0, true);
        public ColumnInfo EXECUTED_BY = new ColumnInfo(nameof(EXECUTED_BY), DbType.String, "VARCHAR2", LenType.len, 320, 0, false);
        /// <summary>
        /// The scale of 3 matches the (3) in TIMESTAMP(3).
        /// </summary>
        public ColumnInfo EXECUTED_AT = new ColumnInfo(nameof(EXECUTED_AT), DbType.DateTime, "TIMESTAMP(3)", LenType.none, 23, 3, false);
        public ColumnInfo STATUS = new ColumnInfo(nameof(STATUS), DbType.Int16, "NUMBER", LenType.prec, 5, 0, false);
        public ColumnInfo STATEMENT_TYPE = new ColumnInfo(nameof(STATEMENT_TYPE), DbType.Int16, "NUMBER", LenType.prec, 5, 0, true);
        public ColumnInfo PREREQUISITE = new ColumnInfo(nameof(PREREQUISITE), DbType.Boolean, "NUMBER", LenType.none, 1, 0, false);
        public ColumnInfo ERROR_MESSAGE = new ColumnInfo(nameof(ERROR_MESSAGE), DbType.String, "VARCHAR2", LenType.len, 2147483647, 0, true);
        public ColumnInfo STACKTRACE = new ColumnInfo(nameof(STACKTRACE), DbType.String, "VARCHAR2", LenType.len, 2147483647, 0, true);


        /// <summary>
        /// Sets only TableName. The builder reads it to name the DBTable and each column, so it
        /// must be set before FromNorneniaDBTableInfo is called.
        /// </summary>
        public IP_SCRIPT_DETAILS(string fullName)
        {
            this.TableName = fullName;
        }
        
    }
}
