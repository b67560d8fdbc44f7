using System;
using System.Linq;
using Serilog;
using System.Data;
using System.Reflection;
using System.Data.Common;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.Odbc;
using Nornenia.Archive;

namespace Nornenia.DB {
	public partial class DBAccess : MarshalByRefObject {

		private static DBConnectionLogger CreateConnectionLogger (string text, string connectionString, DatabaseType typeOfDb, string dbConnName, Assembly assembly,
						int? timeoutSec = null, int? commandTimeoutSec = null, int? asyncScanOverride = null, int? asyncCheckCountOverride = null,  bool isCodeInvocation = false
			) {
			return new DBConnectionLogger(text, connectionString, typeOfDb, dbConnName, assembly, timeoutSec, commandTimeoutSec, asyncScanOverride, asyncCheckCountOverride,
				isCodeInvocation);
		}

		public static NorneniaDBConnection CreateNorneniaDB (DatabaseType typeOfDb) {
			NorneniaDBConnection norneniaDBConnection = new NorneniaDBConnection(typeOfDb);
			return norneniaDBConnection;
		}

		public static object DBNullIfEmpty (string txt) {
			return String.IsNullOrEmpty(txt) ? DBNull.Value : (object)txt;
		}

		/// <summary>
		/// With an empty connection string the connection is returned unopened (the managed Oracle
		/// one built from null); otherwise it is opened before return, so an Open failure throws
		/// out of here and no connection is handed back.
		/// </summary>
		public static DbConnection Connect (string connectionString, DatabaseType typeOfDb) {
			if (Logger.IsEnabled(Serilog.Events.LogEventLevel.Information)) {
				Logger.InfoFormat(Strings.IDMSG_CONNSTRING, FilterForLogging(connectionString), typeOfDb);
			}

			if (String.IsNullOrEmpty(connectionString)) {
				// The same log text is used for the timing, and the connection string is filtered
				// only when that logger is enabled, which avoids the filtering cost otherwise.
				using (NorneniaStopWatch.NorneniaStopWatch.Create(SwLogger, Strings.IDMSG_CONNSTRING, SwLogger.Enabled() ? FilterForLogging(connectionString) : String.Empty, typeOfDb)) {
					switch (typeOfDb) {
					case DatabaseType.SQLSERVER:
						return new SqlConnection();
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
					case DatabaseType.MS_ORACLE:
						return new OracleConnection();
#endif
					case DatabaseType.ORA_ORACLE:
					case DatabaseType.ORACLE:
						return GetOracleManagedConnection(null);
					case DatabaseType.OLEDB:
						return new OleDbConnection();
					default:
						throw new ArgumentException(String.Format(Strings.IDS_INVALIDDBSOURCETYPE, typeOfDb.ToString()));
					}
				}
			} else {
				using (NorneniaStopWatch.NorneniaStopWatch.Create(SwLogger, Strings.IDMSG_CONNSTRING, SwLogger.Enabled() ? FilterForLogging(connectionString) : String.Empty, typeOfDb)) {
					DbConnection connection;


					switch (typeOfDb) {
					case DatabaseType.SQLSERVER:
						connection = new SqlConnection(connectionString);
						break;
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
					case DatabaseType.MS_ORACLE:
						connection = new OracleConnection(connectionString);
						break;
#endif
					case DatabaseType.ORA_ORACLE:
					case DatabaseType.ORACLE:
						connection = GetOracleManagedConnection(connectionString);
						break;
					case DatabaseType.OLEDB:
						connection = new OleDbConnection(connectionString);
						break;
					default:
						throw new ArgumentException(String.Format(Strings.IDS_INVALIDDBSOURCETYPE, typeOfDb.ToString()));
					}
					connection.Open();
					return connection;
				}
			}
		}

