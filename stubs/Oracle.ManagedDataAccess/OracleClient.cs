// Stand-in for Oracle.ManagedDataAccess (ODP.NET, namespace Oracle.ManagedDataAccess.Client) on
// .NET Framework, which no registry serves. Only the members 032 calls; each hands on to the
// framework's System.Data.OracleClient (MS). ODP-only features the MS client lacks (array binding)
// throw NotSupportedException when used.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Ms = System.Data.OracleClient;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        BFile = 101, Blob = 102, Byte = 103, Char = 104, Clob = 105, Date = 106, Decimal = 107, Double = 108,
        Long = 109, LongRaw = 110, Int16 = 111, Int32 = 112, Int64 = 113, IntervalDS = 114, IntervalYM = 115,
        NClob = 116, NChar = 117, NVarchar2 = 119, Raw = 120, RefCursor = 121, Single = 122, TimeStamp = 123,
        TimeStampLTZ = 124, TimeStampTZ = 125, Varchar2 = 126, XmlType = 127, BinaryDouble = 132, BinaryFloat = 133,
        Boolean = 134
    }

    public enum OracleCollectionType
    {
        None = 0,
        PLSQLAssociativeArray = 1
    }

    public enum OracleParameterStatus
    {
        Success = 0,
        NullFetched = 1,
        NullInsert = 2,
        Truncation = 3
    }

    /// <summary>An Oracle error: its ORA number and message.</summary>
    [Serializable]
    public sealed class OracleException : DbException
    {
        internal OracleException(int number, string message, Exception inner) : base(message, inner)
        {
            Number = number;
        }

        public int Number { get; }

        internal static Exception From(Exception ex)
            => ex is Ms.OracleException ms ? new OracleException(ms.Code, ms.Message, ms) : ex;
    }

    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();
        public override DbConnection CreateConnection() => new OracleConnection();
        public override DbCommand CreateCommand() => new OracleCommand();
        public override DbParameter CreateParameter() => new OracleParameter();
        public override DbDataAdapter CreateDataAdapter() => new OracleDataAdapter();
    }

    public sealed class OracleConnection : DbConnection
    {
        internal readonly Ms.OracleConnection Inner;

        public OracleConnection() { Inner = new Ms.OracleConnection(); }

        public OracleConnection(string connectionString) { Inner = new Ms.OracleConnection(connectionString); }

        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;

        /// <summary>The host named by the data source ("host:port/service" or "//host/service").</summary>
        public string HostName
        {
            get
            {
                string ds = (Inner.DataSource ?? string.Empty).TrimStart('/');
                int end = ds.IndexOfAny(new[] { ':', '/' });
                return end < 0 ? ds : ds.Substring(0, end);
            }
        }

        /// <summary>The service named by the data source ("host:port/service").</summary>
        public string ServiceName
        {
            get
            {
                string ds = (Inner.DataSource ?? string.Empty).TrimStart('/');
                int slash = ds.IndexOf('/');
                return slash < 0 ? ds : ds.Substring(slash + 1);
            }
        }

        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Close() => Inner.Close();

        public override void Open()
        {
            try { Inner.Open(); }
            catch (Exception ex) { throw OracleException.From(ex); }
        }

        /// <summary>
        /// Unlike ODP.NET, which returns its own OracleTransaction, this stub hands back the
        /// System.Data.OracleClient transaction as it is. Code that casts the result to
        /// Oracle.ManagedDataAccess.Client.OracleTransaction therefore fails. DbTransaction accepts
        /// only that same MS type.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => new OracleCommand { Connection = this };
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class OracleCommand : DbCommand
    {
        internal readonly Ms.OracleCommand Inner = new Ms.OracleCommand();
        private OracleConnection connection;
        private readonly OracleParameterCollection parameters;

        public OracleCommand() { parameters = new OracleParameterCollection(this); }

        /// <summary>The MS client always binds by name.</summary>
        public bool BindByName { get; set; }
        /// <summary>
        /// Kept but never passed to the wrapped command, so it has no effect here. In ODP.NET it
        /// sets how many bytes of rows each server round trip fetches.
        /// </summary>
        public long FetchSize { get; set; }
        /// <summary>
        /// Stored only. ODP.NET uses it to decide how much LONG column data a reader fetches up
        /// front, but here the wrapped MS reader ignores it.
        /// </summary>
        public int InitialLONGFetchSize { get; set; }
        /// <summary>Array binding (ODP.NET) is not available through the MS client.</summary>
        public int ArrayBindCount { get; set; }

        public override string CommandText { get => Inner.CommandText; set => Inner.CommandText = value; }
        public override int CommandTimeout { get => Inner.CommandTimeout; set => Inner.CommandTimeout = value; }
        public override CommandType CommandType { get => Inner.CommandType; set => Inner.CommandType = value; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get => Inner.UpdatedRowSource; set => Inner.UpdatedRowSource = value; }
        public new OracleParameterCollection Parameters => parameters;
        protected override DbParameterCollection DbParameterCollection => parameters;

        protected override DbConnection DbConnection
        {
            get => connection;
            set { connection = (OracleConnection)value; Inner.Connection = connection?.Inner; }
        }

        protected override DbTransaction DbTransaction
        {
            get => Inner.Transaction;
            set => Inner.Transaction = (Ms.OracleTransaction)value;
        }

        public override void Cancel() => Inner.Cancel();
        public override void Prepare() => Inner.Prepare();
        protected override DbParameter CreateDbParameter() => new OracleParameter();

        private void CheckArrayBind()
        {
            // ODP.NET runs the statement once per array element when ArrayBindCount is above zero.
            // This stub throws before execution instead, so a value of 0 or below runs the command
            // normally.
            if (ArrayBindCount > 0)
                throw new NotSupportedException("Array binding needs ODP.NET; the System.Data.OracleClient stand-in cannot run it.");
        }

        public override int ExecuteNonQuery()
        {
            CheckArrayBind();
            try { return Inner.ExecuteNonQuery(); }
            catch (Exception ex) { throw OracleException.From(ex); }
        }

        public override object ExecuteScalar()
        {
            CheckArrayBind();
            try { return Inner.ExecuteScalar(); }
            catch (Exception ex) { throw OracleException.From(ex); }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            CheckArrayBind();
            try { return Inner.ExecuteReader(behavior); }
            catch (Exception ex) { throw OracleException.From(ex); }
        }
    }

    public sealed class OracleParameter : DbParameter
    {
        internal readonly Ms.OracleParameter Inner;
        private OracleDbType oracleDbType = OracleDbType.Varchar2;

        public OracleParameter() { Inner = new Ms.OracleParameter(); }

        public OracleParameter(string name, object value) { Inner = new Ms.OracleParameter(name, value); }

        public OracleDbType OracleDbType
        {
            get => oracleDbType;
            set { oracleDbType = value; Inner.OracleType = Map(value); }
        }

        /// <summary>
        /// Neither this property nor UdtTypeName reaches the wrapped MS parameter. A
        /// PLSQLAssociativeArray value is not bound as an associative array as it is in ODP.NET; it
        /// goes through Value as an ordinary parameter.
        /// </summary>
        public OracleCollectionType CollectionType { get; set; }
        /// <summary>Name of the user-defined (collection) type the value is bound as.</summary>
        public string UdtTypeName { get; set; }
        /// <summary>
        /// Never filled by this stub. ODP.NET sets one status per array element after an
        /// array-bound execution, but here it keeps whatever the caller assigned, null by default.
        /// </summary>
        public OracleParameterStatus[] ArrayBindStatus { get; set; }

        public override DbType DbType { get => Inner.DbType; set => Inner.DbType = value; }
        public override ParameterDirection Direction { get => Inner.Direction; set => Inner.Direction = value; }
        public override bool IsNullable { get => Inner.IsNullable; set => Inner.IsNullable = value; }
        public override string ParameterName { get => Inner.ParameterName; set => Inner.ParameterName = value; }
        public override int Size { get => Inner.Size; set => Inner.Size = value; }
        public override string SourceColumn { get => Inner.SourceColumn; set => Inner.SourceColumn = value; }
        public override bool SourceColumnNullMapping { get => Inner.SourceColumnNullMapping; set => Inner.SourceColumnNullMapping = value; }
        public override DataRowVersion SourceVersion { get => Inner.SourceVersion; set => Inner.SourceVersion = value; }
        public override object Value { get => Inner.Value; set => Inner.Value = value; }
        public override void ResetDbType() => Inner.ResetDbType();

        private static Ms.OracleType Map(OracleDbType type)
        {
            switch (type)
            {
                case OracleDbType.BFile: return Ms.OracleType.BFile;
                case OracleDbType.Blob: return Ms.OracleType.Blob;
                case OracleDbType.Byte: return Ms.OracleType.Byte;
                case OracleDbType.Char: return Ms.OracleType.Char;
                case OracleDbType.Clob: return Ms.OracleType.Clob;
                case OracleDbType.Date: return Ms.OracleType.DateTime;
                case OracleDbType.Decimal: return Ms.OracleType.Number;
                case OracleDbType.Double: case OracleDbType.BinaryDouble: return Ms.OracleType.Double;
                case OracleDbType.Single: case OracleDbType.BinaryFloat: return Ms.OracleType.Float;
                case OracleDbType.Int16: return Ms.OracleType.Int16;
                case OracleDbType.Int32: return Ms.OracleType.Int32;
                case OracleDbType.Int64: return Ms.OracleType.Number;
                case OracleDbType.IntervalDS: return Ms.OracleType.IntervalDayToSecond;
                case OracleDbType.IntervalYM: return Ms.OracleType.IntervalYearToMonth;
                case OracleDbType.Long: return Ms.OracleType.LongVarChar;
                case OracleDbType.LongRaw: return Ms.OracleType.LongRaw;
                case OracleDbType.NChar: return Ms.OracleType.NChar;
                case OracleDbType.NClob: return Ms.OracleType.NClob;
                case OracleDbType.NVarchar2: return Ms.OracleType.NVarChar;
                case OracleDbType.Raw: return Ms.OracleType.Raw;
                case OracleDbType.RefCursor: return Ms.OracleType.Cursor;
                case OracleDbType.TimeStamp: return Ms.OracleType.Timestamp;
                case OracleDbType.TimeStampLTZ: return Ms.OracleType.TimestampLocal;
                case OracleDbType.TimeStampTZ: return Ms.OracleType.TimestampWithTZ;
                case OracleDbType.XmlType: return Ms.OracleType.Clob;
                default: return Ms.OracleType.VarChar;
            }
        }
    }

    /// <summary>The parameters of an OracleCommand, kept in step with the wrapped MS command.</summary>
    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly OracleCommand owner;
        private readonly ArrayList items = new ArrayList();

        internal OracleParameterCollection(OracleCommand owner) { this.owner = owner; }

        public override int Count => items.Count;
        public override object SyncRoot => items.SyncRoot;
        public new OracleParameter this[int index] => (OracleParameter)items[index];
        public new OracleParameter this[string name] => (OracleParameter)items[IndexOf(name)];

        public override int Add(object value)
        {
            var p = (OracleParameter)value;
            owner.Inner.Parameters.Add(p.Inner);
            return items.Add(p);
        }

        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { owner.Inner.Parameters.Clear(); items.Clear(); }
        public override bool Contains(object value) => items.Contains(value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => items.CopyTo(array, index);
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        public override int IndexOf(object value) => items.IndexOf(value);

        public override int IndexOf(string parameterName)
        {
            for (int i = 0; i < items.Count; i++)
                if (string.Equals(((OracleParameter)items[i]).ParameterName, parameterName, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        public override void Insert(int index, object value)
        {
            var p = (OracleParameter)value;
            owner.Inner.Parameters.Insert(index, p.Inner);
            items.Insert(index, p);
        }

        public override void Remove(object value)
        {
            var p = (OracleParameter)value;
            owner.Inner.Parameters.Remove(p.Inner);
            items.Remove(p);
        }

        public override void RemoveAt(int index) => Remove(items[index]);
        public override void RemoveAt(string parameterName) => RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => (DbParameter)items[index];
        protected override DbParameter GetParameter(string parameterName) => (DbParameter)items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) { RemoveAt(index); Insert(index, value); }
        protected override void SetParameter(string parameterName, DbParameter value) => SetParameter(IndexOf(parameterName), value);
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter() { }

        public OracleDataAdapter(string selectCommandText, OracleConnection connection)
        {
            SelectCommand = new OracleCommand { CommandText = selectCommandText, Connection = connection };
        }
    }
}
