/*
 * Declares the columns of a setup-version table as public ColumnInfo fields: MAJOR, MINOR, BUILD
 * and REVISION numbers, a version GUID, creator fields, status, error text and
 * PREVIOUS_VERSION_ID. DBTableBuilder.FromNorneniaDBTableInfo reads these fields by reflection and
 * turns each one into a DBColumn.
 */
using System;
using System.Data;

namespace Nornenia.DB
{
    /// <summary>
    /// Column set read by DBTableBuilder.FromNorneniaDBTableInfo; renaming a field renames the
    /// column.
    /// </summary>
    public partial class IP_SETUP_VERSION : NorneniaDBTableInfo
    {
        public ColumnInfo ID = new ColumnInfo(nameof(ID), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        /// <summary>
        /// SETUP_TYPE and VERSION_GUID use DbType.AnsiString, while the CREATED_ fields use
        /// DbType.String, though all of them declare VARCHAR2.
        /// </summary>
        public ColumnInfo SETUP_TYPE = new ColumnInfo(nameof(SETUP_TYPE), DbType.AnsiString, "VARCHAR2", LenType.len, 100, 0, false);
        public ColumnInfo MAJOR = new ColumnInfo(nameof(MAJOR), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo MINOR = new ColumnInfo(nameof(MINOR), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo BUILD = new ColumnInfo(nameof(BUILD), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo REVISION = new ColumnInfo(nameof(REVISION), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo VERSION_GUID = new ColumnInfo(nameof(VERSION_GUID), DbType.AnsiString, "VARCHAR2", LenType.len, 38, 0, false);
        public ColumnInfo CREATED_BY = new ColumnInfo(nameof(CREATED_BY), DbType.String, "VARCHAR2", LenType.len, 255, 0, false);
        public ColumnInfo CREATED_FROM_PROCESS = new ColumnInfo(nameof(CREATED_FROM_PROCESS), DbType.String, "VARCHAR2", LenType.len, 255, 0, false);
        public ColumnInfo CREATED_FROM_ASSEMBLY = new ColumnInfo(nameof(CREATED_FROM_ASSEMBLY), DbType.String, "VARCHAR2", LenType.len, 255, 0, false);
        public ColumnInfo CREATED_AT = new ColumnInfo(nameof(CREATED_AT), DbType.DateTime, "TIMESTAMP(3)", LenType.none, 23, 3, false);
        public ColumnInfo STATUS = new ColumnInfo(nameof(STATUS), DbType.Int16, "NUMBER", LenType.prec, 5, 0, false);
        public ColumnInfo ERROR_MESSAGE = new ColumnInfo(nameof(ERROR_MESSAGE), DbType.String, "VARCHAR2", LenType.len, 2147483647, 0, true);
        /// <summary>
        /// The last argument is true only here and on ERROR_MESSAGE in this class; every other
        /// column passes false.
        /// </summary>
        public ColumnInfo PREVIOUS_VERSION_ID = new ColumnInfo(nameof(PREVIOUS_VERSION_ID), DbType.Int32, "NUMBER", LenType.prec, 10, 0, true);


        /// <summary>
        /// The field initializers run before this body, so each instance gets its own ColumnInfo
        /// objects; TableName is set afterward and names the DBTable that the builder creates.
        /// </summary>
        public IP_SETUP_VERSION(string fullName)
        {
            this.TableName = fullName;
        }
        
        
    }
}
