using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Nornenia.Archive;
using System.Data.SqlClient;

namespace Nornenia.DB
{
	public partial class DBAccess
	{
		/// <summary>
		/// Oracle command
		/// </summary>
		public partial class NorneniaDBCommand : ScriptSQLCommand
		{
			/// <summary>
			/// Adds parameter of type <paramref name="info.DataType"/> and direction <paramref name="direction"/> to SQL command
			/// </summary>
			/// <param name="name">name of return parameter</param>
			/// <param name="info">column info</param>
			/// <param name="direction">parameter</param>
			public string AddParameter(string name, ColumnInfo info, ParameterDirection direction)
			{
				switch (info.LenType)
				{
					case LenType.len:
					case LenType.prec:
						// Length and precision columns both send Len1 as the size, so a precision
						// of 18 is passed the same way as a string length of 18.
						return AddParameter(name, info.DataType, direction, null, info.Len1);
					case LenType.precAndScale:
						// Len2 and Len1 are passed as byte in swapped order: Len2 goes first and
						// Len1 second, so a column description with Len1 = 10 and Len2 = 2 passes
						// (2, 10). Each value above 255 is truncated by the byte cast.
						return AddParameter(name, info.DataType, direction, null, (byte)info.Len2, (byte)info.Len1);
					case LenType.none:
					default:
						// -1 is the size used when the column description carries no length, and
						// it is the same value passed below for strings with no explicit size.
						return AddParameter(name, info.DataType, direction, null, -1);
				}
			}


			internal IDbDataParameter InternalGetParameter(string parameter)
			{

				// The name prefix is adjusted only when insertLogEnabled is set. Otherwise the
				// lookup uses the name exactly as the caller gave it.
				if (insertLogEnabled)
				{
					DBAccess.CheckParamPrefix(ref parameter, PrefixeParamName, typeOfDb);
				}
				return (IDbDataParameter)sqlCommand.Parameters[parameter];
			}

			/// <summary>
			/// Gets the value of the parameter as string
			/// </summary>
			/// <param name="name">parameter name (longname)</param>
			/// <returns>value as string, or null if the value is null</returns>
			public string GetParameterValue(string name)
			{
				if (insertLogEnabled)
				{
					CheckParamPrefix(ref name, PrefixeParamName, typeOfDb);
				}

				var value = ((IDbDataParameter)sqlCommand.Parameters[name]).Value;
				// Only a CLR null returns null. DBNull.Value is not null, so it goes on to
				// ToString and comes back as an empty string.
				if (value == null)
					return null;
				return value.ToString();
			}

			/// <summary>
			/// Gets the value of the parameter as object
			/// </summary>
			/// <param name="name">parameter name (longname)</param>
			/// <returns>returns object, can be DBNull.Value</returns>
			public object GetParameterValueEx(string name)
			{
				if (insertLogEnabled)
				{
					CheckParamPrefix(ref name, PrefixeParamName, typeOfDb);
				}
				return ((IDbDataParameter)sqlCommand.Parameters[name]).Value;
			}

			/// <summary>
			/// Gets the value of the parameter as object
			/// </summary>
			/// <param name="index">index v Parameter collection</param>
			/// <returns>returns object, can be DBNull.Value</returns>
			public object GetParameterValueEx(int index)
			{

				// The parameter collection is indexed positionally through IList, so the index
				// follows the order in which parameters were added.
				return ((IDbDataParameter)((IList)sqlCommand.Parameters)[index]).Value;
			}



			#region POM metody
			/// <summary>
			/// Wrapper for IDBCommand.ExecuteReader()
			/// </summary>
			/// <returns>DataReader</returns>
			public IDataReader Execute()
			{
				return ExecuteReader();
			}
			#endregion


			/// <summary>
			/// This applies the same prefix rule as InternalGetParameter and GetParameterValue, so
			/// callers that go through the nested collection look up the same names.
			/// </summary>
			private string ConvertParamName(string name)
			{
				if (insertLogEnabled)
				{
					CheckParamPrefix(ref name, PrefixeParamName, typeOfDb);
				}
				return name;
			}

			/// <summary>
			/// Adds a DataColumn to the command as a parameter.
			/// </summary>
			/// <param name="column">The column to add as a parameter.</param>
			/// <param name="row">The row with the value.</param>
			public void AddParameterForDataTable(DataColumn column, DataRow row)
			{
				AddParameterForDataTable(column, row, DataRowVersion.Current, column.ColumnName);
			}
			/// <summary>
			/// Adds a DataColumn to the command as a parameter.
			/// </summary>
			/// <param name="column">The column to add as a parameter.</param>
			/// <param name="row">The row with the value.</param>
			/// <param name="parameterName">parameter name</param>
			public void AddParameterForDataTable(DataColumn column, DataRow row, DataRowVersion rowVersion, string parameterName)
			{
				s_logger.Debug("StartPAR: " + parameterName);
				// An existing parameter with the same name is kept as it is, so a second call for
				// the same column neither adds a value nor replaces one. The name is checked as
				// given, with no prefix conversion.
				if (!Parameters.Contains(parameterName))
				{
					var dbt = DBTypeFromType(column.DataType);

					// DbType.Object is the result for column types that have no mapping, and those
					// are rejected before any parameter is added.
					if (dbt == System.Data.DbType.Object)
						throw new ApplicationException(string.Format("Unsupported DBType of {0} column in AddParameter type {1}", parameterName, column.DataType));

					// The value is read in the requested row version. Reading the Original version
					// of an added row throws in ADO.NET.
					if (row[column.ColumnName, rowVersion] == DBNull.Value)
					{

						AddParameterIn(parameterName, dbt, DBNull.Value);
					}
					else
					{
						// Convert.ChangeType casts the cell to the declared column type so its CLR
						// type agrees with the DbType chosen above. It throws if the value cannot
						// be converted.
						AddParameterIn(parameterName, dbt, Convert.ChangeType(row[column.ColumnName, rowVersion], column.DataType));
					}
				}
			}


