/*
 * Manages the configuration of an archive's units and runs the DDL that creates their tables,
 * indexes and foreign keys. Edit looks up a unit by id and wraps it in a UnitConfig bound to this
 * configurator. SQL work goes through UnitServer connections or through
 * DBContextLogger/DBConnectionLogger contexts. On those logging paths a ScriptLogger for
 * ScriptType.Archive_Configuration is committed on success, or marked failed with the exception
 * text before the exception is rethrown. Foreign keys are generated per table pair (base and
 * version table), and only when the CONTENTNAMEVERSION table exists; that check is cached on
 * cdd7249df8ff135959a3d7cef0b7e233c.
 */
using Nornenia.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Configuration;
using Nornenia.Archive.Config.Client;

using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using Nornenia.Plugins;



namespace Nornenia.Archive.Config
{
	public partial class UnitConfigurator : System.MarshalByRefObject
	{
		#region internal_properties
		/// <summary>
		/// Resolves the server entry keyed by c31e6a1333f50f0db8e0664caa665b862.id again on every
		/// access, so callers always get the current entry in Servers.
		/// </summary>
		internal NorneniaArchives.NorneniaServer UnitServer => cdd7249df8ff135959a3d7cef0b7e233c.Servers[c31e6a1333f50f0db8e0664caa665b862.id];

        #endregion internal_properties


		#region public methods
		public IUnitConfig Create(string Name, ICreateTable createTableCallBack)
		{
			// Forwards with unit id 0.
			return Create(0, Name, createTableCallBack);
		}
		public IUnitConfig Create(short unitId, string name, ICreateTable createTableCallBack)
		{
			// Forwards with UnitCreationOptions.normal as the creation option.
			return Create(unitId, name, UnitCreationOptions.normal, createTableCallBack);
		}

		public IUnitConfig Edit(short id)
		{
			return Edit(id, null, null);
		}

		public IUnitConfig Edit(short id, NorneniaDBConnection connection, IDbTransaction transaction)
		{
			// The lookup only searches units of the configuration held in
			// c31e6a1333f50f0db8e0664caa665b862, so an id from another archive is not found.
			NorneniaConfigSection.Archive.Unit tmp = c31e6a1333f50f0db8e0664caa665b862.units.FindById(id);
			if (tmp == null)
			{
				// The message resource 14638 is filled with the requested id and the owning
				// configuration's id.
				throw new NorneniaKeyNotFoundException(null, LangString.CreateOwnRes(14638, new object[] { id, c31e6a1333f50f0db8e0664caa665b862.id }));
			}
			// A null connection and transaction are passed through unchanged when called from the
			// single-argument overload.
			return new UnitConfig(this, tmp, connection, transaction);
		}

		public ColumnType[] GetValidColumTypes()
		{
			return GetValidColumTypes(c31e6a1333f50f0db8e0664caa665b862.dbType).ToArray();
		}

		/// <summary>
		/// Returns a new list on each call, so callers may modify it. Several DbTypes can share one
		/// SQL name (SByte and Int16 both map to smallint), and one DbType can appear twice
		/// (Decimal as both decimal and numeric), so a lookup by DbType takes the first match.
		/// </summary>
		public static List<ColumnType> GetValidColumTypes(DatabaseType dbType)
		{
			List<ColumnType> tmp = new List<ColumnType>();
			// Any database type other than MSSQL falls through to the second list.
			if (dbType == DatabaseType.MSSQL)
			{
				tmp.Add(new ColumnType(DbType.AnsiString, "varchar", LenType.AllLimited));
				tmp.Add(new ColumnType(DbType.AnsiStringFixedLength, "char", LenType.AllLimited));
				tmp.Add(new ColumnType(DbType.StringFixedLength, "nchar", LenType.AllLimited));
				tmp.Add(new ColumnType(DbType.String, "nvarchar", LenType.AllLimited));
				tmp.Add(new ColumnType(DbType.Date, "date", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Time, "time", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.DateTime, "datetime", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Decimal, "decimal", LenType.Precision));
				tmp.Add(new ColumnType(DbType.Decimal, "numeric", LenType.Precision));
				tmp.Add(new ColumnType(DbType.SByte, "smallint", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Int16, "smallint", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Int32, "int", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Int64, "bigint", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Currency, "money", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Single, "real", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Double, "float", LenType.NotSupported));
			}
			else
			{
				tmp.Add(new ColumnType(DbType.AnsiStringFixedLength, "char", LenType.AllLimited));
				tmp.Add(new ColumnType(DbType.AnsiString, "varchar", LenType.AllLimited));
				tmp.Add(new ColumnType(DbType.StringFixedLength, "nchar", LenType.AllLimited));
				tmp.Add(new ColumnType(DbType.String, "nvarchar2", LenType.AllLimited));
				tmp.Add(new ColumnType(DbType.Date, "date", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Decimal, "number", LenType.Precision));
				tmp.Add(new ColumnType(DbType.Int32, "Integer", LenType.NotSupported));
				tmp.Add(new ColumnType(DbType.Int64, "Integer", LenType.NotSupported));
				// binary_double is the only entry whose length is Optional.
				tmp.Add(new ColumnType(DbType.Double, "binary_double", LenType.Optional));
			}
			return tmp;
		}

