using System;
using System.Data;

using Nornenia.DB;
using Serilog;
using Ln = A.c5fa62ee6cfe6927ab054052ec9b4745c;

namespace Nornenia.DB
{
	using System.Data.Common;
	using System.Data.OracleClient;
	using System.Data.SqlClient;
	using System.Runtime.Remoting;
    using System.Text;
    using Nornenia.Archive;

    public partial class DBAccess
    {
		public partial class NorneniaDBCommand : System.MarshalByRefObject, System.Data.IDbCommand, IDisposable, DBAccess.ScriptSQLCommand
		{
			/// <summary>
			/// This is marked with error=true, so any call fails at compile time. A literal 0
			/// passed as a value would otherwise bind to the enum-typed overload.
			/// </summary>
			[Obsolete("Please use another overload which also sets the length and value or of this parameter or 'AddParameterInType'. Reason is that, if using constant of '0' as value .NET confuses overloads.", true)]
			public string AddParameterIn(string name, System.Data.DbType dbType)
            {
                return AddParameter(name, dbType, ParameterDirection.Input, null, -1);
            }

            /// <summary>
            /// This declares the type only. The value is set later through SetParamValue, and -1
            /// leaves the size unset so no length check applies.
            /// </summary>
            public string AddParameterInType(string name, System.Data.DbType dbType)
            {
                return AddParameter(name, dbType, ParameterDirection.Input, null, -1);
            }

            public string AddParameterInType(string name, System.Data.DbType dbType, int maxLength)
            {
                return AddParameter(name, dbType, ParameterDirection.Input, null, maxLength);
            }

            public string AddParameterIn(string name, System.Data.DbType dbType, object value)
			{
                return AddParameter(name, dbType, ParameterDirection.Input, value, -1);
			}


			/// <summary>
			/// SourceColumn lets a DataAdapter fill the value from a DataRow column on update. The
			/// possibly prefixed name is returned so it can be used in SQL text.
			/// </summary>
			public string AddParameterDataAdapter(string name, System.Data.DbType dbType, int maxLength, string srcColumn, System.Data.ParameterDirection direction = ParameterDirection.Input)
			{
				var param = NewStandardParameter(ref name, dbType, direction, null, maxLength);
				param.SourceColumn = srcColumn;

				command.Parameters.Add(param);

				return name;
			}


            public string AddParameterOut(string name, System.Data.DbType dbType)
			{
				// Size 0 leaves the output length to the provider. String outputs usually need the
				// maxLen overload.
				return AddParameter(name, dbType, ParameterDirection.Output, null, 0);
			}

            public string AddParameterOut(string name, System.Data.DbType dbType, int maxLen)
            {
                return AddParameter(name, dbType, ParameterDirection.Output, null, maxLen);
            }

            public string AddParameterOut(string name, System.Data.DbType dbType, byte scale, byte precision)
            {
                return AddParameter(name, dbType, ParameterDirection.Output, null, scale, precision);
            }

            public string AddParameterCursor(string name)
            {
                // SQL Server returns result sets without an output cursor parameter, so nothing is
                // added. The bare name is returned without BuildParamName being applied.
                if (TypeOfDb == DatabaseType.SQLSERVER)
                    return name;

                var param = command.CreateParameter();
                param.ParameterName = this.BuildParamName(name);
                param.Direction = ParameterDirection.Output;

                // Each Oracle provider exposes the ref-cursor type on its own parameter class. The
                // casts therefore require the command to have been created by the matching
                // provider.
                if ((TypeOfDb == DatabaseType.ORA_ORACLE) || (TypeOfDb == DatabaseType.ORACLE))
                    FixOralceParameterForCursors(param);

#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
                if (TypeOfDb == DatabaseType.MS_ORACLE)
                    ((OracleParameter)param).OracleType = OracleType.Cursor;
#endif

                int i = command.Parameters.Add(param);
                return param.ParameterName;
            }

            public long OracleFetchSize
            {
                get
                {
                    // Fetch size exists only on the managed Oracle command. Other providers report
                    // -1, and setting it on them throws.
                    if ((TypeOfDb == DatabaseType.ORA_ORACLE) || (TypeOfDb == DatabaseType.ORACLE))
                        return WrappFetchSizeCommand();

                    return -1;
                }
                set
                {
                    if ((TypeOfDb == DatabaseType.ORA_ORACLE) || (TypeOfDb == DatabaseType.ORACLE))
                        WrappFetchSizeCommand(value);
                    else
                        throw new NotSupportedException(String.Format(Ln.c693ba16b3bc0f773b644f243e543af47(56675), this.TypeOfDb));
                }
            }