			/// <summary>
			/// Adds a DataColumn to the command as a Input parameter.
			/// </summary>
			/// <param name="column">The column to add as a parameter.</param>
			public void AddParameterForDataTable(DataColumn column, string parameterName)
			{
				AddParameterForDataTable(column, parameterName, 0, ParameterDirection.Input);
			}
			/// <summary>
			/// Adds a DataColumn to the command as parameter.
			/// </summary>
			/// <param name="column">The column to add as a parameter.</param>
			/// <param name="size">size of parameter</param>
			/// <param name="direction">Input/Output/InputOutput/..</param>
			public void AddParameterForDataTable(DataColumn column, string parameterName, int size, ParameterDirection direction = ParameterDirection.Input)
			{
				var name = ConvertParamName(parameterName);
				// The check uses the converted name, while AddParameter below receives the
				// unconverted name, so both forms of a name must resolve to the same parameter.
				if (!Parameters.Contains(name))
				{
					var dbt = DBTypeFromType(column.DataType);

					if (dbt == System.Data.DbType.Object)
						throw new ApplicationException(string.Format("Unsupported DBType of {0} column in AddParameter type {1}", parameterName, column.DataType));

					// Only string types use the size argument. Every other type always gets -1,
					// whatever size is passed.
					if (dbt == DbType.String || dbt == DbType.StringFixedLength)
					{
						// A size of 0 means no explicit size, and 0 is what the two-argument
						// overload passes.
						if (size == 0)
						{
							AddParameter(parameterName, dbt, direction, null, -1);
						}
						else
						{
							AddParameter(parameterName, dbt, direction, null, size);
						}
					}
					else
					{
						AddParameter(parameterName, dbt, direction, null, -1);
					}
				}
			}

			/// <summary>
			/// Returns the statement text together with the values of its parameters.
			/// </summary>
			private string GetStatementForLog()
			{
				// The log text always starts with the statement text. Any exception while listing
				// parameters is caught below, so building the log entry never throws on top of the
				// original error.
				var sb = new StringBuilder(strInsert);
				try
				{
					var parameters = Parameters;
					int count = parameters == null ? 0 : parameters.Count;
					if (count > 0)
					{
						sb.Append("");
						for (int i = 0; i < count; i++)
						{
							// Parameters is read again here rather than using the local copy. The
							// count comes from the local copy.
							object parameter = ((IList)Parameters)[i];
							if (parameter == null)
							{
								sb.AppendFormat("", i);
							}
							else
							{
								var dbParameter = parameter as DbParameter;
								if (dbParameter != null)
								{
									// Null and DBNull.Value are both logged as an empty string.
									object value = dbParameter.Value != DBNull.Value && dbParameter.Value != null ? dbParameter.Value : "";
									sb.AppendFormat("", i, dbParameter.ParameterName, value);
								}
								else
								{
									sb.AppendFormat("", i, parameter);
								}
							}
						}
					}
				}
				catch (Exception)
				{
					sb.Append("");
				}
				return sb.ToString();
			}

			/// <summary>
			/// Logs the failed statement and wraps the exception.
			/// </summary>
			/// <param name="ex">original exception</param>
			/// <param name="callerName">name of the calling member</param>
			private Exception CreateDBException(Exception ex, [CallerMemberName] string callerName = null)
			{
				// The statement is written to the log before wrapping, so the text and parameter
				// values are recorded even if the caller handles the returned exception.
				s_logger.WarnFormat("", new object[] { callerName, SQLBatchStatement, GetStatementForLog(), ex.Message });
				// Oracle resource-busy errors get their own exception type so callers can tell
				// them apart from other database failures.
				if (IsResourceBusyOracleError(ex, TypeOfDb))
				{
					return new NorneniaDBResourceBusyOracleException(this, ex, strInsert, SQLBatchStatement, TypeOfDb);
				}
				return new NorneniaDBException(this, ex, strInsert, SQLBatchStatement, TypeOfDb);
			}

			/// <summary>
			/// Data reader without any rows.
			/// </summary>
			private class EmptyDataReader : MarshalByRefObject, IDataReader, IDisposable, IDataRecord
			{
				public void Close()
				{
				}