		///<summary><para> Save the configuration file.</para></summary>
		public void Save()
		{
			// Does nothing when no configuration object is loaded.
			if (c18ff55c3a2b084e8e655c015605af2f8 != null)
			{
				// ConfigurationSaveMode.Modified writes only properties that were changed.
				c18ff55c3a2b084e8e655c015605af2f8.Save(ConfigurationSaveMode.Modified);
			}
		}


		public DatabaseType TypeOfDb
		{
			get { return c31e6a1333f50f0db8e0664caa665b862.dbType; }
		}
        #endregion public methods






        /// <summary>
        /// Matching is an exact, case-sensitive comparison of cName. An empty list returns true.
        /// </summary>
        static bool NameDontExist(List<Column> cols, string name)
		{
			if (cols.FindIndex((Column p) => { return p.cName == name; }) < 0)
				return true;
			return false;
		}

		internal object ExecuteSql(string sql)
		{
			// Opens a fresh connection per call with no transaction, so the statement cannot take
			// part in a caller's transaction.
			using (NorneniaDBConnection connection = UnitServer.GetOpenConnection())
			using (NorneniaDBCommand cmd = connection.CreateCommand(null))
			{
				cmd.CommandTimeout = c14519bb586a73c59f307c57041585607;
				cmd.CommandText = sql;
				// ExecuteScalar returns the first column of the first row, or null when there is
				// no row.
				return cmd.ExecuteScalar();
			}
		} //ExecuteSql

		internal bool IsTableEmpty(string tableName)
		{
			using (NorneniaDBConnection connection = UnitServer.GetOpenConnection())
			{
				return connection.TableIsEmptyEx(null, tableName);
			}
		} // IsTableEmpty

		internal void ExecuteOnTables(string[] sqls, DBContextLogger outerContext)
		{
			// Returns before any context or script is created, so an empty batch leaves no script
			// record.
			if (sqls == null || sqls.Length == 0)
				return;

			NorneniaConfigSection.Archive ar = cfd67e4a180ecc582cd9235f0a1086954.archives.FindById(cfd67e4a180ecc582cd9235f0a1086954.defaultArchive);

			// Reuses the outer context's connection and transaction when one is given, otherwise
			// passes nulls to the factory.
			using (DBContextLogger context = DBContextFactory.CreateLogger(outerContext?.Connection, outerContext?.Transaction, true, c31e6a1333f50f0db8e0664caa665b862, ar))
			using (var script = context.Connection.Factory.BeginScript(ScriptType.Archive_Configuration))
			{
				try
				{
					using (DBCommandLogger cmd = context.Connection.CreateCommandLogger(context.Transaction))
					{
						cmd.CommandTimeout = c14519bb586a73c59f307c57041585607;
						// Runs the statements in array order on one command. The affected-row
						// counts are not used.
						foreach (string sql in sqls)
						{
							cmd.CommandText = sql;
							int n = cmd.ExecuteNonQuery();
						}
					}
					// The script is committed before the context. If an earlier statement throws,
					// neither commit runs.
					if (script != null) { script.CommitScript(null); }

					context.Commit();
				}
                catch (Exception ex)
                {
					if (script != null) { script.SetAsFailed(ex.ToString()); }
					// Rethrows after marking the script failed, preserving the original stack
					// trace.
					throw;
                } 
			}//using
		} //ExecuteOnTables

