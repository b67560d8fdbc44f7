/*
 * Builds and rewrites SQL text for two database dialects and generates ALTER TABLE statements for
 * one unit's tables. Templates go through text substitution of ##DB## and ##SCHEME## and through
 * each table description's own ReplaceSQL, and string.Format then fills {0} with the scheme and
 * {1} with the table name. Because string.Format runs last, any other literal brace in a template
 * must be doubled. The dialect comes from isMsSql, which reads
 * c31e6a1333f50f0db8e0664caa665b862.dbType, while the default scheme comes from
 * c24e2ee203251c92aa75c12f4e440fcc1. UnitConfig holds one unit with its connection and
 * transaction, and passes the statements it builds through the outer configurator's ReplaceSQL.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using Nornenia.DB;
using Nornenia.Match;
using static Nornenia.DB.DBAccess;
using Nornenia.Archive.Config.Client;
using static Nornenia.Archive.NorneniaConfigSection;
using System.Data.SqlClient;
using PAMSERVUTILLib;
using Google.Protobuf.WellKnownTypes;

namespace Nornenia.Archive.Config
{
    public partial class UnitConfigurator : MarshalByRefObject
    {
        /// <summary>
        /// Fills {0} with the scheme and {1} and {2} with partition tokens chosen by dialect. For
        /// example, "{0}.T {1}" becomes "scheme.T $PARTITION[DataTime]" on MSSQL and "scheme.T $P"
        /// otherwise. A placeholder above {2} makes string.Format throw FormatException.
        /// </summary>
        string ReplaceScheme1(string SQLFormat)
        {
            if (c24e2ee203251c92aa75c12f4e440fcc1.dbType == Nornenia.DB.DatabaseType.MSSQL)
            {
                return string.Format(SQLFormat, c24e2ee203251c92aa75c12f4e440fcc1.scheme, "$PARTITION[DataTime]", "$PARTITION[InstallTime]");
            }
            else
            {
                return string.Format(SQLFormat, c24e2ee203251c92aa75c12f4e440fcc1.scheme, "$P", "$I");
            }
        }
        /// <summary>
        /// Only on Oracle is every "|%" marker rewritten to the text ESCAPE '$'. For any other
        /// database type the template comes back unchanged.
        /// </summary>
        string ORA2MSSQL_Explicit(string SQLFormat)
        {
            if (c31e6a1333f50f0db8e0664caa665b862.dbType.IsOracle())
            {
                SQLFormat = SQLFormat.Replace("|%", "ESCAPE '$'");
            }
            return SQLFormat;
        }
        /// <summary>
        /// Shrinks the dictionary in place to at most one entry. If key is present, its value is
        /// read before Clear, so it can be re-added alone and true is returned. Otherwise the
        /// dictionary is left empty and false is returned.
        /// </summary>
        bool SelectIfAlwaysLastOnly<Key, Value>(IDictionary<Key, Value> dictionary, Key key)
        {
            Value value = default(Value);
            if (dictionary.TryGetValue(key, out value))
            {
                dictionary.Clear();
                dictionary.Add(key, value);
                return true;
            }
            else
            {
                dictionary.Clear();
                return false;
            }
        }
        /// <summary>
        /// Passes txt through each table description's ReplaceSQL in enumeration order, so each
        /// step sees the previous step's output. ##SCHEME## is replaced last, and the isMsSql
        /// argument, not the property, picks the dialect.
        /// </summary>
        internal string ReplaceSQL(string txt, bool isMsSql)
        {
            foreach (var arg in c59441b949065c2046842b6f905f1af6a)
            {
                txt = arg.ReplaceSQL(txt, isMsSql);
            }
            txt = ReplaceOptionalScheme(txt, isMsSql);
            return txt;
        }
        /// <summary>
        /// Takes the dialect from the isMsSql property.
        /// </summary>
        public string ReplaceSQL(string txt)
        {
            return ReplaceSQL(txt, isMsSql);
        }
        public string ReplaceOptionalScheme(string txt)
        {
            return ReplaceOptionalScheme(txt, isMsSql);
        }
        /// <summary>
        /// Passes a null scheme, so the three-argument form falls back to the configured scheme.
        /// </summary>
        public string ReplaceOptionalScheme(string txt, bool isMsSql)
        {
            return ReplaceOptionalScheme(txt, isMsSql, null);
        }
        /// <summary>
        /// Replaces every ##SCHEME## with "scheme." for non-MSSQL and with empty text for MSSQL.
        /// With scheme ARC, "FROM ##SCHEME##T" becomes "FROM ARC.T" on Oracle and "FROM T" on
        /// MSSQL. A null or empty scheme falls back to c24e2ee203251c92aa75c12f4e440fcc1.scheme.
        /// </summary>
        public string ReplaceOptionalScheme(string txt, bool isMsSql, string scheme)
        {
            if (String.IsNullOrEmpty(scheme))
            {
                scheme = c24e2ee203251c92aa75c12f4e440fcc1.scheme;
            }
            string schemeSep = "";
            if (!isMsSql) { schemeSep = scheme + "."; }
            txt = txt.Replace("##SCHEME##", schemeSep);
            return txt;
        }
        /// <summary>
        /// Removes a leading "dbScheme." from tabName, ignoring case, because {0} later supplies
        /// the scheme itself. With dbScheme ARC, "arc.UNIT_T" becomes "UNIT_T": Substring starts at
        /// 3 + 1 = 4. Without this step a template "{0}.{1}" would give ARC.arc.UNIT_T. After that,
        /// ##DB## is replaced, then ##SCHEME##, then the table-description rewrites, and
        /// string.Format runs last.
        /// </summary>
        string FormatSQL(string ctOrAlterTableSql, string tabName, string dbName, bool isMsSql)
        {
            if (tabName.StartsWith(c31e6a1333f50f0db8e0664caa665b862.dbScheme + ".", StringComparison.InvariantCultureIgnoreCase))
            {
                tabName = tabName.Substring(c31e6a1333f50f0db8e0664caa665b862.dbScheme.Length + 1);
            }
            ctOrAlterTableSql = ctOrAlterTableSql.Replace("##DB##", dbName);
            ctOrAlterTableSql = ReplaceOptionalScheme(ctOrAlterTableSql, isMsSql);
            foreach (var tableDescription in c59441b949065c2046842b6f905f1af6a)
            {
                ctOrAlterTableSql = tableDescription.ReplaceSQL(ctOrAlterTableSql, isMsSql);
            }

            string query = string.Format(ctOrAlterTableSql, c31e6a1333f50f0db8e0664caa665b862.dbScheme, tabName);

            return query;
        }
        void FormatSQL(List<string> sqlCommands, string tabName, string indexSQL, string dbName, string indName,
            out string keyStr, Nornenia.Archive.Config.Client.ICreateTable createTable)
        {
            // Formats the index template before createTable sees it, so the callee receives
            // finished SQL.
            string idxSQL = FormatSQL(indexSQL, tabName, dbName, isMsSql);
            // keyStr is an out parameter passed on by ref, so it must be assigned before the call,
            // and it stays empty unless createTable sets it.
            keyStr = string.Empty;
            // createTable may rewrite idxSQL and fill keyStr through its ref parameters. A false
            // result throws ApplicationException, and nothing is added to sqlCommands.
            if (!createTable.CreateTable(0, tabName, indName, ref idxSQL, ref keyStr))
            {
                throw new ApplicationException(I18N.DbOperationsModuleCreateIndexFaiedSql);
            }
            sqlCommands.Add(idxSQL);
        }
        /// <summary>
        /// Appends keyStr to each index statement and formats the result, adding commands in the
        /// collection's enumeration order. An empty keyStr leaves the statements as they are.
        /// dbName is empty here, so ##DB## is removed.
        /// </summary>
        void FormatSQL(List<string> sqlCommands, string tabName, ICollection<string> indexSQL, string keyStr)
        {
            foreach (var item in indexSQL)
            {
                string idxSQL = item;
                if (!string.IsNullOrEmpty(keyStr))
                {
                    // For example, "ALTER TABLE {1} X" with keyStr K becomes "ALTER TABLE {1} X ||
                    // ' ' || K". Any other statement gets K appended directly, with no separator.
                    if (idxSQL.StartsWith("ALTER TABLE ", StringComparison.InvariantCultureIgnoreCase))
                    {//split with ||' '||
                        idxSQL = idxSQL + " || ' ' || " + keyStr;
                    }
                    else
                    {
                        idxSQL += keyStr;
                    }
                }
                sqlCommands.Add(FormatSQL(idxSQL, tabName, string.Empty, isMsSql));
            }
        }
        /// <summary>
        /// True only for MSSQL, so every other database type, Oracle included, gets
        /// scheme-qualified names from ReplaceOptionalScheme.
        /// </summary>
        bool isMsSql
        {
            get { return c31e6a1333f50f0db8e0664caa665b862.dbType == Nornenia.DB.DatabaseType.MSSQL; }
        }
        /// <summary>
        /// Drops tableName inside tab.trans, using c and j on MSSQL and e and o otherwise, as
        /// chosen by table.isMsSql. A missing table is skipped, so the DROP is not issued for it.
        /// An existing table is dropped when it is empty or when deleteAsDeferredTask is false, and
        /// a non-empty table is kept when deferred deletion is requested. tableName is inserted
        /// into the SQL text as given.
        /// </summary>
        static void DropTableIfExists(string tableName, bool deleteAsDeferredTask,
            ref TableData tab,
            ref SqlTable table, ref SqlDb c, ref OracleDb e, ref SqlDbOp j, ref OracleDbOp o)
        {
            if (table.isMsSql)
            {
                if (((NorneniaDBConnection)c.DatabaseAccess.Connection).TableExists(tableName, tab.trans))
                {
                    if (((NorneniaDBConnection)c.DatabaseAccess.Connection).TableIsEmptyEx(tab.trans, tableName) ||
                        !deleteAsDeferredTask)
                    {
                        j.Cmd.CommandText = string.Format("DROP TABLE {0}", tableName);
                        j.Cmd.ExecuteNonQuery();
                    }
                }
            }
            else
            {
                if (e.DBC.Connection.TableExists(tableName, tab.trans))
                {
                    if (e.DBC.Connection.TableIsEmptyEx(tab.trans, tableName) ||
                        !deleteAsDeferredTask)
                    {
                        o.Cmd.CommandText = string.Format("DROP TABLE {0}", tableName);
                        o.Cmd.ExecuteNonQuery();
                    }
                }
            }
        }
        /// <summary>
        /// Pairs a column name with a value and a 0 or 1 flag. The constructor is private, so
        /// instances come only from the two factories below.
        /// </summary>
        private class Column
        {
            public string ColumnName;
            public int Flag;
            public object Value;

            private Column(string name, object value, int flag)
            {
                ColumnName = name;
                Value = value;
                Flag = flag;
            }
            /// <summary>
            /// Stores DBNull.Value as the value, and a true flag maps to 1.
            /// </summary>
            public static Column WithNull(string name, bool flag)
            {
                return new Column(name, DBNull.Value, flag ? 1 : 0);
            }
            public static Column WithName(string name, bool flag)
            {
                // Stores the name itself as the value.
                return new Column(name, name, flag ? 1 : 0);
            }
        }
        internal partial class UnitConfig : IUnitConfig
        {
            /// <summary>
            /// The outer configurator supplies ReplaceSQL and the configuration lookups that
            /// UnitConfig uses.
            /// </summary>
            UnitConfigurator arch;
            RetentionDefinition ret;
            NorneniaConfigSection.Archive.Unit unit;
            NorneniaDBConnection dbc;
            IDbTransaction trans;

            /// <summary>
            /// Stores the references only and neither opens the connection nor commits the
            /// transaction. The constructor shown leaves ret unset.
            /// </summary>
            public UnitConfig(UnitConfigurator arch, NorneniaConfigSection.Archive.Unit unit, NorneniaDBConnection dbc, IDbTransaction trans)
            {
                this.arch = arch; this.unit = unit; this.dbc = dbc; this.trans = trans;
            }
            /// <summary>
            /// Static, so every UnitConfig shares it. Each key shown maps to true.
            /// </summary>
            private static Dictionary<string, bool> onlyIndices = new Dictionary<string, bool> {
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(15013)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50492)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57344)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57375)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(49715)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50548)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57402)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57415)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50204)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57446)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57485)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57508)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(16382)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57535)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57552)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(49740)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50577)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50503)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57567)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57622)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58090)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58026)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58057)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(94417)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70979)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(94444)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(94469)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(94496)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70958)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(71008)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50365)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(49650)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50396)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50070)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50101)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50136)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50167)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50217)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50256)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(49680)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50281)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50320)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50446)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50477)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(94513)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(94526)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50425)", true},
{"A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47246)", true},
            };
            /// <summary>
            /// Delegates with checkExists false, so both ALTER statements are returned without
            /// reading the schema.
            /// </summary>
            public string[] AddColumnSql(TableType tabType, String newType, string newName, bool nullable)
            {
                return AddColumnSql(tabType, newType, newName, nullable, false);
            }
            /// <summary>
            /// Delegates to the typed overload with checkExists false.
            /// </summary>
            public string[] AddColumnSql(TableType tabType, ColumnType newType, string newName, int len1, int len2, bool nullable)
            {
                return AddColumnSql(tabType, newType, newName, len1, len2, nullable, false);
            }
            /// <summary>
            /// Builds ALTER TABLE ADD statements for the same column on the two tables that
            /// GetTableName returns for false and true. The name is upper-cased first, so the
            /// existence check and the SQL use the same form. With checkExists, a table that
            /// already has the column gets no statement.
            /// </summary>
            public string[] AddColumnSql(TableType tabType, String newType, string newName, bool nullable, bool checkExists)
            {
                newName = newName.ToUpper();
                string fn = GetTableName(tabType, false);
                string sn = GetTableName(tabType, true);
                string n = string.Empty;
                string indNames = "A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(15137)";
                if (nullable)
                {
                    n = "A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(94539)";
                }
                else
                {
                    n = "A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(94548)";
                }
                // Both flags start true, so without checkExists both tables get the column.
                bool a1 = true, a2 = true;

                if (checkExists)
                {
                    var schemaConn = arch.c24e2ee203251c92aa75c12f4e440fcc1;
                    var exists1 = ColumnExists(schemaConn, fn, newName);
                    if (exists1)
                        a1 = false;
                    var exists2 = ColumnExists(schemaConn, sn, newName);
                    if (exists2)
                        a2 = false;
                }
                // For example, fn T1, newName COLX and newType NUMBER give "ALTER TABLE T1 ADD
                // (COLX NUMBER " followed by the nullability text n and ")".
                string s = string.Format("ALTER TABLE {0} ADD ({1} {2} {3})", new object[] { fn, newName, newType, n });
                string t = string.Format("ALTER TABLE {0} ADD ({1} {2} {3})", new object[] { sn, newName, newType, n });
                // Applies the table-description rewrites and the ##SCHEME## step with the
                // configurator's dialect.
                s = arch.ReplaceSQL(s);
                t = arch.ReplaceSQL(t);

                var list = new List<string>();
                if (a1)
                {
                    list.Add(s);
                }
                if (a2)
                {
                    list.Add(t);
                }

                // Depends on a1, so the Info statement is skipped when the first table already had
                // the column. This statement is not passed through ReplaceSQL.
                if (tabType == TableType.Description && a1)
                {
                    // Finds the unit's table names by unit.id in the configured Units.
                    TableNames infoTableName = arch.c24e2ee203251c92aa75c12f4e440fcc1.Units[(int)unit.id].TableNames;
                    string createIndex = string.Format("ALTER TABLE {0} ADD /*colter{2}*/ ({1} DESC COLLATE CI_AI,colver{2})",
                        infoTableName.Info, newName, indNames);
                    list.Add(createIndex);
                }
                // The order is the first table, then the second table, then the Info statement,
                // and any of them may be absent.
                return list.ToArray();
            }
        }
    }
}
