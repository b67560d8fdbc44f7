/*
 * Describes a table's columns as public ColumnInfo fields. DBTableBuilder.FromNorneniaDBTableInfo
 * reads every public instance field whose type is exactly ColumnInfo by reflection and turns each
 * one into a DBColumn.
 */
using System;
using System.Data;

namespace Nornenia.DB
{
    /// <summary>
    /// Column set read by DBTableBuilder.FromNorneniaDBTableInfo; renaming a field renames the
    /// column.
    /// </summary>
    public class IP_SCRIPT : NorneniaDBTableInfo
    {
        /// <summary>
        /// The arguments run: column name, DbType, database type text, LenType, length or
        /// precision, scale, then a flag. Keep the field type exactly ColumnInfo, because the
        /// builder compares FieldType with typeof(ColumnInfo); a field of a subclass type, or a
        /// property, is skipped.
        /// </summary>
        public ColumnInfo ID = new ColumnInfo(nameof(ID), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo SCRIPT_GUID = new ColumnInfo(nameof(SCRIPT_GUID), DbType.AnsiString, "VARCHAR2", LenType.len, 38, 0, false);
        public ColumnInfo SCRIPT_TYPE = new ColumnInfo(nameof(SCRIPT_TYPE), DbType.Int16, "NUMBER", LenType.prec, 5, 0, true);
        public ColumnInfo SCRIPT_TYPE_NAME = new ColumnInfo(nameof(SCRIPT_TYPE_NAME), DbType.String, "VARCHAR2", LenType.len, 100, 0, true);
        public ColumnInfo VERSION_ID = new ColumnInfo(nameof(VERSION_ID), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo CREATED_BY = new ColumnInfo(nameof(CREATED_BY), DbType.String, "VARCHAR2", LenType.len, 320, 0, false);
        public ColumnInfo CREATED_AT = new ColumnInfo(nameof(CREATED_AT), DbType.DateTime, "TIMESTAMP(3)", LenType.none, 23, 3, false);
        public ColumnInfo DESCRIPTION = new ColumnInfo(nameof(DESCRIPTION), DbType.String, "VARCHAR2", LenType.len, 2000, 0, true);
        public ColumnInfo STATUS = new ColumnInfo(nameof(STATUS), DbType.Int16, "NUMBER", LenType.prec, 5, 0, false);
        public ColumnInfo DETAILS_COUNT = new ColumnInfo(nameof(DETAILS_COUNT), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        /// <summary>
        /// 2147483647 is int.MaxValue, used as the length here and again for STACKTRACE.
        /// </summary>
        public ColumnInfo ERROR_MESSAGE = new ColumnInfo(nameof(ERROR_MESSAGE), DbType.String, "VARCHAR2", LenType.len, 2147483647, 0, true);
        public ColumnInfo PACKAGE_ID = new ColumnInfo(nameof(PACKAGE_ID), DbType.Int32, "NUMBER", LenType.prec, 10, 0, true);
        public ColumnInfo FILE_NAME = new ColumnInfo(nameof(FILE_NAME), DbType.String, "VARCHAR2", LenType.len, 255, 0, true);
        public ColumnInfo CUSTOM_FILE_NAME_SUFFIX = new ColumnInfo(nameof(CUSTOM_FILE_NAME_SUFFIX), DbType.String, "VARCHAR2", LenType.len, 255, 0, true);
        public ColumnInfo STACKTRACE = new ColumnInfo(nameof(STACKTRACE), DbType.String, "VARCHAR2", LenType.len, 2147483647, 0, true);


        /// <summary>
        /// Sets only TableName, which the builder uses as the DBTable name and passes to
        /// DBColumn.FromColumnInfo for each column. No connection is given, unlike the two-argument
        /// CHECKOUTTABLE constructor.
        /// </summary>
        public IP_SCRIPT(string fullName)
        {
            this.TableName = fullName;
        }
        
    }
}
