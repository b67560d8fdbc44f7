/*
 * Builds the DDL text for a table: CREATE TABLE from the column definitions plus an optional
 * primary-key constraint, or DROP TABLE. Which one depends on the table's DDLStatementType.
 */
using System;
using System.Data;
using System.Linq;

namespace Nornenia.DB
{
    public partial class DBTable
    {
        /// <summary>
        /// Both short constructors leave the statement type as NotSet. ToSqlDefinition throws for
        /// such a table until the type is set.
        /// </summary>
        public DBTable(string fullTableName) : this(fullTableName, DDLStatementType.NotSet, ObjectCreationFlag.NotSet) { }

        public DBTable(string owner, string name) : this(owner, name, DDLStatementType.NotSet, ObjectCreationFlag.NotSet) { }

        /// <summary>
        /// CREATE TABLE with the column definitions and the primary key, or DROP TABLE, by
        /// <see cref="DDLStatementType"/>.
        /// </summary>
        public string ToSqlDefinition()
        {
            switch (DDLStatementType)
            {
                case DDLStatementType.Create:
                    // Null Columns counts as empty. For example, a table s.T with columns A and B
                    // and primary key A gives CREATE TABLE s.T (A…, B…, CONSTRAINT PK_T PRIMARY
                    // KEY (A)). The constraint uses the bare TableName, matching ConstraintName.
                    var parts = (Columns ?? new System.Collections.Generic.List<DBColumn>()).Select(c => c.ToSqlDefinition()).ToList();
                    if (HasPrimaryKey)
                        parts.Add(string.Format("CONSTRAINT PK_{0} PRIMARY KEY ({1})", TableName, string.Join(", ", PrimaryKeys.Select(c => c.ColumnName))));
                    return string.Format("CREATE TABLE {0} ({1})", FullName, string.Join(", ", parts));
                case DDLStatementType.Drop:
                    return "DROP TABLE " + FullName;
                // Reached for NotSet and any other type.
                default:
                    throw new NotSupportedException("DDL statement type " + DDLStatementType + " of table " + FullName);
            }
        }

        /// <summary>Name of the primary-key constraint (PK_table).</summary>
        public string ConstraintName => "PK_" + TableName;
    }
}
