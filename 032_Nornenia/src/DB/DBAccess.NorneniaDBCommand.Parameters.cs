using System;

using Serilog;
using Serilog.Core;
using Nornenia.Archive;

namespace Nornenia.DB
{
	/// <summary>
	/// Data base access class. 
	/// Reimplemented as an extensible class for a better separation of logic.
	/// </summary>
	public partial class DBAccess
	{
		#region NorneniaDBCommand

		public partial class NorneniaDBCommand : MarshalByRefObject, System.Data.IDbCommand, IDisposable, ScriptSQLCommand
		{
			DatabaseType typeOfDb;
			// private connection
			private System.Data.IDbCommand dbComm;
			private System.Data.IDbConnection dbConn;
			// Add parameters directly to the command, not the proxy!
			private string commandText;
			private NorneniaDBParameterCollection sqlParams;
			private DBConnectionLogger logger;
			/// <summary>
			/// On by default: parameter names get the database-specific prefix added when needed.
			/// </summary>
			private bool autoParamPrefix = true;
			private bool singleton;
			/// <summary>
			/// Default timeout in seconds; the connection string constructor overrides it.
			/// </summary>
			private int timeOut = 30;

			internal NorneniaDBCommand(string conString, DatabaseType typeOfDb)
			{
				(string pureConnectionString, int timeout, DbMode mode) = NorneniaDBConnection.GetTimeOut(conString);
				dbConn   = Connect(pureConnectionString, typeOfDb);
				timeOut = timeout;
				this.typeOfDb = typeOfDb;
				dbComm   = dbConn.CreateCommand();
			}

			public NorneniaDBCommand(System.Data.IDbCommand dbComm, DatabaseType typeOfDb) : this(dbComm, typeOfDb, false)
			{

			}

			/// <summary>
			/// This constructor wraps an existing command; dbConn stays unset.
			/// </summary>
			public NorneniaDBCommand(System.Data.IDbCommand dbComm, DatabaseType typeOfDb, bool forceLoggingCheck)
			{
				this.typeOfDb   = typeOfDb;
				this.dbComm     = dbComm;
				this.ForceLoggingCheck = forceLoggingCheck;
			}

			private static readonly ILogger logBackup  = Log.ForContext(Constants.SourceContextPropertyName, "Nornenia.DBAccess.NorneniaDBCommand", false);
			private static readonly ILogger logCounter = Log.ForContext(Constants.SourceContextPropertyName, "Nornenia.DBAccess.NorneniaDBCommand.Counter", false);

			private static readonly NorneniaStopWatch.SwLog sw1 = new NorneniaStopWatch.SwLog("Nornenia.DBAccess.NorneniaDBCommand");

			public DatabaseType TypeOfDb
			{
				get { return typeOfDb; }
			}

			public bool IsMSSQL
			{
				get { return typeOfDb.IsMSSQL(); }
			}

			public bool IsOracle
			{
				get { return typeOfDb.IsOracle(); }
			}

			internal System.Data.Common.DbCommand dbCommandCommon
			{
				get => dbComm as System.Data.Common.DbCommand;
				set => dbComm = value;
			}

			private string DatabaseConnection
			{
				get
				{
					// An empty string is returned when there is no connection, so callers never
					// see null.
					if (Connection == null) return "";
					else                    return DBAccess.DatabaseConnection(Connection.ConnectionString);
				}
			}


			private bool IsStoredProcedure
			{
				get
				{
					if (this.dbComm == null) return false;
					else                     return this.dbComm.CommandType == System.Data.CommandType.StoredProcedure;
				}
			}

			public bool AutoParamPrefix { get => autoParamPrefix; set => autoParamPrefix = value; }

			/// <summary>
			/// Quotes only reserved names: brackets on SQL Server, double quotes on Oracle; other
			/// names pass through as is.
			/// </summary>
			public string QuoteName(string name)
			{
				if (IsMSSQL)
				{
					if (cReservedNamesMSSQL.Contains(name)) return "[" + name + "]";
					else                                    return name;
				}
				else
				{
					// Oracle
					if (cReservedNamesORACLE.Contains(name)) return "\"" + name + "\"";
					else                                     return name;
				}
			}

			public System.Data.IDbDataParameter CreateParameter(string name, System.Data.DbType dbType, System.Data.ParameterDirection direction, object value)
			{
				return CreateParameter(ref name, dbType, direction, value, maxLen: 0);
			}

