/*
 * Pulls index updates from SAP for archive documents that the database marks as pending, and
 * writes them back into the archive. The constructor picks the configured repositories that have a
 * ws update URL, and UpdateWsFromSap hands each one to UpdateWsFromRepository. That method works
 * in batches. It claims due rows by adding 100 to their SAPIDXUPDATE counter, reads the claimed
 * SAPDOCIDs and asks SAP for their properties through GetWsUpdate. For each answer it then resets
 * the row, records an error, or rewrites the document and its position copies. Across these steps
 * the SAPIDXUPDATE value carries the state: 0 to 9 can be claimed, 100 and above is claimed, and
 * NULL is never claimed again.
 */
using log4net;
using Nornenia;
using Nornenia.Archive;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using Nornenia.Config;
using BriveVan.ContentServer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Net;
using System.Reflection;
using Sap = BriveVan.ContentServer.Sap;
using SapWs = BriveVan.ContentServer.SapWs;

namespace BriveVan.SapWsUpdate
{


    /// <summary>
    /// Handle the index updates received from the sap ws interface.
    /// </summary>
    public class SapWsUpdate
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Timing log used by every NorneniaStopWatch scope around the batch phases.
        /// </summary>
        private static readonly NorneniaStopWatch.SwLog pswLog = new NorneniaStopWatch.SwLog(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary> The reporitory as received from the command line.</summary>
        private string repository;
        /// <summary> Name of the ArchiveLinkConfig file.</summary>
        private string configFile;
        /// <summary> Loader for and watcher of the ArchiveLinkConfig file.</summary>
        private NorneniaConfigLoader<ArchiveLinkSection> configLoader;
        /// <summary> Loaded ArchiveLinkConfig file.</summary>
        private ArchiveLinkSection configSection;
        /// <summary>
        /// Filled only by the constructor, and never empty once construction succeeds, because the
        /// constructor throws when it finds nothing to add.
        /// </summary>
        private List<RepositoryDetail> wsUpdateRepositories = new List<RepositoryDetail>();
        /// <summary>
        /// SOAP client used only when the URL names pamsapws.asmx; SapWsInitialize sets its URL and
        /// credentials before any batch of a repository runs.
        /// </summary>
        private SapWs.NorneniaSapWS sapWS = new SapWs.NorneniaSapWS();
        /// <summary>
        /// Client for the other GetWsUpdate path, called once per batch with all SAPDOCIDs
        /// together.
        /// </summary>
        private Sap.NorneniaSap sap = new Sap.NorneniaSap();
        /// <summary>
        /// Built from the same config file; UpdateWsFromSap connects it once per run.
        /// </summary>
        private readonly NorneniaClient norneniaClient;
        /// <summary> Overall execution statistic about all executions.</summary>
        private int all = 0, warnings = 0, errors = 0;
        /// <summary>
        /// Derived from the counters: all 10, warnings 2 and errors 1 give 7.
        /// UpdateWsFromRepository zeroes the counters for each repository, so these properties
        /// report only the last repository processed.
        /// </summary>
        public int Successfull { get { return all - (warnings + errors); } }
        public int Warnings { get { return warnings; } }
        public int Errors { get { return errors; } }

        public SapWsUpdate(string repository, string configFile)
        {
            this.repository = repository;
            this.configFile = configFile;

            configLoader = new NorneniaConfigLoader<ArchiveLinkSection>();
            // The section is read once here, and the repository list below is built from it only
            // at construction.
            configSection = configLoader.LoadAndWatch(configFile);
            norneniaClient = new NorneniaClient(configFile, null);

            // get all Repositories
            if (string.IsNullOrEmpty(repository))
            {
                // all wsUpdateRepositories
                foreach (ArchiveLinkSection.Repository sectionRepository in configSection.Repositories)
                {
                    // Repositories without a ws update URL are skipped silently when no repository
                    // is named.
                    if (!string.IsNullOrEmpty(sectionRepository.WsUpdateUrl))
                        wsUpdateRepositories.Add(new RepositoryDetail(configSection, sectionRepository));
                }
                if (wsUpdateRepositories.Count == 0)
                    throw new Exception("There no repositories defined for ws update!");
            }
            else
            {
                // When a repository is named, it must itself have a ws update URL, otherwise
                // construction fails.
                ArchiveLinkSection.Repository sectionRepository = configSection.Repositories.GetRepository(repository);
                // if not defined in configuration ignore it
                if (string.IsNullOrEmpty(sectionRepository.WsUpdateUrl))
                    throw new Exception(String.Format("The repository {0} has no definition for ws update!", repository));

                wsUpdateRepositories.Add(new RepositoryDetail(configSection, sectionRepository));
            }
        }

        public void UpdateWsFromSap()
        {
            // One archive connection is shared by all repositories of this run.
            INorneniaArchive norneniaArch = norneniaClient.Connect();

            foreach (RepositoryDetail contRep in wsUpdateRepositories)
            {
                try
                {
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateWsFromSap", contRep.Name))
                    {
                        UpdateWsFromRepository(norneniaArch, contRep);
                    }
                }
                catch (Exception e)
                {
                    string msg = string.Format(
                        "Error getting the index(ws) updates for repository '{0}'. {1}",
                        contRep, e.Message);
                    log.Error(msg, e);
                    // The wrapped rethrow ends the loop, so a failing repository stops every
                    // repository after it in the list.
                    throw new Exception(msg, e);
                }
            }
        }

        /// <summary>
        /// Runs the claim, query and update batches for one repository until a batch selects
        /// nothing or yields no success. The prepared commands and the counters are shared by all
        /// batches.
        /// </summary>
        private void UpdateWsFromRepository(INorneniaArchive paa, RepositoryDetail contRep)
        {
            // The index table is the one described by the repository's archive and unit.
            string tableName = paa.GetTableName(contRep.ArchId, contRep.UnitId).Desc;

            // take overall execution stats
            this.all = 0;
            // Counters restart here, which is why the public properties only reflect the current
            // repository.
            this.warnings = 0;
            this.errors = 0;

            // Select SAPDOCID and DOCID from all documents with an IndexUpdate. This is required
            // to get a list of 'existing' sapdocids
            int bulkSize = contRep.WsUpdateBulkSize;
            using (NorneniaDBConnection dbConn = paa.GetDbConnection(contRep.ArchId))
            using (NorneniaDBCommand dbCommSelDb = dbConn.CreateCommand(null))
            using (NorneniaDBCommandBuilder.Update dbCommSetError = dbConn.CreateUpdate(null, tableName))
            using (NorneniaDBCommandBuilder.Update dbCommSetDeprecated = dbConn.CreateUpdate(null, tableName))
            using (NorneniaDBCommandBuilder.Update dbCommClearAll = dbConn.CreateUpdate(null, tableName))
            using (NorneniaDBCommand dbCommLock = dbConn.CreateCommand(null))
            {
                // set SAPIDXUPDATE = SAPIDXUPDATE - 99 for the given sapdocid
                dbCommClearAll.AddConditionEqual("SAPDOCID", DbType.AnsiString, "1234567890123456789012345678901234567890", 50);
                // Used for ids that SAP did not answer. A row claimed at 103 (error count 3 plus
                // 100) drops to 4, so its count rises by one and it becomes claimable again.
                dbCommClearAll.AddSetString("SAPIDXUPDATE = SAPIDXUPDATE - 99");
                dbCommClearAll.Prepare();

                // set SAPIDXUPDATE = 0
                dbCommSetError.AddConditionEqual("SAPDOCID", DbType.AnsiString, "1234567890123456789012345678901234567890", 50);
                // Used when the document or one of its copies is checked out. The count goes back
                // to 0 and the row waits for a later run.
                dbCommSetError.AddSetString("SAPIDXUPDATE = 0");
                dbCommSetError.Prepare();

                // Set SAPIDXUPDATE = NULL for deprecated entries
                dbCommSetDeprecated.AddConditionString("SAPIDXUPDATE >= 100");
                // Run at the end of each batch. Every row of this repository still at 100 or more
                // becomes NULL, whatever kept it there, so the lock never claims it again.
                dbCommSetDeprecated.AddSet("SAPIDXUPDATE", DbType.Int32, DBNull.Value);
                dbCommSetDeprecated.AddConditionEqual("SAPREPOSITORY", DbType.AnsiString, contRep.Name, 2);
                dbCommSetDeprecated.Prepare();

                // select the sapdocids
                dbCommSelDb.CommandText = string.Format(
                    "SELECT SAPDOCID,DOCID FROM {0} WHERE SAPIDXUPDATE >= {1} AND SAPREPOSITORY = {2}",
                    tableName, 100, dbCommSelDb.AddParameterIn("SAPREPOSITORY", DbType.AnsiString, contRep.Name));

                // lock documents with an error count between 0 and 9 which are older than the skip hours by adding 100
                dbCommLock.CommandText = string.Format(
                    "{0} UPDATE {1} SET SAPIDXUPDATE = SAPIDXUPDATE + {2} WHERE SAPIDXUPDATE BETWEEN 0 AND 9 AND DOCID < {3} " +
                    "AND SAPREPOSITORY = {4} {5}{6}"
                    , AddSqlLimitSqlBegin(dbCommLock, bulkSize),
                    tableName,
                    100,
                    dbCommLock.AddParameterIn("DOCID", DbType.AnsiString, DateTime.Now.AddHours(-contRep.WsUpdateSkipHours).ToString("yyyyMMddHH") + "Z"),
                    dbCommLock.AddParameterIn("SAPREPOSITORY", DbType.AnsiString, contRep.Name),
                    AddSqlLimitOra(dbCommLock, bulkSize, false),
                    AddSqlLimitSqlEnd(dbCommLock, 0));

                IDictionary<string, SapIndexUpdate> wsUpdates;
                // Maps SAPDOCID to DOCID for the current batch; the DOCID is passed on to SAP with
                // each id.
                Dictionary<string, string> sapDocIds = new Dictionary<string, string>(bulkSize);
                int iterCount = 0, startCount;
                // Called before the loop, so missing user, password or URL throws before any row
                // is claimed.
                SapWsInitialize(contRep);
                // Repeats while the last batch selected ids and produced at least one success. A
                // batch of 50 that ends only in warnings and errors stops the loop.
                do
                {
                    // Successes before this batch; after the batch, the difference to the new
                    // success count decides whether to continue.
                    startCount = all - (this.warnings + this.errors);
                    sapDocIds.Clear();
                    wsUpdates = new Dictionary<string, SapIndexUpdate>();

                    // get all SapDocIds
                    using (IDbTransaction idbTrans = dbConn.BeginTransaction())
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateWsFromRepository(UpdateSelectDb)", contRep.Name, bulkSize))
                    {
                        // Claim and select share one transaction, so the select sees the rows just
                        // claimed.
                        dbCommLock.Transaction = idbTrans;
                        dbCommSelDb.Transaction = idbTrans;
                        #region SapdocidSelect
                        // Claims at most bulkSize rows of this repository with a counter from 0 to
                        // 9 whose DOCID sorts below the cutoff string. The cutoff is the current
                        // time minus WsUpdateSkipHours, written as yyyyMMddHH with a trailing Z.
                        // SQL Server limits the rows with SET ROWCOUNT; other databases use a
                        // ROWNUM condition.
                        dbCommLock.ExecuteNonQuery();
                        // Reads every row of the repository at 100 or more, not only those claimed
                        // above. Rows left claimed by an earlier batch whose update transaction
                        // did not commit are picked up too.
                        using (IDataReader dataReader = dbCommSelDb.ExecuteReader())
                        {
                            // Stops once bulkSize distinct ids are collected; remaining claimed
                            // rows are set to NULL by the deprecated update at the end of the
                            // batch.
                            while (dataReader.Read() && sapDocIds.Count < bulkSize)
                            {
                                // Keeps ids with no pipe, or with more than four characters after
                                // the last pipe. "X|3" gives 3 - 1 = 2 and is skipped, which
                                // leaves out position copies named sapdocid|n.
                                if ((dataReader.GetString(0).Length - dataReader.GetString(0).LastIndexOf('|') > 5) ||
                                     dataReader.GetString(0).LastIndexOf('|') == -1)
                                {
                                    // For a repeated SAPDOCID only the first DOCID read is kept.
                                    if (!sapDocIds.ContainsKey(dataReader.GetString(0)))
                                    { sapDocIds.Add(dataReader.GetString(0), dataReader.GetString(1)); }
                                }
                            }
                        }
                        #endregion

                        // The claim is committed before SAP is called, so the +100 marks persist
                        // even if the update transaction below fails.
                        idbTrans.Commit();
                        // Nothing claimed or pending ends the repository; the committed claim
                        // changed no rows in that case.
                        if (sapDocIds.Count <= 0)
                            break;
                    }

                    using (IDbTransaction idbTrans = dbConn.BeginTransaction())
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateWsFromRepository(UpdateDb)", contRep.Name, bulkSize))
                    {
                        #region WsUpdateProcessing
                        // The three prepared updates join the update transaction; UpdateWsUpdate
                        // and the archive calls do not use it.
                        dbCommSetDeprecated.Transaction = idbTrans;
                        dbCommSetError.Transaction = idbTrans;
                        dbCommClearAll.Transaction = idbTrans;

                        // geting the index data from the sap system
                        using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateWsFromRepository(WS)", contRep.Name, wsUpdates.Count))
                        {
                            // Ids that SAP failed or declined to answer are missing from the
                            // result and are handled after the loop.
                            wsUpdates = GetWsUpdate(contRep, sapDocIds);
                        }

                        // One search value is reused for every answer and looks the main document
                        // up by SAPDOCID.
                        DescValue[] descValues = new DescValue[] { new DescValue("SAPDOCID", typeof(String)) };
                        // lets process the result
                        foreach (SapIndexUpdate wsUpdate in wsUpdates.Values)
                        {
                            all++;
                            // take view of current state of this specified wsUpdate<==>descValues
                            descValues[0].Value = wsUpdate.docid;
                            IDocument document = paa.RetrieveByDesc(contRep.ArchId, contRep.UnitId, descValues);

                            // error on document
                            string sapdocid;
                            // A checked-out main document is left untouched, counted as a warning
                            // and its counter reset to 0.
                            if (document.CheckOutStatus == CheckOutStatus.ColCheckedOutLocalWorkingCopy)
                            {
                                warnings++;
                                log.WarnFormat("The document {0} is checked out!", (DescValue)descValues[0]);
                                // reset the error count for this sapdocid
                                dbCommSetError.SetParamValue("SAPDOCID", descValues[0].Value);
                                dbCommSetError.Execute();
                            }
                            // ws update has set an error
                            else if (wsUpdate.info.Count > 0 && wsUpdate.info[0].valName == "SAPIDXUPDATE")
                            {
                                // SAP reports an error by returning SAPIDXUPDATE as the first
                                // pair, and its value becomes the row's new counter.
                                errors++;
                                log.ErrorFormat("The document {0} generated an error, 'SAPIDXUPDATE' will be set to {1}!", wsUpdate.docid, wsUpdate.info[0].value);
                                // update the error count for this sapdocid
                                UpdateWsUpdate(paa, contRep, tableName, wsUpdate.docid, wsUpdate.info[0]);
                            }
                            else if (!DeleteDocuments(paa, contRep, wsUpdate.docid + "|%", out sapdocid))
                            {
                                // DeleteDocuments first removes the old copies sapdocid|n. If one
                                // is checked out, nothing is deleted and the main row is reset to
                                // 0. The log names the copy's id.
                                warnings++;
                                log.WarnFormat("The document {0} is checked out!", sapdocid);
                                // reset the error count for this sapdocid
                                dbCommSetError.SetParamValue("SAPDOCID", descValues[0].Value);
                                dbCommSetError.Execute();
                            }
                            else
                            {
                                // update current document
                                using (new AutoCheckOut(document.Eid, document, paa))
                                {
                                    // Each returned pair is written to the user property of the
                                    // same name, converted by ConvertToObject.
                                    foreach (SapIndexInfo info in wsUpdate.info)
                                    {
                                        log.InfoFormat("The document {0} will be updated => '{1}' = '{2}'!", wsUpdate.docid, info.valName, info.value);
                                        document.UserProps[info.valName].Value = ConvertToObject(info);
                                    }
                                    #region SAPIDXUPDATE always set to zero
                                    // A shelved version is shelved again, and any other version is
                                    // archived, while AutoCheckOut is held.
                                    if (document.IsShelvedVersion)
                                    {
                                        // for checked out documents
                                        paa.Shelve(document);
                                    }
                                    else
                                    {
                                        paa.Archive(document);
                                    }
                                }
                                #endregion

                                #region Copy positions
                                // Positions are numbered from 1 in the order positions.Values
                                // yields them.
                                int position = 0;
                                foreach (List<SapIndexInfo> posInfo in wsUpdate.positions.Values)
                                {
                                    position++;
                                    List<DescValue> posList = new List<DescValue>();
                                    // structure here will be sapdocid|1
                                    posList.Add(new DescValue("SAPDOCID", wsUpdate.docid + "|" + position.ToString()));
                                    // Copies get a NULL counter so the lock never claims them, and
                                    // the pipe suffix keeps the select from reading them.
                                    posList.Add(new DescValue("SAPIDXUPDATE", DBNull.Value, typeof(Int32)));
                                    foreach (SapIndexInfo info in posInfo)
                                    {
                                        log.InfoFormat("The document {0} will be copied => '{1}' = '{2}'!", wsUpdate.docid, info.valName, info.value);
                                        posList.Add(new DescValue(info.valName, ConvertToObject(info)));
                                    }
                                    // Each copy starts from the updated document and carries the
                                    // position's values, with a retention of 0 months.
                                    paa.CopyDocument(document.Eid, document.Archive, document.ArchiveUnit, posList, new DocumentArchiveOptions { ExplicitRetentionTimeMonths = 0 });
                                }
                                #endregion
                            }// delete documents
                        }

                        // do statistic on bad sap ex. document is really no longer in sap, remove all matching sapdocids first.
                        using (NorneniaStopWatch.NorneniaStopWatch.Create(pswLog, "UpdateWsFromRepository(RemoveBad)", contRep.Name))
                        {
                            // Every id sent but not answered counts as a warning and loses 99, for
                            // example 102 becoming 3.
                            foreach (string sapDocId in sapDocIds.Keys)
                            {
                                if (!wsUpdates.ContainsKey(sapDocId))
                                {
                                    warnings++;
                                    all++;
                                    log.WarnFormat("The document {0} was not found in SAP!", sapDocId);
                                    // increase the error count for this sapdocid
                                    dbCommClearAll.SetParamValue("SAPDOCID", sapDocId);
                                    dbCommClearAll.Execute();
                                }
                            }
                        }
                        #endregion

                        // set all >=100 of this repository as deprecated
                        dbCommSetDeprecated.Execute();
                        // The deprecated update runs first, so nothing from this batch stays
                        // claimed after commit.
                        idbTrans.Commit();
                    }

                    // is bulk size reached
                    iterCount = all - (this.warnings + this.errors) - startCount;
                } while (sapDocIds.Count > 0 && iterCount > 0);
            }

            // Reports the totals of this repository only, since the counters were zeroed at its
            // start.
            if (log.IsInfoEnabled)
            {
                log.InfoFormat("Indexexports sent to {0}, success={1}, warning={2}, error={3}",
                    contRep.Name, all - (this.warnings + this.errors), warnings, errors);
            }
        }

        /// <summary>
        /// Builds the SAPDOCID-keyed answers for one batch. The asmx path asks per document, and
        /// the other path asks once for all ids; failures only leave entries out.
        /// </summary>
        private IDictionary<string, SapIndexUpdate> GetWsUpdate(RepositoryDetail contRep, Dictionary<string, string> sapDocIds)
        {
            IDictionary<string, SapIndexUpdate> wsUpdates = new Dictionary<string, SapIndexUpdate>();
            // sap ws is reachable via the properties
            if (contRep.WsUpdateUrl.ToLower().Contains("pamsapws.asmx"))
            {
                // we must ask NorneniaSapWS service for each docid cause NorneniaSapWS.AddHierarchyAndGetDescProperties only works for one document at the time
                foreach (KeyValuePair<string, string> sapDoc in sapDocIds)
                {
                    // Each document has its own try, so one failing call only drops that id, which
                    // is then counted as not found.
                    try
                    {
                        SapIndexUpdate wsUpdate = new SapIndexUpdate(sapDoc.Key);
                        List<SapIndexInfo> infos = new List<SapIndexInfo>();
                        // now get the data from SAP               
                        SapWs.NameValueType[] nvs = sapWS.AddHierarchyAndGetDescProperties(contRep.ArchId, contRep.UnitId, sapDoc.Value, contRep.WsUpdateType, sapDoc.Key, false, false, null);
                        // A null answer is logged and the id is left out, not treated as an empty
                        // update.
                        if (nvs == null)
                        {
                            log.Warn("SapWS returned null list for sapdocid: " + sapDoc.Key);
                        }
                        else
                        {
                            foreach (SapWs.NameValueType nv in nvs)
                            {
                                SapIndexInfo info = new SapIndexInfo(nv.Name, nv.Type, nv.Value);
                                infos.Add(info);
                            }
                            wsUpdate.info = infos;
                            // Keyed by the id that was sent, which matches the keys checked after
                            // the processing loop.
                            wsUpdates.Add(sapDoc.Key, wsUpdate);
                        }
                    }
                    catch (Exception e)
                    {
                        log.ErrorFormat("Cannot add document to hierarchy. Failure: {0}.", e);
                    }
                }
            }
            // sap ws is reachable via .NetConnector
            else
            {
                // create a 2-dim array with sap doc id's, per definition: tab[0][tabRow]=sapdocid, tab[1][tabRow]=sapdoctype
                string[][] docIds = new string[2][];
                // Row i of both arrays holds the same entry: the SAPDOCID in the first and its
                // DOCID in the second.
                docIds[0] = new string[sapDocIds.Count];
                docIds[1] = new string[sapDocIds.Count];
                int i = 0;
                Sap.DocResult[] docResult = null;
                // copy values from dictionary to array, because AddHierarchyAndGetDescProperties doesn't accept a dictionary
                foreach (KeyValuePair<string, string> sapDoc in sapDocIds)
                {
                    docIds[0][i] = sapDoc.Key;
                    docIds[1][i] = sapDoc.Value;
                    i++;
                }
                // A failing call is only logged, so docResult stays null and every id of the batch
                // is later counted as not found.
                try
                {                
                    // now get the data from SAP
                    docResult = this.sap.AddHierarchyAndGetDescProperties(contRep.Name, contRep.ArchId, contRep.UnitId, docIds);
                }
                catch (Exception e)
                {
                    log.ErrorFormat("Cannot add documents to hierarchy. Failure: {0}.", e);
                }
                if (docResult != null)
                {
                    foreach (Sap.DocResult doc in docResult)
                    {
                        SapIndexUpdate wsUpdate = new SapIndexUpdate(doc.SapDocId);
                        List<SapIndexInfo> infos = new List<SapIndexInfo>();
                        foreach (Sap.NameValueType nv in doc.NameValueTypeTab)
                        {
                            SapIndexInfo info = new SapIndexInfo(nv.Name, nv.Type, nv.Value);
                            infos.Add(info);
                        }
                        wsUpdate.info = infos;
                        // Keyed by the id SAP returned; Dictionary.Add throws if SAP returns the
                        // same id twice.
                        wsUpdates.Add(doc.SapDocId, wsUpdate);
                    }
                }
            }
            return wsUpdates;
        }

        /// <summary>
        /// Checks user, password and URL in that order, throwing at the first one that is empty,
        /// then points the SOAP client at the URL with those credentials. The user is logged before
        /// the check.
        /// </summary>
        private void SapWsInitialize(RepositoryDetail contRep)
        {
            log.InfoFormat("Connect to webservice with User: {0}", contRep.WsUpdateUser);
            if (string.IsNullOrEmpty(contRep.WsUpdateUser))
                throw new Exception("sapWsUpdateUser is not configured.");
            if (string.IsNullOrEmpty(contRep.WsUpdatePass))
                throw new Exception("sapWsUpdatePass is not configured.");
            if (string.IsNullOrEmpty(contRep.WsUpdateUrl))
                throw new Exception("sapWsUpdateUrl is not configured");

            sapWS.Url = contRep.WsUpdateUrl;
            NetworkCredential credentials = new NetworkCredential(contRep.WsUpdateUser, contRep.WsUpdatePass);
            sapWS.Credentials = credentials;
        }

        /// <summary>
        /// Finds every document whose SAPDOCID matches the LIKE pattern findOld and deletes them
        /// all, unless one is checked out. In that case nothing is deleted, false is returned and
        /// sapDocId holds that copy's id.
        /// </summary>
        private static bool DeleteDocuments(INorneniaArchive paa, RepositoryDetail contRep, string findOld, out string sapDocId)
        {
            sapDocId = null;

            SearchParam search = new SearchParam(Barcode.SapDocId.PropertyName, false, (SearchOperator.Like), findOld);

            bool moreDocuments = false;
            IList<IDocument> documents = paa.SearchDocumentsAll(contRep.ArchId, contRep.UnitId, new SearchParam[] { search }, 0, out moreDocuments);

            //check if a document is checked out
            foreach (IDocument oldDoc in documents)
            {
                // The check runs over all matches before any delete, so a checked-out copy leaves
                // the whole set intact.
                if (oldDoc.CheckOutStatus == CheckOutStatus.ColCheckedOutLocalWorkingCopy)
                {
                    // an update is in progress -> stop everything
                    sapDocId = oldDoc.GetUserValue<string>(SapWsMessageBroker.SapDocIdDesc.Name, findOld);
                    return false;
                }
            }

            //delete all documents of the list
            foreach (IDocument doc in documents)
            {
                ArchiveLink.DeleteDocument(paa, contRep, doc.Eid);
            }

            // Also true when the search finds nothing.
            return true;
        }


        /// <summary>
        /// Maps a SAP value to a property value by its type name, which is compared
        /// case-sensitively.
        /// </summary>
        private object ConvertToObject(SapIndexInfo info)
        {
            // Empty or null values become DBNull whatever the type.
            if (string.IsNullOrEmpty(info.value))
                return DBNull.Value;

            if (info.valType == "STRING")
                return info.value;

            // Needs exactly eight digits in year, month, day order, otherwise ParseExact throws
            // and the batch ends before its commit.
            if (info.valType == "DATE")
                return DateTime.ParseExact(info.value, "yyyyMMdd", null);

            // Both types become decimal, read with the invariant culture: "1,234.50" gives
            // 1234.50.
            if (info.valType == "NUMBER" || info.valType == "FLOAT")
                return Decimal.Parse(info.value, NumberStyles.Number, NumberFormatInfo.InvariantInfo);

            // Any other type name throws, ending the current batch.
            throw new ArgumentException("The type '" + info.valType + "' is not known", "SapIndexInfo info");
        }

        /// <summary>
        /// Writes the counter value reported by SAP for one SAPDOCID through its own connection and
        /// command, outside the batch transaction. A non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        private static void UpdateWsUpdate(INorneniaArchive paa, RepositoryDetail contRep, string tableName, string docid, SapIndexInfo idx)
        {
            using (NorneniaDBConnection con = paa.GetDbConnection(contRep.ArchId))
            using (NorneniaDBCommand com = con.CreateCommand(null))
            {
                com.CommandText = string.Format("UPDATE {0} SET SAPIDXUPDATE = {1} WHERE  SAPDOCID = {2}",
                    tableName,
                    com.AddParameterIn("SAPIDXUPDATE", DbType.Int32, Convert.ToInt32(idx.value)),
                    com.AddParameterIn("SAPDOCID", DbType.AnsiString, docid));
                com.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// On SQL Server this caps the rows affected by the following update at rowCount; other
        /// databases get no prefix.
        /// </summary>
        private string AddSqlLimitSqlBegin(NorneniaDBCommand dbComm, int rowCount)
        {
            // SET ROWCOUNT is not supported by Oracle 9
            if (dbComm.TypeOfDb == DatabaseType.SqlServer)
                return string.Format("SET ROWCOUNT {0};", rowCount.ToString());
            return string.Empty;
        }
        /// <summary>
        /// SET ROWCOUNT stays in effect on the session, so the lock passes 0 here to lift the cap
        /// after its update.
        /// </summary>
        private string AddSqlLimitSqlEnd(NorneniaDBCommand dbComm, int rowCount)
        {
            // SET ROWCOUNT is not supported by Oracle 9
            if (dbComm.TypeOfDb == DatabaseType.SqlServer)
                return string.Format("; SET ROWCOUNT {0};", rowCount.ToString());
            return string.Empty;
        }
        /// <summary>
        /// For databases other than SQL Server, returns a ROWNUM condition with a LIMIT_ROWS
        /// parameter. addAND appends " AND " so that another condition can follow; the lock passes
        /// false.
        /// </summary>
        private string AddSqlLimitOra(NorneniaDBCommand dbComm, int rowCount, bool addAND)
        {
            // SET ROWCOUNT is not supported by Oracle 9, using ROWNUM
            if (dbComm.TypeOfDb != DatabaseType.SqlServer)
            {
                // "AND ROWNUM <= 10 ";
                string ora = string.Format("AND ROWNUM <= {0}{1} ", dbComm.AddParameterIn("LIMIT_ROWS", DbType.Int32, rowCount), addAND?" AND ":"");
                return ora;
            }
            return string.Empty;
        }
    }
}