		/// <summary>
		/// The name is rewritten in place and is left alone when it already starts with either
		/// prefix, so calling this twice adds no second prefix. A null name stays null.
		/// </summary>
		public static void CheckParamPrefix(ref string name, Boolean forStoredProc, DatabaseType typeOfDb) {
			if (name == null) {
				return;
			}

			if (name.StartsWith(Strings.IDS_DBSTPARAMPREFIX) || name.StartsWith(Strings.IDS_DBVAREXPRPARAMPREFIX)) return;

			switch (typeOfDb) {
			case DatabaseType.SQLSERVER:
			case DatabaseType.OLEDB:
				if (name.StartsWith(Strings.IDS_DBSTPARAMPREFIX)) break;
				name = Strings.IDS_DBSTPARAMPREFIX + name;
				break;
			case DatabaseType.MS_ORACLE:
			case DatabaseType.ORA_ORACLE:
			case DatabaseType.ORACLE:
				if (forStoredProc) {
					name = Strings.IDS_DBSTPARAMPREFIX + name;
				} else {
					if (!name.StartsWith(Strings.IDS_DBVAREXPRPARAMPREFIX)) {
						// Names found in this list get a suffix as well as the prefix, so that the
						// bind variable is not taken for a reserved word.
						if (ReservedWords.Oracle.Contains(name))
							name = Strings.IDS_DBVAREXPRPARAMPREFIX + name + Strings.IDS_DBVAREXPRRESERVEDSUFFIX;
						else 
							name = Strings.IDS_DBVAREXPRPARAMPREFIX + name;
					}
				}
				break;
			}
		}

		public static String BuildObjectName(String scheme, String objectName) {
			return String.IsNullOrEmpty(scheme) ? objectName : scheme + "." + objectName;
		}

		/// <summary>
		/// Only the last two parts separated by dots are kept, so "db.dbo.T" gives the schema "dbo"
		/// and the object "T". A name with no dot gives a null schema and returns false. A null
		/// fullTableName throws.
		/// </summary>
		public static Boolean SplitObjectName(String fullTableName, out String scheme, out String objectName) {
			String[] parts = fullTableName.Split('.');
			if (parts.Length == 1) {
				scheme = null;
				objectName = parts[0];
				return false;
			}
			scheme = parts[parts.Length - 2];
			objectName = parts[parts.Length - 1];
			return true;
		}

		public static Boolean CheckDbOjectName(String name) {
			return CheckDbOjectName(name, DatabaseType.NONE);
		}

		/// <summary>
		/// The name must start with a letter and use only characters from AllowedDbOjectNameChars.
		/// Up to 128 characters are allowed for SQL Server and 30 for every other type, including
		/// NONE. A null name throws.
		/// </summary>
		public static Boolean CheckDbOjectName(String name, DatabaseType typeOfDb) {
			int maxLength = typeOfDb == DatabaseType.SQLSERVER
				? 128
				: 30;

			if (name.Length < 1 || name.Length > maxLength) return false;

			char[] c = name.ToCharArray();
			if (!char.IsLetter(c[0])) return false;
			foreach (char ch in c) {
				if (!Array.Exists(AllowedDbOjectNameChars, ch.Equals)) return false;
			}
			return true;
		}

		private static Boolean CheckFullDbOjectName(String fullObjectName, DatabaseType typeOfDb) {
			String scheme, objectName;
			if (SplitObjectName(fullObjectName, out scheme, out objectName)) {
				// The schema part is always checked against the 30-character limit, and the object
				// part is checked against the limit for this database type.
				return CheckDbOjectName(scheme) && CheckDbOjectName(objectName, typeOfDb);
			} else {
				// When there is no dot, the 30-character limit applies even for SQL Server,
				// because typeOfDb is not passed on.
				return CheckDbOjectName(objectName);
			}
		}

		/// <summary>
		/// The name is cut to 30 characters before the prefix and any suffix are added, so the
		/// result can be longer than 30. Two names that share their first 30 characters end up with
		/// the same parameter name.
		/// </summary>
		public static string BuildParamName(string name, Boolean forStoredProc, DatabaseType typeOfDb) {
			const int MaxVarLength = 30;
			if (name.Length > MaxVarLength)
				name = name.Substring(0, MaxVarLength);

			switch (typeOfDb) {
			case DatabaseType.SQLSERVER:
				return Strings.IDS_DBSTPARAMPREFIX + name;
			case DatabaseType.MS_ORACLE:
			case DatabaseType.ORA_ORACLE:
			case DatabaseType.ORACLE:
				return (forStoredProc ? Strings.IDS_DBSTPARAMPREFIX : Strings.IDS_DBVAREXPRPARAMPREFIX) + (ReservedWords.Oracle.Contains(name) ? name + Strings.IDS_DBVAREXPRRESERVEDSUFFIX : name);
			case DatabaseType.OLEDB:
				// OLE DB uses positional '?' markers, so the name is dropped and parameters must
				// be added in the order they appear in the statement.
				return "?";
			default:
				return "?";
			}
		}