			public System.Data.IDbDataParameter CreateParameter(string name, System.Data.DbType dbType, System.Data.ParameterDirection direction, object value, int maxLen)
			{
				return CreateParameter(ref name, dbType, direction, value, maxLen);
			}

			/// <summary>
			/// The name is passed by ref so the prefixed name is returned to callers that embed it
			/// in SQL text.
			/// </summary>
			private System.Data.IDbDataParameter CreateParameter(ref string name, System.Data.DbType dbType, System.Data.ParameterDirection direction, object value, int maxLen)
			{
				if (autoParamPrefix) CheckParamPrefix(ref name, IsStoredProcedure, typeOfDb);
				System.Data.IDbDataParameter param = this.dbComm.CreateParameter();
				param.Direction = direction;
				param.ParameterName = name;

				// int.MaxValue marks a long type; the type and size branch below is then skipped.
				if (maxLen == int.MaxValue) SetLongDataType(param, dbType); // potential LongDataType (LongText, ...)

				else
				{
					// A negative DbType such as -1 means unknown; the provider then infers the
					// type from the value.
					if (dbType >= 0) // unknown dbType not set
					{
						// ORACLE Bug : datatype BIT does not/can not exist on database, so it is mapped automatically
						//              to Number(x) in DDLStatement from Nornenia.DB project in Nornenia.Setup project.
						//              Where x is defined on a case by case basis on all packages DB.cs created by
						//              the database team. (5 in most cases, sometimes 3)
						//              ==> use Number(x) instead of BIT:
						if (DatabaseTypeExtension.IsOracle(typeOfDb) && dbType == System.Data.DbType.Boolean)
							param.DbType = System.Data.DbType.Byte;
						else if (DatabaseTypeExtension.IsOracle(typeOfDb) && dbType == System.Data.DbType.Xml) // MS SQL server is using .NET CLR code to interprete it
							SetLongDataType(param, dbType); // Xml data type can become large text (LongDataType)
						else
							param.DbType = dbType;
					}

					// A negative maxLen leaves the size unset; 0 defaults it to 50.
					if (maxLen > 0)
						param.Size = maxLen;
					else if (maxLen == 0)   // set to '50',
						param.Size = 50;    // leave it at '0' for cases when the value is the real length of varchar2 in Oracle
												// (like ITF files deposit name ex. BPC2ERP etc.),
												// for datetime and other non-character data 'Size' is usually not used in query
				}

				// Input values go through SetParameterValue; output-only parameters just turn null
				// into DBNull.
				if (direction == System.Data.ParameterDirection.Input || direction == System.Data.ParameterDirection.InputOutput)
					SetParameterValue(value, dbType, param);
				else
					param.Value = value == null ? DBNull.Value : value;

				if (logCounter.IsInfoEnabled())
					logCounter.InfoFormat("CreateParameter('{0}', DbType.{1}, ParameterDirection.{2}, '{3}', Size={4})",
						name, dbType, direction, value==null? "": value.ToString(), maxLen);

				return param;
			}

			private System.Data.IDbDataParameter CreateParameter(ref string name, System.Data.DbType dbType, System.Data.ParameterDirection direction, object value, byte scale, byte precision)
			{
				if (autoParamPrefix) CheckParamPrefix(ref name, IsStoredProcedure, typeOfDb);
				System.Data.IDbDataParameter param = this.dbComm.CreateParameter();
				param.Direction = direction;
				param.ParameterName = name;
				// Here the value is set directly without SetParameterValue, and null becomes
				// DBNull.
				param.Value = value ?? System.DBNull.Value;

				if (dbType >= 0) // unknown dbType not set
				{
					// ORACLE Bug : datatype BIT does not/can not exist on database, so it is mapped automatically
					//              to Number(x) in DDLStatement from Nornenia.DB project in Nornenia.Setup project.
					//              Where x is defined on a case-by-case basis on package DB created by
					//              the database team. (5 in most cases, sometimes 3)
					//              ==> use Number(x) instead of BIT:
					if (dbType == System.Data.DbType.Boolean && DatabaseTypeExtension.IsOracle(typeOfDb))
						param.DbType = System.Data.DbType.Byte;
					else
						param.DbType = dbType;
				}
				// Scale and precision are always set, even to 0.
				param.Scale = scale;
				param.Precision = precision;


				if (logCounter.IsInfoEnabled())
					logCounter.InfoFormat("CreateParameter('{0}', DbType.{1}, ParameterDirection.{2}, '{3}', scale={4}, precision={5})",
						name, dbType, direction, value == null ? "" : value.ToString(), scale, precision);
				return param;
			}

