/*
 * Pulls index changes from SAP for archived documents and writes them back into the archive. The
 * constructor picks the repositories that have an index-update function. UpdateIndexFromSap
 * connects once and runs UpdateIndexFromRepository for each of them, which works in rounds. Each
 * round claims rows by raising SAPIDXUPDATE by 100, reads the claimed SAPDOCIDs, asks SAP over RFC
 * for their updates, applies each answer, marks failures and releases the rest. The all, warnings
 * and errors counters are shared by these methods and reset for each repository, so the public
 * properties report on the last repository processed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using log4net.Config;
using BriveVan.ContentServer;
using Nornenia.Archive;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System.Data;
using System.Globalization;
using Nornenia.Config;
using Nornenia;

namespace BriveVan.IdxUpdate
{
   public class SapIdxUpdate
   {
      #region private attributes

      private string repository;
      private string configFile;

      private NorneniaConfigLoader<ArchiveLinkSection> configLoader;
      private ArchiveLinkSection configSection;
      /// <summary>
      /// Created from the same config file; UpdateIndexFromSap takes its single archive connection
      /// from it.
      /// </summary>
      private readonly NorneniaClient norneniaClient;

      /// <summary>Number of updated documents</summary>
      private int all;
      /// <summary>Number of warning updated documents</summary>
      private int warnings;
      /// <summary>Number of error updated documents</summary>
      private int errors;
      #endregion

      #region public properties

      /// <summary>The number of documents that were updated successfully</summary>
      public int Successfull
      {
         get
         {
            // Warnings and errors are both also counted in all, so the difference is the
            // successful count; e.g. all 10, warnings 2, errors 1 gives 7.
            return (all - (warnings + errors));
         }
      }

      /// <summary>The number of documents that were updated with a warning</summary>
      public int Warnings
      {
         get
         {
            return warnings;
         }
      }

      /// <summary>The number of documents that had a error during updating</summary>
      public int Errors
      {
         get
         {
            return errors;
         }
      }

      /// <summary>
      /// Filled only by the constructor; both of its paths either add at least one entry or throw,
      /// so the list is never empty once the object exists.
      /// </summary>
      private List<BriveVan.ContentServer.RepositoryDetail> idxUpdateRepositories = new List<BriveVan.ContentServer.RepositoryDetail>();
      #endregion

      /// <summary>
      /// An empty or null repository selects every configured repository with an IdxUpdateFunction
      /// and throws if there is none; a named repository must define one, or the constructor
      /// throws.
      /// </summary>
      public SapIdxUpdate(string repository, string configFile)
      {
         this.repository = repository;
         this.configFile = configFile;
         configLoader = new NorneniaConfigLoader<ArchiveLinkSection>();
         configSection = configLoader.LoadAndWatch(configFile);
         norneniaClient = new NorneniaClient(configFile);

         if (string.IsNullOrEmpty(repository))
         {
            foreach (ArchiveLinkSection.Repository repo in configSection.Repositories)
            {
               if (!string.IsNullOrEmpty(repo.IdxUpdateFunction))
                  idxUpdateRepositories.Add(new BriveVan.ContentServer.RepositoryDetail(configSection, repo));
            }
            if (idxUpdateRepositories.Count == 0)
               throw new Exception("There no repositories defined for index update!");
         }
         else
         {
            ArchiveLinkSection.Repository repo = configSection.Repositories.GetRepository(repository);
            if (string.IsNullOrEmpty(repo.IdxUpdateFunction))
               throw new Exception(string.Format("The repository {0} has no definition for index update!", repository));
            idxUpdateRepositories.Add(new BriveVan.ContentServer.RepositoryDetail(configSection, repo));
         }
      }

      /// <summary>
      /// Repositories run in list order; the first one that throws is logged and rethrown wrapped
      /// with its name, so later repositories are not processed in that call.
      /// </summary>
      public void UpdateIndexFromSap()
      {
         INorneniaArchive paa = norneniaClient.Connect();

         foreach (BriveVan.ContentServer.RepositoryDetail contRep in idxUpdateRepositories)
         {
            try
            {
               using (NorneniaStopWatch.NorneniaStopWatch psw = NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateIndexFromSap", contRep.Name))
                  UpdateIndexFromRepository(paa, contRep);
            }
            catch (Exception ex)
            {
               string msg = string.Format("Error getting the index updates for repository '{0}'. {1}", contRep, ex.Message);
               log.Error(msg, ex);
               throw new Exception(msg, ex);
            }
         }
      }

      private void UpdateIndexFromRepository(INorneniaArchive paa, BriveVan.ContentServer.RepositoryDetail contRep)
      {
         // Resolved once from the repository's archive and unit; it is spliced into every SQL text
         // built below.
         string tableName = paa.GetTableName(contRep.ArchId, contRep.UnitId).Desc;
         all = 0;
         warnings = 0;
         errors = 0;
         // IdxUpdateBulkSize caps both how many rows one round claims and how many SAPDOCIDs one
         // RFC call receives.
         int rowCount = contRep.IdxUpdateBulkSize;

         using (NorneniaDBConnection dbConnect = paa.GetDbConnection(contRep.ArchId))
         using (NorneniaDBCommand dbCommRet = dbConnect.CreateCommand())
         using (NorneniaDBCommandBuilder.Update updErr = dbConnect.CreateUpdate(null, tableName))
         using (NorneniaDBCommandBuilder.Update updOk = dbConnect.CreateUpdate(null, tableName))
         using (NorneniaDBCommandBuilder.Update dbUpdSel = dbConnect.CreateUpdate(null, tableName))
         using (NorneniaDBCommand dbCommAll = dbConnect.CreateCommand())
         {

            // Failure marker: subtracting 99 from a claimed value v+100 leaves v+1, so each failed
            // try raises the retry count by one. A row starting at 0 is tried at 0 through 9 and
            // ends at 10, outside the claim range of dbCommAll. Execute is only called after
            // SetParamValue sets SAPDOCID for the document at hand.
            updErr.AddConditionEqual("SAPDOCID", DbType.AnsiString, "1234567890123456789012345678901234567890", 50);
            updErr.AddSetString("SAPIDXUPDATE = SAPIDXUPDATE - " + 99.ToString());
            updErr.Prepare();

            // Sets a row back to 0, which is inside the claim range, so a later round can pick it
            // up again.
            updOk.AddConditionEqual("SAPDOCID", DbType.AnsiString, "1234567890123456789012345678901234567890", 50);
            updOk.AddSetString("SAPIDXUPDATE = 0");
            updOk.Prepare();

            // Runs last in each round. It releases all rows of this repository still at 100 or
            // above. Rows already changed to 0, to a lower count, or by UpdateIdxUpdate are not touched.
            dbUpdSel.AddConditionString("SAPIDXUPDATE >= " + 100.ToString());
            dbUpdSel.AddSet("SAPIDXUPDATE", DbType.Int32, DBNull.Value);
            dbUpdSel.AddConditionEqual("SAPREPOSITORY", DbType.AnsiString, contRep.Name, 2);
            dbUpdSel.Prepare();

            // Reads every row of this repository at 100 or above, not only those claimed this
            // round, so rows left claimed by an earlier round or run whose second transaction did
            // not commit are read again.
            dbCommRet.CommandText = string.Format("SELECT SAPDOCID FROM {0} WHERE SAPIDXUPDATE >= {1} AND SAPREPOSITORY = {2}",
               tableName, 100.ToString(), dbCommRet.AddParameterIn("SAPREPOSITORY", DbType.AnsiString, contRep.Name));

            // Claim step: adds 100 to rows in retry range 0..9 of this repository whose DOCID
            // sorts below the cutoff string, the current time minus IdxUpdateSkipHours as
            // yyyyMMddHH plus Z; e.g. with 2 skip hours at hour 14 the cutoff ends in 12Z. The row
            // limit comes from SET ROWCOUNT around the statement for DatabaseType.Sql and from a
            // ROWNUM bound otherwise.
            dbCommAll.CommandText = string.Format("{0} UPDATE {1} SET SAPIDXUPDATE = SAPIDXUPDATE + {2} WHERE SAPIDXUPDATE BETWEEN 0 AND 9 AND DOCID < '{3}' AND SAPREPOSITORY = {4} {5}{6}",
               AddSqlLimitSqlBegin(dbCommAll, rowCount),
               tableName, 100.ToString(), DateTime.Now.AddHours(-contRep.IdxUpdateSkipHours).ToString("yyyyMMddHH") + "Z",
               dbCommAll.AddParameterIn("SAPREPOSITORY", DbType.AnsiString, contRep.Name),
               AddSqlLimitOra(dbCommAll, rowCount, false),
               AddSqlLimitSqlEnd(dbCommAll, 0));

            Rfc rfc;
            // Uses the server and system number when SapMsHost is empty, otherwise the
            // message-server host, service, system id and group.
            if (string.IsNullOrEmpty(contRep.SapMsHost))
            {
               log.InfoFormat("Logon with sapServer {0}, sapSysNr {1}", contRep.SapServer, contRep.SapSysNr);
               rfc = new Rfc(contRep.SapServer, contRep.SapSysNr, contRep.SapClient, contRep.SapUser, contRep.SapPass, contRep.SapLang, contRep.SapRouter, contRep.SapTrace);
            }
            else
            {
               log.InfoFormat("Logon with sapMsHost {0}, sapMsServ {1}, sapSysId {2}, sapGroup {3}",
                  contRep.SapMsHost, contRep.SapMsServ, contRep.SapSysId, contRep.SapGroup);
               rfc = new Rfc(contRep.SapMsHost, contRep.SapMsServ, contRep.SapSysId, contRep.SapGroup, contRep.SapClient, contRep.SapUser, contRep.SapPass, contRep.SapLang, contRep.SapRouter, contRep.SapTrace);
            }

            IDictionary<string, SapIndexUpdate> updates = new Dictionary<string, SapIndexUpdate>();
            List<string> docIds = new List<string>(rowCount);
            // Successful total at the start of the round; the loop condition compares against it
            // to see whether this round added any success.
            int count = 0;
            do
            {
               updates.Clear();
               count = all - (warnings + errors);
               docIds.Clear();
               // First transaction: the claim and the read are committed on their own, so the
               // claims persist even if the later RFC or archive work fails.
               using (IDbTransaction trans = dbConnect.BeginTransaction())
               using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateIndexFromRepository(UpdateSelectDb)", contRep.Name, rowCount))
               {
                  dbCommAll.Transaction = trans;
                  dbCommRet.Transaction = trans;
                  dbCommAll.ExecuteNonQuery();
                  using (IDataReader dr = dbCommRet.ExecuteReader())
                  {
                     // Stops at rowCount SAPDOCIDs even when more rows are at 100 or above.
                     while (dr.Read() && docIds.Count < rowCount)
                     {
                        string dId = dr.GetString(0);
                        int lastSep = dId.LastIndexOf('|');
                        // Ids whose last '|' is followed by at most four characters are skipped,
                        // such as the copies named docid|1 made below; e.g. ABC|12 has length 6
                        // and '|' at 3, and 6-3=3 is not above 5. Skipped rows stay claimed;
                        // dbUpdSel clears them only in a round that also has ids to send.
                        if (lastSep == -1 || dId.Length - lastSep > 5)
                        {
                           docIds.Add(dId);
                        }
                        else
                        {
                           if (log.IsDebugEnabled)
                              log.DebugFormat("UpdateIndexFromRepository {0} -> skip document {1}", contRep.Name, dId);
                        }
                     }
                  }
                  trans.Commit();
               }
               // With no ids this round does nothing more, and the loop condition below ends the
               // method.
               if (docIds.Count > 0)
               {
                  using (IDbTransaction trans = dbConnect.BeginTransaction())
                  using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateIndexFromRepository(UpdateDb)", contRep.Name, rowCount))
                  {
                     dbUpdSel.Transaction = trans;
                     updOk.Transaction = trans;
                     updErr.Transaction = trans;

                     using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateIndexFromRepository(RFC)", contRep.Name, updates.Count))
                     {
                        if (log.IsDebugEnabled)
                           log.Debug("UpdateIndexFromRepository " + contRep.Name + " -> Function: '" + contRep.IdxUpdateFunction + "', DOCIDs: '" + string.Join(";", docIds) + "'");
                        // The answer is keyed by SAPDOCID; ids missing from it are treated further
                        // down as not found in SAP.
                        updates = rfc.GetIndexUpdate(contRep.IdxUpdateFunction, contRep.Name, docIds);
                     }
                     // One reusable search descriptor; its value is replaced for each document
                     // before RetrieveByDesc.
                     DescValue[] descs = new DescValue[] { new DescValue("SAPDOCID", typeof(string)) };
                     foreach (SapIndexUpdate siu in updates.Values)
                     {
                        all++;
                        if (log.IsDebugEnabled)
                           log.DebugFormat("UpdateIndexFromRepository {0} -> Doc {1}: {2}", contRep.Name, all, siu.ToString());
                        descs[0].Value = siu.docid;
                        IDocument retDoc = paa.RetrieveByDesc(contRep.ArchId, contRep.UnitId, descs);
                        // A checked-out document counts as a warning and is reset to 0, so a later
                        // round will claim it again.
                        if (retDoc.CheckOutStatus == CheckOutStatus.CheckOut)
                        {
                           warnings++;
                           log.WarnFormat("The document {0} is checked out!", descs);
                           updOk.SetParamValue("SAPDOCID", descs[0].Value);
                           updOk.Execute();
                        }
                        else if (siu.info.Count > 0 && siu.info[0].valName == "SAPIDXUPDATE")
                        {
                           // SAP reports an error by sending SAPIDXUPDATE as the first field; its
                           // value becomes the row's new SAPIDXUPDATE through UpdateIdxUpdate.
                           errors++;
                           log.ErrorFormat("The document {0} generated an error, 'SAPIDXUPDATE' will be set to {1}!", siu.docid, siu.info[0].value);
                           UpdateIdxUpdate(paa, contRep, tableName, siu.docid, siu.info[0]);
                        }
                        else
                        {
                           string outDoc;
                           // Old copies matching docid|% must all be deletable before the main
                           // document is changed; if any is checked out nothing is deleted and the
                           // row goes back to 0 as a warning.
                           if (!DeleteDocuments(paa, contRep, siu.docid + "|%", out outDoc))
                           {
                              warnings++;
                              log.WarnFormat("The document {0} is checked out!", outDoc);
                              updOk.SetParamValue("SAPDOCID", descs[0].Value);
                              updOk.Execute();
                           }
                           else
                           {
                              // Field changes are made while AutoCheckOut holds the document, then
                              // stored by Shelve for a shelved version or by Archive otherwise.
                              using (AutoCheckOut acok = new AutoCheckOut(retDoc.Eid, retDoc, paa))
                              {
                                 foreach (SapIndexInfo info in siu.info)
                                 {
                                    log.InfoFormat("The document {0} will be updated => '{1}' = '{2}'!", siu.docid, info.valName, info.value);
                                    retDoc.UserProps[info.valName].Value = ConvertToObject(info);
                                 }

                                 if (retDoc.IsShelvedVersion)
                                    paa.Shelve(retDoc);
                                 else
                                    paa.Archive(retDoc);
                              }
                              // Each position in SAP's answer becomes a new copy named docid|1,
                              // docid|2 and so on, in the order of siu.positions.Values, carrying
                              // that position's fields. Its SAPIDXUPDATE is null, which is outside
                              // the claim range 0..9, so the claim step never picks it up.
                              int pos = 0;
                              // copy new documents
                              foreach (List<SapIndexInfo> infos in siu.positions.Values)
                              {
                                 pos++;
                                 List<DescValue> copyDescs = new List<DescValue>();
                                 copyDescs.Add(new DescValue("SAPDOCID", siu.docid + "|" + pos.ToString()));
                                 copyDescs.Add(new DescValue("SAPIDXUPDATE", DBNull.Value, typeof(int)));
                                 foreach (SapIndexInfo info in infos)
                                 {
                                    log.InfoFormat("The document {0} will be copied => '{1}' = '{2}'!", siu.docid, info.valName, info.value);
                                    copyDescs.Add(new DescValue(info.valName, ConvertToObject(info)));
                                 }
                                 paa.CopyDocument(retDoc.Eid, retDoc.Archive, retDoc.ArchiveUnit, copyDescs, new DocumentArchiveOptions() { ExplicitRetentionTimeMonths = 0 });
                              }
                           }
                        }
                     }
                     // Ids sent but absent from SAP's answer are counted in both all and warnings
                     // and get the minus-99 marker.
                     using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateIndexFromRepository(RemoveBad)", contRep.Name))
                     {
                        foreach (string docId in docIds)
                        {
                           if (!updates.ContainsKey(docId))
                           {
                              warnings++;
                              all++;
                              log.WarnFormat("The document {0} was not found in SAP!", docId);
                              updErr.SetParamValue("SAPDOCID", docId);
                              updErr.Execute();
                           }
                        }
                     }
                     // updOk, updErr and dbUpdSel commit together; if the round throws before
                     // here, these row changes are rolled back and the rows stay at 100 or above
                     // for dbCommRet to read again.
                     dbUpdSel.Execute();
                     trans.Commit();
                  }
               }
            }
            while (docIds.Count > 0 && (all - (warnings + errors) - count) > 0);
         }

         if (log.IsInfoEnabled)
         {
            log.InfoFormat("Indexexports sent to {0}, success={1}, warning={2}, error={3}",
               contRep.Name, all - (warnings + errors), warnings, errors);
         }

      }

      /// <summary>
      /// Searches with a LIKE pattern. If any match is checked out, it returns false with that
      /// match's SAPDOCID in sapDocId and deletes nothing. Otherwise it deletes every match through
      /// ArchiveLink and returns true, also when nothing matched, leaving sapDocId null.
      /// </summary>
      private static bool DeleteDocuments(INorneniaArchive paa, BriveVan.ContentServer.RepositoryDetail contRep, string findOld, out string sapDocId)
      {
         sapDocId = null;
         // Check if there is some shelved version -> than do not archive and log error
         SearchParam sp = new SearchParam("SAPDOCID", false, SearchOperator.IsLike, findOld);
         bool maxReached;
         IList<IDocument> oldDocs = paa.SearchDocumentsAll(contRep.ArchId, contRep.UnitId, new SearchParam[] { sp }, 0, out maxReached);
         foreach (IDocument olDoc in oldDocs)
         {
            if (olDoc.CheckOutStatus == CheckOutStatus.CheckOut)
            {
               sapDocId = olDoc.GetUserValue<string>("SAPDOCID", findOld);
               return false;
            }
         }
         // Delete all found documents -> Later will insert new rows
         foreach (IDocument olDoc in oldDocs)
            ArchiveLink.DeleteDocument(paa, contRep, olDoc.Eid);

         return true;
      }

      /// <summary>
      /// Null or empty values become DBNull whatever the type. DATE must be exactly yyyyMMdd, and
      /// NUMBER is read with the invariant culture, so 1,234.50 becomes 1234.50m. A parse failure
      /// throws, and so does any other valType.
      /// </summary>
      private object ConvertToObject(SapIndexInfo info)
      {
         if (string.IsNullOrEmpty(info.value))
            return DBNull.Value;
         if (info.valType == "STRING")
            return info.value;
         else if (info.valType == "DATE")
            return DateTime.ParseExact(info.value, "yyyyMMdd", null);
         else if (info.valType == "NUMBER")
            return decimal.Parse(info.value, System.Globalization.NumberStyles.Number, NumberFormatInfo.InvariantInfo);
         else
            throw new ArgumentException("The type '" + info.valType + "' is not known", "SapIndexInfo info");
      }

      /// <summary>
      /// Opens its own connection and command rather than using the round's transaction objects; a
      /// value that is not an integer makes Convert.ToInt32 throw.
      /// </summary>
      private static void UpdateIdxUpdate(INorneniaArchive paa, BriveVan.ContentServer.RepositoryDetail contRep, string tableName, string docid, SapIndexInfo idx)
      {
         using (NorneniaDBConnection dbConnect = paa.GetDbConnection(contRep.ArchId))
         using (NorneniaDBCommand dbComm = dbConnect.CreateCommand())
         {
            dbComm.CommandText = string.Format("UPDATE {0} SET SAPIDXUPDATE = {1} WHERE  SAPDOCID = {2}", tableName,
               dbComm.AddParameterIn("SAPIDXUPDATE", DbType.Int32, Convert.ToInt32(idx.value)),
               dbComm.AddParameterIn("SAPDOCID", DbType.AnsiString, docid));
            dbComm.ExecuteNonQuery();
         }
      }

      /// <summary>
      /// For DatabaseType.Sql, SET ROWCOUNT limits the statement that follows; other database types
      /// get an empty prefix.
      /// </summary>
      private string AddSqlLimitSqlBegin(NorneniaDBCommand dbComm, int rowCount)
      {
         if (dbComm.TypeOfDb == DatabaseType.Sql)
            return "SET ROWCOUNT " + rowCount.ToString() + ";";
         return string.Empty;
      }


      /// <summary>
      /// Called with 0, which lifts the row limit again after the statement on the same command.
      /// </summary>
      private string AddSqlLimitSqlEnd(NorneniaDBCommand dbComm, int rowCount)
      {
         if (dbComm.TypeOfDb == DatabaseType.Sql)
            return "; SET ROWCOUNT " + rowCount.ToString() + ";";
         return string.Empty;
      }

      /// <summary>
      /// For other database types, adds a ROWNUM bound whose limit is passed as a parameter; with
      /// addAND false, as in this file, no condition follows the bound.
      /// </summary>
      private string AddSqlLimitOra(NorneniaDBCommand dbComm, int rowCount, bool addAND)
      {
         if (dbComm.TypeOfDb == DatabaseType.Sql)
            return string.Empty;
         string ret = string.Format("AND ROWNUM <= {0}{1} ", dbComm.AddParameterIn("LIMIT_ROWS", DbType.Int32, rowCount), addAND ? " AND " : "");
         return ret;
      }

      /// <summary>The Logger.</summary>
      private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>The Logger.</summary>
      private static readonly NorneniaStopWatch.SwLog pswLog = new NorneniaStopWatch.SwLog(MethodBase.GetCurrentMethod().DeclaringType);
   }
}