		/// <summary>
		/// Single-statement form of the batch overload, with the same commit order. It has no null
		/// or empty check on sql.
		/// </summary>
		internal void ExecuteOnTables(string sql, DBContextLogger outerContext)
		{
			NorneniaConfigSection.Archive ar = cfd67e4a180ecc582cd9235f0a1086954.archives.FindById(cfd67e4a180ecc582cd9235f0a1086954.defaultArchive);
			
			using (DBContextLogger context = DBContextFactory.CreateLogger(outerContext?.Connection, outerContext?.Transaction, true, c31e6a1333f50f0db8e0664caa665b862, ar))
			using (var script = context.Connection.Factory.BeginScript(ScriptType.Archive_Configuration))
			{
				try
				{
					using (DBCommandLogger cmd = context.Connection.CreateCommandLogger(context.Transaction))
					{
						cmd.CommandTimeout = c14519bb586a73c59f307c57041585607;
						cmd.CommandText = sql;
						cmd.ExecuteNonQuery();
					}
					if (script != null) { script.CommitScript(null); }
					context.Commit();
				}
				catch (Exception ex)
				{
					if (script != null) { script.SetAsFailed(ex.ToString()); }
					throw;
				}
			}//using
		} //ExecuteOnTables

        #region internal_methods
        /// <summary>
        /// Creates the table only when it is missing and returns true. It returns false, without
        /// running anything, when the table already exists. The connectionString argument holds the
        /// create statement, which is passed through ConvertToIdentityCompatible.
        /// </summary>
        bool CreateObjectByString(NorneniaDBConnection connection, IDbTransaction transaction, string tableOwner, string tableName, string connectionString, string[] indexeObjectsString, ICreateTable createTableCallBack)
		{
			if (string.IsNullOrEmpty(tableOwner))
			{
				// An empty or null owner defaults to the unit server's user.
				tableOwner = UnitServer.UserName;
			}
			if (!connection.TableExists(tableOwner, tableName, transaction))
			{
				DBConnectionLogger cl = connection as DBConnectionLogger;
				// A logging connection runs through a DBCommandLogger and gets a script record. A
				// plain connection runs through an ordinary command with no script.
				bool useCl = cl != null; 
				using (DBCommandLogger cmdLogger = cl?.CreateCommandLogger(transaction))
				using (NorneniaDBCommand cmdx = useCl ? null : connection.CreateCommand(transaction))
				using (ScriptLogger script = cl?.Factory.BeginScript(ScriptType.Archive_Configuration))
				{
					try
					{
						string mainCreateStatement = ConvertToIdentityCompatible(connectionString);
						// Process SQL statements for database compatibility
						string[] indexSqlStatements = new string[indexeObjectsString.Length];
						for (int i = 0; i < indexSqlStatements.Length; i++)
						{
							// Each index template gets the owner as placeholder {0} before
							// ReplaceOptionalScheme adapts it to MSSQL or the other database. This
							// happens before the callback runs, so the callback can influence
							// index statements only through extraArgs.
							string formattedSql = string.Format(indexeObjectsString[i], tableOwner);
							indexSqlStatements[i] = ReplaceOptionalScheme(formattedSql, connection.IsMSSQL);
						}

						string extraArgs = string.Empty;
						if (createTableCallBack != null)
						{
							// The callback may rewrite the main statement and set extraArgs.
							// Returning false aborts with an ApplicationException before anything
							// is executed.
							if (!createTableCallBack.CreateTable(0, tableName, "Asserted", ref mainCreateStatement, ref extraArgs))
							{
								throw new System.ApplicationException("Upita nepotvrdjen stav");
							}
                        }

						if (useCl)
                        {
							// Execute main table creation		
							cmdLogger.CommandTimeout = c14519bb586a73c59f307c57041585607;
							cmdLogger.CommandText = mainCreateStatement;
							// The table must exist before its indexes, so the main statement
							// always runs first.
							int recordsAffected = cmdLogger.ExecuteNonQuery();

							foreach (string sql in indexSqlStatements)
							{
								// extraArgs is appended to every index statement but never to the
								// main create statement.
								cmdLogger.CommandText = sql + (string.IsNullOrEmpty(extraArgs) ? "" : extraArgs);
								int result = cmdLogger.ExecuteNonQuery();
							}
						}
						else
						{
							// Execute main table creation		
							cmdx.CommandTimeout = c14519bb586a73c59f307c57041585607;
							cmdx.CommandText = mainCreateStatement;
							int recordsAffected = cmdx.ExecuteNonQuery();

							foreach (string sql in indexSqlStatements)
							{
								cmdx.CommandText = sql + (string.IsNullOrEmpty(extraArgs) ? "" : extraArgs);
								int result = cmdx.ExecuteNonQuery();
							}
						}
						if (script != null) { script.CommitScript(null); }
						// Commits the script only after the table and all indexes were created.
						return true;
					}
					catch (Exception ex)
					{
						if (script != null) { script.SetAsFailed(ex.ToString()); }
						throw;
					}
				}
			}
			return false;
		} //CreateObjectByString



