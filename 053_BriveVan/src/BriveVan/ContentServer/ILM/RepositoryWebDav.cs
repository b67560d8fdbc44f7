/*
 * Maps a WebDAV tree of folders and documents for one archive unit onto two index tables. One
 * table holds folders and one holds documents, and both sit beside the archive's own document and
 * content tables. Requests resolve a path through FindItem, which checks a five-minute MemoryCache
 * first and otherwise runs recursive folder queries; the ancestor rows of those queries are merged
 * into the item, so expiration dates and legal holds pass downward. Writes open a transactional
 * DBContext, call the archive through Connect on that same connection, and commit only after every
 * step has succeeded. Retention changes set UPDATE_EXP_DATE on documents, and
 * UpdateRetentionOnFiles later sends the effective dates to the archive in batches. The nested
 * SapItem, SapDocument and SapCacheItem classes carry row data, WebDAV property output and cache
 * placeholders.
 */
using Nornenia;
using Nornenia.Archive;
using Nornenia.Archive.API;
using Nornenia.ArchiveFileAccess;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using WebDav;

namespace BriveVan.ContentServer.ILM
{
    /// <summary>
    /// ILM Repository access implementation
    ///
    /// </summary>
    public partial class RepositoryWebDav
    {
        /// <summary>
        /// A single shared resourcetype that marks an entry as a WebDAV collection.
        /// CreatePropForCommon and SapItem.CreateProp return this same instance instead of building
        /// a new one for each response, so changing its fields would change every later folder
        /// response.
        /// </summary>
        public static readonly WebDav.resourcetype ResourceTypeFolder = new WebDav.resourcetype() { collection = new WebDav.collection() };

        /// <summary>
        /// Static, so every repository instance in the process shares one archive client. Both
        /// constructors use it for anonymous server lookups and the user lookup, and Connect uses
        /// it to open sessions as CyroRelUser.
        /// </summary>
        private static readonly NorneniaClient norneniaClient = new NorneniaClient(null);

        /// <summary>
        /// Configuration of this repository: name, archive and unit ids, and the ILM switches read
        /// throughout, such as IlmRecursiveCreateFolder, CreateFolderIgnoreExisting,
        /// IlmUseRecyleBin, UpdateRetention and IlmMaxMemFileBytes.
        /// </summary>
        private readonly RepositoryDetail repositoryDetail;
        /// <summary>
        /// Built from RootFolderId and this repository's archive and unit. new EID(eidTemplate,
        /// docid) combines it with a DOCID to address a document, and its Archive and ArchiveUnit
        /// values select templates and searches. Only the second constructor assigns it.
        /// </summary>
        private readonly Nornenia.Archive.EID eidTemplate;
        /// <summary>
        /// Identity of every archive session opened by Connect. The second constructor substitutes
        /// the archive's tenant when the stored user has TenantId 0. Id, Name and TenantId also go
        /// into recycle-bin rows.
        /// </summary>
        private readonly Nornenia.Archive.API.PAUser cyroRelUser;

