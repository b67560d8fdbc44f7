/*
 * Resolves the concrete archive tables behind each description version of an archive descriptor,
 * reads their column layout from the database and stores the results on the descriptor's table
 * descriptions. PersistObject walks every version, persists its version info, then for each
 * description table calls PersistObjLastArchDate to get the table names for that table's archive
 * date. Unless the call is for the server, it then uses GetUsedColumns and GetColumnTypes to fill
 * column maps, feature flags and comma-separated column lists. Work runs through a logging context
 * with a script logger when no connection or a DBConnectionLogger is passed, and through a plain
 * DBContext otherwise. SetFieldType later fills missing value types from the kind of type maps
 * GetColumnTypes produces.
 */
using Nornenia.Archive.API;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using Nornenia.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Remoting;
using System.Text;

namespace Nornenia.Archive
{
  public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
  {
    public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
    {
      private partial struct PersistCheckOutState
      {
        public CheckOutStatus Status;
        public string ArcID;
        public string UserName;
        public short ArchiveDateID;
      }

      internal class PersistObjCreationParams
      {
        public NorneniaDBConnection Connection;
        public IDbTransaction Transaction;
      }

      internal class PersistObjCreationLogParams
      {
        public DBConnectionLogger Connection;
        public IDbTransaction Transaction;
      }

      /// <summary>
      /// Only values whose Type is null are changed, and the first source that matches wins: the
      /// runtime type of a non-null Value, then the column in tableinfo with the same name, then
      /// the doc type map, then the content type map. A value that matches none keeps a null Type.
      /// Each entry must be a DescValue, because the cast fails for any other IDescValue. For the
      /// two maps, the name must parse as a member of the Exclude enum, and Enum.TryParse is
      /// case-sensitive here.
      /// </summary>
      internal static void SetFieldType(IDictionary<string, IDescValue> prms, NameCollection<NorneniaArchive.ArchDescVersion.NorneniaColumnInfo> tableinfo, Dictionary<ValidColumnNames.DocField.Exclude, DbType> doctypes, Dictionary<ValidColumnNames.ContField.Exclude, DbType> conttypes)
      {
        if (prms == null)
          return;
        DescValue descValue;
        NorneniaArchive.ArchDescVersion.NorneniaColumnInfo norneniaColumnInfo;
        foreach (IDescValue value in prms.Values)
        {
          descValue = (DescValue)value;
          if (descValue.Type == null)
          {
            if (descValue.Value != null)
            {
              // For example, a Value of 5 gives Type System.Int32, and no table or map lookup is
              // made.
              descValue.Type = descValue.Value.GetType();
              continue;
            }
            if (tableinfo.TryGetValue(descValue.Name, out norneniaColumnInfo))
            {
              descValue.Type = norneniaColumnInfo.ColumnType;
              continue;
            }
            if (doctypes != null)
            {
              ValidColumnNames.DocField.Exclude result;
              DbType result2;
              if (Enum.TryParse<ValidColumnNames.DocField.Exclude>(descValue.Name, out result) && doctypes.TryGetValue(result, out result2))
              {
                descValue.Type = DBAccess.TypeFromDBType(result2);
                continue;
              }
            }
            // Without a content map the search ends here for this value.
            if (conttypes == null)
              continue;
            if (Enum.TryParse<ValidColumnNames.ContField.Exclude>(descValue.Name, out ValidColumnNames.ContField.Exclude result3) && conttypes.TryGetValue(result3, out DbType result4))
            {
              descValue.Type = DBAccess.TypeFromDBType(result4);
            }
          }
        }
      }

      /// <summary>
      /// Two commands share the caller's connection and transaction. The first lists the table's
      /// column names from the catalog, and the second runs a schema-only select over those columns
      /// to read provider types. The returned map holds only columns whose upper-cased name equals
      /// a TField member name; all other columns are skipped.
      /// </summary>
      internal static Dictionary<TField, System.Data.DbType> GetColumnTypes<TField>(string table, NorneniaDBConnection c, IDbTransaction t)
      {
        log.InfoFormat("Start finding table column types of {0}", (object)table);
        Dictionary<TField, System.Data.DbType> dictionary = new Dictionary<TField, System.Data.DbType>();
        // Member names are compared with upper-cased column names, so a member not spelled in
        // upper case never matches.
        string[] names = Enum.GetNames(typeof(TField));
        using (NorneniaDBCommand norneniaDBCommand = c.CreateCommand(t))
        {
          using (NorneniaDBCommand norneniaDBCommand2 = c.CreateCommand(t))
          {
            string component;
            string component2;
            bool flag = DBAccess.SplitObjectName(table, out component, out component2);
            // A catalog query is set only for MSSQL and Oracle connections, and both parts of the
            // split name are upper-cased before being bound.
            if (c.IsMSSQL)
              norneniaDBCommand2.FormatCommandText("SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = {0, ASCII} AND TABLE_NAME = {1, ASCII}", new object[2]
              {
                norneniaDBCommand2.AddParameterIn("SCHEMA__0_", DbType.String, component.ToUpper()),
                norneniaDBCommand2.AddParameterIn("table_name", DbType.String, component2.ToUpper())
              });
            else if (c.IsOracle)
              norneniaDBCommand2.FormatCommandText("SELECT COLUMN_NAME FROM ALL_TAB_COLUMNS WHERE OWNER = {0, ASCII} AND TABLE_NAME = {1, ASCII}", new object[2]
              {
                norneniaDBCommand2.AddParameterIn("SCHEMA__0_", DbType.String, component.ToUpper()),
                norneniaDBCommand2.AddParameterIn("table_name", DbType.String, component2.ToUpper())
              });
            List<string> list = new List<string>();
            IDataReader dataReader = norneniaDBCommand2.ExecuteReader();
            try
            {
              while (dataReader.Read())
                list.Add(dataReader.GetString(0));
            }
            finally
            {
              if (dataReader != null)
                dataReader.Dispose();
            }
            object firstValue = null;
            // An empty catalog result is logged, and the schema query is still built and run.
            if (list.Count == 0)
            {
              log.InfoFormat("Empty set of columns of {0} table found!", (object)table);
              firstValue = DBNull.Value;
            }
            else
              firstValue = string.Join(",", (IEnumerable<string>)list);
            // For columns ID,NAME in table ARC.DOC, the text becomes "SELECT * FROM (SELECT
            // ID,NAME FROM ARC.DOC) SCHEMA_ONLY". SchemaOnly execution returns column metadata
            // without reading rows.
            norneniaDBCommand.CommandText = "SELECT * FROM (SELECT " + firstValue + " FROM ";
            norneniaDBCommand.CommandText = norneniaDBCommand.CommandText + table + ") SCHEMA_ONLY";
            IDataReader dataReader2 = norneniaDBCommand.ExecuteReader(CommandBehavior.SchemaOnly);
            try
            {
              DataTable schemaTable = dataReader2.GetSchemaTable();
              // Row j of the schema table is read as describing field j of the reader.
              for (int j = 0; j < dataReader2.FieldCount; j++)
              {
                string text = dataReader2.GetName(j).ToUpper();
                int num = Array.IndexOf(names, text);
                if (num >= 0)
                {
                  // The provider type code is read from the schema table's ProviderType entry
                  // of the same ordinal and mapped to a DbType by the command.
                  DbType dbType = norneniaDBCommand.DBTypeFromProvider(Convert.ToInt32(schemaTable.Rows[j]["ProviderType"]));
                  // Dictionary.Add throws ArgumentException if two result columns map to the same
                  // member.
                  dictionary.Add((TField)Enum.Parse(typeof(TField), names[num]), dbType);
                  string arg = dataReader2.GetFieldType(j).ToString();
                  log.InfoFormat("'{1}' column of '{0}' table is of '{2}' type (precision '{3}', provider dependent type '{4}')", new object[5]
                  {
                    table,
                    text,
                    arg,
                    dbType.ToString(),
                    arg
                  });
                }
              }
              log.InfoFormat("Finished finding table column types of {0}", (object)table);
              // Returning inside try still runs the finally block, which disposes the reader
              // before the using blocks dispose both commands.
              return dictionary;
            }
            finally
            {
              dataReader2.Dispose();
            }
          }
        }
      }

      /// <summary>
      /// Passes forServer as false, so the full column metadata is loaded for every table.
      /// </summary>
      internal static void PersistObject(NorneniaArchive aInfo, NorneniaDBConnection conn = null, IDbTransaction transaction = null)
      {
        PersistObject(aInfo, false, conn, transaction);
      }

      internal static void PersistObject(NorneniaArchive aInfo, bool forServer, NorneniaDBConnection conn = null, IDbTransaction transaction = null)
      {
        Dictionary<int, NorneniaArchive.ArchDescVersion> versions = aInfo.Versions;
        // The tickets flag is read once and applied to every table of every version.
        bool flag = aInfo.ticketsEnabled;
        // The current version info is passed to the logging context factory for each version.
        NorneniaArchive.ArchDescVersion archDescVersion = aInfo.VersionInf();
        // These excluded field names are passed to GetUsedColumns for the description and content
        // tables.
        string[] names = Enum.GetNames(typeof(ValidColumnNames.DocField.Exclude));
        string[] names2 = Enum.GetNames(typeof(ValidColumnNames.ContField.Exclude));
        foreach (NorneniaArchive.ArchDescVersion value in versions.Values)
        {
          DBConnectionLogger dBConnectionLogger = conn as DBConnectionLogger;
          // When no connection or a DBConnectionLogger is given, only the logging context is
          // created; otherwise only the plain DBContext is. Every later access picks whichever of
          // the two exists.
          bool flag2 = conn == null || dBConnectionLogger != null;
          using (DBContextLogger dBContextLogger = flag2 ? ArchiveDBContextFactory.GetDBContextLogger(dBConnectionLogger, transaction, false, value, archDescVersion) : null)
          {
            using (DBContext dBContext = flag2 ? null : ArchiveDBContextFactory.GetDBContext(conn, transaction, false, value))
            {
              // A script logger exists only on the logging path, so commit and failure calls are
              // null-conditional.
              using (ScriptLogger scriptLogger = dBContextLogger?.Connection.Factory.BeginScript(ScriptType.PersistObject))
              {
                try
                {
                  if (flag2)
                    PersistDBVersionInf(value, dBContextLogger);
                  else
                    PersistDBVersionInf(value, dBContext.Connection, dBContext.Transaction);
                  foreach (NorneniaArchive.ArchDescVersion.DescTable value2 in value.TableDescriptions.Values)
                  {
                    // The table names resolved for this table's archive date drive all the column
                    // reads that follow.
                    value2.LastArchDate = PersistObjLastArchDate(value, value2.ArchiveDateID, value2.TableName, dBContextLogger?.Connection ?? dBContext.Connection, flag2 ? dBContextLogger.Transaction : dBContext.Transaction);
                    // With forServer set, only LastArchDate is refreshed, and column maps, flags
                    // and lists keep their previous values.
                    if (!forServer)
                    {
                      List<string> array;
                      List<string> array3;
                      GetUsedColumns(value2.LastArchDate.Desc, dBContextLogger?.Connection ?? dBContext.Connection, flag2 ? dBContextLogger.Transaction : dBContext.Transaction, names, out value2.LastArchDateVersions, out value2.LastArchDateVersionsV, out array3);
                      // When GetUsedColumns reports NEED_DEFAULT_ARCHNUM, an integer column with
                      // that name is ensured on both the Desc and DescV tables. Existing Desc rows
                      // are set to 0 only when the call for the Desc table returns true.
                      if (array3.Contains("NEED_DEFAULT_ARCHNUM"))
                      {
                        // This branch uses whichever context connection is present.
                        NorneniaDBConnection needDefaultConn = dBContextLogger?.Connection ?? dBContext.Connection;
                        ColumnInfo columnInfo = needDefaultConn.GetColumnInfo("NEED_DEFAULT_ARCHNUM", SimpleDbType.Integer, 0, true);
                        bool flag3 = needDefaultConn.EnsureTableColum(null, value2.LastArchDate.Desc, columnInfo);
                        bool flag4 = needDefaultConn.EnsureTableColum(null, value2.LastArchDate.DescV, columnInfo);
                        if (flag3)
                        {
                          // The Desc name is used as stored, qualified or not.
                          string text = string.Format("UPDATE {0} SET NEED_DEFAULT_ARCHNUM = 0", value2.LastArchDate.Desc);
                          int num = needDefaultConn.ExecuteNonQuery(null, text);
                        }
                      }
                      // The description table's types are keyed by DocField.Exclude members, and
                      // the content and extension calls below follow the same pattern with their
                      // own enums.
                      value2.LastArchDateDocTypes = GetColumnTypes<ValidColumnNames.DocField.Exclude>(value2.LastArchDate.Desc, dBContextLogger?.Connection ?? dBContext.Connection, flag2 ? dBContextLogger.Transaction : dBContext.Transaction);
                      GetUsedColumns(value2.LastArchDate.Cont, dBContextLogger?.Connection ?? dBContext.Connection, flag2 ? dBContextLogger.Transaction : dBContext.Transaction, names2, out value2.LastArchDateContVersions, out value2.LastArchDateContVersionsV, out array);
                      value2.LastArchDateContTypes = GetColumnTypes<ValidColumnNames.ContField.Exclude>(value2.LastArchDate.Cont, dBContextLogger?.Connection ?? dBContext.Connection, flag2 ? dBContextLogger.Transaction : dBContext.Transaction);
                      value2.LastArchDateExtTypes = GetColumnTypes<ValidColumnNames.ExtensionField.Exclude>(value2.LastArchDate.Ext, dBContextLogger?.Connection ?? dBContext.Connection, flag2 ? dBContextLogger.Transaction : dBContext.Transaction);
                      // Hybrid store needs HSFILEID in both the content and the extension type
                      // maps.
                      value2.HybridStoreEnabled = value2.LastArchDateContTypes.ContainsKey(ValidColumnNames.ContField.Exclude.HSFILEID) && value2.LastArchDateExtTypes.ContainsKey(ValidColumnNames.ExtensionField.Exclude.HSFILEID);
                      // The split and gzip flags depend only on the content table's used-column
                      // names.
                      value2.AttachmentSplitEnabled = value2.LastArchDateContVersions.ContainsKey("ARCHIVEDATEID");
                      value2.AttachmentGZip = value2.LastArchDateContVersions.ContainsKey("COMPRESSED");
                      StringBuilder stringBuilder = new StringBuilder();
                      StringBuilder stringBuilder2 = new StringBuilder();
                      // HSFILEID starts the extra content column list; it and every later column
                      // are appended after a leading comma, so the list itself begins with a comma.
                      if (value2.HybridStoreEnabled)
                      {
                        stringBuilder2.Append(",HSFILEID");
                      }
                      // Used columns A and B give ",A,B". Appended to query names X,Y this yields
                      // "X,Y,A,B", and with no used columns the list is just the query names.
                      foreach (NorneniaArchive.ArchDescVersion.NorneniaColumnInfo value3 in value2.LastArchDateVersions.Values)
                        stringBuilder.Append(",").Append(value3.ColumnName);
                      foreach (NorneniaArchive.ArchDescVersion.NorneniaColumnInfo value4 in value2.LastArchDateContVersions.Values)
                        stringBuilder2.Append(",").Append(value4.ColumnName);
                      value2.CastForeignProps = (string.Join(",", Enum.GetNames(typeof(ValidColumnNames.DocField.Query))) + stringBuilder);
                      value2.CastForeignCProps = (string.Join(",", Enum.GetNames(typeof(ValidColumnNames.ContField.Query))) + stringBuilder2);
                      value2.CastForeignEProps = string.Join(",", Enum.GetNames(typeof(ValidColumnNames.ExtensionField.Query)));
                      // Replace removes every "ARCHIVEDATEID," substring. For
                      // "ARCHIVEDATEID,ARCID" this gives "ARCID", but a trailing ARCHIVEDATEID
                      // with no comma after it stays.
                      value2.JoinStr = value2.CastForeignEProps.Replace("ARCHIVEDATEID,", "");
                      // Suffixes are appended in the order appendix, hybrid store, then tickets,
                      // which fixes the column order in JoinStr and CastForeignEProps.
                      if (value2.AppendixEnabled)
                      {
                        value2.JoinStr += ",LASTAPPENDIX";
                        value2.CastForeignEProps += ",LASTAPPENDIX";
                      }
                      if (value2.HybridStoreEnabled)
                      {
                        value2.JoinStr += ",HSFILEID";
                        value2.CastForeignEProps += ",HSFILEID";
                      }
                      if (flag)
                      {
                        log.InfoFormat("PersistObject in desc version \"{0}\" found ticketsEnabled flag of \"{1}\" description table.", value.DescVersion, value2.TableName);
                        value2.JoinStr += ",TEXTHIT";
                        value2.CastForeignEProps += ",TEXTHIT";
                        if (value2.LastArchDateContVersions.ContainsKey("LASTAPPENDIX"))
                        {
                          value2.JoinStr += ",LASTAPPENDIX";
                          value2.CastForeignEProps += ",LASTAPPENDIX";
                        }
                        // TEXTHIT is appended to the content list text explicitly, because that
                        // list was built before TEXTHIT enters the content map. The Add on the
                        // next line throws if the map already holds TEXTHIT.
                        value2.CastForeignCProps += ",TEXTHIT";
                        value2.LastArchDateContVersions.Add("TEXTHIT", new NorneniaArchive.ArchDescVersion.NorneniaColumnInfo("TEXTHIT", typeof(int), DbType.Int32));
                      }
                    }
                  }
                  // Each version's script is committed on its own before the loop moves to the
                  // next version.
                  scriptLogger?.CommitScript(null);
                  continue;
                }
                catch (Exception ex)
                {
                  // A failure marks this version's script as failed and rethrows, so later
                  // versions are not processed, while scripts of earlier versions stay committed.
                  scriptLogger?.SetAsFailed(ex.ToString());
                  throw;
                }
              }
            }
          }
        }
      }

      /// <summary>
      /// Looks up the name of the table-version table for ArchiveDateID in ArcDateVersion, then
      /// reads the first row of that table as the seven table names. A null scalar, a missing row
      /// or any exception inside the try falls back to SetToDefault with the table name. Only the
      /// context and command creation outside the try can throw to the caller.
      /// </summary>
      internal static TableNames PersistObjLastArchDate(NorneniaArchive.ArchDescVersion ver, short ArchiveDateID, string tablename, NorneniaDBConnection conn = null, IDbTransaction transaction = null)
      {
        log.InfoFormat("PersistObject call: ARCHDATEVERSION: {0}, ArchiveDateId: {1}", (object)ver.DescVersion, (object)tablename);
        TableNames result = new TableNames();
        using (DBContext dBContext = ArchiveDBContextFactory.GetDBContext(conn, transaction, false, ver))
        {
          using (NorneniaDBCommand norneniaDBCommand = dBContext.Connection.CreateCommand(dBContext.Transaction))
          {
            string arg = string.Format("Table names of description version {0}, table {1}, archive date {2}", ver, tablename, ArchiveDateID);
            try
            {
              // One parameter object serves both queries, and BuildParamName supplies the
              // provider's marker for the same name in the text and the parameter.
              IDbDataParameter dbDataParameter = norneniaDBCommand.CreateParameter(norneniaDBCommand.BuildParamName("ARCDATEVERSION"), DbType.Int32, ParameterDirection.Input, ArchiveDateID);
              norneniaDBCommand.CommandText = string.Format("SELECT AADTABLEVERSION FROM {0} WHERE ARCDATETABLEID = {1}", ver.ArcDateVersion, norneniaDBCommand.BuildParamName("ARCDATEVERSION"));
              norneniaDBCommand.AddParameter(dbDataParameter);
              object obj = norneniaDBCommand.ExecuteScalar();
              if (obj == null)
              {
                log.Info(arg + " returns null.");
                result.SetToDefault(tablename, ver.ArcDateVersion);
              }
              else
              {
                // The scalar names a table and is inserted directly into the second query's text.
                string value = obj.ToString();
                norneniaDBCommand.CommandText = string.Format("SELECT * FROM {0} WHERE ARCDATETABLEID = {1}", value, norneniaDBCommand.BuildParamName("ARCDATEVERSION"));
                // The value is assigned again before the second execution, which reuses the same
                // parameter.
                dbDataParameter.Value = ArchiveDateID;
                IDataReader dataReader = norneniaDBCommand.ExecuteReader(CommandBehavior.SingleResult);
                try
                {
                  if (dataReader.Read())
                  {
                    // Columns are read by position 0 to 6. A non-string or null column makes
                    // GetString throw, which leads to the catch block and its defaults.
                    result.Desc = dataReader.GetString(0);
                    result.Cont = dataReader.GetString(1);
                    result.Ext = dataReader.GetString(2);
                    result.DescV = dataReader.GetString(3);
                    result.ContV = dataReader.GetString(4);
                    result.ExtV = dataReader.GetString(5);
                    result.Info = dataReader.GetString(6);
                  }
                  else
                  {
                    log.Info(arg);
                    result.SetToDefault(tablename, ver.ArcDateVersion);
                  }
                }
                finally
                {
                  if (dataReader != null)
                    dataReader.Dispose();
                }
              }
            }
            catch (Exception ex)
            {
              // The exception is logged at info level and not rethrown, so the caller always
              // receives a TableNames object.
              log.Info(arg, ex);
              result.SetToDefault(tablename, ver.ArcDateVersion);
            }
          }
        }
        return result;
      }
    }
  }
}
