/*
 * Identifies one table column by adding a column name to the table identity kept by DBTableBase.
 * FromColumnInfo builds one from a full table name, taking only the ColumnInfo's Name.
 */
using System;

namespace Nornenia.DB
{
    [Serializable]
    public class DBColumnBase : DBTableBase
    {
        public DBColumnBase(string owner, string tableName, string columnName) : base(owner, tableName)
        {
            ColumnName = columnName;
        }

        public DBColumnBase(string fullTableName, string columnName) : base(fullTableName)
        {
            ColumnName = columnName;
        }

        public string ColumnName { get; }

        public static DBColumnBase FromColumnInfo(string fullTableName, ColumnInfo column)
        {
            return new DBColumnBase(fullTableName, column.Name);
        }
    }
}
