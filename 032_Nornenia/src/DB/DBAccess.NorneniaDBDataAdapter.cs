/*
 * Part of DBAccess, holding an enum of column types for create commands, a data adapter, database
 * exception types, logging command builders and two scripting interfaces. The adapter wraps an
 * Oracle managed data adapter kept in dataAdapter. Fill, Update, schema and mapping members pass
 * straight through to it, while the four command setters check the database type and hand the
 * command's InnerObject to it. One of the InitAdapter methods must assign dataAdapter before any
 * other member is used, since each member dereferences it. The select command may be owned by the
 * adapter itself, and is then disposed when replaced or on Dispose.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Serialization;

namespace Nornenia.DB {
	public partial class DBAccess : MarshalByRefObject {
		/// <summary>
		/// Enum that define the field type for create command
		/// </summary>
		public enum FieldType {
			/// <summary>
			/// Each member has an explicit number from 0 to 23, so code that casts stored integers
			/// to FieldType depends on these values staying fixed.
			/// </summary>
			INTEGER = 0,
			LONGINT = 1,
			FLOAT = 2,
			BOOLEAN = 3,
			VARCHAR = 4,
			LONGVARCHAR = 5,
			CHAR = 6,
			DATE = 7,
			SMALLDATE = 8,
			TEXT = 9,
			SMALLINT = 10,
			CURSOR = 11,
			VARBINARY = 12,
			/// <summary>
			/// The identity variants are separate members (13 to 16) rather than a flag, so a
			/// column's type and its identity behaviour are chosen with one value.
			/// </summary>
			INTEGER_IDENTITY = 13,
			LONGINT_IDENTITY =14,
			SMALLINT_IDENTITY = 15,
			NUMERIC_IDENTITY = 16,
			BLOB = 17,
			DECIMAL = 18,
			NVARCHAR = 19,
			NTEXT = 20,
			NCHAR = 21,
			GUID = 22,
			XML = 23
		}

		/// <summary>
		/// Represents an adapter for <paramref name="NorneniaDBCommand"/> Objects connect to Nornenia Data Source.
		/// </summary>
		public partial class NorneniaDBDataAdapter : MarshalByRefObject, IDataAdapter, IDisposable {

			/// <summary>
			/// Reuses the table name held in the dataTable field, which the string overloads below
			/// overwrite on each call.
			/// </summary>
			public int Fill(DataSet dataSet) {
				return Fill(dataSet, dataTable);
			}

			/// <summary>
			/// Loads straight into the given table and leaves the dataTable field untouched.
			/// </summary>
			public int Fill(DataTable tbl) {
				return dataAdapter.Fill(tbl);
			}
			/// <summary>
			/// Stores srctable first, so a later Fill(DataSet) with no name targets the same table.
			/// </summary>
			public int Fill(DataSet dataSet, string srctable) {
				dataTable = srctable;
				return dataAdapter.Fill(dataSet, dataTable);
			}
			/// <summary>
			/// startRecord is zero-based. With startRecord 20 and maxRecords 10, rows 20 to 29 of
			/// the result are loaded, and a maxRecords of 0 loads every row from startRecord on.
			/// </summary>
			public int Fill(DataSet dataSet, int startRecord, int maxRecords, string srctable) {
				dataTable = srctable;
				return dataAdapter.Fill(dataSet, startRecord, maxRecords, dataTable);
			}

			/// <summary>
			/// This OracleDataAdapter constructor takes its string as the select command text.
			/// Because the cast uses "as", a connection that is not an OracleConnection is passed
			/// on as null.
			/// </summary>
			private void InitAdapter(string connStr, NorneniaDBConnection conn) {
				dataAdapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(connStr, conn.GetConnection() as Oracle.ManagedDataAccess.Client.OracleConnection);
			}
			/// <summary>
			/// Creates an adapter with no commands, which are then supplied through the command
			/// properties below.
			/// </summary>
			private void InitAdapter() {
				dataAdapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter();
			}
			public NorneniaDBCommand SelectCommand {
				get { return _selectCommand; }
				set {
					// A command built for a different database type is rejected before any state
					// changes, and a null value fails on this dereference.
					if(value.TypeOfDb != dbType) throw new ArgumentOutOfRangeException();
					// Must run before the flag is cleared, because _ClearSelCmd reads
					// selectCommandIsInternal to decide whether to dispose the old command. The
					// new command belongs to the caller, so it will never be disposed here.
					_ClearSelCmd();
					selectCommandIsInternal = false;
					dataAdapter.SelectCommand = value.InnerObject;
					_selectCommand = value;
				}
			}

			public NorneniaDBCommand InsertCommand {
				get { return _insertCommand; }
				set { 
					// Same type check as SelectCommand. A replaced insert command is not disposed
					// and stays with whoever created it.
					if(value.TypeOfDb != dbType) throw new ArgumentOutOfRangeException();
					dataAdapter.InsertCommand = value.InnerObject;
					_insertCommand = value;
				}
			}

			public NorneniaDBCommand UpdateCommand {
				get { return _updateCommand; }
				set { 
					if(value.TypeOfDb != dbType) throw new ArgumentOutOfRangeException();
					dataAdapter.UpdateCommand = value.InnerObject;
					_updateCommand = value;
				}
			}

			public NorneniaDBCommand DeleteCommand {
				get { return _deleteCommand; }
				set { 
					if(value.TypeOfDb != dbType) throw new ArgumentOutOfRangeException();
					dataAdapter.DeleteCommand = value.InnerObject;
					_deleteCommand = value;
				}
			}

			/// <summary>
			/// The inner adapter runs the insert, update or delete command for each changed row
			/// according to its row state, and returns the number of rows affected.
			/// </summary>
			public int Update(DataSet dataSet){
				return dataAdapter.Update(dataSet);
			}

			public int Update(DataSet dataSet, string tableName){
				return dataAdapter.Update(dataSet, tableName);
			}

			public int Update(DataTable dataTable){
				return dataAdapter.Update(dataTable);
			}
			/// <summary>
			/// Returns the parameters of the inner adapter's select command.
			/// </summary>
			public IDataParameter[] GetFillParameters() {
				return dataAdapter.GetFillParameters();
			}

			/// <summary>
			/// Adds tables and columns to dataSet without loading rows, and returns the tables it
			/// configured.
			/// </summary>
			public DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType) {
				return dataAdapter.FillSchema(dataSet, schemaType);
			}


			/// <summary>
			/// Mappings live on the inner adapter, so changes made through this collection affect
			/// the next Fill or Update directly.
			/// </summary>
			public ITableMappingCollection TableMappings {
				get { 
					return dataAdapter.TableMappings;
				}
			}

			/// <summary>
			/// Controls what Fill does when incoming columns or tables are absent from the DataSet.
			/// </summary>
			public MissingSchemaAction MissingSchemaAction {
				get {
					return dataAdapter.MissingSchemaAction;
				}
				set {
					dataAdapter.MissingSchemaAction = value;
				}
			}

			public MissingMappingAction MissingMappingAction {
				get {
					return dataAdapter.MissingMappingAction;
				}
				set {
					dataAdapter.MissingMappingAction = value;
				}
			}
			/// <summary>
			/// When true, filled rows end up Unchanged, so a following Update sends nothing for
			/// them.
			/// </summary>
			public bool AcceptChangesDuringFill {
				get {
					return dataAdapter.AcceptChangesDuringFill;
				}
				set {
					dataAdapter.AcceptChangesDuringFill = value; 
				}
			}

			/// <summary>
			/// Disposes the old command only when the adapter owns it, but always drops the
			/// reference. For example, a command assigned through SelectCommand has the flag false
			/// and is simply forgotten.
			/// </summary>
			private void _ClearSelCmd() {
				if(selectCommandIsInternal) {
					if(_selectCommand != null) _selectCommand.Dispose();
				} 
				_selectCommand = null;
			}

			/// <summary>
			/// The null check makes a second Dispose skip the adapter. After Dispose, the
			/// pass-through members would dereference a null dataAdapter.
			/// </summary>
			public void Dispose() {
				if(dataAdapter != null) {
					dataAdapter.Dispose();
					dataAdapter = null;
				}
				_ClearSelCmd();
			}
		}

		/// <summary>
		/// The args array is built as lastSql, inner's message, connection string, database type,
		/// at indices 0 to 3, and the properties below read those positions. inner must not be
		/// null, since its Message is read in the constructor.
		/// </summary>
		[Serializable]
		public class NorneniaDBException: NorneniaException {
			/// <summary>
			/// Serialization constructor, needed so the exception can cross remoting or
			/// serialization boundaries.
			/// </summary>
			public NorneniaDBException(SerializationInfo info, StreamingContext context) : base(info, context) {}
			public NorneniaDBException(object thrower, Exception inner, string lastSql, string connStr, DatabaseType dbType):
				base(thrower, inner, NorneniaException.MakeArgs(new object[] { lastSql, inner.Message, connStr, dbType }))  { }
			public string LastSql { get { return this.args[0].ToString(); } }
			public string ConnectionString { get { return this.args[2].ToString(); } }
			public DatabaseType TypeOfDb { get { return (DatabaseType)this.args[3]; } }
			/// <summary>
			/// Each check passes this exception together with its stored database type to a shared
			/// helper, so the same error is classified by that database's rules.
			/// </summary>
			public bool IsNotNullException() { return IsNotNullError(this, TypeOfDb); }
			public bool IsUniqueKeyException() { return IsUniqueKeyError(this, TypeOfDb); }
			public bool IsIntegrityViolationException() { return IsIntegrityViolationError(this, TypeOfDb); }
			public bool IsObjectNotFoundException() { return IsObjectNotFoundError(this, TypeOfDb); }
			public bool IsColumnNotFoundException() { return IsColumnNotFoundError(this, TypeOfDb); }
			public bool IsResourceBusyOracleException() { return IsResourceBusyOracleError(this, TypeOfDb); }

			/// <summary>
			/// Points message lookup at DBAccess.ResourceFile instead of the base class's resource
			/// location.
			/// </summary>
			protected override string ResourcePath() {
				return DBAccess.ResourceFile;
			}
		}

		[Serializable]
		public class NorneniaDBResourceBusyOracleException: NorneniaDBException {
			public NorneniaDBResourceBusyOracleException(SerializationInfo info, StreamingContext context) : base(info, context) {}
			public NorneniaDBResourceBusyOracleException(object thrower, Exception inner, string lastSql, string connStr, DatabaseType dbType):
				base(thrower, inner, lastSql, connStr, dbType)  { }
			protected override string ResourcePath() {
				return DBAccess.ResourceFile;
			}
		}

		/// <summary>
		/// Receives a script's outcome: a commit with a description, or failure and error text with
		/// an optional stack trace.
		/// </summary>
		public interface IScriptLogger {
			 void CommitScript (string description) ;
			 void SetAsFailed (string errorMessage) ;
			 void SetAsFailed (string errorMessage, string stackTrace) ;
			 void AppendError (string errorMessage) ;
			 void AppendError (string errorMessage, string stackTrace) ;
		}

		/// <summary>
		/// Each nested builder passes its arguments unchanged to the matching
		/// NorneniaDBCommandBuilder type, giving the logger to the base in the connection position,
		/// and also keeps the logger in a typed private field.
		/// </summary>
		public static class DBCommandBuilderLogger {
			[Serializable]
			public class Insert: NorneniaDBCommandBuilder.Insert {
				private DBConnectionLogger connectionLogger;
				public Insert(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string fullTableName) : base(dbConnLogger, dbTrans, fullTableName) { connectionLogger = dbConnLogger; }
				public Insert(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName) : base(dbConnLogger, dbTrans, tableScheme, tableName) { connectionLogger = dbConnLogger; }
				public Insert(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName, IDictionary<string, object> values) : base(dbConnLogger, dbTrans, tableScheme, tableName, values) { connectionLogger = dbConnLogger; }
				public Insert(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName, IList<string> fields) : base(dbConnLogger, dbTrans, tableScheme, tableName, fields) { connectionLogger = dbConnLogger; }
			}
			
			[Serializable]
			public class Update: NorneniaDBCommandBuilder.Update {
				private DBConnectionLogger connectionLogger;
				public Update(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string fullTableName) : base(dbConnLogger, dbTrans, fullTableName) { connectionLogger = dbConnLogger; }
				public Update(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName) : base(dbConnLogger, dbTrans, tableScheme, tableName) { connectionLogger = dbConnLogger; }
				public Update(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName, IList<string> fieldList, IList<string> conditionList) : base(dbConnLogger, dbTrans, tableScheme, tableName, fieldList, conditionList) { connectionLogger = dbConnLogger; }
				public Update(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName, IDictionary<string, object> values) : base(dbConnLogger, dbTrans, tableScheme, tableName, values) { connectionLogger = dbConnLogger; }
				public Update(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName, IDictionary<string, object> values, IDictionary<string, object> conditions) : base(dbConnLogger, dbTrans, tableScheme, tableName, values, conditions) { connectionLogger = dbConnLogger; }
			}
			
			[Serializable]
			public class Delete: NorneniaDBCommandBuilder.Delete {
				private DBConnectionLogger connectionLogger;
				public Delete(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string fullTableName) : base(dbConnLogger, dbTrans, fullTableName) { connectionLogger = dbConnLogger; }
				public Delete(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName) : base(dbConnLogger, dbTrans, tableScheme, tableName) { connectionLogger = dbConnLogger; }
				public Delete(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string tableScheme, string tableName, IDictionary<string, object> conditions) : base(dbConnLogger, dbTrans, tableScheme, tableName, conditions) { connectionLogger = dbConnLogger; }
				public Delete(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string fulltableName, IDictionary<string, object> conditions) : base(dbConnLogger, dbTrans, fulltableName, conditions) { connectionLogger = dbConnLogger; }
				public Delete(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string fulltableName, IList<string> fieldList) : base(dbConnLogger, dbTrans, fulltableName, fieldList) { connectionLogger = dbConnLogger; }
			}
			[Serializable]
			public class StoredProcedure: NorneniaDBCommandBuilder.StoredProcedure {
				private DBConnectionLogger connectionLogger;

				public StoredProcedure(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string fullProcName) : base(dbConnLogger, dbTrans, fullProcName) { connectionLogger = dbConnLogger; }
				public StoredProcedure(DBConnectionLogger dbConnLogger, IDbTransaction dbTrans, string fullProcName, IDictionary<string, object> inputVales) : base(dbConnLogger, dbTrans, fullProcName, inputVales) { connectionLogger = dbConnLogger; }
			}
		}

		/// <summary>
		/// A command used by scripts. Parameters can be set by position or by name,
		/// GetParameterValue returns text while GetParameterValueEx returns the raw object,
		/// ExecuteNonQuery returns a count, and Execute returns a reader.
		/// </summary>
		public interface ScriptSQLCommand {
			string CommandText { get; set; }
			CommandType CommandType { get; set; }
			void SetParameter (int i, object param) ;
			void SetParameter (string name, object param) ;
			void AddParameter (string name, DbType paramtype) ;
			string GetParameterValue (string name) ;
			object GetParameterValueEx (string name) ;
			int ExecuteNonQuery () ;
			IDataReader Execute () ;
		}
	}
}