		/// <summary>
		/// Validates the unit id against this configuration before touching the database, using the
		/// same not-found message as Edit.
		/// </summary>
		public void EnsureUnitUserIdForeignKeys(short unitId, NorneniaDBConnection connection = null, IDbTransaction transaction = null)
		{
			var unit = c31e6a1333f50f0db8e0664caa665b862.units.FindById(unitId);
			if (unit == null)
				throw new NorneniaKeyNotFoundException(null, LangString.CreateOwnRes(14638, new object[] { unitId, c31e6a1333f50f0db8e0664caa665b862.id }));

			NorneniaConfigSection.Archive ar = cfd67e4a180ecc582cd9235f0a1086954.archives.FindById(cfd67e4a180ecc582cd9235f0a1086954.defaultArchive);
			var tableNames = UnitServer.UnitsDescription[unitId].TableNames;
			DBConnectionLogger cl = connection as DBConnectionLogger;
			// The logging path is chosen when no connection is given or the given one is a
			// DBConnectionLogger. Only that path creates a script record.
			bool useCl = connection == null || cl != null;
			// Create context if none provided
			using (DBContextLogger context = useCl ? DBContextFactory.CreateLogger(cl, transaction, false, c31e6a1333f50f0db8e0664caa665b862, ar) : null)
			using (DBContext normalContext = useCl ? null : DBContextFactory.Create(connection, transaction, false, c31e6a1333f50f0db8e0664caa665b862))
			using (ScriptLogger script = context?.Connection.Factory.BeginScript(ScriptType.Archive_Configuration))
			{
				try
				{
					// Ensure command timeout
					if (connection == null)
					{
						if(useCl)
							((NorneniaDBConnection)context.Connection).EnsureCommandTimeout(c14519bb586a73c59f307c57041585607);
						else
							normalContext.Connection.EnsureCommandTimeout(c14519bb586a73c59f307c57041585607);
					}

                    // Statements come from GenerateForeignKeyStatements, which runs its checks on
                    // the same connection and transaction as the statements that follow.
                    var statements = GenerateForeignKeyStatements(unit.name, tableNames, context?.Connection ?? normalContext.Connection, useCl? context.Transaction : normalContext.Transaction, true);
					if (useCl){
						using (DBCommandLogger cmd = context.Connection.CreateCommandLogger(context.Transaction))
						{
							foreach (var stmt in statements)
							{
								// Each generated statement passes through EnsureSchemaStatement
								// just before execution.
								cmd.CommandText = EnsureSchemaStatement(stmt);
								int result = cmd.ExecuteNonQuery();
							}
						}
					}
					else
					{
						using (var cmd = normalContext.Connection.CreateCommand(normalContext.Transaction))
						{
							foreach (var stmt in statements)
							{
								cmd.CommandText = EnsureSchemaStatement(stmt);
								int result = cmd.ExecuteNonQuery();
							}
						}
					}
					// The script is committed here, but the context itself is not committed in
					// this method.
					if (script != null) { script.CommitScript(null); }
				}
				catch (Exception ex)
				{
					if (script != null) { script.SetAsFailed(ex.ToString()); }
					throw;
				} 
			}
		}