		public static string GetParameterPrefix(DatabaseType typeOfDb) {
			switch (typeOfDb) {
			case DatabaseType.SQLSERVER:
				return Strings.IDS_DBSTPARAMPREFIX;
			case DatabaseType.MS_ORACLE:
				return Strings.IDS_DBVAREXPRPARAMPREFIX;
			case DatabaseType.ORA_ORACLE:
				return Strings.IDS_DBVAREXPRPARAMPREFIX;
			case DatabaseType.ORACLE:
				return Strings.IDS_DBVAREXPRPARAMPREFIX;
			case DatabaseType.OLEDB:
				return "?";
			default:
				return "?";
			}
		}


		public static T GetValue<T> (IDataRecord datarecord, string columnName) {
			return GetValue<T>(datarecord, columnName, default(T));
		}

		public static T GetValue<T> (IDataRecord datarecord, int columnIndex) {
			return GetValue<T>(datarecord, columnIndex, default(T));
		}

		public static int ReadNumeric (IDataRecord da, int columnIndex, int defaultValue) {
			if (da.IsDBNull(columnIndex))
				return defaultValue;
			return Convert.ToInt32(da.GetValue(columnIndex));
		}

		/// <summary>
		/// A DB null counts as true here, whatever defaultValue holds, because defaultValue is
		/// never used. For text columns only the two configured yes strings give true; any other
		/// text gives false.
		/// </summary>
		public static bool ReadNullable (IDataRecord da, int columnIndex, int defaultValue) {
			if (da.IsDBNull(columnIndex)) {
				return true;
			}

			object val = da.GetValue(columnIndex);
			Type t = val.GetType();
			if (t == typeof(bool))
				return (bool)val;
			// Oracle returns 'N' , 'Y'
			string sVal = da.GetValue(columnIndex).ToString();
			if (sVal.Equals(Strings.IDS_ORACLEYES, StringComparison.InvariantCultureIgnoreCase) ||
				 sVal.Equals(Strings.IDS_ORACLEYESLC, StringComparison.InvariantCultureIgnoreCase)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a value of a specified data type from a data record.
		/// </summary>
		/// <param name="datarecord">the data record which must support indexing with column index</param>
		public static T GetValue<T> (IDataRecord datarecord, int columnIndex, T defaultValue) {
			object val = datarecord[columnIndex];
			if ((val == DBNull.Value) || (val == null))
				return defaultValue;
			// This is a plain unboxing cast with no conversion, so T must match the provider's
			// runtime type exactly. A NUMBER column that arrives as decimal throws when read as
			// int; use ConvertValue<T> for that.
			return (T)val;
		}

		/// <summary>
		/// Returns a value of a specified data type from a data record.
		/// </summary>
		/// <param name="datarecord">the data record which must support indexing with column name</param>
		public static T GetValue<T> (IDataRecord datarecord, string columnName, T defaultValue) {
			object val = datarecord[columnName];
			if ((val == DBNull.Value) || (val == null))
				return defaultValue;
			return (T)val;
		}

		public static T GetValue<T> (object value, T defaultValue) {
			if ((value == DBNull.Value) || (value == null))
				return defaultValue;
			return (T) value;
		}


		public static T GetStringEnum<T> (IDataRecord datarecord, int columnIndex, T defaultValue) where T : struct, IComparable, IFormattable {
			// The where clause cannot require an enum, so this runtime check rejects other value
			// types.
			if (!typeof(T).IsEnum) throw new ArgumentException(Strings.IDS_CONVSTRINGTOENUMNOENUM);
			object val = datarecord[columnIndex];
			if ((val == DBNull.Value) || (val == null))
				return defaultValue;
			// This cast throws when the column is not a string. Enum.Parse is case-sensitive and
			// throws for text that matches no member; the overloads that take unknownValue return
			// unknownValue instead.
			string sv = (string)val;
			if (string.IsNullOrEmpty(sv))
				return defaultValue;
			return (T) Enum.Parse(typeof(T), sv);
		}

		public static T GetStringEnum<T> (IDataRecord datarecord, string columnName, T defaultValue) where T : struct, IComparable, IFormattable {
			if (!typeof(T).IsEnum) throw new ArgumentException(Strings.IDS_CONVSTRINGTOENUMNOENUM);
			object val = datarecord[columnName];
			if ((val == DBNull.Value) || (val == null))
				return defaultValue;
			string sv = (string)val;
			if (string.IsNullOrEmpty(sv))
				return defaultValue;
			return (T) Enum.Parse(typeof(T), sv);
		}

		public static T GetStringEnum<T> (IDataRecord datarecord, int columnIndex, T defaultValue, T unknownValue) where T : struct, IComparable, IFormattable {
			if (!typeof(T).IsEnum) throw new ArgumentException(Strings.IDS_CONVSTRINGTOENUMNOENUM);
			object val = datarecord[columnIndex];
			if ((val == DBNull.Value) || (val == null))
				return defaultValue;
			string sv = (string)val;
			if (string.IsNullOrEmpty(sv))
				return defaultValue;
			T retVal;
			if (Enum.TryParse<T>(sv, out retVal))
				return retVal;
			return unknownValue;
		}

		public static T GetStringEnum<T> (IDataRecord datarecord, string columnName, T defaultValue, T unknownValue) where T : struct, IComparable, IFormattable {
			if (!typeof(T).IsEnum) throw new ArgumentException(Strings.IDS_CONVSTRINGTOENUMNOENUM);
			object val = datarecord[columnName];
			if ((val == DBNull.Value) || (val == null))
				return defaultValue;
			string sv = (string)val;
			if (string.IsNullOrEmpty(sv))
				return defaultValue;
			T retVal;
			if (Enum.TryParse<T>(sv, out retVal))
				return retVal;
			return unknownValue;
		}

		/// <summary>
		/// Converts a value of a specified data type from a data record, possibly doing some conversion.
		/// </summary>
		/// <param name="datarecord">the data record which must support indexing with column name</param>
		public static T ConvertValue<T> (IDataRecord datarecord, string columnName, T defaultValue) {
			return ConvertValue(datarecord[columnName], defaultValue);
		}

		/// <summary>
		/// Converts a value of a specified data type from a data record, possibly doing some conversion.
		/// </summary>
		/// <param name="datarecord">the data record which must support indexing with column index</param>
		public static T ConvertValue<T> (IDataRecord datarecord, int columnIndex, T defaultValue) {
			return ConvertValue(datarecord[columnIndex], defaultValue);
		}

		/// <summary>
		/// Converts a value of a specified data type from a data record, possibly doing some conversion.
		/// </summary>
		/// <param name="datarecord">the data record which must support indexing with column index</param>
		public static T ConvertValue<T> (IDataRecord datarecord, int columnIndex) {
			return ConvertValue(datarecord[columnIndex], default(T));
		}

		/// <summary>
		/// Converts a value of a specified data type from a data record, possibly doing some conversion.
		/// </summary>
		/// <param name="datarecord">the data record which must support indexing with column name</param>
		public static T ConvertValue<T> (IDataRecord datarecord, string columnName) {
			return ConvertValue(datarecord[columnName], default(T));
		}

		/// <summary>
		/// Converts a value of a specified data type from a data record, possibly doing some conversion.
		/// </summary>
		/// <param name="value">value to convert</param>
		public static T ConvertValue<T> (object value, T defaultValue) {
			if ((value == DBNull.Value) || (value == null)) {
				return defaultValue;
			}
			return DBAccess.ChangeTypeEx<T>(value);
		}


		/// <summary>
		/// Nullable targets are unwrapped because Convert.ChangeType does not accept Nullable
		/// types. Example: T = int? with the value "42" converts to int, then to 42 as int?.
		/// </summary>
		public static T ChangeTypeEx<T>(object value) {
			Type t = typeof(T);
			if (t.IsGenericType) {
				if (t.GetGenericTypeDefinition().Equals(typeof(Nullable<>))) {
					if (value == null) {
						return default(T);
					}
					t = Nullable.GetUnderlyingType(t);
				}
			}

			// Values that Convert.ChangeType cannot handle throw InvalidCastException or
			// FormatException. Unlike GetValue<T>, this does convert between types, for example
			// decimal to int.
			return (T)Convert.ChangeType(value, t);
		}

		internal static string FilterForLogging(string connectionString) {
			if (string.IsNullOrEmpty(connectionString))
				return "";
			var clist = connectionString.Split(';');
			for(int i = 0; i < clist.Length; i++) {
				// Every part starting with PWD or Password is masked, so
				// "Server=x;PWD=secret;User=y" logs as "Server=x;PWD=***;User=y".
				if (clist[i].Trim().StartsWith("PWD", StringComparison.InvariantCultureIgnoreCase)) {
					clist[i] = "PWD=***"; 
				} else if (clist[i].Trim().StartsWith("Password", StringComparison.InvariantCultureIgnoreCase)) {
					clist[i] = "Password=***";
				}
			}
			return string.Join(";", clist);
		}
	}
}