            private void WrappFetchSizeCommand(long val)
            {
                var cmd = this.command as Oracle.ManagedDataAccess.Client.OracleCommand;
                // The type check can still fail for the ORACLE kind if the underlying command is
                // not the managed OracleCommand. The command's type name is put into the message.
                if (cmd == null)
                    throw new NotSupportedException(String.Format(Ln.c693ba16b3bc0f773b644f243e543af47(56776), TypeOfDb, this.command?.GetType().Name ?? Ln.c693ba16b3bc0f773b644f243e543af47(35977)));

                cmd.FetchSize = val;
            }

            private long WrappFetchSizeCommand()
            {
                var cmd = this.command as Oracle.ManagedDataAccess.Client.OracleCommand;

                // This returns 0, not -1, when the command is not a managed OracleCommand, even
                // though the database type claims Oracle.
                return (cmd?.FetchSize ?? 0);
            }

            private static void FixOralceParameterForCursors(System.Data.IDbDataParameter targetParameter)
            {
                Oracle.ManagedDataAccess.Client.OracleParameter p = (Oracle.ManagedDataAccess.Client.OracleParameter)targetParameter;
                p.OracleDbType = Oracle.ManagedDataAccess.Client.OracleDbType.RefCursor;
            }


			/// <summary>
			/// This binds a .NET array as a PL/SQL associative array through the managed Oracle
			/// provider. The cast throws on any other provider.
			/// </summary>
			public string AddParameterArrayOra<T>(string paramName, string fullTypeName, DbType dbType, T[] data)
			{
				var param = NewStandardParameter(ref paramName, dbType, ParameterDirection.Input, null, 0);
				// The parameter is added to the command before its collection settings are filled
				// in. Everything after this line changes the object that is already attached.
				AddParameter(param);
				var par = (Oracle.ManagedDataAccess.Client.OracleParameter)param;
				par.CollectionType = Oracle.ManagedDataAccess.Client.OracleCollectionType.PLSQLAssociativeArray;
				// Unicode string elements are forced to NVarchar2 so that non-ANSI text survives
				// the bind.
				if ((dbType == DbType.String) || (dbType == DbType.StringFixedLength))
					par.OracleDbType = Oracle.ManagedDataAccess.Client.OracleDbType.NVarchar2;

				// For associative arrays, Size is the element count, not a byte length. A
				// 3-element array gives Size 3. An empty array gives 0, and null data throws here.
				par.Size = data.Length;
				par.UdtTypeName = fullTypeName;
				par.Value = data;


				return paramName;
			}

            private void FixParameterToDbType(System.Data.IDbDataParameter parameter, System.Data.DbType dbType)
            {
                // On SQL Server, string types are widened to VarChar/NVarChar(max) with Size -1,
                // and binary and XML get int.MaxValue. This lets one parameter definition take any
                // value length. Other DbTypes keep what the provider inferred.
                if (this.TypeOfDb == DatabaseType.SQLSERVER)
                {
                    var sqlParam = (System.Data.SqlClient.SqlParameter)parameter;

                    switch (dbType)
                    {
                        case System.Data.DbType.AnsiString:
                        case System.Data.DbType.AnsiStringFixedLength:
                            sqlParam.SqlDbType = System.Data.SqlDbType.VarChar;
                            sqlParam.Size = -1;
                            break;

                        case DbType.String:
                        case DbType.StringFixedLength:
                            sqlParam.SqlDbType = System.Data.SqlDbType.NVarChar;
                            sqlParam.Size = -1;
                            break;

                        case DbType.Binary:
                            sqlParam.SqlDbType = System.Data.SqlDbType.VarBinary;
                            sqlParam.Size = int.MaxValue;
                            break;

                        case DbType.Xml:
                            sqlParam.SqlDbType = System.Data.SqlDbType.Xml;
                            sqlParam.Size = int.MaxValue;
                            break;

                        case DbType.Currency:
                        default:
                            //leave them alone
                            break;
                    }
                }

                // This is an if rather than an else-if, so SQL Server runs its switch and then
                // still falls through to these Oracle checks. Those checks match nothing on SQL
                // Server.
                if ((this.TypeOfDb == DatabaseType.ORA_ORACLE) || (this.TypeOfDb == DatabaseType.ORACLE))
                {
                    FixParameterToDbTypeORA(parameter, dbType);
                }
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
                else if (this.TypeOfDb == DatabaseType.MS_ORACLE)
                {
                    var oraParam = (System.Data.OracleClient.OracleParameter)parameter;

                    switch (dbType)
                    {
                        // System.Data.OracleClient binds ANSI text and XML as Clob, Unicode text
                        // as NClob, and binary as Blob. This lifts the size limits of the plain
                        // varchar/raw types.
                        case DbType.AnsiString:

                        case DbType.AnsiStringFixedLength:
                            oraParam.OracleType = System.Data.OracleClient.OracleType.Clob;
                            return;

                        case DbType.String:
                        case DbType.StringFixedLength:
                            oraParam.OracleType = System.Data.OracleClient.OracleType.NClob;
                            return;

                        case DbType.Binary:
                            oraParam.OracleType = System.Data.OracleClient.OracleType.Blob;
                            return;

                        case DbType.Xml:
                            oraParam.OracleType = System.Data.OracleClient.OracleType.Clob;
                            return; ;

                        case DbType.Currency:
                        default:
                            //leave them alone
                            break;

                    }
                }
#endif
            }


