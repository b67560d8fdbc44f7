#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Security.Cryptography.X509Certificates;

using Nornenia.Archive.API;
using Nornenia.DB;
using Nornenia.Utils;

using log4net;
using PipeMethodCalls;

namespace Nornenia.Archive
{
	/// <summary>
	/// Access to NORNENIA Archive.
	/// </summary>
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{	
		/// <summary>
		/// A connection instance of NorneniaArchive.
		/// </summary>
		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{
			/// <summary>
			/// Create internal extension objects from a reader.
			/// </summary>
			/// <param name="param">Query parameter.</param>
			/// <param name="doc">EID of the document.</param>
			/// <param name="cachedExtCount">Count of cached external values.</param>
			/// <param name="reader">A reader.</param>
			/// <returns>A list of internal extensions.</returns>
			internal IList<IExtension> CreateInternalExtensions(ABQueryParam param, EID doc, int cachedExtCount, IDataReader reader)
			{
				// The count of cached external values is only a capacity hint; the list still
				// grows if the reader returns more rows.
				var lst = new List<IExtension>(cachedExtCount);
				while (reader.Read())
				{
					var ie = new InternalExtension();
					ie.ExtId = reader.GetValue(0) as string;
					ie.ExType = (ExtensionType)DBAccess.ConvertValue<int>(reader, 1);

					var file = new NorneniaFileInfo();
					file.Size = DBAccess.ConvertValue<long>(reader, 2);
					file.Name = DBAccess.ConvertValue<string>(reader, 3);
					ie.CreationDate = DBAccess.ConvertValue<DateTime>(reader, 4);
					ie.LastModifiedDate = DBAccess.ConvertValue<DateTime>(reader, 5);
					ie.LastModifiedId = DBAccess.ConvertValue<int?>(reader, 6);
					ie.LastModifiedUser = DBAccess.ConvertValue<string>(reader, 7);
					ie.LastModifiedMachine = DBAccess.ConvertValue<string>(reader, 8);
					ie.ExtVer = DBAccess.ConvertValue<int>(reader, 9);
					file.id.HsmID = DBAccess.ConvertValue<long>(reader, 10);

					// An HsmID of 0 or -1 means the file is not held by HSM, so its location is
					// taken from the trailing columns instead. Sources are tried in a fixed order:
					// local storage, then Hybrid Store, then the NORNENIA file system, and an empty
					// file id if none of them applies.
					if ((file.id.HsmID == 0) || (file.id.HsmID == -1)) //-1 is DB2 bug
					{
						// Column layout after the fixed columns 0 to 10: with local storage
						// enabled, column 11 is LocLibID and column 12 is Path, and the Hybrid
						// Store id moves to 13. Otherwise the Hybrid Store id is at 11.
						int offset = 11;
						int offsetHybrid = 11;
						bool ok = false;
						if (param.LocalStorageEnabled)
						{
							offsetHybrid += 2; //LocLibID, Path
							string libID = (param.LocalStorageEnabled) ? DBAccess.ConvertValue<string>(reader, offset) : null;
							// A null or empty library id means this row has no local copy, so the
							// Hybrid Store check still runs.
							if (!String.IsNullOrEmpty(libID))
							{
								string path = DBAccess.ConvertValue<string>(reader, offset + 1);
								var loc = NorneniaLocalStorage.CreateFromSaved(doc, ie.ExtId, libID, path, file.Name);
								file.id.OtherID = loc;
								ok = true;
							}
						}
						if (param.HybridStoreEnabled && !ok)
						{
							//no local storage, check for Hybrid Store
							long hybridstoreID = DBAccess.ConvertValue<long>(reader, offsetHybrid, 0);
							if (hybridstoreID > 0)
							{
								file.id.OtherID = new HybridStoreFile(hybridstoreID, doc.Archive);
								ok = true;
							}
						}
						if (!ok)
						{
							// These columns are read by name rather than position, so they do not
							// depend on which of the optional columns before them are present.
							if (param.NORNENIAFileSystemEnabled)
							{
								Nornenia3File p3f = new Nornenia3File();
								p3f.Crc32 = DBAccess.ConvertValue<int>(reader, "Crc32");
								p3f.Store = DBAccess.ConvertValue<string>(reader, "Store");
								p3f.Med = DBAccess.ConvertValue<int>(reader, "Med");
								p3f.Path = DBAccess.ConvertValue<string>(reader, "Path");
								p3f.FileName = (file.Name != null) ? file.Name : "";
								if (param.CenteraEnabled)
									p3f.CenteraID = DBAccess.ConvertValue<string>(reader, "CenteraClipID");
								file.id.OtherID = p3f;
							}
							else
							{
								file.id.OtherID = new FileIdEmpty(doc, "", ie.ExtId);
							}
						}
					}

					// A row just loaded from the database must not count as changed or new, or
					// saving would write it back as a modification or an insert.
					file.SetModified(false);
					ie.File = file;
					ie.IsNew = false;

					lst.Add(ie);
				}

				return lst;
			}

			/// <summary>
			/// Create a column collection with description values added.
			/// </summary>
			/// <param name="reader">A reader.</param>
			/// <param name="offset">Query offset.</param>
			/// <param name="cols">A column collection.</param>
			/// <returns>A column collection with description values.</returns>
			internal static NameCollection<IDescValue> CreateDescValueColls(IDataReader reader, int offset, NameCollection<DescColumn> cols)
			{
				var v = cols.CreateSimilar<IDescValue>();
				// Column i of the collection is read from reader column i + offset. For example,
				// with offset 3, column 0 comes from reader[3].
				for (int i = 0; i < cols.Count; i++)
				{
					try
					{
						var c = cols.Value(i);
						v.Set(i, new DescValue(c.Name, reader[i + offset], c.FieldType));
					}
					catch (DescValue.DescValueInvalidTypeException ex)
					{
						LangString err = LangString.CreateOwnRes("PAMRES_ARCHIVE_SQL_NODESCRIPTORCOLTYPE", ex.ValueName, ex.ValueType);
						log.Fatal(err, ex);
						throw new NorneniaArgumentException(ex, cols.Key(i), err);
					}
				}

				return v;
			}

			/// <summary>
			/// Get check out status from extesion values.
			/// </summary>
			/// <param name="checkOutStatus">The status.</param>
			/// <param name="checkOutUser">Checked-out user.</param>
			/// <param name="checkOutMachine">Checked-out machine.</param>
			/// <returns>Check out status</returns>
			internal CheckOutStatus GetCheckOutStatus(object checkOutStatus, string checkOutUser, string checkOutMachine)
			{
				// Null and DBNull both mean there is no check-out.
				if (checkOutStatus == null || checkOutStatus == DBNull.Value)
					return CheckOutStatus.Nothing;

				// Throws if the stored status is not numeric.
				int co = Convert.ToInt32(checkOutStatus);

				// Status 2 and any value other than 1 mean not checked out. Only 1 is a valid
				// check-out.
				if (co == 2)
					return CheckOutStatus.Nothing;

				if (co == 1) //checkout valid
				{
					// The user and then the machine are compared case-insensitively with this
					// connection's values. A matching user on another machine is reported
					// separately from another user.
					if (checkOutUser != null && String.Compare(userName, checkOutUser, true) == 0)
					{
						if (checkOutMachine != null && String.Compare(userMachine, checkOutMachine, true) == 0)
						{
							return CheckOutStatus.CheckedOut;
						}
						else
						{
							return CheckOutStatus.CheckedOutDifferentMachine;
						}
					}
					else
					{
						return CheckOutStatus.CheckedOutByOtherUser;
					}
				}

				return CheckOutStatus.Nothing;
			}

			/// <summary>
			/// Get check out status from extesion values.
			/// </summary>
			/// <param name="checkOutStatus">The status.</param>
			/// <param name="checkOutUser">Checked-out user.</param>
			/// <param name="checkOutMachine">Checked-out machine.</param>
			/// <param name="doc">A document.</param>
			internal void GetCheckOutStatus(object checkOutStatus, string checkOutUser, string checkOutMachine, ref InternalDoc doc)
			{
				doc.CheckOutStatus = GetCheckOutStatus(checkOutStatus, checkOutUser, checkOutMachine);
				// User and machine are copied as given, even when the status resolves to Nothing.
				doc.CheckOutMachine = checkOutMachine;
				doc.CheckOutUser = checkOutUser;
			}

			/// <summary>
			/// Get column collection of a database table.
			/// </summary>
			/// <param name="tableName">Table name or empty string when null. TABLENAME or [dbo].[TABLENAME] or [foo].[dbo].[TABLENAME]</param>
			/// <param name="c">Connection.</param>
			/// <param name="t">Transaction or null.</param>
			/// <param name="reqColumns">Required columns. They are not added to the collection.</param>
			/// <param name="cols">Table column collection.</param>
			/// <param name="pkCols">Set of primary key columns or null.</param>
			/// <param name="warn">List of required columns that were not found.</param>
			static internal void GetEquipmentInfo(string tableName, DBAccess.NorneniaDBConnection c, IDbTransaction t, string[] reqColumns, out NameCollection<DescColumn> cols, out HashSet<string> pkCols, out List<string> warn)
			{
				log.InfoFormat("Loading columns for table {0}.", tableName);

				using (var cmds = c.CreateCommand(t))
				using (var cmdc = c.CreateCommand(t))
				{
					string sc, ss;

					// sc and ss are the two parts split from the table name. Both are upper-cased
					// in the queries below.
					bool hasDot = DBAccess.SplitObjectName(tableName, out sc, out ss);

					// The schema query exists only for SQL Server and Oracle. For any other
					// provider, cmdc is executed with no command text set.
					if (c.IsMSSQL)
					{
						cmdc.FormatCommandText("SELECT  TOP(1) 1 FROM INFORMATION_SCHEMA.SCHEMATA  WHERE UPPER(SCHEMA_NAME)={0}", cmdc.AddParameterIn("PAR1", DbType.String, sc.ToUpper()), cmdc.AddParameterIn("PAR2", DbType.String, ss.ToUpper()));
					}
					else if (c.IsOracle)
					{
						cmdc.FormatCommandText("SELECT OWNER FROM ALL_TABLES WHERE OWNER = {0} AND TABLE_NAME = {1}", cmdc.AddParameterIn("PAR1", DbType.String, sc.ToUpper()), cmdc.AddParameterIn("PAR2", DbType.String, ss.ToUpper()));
					}

					var list = new List<string>();
					string res;
					HashSet<string> val;
					using (IDataReader data = cmdc.ExecuteReader())
					{
						while (data.Read())
						{
							list.Add(data.GetString(0));
						}
					}
					res = null;
					// If no schema row is found, the table is looked up in "dbo". Several rows are
					// joined with dots into one qualified name.
					if (list.Count == 0)
					{
						log.InfoFormat("No schema found for table {0}.", tableName);
						res = "dbo";
					}
					else
					{
						res = string.Join(".", list);
					}
					val = null;
					if (c.IsOracle)
					{
						// On Oracle, primary keys come from the constraint views. A null result,
						// for server versions before 11, falls through so that no column is marked
						// as a key.
						val = GetAllOracleTables(tableName, c, t);
					}
					cmds.FormatCommandText(string.Concat("SELECT * FROM ", res, ".", ss));
					// SchemaOnly returns column metadata without fetching any rows.
					using (IDataReader dataReader = cmds.ExecuteReader(CommandBehavior.SchemaOnly))
					{
						DataTable schemaTable = dataReader.GetSchemaTable();
						// warn starts with every required column, and each one found is removed.
						// Whatever is left at the end was not found in the table. A name listed
						// twice in reqColumns is removed only once per matching column.
						warn = new List<string>(reqColumns);
						cols = new NameCollection<DescColumn>(dataReader.FieldCount);
						pkCols = null;
						for (int i = 0; i < dataReader.FieldCount; i++)
						{
							string name = dataReader.GetName(i);
							Type fieldType = dataReader.GetFieldType(i);
							DescColumn descColumn = new DescColumn(name, fieldType);
							// Missing or DBNull schema values default to 0. Convert.ToByte throws
							// for a precision or scale above 255.
							descColumn.Size = ConvertSchemaValue<int>(schemaTable.Rows[i][SchemaTableColumn.ColumnSize], 0);
							descColumn.Precision = Convert.ToByte(ConvertSchemaValue<short>(schemaTable.Rows[i][SchemaTableColumn.NumericPrecision], (short)0));
							descColumn.Scale = Convert.ToByte(ConvertSchemaValue<short>(schemaTable.Rows[i][SchemaTableColumn.NumericScale], (short)0));
							descColumn.Type = cmds.DBTypeFromProvider(Convert.ToInt32(schemaTable.Rows[i][SchemaTableColumn.ProviderType]));

							if (val != null)
							{
								descColumn.IsPrimaryKey = val.Contains(descColumn.Name);
							}
							else if (c.IsMSSQL)
							{
								// Some providers do not return an IsKey schema column, so its
								// presence is checked before reading it.
								if (schemaTable.Rows[i].Table.Columns.Contains(SchemaTableColumn.IsKey))
								{
									descColumn.IsPrimaryKey = ConvertSchemaValue<bool>(schemaTable.Rows[i][SchemaTableColumn.IsKey], false);
								}
								else
								{
									descColumn.IsPrimaryKey = false;
								}
							}
							else
							{
								descColumn.IsPrimaryKey = false;
							}

							if (descColumn.IsPrimaryKey)
							{
								// pkCols stays null when the table has no primary key columns, so
								// callers must handle null.
								if (pkCols == null)
								{
									pkCols = new HashSet<string>();
								}
								pkCols.Add(descColumn.Name);
							}

							int idx = Array.IndexOf(reqColumns, name);
							// Required columns are matched by exact, case-sensitive name and are
							// kept out of cols. Only the other columns are added.
							if (idx < 0)
							{
								cols.Add(name, descColumn);
								if (descColumn.IsPrimaryKey)
								{
									log.InfoFormat("{0}: added column {1}, Index={2}, Type={3}, C Type={4} (Primary key).", tableName, name, (idx < 0) ? ("<Missing, Required>") : "<Required>", descColumn.Type.ToString(), fieldType.ToString());
								}
								else
								{
									log.InfoFormat("{0}: added column {1}, Index={2}, Type={3}, C Type={4}.", tableName, name, (idx < 0) ? ("<Missing, Required>") : "<Required>", descColumn.Type.ToString(), fieldType.ToString());
								}
							}
							else
							{
								bool res2 = warn.Remove(name);
							}
						}
						log.InfoFormat("Columns for table {0} loaded.", tableName);
					}
				}
			}

			/// <summary>
			/// Get all tables in given name.
			/// </summary>
			/// <param name="tblName">Table name or empty string when null.</param>
			/// <param name="c">SQL Connection.</param>
			/// <param name="tran">SQL transaction.</param>
			/// <returns>All tables into current scheman (self user) that equal to table name.</returns>
			static private HashSet<string> GetAllTables(string tblName, DBAccess.NorneniaDBConnection c, IDbTransaction tran)
			{
				// Any error is logged and swallowed, so the caller gets whatever names were read
				// before the failure, possibly none.
				var result = new HashSet<string>();

				try
				{
					string sc, ss;

					bool hasDot = DBAccess.SplitObjectName(tblName, out sc, out ss);

					using (var cmd = c.CreateCommand(tran))
					{
						cmd.FormatCommandText("SELECT UPPER(TABLE_NAME) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = UPPER({0})", cmd.AddParameterIn("PAR1", DbType.String, tblName));
						using (var r = cmd.ExecuteReader())
						{
							while (r.Read())
							{
								bool added = result.Add(r.GetString(0));
								// Catches duplicate table names in debug builds only.
								System.Diagnostics.Debug.Assert(added);
							}
						}
					}
				}
				catch (Exception ex)
				{
					log.ErrorFormat("Getting all primary key columns for '{0}'.\n{1}", tblName, ex.Message);
				}

				return result;
			}

			/// <summary>
			/// Get primary key columns of an Oracle table.
			/// </summary>
			/// <param name="tblName">Table name or empty string when null.</param>
			/// <param name="c">Archive connection.</param>
			/// <param name="tran">Transaction or null.</param>
			/// <returns>Primary key columns of the table, or null for server versions before 11.</returns>
			static private HashSet<string> GetAllOracleTables(string tblName, DBAccess.NorneniaDBConnection c, IDbTransaction tran)
			{
				HashSet<string> result = null;

				try
				{
					// Versions before 11 return null so the caller can tell "not queried" apart
					// from "no keys".
					if (c.ServerVersionMajor < 11)
						return null;

					result = new HashSet<string>();

					string sc, ss;

					bool hasDot = DBAccess.SplitObjectName(tblName, out sc, out ss);

					// sc is the owner and ss the table name. The select list is acc.COLUMN_NAME,
					// so each row yields one primary key column.
					using (var cmd = c.CreateSelect(tran, -1, "ALL_CONSTRAINTS acs, ALL_CONS_COLUMNS acc",
						"acs.TABLE_NAME = UPPER({0}) AND acs.OWNER = UPPER({1}) AND acs.CONSTRAINT_TYPE = 'P'" +
						" AND acc.CONSTRAINT_NAME = acs.CONSTRAINT_NAME AND acs.CONSTRAINT_NAME = acs.CONSTRAINT_NAME AND acs.TABLE_NAME=acc.TABLE_NAME AND acs.OWNER=acc.OWNER",
						new object[] { "PAR1", sc.ToUpper(), "PAR2", ss, "PAR3", "P", "PAR4", "acc.COLUMN_NAME" }))
					{
						using (var r = cmd.ExecuteReader())
						{
							while (r.Read())
							{
								bool added = result.Add(r.GetString(0));
								System.Diagnostics.Debug.Assert(added);
							}
						}
					}
				}
				catch (Exception ex)
				{
					log.ErrorFormat("Getting all primary key columns for '{0}'.\n{1}", tblName, ex.Message);
				}

				return result;
			}
		}
	}
}
