/*
 * Adds schema-changing helpers to the logging connection and builds its four log tables. Each
 * helper checks names with the DBAccess validators, builds dialect-specific DDL by branching on
 * IsMSSQL or IsOracle, and passes the text to ExecuteScript together with a ScriptExecutionMode
 * and a shared scriptText list that gathers the statements. CreateLogTables runs these steps in a
 * fixed order, with every step in Record mode, so that each table exists before a later table's
 * foreign key points at it. LogTablesExist tells whether that work is already done.
 * RemoveTableColumn is the one path that runs inside a ScriptLogger from Factory: it commits on
 * success, or marks the script failed and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Nornenia.DB
{
    /// <summary>
    /// Utility class for using ADO.NET
    /// </summary>
    public partial class DBAccess : MarshalByRefObject
    {
        #region DBConnectionLogger
        /// <summary>
        /// a connection with logger functionality that is provided for administration purpose
        /// </summary>
        public partial class DBConnectionLogger: NorneniaDBConnection
        {
            #region create simple stored procedure
            /// <summary>
            /// Checks the table and procedure names, then runs one dialect-specific call on a
            /// command bound to the transaction. On MSSQL it calls the stored procedure
            /// sp_special_recompile with the "table.column" text, the procedure name and a replace
            /// flag of "1". Otherwise it runs DBMS_UTILITY.COMPILE_SCHEMA for the schema part of
            /// fullTableName, with COMPILE_ALL false. When recordScript is true, the statement that
            /// ran is rendered as executable SQL and appended to scriptText.
            /// </summary>
            void CreateColumnProcedure(IDbTransaction transaction, string fullTableName, string columnName,
                string spName, ref List<string> scriptText,
                bool recordScript = false)
            {
                if (!DBAccess.CheckFullTableName(fullTableName, TypeOfDb))
                {
                    throw new ArgumentException("テーブル名[" + fullTableName + "]が不正です。", "fullTableName");
                }
                if (!DBAccess.CheckDbOjectName(spName))
                {
                    throw new ArgumentException("ストアド名[" + spName + "]が不正です。", "spName");
                }
                using (DBAccess.NorneniaDBCommand command = CreateCommand(transaction))
                {
                    // Logging check is switched off only when this statement is to be recorded
                    // into scriptText.
                    if (recordScript) command.TurnOffLoggingCheck();
                    if (IsMSSQL)
                    {
                        string sqlParameter = command.AddParameterInValue("P_sql", fullTableName + "." + columnName);
                        command.AddParameterInValue("P_name", spName);
                        string replaceParameter = command.AddParameterInValue("@P_replace", "1");
                        command.CommandText = "sp_special_recompile";
                        // With CommandType.StoredProcedure, CommandText is read as the procedure
                        // name, and the three parameters above are bound to it by name.
                        command.CommandType = CommandType.StoredProcedure;
                        int affectedRows = command.ExecuteNonQuery();
                    }
                    else
                    {
                        // Splits a qualified "schema.table" name, and only the schema part is used
                        // by the block below.
                        DBAccess.SplitObjectName(fullTableName, out string schema, out string tableName);
                        // The string that AddParameterInValue returns for P_schema is formatted
                        // into the PL/SQL block in place of the schema, so the schema name is
                        // bound as a parameter and is not pasted into the text.
                        string sql = string.Format("BEGIN DBMS_UTILITY.COMPILE_SCHEMA(SCHEMA => {0}, COMPILE_ALL=>FALSE);END;", command.AddParameterInValue("P_schema", schema));
                        command.CommandText = sql;
                        int affectedRows = command.ExecuteNonQuery();
                    }
                    if (recordScript)
                    {
                        // The null check on scriptText comes after ExecuteNonQuery, so a null list
                        // with recordScript set throws ArgumentNullException once the statement
                        // has already run.
                        if (scriptText == null) throw new ArgumentNullException("scriptText");
                        scriptText.Add(command.CreateExecutableSqlStatement());
                    }
                }
            }
            #endregion
            #region foreign key
            /// <summary>
            /// Returns false and emits nothing when a constraint of that name already exists on the
            /// owner table, which makes repeated calls harmless. Otherwise it builds one ALTER
            /// TABLE statement. Example on MSSQL: owner DBO, table T, name FK_X, column A,
            /// referenced DBO.R(ID), cascade on gives "ALTER TABLE DBO.T WITH NOCHECK ADD
            /// CONSTRAINT FK_X FOREIGN KEY (A) REFERENCES DBO.R(ID) ON DELETE CASCADE".
            /// </summary>
            bool CreateForeignKey(DBForeignKeyColumn foreignKey, IDbTransaction transaction,
                ScriptExecutionMode mode, ref List<string> scriptText)
            {
                if(!ConstraintExists(foreignKey.Owner, foreignKey.TableName, foreignKey.ForeignKeyName,
                    transaction))
                {
                    // On SQL Server, WITH NOCHECK adds the key without checking rows that already
                    // exist against it.
                    string noCheck = IsMSSQL ? @" WITH NOCHECK" : string.Empty;
                    string cascade = foreignKey.DeleteCascade ? @" ON DELETE CASCADE" : string.Empty;
                    string sql = @"ALTER TABLE " + foreignKey.Owner + "." + foreignKey.TableName + noCheck + @" ADD CONSTRAINT "
                        + foreignKey.ForeignKeyName + @" FOREIGN KEY (" + foreignKey.ColumnName + @") REFERENCES "
                        + foreignKey.ReferencedColumn.Owner + "." + foreignKey.ReferencedColumn.TableName + "(" + foreignKey.ReferencedColumn.ColumnName + @")" + cascade;
                    // mode is handed on to ExecuteScript unchanged, and CreateLogTables passes
                    // Record here.
                    ExecuteScript(transaction, sql, ref scriptText, mode);
                    return true;
                }
                return false;
            }
            #endregion
            #region Index
            /// <summary>
            /// Returns false when an index of the resolved name already exists. Otherwise it builds
            /// CREATE [UNIQUE] INDEX with a parenthesised key list and, on MSSQL only, an INCLUDE
            /// list, runs it through ExecuteScript and returns true.
            /// </summary>
            bool CreateIndex(DBIndex indexInfo, IDbTransaction transaction, ScriptExecutionMode mode, ref List<string> scriptText)
            {
                // With no explicit name, the column names are joined with no separator before they
                // go to SuggestIndexName; for example, columns A and B on table T give
                // SuggestIndexName("T", "AB").
                string indexName = indexInfo.IndexName ?? SuggestIndexName(indexInfo.TableName, string.Join(@"", indexInfo.SortColumns.Select<SortByColumn, string>(d => d.ColumnName)));
                if (!IndexExists(indexInfo.Owner, indexInfo.TableName, indexName, transaction))
                {
                    string unique = indexInfo.IsUnique ? @"UNIQUE " : "";
                    // Only Oracle schema-qualifies the index name itself; the ON clause is
                    // qualified with the owner for both dialects.
                    string indexOwner = IsOracle ? indexInfo.Owner + "." : "";
                    StringBuilder sql = new StringBuilder(@"CREATE " + unique + @"INDEX " + indexOwner + indexName + @" ON " + indexInfo.Owner + "." + indexInfo.TableName);
                    StringBuilder keyColumns = new StringBuilder();
                    StringBuilder includedColumns = new StringBuilder();
                    for (int n = 0; n < indexInfo.SortColumns.Count; n++)
                    {
                        SortByColumn column = indexInfo.SortColumns[n];
                        // On Oracle every column, Included ones too, goes into the key list,
                        // because no INCLUDE clause is built for that dialect; on MSSQL only Key
                        // columns go there.
                        if (column.Role == IndexColumnRole.Key || IsOracle)
                        {
                            if (keyColumns.Length == 0)
                                keyColumns.Append("(");
                            else
                                keyColumns.Append(", ");
                            keyColumns.Append(column.ColumnName);
                            keyColumns.Append(@" ");
                            // Uses the first three characters of the sort order's enum name, and a
                            // "C" after "Des", so the keyword is ASC or DESC. A name shorter than
                            // three characters throws ArgumentOutOfRangeException.
                            keyColumns.Append(column.SortOrder.ToString().Substring(0, 3));
                            if (column.SortOrder.ToString().StartsWith("Des", StringComparison.OrdinalIgnoreCase))
                                keyColumns.Append("C");
                        }
                        // Included columns are gathered into INCLUDE(...) only on MSSQL, and that
                        // clause is appended straight after the key list with no space, e.g. "ON
                        // DBO.T(A ...)INCLUDE(B)".
                        if (column.Role == IndexColumnRole.Included && IsMSSQL)
                        {
                            if (includedColumns.Length == 0)
                                includedColumns.Append("INCLUDE(");
                            else
                                includedColumns.Append(", ");
                            includedColumns.Append(column.ColumnName);
                        }
                    }
                    // An index with no key column is rejected; on MSSQL this includes an index
                    // whose columns are all Included. The message uses indexInfo.IndexName, which
                    // is null when the name was suggested.
                    if (keyColumns.Length == 0)
                    {
                        throw new ArgumentException("インデックス[" + indexInfo.IndexName + "]の作成にはソートキー列を少なくとも1つ指定してください。");
                    }
                    keyColumns.Append(")");
                    sql.Append(keyColumns);
                    if (includedColumns.Length != 0)
                    {
                        includedColumns.Append(")");
                        sql.Append(includedColumns);
                    }
                    ExecuteScript(transaction, sql.ToString(), ref scriptText, mode);
                    return true;
                }
                return false;
            }
            #endregion

            /// <summary>
            /// Public entry point that always runs in Execute mode; the statements collected in its
            /// local list are not returned.
            /// </summary>
            public void AddTableColum(IDbTransaction transaction, string fullTableName, DBColumn columnInfo)
            {
                ScriptExecutionMode mode = ScriptExecutionMode.Execute;
                List<string> scriptText = new List<string>();
                AddColumn(transaction, fullTableName, columnInfo, mode, ref scriptText);
            }

            /// <summary>
            /// Checks the table and column names, then emits "ALTER TABLE &lt;table&gt; ADD
            /// &lt;definition&gt;". The definition text comes from the column's ToSqlDefinition,
            /// which is given this connection.
            /// </summary>
            void AddColumn(IDbTransaction transaction, string fullTableName, DBColumn columnInfo,
                ScriptExecutionMode mode, ref List<string> scriptText)
            {
                if (!DBAccess.CheckFullTableName(fullTableName, TypeOfDb))
                {
                    throw new ArgumentException("テーブル名[" + fullTableName + "]が不正です。", "fullTableName");
                }
                if (!DBAccess.CheckDbOjectName(columnInfo.ColumnName, TypeOfDb))
                {
                    throw new ArgumentException("カラム名[" + columnInfo.ColumnName + "]が不正です。", "columnName");
                }
                string sql = string.Format("ALTER TABLE {0} ADD {1}", fullTableName, columnInfo.ToSqlDefinition(this));
                ExecuteScript(transaction, sql, ref scriptText, mode);
            }

            /// <summary>
            /// DefaultValue is pasted in as raw SQL, so a text default must carry its own quotes.
            /// Example with DefaultValue "0" and column C: MSSQL gives "ALTER TABLE S.T ADD DEFAULT
            /// 0 FOR C", which adds a default constraint with no name, while the other branch gives
            /// "ALTER TABLE S.T MODIFY C DEFAULT 0".
            /// </summary>
            void SetColumnDefault(IDbTransaction transaction, string fullTableName, DBColumn columnInfo,
                ScriptExecutionMode mode, ref List<string> scriptText)
            {
                if (!DBAccess.CheckFullTableName(fullTableName, TypeOfDb))
                {
                    throw new ArgumentException("テーブル名[" + fullTableName + "]が不正です。", "fullTableName");
                }
                if (!DBAccess.CheckDbOjectName(columnInfo.ColumnName, TypeOfDb))
                {
                    throw new ArgumentException("カラム名[" + columnInfo.ColumnName + "]が不正です。", "columnName");
                }
                string sql = IsMSSQL ? @"ALTER TABLE " + fullTableName + @" ADD DEFAULT " + columnInfo.DefaultValue + @" FOR " + columnInfo.ColumnName
                    : @"ALTER TABLE " + fullTableName + @" MODIFY " + columnInfo.ColumnName + @" DEFAULT " + columnInfo.DefaultValue;
                ExecuteScript(transaction, sql, ref scriptText, mode);
            }

            /// <summary>
            /// On SQL Server a column bound to a default constraint can't be dropped while that
            /// constraint exists. So on MSSQL the constraint's name is first looked up in the sys
            /// catalog through the plain command, and then both drops are sent as one batch. Only
            /// the final DROP text runs through commandLogger.
            /// </summary>
            public override void RemoveTableColumn(IDbTransaction tr, string fullTableName, string columnName)
            {
                if (!DBAccess.CheckFullTableName(fullTableName, TypeOfDb))
                {
                    throw new ArgumentException("テーブル名[" + fullTableName + "]が不正です。", "fullTableName");
                }
                if (!DBAccess.CheckDbOjectName(columnName, TypeOfDb))
                {
                    throw new ArgumentException("カラム名[" + columnName + "]が不正です。", "columnName");
                }
                using (DBAccess.NorneniaDBCommand command = CreateCommand(tr)) {
                    using (DBAccess.DBCommandLogger commandLogger = CreateCommandLogger(tr))
                    {
                        // The script is begun before the try block, so the catch and finally
                        // blocks can always use it: it is committed only after the DROP succeeds,
                        // marked failed with the full exception text and rethrown on error, and
                        // disposed in every case.
                        ScriptLogger script = Factory.BeginScript(Nornenia.DB.ScriptType.Admin);
                        try
                        {
                            string commandText;
                            if (IsMSSQL)
                            {
                                StringBuilder sql = new StringBuilder(@"SELECT default_constraints.name ");
                                sql.AppendFormat(@"FROM sys.all_columns columns ");
                                sql.AppendFormat(@"INNER JOIN sys.default_constraints ON columns.default_object_id = default_constraints.object_id ");
                                // The result of MsSqlObjectId is formatted straight into the query
                                // text, while the column name is bound as the column_name
                                // parameter.
                                sql.AppendFormat(@"WHERE columns.object_id = {0} ", MsSqlObjectId(command, fullTableName));
                                sql.AppendFormat(@"AND columns.name = {0}"
                                    , command.AddParameterInValue("column_name", columnName)
                                    );
                                command.CommandText = sql.ToString();
                                // ExecuteScalar returns nothing when the column has no default
                                // constraint, and ConvertValue then yields the null fallback,
                                // which leads to the plain DROP COLUMN branch.
                                string constraintName = DBAccess.ConvertValue<string>(command.ExecuteScalar(), null);
                                if (!string.IsNullOrEmpty(constraintName))
                                {
                                    // The format puts {2} ahead of {1}, so the constraint is
                                    // dropped before the column in the same batch.
                                    commandText = string.Format(@"ALTER TABLE {0} DROP CONSTRAINT {2}; ALTER TABLE {0} DROP COLUMN {1}",
                                        fullTableName,
                                        columnName,
                                        constraintName
                                        );
                                }
                                else
                                {
                                    commandText = string.Format(@"ALTER TABLE {0} DROP COLUMN {1}",
                                        fullTableName,
                                        columnName
                                        );
                                }
                            }
                            else
                            {
                                // Outside MSSQL the column name goes through QuoteName, while the
                                // MSSQL branches use it as given.
                                commandText = string.Format(@"ALTER TABLE {0} DROP COLUMN {1}",
                                    fullTableName,
                                    command.QuoteName(columnName)
                                    );
                            }
                            commandLogger.CommandText = commandText;
                            commandLogger.ExecuteNonQuery();
                            script.CommitScript();
                        }
                        catch (Exception ex)
                        {
                            script.SetAsFailed(ex.ToString());
                            throw;
                        }
                        finally
                        {
                            if (script != null) (script as IDisposable).Dispose();
                        }
                    }
                }
            }


            /// <summary>
            /// True only when all four log tables exist. They are checked in the order setup
            /// version, script, script details, script package, and the check stops at the first
            /// one that is missing.
            /// </summary>
            internal bool LogTablesExist()
            {
                if(TableExists(SetupVersionTab.TableName, LogTransaction))
                {
                    if(TableExists(ScriptTab.TableName, LogTransaction))
                    {
                        if(TableExists(ScriptDetailsTab.TableName, LogTransaction))
                        {
                            return TableExists(ScriptPackageTab.TableName, LogTransaction);
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// scriptText is always replaced with a new list, and every step here passes Record
            /// mode, or recordScript true, so the generated statements come back to the caller
            /// through it. The tables are built in the order setup version, script package, script,
            /// script details, because the script table's foreign keys point at the first two and
            /// script details points at script.
            /// </summary>
            internal void CreateLogTables(out List<string> scriptText)
            {
                scriptText = new List<string>();
                // CreateColumnProcedure runs first, and only when CheckTableColumn reports true
                // for SCRIPT_TEXT on the script details table.
                if(CheckTableColumn(LogTransaction, ScriptDetailsTab.TableName, @"SCRIPT_TEXT"))
                {
                    CreateColumnProcedure(LogTransaction, ScriptDetailsTab.TableName,
                        @"SCRIPT_TEXT", @"maxstring_comment_ref", ref scriptText, true);
                }
                // A single builder serves all four tables, and each brace block below keeps its
                // own local table variable.
                DBTableBuilder builder = new DBTableBuilder();
                {
                    // Setup version table: CREATED_AT and CREATED_BY default to the current date
                    // and the current database user. It has primary key ID, a self-referencing key
                    // FK_SV_PV from PREVIOUS_VERSION_ID to ID, a unique index UK_SV over setup
                    // type plus the four version parts, and a unique index on VERSION_GUID.
                    DBTable table = (DBTable)builder.FromNorneniaDBTableInfo(SetupVersionTab)
                        .Columns
                            .SetDefaultValue(SetupVersionTab.CREATED_AT.Name, SqlSnippetCurrentDate())
                            .SetDefaultValue(SetupVersionTab.CREATED_BY.Name, CurrentDatabaseUserName)
                        .Keys
                            .SetPrimaryKey(new string[] { SetupVersionTab.ID.Name })
                            .SetForeignKey(@"FK_SV_PV", SetupVersionTab.PREVIOUS_VERSION_ID.Name, DBColumnBase.FromColumnInfo(SetupVersionTab.TableName, SetupVersionTab.ID))
                        .Indexes
                            .NewIndex(this, true, new List<SortByColumn>() { 
                                new SortByColumn(SetupVersionTab.SETUP_TYPE.Name), new SortByColumn(SetupVersionTab.MAJOR.Name), new SortByColumn(SetupVersionTab.MINOR.Name),
                                new SortByColumn(SetupVersionTab.BUILD.Name), new SortByColumn(SetupVersionTab.REVISION.Name)
                            }, @"UK_SV")
                            .NewIndex(this, true, new SortByColumn(SetupVersionTab.VERSION_GUID.Name), @"UK_SV_GUID");
                    // PrepareTable is given the literal qualified table name and runs before
                    // CreateTable, with both results recorded into the same list.
                    bool prepared = PrepareTable(DefaultSchema + @".IP_SETUP_VERSION", LogTransaction, ScriptExecutionMode.Record, ref scriptText);
                    bool created = CreateTable(LogTransaction, table, ref scriptText, ScriptExecutionMode.Record);
                }
                {
                    // Script package table: CREATED_AT defaults to the current date,
                    // PREVIOUS_PACKAGE_ID refers back to ID on the same table, and both
                    // PACKAGE_GUID and NAME carry unique indexes.
                    DBTable table = (DBTable)builder.FromNorneniaDBTableInfo(ScriptPackageTab)
                        .Columns
                            .SetDefaultValue(ScriptPackageTab.CREATED_AT.Name, SqlSnippetCurrentDate())
                        .Keys
                            .SetPrimaryKey(new string[] { ScriptPackageTab.ID.Name })
                            .SetForeignKey(@"FK_SP_PK", ScriptPackageTab.PREVIOUS_PACKAGE_ID.Name, DBColumnBase.FromColumnInfo(ScriptPackageTab.TableName, ScriptPackageTab.ID))
                        .Indexes
                            .NewIndex(this, true, new SortByColumn(ScriptPackageTab.PACKAGE_GUID.Name), @"UK_SP_GUID")
                            .NewIndex(this, true, new SortByColumn(ScriptPackageTab.NAME.Name), @"UK_SP_name");
                    bool prepared = PrepareTable(DefaultSchema + @".IP_SCRIPT_PACKAGE", LogTransaction, ScriptExecutionMode.Record, ref scriptText);
                    bool created = CreateTable(LogTransaction, table, ref scriptText, ScriptExecutionMode.Record);
                }
                {
                    // Script table: DETAILS_COUNT defaults to 0, and FK_SP_SV and FK_SP_PG point
                    // at the setup version and script package tables built above.
                    DBTable table = (DBTable)builder.FromNorneniaDBTableInfo(ScriptTab)
                        .Columns
                            .SetDefaultValue(ScriptTab.CREATED_AT.Name, SqlSnippetCurrentDate())
                            .SetDefaultValue(ScriptTab.CREATED_BY.Name, CurrentDatabaseUserName)
                            .SetDefaultValue(ScriptTab.DETAILS_COUNT.Name, @"0")
                        .Keys
                            .SetPrimaryKey(new string[] { ScriptTab.ID.Name })
                            .SetForeignKey(@"FK_SP_SV", ScriptTab.VERSION_ID.Name, DBColumnBase.FromColumnInfo(SetupVersionTab.TableName, SetupVersionTab.ID))
                            .SetForeignKey(@"FK_SP_PG", ScriptTab.PACKAGE_ID.Name, DBColumnBase.FromColumnInfo(ScriptPackageTab.TableName, ScriptPackageTab.ID))
                        .Indexes
                            .NewIndex(this, true, new SortByColumn(ScriptTab.SCRIPT_GUID.Name), @"UK_S_GUID");
                    PrepareTable(DefaultSchema + @".IP_SCRIPT", LogTransaction, ScriptExecutionMode.Record, ref scriptText);
                    bool created = CreateTable(LogTransaction, table, ref scriptText, ScriptExecutionMode.Record);
                }
                {
                    // Script details table: ID is an identity column, PREREQUISITE defaults to 0,
                    // and FK_SD_S points at the script table. Unlike the other three, no
                    // PrepareTable call comes before CreateTable here.
                    DBTable table = (DBTable)builder.FromNorneniaDBTableInfo(ScriptDetailsTab)
                        .Columns
                            .SetDefaultValue(ScriptDetailsTab.EXECUTED_BY.Name, CurrentDatabaseUserName)
                            .SetDefaultValue(ScriptDetailsTab.EXECUTED_AT.Name, SqlSnippetCurrentDate())
                            .SetDefaultValue(ScriptDetailsTab.PREREQUISITE.Name, @"0")
                            .SetIdentity(ScriptDetailsTab.ID.Name)
                        .Keys
                            .SetPrimaryKey(new string[] { ScriptDetailsTab.ID.Name })
                            .SetForeignKey(@"FK_SD_S", ScriptDetailsTab.SCRIPT_ID.Name, DBColumnBase.FromColumnInfo(ScriptTab.TableName, ScriptTab.ID))
                        .Indexes
                            .NewIndex(this, true, new SortByColumn(ScriptDetailsTab.STATEMENT_GUID.Name), @"UK_SD_STATEMENT_GUID");
                    bool created = CreateTable(LogTransaction, table, ref scriptText, ScriptExecutionMode.Record);
                }
            }
        }   // DBConnectionLogger class
        #endregion
    }
}