            /// <summary>
            /// This does the same job as the MS_ORACLE branch, but for the managed Oracle provider.
            /// Here XML maps to XmlType instead of Clob.
            /// </summary>
            private static void FixParameterToDbTypeORA(System.Data.IDbDataParameter parameter, System.Data.DbType dbType)
            {
                var oraParam = (Oracle.ManagedDataAccess.Client.OracleParameter)parameter;

                switch (dbType)
                {
                    case DbType.AnsiString:

                    case DbType.AnsiStringFixedLength:
                        oraParam.OracleDbType = Oracle.ManagedDataAccess.Client.OracleDbType.Clob;
                        return;

                    case DbType.String:
                    case DbType.StringFixedLength:
                        oraParam.OracleDbType = Oracle.ManagedDataAccess.Client.OracleDbType.NClob;
                        return;
                    case DbType.Binary:
                        oraParam.OracleDbType = Oracle.ManagedDataAccess.Client.OracleDbType.Blob;
                        return;

                    case DbType.Xml:
                        oraParam.OracleDbType = Oracle.ManagedDataAccess.Client.OracleDbType.XmlType;
                        return; ;

                    case DbType.Currency:
                    default:
                        //leave them alone
                        break;
                }
            }


            public void SetParamValue(int idx, object value)
			{
				if (log.IsInfoEnabled())
					log.InfoFormat(Ln.c693ba16b3bc0f773b644f243e543af47(56972), idx, value == null ? Ln.c693ba16b3bc0f773b644f243e543af47(5189) : value.ToString());

				// The index follows the order in which parameters were added to the command.
				var param = ((System.Data.IDbDataParameter)(this.command.Parameters[idx]));
				SetParamValue(value, param.DbType, param);
			}


			public void SetParamValue(string name, object value)
            {
                // The name is normalised with the same prefix rules that were used when the
                // parameter was added. Without this, a lookup by the bare name would miss a
                // parameter stored under its prefixed name.
                if (this.convertToAtParameters)
                {
                    CheckParamPrefix(ref name, this.isMSSQL, this.TypeOfDb);
                }

                if (log.IsInfoEnabled())
                    log.InfoFormat(Ln.c693ba16b3bc0f773b644f243e543af47(57055), name, value == null ? Ln.c693ba16b3bc0f773b644f243e543af47(5189) : value.ToString());

                // The named indexer of the provider collection throws if no parameter has this
                // name.
                var param = (System.Data.IDbDataParameter)(this.command.Parameters[name]);
                SetParamValue(value, param.DbType, param);
            }