				public int Depth
				{
					get { throw new NotImplementedException(""); }
				}

				public DataTable GetSchemaTable()
				{
					throw new NotImplementedException("");
				}

				public bool IsClosed
				{
					get { return true; }
				}

				public bool NextResult()
				{
					return false;
				}

				public bool Read()
				{
					return false;
				}

				public int RecordsAffected
				{
					get { return 0; }
				}

				void IDisposable.Dispose()
				{
					GC.SuppressFinalize(this);
				}

				public int FieldCount
				{
					get { return 0; }
				}

				public bool GetBoolean(int i)
				{
					throw new NotImplementedException("");
				}

				public byte GetByte(int i)
				{
					throw new NotImplementedException("");
				}

				public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
				{
					throw new NotImplementedException("");
				}

				public char GetChar(int i)
				{
					throw new NotImplementedException("");
				}

				public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
				{
					throw new NotImplementedException("");
				}

				public IDataReader GetData(int i)
				{
					throw new NotImplementedException("");
				}

				public string GetDataTypeName(int i)
				{
					throw new NotImplementedException("");
				}

				public DateTime GetDateTime(int i)
				{
					throw new NotImplementedException("");
				}

				public decimal GetDecimal(int i)
				{
					throw new NotImplementedException("");
				}

				public double GetDouble(int i)
				{
					throw new NotImplementedException("");
				}

				public Type GetFieldType(int i)
				{
					throw new NotImplementedException("");
				}

				public float GetFloat(int i)
				{
					throw new NotImplementedException("");
				}

				public Guid GetGuid(int i)
				{
					throw new NotImplementedException("");
				}

				public short GetInt16(int i)
				{
					throw new NotImplementedException("");
				}

				public int GetInt32(int i)
				{
					throw new NotImplementedException("");
				}

				public long GetInt64(int i)
				{
					throw new NotImplementedException("");
				}

				public string GetName(int i)
				{
					throw new NotImplementedException("");
				}

				public int GetOrdinal(string name)
				{
					throw new NotImplementedException("");
				}

				public string GetString(int i)
				{
					throw new NotImplementedException("");
				}

				public object GetValue(int i)
				{
					throw new NotImplementedException("");
				}

				public int GetValues(object[] values)
				{
					throw new NotImplementedException("");
				}

				public bool IsDBNull(int i)
				{
					throw new NotImplementedException("");
				}

				public object this[string name]
				{
					get { throw new NotImplementedException(""); }
				}

				public object this[int i]
				{
					get { throw new NotImplementedException(""); }
				}
			}

			/// <summary>
			/// Access to the command parameters by name.
			/// </summary>
			public class NorneniaDBParameterCollection
			{
				private NorneniaDBCommand command;

				internal NorneniaDBParameterCollection(NorneniaDBCommand command)
				{
					this.command = command;
				}

				/// <summary>
				/// Both the getter and the setter convert the key with the command's prefix rule
				/// before touching the underlying collection.
				/// </summary>
				public IDbDataParameter this[string key]
				{
					get
					{
						var name = command.ConvertParamName(key);
						return command.Parameters[name] as IDbDataParameter;
					}
					set
					{
						var name = command.ConvertParamName(key);
						command.Parameters[name] = value;
					}
				}
			}

		}

        public static partial class NorneniaDBCommandBuilder
        {
			private static System.Text.StringBuilder BuildResponseSearch(NorneniaDBCommand command, SearchParam[] searchParams
                , List<ColumnInfo> listInfo)
            {
				// An empty criteria array is rejected, because otherwise the loop would not run
				// and sb would stay null.
				if (searchParams.Length == 0)
					throw new NorneniaArgumentException("searchParams", LangString.CreateOwnRes ("ErrNoSearchParam"));

                System.Text.StringBuilder sb = null;
                Stack<string> notOpenDevider = new Stack<string>();
                bool lastIsDevider = false;

                for (int i = 0; i < searchParams.Length; ++i)
                {
                    // sb, the divider stack and lastIsDevider are shared across items by ref, so
                    // each item is built in the context of the items before it.
                    BuildSearchItem(command, i, ref sb, searchParams[i].Name, searchParams[i].SearchOp, searchParams[i].Not, searchParams[i].Value, listInfo, ref notOpenDevider, ref lastIsDevider);
                }
                return sb;
            }

            private static string GetParam(List<ColumnInfo> listInfo, NorneniaDBCommand command, string name, string paramName, object value)
            {
				// The parameter name is the column name followed by paramName, for example "Title"
				// + "1" gives "Title1".
				var inlineParamName = name + paramName;
				if (listInfo != null)
				{
					// The match is on NameForComparison of LongName against name as passed, so
					// name is expected in the compared form already.
					ColumnInfo columnInfo = listInfo.Find(u => NameForComparison(u.LongName) == name);
					if (columnInfo != null)
					{
						return command.AddParameterIn(inlineParamName, columnInfo, value);
					}
				}
				// With no matching column description, the parameter is added from the value
				// alone, without the column's type or length.
				return command.AddParameterInValue(inlineParamName, value);
			}
        }


	}
}