			public System.Data.IDbDataParameter CreateParameter(string name, System.Data.ParameterDirection direction, object value)
			{
				// With no type given, the parameter is an ANSI string.
				return CreateParameter(name, System.Data.DbType.AnsiString, direction, value);
			}

			public void AddParameter(System.Data.IDbDataParameter param)
			{
				int pos = this.dbComm.Parameters.Add(param);
			}

			public string AddParameter(string name, System.Data.DbType dbType, System.Data.ParameterDirection direction, object value, int maxLen)
			{
				System.Data.IDbDataParameter param = CreateParameter(ref name, dbType, direction, value, maxLen);
				int pos = this.dbComm.Parameters.Add(param);
				// Returns the prefixed name so it can be concatenated into the command text.
				return name;
			}

			public string AddParameter(string name, System.Data.DbType dbType, System.Data.ParameterDirection direction, object value, byte scale, byte precision)
			{
				System.Data.IDbDataParameter param = CreateParameter(ref name, dbType, direction, value, scale, precision);
				int pos = this.dbComm.Parameters.Add(param);
				return name;
			}

			public string AddParameterIn(string name, ColumnInfo info)
			{
				switch (info.LenType)
				{
					case LenType.len:
					case LenType.prec:
						return AddParameterIn(name, info.DataType, null, info.Len1);
					case LenType.precAndScale:
						// The arguments are swapped on purpose: Len2 goes to scale and Len1 to
						// precision, matching the (scale, precision) order. Both are cast to byte,
						// so values above 255 wrap.
						return AddParameterIn(name, info.DataType, null, (byte)info.Len2, (byte)info.Len1);
					case LenType.none:
					default:
						// With no length info, no size is passed.
						return AddParameterIn(name, info.DataType, null);
				}
			}

			public string AddParameterIn(ColumnInfo info)
			{
				switch (info.LenType)
				{
				case LenType.len:
				case LenType.prec:
					return AddParameterIn(info.Name, info.DataType, null, info.Len1);
				case LenType.precAndScale:
					return AddParameterIn(info.Name, info.DataType, null, (byte) info.Len2, (byte) info.Len1);
				case LenType.none:
				default:
					return AddParameterIn(info.Name, info.DataType, null);
				}
			}

			public string AddParameterIn(ColumnInfo info, object value)
			{
				switch (info.LenType)
				{
					case LenType.len:
					case LenType.prec:
						return AddParameterIn(info.Name, info.DataType, value, info.Len1);
					case LenType.precAndScale:
						return AddParameterIn(info.Name, info.DataType, value, (byte) info.Len2, (byte) info.Len1);
					case LenType.none:
					default:
						return AddParameterIn(info.Name, info.DataType, value);
				}
			}

			public string AddParameterIn(string name, ColumnInfo info, object value)
			{
				switch (info.LenType)
				{
					case LenType.len:
					case LenType.prec:
						return AddParameterIn(name, info.DataType, value, info.Len1);
					case LenType.precAndScale:
						return AddParameterIn(name, info.DataType, value, (byte) info.Len2, (byte) info.Len1);
					case LenType.none:
					default:
						return AddParameterIn(name, info.DataType, value);
				}
			}

			[Obsolete("Please use the new function 'AddParameterInValue', if you want to add a parameter with a value only.", false)]
			public string AddParameterIn(string name, object value)
			{
				return AddParameterIn(name, (System.Data.DbType)(-1), value);
			}

			/// <summary>
			/// Add a parameter with a value only. The database type will be determined by the value itself.
			/// For null objects the type stays as unknown.
			/// </summary>
			public string AddParameterInValue(string name, object value)
			{
				// -1 means unknown type; with a null value the provider cannot infer a type.
				return AddParameterIn(name, (System.Data.DbType)(-1), value);
			}

			public string AddParameterIn(string name, System.Data.DbType dbType, object value, int maxLen)
			{
				return AddParameter(name, dbType, System.Data.ParameterDirection.Input, value, maxLen);
			}

			public string AddParameterIn(string name, System.Data.DbType dbType, object value, byte scale, byte precision)
			{
				System.Data.IDbDataParameter param = CreateParameter(ref name, dbType, System.Data.ParameterDirection.Input, value, scale, precision);
				int pos = this.dbComm.Parameters.Add(param);
				return name;
			}
		}
		#endregion // END NorneniaDBCommand
	}
}