            private void SetParamValue(object value, DbType dbType, System.Data.IDbDataParameter param)
            {
                // The (DbType)(-1) sentinel marks a parameter with no declared type. Only then are
                // enums turned into Int32 and, on the Oracle providers, bool turned into 1/0,
                // because those providers have no direct binding for such values.
                if (dbType == (DbType)(-1))
                {
                    if (value != null)
                    {
                        var tp = value.GetType();
                        if (tp.IsEnum)
                        {
                            value = System.Convert.ToInt32(value);
                        }


                        if (TypeOfDb == DatabaseType.ORA_ORACLE || TypeOfDb == DatabaseType.ORACLE)
                        {
                            if (tp == typeof(bool))
                            {
                                value = ((bool)value) ? 1 : 0;
                            }
                        }
                    }
                }

                // A size of zero or less means no length is known, so the value is stored without
                // the length checks below. Output parameters added with length 0 and the -1 used
                // by the untyped overloads take this path.
                if (param.Size <= 0)
                {
                    param.Value = value ?? DBNull.Value;
                    return;
                }

                if (dbType == DbType.String || dbType == DbType.StringFixedLength)
                {
                    string asString = value as string;

                    // Length is counted in UTF-16 chars, not bytes. A 12-char string against Size
                    // 10 throws and names both numbers, and the value is left unset.
                    if (asString != null && asString.Length > param.Size)
                    {
                        throw new NorneniaArgumentException(param.ParameterName, LangString.CreateOwnRes(Ln.c693ba16b3bc0f773b644f243e543af47(3503), param.ParameterName, param.Size, asString.Length));
                    }
                }
                else if (dbType == DbType.AnsiString || dbType == DbType.AnsiStringFixedLength)
                {
                    string asString = value as string;

                    if (asString != null && asString.Length > param.Size)
                    {
                        throw new NorneniaArgumentException(param.ParameterName, LangString.CreateOwnRes(Ln.c693ba16b3bc0f773b644f243e543af47(3369), param.ParameterName, param.Size, asString.Length));
                    }
                }
                else if (dbType == DbType.Binary)
                {
                    byte[] buffer = value as byte[];

                    // For Binary, the limit is counted in bytes. A 300-byte array against Size 256
                    // throws.
                    if (buffer != null && buffer.Length > param.Size)
                    {
                        throw new NorneniaArgumentException(param.ParameterName, LangString.CreateOwnRes(Ln.c693ba16b3bc0f773b644f243e543af47(3440), param.ParameterName, param.Size, buffer.Length));
                    }
                }

                // A null value is sent as DBNull.Value, because ADO.NET treats a null Value as
                // "not set" rather than as SQL NULL.
                param.Value = value ?? DBNull.Value;
            }


            public static bool IsObjectNotFoundReader(System.Data.IDataReader reader)
            {
                return reader is Nornenia.DB.DBAccess.NorneniaDBCommand.ObjectNotFoundReader;
            }

            public System.Data.DbType DBTypeFromProvider(int providerType)
            {
                return DBAccess.DBTypeFromProvider(this.TypeOfDb, providerType);
            }


            public string BuildParamName(string name)
            {
                // Stored procedures and plain text commands use different naming rules on some
                // providers, so the command type must be set before parameters are named.
                if (this.convertToAtParameters)
                {
                    if (command.CommandType == System.Data.CommandType.StoredProcedure)
                        return DBAccess.BuildParamName(name, true, this.TypeOfDb);
                    else
                        return DBAccess.BuildParamName(name, false, this.TypeOfDb);
                }
                return name;
            }

			internal void AppendParamIn(string query, System.Text.StringBuilder cmdText, System.Text.StringBuilder parameters, string name, System.Data.DbType dbType, object value)
			{
				AppendParamIn(query, cmdText, parameters, name, dbType, value, -1);
			}
			
			/// <summary>
			/// Only the raw quoted name goes into cmdText, while the parameter marker goes into
			/// parameters. Each fragment is prefixed with the same separator text in query.
			/// </summary>
			internal void AppendParamIn(string query, System.Text.StringBuilder cmdText, System.Text.StringBuilder parameters, string name, System.Data.DbType dbType, object value, byte scale, byte precision)
			{
				cmdText.Append(query);
				cmdText.Append(this.QuoteName(name));
				parameters.Append(query);
				parameters.Append(this.AddParameterIn(name, dbType, value, scale, precision));
			}
			
			internal void AppendParamIn(string query, System.Text.StringBuilder cmdText, System.Text.StringBuilder parameters, string name, System.Data.DbType dbType, object value, int maxLength)
			{
				cmdText.Append(query);
				cmdText.Append(this.QuoteName(name));
				parameters.Append(query);
				parameters.Append(this.AddParameterIn(name, dbType, value, maxLength));
			}
			
			internal void AppendParamIn(string query, System.Text.StringBuilder parameters, string name, System.Data.DbType dbType, object value)
			{
				parameters.Append(query);
				parameters.Append(this.AddParameterIn(name, dbType, value));
			}

            public void Cancel()
            {
                this.command.Cancel();
            }