        /// <summary>
        /// Logger named after the repository, so entries can be filtered per repository.
        /// </summary>
        private readonly log4net.ILog log;
        /// <summary>
        /// Separate logger with a ".Cache" suffix, so cache tracing can be turned on at debug level
        /// without the rest of the repository output.
        /// </summary>
        private readonly log4net.ILog logCache;
        /// <summary>
        /// Account name that both constructors pass to GetUserByName to obtain the archive user.
        /// </summary>
        private readonly string cyroRelUserName = "syscontentserver@ip";
        /// <summary>
        /// Id that stands for the repository root. Top-level folders are inserted with PARENT_ID 0,
        /// GetItemInfo lists the root's children by this id, and EnsureTables reads the folder row
        /// with ID 0 as its schema stamp.
        /// </summary>
        private const int RootFolderId = 0;
        /// <summary>
        /// Qualified folder index table: scheme + ".IP_DORMELIA_" + upper-cased
        /// DbInfo.SafeName(name) + "_FOLDER". For example, scheme DBO and a safe name Invoices give
        /// DBO.IP_DORMELIA_INVOICES_FOLDER. The name is placed directly into SQL text in every
        /// statement below.
        /// </summary>
        private readonly string tableFolder;
        /// <summary>
        /// Qualified document index table with the "_DOC" suffix. It holds PARENT_ID, NAME, DOCID,
        /// ARCHIVELINK, the retention columns, the UPDATE_EXP_DATE flag and DOCID_AL_REF, the link
        /// to an archive-link document.
        /// </summary>
        private readonly string tableDocument;
        /// <summary>
        /// Name of the archive's document description table for this unit (tns.Desc). Every
        /// document query joins it on DOCID to read creation dates and the SAP* columns.
        /// </summary>
        private readonly string tableAuDocument;
        /// <summary>
        /// Name of the archive's content table for this unit (tns.Cont). Document queries join it
        /// on DOCID for CONSAPTYPE and, outside mail split, CONORIGINALSIZE.
        /// </summary>
        private readonly string tableAuContent;
        /// <summary>
        /// True when the unit's content template has ATTACHMENTINDEX. Document queries then keep
        /// only rows whose ATTACHMENTINDEX is NULL or -1 and take the size from D.DOCFILESIZE.
        /// </summary>
        private readonly bool mailSplit;
        /// <summary>
        /// Supplies disk-backed streams for uploads that CreateDocument does not keep in memory.
        /// </summary>
        public readonly ChunkingHelper Chunker;
        /// <summary>
        /// Connection factory for the index database. Only the second constructor assigns it, and
        /// Status reports error while it is null.
        /// </summary>
        private readonly DbInfo dbInfo;
        /// <summary>
        /// MemoryCache.Default is the process-wide default cache. Entries are keyed by WdPath.key
        /// and hold SapCacheItem values, either real items or placeholders.
        /// </summary>
        private readonly MemoryCache Cache = MemoryCache.Default;
        /// <summary>
        /// Absolute lifetime given to every entry and parent placeholder when CacheAddItem creates
        /// it.
        /// </summary>
        private readonly TimeSpan CacheExpirationTimeSpan = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Set only by the first constructor, to the errorInfo text it receives.
        /// </summary>
        public string Info
        {
            get;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string Name
        {
            // Null-safe, because the first constructor may be given a null detail.
            get { return repositoryDetail?.Name; }
        }

        public Nornenia.Archive.API.PAUser CyroRelUser
        {
            get { return cyroRelUser; }
        }

        /// <summary>
        /// Gets the current status.
        /// </summary>
        public ArchiveLink.ServerStatus Status
        {
            get
            {
                // Running needs both the database info and the detail. The first constructor never
                // assigns dbInfo, so instances built through it always report error.
                if (dbInfo != null && repositoryDetail != null)
                {
                    return ArchiveLink.ServerStatus.running;
                }
                else
                {
                    return ArchiveLink.ServerStatus.error;
                }
            }
        }

        /// <summary>
        /// Info about the archive.
        /// </summary>
        public string InfoArchive
        {
            get
            {
                if (repositoryDetail != null)
                {
                    // For example, ArchName "Main" and ArchId 3 give "Main(3)".
                    return string.Format("{0}({1})", repositoryDetail.ArchName, repositoryDetail.ArchId);
                }
                else
                {
                    return "<error>";
                }
            }
        }

        /// <summary>
        /// Info about the archive unit.
        /// </summary>
        public string InfoUnit
        {
            get
            {
                if (repositoryDetail != null)
                {
                    // Same format for the unit, e.g. UnitName "Mail" and UnitId 2 give "Mail(2)".
                    return string.Format("{0}({1})", repositoryDetail.UnitName, repositoryDetail.UnitId);
                }
                else
                {
                    return "<error>";
                }
            }
        }

        /// <summary>
        /// Exposes the connection info to other classes of the same assembly.
        /// </summary>
        internal DbInfo DatabaseInfo
        {
            get { return dbInfo; }
        }

        public RepositoryDetail Detail
        {
            get { return repositoryDetail; }
        }

        public Nornenia.Archive.EID EidTemplate
        {
            get { return eidTemplate; }
        }

        public log4net.ILog Log { get => log; }

        public string TableFolder
        {
            get { return tableFolder; }
        }

        public string TableDocument
        {
            get { return tableDocument; }
        }

        public string TableAuDocument
        {
            get { return tableAuDocument; }
        }

        public string TableAuContent
        {
            get { return tableAuContent; }
        }

        /// <summary>
        /// Lightweight constructor for a repository whose setup failed elsewhere. It stores
        /// errorInfo, then tries to resolve the table names and mailSplit, and logs a warning
        /// instead of throwing if the archive calls fail. It never assigns dbInfo, eidTemplate,
        /// cyroRelUser or Chunker, so everything that opens a connection through dbInfo meets a
        /// null field.
        /// </summary>
        public RepositoryWebDav(String name, String errorInfo, RepositoryDetail repositoryDetail)
        {
            this.log = log4net.LogManager.GetLogger("BriveVan.ContentServer.ILM." + name);
            this.logCache = log4net.LogManager.GetLogger("BriveVan.ContentServer.ILM." + name + ".Cache");
            this.Info = errorInfo;
            this.repositoryDetail = repositoryDetail;

            try
            {
                PAUser usr = norneniaClient.NorneniaArchive.GetUserByName(cyroRelUserName);
                INorneniaArchive paa = norneniaClient.NorneniaArchive.ConnectRawForServerAnonymous();
                var tns = paa.GetTableName(repositoryDetail.ArchId, repositoryDetail.UnitId);
                var dbScheme = paa.GetDBSchemeForArchive(repositoryDetail.ArchId);

                // The same derivation as in the second constructor, so both constructors produce
                // identical index table names for one repository.
                var dbName = DbInfo.SafeName(repositoryDetail.Name).ToUpperInvariant();

                this.tableFolder = dbScheme + ".IP_DORMELIA_" + dbName + "_FOLDER";
                this.tableDocument = dbScheme + ".IP_DORMELIA_" + dbName + "_DOC";
                
                this.tableAuDocument = tns.Desc;
                this.tableAuContent = tns.Cont;

                var docTemplate = paa.ConTemplate(repositoryDetail.ArchId, repositoryDetail.UnitId);
                // Here mailSplit is read from the content template, the same check the second
                // constructor uses.
                this.mailSplit = docTemplate.UserProps.ContainsKey("ATTACHMENTINDEX");
            }
            catch (Exception ex)
            {
                // Any failure leaves the remaining fields at their defaults. The instance still
                // exists and reports its state through Status and Info.
                log.Warn("The ILM repository '" + name + "' can not be initialized: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Full constructor. It builds DbInfo, the EID template and the table names, resolves the
        /// archive user and tenant, runs EnsureTables, then checks that the unit's document and
        /// content templates contain every column the queries read. Every failure propagates, so an
        /// instance that finishes construction has a database connection and checked columns.
        /// </summary>
        public RepositoryWebDav(RepositoryDetail repositoryDetail, string dbConnectionString, string dbScheme, DatabaseType dbType, ChunkingHelper chunker)
        {
            this.log = log4net.LogManager.GetLogger("BriveVan.ContentServer.ILM." + repositoryDetail.Name);
            this.logCache = log4net.LogManager.GetLogger("BriveVan.ContentServer.ILM." + repositoryDetail.Name + ".Cache");

            dbInfo = new DbInfo(dbConnectionString, dbScheme, dbType);
            this.repositoryDetail = repositoryDetail;
            this.eidTemplate = new Nornenia.Archive.EID(RootFolderId, repositoryDetail.ArchId, repositoryDetail.UnitId);

            var dbName = DbInfo.SafeName(repositoryDetail.Name).ToUpperInvariant();

            this.tableFolder = dbScheme + ".IP_DORMELIA_" + dbName + "_FOLDER";
            this.tableDocument = dbScheme + ".IP_DORMELIA_" + dbName + "_DOC";

            // User lookup and the anonymous raw connection serve only setup work; later operations
            // go through Connect with cyroRelUser.
            PAUser usr = norneniaClient.NorneniaArchive.GetUserByName(cyroRelUserName);
            INorneniaArchive paa = norneniaClient.NorneniaArchive.ConnectRawForServerAnonymous();
            var tns = paa.GetTableName(repositoryDetail.ArchId, repositoryDetail.UnitId);
            this.tableAuDocument = tns.Desc;
            this.tableAuContent = tns.Cont;

            // A user without a tenant (TenantId 0) takes CyroRelSettings.TenantId when settings
            // exist, otherwise the TenantId of the archive whose Id equals ArchId. First throws
            // when ListArchives has no such archive. A new PAUser is created because the tenant is
            // a constructor argument.
            if (usr.TenantId == 0)
            {
                int tenandId = 0;

                if (repositoryDetail.CyroRelSettings == null)
                {
                    tenandId = paa.ListArchives().First(a => a.Id == repositoryDetail.ArchId).TenantId;
                }
                else
                {
                    tenandId = repositoryDetail.CyroRelSettings.TenantId;
                }

                usr = new PAUser(usr.Id, usr.Name, tenandId);
            }
            this.cyroRelUser = usr;
            this.Chunker = chunker;

            // Must run after dbInfo and tableFolder are assigned, because EnsureTables queries the
            // folder table and passes this instance to the script generator.
            EnsureTables();

            // check the templates
            string archName = paa.GetArchiveName(repositoryDetail.ArchId);
            string unitName = paa.GetArchiveUnitName(repositoryDetail.ArchId, repositoryDetail.UnitId);
            IDocument docTemplate = paa.DocTemplate(repositoryDetail.ArchId, repositoryDetail.UnitId);

            // Document-table columns that the document queries select by name and CreateDocument
            // fills. A missing one ends construction with an ArgumentException that names the
            // gaps.
            var dbRequiredDoc = new List<string>() { "SAPREPOSITORY", "SAPOBJECT", "SAPDOCTYPE", "SAPTECHTYPE", "SAPOBJECTID", "SAPDOCID" };
            CheckMissingColumns(dbRequiredDoc, docTemplate.UserProps, archName, unitName, this.tableAuDocument);

            var dbRequiredCon = new List<string>() { "CONSAPTYPE" };
            var contTemplate = paa.ConTemplate(repositoryDetail.ArchId, repositoryDetail.UnitId);
            CheckMissingColumns(dbRequiredCon, contTemplate.UserProps, archName, unitName, this.tableAuContent);

            // Mail split units must also expose DOCFILESIZE, because the document queries read the
            // size from that column instead of CONORIGINALSIZE.
            this.mailSplit = contTemplate.UserProps.ContainsKey("ATTACHMENTINDEX");
            if (this.mailSplit)
            {
                dbRequiredDoc = new List<string>() { "DOCFILESIZE" };
                CheckMissingColumns(dbRequiredDoc, docTemplate.UserProps, archName, unitName, this.tableAuDocument);
            }
        }

        /// <summary>
        /// Collects every required name absent from the template's user properties and reports them
        /// all in one exception. For example, missing SAPOBJECT and SAPDOCID give "(Missing:
        /// SAPOBJECT,SAPDOCID)". It returns without effect when nothing is missing.
        /// </summary>
        private void CheckMissingColumns(List<string> required, IDictionary<string, IDescValue> userProps, string archName, string unitName, string table)
        {
            var missing = required.FindAll(f => !userProps.ContainsKey(f));
            if (missing.Count > 0)
            {
                var missingstr = string.Join(",", missing);

                throw new ArgumentException($"The archive unit '{archName}\\{unitName}' does not have one or more required columns in '{table}' (Missing: {missingstr})!");
            }
        }

        /// <summary>
        /// Connect to NORNENIA and initialize the server side connection.
        /// </summary>
        /// <returns></returns>
        private INorneniaArchive Connect(DBAccess.DBContext dbCtx = null)
        {
            // Opens an archive session as cyroRelUser. With a dbCtx, the session receives the open
            // connection and transaction for eidTemplate.Archive, so archive work done through it
            // shares the caller's connection and transaction. Failures are logged and rethrown
            // unchanged.
            try
            {
                var paa = norneniaClient.Connect(cyroRelUser);

                if (dbCtx != null)
                {
                    paa.SetDbConnection(eidTemplate.Archive, dbCtx.Connection, dbCtx.Transaction);
                }

                return paa;
            }
            catch (Exception ex)
            {
                log.Error("Unable to connect to Nornenia.Archive!", ex);
                throw;
            }
        }

        // Database

        private void EnsureTables()
        {
            // Uses folder row 0's MODIFIEDDATE as a schema stamp and compares it with the UTC
            // last-write time of this assembly's file. When they differ by more than 30 seconds in
            // either direction, the generated DDL runs statement by statement. For example,
            // 10:00:05 against 10:00:00 is 5 s and nothing runs; a missing row gives
            // DateTime.MinValue and the scripts run.
            using (var db = dbInfo.GetConnection())
            using (var cmd = db.CreateCommand(null, $"select MODIFIEDDATE from {tableFolder} where id = 0"))
            {
                var dtcre = ConvertValue<DateTime>(cmd.ExecuteScalarIgnoreNoObject(), DateTime.MinValue);

                var dllDate = File.GetLastWriteTimeUtc(this.GetType().Assembly.Location);

                // Duration() makes the gap symmetric, so a stamp newer than the assembly also
                // triggers the scripts once it differs by more than 30 s.
                var datediff = (dtcre - dllDate).Duration();
                if (datediff.TotalSeconds > 30)
                {
                    log.Info("Creating DB structure for repository " + Name + "!");

                    // The scripts receive dllDate, and the same command object is reused for each
                    // piece after the stamp query.
                    var scripts = WebDavILM.GenerateScriptSplitted(this, dbInfo.DbType, dllDate);
                    foreach (var s in scripts)
                    {
                        var script = s.Trim();
                        // Empty pieces from splitting are skipped, so ExecuteNonQuery never runs
                        // blank text.
                        if (!string.IsNullOrWhiteSpace(script))
                        {
                            cmd.CommandText = script;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the document named by the last path segment directly under a folder that the
        /// caller has already read. A null folder and a missing row both end in HttpException 404.
        /// </summary>
        private SapDocument GetDocument(DBContext db, SapItem folder, WdPath paths)
        {
            // THE WORKING FOLDER HAS TO BE READ BEFORE
            var fileName = paths.GetName();
            SapDocument document = null;

            if (folder == null)
            {
                throw new HttpException(404, "The folder '" + paths.fullUrl + "' does not exist!");
            }

            // The select matches PARENT_ID and NAME exactly; the parent folder is passed on so the
            // document inherits its retention and holds.
            using (var dbDocumentSelect = DbCreateSelectFolderChildDocument(db, folder.Id, fileName))
            {
                document = ReadDocumentFromDB(dbDocumentSelect, folder);
                if (document == null)
                {
                    throw new HttpException(404, "The document '" + paths.fullUrl + "' does not exist!");
                }
            }

            return document;
        }

        /// <summary>
        /// Finds the document whose DOCID or DOCID_AL_REF equals docid. Its ParentId is then used
        /// to load the parent folder together with its ancestor rows, and that folder's effective
        /// expiration and holds are merged into the document. Returns null when no row matches. A
        /// given dBContext makes the lookup run on that existing connection.
        /// </summary>
        internal SapDocument GetDocument(string docid, DBAccess.DBContext dBContext = null)
        {
            using (var db = dbInfo.GetConnection(explicitDb: dBContext))
            {
                SapDocument document;

                using (var dbDocumentSelect = DbCreateSelectDocument(db, docid))
                {
                    // No parent folder is known yet, so readParent takes ParentId from column 23
                    // and Path stays the plain NAME.
                    document = ReadDocumentFromDB(dbDocumentSelect, null, true);
                }

                if (document != null)
                {
                    using (var dbFolderSelect = DbCreateSelectFolderInfo(db, document.ParentId))
                    {
                        var folder = ReadFolderFromDB(dbFolderSelect);
                        document.SetParent(folder.ExpirationDate, folder.LegalHold);
                    }
                }
                return document;
            }
        }

        /// <summary>
        /// Adds the link prefix before matching SAPDOCID, so "ABC" searches for "LINK:ABC". No
        /// parent folder is merged, so the result carries only the document's own expiration and
        /// holds.
        /// </summary>
        internal SapDocument GetDocumentSapDocId(string sapDocid, DBAccess.DBContext dBContext = null)
        {
            using (var db = dbInfo.GetConnection(explicitDb: dBContext))
            using (var dbDocumentSelect = DbCreateSelectDocumentSapDocId(db, sapDocid))
            {
                SapDocument document = ReadDocumentFromDB(dbDocumentSelect, null, true);
                return document;
            }
        }

        /// <summary>
        /// Serves GET and HEAD for a path. FindItem resolves it, cache first. A folder goes to
        /// folderFound or is rejected with 404. For a document, the archive record is retrieved
        /// once and stored on the SapDocument, and the first file of its first content is sent.
        /// Returns 0; the real status is written to httpResponse.
        /// </summary>
        internal HttpStatusCode GetDocument(HttpContext context, WdPath paths, bool headerOnly, string rangeHeader = null, Func<SapItem, HttpStatusCode> folderFound = null)
        {
            var httpResponse = context.Response;

            using (var db = dbInfo.GetConnection(false))
            {
                // The cache may answer here, so a document found earlier can come back with its
                // archive record already attached.
                var cacheSearchResult = FindItem(paths, db, FindItemType.Any, out var sapItem);
                if (FindItemResult.NotFound == cacheSearchResult)
                {
                    throw new HttpException(404, "The path " + paths.fullUrl + " was not found!");
                }

                var sapDocument = sapItem as SapDocument;

                // SEARCH FOR DOCUMENT
                if (sapDocument == null)
                {
                    if (folderFound == null)
                    {
                        throw new HttpException(404, "The document " + paths.fullUrl + " was not found!");
                    }
                    return folderFound.Invoke(sapItem);
                }

                // The document was found

                // Get the document from IPA based on the feched document data
                IDocument docIpa = sapDocument.Document;
                INorneniaArchive paa = null;
                // Stored on the SapDocument, which may be the cached object, so later requests for
                // the same path skip Retrieve until the cache entry is removed or expires. The
                // content count is therefore checked only on the first retrieval.
                if (null == docIpa)
                {
                    paa = Connect(db);
                    docIpa = paa.Retrieve(new EID(eidTemplate, sapDocument.Docid));
                    sapDocument.Document = docIpa;

                    if (docIpa.ContentCount < 1)
                    {
                        throw new HttpException(404, "The document '" + paths.fullUrl + "' does not have a content!");
                    }
                }

                // get the first file from the document. This is the original file! This is always the first file!
                var file = docIpa.Contents[0].File;
                // A negative size means the size becomes known only after ArchiveLink.GetFile has
                // fetched the file. This branch therefore reads the file even for a HEAD request.
                if (file.Size < 0)
                {
                    /// The size of the file is unknown.
                    /// - The file is READ from the icso cache (local or remote),
                    /// - FileInfo will be filled after that, than the file size is known!?

                    if (paa == null)
                    {
                        paa = Connect(db);
                    }

                    // Read from ArchiveLink
                    using (var fileIpaCached = ArchiveLink.GetFile(file.Id, paa))
                    {
                        var contentStream = fileIpaCached.File;

                        var length = fileIpaCached.GetSize();
                        // Parsed against the real length. A null result sends the whole file, and
                        // only RequestRanges[0] is ever served, so further ranges in the header
                        // have no effect.
                        var reqRange = RangeRequest.TryCreate(rangeHeader, length);

                        if (headerOnly)
                        {
                            GetDocumentWriteHead(httpResponse, sapDocument, length);
                        }
                        else
                        {
                            // partial
                            if (reqRange != null)
                            {
                                var range = reqRange.RequestRanges[0];
                                // The requested slice is cut out of the fetched file stream
                                // instead of being requested from the archive.
                                contentStream = new ReadStreamRange(fileIpaCached.File, range.Start, range.Length);
                                httpResponse.StatusCode = 206; // 206 Partial Content
                            }
                            else
                            {
                                httpResponse.StatusCode = 200; // OK
                            }

                            // Headers come first so that AddCompressionIfSupported can then remove
                            // the uncompressed Content-Length. Compression is skipped for partial
                            // responses so the Content-Range offsets keep describing uncompressed
                            // bytes.
                            GetDocumentWriteHead(httpResponse, sapDocument, length, reqRange?.RequestRanges[0]);
                            if (reqRange == null)
                                AddCompressionIfSupported(context);
                            httpResponse.TransmitStream(contentStream, 0);
                        }

                        // commit or rollback is not needed, no operation has changed the database!
                        return 0;
                    }
                }
                else
                {
                    // File is known
                    // With known size we can read the file without caching!
                    var length = file.Size;

                    var reqRange = RangeRequest.TryCreate(rangeHeader, length);

                    if (headerOnly)
                    {
                        GetDocumentWriteHead(httpResponse, sapDocument, length);
                    }
                    else
                    {
                        if (paa == null)
                        {
                            paa = Connect(db);
                        }

                        // Same order as above: headers first, then compression, which drops
                        // Content-Length.
                        GetDocumentWriteHead(httpResponse, sapDocument, length, reqRange?.RequestRanges[0]);
                        if (reqRange == null)
                            AddCompressionIfSupported(context);

                        if (reqRange != null)
                        {
                            var ranges = reqRange.RequestRanges[0];
                            httpResponse.StatusCode = 206; // 206 Partial Content
                            // Only the requested bytes are requested from the archive, using the
                            // range's Start and Length.
                            using (FileOut fileOut = paa.GetFileRange(file.Id, ranges.Start, ranges.Length))
                            {
                                httpResponse.TransmitStream(fileOut.File, 0);
                            }
                        }
                        else
                        {
                            httpResponse.StatusCode = 200; // OK
                            // The full file goes through ArchiveLink.GetFile, the same call the
                            // unknown-size branch uses.
                            using (var fileIpaCached = ArchiveLink.GetFile(file.Id, paa))
                            {
                                httpResponse.TransmitStream(fileIpaCached.File, 0);
                            }
                        }
                    }
                }
            }

            return 0;
        }

        #region Compression 

        /// <summary>
        /// Substring test only. Any header containing "gzip" or "deflate" counts, whatever quality
        /// values follow, and a missing or empty header counts as no support.
        /// </summary>
        private static bool IsCompressSupported(System.Web.HttpContext context)
        {
            var acceptEncoding = context.Request.Headers["Accept-Encoding"];
            if (!string.IsNullOrEmpty(acceptEncoding))
            {
                if (acceptEncoding.Contains("gzip") ||
                    acceptEncoding.Contains("deflate"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Add gzip or deflate compression, if the client is supporting the compressed output. The
        /// Content-Length of the uncompressed content is removed then.
        /// </summary>
        /// <param name="context"></param>
        public static void AddCompressionIfSupported(System.Web.HttpContext context)
        {
            // A missing header leaves the response uncompressed. When both encodings appear, gzip
            // wins, because it is tested first; for example, "deflate, gzip" yields gzip.
            var acceptEncoding = context.Request.Headers["Accept-Encoding"];
            if (acceptEncoding == null)
            {
                /// Accepted encoding is not defined, don't compress!
                return;
            }

            var response = context.Response;
            if (acceptEncoding.Contains("gzip"))
            {
                // Response.Filter wraps the current output filter, so everything written
                // afterwards, including TransmitStream output, passes through the compressor.
                response.Filter = new GZipStream(response.Filter, CompressionMode.Compress);
                response.Headers.Remove("Content-Encoding");
                response.Headers.Remove("Content-Length");
                response.AppendHeader("Content-Encoding", "gzip");
                response.AppendHeader("Vary", "Content-Encoding");
            }
            else if (acceptEncoding.Contains("deflate"))
            {
                // Same header handling as the gzip branch, with deflate as the encoding.
                response.Filter = new DeflateStream(response.Filter, CompressionMode.Compress);
                response.Headers.Remove("Content-Encoding");
                response.Headers.Remove("Content-Length");
                response.AppendHeader("Content-Encoding", "deflate");
                response.AppendHeader("Vary", "Content-Encoding");
            }
        }

        #endregion

        /// <summary>
        /// Write headers for GET response
        /// </summary>
        private void GetDocumentWriteHead(HttpResponse httpResponse, SapDocument document, long totalSize, RangeRequest.RangeValue range = null)
        {
            // The file name goes into Content-Disposition exactly as stored. The content type
            // prefers the stored AlMimeType and otherwise comes from MIMEResolver by the name's
            // extension.
            httpResponse.AddHeader("Content-Disposition", "inline; filename=" + document.Name);
            httpResponse.ContentType = String.IsNullOrEmpty(document.AlMimeType) ? MIMEResolver.GetMimeType(Path.GetExtension(document.Name)) : document.AlMimeType;

            if (range == null)
            {
                httpResponse.AddHeader("Content-Length", totalSize.ToString());
            }
            else
            {
                // With a range, for example Start 0, End 499 and total 1000, the header reads
                // "bytes 0-499/1000", and Content-Length becomes the range's own Length.
                httpResponse.AddHeader("Content-Range", $"bytes {range.Start}-{range.End}/{totalSize}");
                httpResponse.AddHeader("Content-Length", range.Length.ToString());

                //http status code 206 in the calling function
            }
        }

        /// <summary>
        /// Reads the columns that folder and document selects share: 0 ID, 1 name or full path, 2
        /// created, 3 modified, 4 expiration, 5 legal hold, 6 start of retention, 7 compulsory
        /// destruction, 8 origin. With a parent, the path becomes parent path + "/" + name; without
        /// one, column 1 is taken as the full path and Name is its last segment.
        /// </summary>
        private void ReadChildCommon(IDataReader reader, SapItem item, SapItem parentFolder)
        {
            item.Id = ConvertValue<long>(reader, 0);

            var name = GetValue<string>(reader, 1, "");

            if (parentFolder != null)
            {
                item.Path = parentFolder.Path + "/" + name;
                item.Name = name;
            }
            else
            {
                item.Path = name;
                item.Name = WdPath.GetName(name);
            }

            // Missing creation and modification dates fall back to DateTime.MinValue, and missing
            // retention dates fall back to SapDate.NotSetDate, the value the retention checks
            // treat as "no date".
            item.Created = GetValue(reader, 2, DateTime.MinValue);
            item.Modified = GetValue(reader, 3, DateTime.MinValue);
            item.ExpirationDate = GetValue(reader, 4, SapDate.NotSetDate);

            var holdStr = GetValue<string>(reader, 5);
            // Holds are stored as one string and parsed by SapLegalHold.FromDB, then appended to
            // whatever holds the item already has.
            if (!string.IsNullOrEmpty(holdStr))
            {
                item.AddHoldList(SapLegalHold.FromDB(holdStr));
            }

            item.StartOfRetention = GetValue(reader, 6, SapDate.NotSetDate);
            item.CompulsoryDestructionDate = GetValue(reader, 7, SapDate.NotSetDate);
            item.Origin = GetValue<string>(reader, 8);
        }

        /// <summary>
        /// Folder rows carry FULLPATH in column 1, so no parent path is put in front. The parent
        /// only passes on its expiration date and legal holds through SetParent.
        /// </summary>
        private SapItem ReadChildFolder(IDataReader reader, SapItem parent)
        {
            var folder = new SapItem(true);
            ReadChildCommon(reader, folder, null);
            if (parent != null)
            {
                folder.SetParent(parent.ExpirationDate, parent.LegalHold);
            }
            return folder;
        }

        /// <summary>
        /// Reads columns 9 to 22 after the shared ones, in the select-list order of the
        /// DbCreateSelect*Document* commands. Column 11 is the size that mailSplit chooses, and
        /// column 22 is DOCID_AL_REF. With readParent, ParentId comes from column 23, which only
        /// DbCreateSelectDocument and DbCreateSelectDocumentSapDocId select.
        /// </summary>
        private SapDocument ReadChildDocument(IDataReader reader, SapItem parent, bool readParent = false)
        {
            var document = new SapDocument();
            ReadChildCommon(reader, document, parent);

            document.Docid = GetValue<string>(reader, 9);
            document.IsArchiveLink = ConvertValue<bool>(reader, 10);
            document.DocSize = ConvertValue<long>(reader, 11);
            document.AlTable = GetValue<string>(reader, 12);
            document.AlStoreDate = GetValue<DateTime>(reader, 13);
            document.AlCrepId = GetValue<string>(reader, 14);
            document.AlObjType = GetValue<string>(reader, 15);
            document.AlDocType = GetValue<string>(reader, 16);
            document.AlDocClass = GetValue<string>(reader, 17);
            document.AlObjId = GetValue<string>(reader, 18);
            document.AlMimeType = GetValue<string>(reader, 19);
            document.AlDocId = GetValue<string>(reader, 20);
            document.AlSid = GetValue<string>(reader, 21);
            document.AlDocRef = GetValue<string>(reader, 22);

            // SAPDOCID is stored with the link prefix in the archive. It is removed here, so
            // AlDocId and its WebDAV property show the bare value.
            document.AlDocId = SapDocument.RemoveSapDocIdLink(document.AlDocId);

            if (parent != null)
            {
                document.SetParent(parent.ExpirationDate, parent.LegalHold);
                document.ParentId = parent.Id;
            }

            // readParent overrides the ParentId taken from a parent argument, since column 23 is
            // the row's own parent.
            if (readParent)
            {
                document.ParentId = ConvertValue<long>(reader, 23, 0L);
            }

            return document;
        }

        /// <summary>
        /// Reads a folder row from a DbCreateSelectFolderInfo query, whose columns are 0 ID, 1
        /// created, 2 modified, 3 expiration, 4 hold, 5 start, 6 compulsory, 7 origin. Name and
        /// Path come from the argument instead of the row.
        /// </summary>
        private SapItem ReadFolder(IDataReader reader, string path)
        {
            var sap = new SapItem(true);
            sap.Name = WdPath.GetName(path);
            sap.Path = path;

            sap.Id = ConvertValue<long>(reader, 0);
            sap.Created = GetValue(reader, 1, DateTime.MinValue);
            sap.Modified = GetValue(reader, 2, DateTime.MinValue);
            sap.ExpirationDate = GetValue(reader, 3, SapDate.NotSetDate);

            var holdStr = GetValue<string>(reader, 4);
            if (!string.IsNullOrEmpty(holdStr))
            {
                sap.AddHoldList(SapLegalHold.FromDB(holdStr));
            }

            sap.StartOfRetention = GetValue(reader, 5, SapDate.NotSetDate);
            sap.CompulsoryDestructionDate = GetValue(reader, 6, SapDate.NotSetDate);
            sap.Origin = GetValue<string>(reader, 7);

            return sap;
        }

        /// <summary>
        /// Same column layout as the overload above, but Path is the FULLPATH in column 9.
        /// PARENT_ID in column 8 is not read.
        /// </summary>
        private SapItem ReadFolder(IDataReader reader)
        {
            var sap = new SapItem(true);

            sap.Id = ConvertValue<long>(reader, 0);
            sap.Created = GetValue(reader, 1, DateTime.MinValue);
            sap.Modified = GetValue(reader, 2, DateTime.MinValue);
            sap.ExpirationDate = GetValue(reader, 3, SapDate.NotSetDate);
            var holdStr = GetValue<string>(reader, 4);
            if (!string.IsNullOrEmpty(holdStr))
            {
                sap.AddHoldList(SapLegalHold.FromDB(holdStr));
            }
            sap.StartOfRetention = GetValue(reader, 5, SapDate.NotSetDate);
            sap.CompulsoryDestructionDate = GetValue(reader, 6, SapDate.NotSetDate);
            sap.Origin = GetValue<string>(reader, 7);
            var name = GetValue<string>(reader, 9);
            sap.Name = WdPath.GetName(name);
            sap.Path = name;
            return sap;
        }

        /// <summary>
        /// Read a folder ip within a recursion
        /// </summary>
        private void ReadFolderUpdate(SapItem folder, IDataReader reader)
        {
            DateTime expirationDate = GetValue(reader, 3, SapDate.NotSetDate);
            string holdStr = GetValue<string>(reader, 4);
            var holds = SapLegalHold.FromDB(holdStr);
            folder.SetParent(expirationDate, holds);
        }

        /// <summary>
        /// Walk expensive item upward the hierachy and select all documents with changed retention time
        /// </summary>
        /// <param name="explicitDb"></param>
        /// <param name="explicitItemId">If explicitItemId is set, update only on this given folder or document, otherwise update everythink changed</param>
        /// <param name="isDocument">The expicitItemId item ist a document</param>
        /// <returns></returns>
        internal int UpdateRetentionOnFiles(DBContext explicitDb = null, long? explicitItemId = null, bool isDocument = false)
        {
            // This method reads all documents inside the folder and check the relation to the archive system.
            // It sould read the document archive entry (expensive) and write to file if neccessary.

            log.Info("UpdateRetentionOnFiles: " + Name);

            // Runs in one transactional connection, or inside explicitDb when given. The
            // UPDATE_EXP_DATE resets of all batches are committed together at the end.
            var updatedCount = 0;
            using (var db = dbInfo.GetConnection(true, explicitDb))
            using (var dbSelDoc = db.Connection.CreateCommand(db.Transaction))
            using (var dbSelArFolder = db.Connection.CreateCommand(db.Transaction))
            using (var dbSelFolder = DbCreateSelectFolderInfo(db, 0))
            {
                // There are three selections. A folder id selects flagged documents anywhere below
                // that folder, through a recursive CTE on SQL Server or CONNECT BY otherwise. A
                // document id with isDocument selects only that row. No id selects every flagged
                // document. Each result is ordered by PARENT_ID.
                if(explicitItemId.HasValue && !isDocument)
                {
                    if (db.Connection.IsMSSQL)
                    {
                        dbSelDoc.CommandText = $"with rec as (select f.ID from {tableFolder} f where ID = {dbSelDoc.AddParameterIn("FID", DbType.Int64, explicitItemId.Value)} UNION ALL" +
                            $"\tselect f.ID from {tableFolder} f inner join rec on f.PARENT_ID = rec.ID)\r\n" +
                            $"select cs.ID,cs.NAME,d.DOCCREATIONDATE, d.DOCLASTMODIFIEDDATE,cs.EXPIRATION_DATE,cs.LEGAL_HOLD,cs.START_OF_RETENTION,cs.COMPULSORY_DESTRUCTION_DATE,cs.ORIGIN, cs.PARENT_ID, cs.DOCID\r\n" +
                            $"\tfrom {tableDocument} cs  \r\n" +
                            $"\tinner join {tableAuDocument} d on d.DOCID = cs.DOCID\r\n" +
                            $"\twhere UPDATE_EXP_DATE = 1\r\n" +
                            $"\tand PARENT_ID in (select ID from rec)\r\n" +
                            $"order by cs.PARENT_ID";
                    }
                    else
                    {
                        dbSelDoc.CommandText = $"select cs.ID,cs.NAME,d.DOCCREATIONDATE, d.DOCLASTMODIFIEDDATE,cs.EXPIRATION_DATE,cs.LEGAL_HOLD,cs.START_OF_RETENTION,cs.COMPULSORY_DESTRUCTION_DATE,cs.ORIGIN, cs.PARENT_ID, cs.DOCID\r\n" +
                            $"\tfrom {tableDocument} cs  \r\n" +
                            $"\tinner join {tableAuDocument} d on d.DOCID = cs.DOCID\r\n" +
                            $"\twhere UPDATE_EXP_DATE = 1\r\n" +
                            $"    and PARENT_ID in (select ID from {tableFolder} f CONNECT BY PRIOR f.ID = f.PARENT_ID START WITH id = {dbSelDoc.AddParameterIn("FID", DbType.Int64, explicitItemId.Value)})\r\n" +                            
                            $"order by cs.PARENT_ID";
                    }
                }
                else
                {
                    dbSelDoc.CommandText = $"select cs.ID,cs.NAME,d.DOCCREATIONDATE, d.DOCLASTMODIFIEDDATE,cs.EXPIRATION_DATE,cs.LEGAL_HOLD,cs.START_OF_RETENTION,cs.COMPULSORY_DESTRUCTION_DATE,cs.ORIGIN, cs.PARENT_ID, cs.DOCID\r\n" +
                            $"\tfrom {tableDocument} cs  \r\n" +
                            $"\tinner join {tableAuDocument} d on d.DOCID = cs.DOCID\r\n" +
                            $"\twhere UPDATE_EXP_DATE = 1" + $"{(explicitItemId.HasValue ? (" AND cs.ID = " + dbSelDoc.AddParameterIn("DID", DbType.Int64, explicitItemId.Value)): "")}\r\n" +
                            $"order by cs.PARENT_ID";
                }

                // Prepared once and run for each handled document to clear its flag. The initial
                // parameter value is replaced through SetParamValue before every execution.
                dbSelArFolder.CommandText = "UPDATE " + tableDocument + " SET UPDATE_EXP_DATE=NULL where ID = " + dbSelArFolder.AddParameterIn("ID", DbType.Int64, 0L);

                // currentFolder keeps the last loaded parent across batches. paaServer is opened
                // on first need. failedIds holds rows whose flag stays set, so later passes skip
                // them.
                SapItem currentFolder = null;
                INorneniaArchive paaServer = null;
                var failedIds = new HashSet<long>();

                var isFullBatch = true;
                while (isFullBatch)
                {
                    // ITERATE

                    isFullBatch = false;
                    // repack holds the current batch of at most 5000 documents, read before any
                    // archive call so the reader is closed while the update command runs.
                    var repack = new List<SapDocument>();

                    using (var dbReader = dbSelDoc.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            // A batch holds at most 5000 documents. Reading row 5001 stops the
                            // reader and marks the batch as full, so the outer loop runs the same
                            // query again. That second run only returns the rest because each
                            // handled document has its UPDATE_EXP_DATE cleared below, and
                            // documents that failed in this run are skipped.
                            if (repack.Count >= 5000)
                            {
                                isFullBatch = true;
                                break;
                            }

                            var document = new SapDocument();
                            // In this select PARENT_ID and DOCID sit at columns 9 and 10, unlike
                            // the child document queries. They are read directly, and
                            // ReadChildCommon fills columns 0 to 8.
                            document.ParentId = ConvertValue<long>(dbReader, 9);
                            document.Docid = ConvertValue<string>(dbReader, 10);
                            ReadChildCommon(dbReader, document, null);

                            if (failedIds.Contains(document.Id))
                            {
                                continue;
                            }

                            repack.Add(document);
                        }
                    }

                    foreach (var document in repack)
                    {
                        try
                        {
                            log.Info("UpdateRetentionOnFiles: DOCID: " + document.Docid);
                            // Get new retention time
                            long folderId = document.ParentId;
                            // Combine the documents retention and legalhold with folder data
                            if (null == currentFolder || currentFolder.Id != folderId)
                            {
                                // Reloaded only when the parent changes. Because rows are ordered
                                // by PARENT_ID, parents 5, 5, 7 cause two folder reads.
                                dbSelFolder.SetParameter(0, folderId);
                                currentFolder = ReadFolderFromDB(dbSelFolder);
                            }

                            // Merges the folder chain's effective values, so the date sent to the
                            // archive is never earlier than the folder's date.
                            document.SetParent(currentFolder.ExpirationDate, currentFolder.LegalHold);

                            // Documents without a date, or with UnknownDate, are not sent to the
                            // archive. They still reach the flag reset below, so they leave the
                            // queue.
                            if (document.ExpirationDate == SapDate.NotSetDate)
                            {
                                log.Warn(string.Format("UpdateRetentionOnFiles: DOCID: {0}, skip because of date: {1}", document.Docid, document.ExpirationDate));
                            }
                            else if (document.ExpirationDate == SapDate.UnknownDate)
                            {
                                // Wenn aus archive auf "keine Aufbewahrungsfrist" zurückgestellt wird, darf nicht aus ILM entfernt werden!!!
                                log.Warn(string.Format("UpdateRetentionOnFiles: DOCID: {0}, skip because of date: {1}", document.Docid, document.ExpirationDate));
                            }
                            else
                            {
                                // read document from archive and update the retention on the archive
                                if (null == paaServer)
                                {
                                    paaServer = Connect(db);
                                }

                                // The archive receives the merged expiration date for the
                                // document's EID.
                                paaServer.ChangeRetentionTime(new EID(eidTemplate, document.Docid), document.ExpirationDate);
                            }

                            dbSelArFolder.SetParamValue(0, document.Id);
                            dbSelArFolder.ExecuteNonQuery();
                            // The count covers skipped dates as well as archive updates, because
                            // both clear the flag.
                            updatedCount++;
                        }
                        catch (Exception ex)
                        {
                            log.Error("UpdateRetentionOnFiles: DOCID: " + document.Docid + " failed to update the retention time! Error: " + ex.Message, ex);
                            // Without an explicit item, the failure is recorded and the loop
                            // continues, and the row keeps its flag for a later run. With an
                            // explicit item, the exception ends the call before Commit.
                            failedIds.Add(document.Id);
                            if (explicitItemId.HasValue)
                            {
                                // this is an used call
                                throw new Exception($"Unable to update the retention times for all documents inside the folder {explicitItemId}. {ex.Message}", ex);
                            }
                        }
                    }
                }
                // A single commit for all batches; a throw above skips it.
                db.Commit();
            }
            log.Info($"UpdateRetentionOnFiles: {Name} -> {updatedCount}");
            return updatedCount;
        }

        /// <summary>
        /// Uploads a document. It resolves the exact parent folder, may link the upload to an
        /// archive document found by the al_doc_id header, archives the body as a new document with
        /// the al_* headers copied into template properties, then inserts the index row. eidOut
        /// gets the new EID in path form and documentId the generated index ID. The archive
        /// document exists before the insert, so a duplicate name is detected only at the insert,
        /// as 409.
        /// </summary>
        internal HttpStatusCode CreateDocument(WdPath path, Stream stream, NameValueCollection headers, out string eidOut, out long documentId)
        {
            // Presizes the chunker file when Content-Length is known. With -1 the stream grows
            // during the copy.
            Stream GetFileFromChunker(ChunkingHelper chunker, long length)
            {
                // File from Chunker
                var fileStream = chunker.AddFile();
                if (length > 0)
                {
                    fileStream.SetLength(length);
                }
                return fileStream;
            }

            // Hole document information
            using (var db = dbInfo.GetConnection(true))
            {
                // Find folder
                if (path.pathSplitted == null)
                {
                    throw new HttpException(409, "Document not allowed here '" + path.fullUrl + "'!");
                }

                // ExactFolderOnly selects the parent path itself. A cached entry returned for that
                // key may be a document, which the IsFile check catches.
                var res = FindItem(path.GetParent(), db, FindItemType.ExactFolderOnly, out var folder);
                // The parent has to exist!
                if (null == folder)
                {
                    throw new HttpException(409, "The parent for the new document '" + path.fullUrl + "' does not exist!");
                }

                if (folder.IsFile)
                {
                    throw new HttpException(409, "The parent for the new document '" + path.fullUrl + "' is a file!");
                }

                // Filter and select a document from ImageSAP
                var sapDocId = headers["al_doc_id"];
                string sapOrigin = null;

                EID newArLink = null;
                var hasImageSap = !string.IsNullOrWhiteSpace(sapDocId);

                var paaArchive = Connect(db);

                EID eidArDoc = null;

                // The whole unit is searched for SAPDOCID equal to the raw header value. When
                // several documents match, the lowest DocID wins. When the target folder is
                // protected, that document's retention is set to the folder's expiration date at
                // once.
                if (hasImageSap)
                {
                    var arDocs = paaArchive.SearchDocumentsAll(eidTemplate.Archive, eidTemplate.ArchiveUnit, new DescValue[] { new DescValue("SAPDOCID", sapDocId) });
                    if (arDocs.Count > 0)
                    {
                        var arDoc = arDocs.Count > 0 ? arDocs.OrderBy(d => d.DocID).First() : arDocs[0];
                        eidArDoc = arDoc.Eid;
                        log.InfoFormat("The archive-link document for the new document '{0}' was found (sapDocid: {1}, eid: {2})!", path.fullUrl, sapDocId, eidArDoc);

                        if (folder.IsProtected)
                        {
                            paaArchive.ChangeRetentionTime(eidArDoc, folder.ExpirationDate);
                        }
                        newArLink = arDoc.Eid;
                    }
                    else
                    {
                        // When nothing matches, the verify option decides: off logs and continues,
                        // leaving the link to be set later; on rejects the upload with 409.
                        if (!ReadIlmCreateDocumentVerifyExisting(headers))
                        {
                            log.InfoFormat("The archive-link document for the new document '{0}' is not created yet (sapDocid: {1})!", path.fullUrl, sapDocId);
                        }
                        else
                        {
                            throw new HttpException(409, "The archive-link document for the new document '" + path.fullUrl + "' does not exist (" + sapDocId + ")!");
                        }
                        // Document is not ready yet!
                    }
                }

                // Create the new document
                var docToCreate = paaArchive.DocTemplate(eidTemplate.Archive, eidTemplate.ArchiveUnit);
                var conToCreate = paaArchive.ConTemplate(eidTemplate.Archive, eidTemplate.ArchiveUnit);
                docToCreate.Contents.Add(conToCreate);

                docToCreate.UserProps["WEBDAVNAME"].Value = path.GetName();
                docToCreate.UserProps["SAPREPOSITORY"].Value = headers["al_crep_id"];
                docToCreate.UserProps["SAPOBJECT"].Value = headers["al_obj_type"];
                docToCreate.UserProps["SAPDOCTYPE"].Value = headers["al_doc_type"];
                docToCreate.UserProps["SAPTECHTYPE"].Value = headers["al_doc_class"];
                docToCreate.UserProps["SAPOBJECTID"].Value = headers["al_obj_id"];
                conToCreate.UserProps["CONSAPTYPE"].Value = headers["al_mime_type"];
                conToCreate.UserProps["CONSAPCOMPID"].Value = "data";

                var sapDocIdArchive = docToCreate.UserProps["SAPDOCID"];
                // The archive stores SAPDOCID with the link prefix. Without an al_doc_id header,
                // AddSapDocIdLink returns null and a new GUID in "N" format, 32 hex digits, is
                // used.
                sapDocIdArchive.Value = SapDocument.AddSapDocIdLink(sapDocId) ?? Guid.NewGuid().ToString("N");

                // Get content
                var length = ArchiveLink.GetHeaderValue<long>(headers, "Content-Length", -1L);

                // If byte size is lower than IlmMaxMemFileBytes the file is stored to memory,
                // in other case the file is hold and transfered from the disk
                var saveFileInMemory = length >= 0 && length <= int.MaxValue && length < Detail.IlmMaxMemFileBytes;

                EID eidNew;
                using (var localFileStream = saveFileInMemory
                    ? (Stream)(new MemoryStream((int)length))
                    : GetFileFromChunker(Chunker, length))
                {
                    // Copy remote to local stream and calculate Md5
                    Md5Value md5 = CopyWithMD5(stream, localFileStream);
                    // The copy leaves the stream at its end; rewinding lets the archive read from
                    // the first byte. SetClientFile receives the length and MD5 from this single
                    // pass.
                    localFileStream.Position = 0;

                    conToCreate.File.SetClientFile(localFileStream, path.GetName(), localFileStream.Length, md5);

                    // Only a real folder date, neither NotSetDate nor UnknownDate, becomes the
                    // archive's explicit retention date.
                    if (folder.UseExpirationDateForArchive)
                    {
                        docToCreate.ExplicitRetentionDate = folder.ExpirationDate;
                    }

                    // Archive runs inside the using block so that the local stream is still open
                    // while the archive reads it.
                    eidNew = paaArchive.Archive(docToCreate);
                }

                eidOut = eidNew.PathFormat();

                // Add the document to the ILM index table
                using (var dbInsert = db.Connection.CreateInsert(db.Transaction, tableDocument))
                {
                    dbInsert.AddValue("PARENT_ID", DbType.Int64, folder.Id);
                    // DOCID and DOCID_AL_REF are limited to 28 characters and ORIGIN to 74.
                    // ARCHIVELINK records whether an al_doc_id header came with the request, even
                    // when no matching archive document was found.
                    dbInsert.AddValue("DOCID", DbType.AnsiString, eidNew.DocID, 28);
                    dbInsert.AddValue("ARCHIVELINK", DbType.Boolean, hasImageSap, 1);
                    dbInsert.AddValue("NAME", DbType.String, path.GetName());
                    // ExpirationDateForDB turns NotSetDate into null, so a folder without a date
                    // writes NULL.
                    dbInsert.AddValue("EXPIRATION_DATE", DbType.DateTime, folder.ExpirationDateForDB, 0);
                    // sapOrigin is null on this path, so ORIGIN is written as NULL.
                    dbInsert.AddValue("ORIGIN", DbType.String, sapOrigin, 74);
                    dbInsert.AddValue("DOCID_AL_REF", DbType.AnsiString, newArLink?.DocID, 28);

                    // Set the auto number column
                    dbInsert.SetAutoKeyParameter("ID", DbType.Int64, 0);
                    try
                    {
                        dbInsert.Execute();
                    }
                    catch (NorneniaDBException norneniaEx) when (norneniaEx.IsUniqueKeyException())
                    {
                        // Document in target folder and the given name is already available --> http 409
                        throw new HttpException(409, "The document for the new path '" + path.fullUrl + "' already exists!");
                    }

                    // The generated index key is what the caller receives as documentId.
                    documentId = Convert.ToInt64(dbInsert.AutoKeyValue);
                }


                db.Commit();
            }
            return HttpStatusCode.Created;
        }

        /// <summary>
        /// Copy a file from the source stream to the target stream and calculate the MD5 chksum.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        /// <remarks>
        /// https://geeksforgeeks.org/how-to-compute-the-md5-hash-of-any-string-in-c-sharp/
        /// </remarks>
        public Md5Value CopyWithMD5(Stream source, Stream target)
        {
            // Copies source to target in 32 KB reads and feeds each chunk into the MD5 state.
            // TransformFinalBlock with zero bytes completes the hash so that Hash can be read. An
            // empty source yields the MD5 of zero bytes, and the target is left positioned at its
            // end. A stopwatch logs the duration under this repository's logger name.
            using (var sw = NorneniaStopWatch.NorneniaStopWatch.Create(new NorneniaStopWatch.SwLog(log.Logger.Name), "CopyWithMD5: Copy a file, create MD5"))
            {
                var md5c = MD5.Create();
                var buffer = new byte[32768];
                int red = 0;
                while ((red = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    target.Write(buffer, 0, red);
                    // The output buffer is the input buffer, so TransformBlock only copies bytes
                    // onto themselves; the hash state carries the result.
                    md5c.TransformBlock(buffer, 0, red, buffer, 0);
                }

                md5c.TransformFinalBlock(buffer, 0, 0);
                return (Md5Value)md5c.Hash;
            }
        }

        /// <summary>
        /// Creates the folder for path and returns its ID in folderId. Nested paths are checked
        /// with FindItem(FolderOnly): an existing folder is reused when CreateFolderIgnoreExisting
        /// is set and rejected with 409 otherwise. A missing parent leads either to 409 or, with
        /// IlmRecursiveCreateFolder, to every missing level being created. A found parent becomes
        /// PARENT_ID. Top-level paths are checked only against the cache and then rely on the
        /// unique key.
        /// </summary>
        internal HttpStatusCode CreateFolder(WdPath path, HttpRequest request, out long folderId)
        {
            using (var db = dbInfo.GetConnection(true))
            {
                folderId = 0;
                SapItem parent = null;

                string sapOrigin = null;

                var parentPath = path.GetParent();
                // A non-null relativ on the parent means the new folder is nested; otherwise it is
                // created at top level with PARENT_ID 0.
                if (parentPath != null && parentPath.relativ != null)
                {
                    // FolderOnly returns ExactMatch for an existing folder, Parent when only the
                    // parent folder exists, and NotFound when neither exists. A cached entry for
                    // the path also counts as ExactMatch.
                    var result = FindItem(path, db, FindItemType.FolderOnly, out var folder);
                    switch (result)
                    {
                        case FindItemResult.ExactMatch:
                            if (repositoryDetail.CreateFolderIgnoreExisting)
                            {
                                log.Warn($"The new folder '{path.fullUrl}' does already exist (found with id: {folder.Id} from database or cache)!");
                                folderId = folder.Id;
                                return HttpStatusCode.Created;
                            }
                            throw new HttpException(409, $"The new folder '{path.fullUrl}' does already exist (found with id: {folder.Id})!");
                        case FindItemResult.NotFound:
                            // The parent for the new folder does not exists !!!
                            if (!repositoryDetail.IlmRecursiveCreateFolder)
                            {
                                throw new HttpException(409, "The parent for the new folder '" + path.fullUrl + "' does not exists!");
                            }

                            // The parent-path select serves only as a reusable command;
                            // CreateFolderRecursive rewrites its first parameter for each prefix
                            // and commits here directly, without caching.
                            using (var dbFolderSelect = DbCreateSelectFolderInfo(db, parentPath.relativ))
                            {
                                folderId = CreateFolderRecursive(path, sapOrigin, db, dbFolderSelect);

                                db.Commit();

                                return HttpStatusCode.Created;
                            }

                        // folderId becomes the new row's PARENT_ID, and the parent's retention and
                        // holds go into the cached item.
                        case FindItemResult.Parent:
                            parent = folder;
                            folderId = folder.Id;
                            break;
                        default:
                            throw new HttpException(500, $"Wrong result {result} ({(int)result}) when searching for '{path.fullUrl}'");
                    }
                }
                else
                {
                    // try the cache to check
                    var cacheItem = CacheGetItem(path);
                    var sap = cacheItem?.Item;
                    if (sap != null)
                    {
                        if (repositoryDetail.CreateFolderIgnoreExisting)
                        {
                            log.Warn($"The new folder '{path.fullUrl}' does already exist (found with id: {sap.Id} first level from cache)!");
                            folderId = sap.Id;
                            return HttpStatusCode.Created;
                        }
                        throw new HttpException(409, $"The new folder '{path.fullUrl}' does already exist (found with id: {sap.Id})!");
                    }
                    folderId = 0;
                }

                // create the new folder
                var now = DateTime.UtcNow;
                // This object exists only for the cache entry added after the insert. With a
                // parent, it takes the parent's expiration date and shares the parent's hold list.
                var item = new SapItem(true) { Created = now, Modified = now, Path = path.relativ, Name = path.GetName(), Origin = sapOrigin };
                if (null != parent)
                {
                    item.SetParent(parent);
                }

                using (var dbInsert = db.Connection.CreateInsert(db.Transaction, tableFolder))
                {
                    // FULLPATH may hold up to 400 characters. A unique key violation on insert is
                    // how an existing folder is detected when the checks above did not see it.
                    dbInsert.AddValue("FULLPATH", DbType.String, path.relativ, 400);
                    dbInsert.AddValue("PARENT_ID", DbType.Int64, folderId);
                    dbInsert.AddValue("CREATIONDATE", DbType.DateTime, now);
                    dbInsert.AddValue("MODIFIEDDATE", DbType.DateTime, now);
                    dbInsert.AddValue("ORIGIN", DbType.String, sapOrigin, 74);

                    // Set the auto number column
                    dbInsert.SetAutoKeyParameter("ID", DbType.Int64, 0);
                    try
                    {
                        dbInsert.Execute();
                    }
                    catch (NorneniaDBException norneniaEx) when (norneniaEx.IsUniqueKeyException())
                    {
                        // With CreateFolderIgnoreExisting, the existing row is read again with
                        // ExactFolderOnly and its ID is returned as Created. If that lookup fails,
                        // the original database exception is rethrown.
                        if (repositoryDetail.CreateFolderIgnoreExisting)
                        {
                            // fetch the primary key from path again!
                            FindItemResult findResult = FindItem(path, db, FindItemType.ExactFolderOnly, out var folder);
                            if (findResult == FindItemResult.ExactMatch)
                            {
                                log.Warn($"The new folder '{path.fullUrl}' does already exist (found with id: {folder.Id} from database)!");
                                folderId = folder.Id;
                                return HttpStatusCode.Created;
                            }
                            throw;
                        }
                        // Document in target folder and the given name is already available --> http 409
                        throw new HttpException(409, "The folder for the new path '" + path.fullUrl + "' already exists!");
                    }

                    // Set the autokey value
                    folderId = Convert.ToInt64(dbInsert.AutoKeyValue);
                    item.Id = folderId;
                    // Cached before Commit, so the entry is visible to other requests as soon as
                    // it is added.
                    CacheAddItem(path, item);
                }
                db.Commit();
            }
            return HttpStatusCode.Created;
        }

        /// <summary>
        /// Walks the path one segment at a time. For a/b/c it checks "a", "a/b" and "a/b/c". A
        /// prefix that exists keeps its ID as the next parent; a missing one is inserted with
        /// PARENT_ID set to the previous level's ID, starting at 0. One prepared insert is reused,
        /// and "x" is only the initial FULLPATH before SetParamValue replaces it. Returns the last
        /// segment's ID.
        /// </summary>
        private long CreateFolderRecursive(WdPath path, string sapOrigin, DBContext db, NorneniaDBCommand dbSelf)
        {
            long folderId;
            var now = DateTime.UtcNow;
            folderId = 0;
            using (var dbInsert = db.Connection.CreateInsert(db.Transaction, tableFolder))
            {
                dbInsert.AddValue("FULLPATH", DbType.String, "x", 400);
                dbInsert.AddValue("PARENT_ID", DbType.Int64, folderId);
                dbInsert.AddValue("CREATIONDATE", DbType.DateTime, now);
                dbInsert.AddValue("MODIFIEDDATE", DbType.DateTime, now);
                dbInsert.AddValue("ORIGIN", DbType.String, sapOrigin, 74);
                dbInsert.SetAutoKeyParameter("ID", DbType.Int64, 0);

                // INSERT ALL ITEMS
                StringBuilder pathNew = new StringBuilder();
                foreach (var p in path.pathSplitted)
                {
                    if (pathNew.Length > 0)
                        pathNew.Append("/");

                    pathNew.Append(p);
                    dbSelf.SetParameter(0, pathNew.ToString());
                    // ExecuteScalar gives the first column, ID, of the first row. No row converts
                    // to -1, which selects the insert branch.
                    var id = ConvertValue<int>(dbSelf.ExecuteScalar(), -1);
                    if (id == -1)
                    {
                        dbInsert.SetParamValue("FULLPATH", pathNew.ToString());
                        dbInsert.SetParamValue("PARENT_ID", folderId);
                        dbInsert.Execute();
                        folderId = Convert.ToInt64(dbInsert.AutoKeyValue);
                    }
                    else
                    {
                        // Do not insert folder that already exist!
                        folderId = id;
                    }
                }

            }

            return folderId;
        }

        /// <summary>
        /// Decides whether expiration_date may change and, when it may, puts the database value in
        /// newDate. Remove succeeds only while no date is set, and an unset date accepts any value.
        /// UnknownDate may be replaced only by a specific date. Otherwise the new date must be
        /// specific and not earlier: an old 2030-06-30 accepts 2030-06-30 or 2031-01-01 and rejects
        /// 2030-06-29 with 409. Each rejection fills propStat and logs.
        /// </summary>
        private bool UpdatePropertiesExpiration(WdPath path, SapItem item, prop puProp, bool remove, out propstat propStat, out object newDate)
        {
            var dateOld = item.ExpirationDate;
            var dateNew = SapDate.DateTimeFromSapDate(puProp.expiration_date);

            propStat = new propstat { status = WebDavStatus.Status200 };
            newDate = null;

            // Remove is a special case and should be supportet
            if (remove)
            {
                if (dateOld != SapDate.NotSetDate)
                {
                    propStat.status = WebDavStatus.Status409;
                    propStat.responsedescription = $"The 'expiration_date' is already set to {SapDate.ToSapDate(item.ExpirationDate)} and can not be removed!";
                    log.ErrorFormat("'{0}' -> {1}", path.fullUrl, propStat.responsedescription);
                    return false;
                }
                // Even a remove writes the date parsed from the remove element's own value.
                newDate = SapDate.SapDateToDb(dateNew);
                return true;
            }

            // date is currently not set -> set for first time
            if (dateOld == SapDate.NotSetDate)
            {
                newDate = SapDate.SapDateToDb(dateNew);
                return true; // OK
            }

            // Unknown (+20 Jahre), only shortend is allowed
            if (dateOld == SapDate.UnknownDate)
            {
                // An unspecific date may not be set 
                if (SapDate.IsUnspecifcDate(dateNew))
                {
                    propStat.status = WebDavStatus.Status409;
                    propStat.responsedescription = $"The 'expiration_date' is already set to {SapDate.ToSapDate(item.ExpirationDate)} and can not be changed to {puProp.expiration_date}!";
                    log.ErrorFormat("'{0}' -> {1}", path.fullUrl, propStat.responsedescription);
                    return false;
                }
                newDate = SapDate.SapDateToDb(dateNew);
                return true; // OK
            }

            // Applies when a specific date is already set: moving to an unspecific value, or to an
            // earlier date, shortens retention and is refused.
            if (SapDate.IsUnspecifcDate(dateNew) || dateNew < dateOld)
            {
                propStat.status = WebDavStatus.Status409;
                propStat.responsedescription = $"The 'expiration_date' is already set to {SapDate.ToSapDate(item.ExpirationDate)} and can not be changed to {puProp.expiration_date}!";
                log.ErrorFormat("'{0}' -> {1}", path.fullUrl, propStat.responsedescription);
                return false;

            }

            newDate = SapDate.SapDateToDb(dateNew);
            return true; // OK
        }

        /// <summary>
        /// Applies a PROPPATCH to one folder or document. Each set or remove entry adds SET clauses
        /// to one UPDATE by ID and one propstat per recognized property. Document-only al_* values
        /// go into the archive record, which is retrieved lazily. A refused expiration change
        /// writes nothing and turns every 200 into 424. Otherwise the archive record is archived
        /// again, the UPDATE runs, retention follow-up runs per retentionUpdateType, the cache
        /// entry is dropped and the transaction commits.
        /// </summary>
        internal response UpdateProperties(WdPath path, NameValueCollection headers, propertyupdate propUpdate, RetentionUpdateType retentionUpdateType)
        {
            List<propstat> retPropStats = new List<propstat>();
            bool canUpdateRetention = true;

            using (var db = dbInfo.GetConnection(true))
            {

                bool dbUpdate = false;
                // The cache may answer, but no new entry is added (addCache false). The item
                // carries the retention inherited from its folder chain, which
                // UpdatePropertiesExpiration compares against.
                FindItem(path, db, FindItemType.Any, out var item, true, false);
                if (item == null)
                {
                    throw new HttpException(403, "The path " + path.fullUrl + " was not found!");
                }

                var docItem = item.IsFile ? (SapDocument)item : null;

                bool doRetentionUpdate = false;

                // One UPDATE on the item's own table; all helpers below add their SET clauses to
                // it, and dbUpdate records whether it needs to run.
                using (var dbUpdateItem = db.Connection.CreateUpdate(db.Transaction, item.IsFolder ? tableFolder : tableDocument))
                {
                    dbUpdateItem.AddConditionEqual("ID", DbType.Int64, item.Id);

                    // Document specific features
                    Nornenia.Archive.IDocument docToArchive = null;
                    INorneniaArchive paaSet = null;

                    foreach (var propItem in propUpdate.Items)
                    {
                        var set = propItem as set;
                        var rem = propItem as remove;

                        prop propLocal;
                        bool remove = false;

                        if (set != null)
                        {
                            propLocal = set.prop;
                        }
                        else
                        {
                            propLocal = rem.prop;
                            remove = true;
                        }

                        // Used after the checks to detect an entry from which no property was
                        // recognized.
                        var count = retPropStats.Count;

                        // ILM specific features

                        if (!string.IsNullOrEmpty(propLocal.expiration_date) || propLocal.expiration_dateSpecified)
                        {
                            if (log.IsDebugEnabled) log.DebugFormat($"UpdateProperties: {{0,-15}} = {{1}}{(remove ? " (remove)" : "")}", "EXPIRATION_DATE", propLocal.expiration_date);

                            propstat propStat;
                            object newDate;
                            if (UpdatePropertiesExpiration(path, item, propLocal, remove, out propStat, out newDate))
                            {
                                dbUpdateItem.AddSet("EXPIRATION_DATE", DbType.Date, newDate);
                                dbUpdate = true;

                                // With Storage or StorageAndWait the new date must reach the
                                // archive. A document gets UPDATE_EXP_DATE=1 in the same UPDATE,
                                // and doRetentionUpdate schedules the follow-up after the UPDATE
                                // runs. Database mode changes only the index.
                                if (retentionUpdateType == RetentionUpdateType.Storage || retentionUpdateType == RetentionUpdateType.StorageAndWait)
                                {
                                    if (item.IsFile)
                                    {
                                        // The file is in retention and the exp date modified, so we have to update the archive!  
                                        dbUpdateItem.AddSet("UPDATE_EXP_DATE", DbType.Byte, 1);
                                        dbUpdate = true;
                                    }

                                    doRetentionUpdate = true; // create update batch
                                }
                            }
                            else
                            {
                                // One refused date blocks every change in this request, including
                                // properties already collected.
                                canUpdateRetention = false;
                            }

                            propStat.prop = new prop { expiration_date = propLocal.expiration_date, expiration_dateSpecified = true };
                            retPropStats.Add(propStat);
                        }
                        if (propLocal.legal_hold != null)
                        {
                            var propStat = new propstat { status = WebDavStatus.Status200 };

                            // A set with at least one case stores SapLegalHold.ToDB of the list. A
                            // remove, or an empty case list, stores NULL and clears the holds.
                            string newLegalHold = !remove && propLocal.legal_hold.@case != null && propLocal.legal_hold.@case.Count > 0
                                ? SapLegalHold.ToDB(propLocal.legal_hold.@case)
                                : null;

                            if (log.IsDebugEnabled) log.DebugFormat($"UpdateProperties: {{0,-15}} = {{1}}{(remove ? " (remove)" : "")}", "LEGAL_HOLD", newLegalHold);

                            dbUpdateItem.AddSet("LEGAL_HOLD", DbType.String, newLegalHold, int.MaxValue);
                            dbUpdate = true;

                            propStat.prop = new prop { legal_hold = propLocal.legal_hold };
                            retPropStats.Add(propStat);
                        }
                        // These helpers add a propstat only when their element was present, which
                        // the count check below depends on.
                        UpdateProperties_FillDate("START_OF_RETENTION", propLocal, retPropStats, remove, prop.Start_of_retention);
                        UpdateProperties_FillDate("COMPULSORY_DESTRUCTION_DATE", propLocal, retPropStats, remove, prop.Compulsory_destruction_date);
                        UpdateProperties_FillStr("ORIGIN", propLocal, retPropStats, remove, prop.Origin, 74);

                        // For documents, the archive attributes are written into the archive
                        // record, not into the index table.
                        if (item.IsFile)
                        {
                            UpdateProperties_FillStr("AL_SID", propLocal, retPropStats, remove, prop.Al_sid, 8);
                            UpdateProperties_FillStr("AL_TABLE", propLocal, retPropStats, remove, prop.Al_table, 8);
                            UpdateProperties_FillDate("AL_STORE_DATE", propLocal, retPropStats, remove, prop.Al_store_date);

                            // Get managed archive-link properties
                            UpdateProperties_FillArchiveAttr("SAPREPOSITORY", propLocal, retPropStats, remove, prop.Al_crep_id, false);
                            UpdateProperties_FillArchiveAttr("SAPOBJECT", propLocal, retPropStats, remove, prop.Al_obj_type, false);
                            UpdateProperties_FillArchiveAttr("SAPDOCTYPE", propLocal, retPropStats, remove, prop.Al_doc_type, false);
                            UpdateProperties_FillArchiveAttr("SAPTECHTYPE", propLocal, retPropStats, remove, prop.Al_doc_class, false);
                            UpdateProperties_FillArchiveAttr("SAPOBJECTID", propLocal, retPropStats, remove, prop.Al_obj_id, false);
                            UpdateProperties_FillArchiveAttr("CONSAPTYPE", propLocal, retPropStats, remove, prop.Al_mime_type, true);
                            UpdateProperties_FillArchiveAttr("SAPDOCID", propLocal, retPropStats, remove, prop.Al_doc_id, false);
                        }

                        // Nothing in this entry was recognized, so it gets a single 404 propstat
                        // that echoes the submitted prop.
                        if (retPropStats.Count == count)
                        {
                            var propStat = new propstat { status = WebDavStatus.Status404, prop = propLocal };
                            retPropStats.Add(propStat);
                        }
                    }

                    // Make updates to database and check archive entries
                    if (canUpdateRetention && retPropStats.Count > 0)
                    {
                        // Update retention time on the archive file, perfrom this in transaction and rollback if error!
                        if (null != docToArchive)
                        {
                            // docToArchive is set only when an al_* attribute was present. When
                            // SAPDOCID changed, ArchiveLinkSet looks for the matching archive-link
                            // document and stores its DOCID in DOCID_AL_REF. Not finding it is
                            // logged or turned into 409 by the verify option. The value is written
                            // back with the link prefix before Archive.
                            using (new AutoCheckOut(docToArchive.Eid, docToArchive, paaSet))
                            {
                                var ac = docToArchive.UserProps["SAPDOCID"];
                                if (ac.Changed) // must be kind of "sapDocIdOld != sapDocIdObj.value")
                                {
                                    var sapDocId = ac.GetValue((string)null);
                                    if (!string.IsNullOrEmpty(sapDocId))
                                    {
                                        EID newArLinkEid = ArchiveLinkSet(paaSet, docToArchive.Eid, docItem, sapDocId, db);
                                        if (newArLinkEid == null)
                                        {
                                            if (!ReadIlmCreateDocumentVerifyExisting(headers))
                                            {
                                                log.InfoFormat("UpdateProperties: The archive-link document for the new document '{0}' is not created yet (sapDocid: {1})!", path.fullUrl, sapDocId);
                                            }
                                            else
                                            {
                                                throw new HttpException(409, "The archive-link document for the new document '" + path.fullUrl + "' does not exist (" + sapDocId + ")!");
                                            }
                                        }
                                        else
                                        {
                                            log.InfoFormat("UpdateProperties: The archive-link document for the new document '{0}' was found (sapDocid: {1}, eid: {2})!", path.fullUrl, sapDocId, newArLinkEid);
                                        }
                                    }
                                    // Setting the prefixed value again keeps the stored form the
                                    // same as in CreateDocument.
                                    ac.Value = SapDocument.AddSapDocIdLink(sapDocId);
                                }
                                paaSet.Archive(docToArchive);
                            }

                        }

                        if (dbUpdate)
                        {
                            // The index UPDATE runs only after the archive record was saved, so an
                            // archive failure leaves it unexecuted.
                            dbUpdateItem.Execute();
                        }

                        if (doRetentionUpdate)
                        {
                            // For a folder, every document in its subtree is flagged.
                            // StorageAndWait then processes the subtree at once on this
                            // transaction; other modes signal the background updater.
                            if (item.IsFolder)
                            {
                                log.Info("UpdateProperties: Mark all documents of a folder to update the retention time. Folder: Id: " + item.Id + " Path: " + item.Path);
                                using (var dbSelDoc = DbCreateMarkDocForRetentionUpdate(db, item.Id))
                                {
                                    dbSelDoc.ExecuteNonQuery();
                                }

                                if (retentionUpdateType == RetentionUpdateType.StorageAndWait)
                                {
                                    // Runs on the same context, so the flags set just above are
                                    // visible before Commit; a failure here throws and blocks the
                                    // commit.
                                    UpdateRetentionOnFiles(db, item.Id);// update all documents with retention set (no lock in db)
                                }
                                else
                                {
                                    WebDavILM.SignalUpdateDocRetention();
                                }
                            }
                            else
                            {
                                log.Info($"UpdateProperties: Update the retention time of a document: Id: {docItem.Id} Path: {docItem.Path}");
                                if (retentionUpdateType == RetentionUpdateType.StorageAndWait)
                                {
                                    // isDocument limits the run to this row, whose flag was set in
                                    // the UPDATE.
                                    UpdateRetentionOnFiles(db, item.Id, true);
                                }
                                else
                                {
                                    WebDavILM.SignalUpdateDocRetention();
                                }
                            }
                        }

                        // Dropping the path also evicts every cached entry that lists this key as
                        // a parent, through their change monitors, so the next lookup reloads
                        // inherited values.
                        CacheDeleteItem(path);

                        db.Commit();
                    }
                    else
                    {
                        // an error has occured
                        foreach (var prstat in retPropStats)
                        {
                            // 424 marks properties that were valid but not applied because another
                            // property in the request failed.
                            if (prstat.status == WebDavStatus.Status200)
                            {
                                //there was a required prop that could nod be proceeded due to errors
                                prstat.status = WebDavStatus.Status424;
                            }
                        }
                    }

                    // Connects on first use on this request's connection, and retrieves the
                    // archive record once per request; later attributes reuse it. setContent
                    // targets the first content's properties, which only CONSAPTYPE uses. A name
                    // missing from the record gives 404 and a warning; otherwise the value, or
                    // null on remove, is set.
                    propstat UpdateProperties_SetArchiveValue(string name, bool isRemove, string data, bool setContent = false)
                    {
                        if (paaSet == null)
                        {
                            paaSet = Connect(db);
                        }
                        if (docToArchive == null)
                        {
                            docToArchive = paaSet.Retrieve(new EID(eidTemplate, docItem.Docid));
                        }

                        var userProps = setContent ? docToArchive.Contents[0].UserProps : docToArchive.UserProps;
                        if (userProps.TryGetValue(name, out var descValue))
                        {
                            descValue.Value = isRemove ? null : data;
                            return new propstat { status = WebDavStatus.Status200 };
                        }

                        var target = setContent ? "content" : "document";
                        log.Warn("UpdateProperties: The property " + name + " was not found in the " + target + ". (Value: " + data + ")");
                        return new propstat { status = WebDavStatus.Status404 };
                    }

                    // GetSet reads one field of prop and its Specified flag. An entry counts when
                    // it has a value or is flagged as specified, and the returned propstat echoes
                    // the value, or null on remove.
                    void UpdateProperties_FillArchiveAttr(string name, prop newProp, List<propstat> propStats, bool isRemove, GetSet<prop, string> valueGS, bool setContent = false)
                    {
                        var value = valueGS.Get(newProp);
                        var specified = valueGS.GetSpecified(newProp);
                        if (!string.IsNullOrEmpty(value) | specified)
                        {
                            if (log.IsDebugEnabled) log.DebugFormat("UpdateProperties: {0,-15} = {1} ({2}{3})", name, value, setContent ? "content" : "document", isRemove ? "remove" : "");

                            var propStat = UpdateProperties_SetArchiveValue(name, isRemove, value, setContent);
                            var newPropOut = new prop();
                            propStat.prop = newPropOut;
                            valueGS.SetValue(newPropOut, isRemove ? null : value);
                            propStats.Add(propStat);
                        }
                    }

                    // Writes the column of the same name as a date. SapDate.FromSapDate parses the
                    // value, and remove writes NULL. The propstat is always 200, since no rule is
                    // checked.
                    void UpdateProperties_FillDate(string name, prop newProp, List<propstat> propStats, bool isRemove, GetSet<prop, string> valueGS)
                    {
                        var value = valueGS.Get(newProp);
                        var specified = valueGS.GetSpecified(newProp);
                        if (!string.IsNullOrEmpty(value) | specified)
                        {
                            if (log.IsDebugEnabled) log.DebugFormat("UpdateProperties: {0,-15} = {1}{2}", name, value, isRemove ? " (remove)" : "");

                            DateTime? date = isRemove ? (DateTime?)null : SapDate.FromSapDate(value);
                            dbUpdateItem.AddSet(name, DbType.Date, date);
                            dbUpdate = true;

                            var propStat = new propstat { status = WebDavStatus.Status200 };
                            var newPropOut = new prop();
                            propStat.prop = newPropOut;
                            valueGS.SetValue(newPropOut, isRemove ? null : value);
                            propStats.Add(propStat);
                        }
                    }

                    // maxLength sizes the parameter, e.g. 74 for ORIGIN and 8 for AL_SID and
                    // AL_TABLE; remove writes NULL.
                    void UpdateProperties_FillStr(string name, prop newProp, List<propstat> propStats, bool isRemove, GetSet<prop, string> valueGS, int maxLength)
                    {
                        var value = valueGS.Get(newProp);
                        var specified = valueGS.GetSpecified(newProp);
                        if (!string.IsNullOrEmpty(value) | specified)
                        {
                            if (log.IsDebugEnabled) log.DebugFormat("UpdateProperties: {0,-15} = {1}{2}", name, value, isRemove ? " (remove)" : "");

                            dbUpdateItem.AddSet(name, DbType.String, isRemove ? null : value, maxLength);
                            dbUpdate = true;

                            var propStat = new propstat { status = WebDavStatus.Status200 };
                            var newPropOut = new prop();
                            propStat.prop = newPropOut;
                            valueGS.SetValue(newPropOut, isRemove ? null : value);
                            propStats.Add(propStat);
                        }
                    }
                }

                var response = new response();
                response.Items = retPropStats.ToList<object>();
                return response;
            }
        }

        /// <summary>
        /// Runs DeleteItem_X. If DBAccess.IsSpecificError matches the error for this database type
        /// and the listed codes, the whole delete is retried exactly once after a 1 ms pause. A
        /// second failure propagates.
        /// </summary>
        internal HttpStatusCode DeleteItem(WdPath path, HttpContext context)
        {
            try
            {
                return DeleteItem_X(path, context);
            }
            catch (System.Exception ex) when (DBAccess.IsSpecificError(ex, dbInfo.DbType, 1205, 60, 0))
            {
                log.Warn($"Deleting document {path} failed, retry once (NorneniaDBException)!", ex);
                Thread.Sleep(1);

                return DeleteItem_X(path, context);
            }
        }

        /// <summary>
        /// A protected item, one with holds or running retention, is refused with 423 before
        /// anything changes. The cache entry is dropped first. A document is removed through
        /// DeleteFile and committed, and zero affected rows gives 404. A folder is removed
        /// recursively inside HttpLongOp, which writes the response itself; errors are reported
        /// through longOp rather than thrown.
        /// </summary>
        private HttpStatusCode DeleteItem_X(WdPath path, HttpContext context)
        {
            using (var db = dbInfo.GetConnection(true))
            {
                FindItem(path, db, FindItemType.Any, out var item, true, false);
                if (item == null)
                {
                    throw new HttpException(404, "The path " + path.fullUrl + " was not found!");
                }
                if (item.IsProtected)
                {
                    throw new HttpException(423, "The path " + path.fullUrl + " is protected (" + item.ProtectionInfo + ")!");
                }

                // Header or configuration decides between recycle bin and purge; an unknown header
                // value throws ArgumentException before any change.
                var options = ReadUseRecyleBin(context);
                var useRecyle = options;

                // remove the paths from cache
                CacheDeleteItem(path);

                if (item.IsFile)
                {
                    var itemDoc = (SapDocument)item;
                    int deleted = DeleteFile(itemDoc, db, useRecyle);
                    if (deleted == 0)
                    {
                        throw new HttpException(404, "The path " + path.fullUrl + " was not found!");
                    }

                    db.Commit();
                    return HttpStatusCode.OK;
                }
                else
                {
                    using (var longOp = new HttpLongOp(context, 10000))
                    {
                        try
                        {
                            var response = new List<response>();
                            var itemsLocked = new List<SapItem>();

                            // One archive session on this transaction serves every purge in the
                            // recursion.
                            var paaConnection = Connect(db);
                            // All statements are built once and prepared together. The recycle
                            // command exists only in recycle mode, and the placeholder values
                            // passed here are replaced for each row through SetParamValue.
                            using (var dbCtx = new DeleteDbCtx
                            {
                                dbSelFolder = DbCreateSelectFolderChild(db, item.Id),
                                dbSelDoc = DbCreateSelectFolderChildDocuments(db, item.Id),
                                dbDocRecylce = useRecyle ? DbCreateMoveRecycleBin(db, "DOCID", "EID", "NAME", "BREADCRUMB", 1) : null,
                                dbDocUnlink = DbCreateDeleteDoc(db),
                                dbFolderDelete = DbCreateDeleteFolder(db)
                            })
                            {
                                dbCtx.Prepare();

                                // REMOVE RECURSIVE
                                DeleteWithChilds(paaConnection, dbCtx, longOp, item, itemsLocked, useRecyle);

                                // The commit keeps every removal done around protected items;
                                // protected items stay and are reported.
                                db.Commit();
                            }

                            // With nothing locked, the client receives 204 and no body.
                            if (itemsLocked.Count == 0)
                            {
                                longOp.EndOK("HTTP/1.1 204 No Content");
                                return 0;
                            }

                            // WebDAV errors need a fully qualified href
                            var root = context.Request.ApplicationPath + "/" + path.repository;

                            // Each surviving protected item becomes a locked-error response with
                            // its full href.
                            foreach (var itemLocked in itemsLocked)
                            {
                                response.Add(itemLocked.CreateErrorLocked(root));
                            }

                            var multi = new multistatus() { response = response };

                            var xml = WebDavSerialization.SerializeObject(multi);
                            longOp.EndXmlMultistatus(xml.ToArray());
                        }
                        catch (HttpException httpEx)
                        {
                            // The HTTP code of an HttpException becomes the status line. The
                            // transaction was not committed, so no row removal from this request
                            // is kept.
                            longOp.End("text/plain", WebDavSerialization.StringAsUtf8(httpEx.Message), $"HTTP/1.1 {httpEx.GetHttpCode()}");
                        }
                        catch (Exception ex)
                        {
                            longOp.End("text/plain", WebDavSerialization.StringAsUtf8(ex.Message), "HTTP/1.1 500 Internal Server Error");
                        }
                    }
                }

            }
            return 0;
        }

        /// <summary>
        /// Header X-IP-CreateDocumentVerifyExisting, "true" or "false" in any case, overrides
        /// IlmCreateDocumentVerifyExisting from the configuration. A missing or empty header uses
        /// the configuration; any other value logs and throws ArgumentException.
        /// </summary>
        public bool ReadIlmCreateDocumentVerifyExisting(NameValueCollection headers)
        {
            var optsHeader = WebDavSerialization.GetHeader(headers, "X-IP-CreateDocumentVerifyExisting", null);
            if (string.IsNullOrEmpty(optsHeader))
            {
                //try config
                return this.Detail.IlmCreateDocumentVerifyExisting;
            }
            else
            {
                if (string.Equals(optsHeader, "true", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                if (string.Equals(optsHeader, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                else
                {
                    var message = $"IlmCreateDocumentVerifyExisting-header was set, but the value '{optsHeader}' is not known!";
                    this.log.Warn(message);
                    throw new ArgumentException(message);
                }
            }
        }

        /// <summary>
        /// Header X-IP-DeleteType overrides IlmUseRecyleBin. "RecyleBin", in this spelling and any
        /// case, means the recycle bin; "Purge" means deletion. A missing header uses the
        /// configuration, and any other value logs and throws.
        /// </summary>
        public bool ReadUseRecyleBin(HttpContext context)
        {
            var optsHeader = WebDavSerialization.GetHeader(context.Request, "X-IP-DeleteType", null);
            if (string.IsNullOrEmpty(optsHeader))
            {
                //try config
                return this.Detail.IlmUseRecyleBin;
            }
            else
            {
                if (string.Equals(optsHeader, "RecyleBin", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (string.Equals(optsHeader, "Purge", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                else
                {
                    log.Warn("Delete-Type header was set, but the value '" + optsHeader + "' is not known!");
                    throw new ArgumentException("Delete Type header was set, but the value '" + optsHeader + "' is not known!");
                }
            }
        }

        public RetentionUpdateType ReadUpdateRetentionDbOnly(HttpContext context)
        {
            // DatabaseOnly in the configuration cannot be overridden by any header.
            var upType = Detail.UpdateRetention;
            if (upType == RetentionUpdateType.DatabaseOnly)
            {
                return RetentionUpdateType.DatabaseOnly;
            }

            // Without a header the configured type applies. The header accepts "Database",
            // "Storage" and "StorageAndWait" in any case; anything else throws.
            var optsHeader = WebDavSerialization.GetHeader(context.Request, "X-IP-RetentionUpdateType", null);
            if (string.IsNullOrEmpty(optsHeader))
            {
                //try config
                return this.Detail.UpdateRetention;
            }
            else
            {
                RetentionUpdateType res;

                if (string.Equals(optsHeader, "Database", StringComparison.InvariantCultureIgnoreCase))
                {
                    res = RetentionUpdateType.Database;
                }
                else if (string.Equals(optsHeader, "Storage", StringComparison.InvariantCultureIgnoreCase))
                {
                    res = RetentionUpdateType.Storage;
                }
                else if (string.Equals(optsHeader, "StorageAndWait", StringComparison.InvariantCultureIgnoreCase))
                {
                    res = RetentionUpdateType.StorageAndWait;
                }
                else
                {
                    log.Warn("Retention-Update-Type header was set, but the value '" + optsHeader + "' is not known!");
                    throw new ArgumentException("Retention-Update-Type header was set, but the value '" + optsHeader + "' is not known!");
                }

                // A header cannot downgrade a configured Storage or StorageAndWait to Database.
                // For example, config Storage with header Database returns Storage, while header
                // StorageAndWait under config Storage is honored.
                if (upType == RetentionUpdateType.Storage || upType == RetentionUpdateType.StorageAndWait)
                {
                    if (res == RetentionUpdateType.Database)
                    {
                        return upType;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Remove a folder including its childs, documents are also removed (recursive)
        /// </summary>
        /// <param name="dbCtx">Database context for fetching child elements</param>
        /// <param name="folder">folder to remove</param>
        private bool DeleteWithChilds(INorneniaArchive paa, DeleteDbCtx dbCtx, HttpLongOp longOp, SapItem folder, List<SapItem> protectedItems, bool useRecyleBin)
        {
            // Returns false without any change when the folder itself is protected. The caller
            // filters protected folders before recursing, and DeleteItem_X checks the top folder,
            // so this acts as a guard. The order is: documents, then subfolders depth-first, then
            // the folder itself. The return value is true when anything protected remains inside.
            if (folder.IsProtected)
            {
                log.WarnFormat("DELETE FOLDER: {0}/{1} -> NOT DELETED ({2})", Name, folder.Path, folder.ProtectionInfo);
                return false;
            }

            // Check job is already aborted
            bool aborted = longOp.CanContinue();
            if (!aborted)
                throw new Exception("The client aborted the call!");

            bool protectedContained = false;

            // READ ALL DOCUMENTS INSIDE THE FOLDER
            List<SapDocument> docsOfFolder = new List<SapDocument>();

            // Documents are collected first, so the reader is closed before delete commands run on
            // the same connection.
            dbCtx.dbSelDoc.SetParamValue("PARENT_ID", folder.Id);
            using (var dbDocumentSelectFolder = dbCtx.dbSelDoc.ExecuteReader())
            {
                while (dbDocumentSelectFolder.Read())
                {
                    // The folder is passed on, so each document inherits the folder's effective
                    // retention and holds before the protection check.
                    var sap = ReadChildDocument(dbDocumentSelectFolder, folder);
                    if (sap.IsProtected)
                    {
                        log.InfoFormat("DELETE Document: {0}/{1} - {2} -> NOT DELETED ({3})", Name, sap.Path, sap.IsArchiveLink ? "ILM-AL" : "ILM", sap.ProtectionInfo);
                        protectedItems.Add(sap);
                        protectedContained = true; // continue searching for deletable items
                    }
                    else
                    {
                        docsOfFolder.Add(sap);
                    }
                }
            }

            // REMOVE ALL DOCUMENTS INSIDE THE FOLDER
            foreach (var doc in docsOfFolder)
            {
                log.InfoFormat("DELETE Document: {0}/{1} - {2}", Name, doc.Path, doc.IsArchiveLink ? "ILM-AL" : "ILM");
                // Archive-link documents lose only their index row, in both modes; the archive
                // document is kept.
                if (doc.IsArchiveLink)
                {
                    dbCtx.dbDocUnlink.SetParamValue("ID", doc.Id);
                    dbCtx.dbDocUnlink.ExecuteNonQuery();
                }
                else
                {
                    // The recycle bin marks the archive document deleted and writes a recycle-bin
                    // row. Purge removes the index row and then deletes the archive document.
                    if (useRecyleBin)
                    {
                        dbCtx.dbDocRecylce.SetParamValue("ID", doc.Id);
                        dbCtx.dbDocRecylce.SetParamValue("DOCID", doc.Docid);
                        dbCtx.dbDocRecylce.SetParamValue("EID", new EID(eidTemplate, doc.Docid).ToString());
                        dbCtx.dbDocRecylce.SetParamValue("NAME", doc.Name);
                        dbCtx.dbDocRecylce.SetParamValue("BREADCRUMB", doc.Path);
                        dbCtx.dbDocRecylce.ExecuteNonQuery();
                    }
                    else
                    {
                        dbCtx.dbDocUnlink.SetParamValue("ID", doc.Id);
                        dbCtx.dbDocUnlink.ExecuteNonQuery();

                        ArchiveLink.DeleteDocument(paa, repositoryDetail, new EID(eidTemplate, doc.Docid));
                    }
                }
                // The counter grows for each removed document and each removed folder.
                longOp.IncreaseCounter();
            }
            docsOfFolder.Clear();

            // READ ALL FOLDERS INSIDE THE FOLDER
            List<SapItem> folders = new List<SapItem>();
            dbCtx.dbSelFolder.SetParamValue("PARENT_ID", folder.Id);
            using (var dbFolderChild = dbCtx.dbSelFolder.ExecuteReader())
            {
                while (dbFolderChild.Read())
                {
                    // Child folders inherit this folder's retention and holds, so protection set
                    // on an ancestor also shields them.
                    var sap = ReadChildFolder(dbFolderChild, folder);
                    if (sap.IsProtected)
                    {
                        protectedItems.Add(sap);
                        protectedContained = true; // continue searching for deletable items
                    }
                    else
                    {
                        folders.Add(sap);
                    }
                }
            }

            // REMOVE ALL FOLDERS INSIDE THE FOLDER
            foreach (var folderCurrent in folders)
            {
                // True from the child means something below it survived, so its row stays and this
                // folder is kept as well.
                var deletionProtected = DeleteWithChilds(paa, dbCtx, longOp, folderCurrent, protectedItems, useRecyleBin);
                if (!deletionProtected)
                {
                    log.InfoFormat("DELETE FOLDER: {0}/{1} (sub)", Name, folderCurrent.Path);
                    dbCtx.dbFolderDelete.SetParamValue("ID", folderCurrent.Id);
                    dbCtx.dbFolderDelete.ExecuteNonQuery();
                }
                else
                {
                    log.WarnFormat("DELETE FOLDER: {0}/{1} -> NOT DELETED (has child entries)", Name, folderCurrent.Path);
                    protectedContained = true;
                }
            }

            // REMOVE FOLDER AND CHILDS
            if (protectedContained)
            {
                // Kept because a protected document or subfolder remains somewhere below.
                log.WarnFormat("DELETE FOLDER: {0}/{1} -> NOT DELETED (has child entries)", Name, folder.Path);
            }
            else
            {
                log.InfoFormat("DELETE FOLDER: {0}/{1} (cur)", Name, folder.Path);

                dbCtx.dbFolderDelete.SetParamValue("ID", folder.Id);
                dbCtx.dbFolderDelete.ExecuteNonQuery();

                longOp.IncreaseCounter();
            }
            return protectedContained;
        }

        /// <summary>
        /// Delete the entry from the index
        /// </summary>
        /// <param name="item"></param>
        /// <param name="useRecycle"></param>
        /// <returns></returns>
        private int DeleteFile(SapDocument item, DBContext db, bool useRecycle)
        {
            // In recycle mode, one batch marks the archive document deleted, removes the index row
            // and writes a recycle-bin row, and its affected-row count is returned. Otherwise the
            // index row is deleted by ID, the archive document is deleted through
            // ArchiveLink.DeleteDocument on a session bound to this transaction, and the delete
            // count is returned.
            if (log.IsDebugEnabled) log.DebugFormat("DeleteFile : {0} (UseRecycle: {1}, SAPDOCID: '{2}', EID: '{3}{4}'", item.Path, useRecycle, item.AlDocId, this.eidTemplate, item.Docid);

            var eid = new EID(eidTemplate, item.Docid);

            if (useRecycle)
            {
                using (var dbDocRecylce = DbCreateMoveRecycleBin(db, item.Docid, eid.ToString(), item.Name, item.Path, item.Id))
                {
                    return dbDocRecylce.ExecuteNonQuery();
                }
            }
            else
            {
                var delRes = db.Connection.ExecuteTypedDelete(db.Transaction, tableDocument, "ID", DbType.Int64, item.Id);

                var paa = Connect(db);
                ArchiveLink.DeleteDocument(paa, repositoryDetail, new EID(eidTemplate, item.Docid));

                return delRes;
            }
        }

        #region Cache

        /// <summary>
        /// Returns the raw holder so callers can tell three states apart: null means no entry; Item
        /// null means a parent placeholder or an entry emptied by CacheDeleteItem; a filled Item is
        /// a usable hit.
        /// </summary>
        private SapCacheItem CacheGetItem(WdPath path)
        {
            var res = Cache.Get(path.key) as SapCacheItem;
            if (logCache.IsDebugEnabled)
            {
                if (res == null)
                {
                    logCache.Debug($"CacheGetItem: {path} -> <not cached>");
                }
                else if (res.Item == null)
                {
                    logCache.Debug($"CacheGetItem: {path} -> <not cached (placeholder)>");
                }
                else
                {
                    logCache.Debug($"CacheGetItem: {path} -> {res.Item.ItemType}");
                }
            }
            return res;
        }

        /// <summary>
        /// Does nothing for a null item. Given a placeholder from CacheGetItem, it fills that
        /// holder in place, which keeps the holder's existing lifetime. Otherwise it makes sure
        /// every parent key exists, creating empty placeholders where needed, and stores the item
        /// with a monitor on all of them, so evicting a parent also evicts its cached subtree.
        /// </summary>
        private void CacheAddItem(WdPath path, SapItem item, SapCacheItem sapCacheItem = null)
        {
            if (item != null)
            {
                if (sapCacheItem != null)
                {
                    if (logCache.IsDebugEnabled) logCache.Debug($"CacheAddItem: {path} -> {item.ItemType} (fill placeholder)");
                    sapCacheItem.SetItem(item);
                }
                else
                {
                    if (logCache.IsDebugEnabled) logCache.Debug($"CacheAddItem: {path} -> {item.ItemType}");

                    var cip = new CacheItemPolicy();
                    cip.AbsoluteExpiration = DateTime.Now.Add(CacheExpirationTimeSpan);

                    var parentKeys = path.GetAllParentKeys();
                    // If GetAllParentKeys returns [a, a/b] for a/b/c: a gets a placeholder, a/b
                    // gets one watching a, and a/b/c is stored watching both.
                    if (parentKeys?.Length > 0)
                    {
                        // The parent depends on the child!
                        for (int i = 0; i < parentKeys.Length; i++)
                        {
                            var cacheParentItem = Cache.GetCacheItem(parentKeys[i]);
                            if (cacheParentItem == null)
                            {
                                var cipParent = new CacheItemPolicy { AbsoluteExpiration = DateTime.Now.Add(CacheExpirationTimeSpan) };
                                if (i > 0)
                                {
                                    // Take(i) holds the keys before index i, so each placeholder
                                    // depends on the keys listed before it.
                                    cipParent.ChangeMonitors.Add(Cache.CreateCacheEntryChangeMonitor(parentKeys.Take(i)));
                                }
                                Cache.Add(parentKeys[i], new SapCacheItem(parentKeys[i]), cipParent);
                            }
                        }

                        cip.ChangeMonitors.Add(Cache.CreateCacheEntryChangeMonitor(parentKeys));
                    }

                    var cacheItem = new CacheItem(path.key, new SapCacheItem(item, path.key));
                    // When the key already holds an entry, for example a placeholder, the returned
                    // CacheItem carries it. The item is then written into that existing holder,
                    // keeping its policy, and the new holder is discarded.
                    CacheItem oldItem = Cache.AddOrGetExisting(cacheItem, cip);
                    if (oldItem != null && oldItem.Value is SapCacheItem oldVal)
                    {
                        oldVal.SetItem(item);
                    }
                }
            }
        }

        private void CacheDeleteItem(WdPath path)
        {
            if (logCache.IsDebugEnabled) logCache.Debug($"CacheDeleteItem: {path}");

            // The removed holder is emptied, so any code still holding it sees Item null. Entries
            // that monitor this key are evicted by MemoryCache through their change monitors.
            var oldValue = Cache.Remove(path.key) as SapCacheItem;
            if (oldValue != null)
            {
                oldValue.SetItem(null);
            }
        }

        #endregion

        /// <summary>
        /// Search all parts, return false if the document has not been found
        /// </summary>
        /// <remarks>
        /// There are three possibilities to request an item. (all are absolute pathes on repository)
        /// -> with trailing slash, the path has to be a folder, if not return not found -> "." is also ok
        /// -> without tailing slash path is not a folder -> may find a folder without tailing slash
        /// -> without tailing slash path is not a folder -> may find a file
        /// </remarks>
        private FindItemResult FindItem(WdPath path, DBContext db, FindItemType findItemType, out SapItem sapItem, bool useCache = true, bool addCache = true)
        {
            // A cached item is returned as ExactMatch whatever findItemType asks for. Otherwise
            // one query picks the folder whose FULLPATH is path or its parent, longest first, or
            // exactly path for ExactFolderOnly. A case-insensitive path match gives ExactMatch. If
            // not, the folder is the parent: FolderOnly returns it as Parent, and other types look
            // up the last segment as a document under it.
            SapCacheItem sapCacheItem = null;
            if (useCache)
            {
                sapCacheItem = CacheGetItem(path);
                if (sapCacheItem?.Item != null)
                {
                    sapItem = sapCacheItem.Item;
                    return FindItemResult.ExactMatch;
                }
            }

            // try to find in database
            using (var dbFolderSelect = (FindItemType.ExactFolderOnly == findItemType)
                ? DbCreateSelectFolderInfo(db, path.relativ)
                : DbCreateSelectFolderInfo(db, path.relativ, path.GetParentPath()))
            {
                // The result already has its ancestors' expiration and holds merged, because
                // ReadFolderFromDB folds in the recursive rows.
                SapItem folderOut = ReadFolderFromDB(dbFolderSelect);

                if (folderOut == null)
                {
                    // The folder does also not exists
                    sapItem = null;
                    return FindItemResult.NotFound;
                }

                // Case insensitive!
                bool exactMatch = FindItemType.ExactFolderOnly == findItemType || String.Equals(folderOut.Path, path.relativ, StringComparison.CurrentCultureIgnoreCase);
                if (exactMatch)
                {
                    // The folder does exists
                    if (useCache & addCache)
                        CacheAddItem(path, folderOut, sapCacheItem);

                    sapItem = folderOut;
                    return FindItemResult.ExactMatch;
                }

                // serach the document

                // The folder does exists
                if (useCache & addCache)
                    CacheAddItem(path.GetParent(), folderOut);


                if (FindItemType.FolderOnly == findItemType)
                {
                    sapItem = folderOut;
                    return FindItemResult.Parent;
                }

                using (var dbDocumentSelect = DbCreateSelectFolderChildDocument(db, folderOut.Id, path.GetName()))
                {
                    // A missing document also returns NotFound; sapItem is then null, even though
                    // its parent folder exists.
                    var document = ReadDocumentFromDB(dbDocumentSelect, folderOut);
                    sapItem = document;

                    if (document == null)
                    {
                        // The document does not exist
                        return FindItemResult.NotFound;
                    }
                    else
                    {
                        if (useCache & addCache)
                        {
                            CacheAddItem(path, document, sapCacheItem);
                        }
                        return FindItemResult.ExactMatch;
                    }
                }
            }
        }

        /// <summary>
        /// The first row read becomes the folder itself. Every later row contributes only its
        /// expiration and holds through ReadFolderUpdate. For example, rows for a/b with 2030 and a
        /// with 2035 yield folder a/b with expiration 2035. No rows yields null.
        /// </summary>
        private SapItem ReadFolderFromDB(NorneniaDBCommand dbFolderSelect)
        {
            SapItem sapItem = null;
            using (var dbReader = dbFolderSelect.ExecuteReader())
            {
                while (dbReader.Read())
                {
                    if (null == sapItem)
                    {
                        sapItem = ReadFolder(dbReader);
                    }
                    else
                    {
                        ReadFolderUpdate(sapItem, dbReader);
                    }
                }
            }
            return sapItem;
        }

        /// <summary>
        /// Same merge as the overload above, with Name and Path taken from folderPath instead of
        /// the row's FULLPATH.
        /// </summary>
        private SapItem ReadFolderFromDB(NorneniaDBCommand dbFolderSelect, string folderPath)
        {
            SapItem sapItem = null;
            using (var dbReader = dbFolderSelect.ExecuteReader())
            {
                while (dbReader.Read())
                {
                    if (null == sapItem)
                    {
                        sapItem = ReadFolder(dbReader, folderPath);
                    }
                    else
                    {
                        ReadFolderUpdate(sapItem, dbReader);
                    }
                }
            }
            return sapItem;
        }

        /// <summary>
        /// Only the first row is used, and no row gives null.
        /// </summary>
        private SapDocument ReadDocumentFromDB(NorneniaDBCommand dbDocumentSelect, SapItem parentFolder, bool readParent = false)
        {
            // The document has been found
            using (var dbReader = dbDocumentSelect.ExecuteReader())
            {
                if (dbReader.Read())
                {
                    var sapDocument = ReadChildDocument(dbReader, parentFolder, readParent);
                    return sapDocument;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds PROPFIND responses for path and, when depth &gt; 0, for its direct children only;
        /// deeper levels are never listed. Below the root, the path resolves like FindItem: a
        /// folder is reported with its children, while a document is looked up by name (404 when
        /// absent) and returned alone. The root reports GetFolderInfo's generated values and lists
        /// the children of RootFolderId.
        /// </summary>
        internal List<response> GetItemInfo(WdPath path, int depth, string propName)
        {
            // The parent is NULL for memory browsing
            long pinfo = -1;

            List<response> resList = new List<response>();
            SapItem parentInfo = null;

            // A null pathSplitted means the request names the repository itself; isFolder is then
            // false.
            bool isFolder = null != path.pathSplitted;
            using (var db = dbInfo.GetConnection(false))
            {
                if (isFolder)
                {
                    // The folder info
                    var parent = path.GetParentPath();
                    using (var dbFolderSelect = DbCreateSelectFolderInfo(db, path.relativ, parent))
                    {
                        parentInfo = ReadFolderFromDB(dbFolderSelect);

                        if (parentInfo == null)
                        {
                            throw new HttpException(404, "The folder '" + path.fullUrl + "' does not exist!");
                        }

                        // is the returned folder a document?
                        if (String.Equals(parentInfo.Path, path.relativ, StringComparison.CurrentCultureIgnoreCase))
                        {
                            pinfo = parentInfo.Id;
                            resList.Add(parentInfo.CreateResponseSelf(path, propName));
                        }
                        else
                        {
                            var document = GetDocument(db, parentInfo, path);
                            resList.Add(document.CreateResponseSelf(path, propName));
                            return resList;
                        }
                    }
                }
                else
                {
                    // the repository itself
                    pinfo = RootFolderId;
                    resList.Add(new response { href = path.fullUrl, Items = new List<object>(new propstat[] { GetFolderInfo() }) });
                    // A synthetic parent with no holds and NotSetDate, so root children show only
                    // their own values.
                    parentInfo = new SapItem(true)
                    {
                        ExpirationDate = SapDate.NotSetDate
                    };
                }

                if (depth > 0)
                {
                    // Read child folders
                    using (var dbFolderSelect = DbCreateSelectFolderChild(db, pinfo))
                    using (var dbFolderChild = dbFolderSelect.ExecuteReader())
                    {
                        // Folder rows come first, then documents; each child is reported with all
                        // of its properties.
                        while (dbFolderChild.Read())
                        {
                            var folder = ReadChildFolder(dbFolderChild, parentInfo);

                            resList.Add(folder.CreateResponseChild(path));
                        }
                    }

                    // Read child documents
                    using (var dbDocumentSelect = DbCreateSelectFolderChildDocuments(db, pinfo))
                    using (var dbFolderChild = dbDocumentSelect.ExecuteReader())
                    {
                        while (dbFolderChild.Read())
                        {
                            var document = ReadChildDocument(dbFolderChild, parentInfo);

                            resList.Add(document.CreateResponseChild(path));
                        }
                    }
                }
            }
            return resList;
        }

        /// <summary>
        /// Appends a non-empty hold, creating the list on demand. A null or empty hold returns the
        /// list as given, even when it is null. For example, (null, "H1") gives [H1] and ([H1], "")
        /// gives [H1].
        /// </summary>
        private List<string> CombineLegalHold(List<string> holds, string hold)
        {
            if (string.IsNullOrEmpty(hold))
            {
                return holds;
            }
            if (holds == null)
            {
                holds = new List<string>();
            }
            holds.Add(hold);
            return holds;
        }

        #region Database Commands

        /// <summary>
        /// Sets UPDATE_EXP_DATE on every document in folderId's subtree, including the folder
        /// itself. Oracle uses CONNECT BY, and every other database a recursive CTE.
        /// </summary>
        private Nornenia.DB.DBAccess.NorneniaDBCommand DbCreateMarkDocForRetentionUpdate(Nornenia.DB.DBAccess.DBContext db, long folderId)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);
            string useFolderId = cmd.AddParameterIn("ID", DbType.Int64, folderId);

            if (db.Connection.IsOracle)
            {
                cmd.CommandText = $"UPDATE {tableDocument} set UPDATE_EXP_DATE = 1 where PARENT_ID in (select ID from {tableFolder} f CONNECT BY PRIOR f.ID = f.PARENT_ID START WITH id = {useFolderId})";
            }
            else
            {
                cmd.CommandText = $"with rec as (\r\n\tselect f.ID from {tableFolder} f where ID = {useFolderId}\r\n\tUNION ALL\r\n\tselect f.ID from {tableFolder} f inner join rec on f.PARENT_ID = rec.ID\r\n)\r\nUPDATE {tableDocument} set UPDATE_EXP_DATE = 1 where PARENT_ID in (select ID from rec)";
            }
            return cmd;
        }

        /// <summary>
        /// Selects the folder with exactly this FULLPATH, plus its ancestor chain through
        /// BuildRecursiveCommandText. The column order must stay 0 ID through 9 FULLPATH, because
        /// the ReadFolder overloads read by index.
        /// </summary>
        private NorneniaDBCommand DbCreateSelectFolderInfo(DBContext db, string folder)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);

            var where = string.Format("FULLPATH = {0}", cmd.AddParameterIn("FULLPATH", DbType.String, folder, 400));

            cmd.CommandText = cmd.BuildRecursiveCommandText(tableFolder, where, "PARENT_ID", "ID", true, "ID > 0", "LEVEL",
                "ID", "CREATIONDATE", "MODIFIEDDATE", "EXPIRATION_DATE", "LEGAL_HOLD", "START_OF_RETENTION", "COMPULSORY_DESTRUCTION_DATE", "ORIGIN", "PARENT_ID", "FULLPATH");

            return cmd;
        }

        /// <summary>
        /// Same recursive select by ID. UpdateRetentionOnFiles creates it with 0 and sets parameter
        /// 0 again for each folder.
        /// </summary>
        private NorneniaDBCommand DbCreateSelectFolderInfo(DBContext db, long folderId)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);

            var where = string.Format("ID = {0}", cmd.AddParameterIn("ID", DbType.Int64, folderId));

            cmd.CommandText = cmd.BuildRecursiveCommandText(tableFolder, where, "PARENT_ID", "ID", true, "ID > 0", "LEVEL",
                "ID", "CREATIONDATE", "MODIFIEDDATE", "EXPIRATION_DATE", "LEGAL_HOLD", "START_OF_RETENTION", "COMPULSORY_DESTRUCTION_DATE", "ORIGIN", "PARENT_ID", "FULLPATH");

            return cmd;
        }

        /// <summary>
        /// Picks whichever of the two full paths exists, preferring the longer one. For "a/b/x.pdf"
        /// and "a/b", a folder named a/b/x.pdf wins; otherwise a/b is returned, and FindItem treats
        /// it as the parent. Oracle uses ROWNUM, other databases TOP(1).
        /// </summary>
        private NorneniaDBCommand DbCreateSelectFolderInfo(DBContext db, string folder1, string folder2)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);

            var where = string.Format(db.Connection.IsOracle
                ? "ID = (select ID from (select * from {0} where FULLPATH IN ({1},{2}) order by length(FULLPATH) desc ) where ROWNUM <= 1)"
                : "ID = (select top(1) ID from {0} WHERE FULLPATH IN ({1},{2}) order by LEN(FULLPATH) desc)",
                tableFolder,
                cmd.AddParameterIn("FULLPATH1", DbType.String, folder1, 400),
                cmd.AddParameterIn("FULLPATH2", DbType.String, folder2, 400));

            cmd.CommandText = cmd.BuildRecursiveCommandText(tableFolder, where, "PARENT_ID", "ID", true, "ID > 0", "LEVEL",
                "ID", "CREATIONDATE", "MODIFIEDDATE", "EXPIRATION_DATE", "LEGAL_HOLD", "START_OF_RETENTION", "COMPULSORY_DESTRUCTION_DATE", "ORIGIN", "PARENT_ID", "FULLPATH");

            return cmd;
        }

        /// <summary>
        /// One level of child folders. FULLPATH sits in column 1, which ReadChildFolder uses as the
        /// full path.
        /// </summary>
        private NorneniaDBCommand DbCreateSelectFolderChild(DBContext db, long parentId)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);

            cmd.CommandText = string.Format("select ID,FULLPATH,CREATIONDATE,MODIFIEDDATE,EXPIRATION_DATE,LEGAL_HOLD,START_OF_RETENTION,COMPULSORY_DESTRUCTION_DATE,ORIGIN from {0} WHERE PARENT_ID = {1}",
                tableFolder, cmd.AddParameterIn("PARENT_ID", DbType.Int64, parentId));
            return cmd;
        }

        /// <summary>
        /// One folder's documents, joined with the archive document and content tables. Inner joins
        /// drop index rows without archive rows. The store date falls back to DOCCREATIONDATE
        /// through NVL on Oracle and ISNULL elsewhere. mailSplit adds the attachment filter and
        /// switches the size column.
        /// </summary>
        private NorneniaDBCommand DbCreateSelectFolderChildDocuments(DBContext db, long parentId)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);

            cmd.CommandText = string.Format(
                " select cs.ID,cs.NAME,d.DOCCREATIONDATE, d.DOCLASTMODIFIEDDATE,cs.EXPIRATION_DATE,cs.LEGAL_HOLD,cs.START_OF_RETENTION,cs.COMPULSORY_DESTRUCTION_DATE,cs.ORIGIN, cs.DOCID,cs.ARCHIVELINK, {6}, cs.AL_TABLE, {4}(cs.AL_STORE_DATE, D.DOCCREATIONDATE), D.SAPREPOSITORY, D.SAPOBJECT, D.SAPDOCTYPE, D.SAPTECHTYPE, D.SAPOBJECTID, C.CONSAPTYPE, D.SAPDOCID, cs.AL_SID, cs.DOCID_AL_REF from {0} cs " +
                "   inner join {1} d ON cs.DOCID = d.DOCID " +
                "  inner join {2} c ON  d.DOCID = c.DOCID" +
                " WHERE cs.PARENT_ID = {3}{5}",
                tableDocument,
                tableAuDocument,
                tableAuContent,
                cmd.AddParameterIn("PARENT_ID", DbType.Int64, parentId),
                cmd.IsOracle ? "NVL" : "ISNULL",
                mailSplit ? " AND (ATTACHMENTINDEX IS NULL OR ATTACHMENTINDEX = -1)" : "",
                mailSplit ? "D.DOCFILESIZE" : "C.CONORIGINALSIZE");
            return cmd;
        }

        /// <summary>
        /// Same select narrowed to one NAME within the folder. The parameter allows 255 characters,
        /// and how case is compared depends on the database.
        /// </summary>
        private NorneniaDBCommand DbCreateSelectFolderChildDocument(DBContext db, long parentId, string childName)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);
            cmd.CommandText = string.Format(
                " select cs.ID,cs.NAME,d.DOCCREATIONDATE, d.DOCLASTMODIFIEDDATE,cs.EXPIRATION_DATE,cs.LEGAL_HOLD,cs.START_OF_RETENTION,cs.COMPULSORY_DESTRUCTION_DATE,cs.ORIGIN, cs.DOCID,cs.ARCHIVELINK, {7}, cs.AL_TABLE, {5}(cs.AL_STORE_DATE, D.DOCCREATIONDATE), D.SAPREPOSITORY, D.SAPOBJECT, D.SAPDOCTYPE, D.SAPTECHTYPE, D.SAPOBJECTID, C.CONSAPTYPE, D.SAPDOCID, cs.AL_SID, cs.DOCID_AL_REF from {0} cs " +
                "   inner join {1} d ON cs.DOCID = d.DOCID " +
                "  inner join {2} c ON  d.DOCID = c.DOCID" +
                " WHERE cs.PARENT_ID = {3} and cs.NAME = {4}{6}",
                tableDocument,
                tableAuDocument,
                tableAuContent,
                cmd.AddParameterIn("PARENT_ID", DbType.Int64, parentId),
                cmd.AddParameterIn("WEBDAVNAME", DbType.String, childName, 255),
                cmd.IsOracle ? "NVL" : "ISNULL",
                mailSplit ? " AND (ATTACHMENTINDEX IS NULL OR ATTACHMENTINDEX = -1)" : "",
                mailSplit ? "D.DOCFILESIZE" : "C.CONORIGINALSIZE");
            return cmd;
        }

        /// <summary>
        /// Matches a DOCID against both the index row's own DOCID and its archive-link reference.
        /// PARENT_ID is appended as column 23 for readParent.
        /// </summary>
        private NorneniaDBCommand DbCreateSelectDocument(DBContext db, string docid)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);
            cmd.CommandText = string.Format(
                " select cs.ID,cs.NAME,d.DOCCREATIONDATE, d.DOCLASTMODIFIEDDATE,cs.EXPIRATION_DATE,cs.LEGAL_HOLD,cs.START_OF_RETENTION,cs.COMPULSORY_DESTRUCTION_DATE,cs.ORIGIN, cs.DOCID,cs.ARCHIVELINK, {6}, cs.AL_TABLE, {4}(cs.AL_STORE_DATE, D.DOCCREATIONDATE), D.SAPREPOSITORY, D.SAPOBJECT, D.SAPDOCTYPE, D.SAPTECHTYPE, D.SAPOBJECTID, C.CONSAPTYPE, D.SAPDOCID, cs.AL_SID, cs.DOCID_AL_REF, cs.PARENT_ID from {0} cs " +
                "   inner join {1} d ON cs.DOCID = d.DOCID " +
                "  inner join {2} c ON  d.DOCID = c.DOCID" +
                " WHERE cs.DOCID = {3} OR cs.DOCID_AL_REF = {3}{5}",
                tableDocument,
                tableAuDocument,
                tableAuContent,
                cmd.AddParameterIn("DOCID", DbType.AnsiString, docid, 30),
                cmd.IsOracle ? "NVL" : "ISNULL",
                mailSplit ? " AND (ATTACHMENTINDEX IS NULL OR ATTACHMENTINDEX = -1)" : "",
                mailSplit ? "D.DOCFILESIZE" : "C.CONORIGINALSIZE");
            return cmd;
        }

        /// <summary>
        /// SAPDOCID is matched in its prefixed form, with a parameter limited to 50 characters.
        /// </summary>
        private NorneniaDBCommand DbCreateSelectDocumentSapDocId(DBContext db, string sapDocId)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);
            cmd.CommandText = string.Format(
                " select cs.ID,cs.NAME,d.DOCCREATIONDATE, d.DOCLASTMODIFIEDDATE,cs.EXPIRATION_DATE,cs.LEGAL_HOLD,cs.START_OF_RETENTION,cs.COMPULSORY_DESTRUCTION_DATE,cs.ORIGIN, cs.DOCID,cs.ARCHIVELINK, {6}, cs.AL_TABLE, {4}(cs.AL_STORE_DATE, D.DOCCREATIONDATE), D.SAPREPOSITORY, D.SAPOBJECT, D.SAPDOCTYPE, D.SAPTECHTYPE, D.SAPOBJECTID, C.CONSAPTYPE, D.SAPDOCID, cs.AL_SID, cs.DOCID_AL_REF, cs.PARENT_ID from {0} cs " +
                "   inner join {1} d ON cs.DOCID = d.DOCID " +
                "  inner join {2} c ON  d.DOCID = c.DOCID" +
                " WHERE SAPDOCID = {3}{5}",
                tableDocument,
                tableAuDocument,
                tableAuContent,
                cmd.AddParameterIn("SAPDOCID", DbType.AnsiString, SapDocument.AddSapDocIdLink(sapDocId), 50),
                cmd.IsOracle ? "NVL" : "ISNULL",
                mailSplit ? " AND (ATTACHMENTINDEX IS NULL OR ATTACHMENTINDEX = -1)" : "",
                mailSplit ? "D.DOCFILESIZE" : "C.CONORIGINALSIZE");
            return cmd;
        }

        /// <summary>
        /// Combines three statements in one command: mark the archive document deleted, delete the
        /// index row, and insert a recycle-bin row stamped with local time and with cyroRelUser's
        /// id, name and tenant. Oracle needs the statements wrapped in a begin ... end block. The
        /// recycle table lives in dbInfo.DbScheme.
        /// </summary>
        private NorneniaDBCommand DbCreateMoveRecycleBin(DBContext db, string docid, string eid, string name, string breadcrumb, long id)
        {
            var cmd = db.Connection.CreateCommand(db.Transaction);
            var sb = new StringBuilder();

            if (db.Connection.IsOracle)
            {
                sb.AppendLine("begin");
            }

            sb.AppendFormat("UPDATE {0} set DOCDELETED = 1 WHERE DOCID = {1}; ",
                tableAuDocument,
                cmd.AddParameterIn("DOCID", DbType.AnsiString, docid, 28));

            sb.AppendFormat("DELETE {0} WHERE ID = {1}; ", tableDocument,
                cmd.AddParameterIn("ID", DbType.Int64, id));

            sb.AppendFormat("INSERT INTO {0}.NORNENIA_RECYCLE_BIN (DELETION_DATE,USER_ID,USER_NAME,NAME,BREADCRUMB,EID,TENANT_ID) VALUES ({1},{2},{3},{4},{5},{6},{7})",
                dbInfo.DbScheme,
                cmd.AddParameterIn("DELETION_DATE", DbType.DateTime, DateTime.Now),
                cmd.AddParameterIn("USER_ID", DbType.Int32, cyroRelUser.Id),
                cmd.AddParameterIn("USER_NAME", DbType.String, cyroRelUser.Name, 255),
                cmd.AddParameterIn("NAME", DbType.String, name, 255),
                cmd.AddParameterIn("BREADCRUMB", DbType.String, breadcrumb, 4000),
                cmd.AddParameterIn("EID", DbType.AnsiString, eid, 50),
                cmd.AddParameterIn("TENANT_ID", DbType.Int32, cyroRelUser.TenantId));

            if (db.Connection.IsOracle)
            {
                sb.AppendLine(";end;");
            }

            cmd.CommandText = sb.ToString();

            return cmd;
        }

        /// <summary>
        /// The ID parameter's initial value is overwritten through SetParamValue before each
        /// execution in DeleteWithChilds.
        /// </summary>
        private NorneniaDBCommand DbCreateDeleteDoc(DBContext db)
        {
            NorneniaDBCommand cmd = db.Connection.CreateCommand(db.Transaction);
            cmd.FormatCommandText("DELETE {0} WHERE ID = {1}", tableDocument,
                cmd.AddParameterIn("ID", DbType.Int64, 2));
            return cmd;
        }

        /// <summary>
        /// Same shape as DbCreateDeleteDoc, for folder rows.
        /// </summary>
        private NorneniaDBCommand DbCreateDeleteFolder(DBContext db)
        {
            NorneniaDBCommand cmd = db.Connection.CreateCommand(db.Transaction);
            cmd.FormatCommandText("DELETE {0} WHERE ID = {1}", tableFolder,
                cmd.AddParameterIn("ID", DbType.Int64, 2));
            return cmd;
        }

        #endregion

        #region CREATE XML

        /// <summary>
        /// Evaluate the servers capabilities
        /// </summary>
        /// <returns></returns>
        public propstat GetFolderInfo()
        {
            // Every value except the name is generated per call: creation and modification now,
            // expiration one year ahead, start of retention now.
            return new propstat { prop = new prop { creationdate = DateTime.Now, creationdateSpecified = true, getlastmodified = DateTime.Now, getlastmodifiedSpecified = true, displayname = repositoryDetail.Name, expiration_date = SapDate.ToSapDate(DateTime.Now.AddYears(1)), expiration_dateSpecified = true, start_of_retention = SapDate.ToSapDate(DateTime.Now), start_of_retentionSpecified = true, compulsory_destruction_date = SapDate.ToSapDate(null), compulsory_destruction_dateSpecified = true, resourcetype = new resourcetype { collection = new collection() } }, status = WebDavStatus.Status200 };
        }

        #endregion

        #region ArchiveLink

        /// <summary>
        /// Clears the archive-link reference of one index row and commits on the given or a new
        /// transactional context.
        /// </summary>
        public void ArchiveLinkRemove(SapDocument sapDocument, DBContext dbCtx)
        {
            using (var db = dbInfo.GetConnection(true, dbCtx))
            using (var cmd = db.Connection.CreateCommand(db.Transaction))
            {
                cmd.CommandText = "UPDATE " + tableDocument + " SET DOCID_AL_REF=NULL where ID = " + cmd.AddParameterIn("ID", DbType.Int64, sapDocument.Id);
                cmd.ExecuteNonQuery();
                db.Commit();
            }
        }

        /// <summary>
        /// Asks WebDAVILM.FindArchiveLink for the archive-link document with this SAPDOCID and
        /// repository id. When none is found, it returns null and writes nothing; otherwise
        /// DOCID_AL_REF is set to the found DocID and its EID is returned.
        /// </summary>
        public EID ArchiveLinkSet(INorneniaArchive paa, EID ilmDoc, SapDocument sapDocument, string sapDocId, DBContext dbCtx)
        {
            using (var db = dbInfo.GetConnection(true, dbCtx))
            using (var cmd = db.Connection.CreateCommand(db.Transaction))
            {
                var arDoc = WebDavILM.FindArchiveLink(dbCtx, ilmDoc, sapDocId, sapDocument.AlCrepId, paa, out RepositoryWebDav arRepository);
                if (arDoc == null)
                {
                    return null;
                }

                cmd.CommandText = string.Format("UPDATE {0} SET DOCID_AL_REF={1} where ID = {2}",
                    tableDocument,
                    cmd.AddParameterIn("DOCID_AL_REF", DbType.AnsiString, arDoc.DocID),
                    cmd.AddParameterIn("ID", DbType.Int64, sapDocument.Id));
                cmd.ExecuteNonQuery();
                db.Commit();
                return arDoc.Eid;
            }
        }

        /// <summary>
        /// Stores an already known archive-link DOCID, with no lookup.
        /// </summary>
        public void ArchiveLinkSet(INorneniaArchive paa, SapDocument sapDocument, string alDocId, DBContext dbCtx)
        {
            using (var db = dbInfo.GetConnection(true, dbCtx))
            using (var cmd = db.Connection.CreateCommand(db.Transaction))
            {
                cmd.CommandText = string.Format("UPDATE {0} SET DOCID_AL_REF={1} where ID = {2}",
                    tableDocument,
                    cmd.AddParameterIn("DOCID_AL_REF", DbType.AnsiString, alDocId),
                    cmd.AddParameterIn("ID", DbType.Int64, sapDocument.Id));
                cmd.ExecuteNonQuery();
                db.Commit();
            }
        }

        #endregion


        /// <summary>
        /// Row data shared by folders and documents, plus their WebDAV property output.
        /// ExpirationDate and LegalHold hold the effective values after SetParent has merged the
        /// ancestors.
        /// </summary>
        public class SapItem
        {
            public long Id;

            public string Name;

            public DateTime Created;
            public DateTime Modified;
            public DateTime ExpirationDate;
            /// <summary>
            /// Null means no holds. The list may be shared with a parent, through
            /// SetParent(SapItem), or with the caller, through AddHoldList, so appending to it can
            /// reach those objects too.
            /// </summary>
            public List<string> LegalHold;

            public DateTime StartOfRetention;
            public DateTime CompulsoryDestructionDate;

            public string Origin;
            /// <summary>
            /// Relative path form repository, always with smash and without trailing slash
            /// </summary>
            public string Path;

            /// <summary>
            /// Fixed at construction and decides the table used in updates and the response shape.
            /// </summary>
            public readonly bool IsFolder;

            public bool IsFile
            {
                get => !IsFolder;
            }

            /// <summary>
            /// Retention dates start as NotSetDate, which ExpirationDateForDB writes as NULL and
            /// UpdatePropertiesExpiration treats as "no date yet".
            /// </summary>
            public SapItem(bool isFolder)
            {
                this.IsFolder = isFolder;
                ExpirationDate = SapDate.NotSetDate;
                StartOfRetention = SapDate.NotSetDate;
            }

            public String ItemType
            {
                get { return IsFolder ? "Folder" : "Document"; }
            }

            public DateTime? ExpirationDateForDB
            {
                // For example, a folder with NotSetDate inserts NULL, while one with 2030-06-30
                // inserts that date.
                get => ExpirationDate == SapDate.NotSetDate ? null : (DateTime?)ExpirationDate;
            }

            public bool UseExpirationDateForArchive
            {
                // Only a concrete date is sent to the archive; UnknownDate and NotSetDate are
                // excluded.
                get => ExpirationDate != SapDate.NotSetDate && ExpirationDate != SapDate.UnknownDate;
            }

            public bool IsProtected
            {
                get
                {
                    // Any hold protects, whatever the dates say.
                    if (this.LegalHold != null && this.LegalHold.Count > 0)
                    {
                        return true;
                    }

                    var now = DateTime.UtcNow;

                    // Cool down period is active, technically it is protected but this can be destroyed!
                    // With start of retention set, the file can only be deleted after ExpirationDate is reached
                    if (StartOfRetention > now)
                    {
                        // A start of retention in the future unprotects the item, even if
                        // ExpirationDate lies further ahead.
                        return false;
                    }

                    // The Expirationdate is unknown (over 20 years) or set to a date in future ...
                    //  or the expiration date is unknown (1683)
                    if (ExpirationDate == SapDate.UnknownDate)
                    {
                        return true;
                    }
                    // For example, with expiration 2031-01-01 the item is protected until that
                    // moment and deletable afterwards.
                    return ExpirationDate > now;
                }
            }

            public string ProtectionInfo
            {
                get
                {
                    // Lists the reasons that apply, for example "LegalHold: 'H1';'H2'
                    // ExpirationDate: 2031-05-01"; an item with no reason gives an empty string.
                    var sb = new System.Text.StringBuilder();
                    if (this.LegalHold != null && this.LegalHold.Count > 0)
                    {
                        sb.Append($"LegalHold: '" + String.Join("';'", this.LegalHold) + "' ");
                    }

                    if (this.ExpirationDate > DateTime.UtcNow)
                    {
                        sb.Append($"ExpirationDate: " + this.ExpirationDate.ToString("yyyy-MM-dd"));
                    }
                    if (ExpirationDate == SapDate.UnknownDate)
                    {
                        sb.Append("ExpirationDate: unknown");
                    }

                    return sb.ToString();
                }
            }

            /// <summary>
            /// Set Parent Folders Information for Retention and Expiration
            /// </summary>
            /// <param name="parent">Parent folder containing </param>
            internal void SetParent(SapItem parent)
            {
                // Takes the parent's values directly and shares its hold list reference, unlike
                // the overloads below.
                ExpirationDate = parent.ExpirationDate;
                LegalHold = parent.LegalHold;
            }

            /// <summary>
            /// Update Folder Informationen by asserting parent informations
            /// </summary>
            /// <param name="parentExpirationDate"></param>
            /// <param name="parentLegalHold"></param>
            internal void SetParent(DateTime parentExpirationDate, List<string> parentLegalHold)
            {
                // Expirationdate of a document can not be smaller than the parents expirationdate
                if (ExpirationDate == SapDate.UnknownDate && parentExpirationDate != SapDate.NotSetDate)
                {
                    // Can not be modified by the user ... the c/o parent is given
                    ExpirationDate = parentExpirationDate;
                }
                else if (parentExpirationDate > ExpirationDate)
                {
                    // This is, because the lower child folder can not lower the retention of the upper folders
                    ExpirationDate = parentExpirationDate;
                }

                // The date rule above means UnknownDate takes any set parent date, and otherwise
                // the later date wins; child 2030 and parent 2035 give 2035. Parent holds are
                // copied into a new list when the child has none, or appended to the child's list.
                if (parentLegalHold != null)
                {
                    if (LegalHold == null)
                    {
                        // Do not change the list of parent
                        LegalHold = new List<string>(parentLegalHold);
                    }
                    else
                    {
                        // DO update the list, because the parid has to be included
                        LegalHold.AddRange(parentLegalHold);
                    }
                }
            }

            /// <summary>
            /// Update Folder Informationen by asserting parent informations
            /// </summary>
            /// <param name="parentExpirationDate"></param>
            /// <param name="parentLegalHold"></param>
            internal void SetParent(DateTime parentExpirationDate, string parentLegalHold)
            {
                // Expirationdate of a document can not be smaller than the parents expirationdate
                if (ExpirationDate == SapDate.UnknownDate && parentExpirationDate != SapDate.NotSetDate)
                {
                    // Can not be modified by the user ... the c/o parent is given
                    ExpirationDate = parentExpirationDate;
                }
                else if (parentExpirationDate > ExpirationDate)
                {
                    // This is, because the lower child folder can not lower the retention of the upper folders
                    ExpirationDate = parentExpirationDate;
                }

                // The single-string overload merges the date the same way and appends one hold
                // string when it is non-empty.
                if (!string.IsNullOrEmpty(parentLegalHold))
                {
                    if (LegalHold == null)
                    {
                        LegalHold = new List<string>();
                    }

                    LegalHold.Add(parentLegalHold);
                }
            }

            internal void AddHold(string legalHold)
            {
                // Creates the list on first use, so LegalHold stays null until a hold is added.
                if (LegalHold == null)
                {
                    LegalHold = new List<string>();
                }
                LegalHold.Add(legalHold);
            }

            internal void AddHoldList(List<string> legalHold)
            {
                // Adopts the passed list itself when none exists, so that list becomes the item's
                // own.
                if (LegalHold == null)
                {
                    LegalHold = legalHold;
                    return;
                }

                LegalHold.AddRange(legalHold);
            }

            protected propstat CreatePropForCommon(string propName, bool allowResourcetype = true)
            {
                var p = new propstat();

                // A "SAP:" prefix is stripped in any case, so "SAP:origin" and "origin" match the
                // same property.
                propName = propName.StartsWith("SAP:", StringComparison.InvariantCultureIgnoreCase) ? propName.Substring(4) : propName;

                if ("creationdate" == propName)
                {
                    p.status = WebDavStatus.Status200;
                    p.prop = new prop { creationdate = this.Created, creationdateSpecified = true };
                }
                else if ("getlastmodified" == propName)
                {
                    p.status = WebDavStatus.Status200;
                    p.prop = new prop { getlastmodified = this.Modified, getlastmodifiedSpecified = true };
                }
                else if ("displayname" == propName)
                {
                    p.status = WebDavStatus.Status200;
                    p.prop = new prop { displayname = this.Name };
                }
                else if ("expiration_date" == propName)
                {
                    p.status = WebDavStatus.Status200;
                    p.prop = new prop { expiration_date = SapDate.ToSapDate(this.ExpirationDate), expiration_dateSpecified = true };
                    // ToSapDate can return null, and then the property is reported as 404 instead
                    // of sending an empty date.
                    if (p.prop.expiration_date == null)
                        p.status = WebDavStatus.Status404;
                }
                else if ("legal_hold" == propName)
                {
                    p.status = WebDavStatus.Status200;
                    p.prop = new prop { legal_hold = new legal_hold { @case = this.LegalHold } };
                }
                else if ("start_of_retention" == propName)
                {
                    p.status = WebDavStatus.Status200;
                    p.prop = new prop { start_of_retention = SapDate.ToSapDate(this.StartOfRetention), start_of_retentionSpecified = true };
                    if (p.prop.start_of_retention == null)
                        p.status = WebDavStatus.Status404;
                }
                else if ("compulsory_destruction_date" == propName)
                {
                    p.status = WebDavStatus.Status200;
                    p.prop = new prop { compulsory_destruction_date = SapDate.ToSapDate(this.CompulsoryDestructionDate), compulsory_destruction_dateSpecified = true };
                    if (p.prop.compulsory_destruction_date == null)
                        p.status = WebDavStatus.Status404;
                }
                else if ("origin" == propName)
                {
                    // An empty origin still returns the prop, with status 404.
                    p.status = string.IsNullOrEmpty(this.Origin) ? WebDavStatus.Status404 : WebDavStatus.Status200;
                    p.prop = new prop { origin = this.Origin ?? "", originSpecified = true };
                }
                else if (allowResourcetype && "resourcetype" == propName)
                {
                    p.status = WebDavStatus.Status200; //IS FOLDER BY NATURE
                    p.prop = new prop { resourcetype = RepositoryWebDav.ResourceTypeFolder };
                }
                return p;
            }

            #region WebDav Response

            /// <summary>
            /// Without a name, all properties are returned with the collection resourcetype. With a
            /// name, one property is returned, or 404 when the name is unknown.
            /// </summary>
            public virtual propstat CreateProp(string propName)
            {
                if (propName == null)
                {
                    // ALl Properties
                    return new propstat
                    {
                        status = WebDavStatus.Status200,
                        prop = new prop
                        {
                            creationdate = this.Created,
                            creationdateSpecified = true,
                            getlastmodified = this.Modified,
                            getlastmodifiedSpecified = true,
                            displayname = this.Name,
                            expiration_date = SapDate.ToSapDate(this.ExpirationDate),
                            expiration_dateSpecified = true,
                            legal_hold = new legal_hold { @case = LegalHold },
                            start_of_retention = SapDate.ToSapDate(this.StartOfRetention),
                            start_of_retentionSpecified = true,
                            compulsory_destruction_date = SapDate.ToSapDate(this.CompulsoryDestructionDate),
                            compulsory_destruction_dateSpecified = true,
                            origin = this.Origin,
                            originSpecified = true,
                            resourcetype = ResourceTypeFolder,
                            SapItem = this
                        }
                    };
                }
                else
                {
                    var p = CreatePropForCommon(propName);

                    if (p.prop == null)
                    {
                        p.status = WebDavStatus.Status404;
                    }
                    return p;
                }
            }

            private List<object> CreateItemList(string propName)
            {
                // A one-element list, because a response holds a single propstat here.
                return new List<object>(new[] { CreateProp(propName) });
            }

            public response CreateResponseChild(WdPath path)
            {
                // The child href is the request URL joined with the item's Name.
                return new response { href = path.CreateChildFull(Name), Items = CreateItemList(null) };
            }

            public response CreateResponseSelf(WdPath path, string propName)
            {
                return new response { href = path.fullUrl, Items = CreateItemList(propName) };
            }

            public response CreateErrorLocked(string root)
            {
                // The href combines root and the item's relative Path, and the description lists
                // the protection reasons and id.
                return new response
                {
                    error = new error
                    {
                        Item = new locktokensubmitted
                        {
                            href = root + "/" + this.Path
                        }
                    },
                    responsedescription = $"The {ItemType} is locked because of: {ProtectionInfo} (id: {Id})"
                };
            }

            #endregion

            public override string ToString()
            {
                return $"SapItem: {Id}, {Path}";
            }

        }
        /// <summary>
        /// A document row plus the al_* attributes read from the archive tables; it always
        /// constructs as a non-folder.
        /// </summary>
        public class SapDocument : SapItem
        {
            // Specila ILM Properties
            public string AlTable;
            public DateTime AlStoreDate;
            public string AlCrepId;
            public string AlObjType;
            public string AlDocType;
            public string AlDocClass;
            public string AlObjId;
            public string AlMimeType;
            public string AlDocId;
            public string AlSid;
            public long DocSize;
            public string Docid;
            public string AlDocRef;
            public bool IsArchiveLink;

            public long ParentId;
            /// <summary>
            /// Each constant pairs an al_* property with an archive column name.
            /// </summary>
            public const string al_table = "";
            public const string al_store_date = "DOCCREATIONDATE";
            public const string al_crep_id = "SAPREPOSITORY";
            public const string al_obj_type = "SAPOBJECT";
            public const string al_doc_type = "SAPDOCTYPE";
            public const string al_doc_class = "SAPTECHTYPE";
            public const string al_obj_id = "SAPOBJECTID";
            public const string al_mime_type = "CONSAPTYPE";
            public const string al_doc_id = "SAPDOCID";
            public const string al_sid = "";
            /// <summary>
            /// The prefix that marks a SAPDOCID as a link value; the two static helpers add and
            /// remove it.
            /// </summary>
            public const string SapDocIdLink = "LINK:";

            /// <summary>
            /// If the document has been opened
            /// </summary>
            public IDocument Document;

            public SapDocument() : base(false) { }

            public override propstat CreateProp(string propName)
            {
                // All properties include every al_* field, getcontenttype from AlMimeType and
                // getcontentlength from DocSize, but no resourcetype.
                if (propName == null)
                {
                    // ALl Properties
                    return new propstat
                    {
                        status = WebDavStatus.Status200,
                        prop = new prop
                        {
                            creationdate = this.Created,
                            creationdateSpecified = true,
                            getlastmodified = this.Modified,
                            getlastmodifiedSpecified = true,
                            displayname = this.Name,
                            expiration_date = SapDate.ToSapDate(this.ExpirationDate),
                            expiration_dateSpecified = true,
                            legal_hold = new legal_hold { @case = LegalHold },
                            start_of_retention = SapDate.ToSapDate(this.StartOfRetention),
                            start_of_retentionSpecified = true,
                            compulsory_destruction_date = SapDate.ToSapDate(this.CompulsoryDestructionDate),
                            compulsory_destruction_dateSpecified = true,
                            origin = this.Origin,
                            originSpecified = true,
                            al_table = this.AlTable,
                            al_tableSpecified = true,
                            al_store_date = SapDate.ToSapDate(this.AlStoreDate),
                            al_store_dateSpecified = true,
                            al_crep_id = this.AlCrepId,
                            al_crep_idSpecified = true,
                            al_obj_type = this.AlObjType,
                            al_obj_typeSpecified = true,
                            al_doc_type = this.AlDocType,
                            al_doc_typeSpecified = true,
                            al_doc_class = this.AlDocClass,
                            al_doc_classSpecified = true,
                            al_obj_id = this.AlObjId,
                            al_obj_idSpecified = true,
                            al_mime_type = this.AlMimeType,
                            al_mime_typeSpecified = true,
                            al_doc_id = this.AlDocId,
                            al_doc_idSpecified = true,
                            al_sid = this.AlSid,
                            al_sidSpecified = true,
                            getcontenttype = this.AlMimeType,
                            getcontentlength = this.DocSize,
                            getcontentlengthSpecified = true,
                            SapItem = this
                        }
                    };
                }
                else
                {
                    // Common properties are tried first with resourcetype disabled; only unknown
                    // names reach the al_* checks.
                    var p = CreatePropForCommon(propName, false);

                    if (p.prop == null)
                    {
                        propName = propName.StartsWith("SAP:", StringComparison.InvariantCultureIgnoreCase) ? propName.Substring(4) : propName;

                        if ("al_table" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            // An empty string replaces a null AlTable, so the property is always
                            // written.
                            p.prop = new prop { al_table = this.AlTable ?? "", al_tableSpecified = true };
                        }
                        else if ("al_store_date" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_store_date = SapDate.ToSapDate(this.AlStoreDate), al_store_dateSpecified = true };
                        }
                        else if ("al_crep_id" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_crep_id = this.AlCrepId, al_crep_idSpecified = true };
                        }
                        else if ("al_obj_type" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_obj_type = this.AlObjType, al_obj_typeSpecified = true };
                        }
                        else if ("al_doc_type" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_doc_type = this.AlDocType, al_doc_typeSpecified = true };
                        }
                        else if ("al_doc_class" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_doc_class = this.AlDocClass, al_doc_classSpecified = true };
                        }
                        else if ("al_obj_id" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_obj_id = this.AlObjId, al_obj_idSpecified = true };
                        }
                        else if ("al_mime_type" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_mime_type = this.AlMimeType, al_mime_typeSpecified = true };
                        }
                        else if ("al_doc_id" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_doc_id = this.AlDocId, al_doc_idSpecified = true };
                        }
                        else if ("al_sid" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { al_sid = this.AlSid, al_sidSpecified = true };
                        }
                        else if ("getcontenttype" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { getcontenttype = this.AlMimeType };
                        }
                        else if ("getcontentlength" == propName)
                        {
                            p.status = WebDavStatus.Status200;
                            p.prop = new prop { getcontentlength = this.DocSize, getcontentlengthSpecified = true };
                        }
                    }

                    if (p.prop == null)
                    {
                        p.status = WebDavStatus.Status404;
                    }
                    return p;
                }
            }

            public override string ToString()
            {
                return $"SapDocument: {Id}, {Path}";
            }

            /// <summary>
            /// If link way is set, remove it
            /// </summary>
            /// <param name="alDocId"></param>
            /// <returns></returns>
            internal static string RemoveSapDocIdLink(string alDocId)
            {
                // For example, "LINK:ABC" becomes "ABC"; values without the prefix and null are
                // returned unchanged.
                if (null != alDocId && alDocId.StartsWith(SapDocIdLink))
                {
                    return alDocId.Substring(SapDocIdLink.Length);
                }
                return alDocId;
            }

            /// <summary>
            /// Add the sapdocid-link prefix to the sapdocid
            /// </summary>
            /// <param name="alDocId"></param>
            /// <returns></returns>
            internal static object AddSapDocIdLink(string alDocId)
            {
                // For example, "ABC" becomes "LINK:ABC". An already prefixed value is not prefixed
                // twice, and null stays null, which lets CreateDocument fall back to a GUID.
                if (alDocId == null || alDocId.StartsWith(SapDocIdLink))
                {
                    return alDocId;
                }
                return SapDocIdLink + alDocId;
            }
        }

        /// <summary>
        /// Owns the commands of one recursive delete. dbDocRecylce is null in purge mode, and both
        /// Prepare and Dispose skip null entries.
        /// </summary>
        private class DeleteDbCtx : IDisposable
        {
            public NorneniaDBCommand dbSelFolder;
            public NorneniaDBCommand dbSelDoc;
            public NorneniaDBCommand dbDocRecylce;
            public NorneniaDBCommand dbDocUnlink;
            public NorneniaDBCommand dbFolderDelete;

            void DisposeAndClear(ref NorneniaDBCommand db)
            {
                if (db != null)
                {
                    // Setting the field to null after Dispose makes a second Dispose call do
                    // nothing.
                    db.Dispose();
                    db = null;
                }
            }

            public void Dispose()
            {
                DisposeAndClear(ref dbSelFolder);
                DisposeAndClear(ref dbSelDoc);
                DisposeAndClear(ref dbDocRecylce);
                DisposeAndClear(ref dbDocUnlink);
                DisposeAndClear(ref dbFolderDelete);
            }

            void PrepareIfSet(NorneniaDBCommand db)
            {
                if (db != null)
                {
                    // Prepare is called once before the recursion, so every repeated execution
                    // reuses the same prepared statement.
                    db.Prepare();
                }
            }

            internal void Prepare()
            {
                PrepareIfSet(dbSelFolder);
                PrepareIfSet(dbSelDoc);
                PrepareIfSet(dbDocRecylce);
                PrepareIfSet(dbDocUnlink);
                PrepareIfSet(dbFolderDelete);
            }
        }

        /// <summary>
        /// Item used by the cache
        /// </summary>
        /// <remarks>
        /// If item has been deleted from cache, key is still available in cache
        /// we can fill in the new item later
        /// </remarks>
        public class SapCacheItem
        {
            /// <summary>
            /// The cache key this holder was created for.
            /// </summary>
            public readonly string Path;

            /// <summary>
            /// Creates a placeholder with no item, used for parent keys that only anchor change
            /// monitors.
            /// </summary>
            public SapCacheItem(string path)
            {
                this.Path = path;
            }

            public SapCacheItem(SapItem item, string path)
            {
                this.Path = path;
                this.Item = item;
            }

            /// <summary>
            /// Filling or emptying the item in place means every reference to this holder sees the
            /// change.
            /// </summary>
            public void SetItem(SapItem item)
            {
                this.Item = item;
            }

            /// <summary>
            /// Null for placeholders and for entries emptied by CacheDeleteItem.
            /// </summary>
            public SapItem Item { get; private set; }

            public override string ToString()
            {
                if (Item != null)
                {
                    return $"SapCacheItem: '{Path}' {Item}";
                }
                else
                {
                    return $"SapCacheItem: '{Path}' <placeholder>";
                }
            }
        }

        /// <summary>
        /// ExactMatch returns the requested item, and Parent returns the folder above the path when
        /// only that folder exists (FolderOnly lookups).
        /// </summary>
        private enum FindItemResult
        {
            NotFound,
            ExactMatch,
            Parent
        }

        /// <summary>
        /// Any allows a folder or a document. FolderOnly stops at the parent folder.
        /// ExactFolderOnly queries only the exact folder path.
        /// </summary>
        private enum FindItemType
        {
            Any,
            FolderOnly,
            ExactFolderOnly
        }
    }
}
