// Added for the build (issue 12): members of the DB layer that the first commit uses and declares
// nowhere (script modes, ScriptLogger.Begin, SetupAssemblyScriptLogger, the public
// NorneniaDBCommand.ExecuteNonQuery, DBTable.ToSqlDefinition).
using System;
using System.Linq;
using System.Reflection;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        /// <summary>How a DDL statement of the table builders is handled.</summary>
        public enum ScriptExecutionMode
        {
            /// <summary>Run it against the database.</summary>
            Execute,
            /// <summary>Only add it to the script text.</summary>
            Record
        }

        /// <summary>How the logging-table setup handles a statement.</summary>
        public enum ScriptExecuteMode
        {
            ExecuteAndRecord,
            ExecuteOnly,
            RecordOnly
        }

        public partial class ScriptLogger
        {
            /// <summary>Starts the script (the virtual <see cref="BeginScript"/> of the logger type).</summary>
            internal IScriptLogger Begin()
            {
                return BeginScript();
            }
        }

        /// <summary>Logs the setup script of an assembly (script type Setup).</summary>
        internal class SetupAssemblyScriptLogger : ScriptLogger
        {
            private readonly Assembly assembly;

            internal SetupAssemblyScriptLogger(DBConnectionLogger connection, Assembly assembly)
                : base(connection, connection.SetupVersion, ScriptType.Setup)
            {
                this.assembly = assembly ?? throw new ArgumentNullException(nameof(assembly));
            }

            internal Assembly Assembly => assembly;
        }

        public partial class NorneniaDBCommand
        {
            /// <summary>Runs the statement; refused when logging is forced (see _ExecuteNonQuery).</summary>
            public int ExecuteNonQuery()
            {
                return _ExecuteNonQuery(true);
            }
        }
    }

    public partial class DBTable
    {
        /// <summary>
        /// CREATE TABLE with the column definitions and the primary key, or DROP TABLE, by
        /// <see cref="DDLStatementType"/>.
        /// </summary>
        public string ToSqlDefinition()
        {
            switch (DDLStatementType)
            {
                case DDLStatementType.Create:
                    var parts = (Columns ?? new System.Collections.Generic.List<DBColumn>()).Select(c => c.ToSqlDefinition()).ToList();
                    if (HasPrimaryKey)
                        parts.Add(string.Format("CONSTRAINT PK_{0} PRIMARY KEY ({1})", TableName, string.Join(", ", PrimaryKeys.Select(c => c.ColumnName))));
                    return string.Format("CREATE TABLE {0} ({1})", FullName, string.Join(", ", parts));
                case DDLStatementType.Drop:
                    return "DROP TABLE " + FullName;
                default:
                    throw new NotSupportedException("DDL statement type " + DDLStatementType + " of table " + FullName);
            }
        }
    }
}