            public string CommandText
            {
                get
                {
                    return this.command.CommandText;
                }
                set
                {
                    if (this.convertToAtParameters)
                    {
                        if (IsMSSQL)
                        {
                           char paramChar = '@';

                            // Markers are rewritten in a copy of the text, so the loop can index
                            // freely and the original string is never altered.
                            StringBuilder sb = new StringBuilder(value);
                            int maxIdx = sb.Length - 1;
                            bool inString = false;
                            // The loop stops one char short of the end so that sb[i + 1] is always
                            // readable. A ':' as the very last char is therefore never converted.
                            for (int i = 0; i < maxIdx; i++)
                            {
                                char current = sb[i];
                                if (current == '\'')
                                {
                                    if (inString)
                                    {
                                        // Inside a literal, a doubled quote is an escaped quote.
                                        // Skipping the second one keeps inString true, so "'it''s
                                        // :x'" stays a single literal and its ':x' is left alone.
                                        if (sb[i + 1] == '\'') //double '' is not ending the string
                                        {
                                            i++; //skip next char
                                            continue;
                                        }
                                    }

                                    inString = !inString;
                                    continue;
                                }


                                if (!inString)
                                {
                                    // A ':' becomes '@' only when it opens a name: at position 0,
                                    // or after a non-alphanumeric char and before a letter or
                                    // digit. So "a = :id" becomes "a = @id", while "a::b" and
                                    // "12:30" are left as they are.
                                    if (current == ':')
                                    {
                                        if (i == 0)
                                            sb[i] = paramChar;
                                        else if (sb[i - 1] != ':' && !Char.IsLetterOrDigit(sb[i - 1]) && Char.IsLetterOrDigit(sb[i + 1]))
                                            sb[i] = paramChar;
                                    }
                                }

                            }

                            // The converted text is stored both locally and on the command, so the
                            // getter and later reads see the '@' form.
                            this.commandText = sb.ToString();
                            command.CommandText = commandText;

                            return;
                        }
                    }

                    // Non-SQL Server providers, and commands with conversion off, get the text
                    // unchanged.
                    command.CommandText = value;
                    this.commandText = value;
                }
            }

            public void FormatCommandText(string format, params object[] args)
			{
				CommandText = string.Format(format, args);
			}

			public virtual int CommandTimeout
            {
                get
                {
                    return this.command.CommandTimeout;
                }
                set
                {
                    this.command.CommandTimeout = value;
                }
            }
            public void SetCommandTextWithPaging(string selectColumns, string orderBy, string tableNameOrSubselect,
                      int startRow, int endRow)
            {
                // startRow 0 with endRow -1 means no paging: no row-number parameters are added,
                // and ORDER BY appears only if orderBy is given.
                if (startRow == 0 && endRow == -1)
                {
                    CommandText = string.Format(Ln.c693ba16b3bc0f773b644f243e543af47(57140), selectColumns, tableNameOrSubselect,
                        string.IsNullOrEmpty(orderBy) ? "" : Ln.c693ba16b3bc0f773b644f243e543af47(57187) + orderBy);
                }
                else
                {
                    // Both branches add two Int32 parameters, but the argument order differs to
                    // fit each provider's paging template. Calling this twice adds the parameters
                    // again.
                    if (IsMSSQL)
                        CommandText = string.Format(Ln.c693ba16b3bc0f773b644f243e543af47(57206), selectColumns, orderBy, 
                            tableNameOrSubselect, AddParameterIn(Ln.c693ba16b3bc0f773b644f243e543af47(57536),
                            DbType.Int32, startRow), AddParameterIn(Ln.c693ba16b3bc0f773b644f243e543af47(57567), DbType.Int32, endRow));

                    else
                        CommandText = string.Format(Ln.c693ba16b3bc0f773b644f243e543af47(57594), selectColumns, tableNameOrSubselect,
                            orderBy, AddParameterIn(Ln.c693ba16b3bc0f773b644f243e543af47(57567), DbType.Int32, endRow),
                            AddParameterIn(Ln.c693ba16b3bc0f773b644f243e543af47(57536), DbType.Int32, startRow));
                }
            }