		private List<string> GenerateForeignKeyStatements(string unitName, TableNames tableNames, NorneniaDBConnection connection, IDbTransaction transaction, bool addToVersion = false)
		{
			var statements = new List<string>();
			NorneniaArchives.NorneniaServer server = cdd7249df8ff135959a3d7cef0b7e233c.GetDefaultServer();

			// The existence check runs once and is cached in ContentVersionsExist, so later calls
			// skip the TableExists query.
			if (cdd7249df8ff135959a3d7cef0b7e233c.ContentVersionsExist.IsNotSet)
			{
				cdd7249df8ff135959a3d7cef0b7e233c.ContentVersionsExist = (TriState)connection.TableExists(server.UserName, "CONTENTNAMEVERSION", transaction);
			}


			// Without CONTENTNAMEVERSION an empty list is returned, so the caller executes
			// nothing.
			if ((bool)cdd7249df8ff135959a3d7cef0b7e233c.ContentVersionsExist)
			{
				string refTable = server.UserName + ".CONTENTNAMEVERSION";

				// Description and Content tables get constraints on both the DEV and USR columns.
				// Extension gets only USR. With base and version tables that makes at most ten
				// statements.
				statements.AddRange(GenerateConstraintIfNeeded(connection, transaction, tableNames, TableType.Description, unitName, "DEV", "DESC_DEVICID", refTable, "FK_{0}_{1}", false));
				statements.AddRange(GenerateConstraintIfNeeded(connection, transaction, tableNames, TableType.Description, unitName, "USR", "DESC_USERID", refTable, "FK_{0}_{1}", false));

				statements.AddRange(GenerateConstraintIfNeeded(connection, transaction, tableNames, TableType.Content, unitName, "DEV", "CONT_DEVICID", refTable, "FK_{0}_{1}", false));
				statements.AddRange(GenerateConstraintIfNeeded(connection, transaction, tableNames, TableType.Content, unitName, "USR", "CONT_USERID", refTable, "FK_{0}_{1}", false));

				statements.AddRange(GenerateConstraintIfNeeded(connection, transaction, tableNames, TableType.Extension, unitName, "USR", "EXT_USERID", refTable, "FK_{0}_{1}", false));
			}

			return statements;
		}

		private List<string> GenerateConstraintIfNeeded(
			NorneniaDBConnection connection,
			IDbTransaction transaction,
			TableNames tableNames,
			TableType tableType,
			string unitName,
			string constraintsPrefixnamePart,
			string columnName,
			string refTable,
			string constraintNameFormat,
			bool addToVersion)
		{
			var statements = new List<string>();
			// Precondition: the Desc name must be at least five characters or Remove throws. The
			// suffix is cut by length and not checked to be "_DESC".
			string caub = tableNames.Desc.Remove(tableNames.Desc.Length - "_DESC".Length);
			int indUnderscore = caub.IndexOf("_");
			// Drops everything up to and including the first underscore. With no underscore,
			// IndexOf returns -1 and nothing is removed. Example: "ARC_INVOICE_DESC" becomes
			// "ARC_INVOICE", then "INVOICE".
			caub = caub.Remove(0, indUnderscore + 1);

			UnitCreationSettings ucs = new UnitCreationSettings();
			// The table prefix is stripped from the derived name only when the unit name itself
			// lacks that prefix.
			if (!unitName.StartsWith(ucs.TablePrefix))
			{
				if (caub.IndexOf(ucs.TablePrefix) == 0)
				{
					caub = caub.Remove(0, ucs.TablePrefix.Length);
				}
			}
			// Uses the first letter of the table type. For the example above, Description with USR
			// gives "FK_INVOICE_D_USR" for the base table.
			string caunstr = string.Format("FK_{0}_{1}_{2}", caub, tableType.ToString()[0], constraintsPrefixnamePart); 
			string vtn = GetTableName(tableNames, tableType, false);      
			
			string fk1 =  connection.GenerateForeignKeyIfNeeded(transaction, caunstr, vtn, columnName, refTable, constraintNameFormat, addToVersion); 
			// A null result means no statement is needed, so nothing is added for that table.
			if (fk1!=null)
				statements.Add(fk1);
			
			
			 // The version table gets a "V" after the type letter, e.g. "FK_INVOICE_DV_USR".
			 caunstr = string.Format ("FK_{0}_{1}V_{2}", caub, tableType.ToString()[0], constraintsPrefixnamePart); 
			vtn = GetTableName(tableNames, tableType, true);      
			
			string fk2 =  connection.GenerateForeignKeyIfNeeded(transaction, caunstr, vtn, columnName, refTable, constraintNameFormat, addToVersion);
			if (fk2!=null)
				statements.Add(fk2);

			return statements;
		}

		/// <summary>
		/// Info has no version table and ignores the flag. Unknown table types fall back to the
		/// Description tables.
		/// </summary>
		public string GetTableName(TableNames tableNames, TableType tab, bool version)
		{
			switch (tab)
			{
				case TableType.Content: return version ? tableNames.ContV : tableNames.Cont;
				case TableType.Description: return version ? tableNames.DescV : tableNames.Desc;
				case TableType.Extension: return version ? tableNames.ExtV : tableNames.Ext;
				case TableType.Info: return tableNames.Info;
				default: return version ? tableNames.DescV : tableNames.Desc;
			}
		}
		#endregion internal_methods
	}
}
