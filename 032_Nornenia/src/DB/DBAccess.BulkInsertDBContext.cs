namespace Nornenia.DB
{
    using Oracle.ManagedDataAccess.Client;
    using Nornenia.Archive;
    using NorneniaStopWatch;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Text;

    public partial class DBAccess : MarshalByRefObject
    {
        public partial class NorneniaDBConnection : MarshalByRefObject, IDbConnection
        {
            [Obsolete("Will be removed after 2023.1!", true)]
            public void SetNorneniaContext(string dbSchema, NorneniaContextVariable key, string value)
            {
                if (_TypeOfDb.IsMSSQL())
                {
                    using (CreateCommand((IDbTransaction)null))
                    {
                        int index = (int)key;
                        using (NorneniaDBCommand cmd = CreateCommand((IDbTransaction)null))
                        {
                            cmd.CommandText = "select CONTEXT_INFO from sys.dm_exec_requests where session_id = @@spid";
                            object o = cmd.ExecuteScalar();
                            byte[] bytes = GetValue<byte[]>(o, null);
                            // With no context set, the scalar yields no bytes and the list starts
                            // empty; trailing NUL padding is trimmed so a rewrite does not carry
                            // the padding into the last slot.
                            string context_info = bytes == null ? "" : Encoding.ASCII.GetString(bytes).Trim('\0');
                            string[] context_infos = context_info.Split(',');
                            // CONTEXT_INFO holds one comma-separated list where the enum value of
                            // the key is the slot index; growing the array keeps earlier slots and
                            // leaves the new gap slots null, which string.Join writes as empty
                            // entries.
                            if (context_infos.Length <= index)
                            {
                                System.Array.Resize<string>(ref context_infos, index+1);
                            }
                            context_infos[index] = value;
                            context_info = string.Join(",", context_infos);

                            // The same command object is reused for the write, so the read must
                            // finish before CommandText and parameters change.
                            cmd.CommandText = $"select set_context_info(@context_info)";

                            // ASCII encoding drops non-ASCII characters to '?', so values stored
                            // here should stay ASCII to read back unchanged.
                            bytes = Encoding.ASCII.GetBytes(context_info);                     
                            string param = cmd.AddParameter("context_info", DbType.Binary, ParameterDirection.Input, bytes, bytes.Length);

                            _ = cmd.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    // Oracle stores each key by name through a schema procedure, so dbSchema must
                    // name the schema that owns set_nornenia_context.
                    using (NorneniaDBCommand cmd = CreateCommand((IDbTransaction)null))
                    {
                        string keyName = ToString(key);
                        cmd.CommandText = dbSchema + ".set_nornenia_context";
                        cmd.CommandType = CommandType.StoredProcedure;
                        // Parameter names are passed as written, without the provider prefix, to
                        // match the procedure's pname and pvalue arguments.
                        cmd.AutoParamPrefix = false;
                        string param = cmd.AddParameterIn("pname", DbType.AnsiString, keyName);
                        param = cmd.AddParameterIn("pvalue", DbType.AnsiString, value);
                        cmd.ExecuteNonQuery();
                    }
                }
            }

            [Obsolete("Will be removed after 2023.1!")]
            private string ToString(NorneniaContextVariable pcv)
            {
                switch (pcv)
                {
                    case NorneniaContextVariable.UserId:
                        return "USER_ID";
                    case NorneniaContextVariable.Language:
                        return "LANGUAGE";
                    case NorneniaContextVariable.FulltextTriggerDisable:
                        return "FULLTEXT_TRIGGER_DISABLE";
                    default:
                        // Any enum value without a case here fails, so a new context variable
                        // needs its own mapping before it can be set on Oracle.
                        throw new ArgumentNullException($"key {pcv} could not be mapped to string!");
                }
            }



            public void BulkInsert(IDbTransaction dbTran, string fullTableName, List<ColumnInfo> columnInfos, List<object[]> rows, int? timeOutSeconds = null)
            {
                using NorneniaStopWatch sw = NorneniaStopWatch.Create(SwLogger, nameof(BulkInsert), _TypeOfDb, fullTableName, rows?.Count);
                if (string.IsNullOrEmpty(fullTableName)) { throw new ArgumentNullException(nameof(fullTableName), "fullTableName is null or empty"); }
                if (columnInfos == null) { throw new ArgumentNullException(nameof(columnInfos), $"columnInfos is null"); }
                if (rows == null || rows.Count == 0) { throw new ArgumentNullException(nameof(rows), "rows is null or empty"); }
                CheckNotDisposed();
                // Only the first row is checked against the column count; every other row is
                // assumed to have the same length.
                if (rows[0]?.Length != columnInfos.Count)
                {
                    throw new ArgumentException($"columnInfos", $"colums are differ to number of rows");
                }
                try
                {
                    Logger.InfoFormat("BulkInsert into type {0}, database {1}", _TypeOfDb, fullTableName);
                    switch (_TypeOfDb)
                    {
                        case DatabaseType.SQLSERVER:
                            BulkInsertSqlServer(dbTran, fullTableName, columnInfos, rows, timeOutSeconds);
                            break;
                        case DatabaseType.ORA_ORACLE:
                        case DatabaseType.ORACLE:
                            BulkInsertArrayBind(dbTran, fullTableName, columnInfos, rows, timeOutSeconds);
                            break;
                        default:
                            throw new ArgumentException($"Type {TypeOfDb} not supported!");
                    }
                }
                catch (Exception ex)
                {
                    string cs = ReplacePasswordConnectionString(ConnectionString);
                    string dbName = $"Table:{fullTableName} at ";
                    Logger.WarnFormat("catch: {0} host {1} dbname {2} message {3}", "BulkInsert", cs, dbName, ex.Message);
                    // Argument errors, such as an unsupported database type, are rethrown as they
                    // are; every other failure is wrapped with the table name and a password-free
                    // connection string.
                    if (ex is not ArgumentException)
                    {
                        // A busy-resource error is raised as its own exception type so callers can
                        // tell lock contention apart from other database failures.
                        if (IsResourceBusyOracleError(ex, TypeOfDb))
                        {
                            throw new NorneniaDBResourceBusyOracleException(this, ex, dbName, cs, TypeOfDb);
                        }
                        throw new NorneniaDBException(this, ex, dbName, cs, TypeOfDb);
                    }
                    throw;
                }
            }

            private static DataTable BuildDataTableFromList(List<ColumnInfo> columnInfos, List<object[]> rows)
            {
                DataTable result = new DataTable();
                // BeginLoadData switches off notifications and constraint checks while the rows
                // load; EndLoadData turns them back on and checks them then.
                result.BeginLoadData();
                foreach (ColumnInfo columnInfo in columnInfos)
                {
                    DataColumn column = new DataColumn(columnInfo.Name);
                    column.AllowDBNull = columnInfo.Nullable;
                    column.DataType = DBAccess.TypeFromDBType(columnInfo.DataType);

                    if (columnInfo.LenType == LenType.len)
                    {
                        // int.MaxValue marks an unbounded length, and -1 is what
                        // DataColumn.MaxLength uses for no limit.
                        column.MaxLength = columnInfo.Len1 == int.MaxValue ? -1 : columnInfo.Len1;
                    }
                    result.Columns.Add(column);
                }
                foreach (object[] values in rows)
                {
                    // Values are matched to columns by position, so each row array must follow the
                    // order of columnInfos.
                    var row = result.Rows.Add(values);
                }
                result.EndLoadData();
                return result;
            }

            private void BulkInsertArrayBind(IDbTransaction dbTran, string fullTableName, List<ColumnInfo> columnInfos, List<object[]> rows, int? timeOutSeconds = null)
            {
                using (var cmd = CreateCommand(dbTran))
                {
                    OracleCommand oc = (OracleCommand)cmd.oc;
                    // One execution inserts every row; each bound parameter must then hold an
                    // array exactly rows.Count long.
                    oc.ArrayBindCount = rows.Count;
                    StringBuilder command = new StringBuilder("insert into ");
                    _ = command.Append(fullTableName);
                    _ = command.Append("(");
                    _ = command.Append(string.Join(",", columnInfos.Select((ColumnInfo c) => c.Name)));
                    _ = command.Append(") values (");
                    for (int i = 0; i < columnInfos.Count; i++)
                    {
                        if (i > 0)
                        {
                            _ = command.Append(", ");
                        }
                        // Each column becomes a typed array of rows.Count entries, built column by
                        // column from the row-major input.
                        Type type = TypeFromDBType(columnInfos[i].DataType);
                        Array rowDataArray = Array.CreateInstance(type, rows.Count);

                        OracleParameterStatus[] statusArray = new OracleParameterStatus[rows.Count];
                        // A value-type array cannot hold null, so null cells are flagged
                        // NullInsert and the slot keeps its default value; reference-type arrays
                        // store null directly.
                        if (type.IsValueType)
                        {
                            for (int rowNo = 0; rowNo < rows.Count; rowNo++)
                            {
                                if (rows[rowNo][i] == null)
                                {
                                    statusArray[rowNo] = OracleParameterStatus.NullInsert;
                                }
                                else
                                {
                                    // Convert.ChangeType throws when a value cannot be converted
                                    // to the column type, which fails the whole batch before
                                    // anything is sent.
                                    rowDataArray.SetValue(Convert.ChangeType(rows[rowNo][i], type), rowNo);
                                }
                            }
                        }
                        else
                        {
                            for (int rowNo = 0; rowNo < rows.Count; rowNo++)
                            {
                                rowDataArray.SetValue(Convert.ChangeType(rows[rowNo][i], type), rowNo);
                            }
                        }
                        _ = command.Append(cmd.AddParameterIn(columnInfos[i], rowDataArray));
                        // Parameters are added in column order, so index i here is the parameter
                        // just added for column i.
                        oc.Parameters[i].ArrayBindStatus = statusArray;
                    }
                    _ = command.Append(")");
                    cmd.CommandText = command.ToString();
                    int rowsChanged = cmd.ExecuteNonQuery();
                }
            }

            private void BulkInsertSqlServer(IDbTransaction dbTran, string fullTableName, List<ColumnInfo> columnInfos, List<object[]> rows, int? timeOutSeconds = null)
            {
                // Without a caller transaction each batch commits on its own internal transaction;
                // with one, the copy joins it, and SqlBulkCopy does not allow both at once.
                SqlBulkCopyOptions sqlBulkCopyOptions = dbTran == null
                    ? SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers | SqlBulkCopyOptions.UseInternalTransaction
                    : SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers;
                using (var sqlBulkCopy = new SqlBulkCopy((SqlConnection)Connection, sqlBulkCopyOptions, (SqlTransaction)dbTran))
                {
                    // A batch size equal to the row count sends everything as a single batch, so
                    // with the internal transaction the load is all or nothing.
                    sqlBulkCopy.BatchSize = rows.Count;
                    sqlBulkCopy.DestinationTableName = fullTableName;
                    // A null timeout falls back to the connection's default value.
                    sqlBulkCopy.BulkCopyTimeout = timeOutSeconds ?? _commandTimeout;

                    DataTable table = BuildDataTableFromList(columnInfos, rows);
                    // Explicit ordinal-to-name mappings let the table's column order differ from
                    // columnInfos; destination names must match the table's column names.
                    for (int i = 0; i < columnInfos.Count; i++)
                    {
                        var mapping = sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping { DestinationColumn = columnInfos[i].Name, SourceOrdinal = i });
                    }

                    sqlBulkCopy.WriteToServer(table);
                }
            }


            private void ResetCulture()
            {
                // Only Oracle connections save a thread culture, so only they put it back and
                // clear the saved one so it is restored once at most.
                if (_TypeOfDb.IsOracle())
                {
                    if (_currentCulture != null)
                    {
                        System.Threading.Thread.CurrentThread.CurrentCulture = _currentCulture;
                        this._currentCulture = null;
                    }
                }
            }


            private void CheckNotDisposed()
            {
                // The wrapped connection is set to null once the wrapper is disposed, so a null
                // here means the wrapper can no longer be used.
                if (this.Connection == null) { throw new InvalidOperationException("Connection is null!"); }
            }
            ~NorneniaDBConnection()
            {
                // The finalizer runs on the finalizer thread, so it sets that thread's culture,
                // not the culture of the thread that used the connection.
                ResetCulture();
            }

            private void ColumnInfo_TypeReplaceByDBType(ColumnInfo ci)
            {
                ci.TypeReplaceByDBType(this.TypeOfDb);
            }

            private class ConditionalReplacement
            {
                public string FlagReplacement;
                public string DefaultReplacement;
                public string SearchText;

                public ConditionalReplacement(string searchText, string defaultReplacement, string flagReplacement)
                {
                    SearchText = searchText;
                    DefaultReplacement = defaultReplacement;
                    FlagReplacement = flagReplacement;
                }

                public string Apply(string text, bool useFlagReplacement)
                {
                    return text.Replace(SearchText, useFlagReplacement ? FlagReplacement : DefaultReplacement);
                }
            }
        }

        public class DBContext : IDisposable
        {
            private NorneniaDBConnection internalConnection;
            private IDbTransaction dbTran;
            private bool ownConnection;

            public DBContext(NorneniaDBConnection connection, IDbTransaction transaction)
            {
                this.internalConnection = connection;
                this.dbTran = transaction;
                ownConnection = true;
            }

            public NorneniaDBConnection Connection => internalConnection;
            public IDbTransaction Transaction => dbTran;
            public bool OwnConnection => ownConnection;


            public static DBContext CreateExternalDBContext(NorneniaDBConnection connection, IDbTransaction transaction)
            {
                // An external context borrows both the connection and the transaction; Commit and
                // Dispose only drop their references, and the owner commits and closes.
                return new DBContext(connection, transaction) { ownConnection = false };
            }

            public static DBContext CreateOwnDBContext(NorneniaDBConnection connection, bool openTransaction)
            {
                IDbTransaction transaction = null;
                if (openTransaction)
                {
                    // Without openTransaction, Transaction stays null and Commit does nothing.
                    transaction = connection.BeginTransaction();
                }
                return new DBContext(connection, transaction) { ownConnection = true };
            }

            bool UseTransaction => !ownConnection ;

            public void Commit()
            {
                // Only an owned context commits; a borrowed one just releases its reference,
                // leaving the commit to the code that created the transaction.
                if (ownConnection)
                {
                    dbTran?.Commit();
                }
                else
                {
                    dbTran = null;
                }
            }


            public void Dispose()
            {
                if (ownConnection)
                {
                    // The transaction is disposed before its connection; disposing a transaction
                    // that was never committed rolls it back.
                    dbTran?.Dispose();
                    dbTran = null;
                    internalConnection?.Dispose();
                    internalConnection = null;
                }
                else
                {
                    internalConnection = null;
                    dbTran = null;
                }
                System.GC.SuppressFinalize(this);
            }
        }


        public partial class NorneniaDBDataAdapter : MarshalByRefObject, IDataAdapter, IDisposable
        {
            private string dataTable;
            private DatabaseType dbType;
            private DataSet typedDataSet;
            private DbDataAdapter dataAdapter;
            private NorneniaDBCommand _selectCommand;
            private NorneniaDBCommand _deleteCommand;
            private NorneniaDBCommand _insertCommand;
            private NorneniaDBCommand _updateCommand;
            private bool selectCommandIsInternal;

            public NorneniaDBDataAdapter() : base()
            {

            }
            /// <summary>
            /// DataAdapter Wrapper für dbType
            /// hier bitte KEIN interener Command bei DataAdapter.SelectCommand belegen,
            /// für connection basierte NorneniaDBDataAdapter ist das wichtig, denn
            /// Nornenia.DB.DBAccess setzt beim Create des connecten 
            /// NorneniaDBDataAdapter den selectCommand selbst
            /// da sonst ein random OpenConnection bei DataAdapter.Fill gemacht wird
            /// welcher unter PG nicht geht wlewn man im Context arbeitet.
            /// </summary>
            /// <exception cref="ArgumentException"></exception>
            public NorneniaDBDataAdapter(DatabaseType dbType) : base()
            {
                // This constructor sets no connection and no select command; one must be assigned
                // before Fill.
                switch (dbType)
                {
                    case DatabaseType.SQLSERVER:
                        this.dbType = dbType;
                        this.dataAdapter = new SqlDataAdapter();
                        break;
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
                    case DatabaseType.MS_ORACLE:
                        this.dbType = dbType;
                        this.dataAdapter = new System.Data.OracleClient.OracleDataAdapter();
#endif
                        break;
                    case DatabaseType.ORA_ORACLE:
                    case DatabaseType.ORACLE:
                        this.dbType = dbType;
                        InitOracleDataAdapter();
                        break;
                    case DatabaseType.OLEDB:
                        this.dbType = dbType;
                        this.dataAdapter = new System.Data.OleDb.OleDbDataAdapter();
                        break;
                    default:
                        throw new ArgumentException(string.Format("Type {0} not supported!", dbType.ToString()));
                }
            }

            /// <summary>
            /// The base constructor reads connection.TypeOfDb before this body runs, so a null
            /// connection throws NullReferenceException instead of the ArgumentNullException below.
            /// </summary>
            public NorneniaDBDataAdapter(string commandText, NorneniaDBConnection connection) : this(connection.TypeOfDb)
            {
                if (connection == null)
                {
                    throw new ArgumentNullException("connection must not be null!");
                }
                this.SelectCommand = connection.CreateCommand(null, commandText) as NorneniaDBCommand;
                this.selectCommandIsInternal = true;
            }

            /// <summary>
            /// As with the connection constructor, a null selectCommand fails in the chained
            /// constructor before the null check.
            /// </summary>
            public NorneniaDBDataAdapter(NorneniaDBCommand selectCommand) : this(selectCommand.TypeOfDb)
            {
                if (selectCommand == null)
                {
                    throw new ArgumentNullException("connection must not be null!");
                }
                this.SelectCommand = selectCommand as NorneniaDBCommand;
                this.selectCommandIsInternal = false;
            }
            /// <summary>
            /// wird unter anderem als ctor von Nornenia.DB.DBAccess genutzt
            /// zum Erstellen eines DataAdapter mit Connection, 
            /// dabei wird aber bei DataAdapter.SelectCommand KEIN interner Command belegt
            /// da dies sonst zu implizitem OpenConnection bei Fill() führt.
            /// Da wir im Kontext von Transaktionen arbeiten, will mna das nicht.
            /// Wenn das doch gewollt wird, führt man DataAdapterCreate en Detail aus oder nutzt
            /// den DBAccess.NorneniaDBDataAdapter(string commandText, NorneniaDBConnection connection) Ctor
            /// </summary>
            /// <exception cref="ArgumentNullException"></exception>
            /// <exception cref="ArgumentException"></exception>
            public NorneniaDBDataAdapter(NorneniaDBConnection connection)
            {
                if (connection == null)
                {
                    throw new ArgumentNullException("connection must not be null!");
                }
                dbType = connection.TypeOfDb;
                switch (dbType)
                {
                    case DatabaseType.SQLSERVER:
                        this.dataAdapter = new SqlDataAdapter("", connection.UnderlyingDbConnection() as SqlConnection);
                        break;
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
                    case DatabaseType.MS_ORACLE:
                        this.dataAdapter = new System.Data.OracleClient.OracleDataAdapter("", (System.Data.OracleClient.OracleConnection)connection.UnderlyingDbConnection());
                        break;
#endif
                    case DatabaseType.ORA_ORACLE:
                    case DatabaseType.ORACLE:
                        InitOracleDataAdapter("", connection);
                        break;
                    case DatabaseType.OLEDB:
                        this.dataAdapter = new System.Data.OleDb.OleDbDataAdapter("", connection.UnderlyingDbConnection() as System.Data.OleDb.OleDbConnection);
                        break;
                    default:
                        // An unsupported type leaves dataAdapter null, so this constructor does
                        // not throw here but Fill throws later.
                        break;
                }
            }

            public DataSet TypedDataSet { get => typedDataSet is not null ? typedDataSet : throw new Exception(string.Format("Kein dataSet gesetzt!")); set => typedDataSet = value; }
            public string TableName { get => dataTable; set => dataTable = value; }
            public int Fill()
            {
                // Fill reads the field directly, so it skips the TypedDataSet getter's check; both
                // the data set and TableName must be set beforehand.
                return dataAdapter.Fill(typedDataSet, dataTable);
            }
        }

    }
}
