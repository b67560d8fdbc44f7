using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using OracleType = Oracle.ManagedDataAccess.Client.OracleDbType;
using OracleParameter = Oracle.ManagedDataAccess.Client.OracleParameter;
using Serilog;
using System.Linq;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        /// <summary>
        /// Implements connection
        /// </summary>
        public partial class NorneniaDBConnection : MarshalByRefObject, IDbConnection
        {
            /// <summary>
            /// Query if FK/constraint exists
            /// </summary>
            /// <param name="owner">Constraint owner</param>
            /// <param name="tableName">Table name</param>
            /// <param name="foreignKeyName">FK/constraint name</param>
            /// <param name="dbTrans">optional transaction</param>
            /// <returns>True if FK exists</returns>
            public bool ConstraintExists(string owner, string tableName, string foreignKeyName, IDbTransaction dbTrans)
            {
                using (var cmd = CreateCommand(dbTrans))
                {
                    if (IsMSSQL)
                    {
                        // Names are upper-cased before comparison, which matches Oracle's catalog.
                        // On SQL Server the match then depends on the database collation. Type 'F'
                        // limits the search to foreign keys.
                        cmd.CommandText = "SELECT OBJECT_NAME(object_id) FROM sys.objects WHERE type = 'F' AND parent_object_id = OBJECT_ID(" +
                                          cmd.AddParameterInValue("tableName", tableName?.ToUpper()) +
                                          ") AND SCHEMA_NAME(SCHEMA_ID) = " + cmd.AddParameterInValue("owner", owner?.ToUpper()) +
                                          " AND OBJECT_NAME(object_id) = " +
                                          cmd.AddParameterInValue("foreignKeyName", foreignKeyName?.ToUpper());
                    }
                    else
                    {
                        // all_constraints holds every constraint kind, so a primary key or check
                        // constraint with the same name also counts as existing.
                        cmd.CommandText = "select * from all_constraints where table_name = " +
                                          cmd.AddParameterInValue("tableName", tableName?.ToUpper()) +
                                          " and owner = " +
                                          cmd.AddParameterInValue("owner", owner?.ToUpper()) +
                                          " and constraint_name = " +
                                          cmd.AddParameterInValue("foreignKeyName", foreignKeyName?.ToUpper());
                    }

                    cmd.CommandType = CommandType.Text;

                    // Only the presence of a row matters. The selected columns are never read.
                    using (IDataReader reader = cmd.ExecuteReader())
                        return reader.Read();
                }
            }

            /// <summary>
            /// Query if index exists
            /// </summary>
            /// <param name="owner">Constraint owner</param>
            /// <param name="tableName">Table name</param>
            /// <param name="indexName">Index name</param>
            /// <param name="dbTrans">optional transaction</param>
            /// <returns>True if index exists</returns>
            public bool IndexExists(string owner, string tableName, string indexName, IDbTransaction dbTrans)
            {
                using (var cmd = CreateCommand(dbTrans))
                {
                    if (IsMSSQL)
                    {
                        // This looks in sys.indexes, so the match is on indexes of the table.
                        cmd.CommandText = "SELECT name FROM sys.indexes WHERE object_id = OBJECT_ID(" +
                                          cmd.AddParameterInValue("tableName", tableName?.ToUpper()) +
                                          ") AND OBJECT_SCHEMA_NAME(object_id) = " + cmd.AddParameterInValue("owner", owner?.ToUpper()) +
                                          " AND name = " +
                                          cmd.AddParameterInValue("indexName", indexName?.ToUpper());
                    }
                    else
                    {
                        // A row in all_indexes is enough to count as existing. Uniqueness and
                        // columns are not compared.
                        cmd.CommandText = "select * from all_indexes where table_name = " +
                                          cmd.AddParameterInValue("tableName", tableName?.ToUpper()) +
                                          " and owner = " +
                                          cmd.AddParameterInValue("owner", owner?.ToUpper()) +
                                          " and index_name = " +
                                          cmd.AddParameterInValue("indexName", indexName?.ToUpper());
                    }

                    cmd.CommandType = CommandType.Text;

                    using (IDataReader reader = cmd.ExecuteReader())
                        return reader.Read();
                }
            }

            /// <summary>
            /// Build ms sql object reference clause for table name. Adds parameters to command if necessary
            /// </summary>
            /// <param name="cmd">Command to add parameters to</param>
            /// <param name="fullTableName">full table name, may also be single component table name</param>
            protected string MsSqlObjectId(NorneniaDBCommand cmd, string fullTableName)
            {
                string tableName;
                string owner;
                // The return value of the split is ignored. Only an empty owner decides between
                // the one-part and the two-part OBJECT_ID form.
                bool splitted = SplitObjectName(fullTableName, out owner, out tableName);
                if (string.IsNullOrEmpty(owner))
                    return string.Format("OBJECT_ID({0})", cmd.AddParameterInValue("tableName", tableName));
                else
                    return string.Format("OBJECT_ID({0} + '.' + {1})", cmd.AddParameterInValue("owner", owner), cmd.AddParameterInValue("tableName", tableName));
            }

            /// <summary>
            /// Read table columns for specified tablename
            /// </summary>
            /// <param name="tr">Transaction if null no transaction used</param>
            /// <param name="fullTableName"> full table name, may also be single component table name</param>
            /// <returns>list of columns</returns>
            public List<ColumnInfo> ReadTableColums(IDbTransaction tr, string fullTableName)
            {
                List<ColumnInfo> ret = new List<ColumnInfo>();

                string sSql;
                string owner;
                string tableName;

                SplitObjectName(fullTableName, out owner, out tableName);

                using (NorneniaDBCommand cmd = CreateCommand(tr))
                {
                    if (IsMSSQL)
                    {
                        string param;
                        // Column ordinals 0 to 6 must stay in this order because the reader below
                        // reads fields by position. The 'sysname' filter drops the alias type that
                        // would otherwise duplicate nvarchar columns through the user_type_id
                        // join.
                        sSql = "" +
                        //  0  
                        " SELECT  cols.name AS COLUMN_NAME, " +
                        //  1     
                        " types.name AS TYPE_NAME, " +
                        //  2
                        " cols.max_length AS DATA_LENGTH, " +
                        //  3
                        " cols.precision AS DATA_PRECISION, " +
                        //  4
                        " cols.scale AS DATA_SCALE, " +
                        //  5
                        " cols.is_nullable AS NULLABLE, " +
                        //  6
                        " cm.definition AS DEFAULT_VALUE " +
                        "" +
                        " FROM     sys.columns AS cols " +
                        "" +
                        " INNER JOIN sys.types AS types ON cols.user_type_id = types.user_type_id " +
                        "" +
                        " LEFT JOIN sys.computed_columns AS ccs " +
                        " ON ccs.object_id = cols.object_id AND ccs.name = cols.name " +
                        "" +
                        " LEFT JOIN sys.extended_properties AS exts " +
                        " ON cols.object_id = exts.major_id AND cols.column_id = exts.minor_id AND exts.name = 'MS_Description' " +
                        "" +
                        " LEFT OUTER JOIN sys.all_columns col ON cols.object_id = col.object_id AND cols.column_id = col.column_id " +
                        "" +                        
                        " LEFT OUTER JOIN sys.default_constraints cm ON cols.default_object_id = cm.object_id AND cm.parent_column_id = cols.column_id " +
                        "" +
                        
                        "WHERE types.name<>'sysname' AND ";

                        // The owner and table are passed as separate parameters into OBJECT_ID.
                        // Without an owner, the default schema of the connection resolves the
                        // name.
                        if (string.IsNullOrEmpty(owner))
                        {
                            param = cmd.AddParameterInValue("tableName", tableName);
                            sSql += string.Format("cols.object_id = OBJECT_ID({0})", param);
                        }
                        else
                        {
                            param = cmd.AddParameterInValue("owner", owner);
                            string param2 = cmd.AddParameterInValue("tableName", tableName);
                            sSql += string.Format("cols.object_id = OBJECT_ID({0} + '.' + {1})", param, param2);
                        }
                    }
                    else
                    {
                        // Oracle keeps unquoted names in upper case. So the name is upper-cased,
                        // and a table without an owner is looked up in the current user's schema.
                        // tableName is dereferenced without a null check here.
                        if (string.IsNullOrEmpty(owner))
                            sSql = string.Format("select COLUMN_NAME, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, NULLABLE, DATA_DEFAULT from user_tab_columns where table_name = {0}",
                                cmd.AddParameterInValue("tableName", tableName.ToUpper()));
                        else
                            sSql = string.Format("select COLUMN_NAME, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, NULLABLE, DATA_DEFAULT from all_tab_columns where table_name = {0} and owner = {1}",
                                cmd.AddParameterInValue("tableName", tableName.ToUpper()),
                                cmd.AddParameterInValue("owner", owner.ToUpper()));
						// A value of -1 makes the Oracle provider fetch the whole DATA_DEFAULT
						// value, which is a LONG column, rather than only a prefix.
						cmd.InitialLONGFetchSize = -1;
                    }

                    cmd.CommandTimeout = _commandTimeout;

                    cmd.CommandText = sSql;
                    using (IDataReader rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            string sColumnName = rd.GetString(0);
                            string sTypeName = rd.GetString(1);
                            // ReadNumeric, ReadNullable and ConvertValue receive the fallback
                            // value for a missing column value. In both dialects the result
                            // ordinals follow the same order: name, type, length, precision,
                            // scale, nullable, default.
                            int iLenNative = ReadNumeric(rd, 2, -1);
                            int iPrec = ReadNumeric(rd, 3, -1);
                            int iScale = ReadNumeric(rd, 4, -1);
                            bool isNullable = ReadNullable(rd, 5, -1);
                            string defValue = ConvertValue(rd, 6, (string)null);

                            LenType defLenType = LenType.none;
                            // On SQL Server, nvarchar keeps kind len and skips the precision and
                            // scale rules, so its precision is set later by the NVARCHAR check.
                            if (IsMSSQL && sTypeName.Equals("nvarchar", StringComparison.InvariantCultureIgnoreCase))
                            {
                                defLenType = LenType.len;
                            }
                            // oracle specific check !!!
                            else if (sTypeName.IndexOf("LOB", StringComparison.InvariantCultureIgnoreCase) < 0)
                            {
                                // Precision and scale decide the length kind. Precision 10 with
                                // scale 2 gives precAndScale, precision 10 with scale 0 gives
                                // prec, and anything else falls back to the native length as
                                // precision with kind len. Types whose name contains "LOB" skip
                                // this step and keep kind none.
                                if ((iPrec > 0) && (iScale > 0))
                                    defLenType = LenType.precAndScale;
                                else if ((iPrec > 0) && (iScale == 0))
                                    defLenType = LenType.prec;
                                else
                                {
                                    iPrec = iLenNative;
                                    defLenType = LenType.len;
                                }
                            }

                            if (sTypeName.Equals("VARCHAR", StringComparison.InvariantCultureIgnoreCase) || 
                                sTypeName.Equals("VARCHAR2", StringComparison.InvariantCultureIgnoreCase) || 
                                sTypeName.Equals("CHAR", StringComparison.InvariantCultureIgnoreCase) ||
                                sTypeName.Equals("<character type name>", StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (iLenNative >= 0)
                                    iPrec = iLenNative / 2;
                                else
                                    iPrec = int.MaxValue;
                            }


                            // LOB-Typen kommen mit DATA_LENGTH = 0 hier an!!! Max len wird verwendet
                            if (sTypeName.Equals("BLOB", StringComparison.InvariantCultureIgnoreCase) ||
                                sTypeName.Equals("CLOB", StringComparison.InvariantCultureIgnoreCase) ||
                                sTypeName.Equals("NCLOB", StringComparison.InvariantCultureIgnoreCase) ||
                                sTypeName.Equals("NVARCHAR", StringComparison.InvariantCultureIgnoreCase) || 
                                sTypeName.Equals("NVARCHAR2", StringComparison.InvariantCultureIgnoreCase) ||
                                sTypeName.Equals("NTEXT", StringComparison.InvariantCultureIgnoreCase) ||
                                sTypeName.Equals("TEXT", StringComparison.InvariantCultureIgnoreCase) ||
                                sTypeName.Equals("IMAGE", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Large-object and national character types are always given
                                // int.MaxValue as their precision, whatever length or precision
                                // the metadata reports.
                                iPrec = int.MaxValue;
                            }


                            // A negative length from ReadNumeric overrides every earlier rule and
                            // sets the precision to int.MaxValue.
                            if (iLenNative < 0)
                            {
                                iPrec = int.MaxValue;
                            }

                            ColumnInfo ci = new ColumnInfo(sColumnName, GetColumnDbType(TypeOfDb, sTypeName), sTypeName, defLenType, iPrec, iScale, isNullable);
                            ci.DefaultValue = defValue;
                            ret.Add(ci);
                        }
                    }
                }

                return ret;
            }

            /// <summary>
            /// Query if column with given name exists for fiven table name
            /// </summary>
            /// <param name="tr">Transaction if null no transaction used</param>
            /// <param name="fullTableName"> full table name, may also be single component table name</param>
            /// <param name="columnName">column name</param>
            /// <returns>true if column exists</returns>
            public bool CheckTableColumn(IDbTransaction tr, string fullTableName, string columnName)
            {
                // The full column list is read on every call, and the name is matched without
                // regard to case.
                List<ColumnInfo> tableCols = ReadTableColums(tr, fullTableName);

                foreach (ColumnInfo ci in tableCols)
                {
                    if (ci.Name.Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Ensures that specified table column exists -> adds columns if necessary
            /// </summary>
            /// <param name="tr">Transaction if null no transaction used</param>
            /// <param name="fullTableName"> full table name, may also be single component table name</param>
            /// <param name="columnInfo">column info to add if not exists</param>
            /// <param name="defaultValueDefinition">default value definition</param>
            /// <returns>if adding schema element was necessary return is true</returns>        
            public bool EnsureTableColum(IDbTransaction tr, string fullTableName, ColumnInfo columnInfo, string defaultValueDefinition)
            {
                // The archive tables are ensured before the column check runs, so the check sees
                // the current schema.
                EnsureArchiveTables();

                if (!CheckTableColumn(tr, fullTableName, columnInfo.Name))
                {
                    AddTableColum(tr, fullTableName, columnInfo, defaultValueDefinition);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Build SQL for the trigger filling the primary key column from a sequence
            /// </summary>
            /// <param name="tableName">full table name</param>
            /// <param name="primaryKeyColumn">primary key column</param>
            /// <param name="sequenceName">sequence name</param>
            /// <param name="triggerName">optional trigger name</param>
            /// <returns>Sql statement</returns>
            internal static string BuildOracleTriggerSql(string tableName, string primaryKeyColumn, string sequenceName, string triggerName = null)
            {
                // If no trigger name is given, it is derived from the table name plus a fixed
                // suffix.
                string trigger = string.IsNullOrEmpty(triggerName) ? tableName + "<trigger name suffix>" : triggerName;
                return string.Format("<trigger definition for {0} using {1} on {2} named {3}>",
                    new object[] { tableName, sequenceName, primaryKeyColumn.Trim(), trigger }).Replace("<text to replace>", "<replacement text>");
            }

            /// <summary>
            /// Build SQL for sequence of given name starting with given id
            /// </summary>
            /// <param name="connection">Nornenia db connection</param>
            /// <param name="fullSequenceName">Full sequence name</param>
            /// <param name="startWithId">Id to start with</param>
            /// <returns>Sql statement</returns>
            public static string BuildSequenceStartingWithId(NorneniaDBConnection connection, string fullSequenceName, int startWithId)
            {
                if (connection.IsMSSQL)
                {
                    // On SQL Server the sequence restarts at startWithId and uses the same value
                    // as its increment. On Oracle only the increment changes, because the extra
                    // format argument is never used.
                    return string.Format("Alter sequence {0} restart with {1} increment by {2}", fullSequenceName, startWithId, startWithId);
                }
                else
                {
                    return string.Format("Alter sequence {0} increment by {1}", fullSequenceName, startWithId, startWithId);
                }
            }

            /// <summary>
            /// Add primary key to table
            /// </summary>
            /// <param name="dbTrans">Transaction if null no transaction used</param>
            /// <param name="fullTableName">full table name, may also be single component table name</param>
            /// <param name="primaryKeyColumn">Primary key column which should be added</param>
            public virtual void AddTablePrimaryKey(IDbTransaction dbTrans, string fullTableName, string primaryKeyColumn)
            {
                EnsureArchiveTables();

                string owner = null;
                string tableName = null;
                SplitObjectName(fullTableName, out owner, out tableName);

                // The constraint is named arc_pk_ followed by the bare table name, so two owners
                // holding tables of the same name would produce the same constraint name.
                string sql = string.Format("alter table {0} add constraint arc_pk_{1} primary key ({2})",
                   fullTableName, tableName, primaryKeyColumn);

                int iRes = ExecuteNonQuery(dbTrans, sql);
            }

            /// <summary>
            /// Add index to table (unique not allowed)
            /// </summary>
            /// <param name="dbTrans">Transaction if null no transaction used</param>
            /// <param name="fullTableName">full table name, may also be single component table name</param>
            /// <param name="indexColumns">comma separated index columns</param>
            /// <param name="indexName">Optional index name</param>
            public void AddTableIndex(IDbTransaction dbTrans, string fullTableName, string indexColumns, string indexName = null)
            {
                AddTableIndexInternal(dbTrans, fullTableName, indexColumns, false, indexName);
            }


            /// <summary>
            /// Add unique index to table
            /// </summary>
            /// <param name="dbTrans">Transaction if null no transaction used</param>
            /// <param name="fullTableName">full table name, may also be single component table name</param>           
            /// <param name="indexColumns">comma separated index columns</param>
            /// <param name="indexName">Optional index name</param>           
            public void AddTableIndexUnique(IDbTransaction dbTrans, string fullTableName, string indexColumns, string indexName = null)
            {
                AddTableIndexInternal(dbTrans, fullTableName, indexColumns, true, indexName);
            }

            /// <summary>
            /// Add index to table
            /// </summary>
            /// <param name="dbTrans">Transaction if null no transaction used</param>
            /// <param name="fullTableName">full table name, may also be single component table name</param>
            /// <param name="unique">Indiciate if index should be unique</param>
            /// <param name="indexName">Index name</param>
            /// <param name="indexColumns">comma separated index columns</param>
            void AddTableIndexInternal(IDbTransaction dbTrans, string fullTableName, string indexColumns,
                bool unique = false, string indexName = null)
            {
                EnsureArchiveTables();

                string owner = null;
                string tableName = null;
                bool splitted = SplitObjectName(fullTableName, out owner, out tableName);

                if (string.IsNullOrEmpty(indexName))
                {
                    // On Oracle a generated index name is prefixed with the owner, so the index is
                    // created in the table's schema. If the owner is empty, no prefix is
                    // added.
                    indexName = (IsOracle && !string.IsNullOrEmpty(owner) ? owner + "." : "") + GenerateIndexName(tableName, indexColumns);
                }
                

                string sql = string.Format("create {0}index {1} on {2} ({3})",
                   unique ? "unique " : "", indexName, fullTableName, indexColumns);

                int iRes = ExecuteNonQuery(dbTrans, sql);
            }

            internal string GenerateIndexName(string tableName, string indexColumns)
            {
                List<string> columnNames = indexColumns.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                
                string indexName;
                if(IsOracle)
                {
                    // Each column name is trimmed and then loses its first and last character,
                    // which assumes quoted names. The Substring length comes from the trimmed
                    // name.
                    var processedColumnNames = columnNames.Select(n => n.Trim()).Select(n => n.Substring(1, n.Length - 2));

                    // The table part is cut to 20 characters and the whole name to 30, the Oracle
                    // identifier limit. Example: a 25-character table with columns "A","B" gives
                    // IX plus 20 characters plus _AB, 25 characters in total.
                    indexName = "IX" + Trunc(tableName, 20) + "_" + string.Join("", processedColumnNames);

                    indexName = Trunc(indexName, 30);
                }
                else
                {
                    // On SQL Server the column list is joined as given, with no trimming and no
                    // length limit.
                    indexName = "IX" + tableName + "_" + string.Join("", columnNames);
                }
                return indexName;
            }

            static string Trunc(string value, int length)
            {
                // Null and empty values are returned unchanged.
                if (!string.IsNullOrEmpty(value))
                    if (value.Length > length)
                        return value.Substring(0, length);
                return value;
            }

            internal string BuildAddForeignKeyStatement(string fkName, string fullTableNameFK, string fkColumns,
                string fullTableNamePK, string pkColumns, bool deleteCascade)
            {
                // Names and column lists are joined into the SQL text unescaped, so they must
                // already be valid identifiers.
                string sql = "alter table " + fullTableNameFK +
                   " add constraint " + fkName +
                   " foreign key (" + fkColumns + ") " +
                   "references " + fullTableNamePK + "(" + pkColumns + ")";

                if (deleteCascade)
                {
                    sql += " on delete cascade" ;
                }

                return sql;
            }

            internal string BuildAddForeignKeyStatementIfNotExist(IDbTransaction tr, string fkName, string fullTableNameFK, string fkColumns,
                string fullTableNamePK, string pkColumns, bool deleteCascade)
            {
                string owner;
                string tableName;
                bool splitted = SplitObjectName(fullTableNameFK, out owner, out tableName);

                // Returns null when a constraint with that name already exists on the table, so
                // callers must check for null before executing.
                if (ConstraintExists(owner, tableName, fkName, tr))
                    return null;

                return BuildAddForeignKeyStatement(fkName, fullTableNameFK, fkColumns,
                    fullTableNamePK, pkColumns, deleteCascade);
            }

            /// <summary>
            /// Add foreign key constraint 
            /// </summary>
            /// <param name="tr">Transaction if null no transaction used</param>
            /// <param name="fkName">foreign key name</param>
            /// <param name="fullTableNameFK">full target table name, may also be single component table name</param>
            /// <param name="fkColumns">comma separated list of fk columns</param>
            /// <param name="fullTableNamePK">full source table name, may also be single component table name</param>
            /// <param name="pkColumns">comma separated list of pk columns</param>
            /// <param name="deleteCascade">issue on delete cascade</param>
            public void AddForeignKey(IDbTransaction tr, string fkName, string fullTableNameFK, string fkColumns,
                string fullTableNamePK, string pkColumns, bool deleteCascade)
            {
                EnsureArchiveTables();
                
                string sql = BuildAddForeignKeyStatement(fkName, fullTableNameFK, fkColumns, fullTableNamePK, pkColumns, deleteCascade);
                int iRes = ExecuteNonQuery(tr, sql);
            }

            /// <summary>
            /// Ensure foreign key constraint 
            /// </summary>
            /// <param name="tr">Transaction if null no transaction used</param>
            /// <param name="fkName">foreign key name</param>
            /// <param name="fullTableNameFK">full target table name, may also be single component table name</param>
            /// <param name="fkColumns">comma separated list of fk columns</param>
            /// <param name="fullTableNamePK">full source table name, may also be single component table name</param>
            /// <param name="pkColumns">comma separated list of pk columns</param>
            /// <param name="deleteCascade">issue on delete cascade</param>
            /// <returns>true if added</returns>
            public bool EnsureForeignKey(IDbTransaction tr, string fkName, string fullTableNameFK, string fkColumns,
                string fullTableNamePK, string pkColumns, bool deleteCascade)
            {
                EnsureArchiveTables();

                string owner;
                string tableName;
                bool splitted = SplitObjectName(fullTableNameFK, out owner, out tableName);

                // The check goes by constraint name only. An existing constraint with different
                // columns is left as it is.
                if (!ConstraintExists(owner, tableName, fkName, tr))
                {
                    AddForeignKey(tr, fkName, fullTableNameFK, fkColumns, fullTableNamePK, pkColumns, deleteCascade);
                    return true;
                }

                return false;
            }


            /// <summary>
            /// Ensures that specified table exists -> adds table if necessary
            /// </summary>
            /// <param name="tr">Transaction if null no transaction used</param>
            /// <param name="fullTableName"> full table name, may also be single component table name</param>
            /// <param name="columnInfos">list of available columns which should be added to table if not exists</param>
            /// <param name="primaryKeyColumn">primary key column (may be null to skip pk section)</param>
            /// <param name="pkIsAutoField">indicate that primary key column is an auto field</param>
            /// <returns>true if added</returns>
            public bool EnsureTable(IDbTransaction tr, string fullTableName, List<ColumnInfo> columnInfos,string primaryKeyColumn, bool pkIsAutoField)
            {
                EnsureArchiveTables();

                bool columnAdded = false;

                // This changes the caller's ColumnInfo objects: every "$" in a name becomes "_S_"
                // before any comparison or DDL.
                columnInfos.ForEach(c => c.Name = c.Name.Replace("$", "_S_"));


                // if table exists only create missing columns
                if (TableExists(fullTableName, tr))
                {
                    List<ColumnInfo> existing = ReadTableColums(tr, fullTableName);

                    foreach (ColumnInfo ci in columnInfos)
                    {
                        // Like CheckTableColumn, this comparison ignores case.
                        if (existing.Find(o => string.Equals(o.Name, ci.Name, StringComparison.InvariantCultureIgnoreCase)) == null)
                        {
                            columnAdded = true;

                            // The primary key and its Oracle sequence and trigger are added only
                            // when the key column itself is missing from an existing table.
                            if (string.Equals(primaryKeyColumn, ci.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                string sql2 = "alter table {0} add {1} {2}";
                                string sql2Value2 = fullTableName;
                                string sql2Value1 = ci.ToSqlDefinition(this, null);

                                // On SQL Server the identity clause is appended after the column
                                // definition. Oracle gets its auto value from the sequence and
                                // trigger below.
                                string sql2Value3 = pkIsAutoField && IsMSSQL ? "IDENTITY(1,1)" : "";

                                string sql = string.Format(sql2, sql2Value2, sql2Value1, sql2Value3);

                                ExecuteNonQuery(tr, sql);

                                // pk
                                if (!string.IsNullOrEmpty(primaryKeyColumn))
                                {
                                    AddTablePrimaryKey(tr, fullTableName, primaryKeyColumn);

                                    if (pkIsAutoField)
                                    {
                                        if (IsOracle)
                                        {
                                            // The sequence is placed under the table's name with
                                            // the suffix SEQ_PK, and it must exist before the
                                            // trigger that reads from it is created.
                                            string sequenceName = fullTableName + ".SEQ_PK";
                                            bool ignoreDuplicateErrors = OracleEnsureSequence(sequenceName, tr);

                                            string sql1 = BuildOracleTriggerSql(fullTableName, primaryKeyColumn, sequenceName, null);
                                            int iRes = ExecuteNonQuery(tr, sql1);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                AddTableColum(tr, fullTableName, ci, null);
                            }
                        }
                    }
                }
                else
                {
                    // new table
                    StringBuilder sb = null;

                    foreach (ColumnInfo ci in columnInfos)
                    {
                        // The statement header is written on the first column only. With an empty
                        // column list, sb stays null and the AppendLine below throws.
                        if (sb == null)
                        {
                            sb = new StringBuilder("create table ");
                            sb.Append(fullTableName);
                            sb.AppendLine(" (");
                        }
                        else
                            sb.AppendLine(",");


                        bool isPkCol = string.Equals(primaryKeyColumn, ci.Name, StringComparison.InvariantCultureIgnoreCase);

                        // The non-short-circuit & is harmless here because both operands are plain
                        // booleans.
                        sb.AppendFormat("{0} {1}",
                            ci.ToSqlDefinition(this, null),
                            isPkCol & pkIsAutoField && IsMSSQL ? "IDENTITY (1, 1)" : "");
                    }

                    sb.AppendLine(")");

                    ExecuteNonQuery(tr, sb.ToString());

                    // pk
                    if (!string.IsNullOrEmpty(primaryKeyColumn))
                    {
                        AddTablePrimaryKey(tr, fullTableName, primaryKeyColumn);

                        if (pkIsAutoField)
                        {
                            if (IsOracle)
                            {
                                string sequenceName = fullTableName + ".SEQ_PK";
                                bool ignoreDuplicateErrors = OracleEnsureSequence(sequenceName, tr);

                                string sql = BuildOracleTriggerSql(fullTableName, primaryKeyColumn, sequenceName, null);

                                ExecuteNonQuery(tr, sql);
                            }
                        }
                    }

                    // For a new table this returns true even when no column definitions differ,
                    // because the whole table was created.
                    columnAdded = true;
                }

                return columnAdded;
            }
        }
    }
}
