/*
 * Describes the columns of one database table as public ColumnInfo fields, each pairing a column
 * name with a System.Data DbType, a SQL type name and sizing values; the constructor only records
 * the table name it is given.
 */
using System;
using System.Data;

namespace Nornenia.DB
{
    public class IP_SCRIPT_PACKAGE : NorneniaDBTableInfo
    {
        public ColumnInfo ID = new ColumnInfo("ID", DbType.Int32, "int", LenType.prec, 10, 0, false);
        public ColumnInfo PACKAGE_GUID = new ColumnInfo("PACKAGE_GUID", DbType.AnsiString, "char", LenType.len, 38, 0, false);
        public ColumnInfo NAME = new ColumnInfo("NAME", DbType.String, "nvarchar", LenType.len, 255, 0, false);
        public ColumnInfo DESCRIPTION = new ColumnInfo("DESCRIPTION", DbType.String, "nvarchar", LenType.len, 255, 0, true);
        public ColumnInfo FILE_NAME = new ColumnInfo("FILE_NAME", DbType.String, "nvarchar", LenType.len, 255, 0, false);
        public ColumnInfo CREATED_BY = new ColumnInfo("CREATED_BY", DbType.String, "nvarchar", LenType.len, 255, 0, false);
        /// <summary>
        /// Unlike the other columns, this one passes LenType.none, with 23 and 3 as its sizing
        /// values.
        /// </summary>
        public ColumnInfo CREATED_AT = new ColumnInfo("CREATED_AT", DbType.DateTime, "datetime", LenType.none, 23, 3, false);
        public ColumnInfo STATUS = new ColumnInfo("STATUS", DbType.Int16, "smallint", LenType.prec, 5, 0, false);
        /// <summary>
        /// 2147483647 is int.MaxValue, given as this column's length where the other nvarchar
        /// columns use 255.
        /// </summary>
        public ColumnInfo ERROR_MESSAGE = new ColumnInfo("ERROR_MESSAGE", DbType.String, "nvarchar", LenType.len, 2147483647, 0, true);
        public ColumnInfo PREVIOUS_PACKAGE_ID = new ColumnInfo("PREVIOUS_PACKAGE_ID", DbType.Int32, "int", LenType.prec, 10, 0, true);

        /// <summary>
        /// The name is stored unchanged in the inherited TableName; the class holds no table name
        /// of its own, so the caller decides which table these columns describe.
        /// </summary>
        public IP_SCRIPT_PACKAGE(string fullName)
        {
            TableName = fullName;
        }
    }
}
