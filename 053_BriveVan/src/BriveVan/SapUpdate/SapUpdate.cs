/*
 * Sends archive field values to SAP over RFC for rows flagged in the database. The constructor
 * configures log4net from the config file when one is given and picks the repositories with a
 * SapFunctionModule; SendToSap connects once and runs SendToRepository for each of them. Each
 * round, inside one transaction, claims up to SapBulkSize rows by moving SAPFMUPDATE from 0 to 5,
 * then reads and sends them. It then releases all claimed rows to null and marks the ones SAP
 * rejected with 1. The counters are reset per repository, so the properties describe the last
 * repository; warnings stays 0 in this class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using log4net.Config;
using SapRepo = BriveVan.ContentServer.ArchiveLinkSection.Repository;
using System.IO;
using BriveVan.ContentServer;
using Nornenia.Archive;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System.Data;
using Nornenia.Config;
using Nornenia;

namespace BriveVan.SapUpdate
{
   public class SapUpdate
   {
      #region private attributes

      private string repository;
      private string configFile;

      private NorneniaConfigLoader<ArchiveLinkSection> configLoader;
      private ArchiveLinkSection configSection;
      private readonly NorneniaClient norneniaClient;

      /// <summary>Number of updated documents</summary>
      private int all;
      /// <summary>Number of warning updated documents</summary>
      private int warnings;
      /// <summary>Number of error updated documents</summary>
      private int errors;
      #endregion

      /// <summary>
      /// Works out to all minus errors, since warnings is never raised here.
      /// </summary>
      public int Successfull
      {
         get
         {
            return (all - (warnings + errors));
         }
      }

      public int Warnings
      {
         get
         {
            return warnings;
         }
      }

      public int Errors
      {
         get
         {
            return errors;
         }
      }

      /// <summary>
      /// Filled by the constructor; both of its paths add at least one entry or throw.
      /// </summary>
      private List<BriveVan.ContentServer.RepositoryDetail> updateRepositories = new List<BriveVan.ContentServer.RepositoryDetail>();


      /// <summary>
      /// log4net is configured from the same file before anything is logged. An empty repository
      /// selects all repositories with a SapFunctionModule and throws if there is none; a named one
      /// must define it, or the constructor throws.
      /// </summary>
      public SapUpdate(string repository, string configFile)
      {
         if (!string.IsNullOrEmpty(configFile))
            XmlConfigurator.Configure(new FileInfo(configFile));
         this.repository = repository;
         this.configFile = configFile;
         configLoader = new NorneniaConfigLoader<ArchiveLinkSection>();
         configSection = configLoader.LoadAndWatch(configFile);
         norneniaClient = new NorneniaClient(configFile);

         if (string.IsNullOrEmpty(repository))
         {
            foreach (SapRepo repo in configSection.Repositories)
            {
               if (!string.IsNullOrEmpty(repo.SapFunctionModule))
                  updateRepositories.Add(new BriveVan.ContentServer.RepositoryDetail(configSection, repo));
            }
            if (updateRepositories.Count == 0)
               throw new Exception("There are no update repositories defined!");
         }
         else
         {
            SapRepo repo = configSection.Repositories.GetRepository(repository);
            if (string.IsNullOrEmpty(repo.SapFunctionModule))
               throw new Exception(string.Format("The repository {0} is not defined for update!", repository));
            updateRepositories.Add(new BriveVan.ContentServer.RepositoryDetail(configSection, repo));
         }
      }

      /// <summary>
      /// Repositories run in list order; the first one that throws is logged and rethrown wrapped,
      /// so later ones are not processed in that call.
      /// </summary>
      public void SendToSap()
      {
         INorneniaArchive paa = norneniaClient.Connect();

         foreach (BriveVan.ContentServer.RepositoryDetail contRep in updateRepositories)
         {
            try
            {
               using (NorneniaStopWatch.NorneniaStopWatch psw = NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "SendToRepository", contRep.Name))
                  SendToRepository(paa, contRep);
            }
            catch (Exception ex)
            {
               string msg = string.Format("Error sending updates of the repository '{0}'. {1}", contRep, ex.Message);
               log.Error(msg, ex);
               throw new Exception(msg, ex);
            }
         }
      }

      private void SendToRepository(INorneniaArchive paa, BriveVan.ContentServer.RepositoryDetail contRep)
      {
         string tableName = paa.GetTableName(contRep.ArchId, contRep.UnitId).Desc;
         all = 0;
         warnings = 0;
         errors = 0;
         // SapBulkSize limits how many rows one round claims and sends.
         int rowCount = contRep.SapBulkSize;

         using (NorneniaDBConnection dbConnect = paa.GetDbConnection(contRep.ArchId))
         {
            // Reads SapSelectFields for the claimed rows; its arguments pair SAPFMUPDATE with 5
            // and SAPREPOSITORY with the repository name, matching the claim state set by
            // dbCommAll.
            using (NorneniaDBCommand dbCommSel = dbConnect.CreateSelect(null, -1, contRep.SapSelectFields, tableName,
               "SAPFMUPDATE", 5, "SAPREPOSITORY", contRep.Name))
            using (NorneniaDBCommandBuilder.Update updErr = dbConnect.CreateUpdate(null, tableName))
            using (NorneniaDBCommandBuilder.Update updOk = dbConnect.CreateUpdate(null, tableName))
            using (NorneniaDBCommand dbCommAll = dbConnect.CreateCommand())
            {
               // A rejected row gets 1; the claim only takes rows at 0, so such a row is not sent
               // again.
               updErr.AddConditionEqual("SAPDOCID", DbType.AnsiString, "1234567890123456789012345678901234567890", 50);
               updErr.AddSet("SAPFMUPDATE", DbType.Int32, 1);
               updErr.Prepare();

               // Releases every row of this repository in claim state 5, including rows marked 1
               // afterwards within the same transaction. Marking errors only after this update
               // keeps them at 1.
               updOk.AddConditionString("SAPFMUPDATE = " + 5.ToString());
               updOk.AddSet("SAPFMUPDATE", DbType.Int32, DBNull.Value);
               updOk.AddConditionEqual("SAPREPOSITORY", DbType.AnsiString, contRep.Name, 2);
               updOk.Prepare();

               // Claim step: moves up to rowCount rows of this repository from 0 to 5, limited by
               // SET ROWCOUNT for DatabaseType.Sql and by ROWNUM otherwise.
               dbCommAll.CommandText = string.Format("{0} UPDATE {1} SET SAPFMUPDATE = {2} WHERE SAPFMUPDATE = 0 AND SAPREPOSITORY = {3} {4}{5}",
                  AddSqlLimitSqlBegin(dbCommAll, rowCount),
                  tableName, 5.ToString(), dbCommAll.AddParameterIn("SAPREPOSITORY", DbType.AnsiString, contRep.Name),
                  AddSqlLimitOra(dbCommAll, rowCount, false),
                  AddSqlLimitSqlEnd(dbCommAll, 0));

               Rfc rfc;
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
               List<SapUpdateInfo> rfcInfos = new List<SapUpdateInfo>();
               int readRows;

               do
               {
                  rfcInfos.Clear();
                  readRows = 0;
                  // Claim, read, RFC call and status updates share one transaction. If any step
                  // throws, disposing it uncommitted rolls the claim back, so the rows return to
                  // 0.
                  using (IDbTransaction trans = dbConnect.BeginTransaction())
                  using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "SendToRepository(UpdateDb)", contRep.Name, rowCount))
                  {
                     updOk.Transaction = trans;
                     updErr.Transaction = trans;
                     dbCommAll.Transaction = trans;
                     dbCommSel.Transaction = trans;
                     dbCommAll.ExecuteNonQuery();
                     using (IDataReader dr = dbCommSel.ExecuteReader())
                     {
                        while (dr.Read())
                        {
                           readRows++;
                           // Rows with a null first column are not sent but still count in
                           // readRows, so they are released and the loop goes on.
                           if (!dr.IsDBNull(0))
                           {
                              SapUpdateInfo si = new SapUpdateInfo();
                              si.values = new List<string>();
                              // Reader columns are matched to SapSelectFields by position. The
                              // SAPDOCID column fills docid, DateTime columns become yyyyMMdd
                              // text, and all other columns are added in order as strings.
                              string[] fds = contRep.SapSelectFields.Split(',');
                              for (int i = 0; i <= fds.GetUpperBound(0); i++)
                              {
                                 if (dr.GetName(i) == "SAPDOCID")
                                    si.docid = dr.GetString(i);
                                 else
                                 {
                                    if (dr.GetFieldType(i) == typeof(DateTime))
                                       si.values.Add(dr.GetDateTime(i).ToString("yyyyMMdd"));
                                    else
                                       si.values.Add(dr.GetString(i));
                                 }
                              }
                              rfcInfos.Add(si);
                           }
                        }
                     }
                     if (rfcInfos.Count > 0)
                     {
                        IList<SapInfoError> rfcErrors;
                        // make rfc call
                        all += rfcInfos.Count;
                        using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "SendToRepository(RFC)", contRep.Name, rfcInfos.Count))
                           rfcErrors = rfc.SendUpdates(contRep.SapFunctionModule, rfcInfos);

                        updOk.Execute();
                        using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "SendToRepository(RemoveBad)", contRep.Name, rfcErrors.Count))
                        {
                           foreach (SapInfoError err in rfcErrors)
                           {
                              log.ErrorFormat("The update could not be entered '{0}'. => {1}", err, err.ErrorText);
                              updErr.SetParamValue("SAPDOCID", err.docid);
                              updErr.Execute();
                              errors++;
                           }
                        }
                        trans.Commit();
                     }
                     else if (readRows > 0)
                     {
                        // Every row read had a null first column; they are still released so the
                        // next round claims new rows.
                        updOk.Execute();
                        trans.Commit();
                     }
                  }
               } while (readRows > 0);
            }
         }

         if (log.IsInfoEnabled)
         {
            log.InfoFormat("Updates sent to {0}, success={1}, warning={2}, error={3}",
               contRep.Name, all - (warnings + errors), warnings, errors);
         }
      }

      /// <summary>
      /// For DatabaseType.Sql, SET ROWCOUNT limits the claim statement; other database types get an
      /// empty prefix.
      /// </summary>
      private string AddSqlLimitSqlBegin(NorneniaDBCommand dbComm, int rowCount)
      {
         if (dbComm.TypeOfDb == DatabaseType.Sql)
            return "SET ROWCOUNT " + rowCount.ToString() + ";";
         return string.Empty;
      }


      /// <summary>
      /// Called with 0 to lift the limit again after the claim statement.
      /// </summary>
      private string AddSqlLimitSqlEnd(NorneniaDBCommand dbComm, int rowCount)
      {
         if (dbComm.TypeOfDb == DatabaseType.Sql)
            return "; SET ROWCOUNT " + rowCount.ToString() + ";";
         return string.Empty;
      }

      /// <summary>
      /// For other database types, adds a ROWNUM bound whose limit is passed as a parameter; addAND
      /// is false in this file, so no condition follows the bound.
      /// </summary>
      private string AddSqlLimitOra(NorneniaDBCommand dbComm, int rowCount, bool addAND)
      {
         if (dbComm.TypeOfDb == DatabaseType.Sql)
            return string.Empty;
         string ret = string.Format("AND ROWNUM <= {0}{1} ", dbComm.AddParameterIn("LIMIT_ROWS",DbType.Int32, rowCount), addAND ? " AND " : "");
         return ret;
      }

      /// <summary>The Logger.</summary>
      private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>The Logger.</summary>
      private static readonly NorneniaStopWatch.SwLog pswLog = new NorneniaStopWatch.SwLog(MethodBase.GetCurrentMethod().DeclaringType);
   }
}