			private string ParameterList(string parameterString, string[] parameters)
			{
				var sb = new StringBuilder();

				// An empty column list gives an empty string. Otherwise the first column uses one
				// format and the rest use another, so only the later ones carry a separator.
				if (parameters.Length == 0)
					return "";

				sb.AppendFormat(Ln.c693ba16b3bc0f773b644f243e543af47(5124), parameterString, parameters[0]);
				for (int i = 1; i < parameters.Length; i++)
				{
					sb.AppendFormat(Ln.c693ba16b3bc0f773b644f243e543af47(57884), parameterString, parameters[i]);
				}

				return sb.ToString();

			}

            /// <summary>
            /// The SQL Server branch builds its tree query from column lists, and the Oracle branch
            /// from a joined column list. Optional clauses are left out when their argument is null
            /// or empty. All parts are spliced in as raw text, so callers must pass only
            /// identifiers and trusted fragments.
            /// </summary>
            public string BuildRecursiveCommandText(string tableName, string startingQuery, string col,
                    string colParent, bool includeLevel, string finalWhere, string orderBy,
                    params string[] columns)
            {
                string query;

                if (IsMSSQL)
                {
                    query = String.Format(Ln.c693ba16b3bc0f773b644f243e543af47(57903), ParameterList(Ln.c693ba16b3bc0f773b644f243e543af47(20247), columns),
                            tableName, ParameterList(Ln.c693ba16b3bc0f773b644f243e543af47(58317), columns),
                            col, colParent,
                            string.Join(Ln.c693ba16b3bc0f773b644f243e543af47(17438), columns),
                            includeLevel ? Ln.c693ba16b3bc0f773b644f243e543af47(58320) : "",
                            String.IsNullOrEmpty(startingQuery) ? "" : Ln.c693ba16b3bc0f773b644f243e543af47(58337) + startingQuery,
                            String.IsNullOrEmpty(finalWhere) ? "" : Ln.c693ba16b3bc0f773b644f243e543af47(58337) + finalWhere,
                            String.IsNullOrEmpty(orderBy) ? "" : Ln.c693ba16b3bc0f773b644f243e543af47(38321) + orderBy);
                }
                else
                {
                    query = String.Format(Ln.c693ba16b3bc0f773b644f243e543af47(58352),
                            string.Join(Ln.c693ba16b3bc0f773b644f243e543af47(17438), columns),
                            includeLevel ? Ln.c693ba16b3bc0f773b644f243e543af47(58475) : "",
                            tableName, col, colParent,
                            String.IsNullOrEmpty(startingQuery) ? "" : Ln.c693ba16b3bc0f773b644f243e543af47(58488) + startingQuery,
                            String.IsNullOrEmpty(finalWhere) ? "" : Ln.c693ba16b3bc0f773b644f243e543af47(58337) + finalWhere,
                            String.IsNullOrEmpty(orderBy) ? "" : Ln.c693ba16b3bc0f773b644f243e543af47(38321) + orderBy);
                }

                return query;
            }

            public virtual System.Data.CommandType CommandType
            {
                get
                {
                    return this.command.CommandType;
                }
                set
                {
                    this.command.CommandType = value;
                }
            }


            public virtual System.Data.IDbConnection Connection
            {
                get
                {
                    return this.command.Connection;
                }
                set
                {
                    this.command.Connection = value;
                }
            }

			#region Logging

            /// <summary>
            /// Indikuje ci je zapnute logovanie
            /// </summary>
            private bool dbLoggerIsOn
			{
				// Logging is on exactly when a logger has been attached through AddDbLogging.
				get { return this.dbLogger != null; }
			}

			/// <summary>
			/// Prida Commandu logovanie
			/// </summary>
			/// <param name="dbLogger">Objekt inicializovany na rozhranie s databazou</param>
			internal void AddDbLogging(DBAccess.DBConnectionLogger dbLogger)
			{
				this.dbLogger = dbLogger;
			}

			#endregion


			#region Not for MSSQL

			public int InitialLONGFetchSize
            {
                get
                {
                    // The LONG fetch size only applies to the managed Oracle command. Elsewhere
                    // the getter gives 0 and the setter does nothing.
                    if (this.IsOracle)
                    {
                        return WrappInitialLONGFetchSizeCommand();
                    }
                    else
                        return 0;
                }
                set
                {
                    if (this.IsOracle)
                    {
                        WrappInitialLONGFetchSizeCommand(value);
                    }
                }
            }

            private int WrappInitialLONGFetchSizeCommand()
            {
                var cmd = this.command as Oracle.ManagedDataAccess.Client.OracleCommand;

                if (cmd != null)
                    return cmd.InitialLONGFetchSize;

                return 0;
            }

            #endregion
		}
    }
}
