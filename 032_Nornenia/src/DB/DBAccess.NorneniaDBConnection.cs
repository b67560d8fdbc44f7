using Oracle.ManagedDataAccess.Client;
using NorneniaStopWatch;
using Serilog;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Nornenia.DB
{
	public partial class DBAccess : MarshalByRefObject
	{
		/// <summary>
		/// Persistent database connection
		/// </summary>
		public partial class NorneniaDBConnection : MarshalByRefObject, IDbConnection
		{
			private DbMode _connStringDbMode;

			private DatabaseType _TypeOfDb;

			internal DbConnection Connection;

			private CultureInfo _currentCulture;

			private int _commandTimeout = 30; // seconds, default

			private static readonly ILogger cSerilog = Log.ForContext(Serilog.Core.Constants.SourceContextPropertyName, typeof(NorneniaDBConnection).FullName, false);

			private static readonly NorneniaStopWatch.SwLog cLog = new NorneniaStopWatch.SwLog(typeof(NorneniaDBConnection).FullName);

			public DbMode DatabaseMode { get; private set; }

			public string HostName
			{
				get
				{
					if (this.IsMSSQL)
					{
						var sq = this.Connection as SqlConnection;
						return sq?.DataSource;
					}
					else if (this.IsOracle)
					{
						var sq = this.Connection as OracleConnection;
						return sq?.HostName;
					}
					else
						throw new NotSupportedException();
				}
			}

			public string DatabaseNameMSSQL
			{
				get
				{
					if (this.IsMSSQL)
					{
						var sq = (SqlConnection)this.Connection;
						return sq?.Database;
					}
					else if (this.IsOracle)
					{
						return null;
					}
					else
						throw new NotSupportedException();
				}
			}

			public string ServiceNameOra
			{
				get
				{
					if (this.IsMSSQL)
						return null;
					else if (this.IsOracle)
					{
						var sq = this.Connection as OracleConnection;
						return sq?.ServiceName;
					}
					else
						throw new NotSupportedException();
				}
			}

			public const string SettingHsCommandTimeout = "hscommandtimeout";

			public const string SettingDatabaseRestriction = "cyroRel_DatabaseRestriction";
			private string _EndOfBatchCommand;
			public string EndOfBatchCommand
			{
				get
				{
					if (_EndOfBatchCommand == null)
					{
						_EndOfBatchCommand = (this.IsMSSQL) ? "GO" : "/";
					}
					return _EndOfBatchCommand;
				}
			}

			/// <summary>
			/// Type of the DB connection
			/// </summary>
			public DatabaseType TypeOfDb
			{
				get
				{
					return this._TypeOfDb;
				}
			}

			/// <summary>
			/// Version string of the database server, empty if there is no connection
			/// </summary>
			public string ServerVersion
			{
				get
				{
					if (this.Connection == null)
						return string.Empty;
					return this.Connection.ServerVersion;
				}
			}

			/// <summary>
			/// Major version number of the database server, 0 if unknown
			/// </summary>
			public int ServerVersionMajor
			{
				get
				{
					if (this.Connection == null)
						return 0;

					string major = this.Connection.ServerVersion?.Split(new char[] { '.' })?.FirstOrDefault();
					if (string.IsNullOrEmpty(major))
						return 0;

					if (int.TryParse(major, NumberStyles.Integer, CultureInfo.InvariantCulture, out int version))
						return version;
					return 0;
				}
			}

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="typeOfDb">Type of the DB connection: ORACLE or SQLSERVER type of DB</param>
			public NorneniaDBConnection(DatabaseType typeOfDb)
			{
				if (typeOfDb.IsOracle())
				{
					_currentCulture = Thread.CurrentThread.CurrentCulture;
					Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
				}
				this._TypeOfDb = typeOfDb;
				this.DatabaseMode = DbMode.Default;
			}

			private const int cDefaultTimeout = 900; // seconds


			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="connectionString">ADO.NET connection string</param>
			///<param name="typeOfDb">Type of the DB connection</param>
			public NorneniaDBConnection(string connectionString, DatabaseType typeOfDb) : this(typeOfDb)
			{
				var pars = DBAccess.ExtractAdditionalParams(connectionString);
				var connString = pars.commonConnectionString;
				var overridenTimeout = pars.overrideTimeout;
				var dbMode = pars.dbMode;
				
				this.Connection = DBAccess.Connect(connString, typeOfDb);
				this._commandTimeout = overridenTimeout;
				
				this.DatabaseMode = (dbMode == DbMode.Default) ? DbMode.Default : dbMode;
				this._connStringDbMode = dbMode;

				if (this._connStringDbMode == DbMode.Default)
				{
					// cannot be changed in connstring
					this.DatabaseMode = GetGlobalDatabaseRestriction();
				}
			}


			/// <summary>
			/// Constructor 
			/// </summary>
			/// <param name="typeOfDb"></param>
			/// <param name="dbMode"></param>
			public NorneniaDBConnection(DatabaseType typeOfDb, DbMode dbMode) : this(typeOfDb)
			{
				if (dbMode == DbMode.Default)
				{
					string allowedModes = string.Join(", ", Enum.GetNames(typeof(DbMode)).Where(name => name != nameof(DbMode.Default)));
					throw new ArgumentOutOfRangeException(string.Format("Only {1} allowed as dbMode and not {0}. Pass this parameter only if you want to override global restriction setting. If you need to completely revert to Default (default), use query hint /* {1} */ in your query.", dbMode, allowedModes));
				}
				this.DatabaseMode = dbMode;
			}

			public string BuildParamName(string name)
			{
				return DBAccess.BuildParamName(name, false, this._TypeOfDb);
			}

			public string BuildParamName(string name, bool forStoredProc)
			{
				return DBAccess.BuildParamName(name, forStoredProc, this._TypeOfDb);
			}

			/// <summary>
			/// Function to create a new command
			/// </summary>
			/// <param name="dbTrans">If dbTrans!= null then this transaction is assigned to the command</param>
			/// <returns>Returns class NorneniaDBCommand</returns>
			/// <returns>IDbCommand</returns>
			public virtual NorneniaDBCommand CreateCommand(IDbTransaction dbTrans)
			{
				return CreateCommand(dbTrans, null);
			}

			internal DbConnection GetDbConnection()
			{
				return Connection;
			}
			/// <summary>
			/// Function to create a new command
			/// </summary>
			/// <param name="dbTrans">If dbTrans!= null then this transaction is assigned to the command</param>
			/// <param name="sql">.</param>
			/// <returns></returns>
			public virtual NorneniaDBCommand CreateCommand(IDbTransaction dbTrans, string sql)
			{
				ThrowIfDisposed();
				
				DbCommand dbc = Connection.CreateCommand();

				if (this._TypeOfDb == DatabaseType.ORA_ORACLE || this._TypeOfDb == DatabaseType.ORACLE)
				{
					SetBindByName(dbc);
				}

				var result = new NorneniaDBCommand(dbc, this._TypeOfDb, this is DBConnectionLogger);

				if (!string.IsNullOrEmpty(sql))
					result.CommandText = sql;
				result.CommandTimeout = _commandTimeout;
				if (dbTrans != null)
					result.Transaction = dbTrans;

				return result;
			}

			private void SetBindByName(DbCommand dbc)
			{
				OracleCommand orc = dbc as OracleCommand;
				if (orc != null)
				{
					orc.BindByName = true;	//It improves the reliability of ad-hoc generated SQLCommand code, 
											//so use it when using the OracleClient for command parameters not provided by some user of our data connection class,
											//but constructed on the fly by boxed procedures (functions) in our C# libraries like this and others.
				}
			}

			/// <summary>
			/// Obsolete: Check if the table is empty
			/// </summary>
			/// <param name="fulltableName">Name of the table</param>
			/// <returns>Returns 'true' if the table is empty</returns>
			[Obsolete("If a transaction is open on the connection it must be used, use TableIsEmptyEx!", error: true)]
			public bool TableIsEmpty(string fulltableName)
			{
				return TableIsEmptyEx(null, fulltableName);
			}

			/// <summary>
			/// Obsolete: Check if the table is empty
			/// </summary>
			/// <param name="scheme"></param>
			/// <param name="tableName"></param>
			/// <returns></returns>
			[Obsolete("If a transaction is open on the connection it must be used, use TableIsEmptyEx!", error: true)]
			public bool TableIsEmpty(string scheme, string tableName)
			{
				return TableIsEmptyEx(null, scheme, tableName);
			}

			/// <summary>
			/// Check if the table is empty
			/// </summary>
			/// <param name="dbTrans"></param>
			/// <param name="fulltableName"></param>
			/// <returns></returns>
			public bool TableIsEmptyEx(IDbTransaction dbTrans, string fulltableName)
			{
				//SEC - SQL Injection prevent- tableName can be taken from INPUT paramter, 
				//no parameterized command allowed with SQL keyword TOP
				//do not drop the check!!
				if (!DBAccess.CheckFullDbObjectName(fulltableName, this.TypeOfDb))
					throw new ArgumentException("Invalid table name '" + fulltableName + "'.", nameof(fulltableName));

				string sql = this.TypeOfDb == DatabaseType.SQLSERVER ?
					$"SELECT ISNULL((SELECT TOP(1) 1 FROM {fulltableName} WITH(NOLOCK)), 0)" : // or 0x00
					$"select count(*) from {fulltableName} where rownum <= 1"; //optimized for single row read

				using (NorneniaDBCommand cmd = this.CreateCommand(dbTrans, sql))
				{
					int res = Convert.ToInt32(cmd.ExecuteScalar());
					return res == 0;
				}
			}

			/// <summary>
			/// Check if the table is empty
			/// NOTE: The schema is not needed on SQLServer.
			/// </summary>
			/// <param name="scheme">[Mandatory for Oracle] Owner of the table</param>
			/// <param name="tableName">Name of the table.</param>
			/// <param name="dbTrans"></param>
			/// <returns>Returns 'true' if the table is empty</returns>
			public bool TableIsEmptyEx(IDbTransaction dbTrans, string scheme, string tableName)
			{
				return TableIsEmptyEx(dbTrans, DBAccess.BuildObjectName(scheme, tableName));
			}

			/// <summary>
			/// Check if a table exists
			/// </summary>
			/// <param name="fulltableName">Name of the table</param>
			/// <returns>Return 'true' if the table exists</returns>
			public bool TableExists(string fulltableName, IDbTransaction dbTrans)
			{
				DBAccess.SplitObjectName(fulltableName, out string scheme, out string tableName);
				return TableExists(scheme, tableName, dbTrans);
			}

			public bool TableExists(string scheme, string tableName, IDbTransaction dbTrans)
			{
				//SEC - SQL Injection prevent - table and owner are also sent from UI!
				if (scheme != null)
				{
					if (!DBAccess.CheckDbOjectName(scheme))
						throw new ArgumentException("Invalid scheme '" + scheme + "'.", nameof(scheme));
				}
				if (!DBAccess.CheckDbOjectName(tableName, this.TypeOfDb))
					throw new ArgumentException("Invalid table name '" + tableName + "'.", nameof(tableName));

				using (NorneniaDBCommand cmd = CreateCommand(dbTrans))
				{
					if (this.TypeOfDb == DatabaseType.SQLSERVER)
					{
						// parameters are recognized by SQL Server!
						cmd.CommandText = "SELECT * FROM INFORMATION_SCHEMA.TABLES " +
							"WHERE TABLE_NAME = " + cmd.AddParameterInValue("Tab", tableName) +
							" AND TABLE_SCHEMA = " + cmd.AddParameterInValue("Sch", scheme) + ";";
						cmd.CommandType = CommandType.Text;
					}
					else
					{ // Oracle
						if (string.IsNullOrEmpty(scheme))
						{
							// Note: USER_TABLES holds information about relational tables owned by the current user.
							cmd.CommandText = "select table_name from user_tables WHERE table_name= " + cmd.AddParameterInValue("Tab", tableName) + " and rownum = 1";
						}
						else
						{
							cmd.CommandText = "select table_name from all_tables WHERE table_name= " + cmd.AddParameterInValue("Tab", tableName)
								+ " and owner = " + cmd.AddParameterInValue("Sch", scheme.ToUpper()) + " and rownum = 1";
						}

						cmd.CommandType = CommandType.Text;
					}

					using (IDataReader reader = cmd.ExecuteReader())
					{
						return reader.Read();
					}
				}
			}

			/// <summary>
			/// Like TableExists...
			/// </summary>
			/// <param name="fullviewName"></param>
			/// <param name="dbTrans"></param>
			/// <returns></returns>
			public bool ViewExists(string fullviewName, IDbTransaction dbTrans)
			{
				DBAccess.SplitObjectName(fullviewName, out string scheme, out string tableName);
				return ViewExists(scheme, tableName, dbTrans);
			}
			
			/// <summary>
			/// View exists
			/// </summary>
			/// <param name="scheme">DB schema</param>
			/// <param name="viewName">Name of the view</param>
			/// <param name="dbTrans"></param>
			/// <returns>Return 'true' if the table exists</returns>
			public bool ViewExists(string scheme, string viewName, IDbTransaction dbTrans)
			{
				//SEC - SQL Injection prevent - table and owner are also sent from UI!
				if (!DBAccess.CheckDbOjectName(scheme))
					throw new ArgumentException("Invalid scheme '" + scheme + "'.", nameof(scheme));
				
				if (!DBAccess.CheckDbOjectName(viewName, this.TypeOfDb))
					throw new ArgumentException("Invalid view name '" + viewName + "'.", nameof(viewName));

				using (NorneniaDBCommand cmd = this.CreateCommand(dbTrans))
				{
					if (this.TypeOfDb == DatabaseType.SQLSERVER)
					{//SQL Server: does not support package functions - use stored procedure
						cmd.CommandText = "dbo.proc_CheckViewExists";
						var viewparam = cmd.AddParameterInValue("vw", viewName);
						var ownerparam = cmd.AddParameterInValue("owner", scheme);
						var ownerParam = cmd.AddParameterInValue("objowner", DBNull.Value);
						var exists = cmd.AddParameterInValue("ret", string.Empty);
						cmd.CommandType = CommandType.StoredProcedure;
					}
					else
					{ // Oracle
						cmd.CommandText = string.Format(@"(select view_name from all_views where view_name = {0} and owner = {1})", cmd.AddParameterInValue("vca2a", viewName), cmd.AddParameterInValue("vcb2a", scheme.ToUpper()));
						cmd.CommandType = CommandType.Text;
					}

					using (IDataReader reader = cmd.ExecuteReader())
					{
						return reader.Read();
					}
				}
			}

			public bool SynonymExists(string fulltableName, IDbTransaction dbTrans)
			{
				DBAccess.SplitObjectName(fulltableName, out string scheme, out string tableName);
				return SynonymExists(scheme, tableName, dbTrans);
			}

			public bool SynonymExists(string scheme, string tableName, IDbTransaction dbTrans)
			{
				//SEC - SQL Injection prevent - table and owner are also sent from UI!
				if (!DBAccess.CheckDbOjectName(scheme))
					throw new ArgumentException("Invalid scheme '" + scheme + "'.", nameof(scheme));
				if (!DBAccess.CheckDbOjectName(tableName, this.TypeOfDb))
					throw new ArgumentException("Invalid table name '" + tableName + "'.", nameof(tableName));

				using (NorneniaDBCommand cmd = this.CreateCommand(dbTrans))
				{
					if (this.TypeOfDb == DatabaseType.SQLSERVER)
					{
						bool has_symmetric_key = false;
						using (var cmdtemp = this.CreateCommand(dbTrans))
						{
							cmdtemp.CommandText = "select 1 from sys.symmetric_keys where name = '##MS_DatabaseMasterKey##'";
							cmdtemp.CommandType = CommandType.Text;
							var value = cmdtemp.ExecuteScalar();
							if(value != null)
							{
								has_symmetric_key = Convert.ToBoolean(value);
							}
							else
							{
								has_symmetric_key = false;
							}
						}

						if(has_symmetric_key)
						{
							cmd.CommandText = "";
						}
						else
						{
							cmd.CommandText = "SELECT * FROM SYS.SYNONYMS " +
							"WHERE NAME = " + cmd.AddParameterInValue("Tab", tableName) +
							" AND schema_name(schema_id) = " + cmd.AddParameterInValue("Sch", scheme.ToUpper()) + ";";
						}
						
						cmd.CommandType = CommandType.Text;
					}
					else
					{//all_tables
						cmd.CommandText = string.Format(@"select synonym_name, synonym_name from all_synonyms where synonym_name = {0} and owner = {1}", cmd.AddParameterInValue("Tab", tableName), cmd.AddParameterInValue("Sch", scheme.ToUpper()));
						cmd.CommandType = CommandType.Text;
					}

					object res = cmd.ExecuteScalar();
					if (res != null)
						return Convert.ToBoolean(res);
					else
						return false;
				}
			}


			public string GetSynonymBaseObject(string fulltableName, IDbTransaction dbTrans)
			{
				DBAccess.SplitObjectName(fulltableName, out string scheme, out string tableName);
				return GetSynonymBaseObject(scheme, tableName, dbTrans);
			}

			/// <summary>
			/// Returns name of the underlying object related to the synonym
			/// </summary>
			/// <param name="scheme"></param>
			/// <param name="tableName"></param>
			/// <param name="dbTrans"></param>
			/// <returns></returns>
			public string GetSynonymBaseObject(string scheme, string tableName, IDbTransaction dbTrans)
			{
				//SEC - SQL Injection prevent - table and owner are also sent from UI!
				if (!DBAccess.CheckDbOjectName(scheme))
					throw new ArgumentException("Invalid scheme '" + scheme + "'.", nameof(scheme));
				if (!DBAccess.CheckDbOjectName(tableName, this.TypeOfDb))
					throw new ArgumentException("Invalid table name '" + tableName + "'.", nameof(tableName));

				using (NorneniaDBCommand cmd = this.CreateCommand(dbTrans))
				{
					if (this.TypeOfDb == DatabaseType.SQLSERVER)
					{
						cmd.CommandText = string.Format("select SCHEMA_NAME(schema_id) + '.' + name from sys.tables where object_id = OBJECT_ID({1} + '.' + {0});",
							cmd.AddParameterInValue("Tab", tableName), cmd.AddParameterInValue("Sch", scheme.ToUpper()));
						cmd.CommandType = CommandType.Text;
					}
					else//all_synonyms_ex
					{//
						cmd.CommandText = "SELECT table_owner || \'.\' || table_name FROM all_synonyms_ex WHERE " +
							"synonym_name = " + cmd.AddParameterInValue("Tab", tableName) + 
							" AND owner = " + cmd.AddParameterInValue("Sch", scheme.ToUpper());
						cmd.CommandType = CommandType.Text;
					}

					object res = cmd.ExecuteScalar();	//found base table name should be like [DB1].[PAMS].[JOBS]
					if (res != null)
						return Convert.ToString(res);
					else
						return scheme + "." + tableName;
				}
			}

			/// <summary>
			/// Returns suffix of .NET type for specific database type
			/// </summary>
			/// <param name="dbType"></param>
			/// <returns></returns>
			static string DbTypeSuffix(DbType dbType)
			{
				switch (dbType)
				{
					case DbType.AnsiString:
					case DbType.AnsiStringFixedLength:
						return "VARCHAR2";
					case DbType.String:
					case DbType.StringFixedLength:
						return "NVARCHAR2";

					case DbType.Currency:
					case DbType.Decimal:
					case DbType.Double:
					case DbType.Int16:
					case DbType.Int32:
					case DbType.Int64:
					case DbType.Single:
						return "NUMBER";

					case DbType.Date:
					case DbType.DateTime:
						return "DATE";

					default:
						throw new NotSupportedException($"Parameter databaseType is {dbType} but only definitions for Int32 (NUMBER), Date (DATE) and String (VARCHAR2 or NVARCHAR2) are suppoerted.");
				}
			}

			public string OracleMakeArrayParameter<T>(IDbTransaction dbTran, string scheme, DbType dbType, T[] data)
			{
				using (NorneniaStopWatch.NorneniaStopWatch.Create(cLog, "OracleMakeArrayParameter", scheme, dbType))
				{
					string suffixType = DbTypeSuffix(dbType);
					string fullTypeName = scheme + ".typ" + suffixType;
					using (var cmd = this.CreateCommand(dbTran))
					{
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.CommandText = (scheme + ".ensure_type" + suffixType);
						string arrparamname = cmd.AddParameterArrayOra("pArr", fullTypeName, dbType, data);
						cmd.TurnOffLoggingCheck();
						cmd.ExecuteNonQuery();
					}
					return "(select cast(COLUMN_VALUE as " + suffixType + " ) as COLUMN_VALUE  from table(" + scheme + ".typ" + suffixType + "_array_fromquery(cursor(select cast(:pArr " + " as " + fullTypeName + ") from dual))))";
				}
			}

			/// <summary>
			/// Create a condition for IN statement
			/// </summary>
			/// <typeparam name="T"></typeparam>
			/// <param name="dbTrans"></param>
			/// <param name="scheme"></param>
			/// <param name="ids"></param>
			/// <param name="dbType"></param>
			/// <returns></returns>
			public string GetListConditionForIN<T>(IDbTransaction dbTrans, string scheme, T[] ids, DbType? dbType = null)
			{
				if (this.IsMSSQL) // SQL Server
				{
					if (typeof(T) == typeof(string))
					{
						return "'" + String.Join("', '", ids.Cast<string>().Select(id => id?.Replace("'", "''"))) + "'";
					}				
						
					return String.Join(", ", ids);
				}
				else // Oracle
				{
					if (!dbType.HasValue)
					{
						dbType = typeof(T) == typeof(string) ? DbType.AnsiString : DBTypeFromType(typeof(T));
					}

					return this.OracleMakeArrayParameter(dbTrans, scheme, dbType.Value, ids);
				}
			}

			///<summary>
			///Create an Oracle sequence or SQL server object sequence if it does not exist
			///</summary>
			///<param name="fullObjectName">Full object name of sequence e.g. [DB1].[PAMS].SEQONESEQ</param>
			///<param name="dbTrans"></param>
			///<returns>true if created, false if already exists</returns>
			public virtual bool OracleEnsureSequence(string fullObjectName, IDbTransaction dbTrans)
			{
				EnsureWriteAllowed();

				if (!this.OracleSequenceExists(fullObjectName, dbTrans))
				{
					int res = ExecuteNonQuery(dbTrans, string.Format("create sequence {0}", fullObjectName));
					return true;
				}
				else
					return false;
			}


			public bool OracleSequenceExists(string fullObjectName, IDbTransaction dbTrans)
			{
				//SQLserver non-tables are non-quoted
				if (this.IsMSSQL)
				{
					using (NorneniaDBCommand cmd = this.CreateCommand(dbTrans))
					{
						cmd.CommandText = "select object_id from sys." + fullObjectName + ";";
						object result = cmd.ExecuteScalar();
						return result != null;
					}
				}
				else
				{
					//remove [] from object tname, 
					DBAccess.SplitObjectName(fullObjectName, out string owner, out string objName);

					using (NorneniaDBCommand cmd = this.CreateCommand(dbTrans))
					{
						if (string.IsNullOrEmpty(owner))
						{
							cmd.CommandText = string.Format("select 1 from SYS.ALL_SEQUENCES WHERE SEQUENCE_NAME = {0}", 
								cmd.AddParameterInValue("CHECKIFSEQEXISTS", objName.ToUpper()));
						}
						else
						{
							cmd.CommandText = string.Format("select 1 from SYS.ALL_SEQUENCES WHERE SEQUENCE_NAME = {0} AND SEQUENCE_OWNER = {1}",
								cmd.AddParameterInValue("CHECKIFSEQEXISTS", objName.ToUpper()),
								cmd.AddParameterInValue("CHECKIFSEQOWNER", owner.ToUpper()));
						}

						cmd.CommandType = CommandType.Text;
						using (IDataReader reader = cmd.ExecuteReader())
						{
							return reader.Read();
						}
					}
				}
			}
		}
	}
}
