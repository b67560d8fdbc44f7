/*
 * Builds and runs DDL that adds or drops custom columns, adds primary keys and adds the A_SYS_M
 * column on a unit's archive tables, lists table columns, and exposes unit settings as properties.
 * The Sql-building methods (AddColumnSql, DelColumnSql, EnsurePrimaryKeySql) only return statement
 * arrays. The public wrappers first run a guard (CheckEmpty, or a count query in DelColumn) and
 * then hand the array and a logger to one shared executing call. Overloads without a logger pass
 * either a fresh external DBContextLogger or null. Every table name is resolved through
 * GetTableName, which gets its names from GetTableNames, and the result there depends on
 * IsUnitLoaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Nornenia;
using Nornenia.DB;
using System.Data;
using static Nornenia.DB.DBAccess;
using static Nornenia.Archive.NorneniaArchiveAccessInt;

namespace Nornenia.Archive.Config
{
    public partial class UnitConfigurator : MarshalByRefObject
    {
        internal partial class UnitC : IUnitConfig
        {

            /// <summary>
            /// Builds ALTER TABLE ADD statements for both the base and the version table of tabType
            /// without running them. The name is upper-cased first, so "amount" becomes AMOUNT both
            /// in the SQL and in the existence check. Example: a Len1 type with guiName CHAR, len1
            /// 40 and nullable false gives "ALTER TABLE &lt;table&gt; ADD AMOUNT CHAR(40) NOT
            /// NULL". The returned array may be empty when doCheckEmpty is true and both tables
            /// already hold the column.
            /// </summary>
            public string[] AddColumnSql(TableType tabType, ColumnType newColumn, string name, int len1, int len2, bool nullable, bool doCheckEmpty)
            {
                name = name.ToUpper();

                // Both names are resolved so that one call keeps the base table and its version
                // table in step.
                string table = this.GetTableName(tabType, false);
                string tableV = this.GetTableName(tabType, true);

                string type = newColumn.guiName;
                // A Len1 type gets one length, e.g. len1=40 gives "(40)". Len1Len2 and Len2 types
                // get both, e.g. len1=10, len2=2 gives "(10,2)". Any other
                // length type adds no suffix.
                if (newColumn.lenType == LenType.Len1)
                {
                    type += $"({len1})";
                }
                else if (newColumn.lenType == LenType.Len1Len2 || newColumn.lenType == LenType.Len2)
                {
                    type += $"({len1},{len2})";
                }

                // nullable picks the trailing clause. True gives "NULL" and false gives "NOT
                // NULL".
                string nullStr = string.Empty;
                string notStr = "NOT ";
                if (nullable)
                {
                    nullStr = "NULL";
                }
                else
                {
                    nullStr = "NOT NULL";
                }

                string sql = $"ALTER TABLE {table} ADD {name} {type} {nullStr}";
                string sqlV = $"ALTER TABLE {tableV} ADD {name} {type} {nullStr}";

                // Both flags start true, so when doCheckEmpty is false both statements are emitted
                // even if the column already exists.
                bool addColToArchive = true;
                bool addColToArchiveV = true;
                if (doCheckEmpty)
                {
                    // ColumnExisit lists each table's columns with system columns included and
                    // compares case-insensitively. A column already present suppresses only that
                    // table's statement.
                    var archive = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1;
                    if (ColumnExisit(archive, table, name))
                    {
                        addColToArchive = false;
                    }
                    if (ColumnExisit(archive, tableV, name))
                    {
                        addColToArchiveV = false;
                    }
                }

                // Order of the result: base table, then version table, then the association
                // statement.
                List<string> sqls = new List<string>();
                if (addColToArchive)
                {
                    sqls.Add(sql);
                }
                if (addColToArchiveV)
                {
                    sqls.Add(sqlV);
                }

                // The association depends only on the base-table add. If the base Description
                // table already has the column, no association is emitted, even when the version
                // table still gets it.
                if (tabType == TableType.Description
                    && addColToArchive)
                {
                    TableNames tableNames = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd[c6bf45a5da191a4393bc1490719e14aeb.id].c8f4fd063d7c3f01a41f764228b40ef48;
                    // Traced example: Info table INFO and name AMOUNT give "CREATE ASSOCIATION
                    // INFO (AMOUNT) REFERENCES AMOUNT(AMOUNT)".
                    string assocCommand = string.Format("CREATE ASSOCIATION {0} ({1}) REFERENCES {1}({1})", tableNames.Info, name, notStr);
                    sqls.Add(assocCommand);
                }

                return sqls.ToArray();
            }

            /// <summary>
            /// Opens a DB context on the archive connection and returns true when the base table of
            /// tab has at least one primary key column. It only reads. The using block disposes the
            /// context.
            /// </summary>
            public bool CheckPrimaryKey(TableType tab)
            {
                var tableN = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd[c6bf45a5da191a4393bc1490719e14aeb.id].c8f4fd063d7c3f01a41f764228b40ef48;
              
                using (DBContext dbContext = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.cc92f54251a28092d735bea6e05e0da4a(cf8395120b29591d7c0b04ce65cbfcf0b, c386d9fc664a9d850693640d18165733a))
                {
                    var columns = dbContext.Connection.TablePrimaryKeyColumnsEx(dbContext.Transaction, this.GetTableName(tab));
                    return columns.Length > 0;
                }
            }

            /// <summary>
            /// Builds drop statements for the base and version table, with the name upper-cased.
            /// Unlike AddColumnSql, it does no existence check, so both drops are always returned.
            /// For Description, a MODIFY ASSOCIATION on the Info table follows after both drops.
            /// </summary>
            public string[] DelColumnSql(TableType tabType, string name)
            {
                TableNames tableNames = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd[c6bf45a5da191a4393bc1490719e14aeb.id].c8f4fd063d7c3f01a41f764228b40ef48;

                name = name.ToUpper();

                string table = this.GetTableName(tabType, false);
                string tableV = this.GetTableName(tabType, true);

                string sql = $"ALTER TABLE {table} DROP COLUMN {name}";
                string sqlV = $"ALTER TABLE {tableV} DROP COLUMN {name}";
                string assocCommand = $"MODIFY ASSOCIATION {tableNames.Info} DROP ({name})";

                if (tabType == TableType.Description)
                {
                    return new string[] { sql, sqlV, assocCommand };
                }
                else
                {
                    return new string[] { sql, sqlV };
                }


            }

            /// <summary>
            /// Overload that passes a null logger on to the executing call.
            /// </summary>
            public bool EnsureNorneniaArchiveColumns()
            {
                return this.EnsureNorneniaArchiveColumns(null);
            }
            /// <summary>
            ///     stellt sicher das die SYSM columns in archive.content,... existieren
            /// </summary>
            public bool EnsureNorneniaArchiveColumns(DBContextLogger dbContextLogger)
            {
                TableNames tableNames = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd[c6bf45a5da191a4393bc1490719e14aeb.id].c8f4fd063d7c3f01a41f764228b40ef48;

                var norneniaArchiveCon = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1;

                // On PostgreSQL nullStr is "NULL", elsewhere it is empty. For table X this gives
                // "ALTER TABLE X ADD A_SYS_M NULL NULL" on PostgreSQL and "ALTER TABLE X ADD
                // A_SYS_M  NULL" on other databases.
                string nullStr = norneniaArchiveCon.cde31af7b9ebb28f8bdb64ef6afb885f5 == DatabaseType.PostgreSQL
                    ? "NULL"
                    : "";

                // The right side of each |= is always evaluated, so all four tables (content,
                // content version, extension, extension version) are checked. The result is true
                // if any of them got the column.
                bool retVal = false;
                retVal |= EnsureNorneniaArchiveColumnsTable(norneniaArchiveCon, tableNames.Cont, "A_SYS_M", nullStr, dbContextLogger);
                retVal |= EnsureNorneniaArchiveColumnsTable(norneniaArchiveCon, tableNames.ContV, "A_SYS_M", nullStr, dbContextLogger);
                retVal |= EnsureNorneniaArchiveColumnsTable(norneniaArchiveCon, tableNames.Ext, "A_SYS_M", nullStr, dbContextLogger);
                retVal |= EnsureNorneniaArchiveColumnsTable(norneniaArchiveCon, tableNames.ExtV, "A_SYS_M", nullStr, dbContextLogger);
                return retVal;
                
            }

            public bool EnsurePrimaryKey(TableType tab)
            {
                // Overload that passes a null logger.
                return this.EnsurePrimaryKey(tab, null);
            }
            public bool EnsurePrimaryKey(TableType tab, DBContextLogger dbContextLogger)
            {
                var tableN = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd[c6bf45a5da191a4393bc1490719e14aeb.id].c8f4fd063d7c3f01a41f764228b40ef48;
                var t = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1;

                // EnsurePrimaryKeySql returns null when a key already exists, and that value is
                // passed on to the executing call as is. The return value is true only when
                // statements were produced.
                var sqls = EnsurePrimaryKeySql(tab);
                c456c4f2986e2f333f39a9d92f5dd750a.c697087a01b063586abead5ac638d0e24(sqls, dbContextLogger);

                return sqls != null && sqls.Length != 0;
            }

            /// <summary>
            /// Splits the base table name into owner and bare name and reads its primary key
            /// columns. It returns null when a key exists. Otherwise it returns the statements that
            /// add one, and none of them is run here.
            /// </summary>
            public string[] EnsurePrimaryKeySql(TableType tab)
            {
                var tableN = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd[c6bf45a5da191a4393bc1490719e14aeb.id].c8f4fd063d7c3f01a41f764228b40ef48;
                using (DBContext dbContext = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.cc92f54251a28092d735bea6e05e0da4a(cf8395120b29591d7c0b04ce65cbfcf0b, c386d9fc664a9d850693640d18165733a))
                {
                    string owner;
                    string name;
                    bool res = DBAccess.SplitObjectName(GetTableName(tab), out owner, out name);
                    var columns = dbContext.Connection.TablePrimaryKeyColumnsEx(dbContext.Transaction, owner, name);

                    if (columns.Length == 0)
                    {
                        // Key column per table type: Extension uses EXT_REF, Content uses
                        // CONT_REF, and Description plus any other type keep RN.
                        string pkfield = "RN";
                        switch (tab)
                        {
                            case TableType.Extension:
                                pkfield = "EXT_REF";
                                break;
                            case TableType.Content:
                                pkfield = "CONT_REF";
                                break;
                            case TableType.Description:
                                pkfield = "RN";
                                break;
                        }

                        // The constraint name repeats the bare table name, e.g. table DOCS gives
                        // DOCS_PK_DOCS. The ALTER TABLE uses the full table name, owner included.
                        string sql = $"ALTER TABLE {GetTableName(tab)} ADD CONSTRAINT {name}_PK_{name} PRIMARY KEY({pkfield})";
                        // PostgreSQL gets an extra statement placed before the constraint. It ties
                        // the sequence named <name>_<pkfield>_seq to the key column. Example:
                        // owner ARC, table DOCS and Content give "ALTER SEQUENCE
                        // ARC.DOCS_CONT_REF_seq OWNED BY ARC.DOCS.CONT_REF;".
                        if (dbContext.Connection.TypeOfDb == DatabaseType.PostgreSQL)
                        {
                            string autoIncrStr = $"ALTER SEQUENCE {owner}.{name}_{pkfield}_seq OWNED BY {owner}.{name}.{pkfield};";

                            return new[] { autoIncrStr, sql };
                        }
                        else
                        {
                            return new[] { sql };
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }


            /// <summary>
            /// fügt an einer Tabelle eine Spalte mit SYS_M bzw. A_SYS_M ein wenn diese noch nicht vorhanden ist
            /// </summary>
            private bool EnsureNorneniaArchiveColumnsTable(A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587 norneniaArchiveCon, string tableName,
                string columnName, string nullStr, DBContextLogger dbContextLogger)
            {
                // The ALTER runs at once, and only when the column is missing. The method returns
                // true when it issued the statement and false when the column existed, so repeated
                // calls add the column at most once.
                if (! ColumnExisit(norneniaArchiveCon, tableName, columnName))
                {
                    var sqlTemplate = $@"ALTER TABLE {tableName} ADD {columnName} {nullStr} NULL";

                    c456c4f2986e2f333f39a9d92f5dd750a.c697087a01b063586abead5ac638d0e24(sqlTemplate, dbContextLogger);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Lists all columns, system ones included, through ListColumnsEx and matches the name
            /// ignoring case. It stops at the first match. ListColumnsEx drops columns whose type
            /// GetColumnDbType rejects, so such a column is reported as missing here.
            /// </summary>
            private bool ColumnExisit(A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587 norneniaArchiveCon, string tableName, string columnName)
            {
                var norneniaColumns = ListColumnsEx(norneniaArchiveCon, tableName, true);
                foreach (var norneniaColumn in norneniaColumns)
                {
                    if (norneniaColumn.colName.Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Extension and Info read their own tables, Description the description table. Every
            /// other type reads the content table.
            /// </summary>
            public Column[] ListColumns(TableType tabType, bool includeSystem)
            {
                TableNames tableNames = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd[c6bf45a5da191a4393bc1490719e14aeb.id].c8f4fd063d7c3f01a41f764228b40ef48;
                var con = c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1;


                string tableName;
                // Only base tables are read, never version tables. Example: Info reads
                // tableNames.Info, and None falls through to tableNames.Cont, whereas GetTableName
                // maps None to the description table.
                if (tabType != TableType.Description)
                {
                    tableName = tabType == TableType.Extension ? tableNames.Ext : tabType == TableType.Info ? tableNames.Info : tableNames.Cont;
                }
                else
                {
                    tableName = tableNames.Desc;
                }
                return ListColumnsEx(con, tableName, includeSystem).ToArray();
            }

            /// <summary>
            /// Returns the table's columns as Column objects, leaving out system columns unless
            /// includeSystem is true. The context is opened on dbCon, which can differ from the
            /// unit's own connection.
            /// </summary>
            public List<Column> ListColumnsEx(A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587 dbCon, string combinedTableName, bool includeSystem)
            {
                string tableName;
                string tableOwner;
                var r = DBAccess.SplitObjectName(combinedTableName, out tableOwner, out tableName);
                // A bare name such as DOCS has no owner part, so the owner comes from dbCon. The
                // full name is then rebuilt with BuildObjectName before the catalog read.
                if (string.IsNullOrEmpty(tableOwner))
                {
                    tableOwner = dbCon.c3f5fd7132cc440209e46effe68c9e8de;
                }
                using (DBContext dbContext = dbCon.cc92f54251a28092d735bea6e05e0da4a(cf8395120b29591d7c0b04ce65cbfcf0b, c386d9fc664a9d850693640d18165733a))
                {
                    List<ColumnInfo> cols = dbContext.Connection.ReadTableColums(dbContext.Transaction, DBAccess.BuildObjectName(tableOwner, tableName));

                    List<Column> archCols = new List<Column>();
                    foreach (var col in cols)
                    {
                        if (!includeSystem)
                        {
                            // The name from the catalog is upper-cased before the ContainsKey
                            // lookup in the system-column map.
                            if (c0e5765854d99e8d97caa4bc4834520d8.ContainsKey(col.Name.ToUpper()))
                            {
                                // Skip system columns.
                                continue;
                            }
                        }

                        try
                        {
                            // The conversion depends on the database type. If it throws, only this
                            // column is dropped, so the list can be shorter than the table's real
                            // column count.
                            System.Data.DbType dbType = DBAccess.GetColumnDbType(dbContext.Connection.TypeOfDb, col.Type);
                            archCols.Add(new Column(dbType, col.Type, col.LenType, col.Name, col.Len1, col.Len2, col.Nullable));
                        }
                        catch (Exception)
                        {
                            // Ignore columns whose db data type is not supported in the current implementation.
                        }
                    }
                    return archCols;
                }
            }

            public void AddColumnIfMissing(TableType tabType, string typeName, string name, bool nullable)
            {
                // The overload without a logger creates an external DBContextLogger with null
                // arguments and delegates.
                AddColumnIfMissing(tabType, typeName, name, nullable, DBContextLogger.CreateExternalDBContext(null, null));
            }

            public void AddColumnIfMissing(TableType tabType, string typeName, string name, bool nullable, DBContextLogger dbContextLogger)
            {
                // The statements are built before CheckEmpty but run only after it. A failing
                // check therefore throws before anything is executed.
                var sqls = c1148e9ecc0f7c8f2e8df1c01bbc572fc(tabType, typeName, name, nullable, true);
                // CheckEmpty runs even when both tables already hold the column. A not-null
                // request on a table that fails the check throws even though no statement would
                // run.
                CheckEmpty(tabType, nullable);
                c456c4f2986e2f333f39a9d92f5dd750a.c697087a01b063586abead5ac638d0e24(sqls, dbContextLogger);
            }

            public void AddColumnIfMissing(TableType tabType, ColumnType newColumn, string name, int len1, int len2, bool nullable)
            {
                AddColumnIfMissing(tabType, newColumn, name, len1, len2, nullable, DBContextLogger.CreateExternalDBContext(null, null));
            }

            public void AddColumnIfMissing(TableType tabType, ColumnType newColumn, string name, int len1, int len2, bool nullable, DBContextLogger dbContextLogger)
            {
                // Passing true as the last argument makes AddColumnSql skip tables that already
                // have the column, so only the missing parts are added.
                var sqls = AddColumnSql(tabType, newColumn, name, len1, len2, nullable, true);
                CheckEmpty(tabType, nullable);
                c456c4f2986e2f333f39a9d92f5dd750a.c697087a01b063586abead5ac638d0e24(sqls, dbContextLogger);
            }

            public void AddColumnByTypeName(TableType tabType, string typeName, string name, bool nullable)
            {
                // The overload without a logger creates an external logger and delegates.
                AddColumnByTypeName(tabType, typeName, name, nullable, DBContextLogger.CreateExternalDBContext(null, null));
            }

            public void AddColumnByTypeName(TableType tabType, string typeName, string name, bool nullable, DBContextLogger dbContextLogger)
            {
                // Same order as AddColumnIfMissing: build the statements, guard with CheckEmpty,
                // then execute.
                var sqls = c562edfaba2c0e8a339aafcc38b12b842(tabType, typeName, name, nullable);
                CheckEmpty(tabType, nullable);
                c456c4f2986e2f333f39a9d92f5dd750a.c697087a01b063586abead5ac638d0e24(sqls, dbContextLogger);
            }

            public void DelColumn(TableType tabType, string name)
            {
                // The overload without a logger creates an external logger and delegates.
                this.DelColumn(tabType, name, DBContextLogger.CreateExternalDBContext(null, null));
            }

            /// <summary>
            /// deletes column in all archive tables
            /// if the column holds values an exception is thrown
            /// </summary>
            public void DelColumn(TableType tabType, string name, DBContextLogger dbContextLogger)
            {
                string table = this.GetTableName(tabType, false);

                // When the flag is false, " ADD SET" is appended. Example: name AMOUNT, table DOCS
                // and flag false give "SELECT COUNT(AMOUNT) FROM DOCS WHERE UPPER(AMOUNT) <>
                // 'NULL'  ADD SET".
                string addSql = !c456c4f2986e2f333f39a9d92f5dd750a.c95aaabd7d228be75cc4a62a0e6a70b51 ? " ADD SET" : "";
                string selectSql = $"SELECT COUNT({name}) FROM {table} WHERE UPPER({name}) <> 'NULL' {addSql}";

                // Only the base table is counted. Any nonzero count throws
                // NorneniaColumnNotEmptyException before the drop statements are built, so no
                // table is altered.
                int count = Convert.ToInt32(c456c4f2986e2f333f39a9d92f5dd750a.c4a5e3dd907ba7e3223a9793f5a412e8b(selectSql));
                if (count != 0)
                {
                    throw new NorneniaColumnNotEmptyException(this, name);
                }

                // DelColumnSql supplies the base drop, the version drop and, for Description, the
                // association change, run in that order.
                string[] removeColSqls = this.DelColumnSql(tabType, name);

                c456c4f2986e2f333f39a9d92f5dd750a.c697087a01b063586abead5ac638d0e24(removeColSqls, dbContextLogger);

            }

            /// <summary>
            /// Checks Unit for empty Tables, <see cref="NorneniaTableNotEmpty"/>
            /// </summary>
            private void CheckEmpty(TableType tabType, bool nullable)
            {
                // Only non-nullable additions are guarded, and only the base table is checked.
                // Nullable columns skip the check entirely.
                if (!nullable)
                {
                    string table = this.GetTableName(tabType, false);
                    if (!c456c4f2986e2f333f39a9d92f5dd750a.cdac39e1d0641ccebdac088813857a6f5(table))
                    {
                        throw new NorneniaTableNotEmpty(this, table);
                    }
                }
            }

            /// <summary>
            /// Adds a custom column to unit, cf. <see cref="IUnitConfig.AddColumn(TableType, ColumnType, string, int, int, bool)"/>
            /// </summary>
            public void AddColumn(TableType tabType, ColumnType newColumn, string name, int len1, int len2, bool nullable)
            {
                // The overload without a logger creates an external logger and delegates.
                AddColumn(tabType, newColumn, name, len1, len2, nullable, DBContextLogger.CreateExternalDBContext(null, null));
            }

            /// <summary>
            /// Adds a custom column to unit, cf. <see cref="IUnitConfig.AddColumn(TableType, ColumnType, string, int, int, bool)"/>
            /// </summary>
            public void AddColumn(TableType tabType, ColumnType newColumn, string name, int len1, int len2, bool nullable, DBContextLogger dbContextLogger)
            {
                // Same build, check and execute order as AddColumnIfMissing, but this call does
                // not pass true as the existence-check flag.
                var sqls = AddColumnSql(tabType, newColumn, name, len1, len2, nullable);
                CheckEmpty(tabType, nullable);
                c456c4f2986e2f333f39a9d92f5dd750a.c697087a01b063586abead5ac638d0e24(sqls, dbContextLogger);
            }

            public void Save()
            {
                // The RetentionTime object is converted and assigned to RetentionTimes before the
                // outer Save runs, so Save sees the current retention settings.
                c6bf45a5da191a4393bc1490719e14aeb.RetentionTimes = RetentionDefinition.ce143002034cde19940004dc07a0818b2(cdffe6fb53a73d384a562a3a7dc353828);
                c456c4f2986e2f333f39a9d92f5dd750a.Save();
            }

            #region Properties

            /// <summary>
            /// The HSM, storage and status setters write straight through to the unit fields with
            /// no validation.
            /// </summary>
            public int HsmSchemeContent
            {
                get { return c6bf45a5da191a4393bc1490719e14aeb.hsmSchemeForCont; }
                set { c6bf45a5da191a4393bc1490719e14aeb.hsmSchemeForCont = value; }
            }

            public int HsmSchemeExtension
            {
                get { return c6bf45a5da191a4393bc1490719e14aeb.hsmSchemeForExt; }
                set { c6bf45a5da191a4393bc1490719e14aeb.hsmSchemeForExt = value; }
            }

            public int HsmSchemeTemporary
            {
                get { return c6bf45a5da191a4393bc1490719e14aeb.hsmSchemeForTemp; }
                set { c6bf45a5da191a4393bc1490719e14aeb.hsmSchemeForTemp = value; }
            }

            public StorageType FileStorageType
            {
                get { return c6bf45a5da191a4393bc1490719e14aeb.FileStorageType; }
                set { c6bf45a5da191a4393bc1490719e14aeb.FileStorageType = value; }
            }

            public ComponentStatus Status
            {
                get { return c6bf45a5da191a4393bc1490719e14aeb.Status; }
                set { c6bf45a5da191a4393bc1490719e14aeb.Status = value; }
            }

            /// <summary>
            /// ID and Name are read-only views of the unit fields.
            /// </summary>
            public short ID
            {
                get { return c6bf45a5da191a4393bc1490719e14aeb.id; }
            }

            public string Name
            {
                get { return c6bf45a5da191a4393bc1490719e14aeb.name; }
            }

            public RetentionDefinition RetentionTime
            {
                get
                {
                    // Creating the object on first read means the getter never returns null. A
                    // null stored through the setter is replaced by an empty definition on the
                    // next read.
                    if (cdffe6fb53a73d384a562a3a7dc353828 == null)
                    {
                        cdffe6fb53a73d384a562a3a7dc353828 = new RetentionDefinition();
                    }
                    return cdffe6fb53a73d384a562a3a7dc353828;
                }
                set { cdffe6fb53a73d384a562a3a7dc353828 = value; }
            }
            #endregion

            public string GetTableName(TableType tab)
            {
                // Shorthand for the base (non-version) table.
                return GetTableName(tab, false);
            }


            public string GetTableName(TableType tab, bool versionTable)
            {
                var tableN = GetTableNames();
                // Info has no version table, so versionTable is ignored for it. None, Description
                // and any unlisted value go through the default case to Desc or DescV.
                switch (tab)
                {
                    case TableType.Content:
                        if (!versionTable)
                        {
                            return tableN.Cont;
                        }
                        else
                        {
                            return tableN.ContV;
                        }
                    case TableType.Extension:
                        if (!versionTable)
                        {
                            return tableN.Ext;
                        }
                        else
                        {
                            return tableN.ExtV;
                        }

                    case TableType.Info:
                        return tableN.Info;
                    default:
                    case TableType.None:
                    case TableType.Description:
                        if (!versionTable)
                        {
                            return tableN.Desc;
                        }
                        else
                        {
                            return tableN.DescV;
                        }
                }
            }

            public TableNames GetTableNames()
            {
                // A loaded unit takes its names from the connection's map, keyed by unit id.
                // Otherwise the names come from the NorneniaArchiveConnection call when that field
                // is set. As a last step, default names are built from the upper-cased unit name
                // and the connection's owner value.
                if (IsUnitLoaded)
                {
                    return c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd[c6bf45a5da191a4393bc1490719e14aeb.id].c8f4fd063d7c3f01a41f764228b40ef48;
                }
                else
                {
                    if (cf8395120b29591d7c0b04ce65cbfcf0b != null)
                    {
                        return NorneniaArchiveConnection.cc1c936a176c2de3bd75aa4110b821b64(c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1, c6bf45a5da191a4393bc1490719e14aeb.id, c6bf45a5da191a4393bc1490719e14aeb.name, cf8395120b29591d7c0b04ce65cbfcf0b, c386d9fc664a9d850693640d18165733a);
                    }
                    else
                    {
                        var t = new TableNames();
                        t.SetToDefault(c6bf45a5da191a4393bc1490719e14aeb.name.ToUpper(), c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c3f5fd7132cc440209e46effe68c9e8de);
                        return t;
                    }
                }
            }

            internal bool IsUnitLoaded
            {
                // Methods that index the map by id directly, such as DelColumnSql and ListColumns,
                // depend on this being true. GetTableNames checks it first.
                get { return c456c4f2986e2f333f39a9d92f5dd750a.c24e2ee203251c92aa75c12f4e440fcc1.c4f3ac961a44f23a16474d3453fe074dd.ContainsKey(c6bf45a5da191a4393bc1490719e14aeb.id); }
            }

            /// <summary>
            /// A linear search that ignores case and returns false for an empty array.
            /// </summary>
            private bool LookupColumnByName(string columnName, Column[] columns)
            {
                foreach (Column c in columns)
                {
                    if (string.Equals(c.colName, columnName, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }

                return false;
            }

        }
    }
}
