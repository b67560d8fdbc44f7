/*
 * Serves a WebDAV-style HTTP interface (MKCOL, PUT, GET, HEAD, PROPPATCH, PROPFIND, DELETE,
 * OPTIONS) over a set of configured content repositories, each wrapped in a RepositoryWebDav that
 * does the storage and database work. The static constructor loads the config, builds the static
 * repositories dictionary and may start a background thread that periodically updates document
 * retention. ProcessRequest maps the URL to a WdPath, dispatches on the HTTP method, writes the
 * status code and records the request through ArchiveLink.SaveRequest. The static
 * IsDocumentControlled* and FindArchiveLink methods let other code ask whether a document belongs
 * to one of these repositories. The listing also offers HTML and text browsing, a server status
 * page and downloads of a generated SQL create script.
 */
using cyroRel.Archive.API;
using log4net;
using Nornenia;
using Nornenia.Archive;
using Nornenia.Archive.API;
using Nornenia.Config;
using Nornenia.DB;
using NorneniaStopWatch;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVan.ContentServer.ILM
{
    public class WebDavILM : IHttpHandler
    {
        /// <summary>
        /// Values for the "browse" query parameter of a GET on a folder. Htm and Txt are aliases
        /// with the same numeric values as Html and Text, so "?browse=htm" and "?browse=txt" select
        /// the same output. NotSet (0) is also what Enum.TryParse yields when parsing fails, which
        /// leads to the plain XML multistatus reply.
        /// </summary>
        public enum BrowseResult
        {
            NotSet = 0,
            Html = 1,
            Htm = Html,

            Text = 2,
            Txt = Text,

            Xml = 3,
        }

        /// <summary>
        /// Shared by every request and by the retention thread; the logger's level decides whether
        /// ProcessRequest measures and logs request timings.
        /// </summary>
        static readonly log4net.ILog log = log4net.LogManager.GetLogger("BriveVan.ContentServer.ILM");

        static readonly SwLog norneniaLog = new SwLog("BriveVan.ContentServer.ILM");
        /// <summary>
        /// One chunking helper for the whole process, passed to every RepositoryWebDav built in
        /// ReadContentRepositories; a config reload reuses it, so its temp folder is only read in
        /// the static constructor.
        /// </summary>
        static ChunkingHelper chunker;
        /// <summary>
        /// Kept in a static field so that Loader_ConfigChanged can reload the same section when the
        /// watched config changes.
        /// </summary>
        static NorneniaConfigLoader<ArchiveLinkSection> configLoaderAL;

        /// <summary>
        /// Replaced as a whole by ReadContentRepositories rather than edited in place, so a reader
        /// holding the old reference keeps a complete, consistent set. Keys are repository names,
        /// looked up case-insensitively.
        /// </summary>
        static Dictionary<string, RepositoryWebDav> repositories = new Dictionary<string, RepositoryWebDav>();

        /// <summary>
        /// Runs RunUpdateDocRetention; it is started only when the static constructor finds a
        /// repository that needs retention updates on storage.
        /// </summary>
        static Thread s_thread;
        /// <summary>
        /// Auto-reset, so several SignalUpdateDocRetention calls made before the thread waits again
        /// wake it only once.
        /// </summary>
        static AutoResetEvent s_threadEvent = new AutoResetEvent(false);

        /// <summary>
        /// Runs once, before the first request or static call. Because the catch block rethrows, a
        /// startup failure leaves the type unusable: every later access fails with a
        /// TypeInitializationException.
        /// </summary>
        static WebDavILM()
        {
            try
            {
                log.Info("Startup of WebDavILM -> START");

                // The ConfigChanged handler is subscribed before LoadAndWatch, so a change seen
                // while watching starts is not lost.
                configLoaderAL = new NorneniaConfigLoader<ArchiveLinkSection>();
                configLoaderAL.ConfigChanged += Loader_ConfigChanged;
                var section = configLoaderAL.LoadAndWatch(null);

                // Uploads are staged in a "BriveVan" subfolder of the configured temp folder, or
                // of the system temp folder when none is configured.
                var archiveTemp = string.IsNullOrEmpty(section.TempDirectory) ? Path.Combine(Path.GetTempPath(), "BriveVan") : Path.Combine(section.TempDirectory, "BriveVan");
                // keepMinutes and maxDownloadSizeKb are passed straight to ChunkingHelper; their
                // effect is defined there.
                chunker = new ChunkingHelper(archiveTemp, keepMinutes: 30, maxDownloadSizeKb: 1024);

                // The repositories must be loaded before AnyRetentionUpdateEnabled is read,
                // because that property inspects them.
                ReadContentRepositories(section);

                // Checked only here, at type initialization. A later config reload rebuilds the
                // repositories but does not start or stop the thread.
                if (AnyRetentionUpdateEnabled)
                {
                    log.Info("Startup of WebDavILM -> RetentionUpdate on Storage is enabled!");
                    s_thread = new Thread(RunUpdateDocRetention);
                    s_thread.IsBackground = true;
                    s_thread.Start();
                }
                else
                {
                    log.Info("Startup of WebDavILM -> RetentionUpdate on Storage not enabled!");
                }

                log.Info("Startup of WebDavILM -> DONE");

            }
            catch (Exception ex)
            {
                log.Error("Startup of WebDavILM Error", ex);
                throw;
            }
        }


        /// <summary>
        /// Called by the config loader when the watched section changes. It reloads the section and
        /// rebuilds the repository dictionary in full.
        /// </summary>
        private static void Loader_ConfigChanged()
        {
            var section = configLoaderAL.LoadAndWatch(null);
            ReadContentRepositories(section);
        }

        /// <summary>
        /// True as soon as one open repository has an UpdateRetention other than DatabaseOnly.
        /// Repositories that are not open are ignored.
        /// </summary>
        static bool AnyRetentionUpdateEnabled
        {
            get
            {
                foreach (var rep in repositories.Values)
                {
                    if(rep.Status == RepositoryStatus.Open)
                    {
                        if(rep.Detail.UpdateRetention != RetentionUpdateType.DatabaseOnly)
                        {
                            return true;
                        }
                    }
                }
             
                return false;
            }
        }

        /// <summary>
        /// Builds a fresh case-insensitive dictionary from the ArchiveLink section. Repositories
        /// with IlmEnable off are left out. The rest are matched by ArchId and UnitId against the
        /// archive config loaded here. A repository whose detail, archive or unit cannot be
        /// resolved is still added, built from its name, the exception message and whatever detail
        /// was read, so status pages and GetValidRepository can report why it is unusable. A null
        /// section or repository list yields an empty dictionary.
        /// </summary>
        private static void ReadContentRepositories(ArchiveLinkSection section)
        {
            // The archive and unit definitions come from a second config section, loaded on every
            // rebuild rather than watched.
            var configLoaderHidden = new NorneniaConfigLoader<Nornenia.Archive.NorneniaConfigSection>();
            var hidden = configLoaderHidden.Load(null);
            // InvariantCultureIgnoreCase makes URL lookups such as "/ilm/rep1" find a repository
            // configured as "REP1".
            var loadedRepositories = new Dictionary<string, RepositoryWebDav>(StringComparer.InvariantCultureIgnoreCase);

            if (section != null && section.Repositories != null)
            {
                foreach (ArchiveLinkSection.Repository rep in section.Repositories)
                {
                    RepositoryDetail repDetail = null;
                    try
                    {
                        // Created before the lookups so that, if one fails, the catch block can
                        // still pass the partly filled detail to the error entry.
                        repDetail = new RepositoryDetail(section, rep);

                        if (!repDetail.IlmEnable)
                            continue;

                        // A missing archive or unit is raised as an exception on purpose, so it
                        // takes the same catch path as any other load error and ends up as a
                        // listed error entry.
                        var hiddenArchive = hidden.archives.FindById(repDetail.ArchId);
                        if (hiddenArchive == null)
                            throw new KeyNotFoundException(string.Format("The archive ID '{0}' for repository '{1}' was not found!", repDetail.ArchId, repDetail.Name));

                        var hiddenUnit = hiddenArchive.units.FindById(repDetail.UnitId);
                        if (hiddenUnit == null)
                            throw new KeyNotFoundException(string.Format("The unit '{0}' was not found in archive '{1}({2})' for repository '{3}'!", repDetail.UnitId, hiddenArchive.name, repDetail.ArchId, repDetail.Name));

                        repDetail.ArchName = hiddenArchive.name;
                        repDetail.UnitName = hiddenUnit.name;
                        // The connection string, schema and database type come from the archive
                        // config entry, not from the ArchiveLink section.
                        loadedRepositories.Add(rep.Name, new RepositoryWebDav(repDetail, hiddenArchive.MakeConnectionString(), hiddenArchive.dbScheme, hiddenArchive.dbType, chunker));
                    }
                    catch (Exception ex)
                    {
                        // The error entry keeps the exception text as the repository's message,
                        // which GetValidRepository later returns with its 404.
                        loadedRepositories.Add(rep.Name, new RepositoryWebDav(rep.Name, ex.Message, repDetail));
                    }
                }
            }

            // The reference is swapped only after the whole new set is built, so requests never
            // see a half-filled dictionary.
            repositories = loadedRepositories;
        }

        /// <summary>
        /// A single handler instance may serve concurrent requests; all shared state lives in
        /// static fields.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        /// <summary>
        /// Works out where the repository part of the URL starts. The offset is the application
        /// path length plus "ilm" plus one separator. For ApplicationPath "/app" (4 characters) it
        /// is 8, the index just past "/app/ilm" in "/app/ilm/REP/a", and WdPath reads request.Path
        /// from there.
        /// </summary>
        private WdPath GetPath(HttpRequest request)
        {
            var startPath = request.ApplicationPath.Length + "ilm".Length + 1;
            return new WdPath(request.Path, startPath);
        }

        /// <summary>
        /// Gzip is matched as an exact, case-sensitive token after the Content-Encoding header is
        /// split on commas and trimmed. Wrapping request.Filter makes later reads of the body
        /// return the decompressed bytes.
        /// </summary>
        public static void AddDecompressIfSupported(HttpRequest request)
        {
            var encodings = request.Headers["Content-Encoding"]?.Split(',').Select(h => h.Trim());

            if (encodings != null && encodings.Contains("gzip"))
            {
                log.DebugFormat("AddDecompressIfSupported: encoding from gzip request");
                // The header is removed after the filter is installed, so later code reading
                // Content-Encoding does not decompress the body a second time.
                request.Filter = new GZipStream(request.Filter, CompressionMode.Decompress);
                request.Headers.Remove("Content-Encoding");
            }
        }

        /// <summary>
        /// Entry point for every request under the ilm path. Handled errors become responses. An
        /// HttpException or SapException writes its message as plain text with its own status code;
        /// any other exception is logged, recorded and rethrown to ASP.NET. The finally block logs
        /// the final status and elapsed time only when info logging is on.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            // Starts as 500 so that, if an exception escapes before a handler returns, the END log
            // line shows an error status.
            var httpStatus = HttpStatusCode.InternalServerError;
            var path = GetPath(request);


            // The stopwatch exists only when info logging is on; the finally block reads it with
            // ?. for that reason.
            Stopwatch sw = null;
            if (log.IsInfoEnabled)
            {
                sw = System.Diagnostics.Stopwatch.StartNew();
                log.InfoFormat("START: {0,-9} {1}", request.HttpMethod, path.fullUrl);
            }

            // Listings and documents are generated per request, so clients and proxies are told
            // not to cache them.
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);

            // CONTENT-ENCODING
            // =================
            // "Content-Encoding: signed-data" is used in ArchiveLink context and must be ignored!!! (e.g. MIME based header)
            // -> do not apply GZIP decompression, if we do a PUT operation!
            if (!string.Equals(request.HttpMethod, "PUT"))
            {
                // For PUT, gzip is instead handled by GetBufferlessInputStream inside
                // CreateDocument.
                AddDecompressIfSupported(request);
            }

            try
            {
                switch (request.HttpMethod)
                {
                    case "MKCOL":
                        httpStatus = CreateFolder(path, context);
                        break;

                    case "PUT":
                        httpStatus = CreateDocument(path, context);
                        break;

                    case "GET":
                        httpStatus = GetDocumentOrFolder(path, context, false);
                        break;

                    case "HEAD":
                        httpStatus = GetDocumentOrFolder(path, context, true);
                        break;

                    case "PROPPATCH":
                        httpStatus = PutProperties(path, context);
                        break;

                    case "PROPFIND":
                        httpStatus = FindProperties(path, context);
                        break;

                    case "DELETE":
                        httpStatus = Delete(path, context);
                        break;

                    case "OPTIONS":
                        httpStatus = Options(path, context);
                        break;

                    default:
                        // Thrown inside the try, so the HttpException handler below turns it into
                        // a 400 plain-text reply.
                        throw new HttpException(400, "BadRequest: The method '" + request.HttpMethod + "' is not supported (Url: '" + request.RawUrl + "')!");
                }

                // A handler returning 0 leaves the response status as it already is.
                if (httpStatus != 0)
                    context.Response.StatusCode = (int)httpStatus;

                ArchiveLink.SaveRequest("ilm." + request.HttpMethod, context, httpStatus);
            }
            catch (HttpException hx)
            {
                // Message and code both come from the HttpException, for example the 404 from
                // GetValidRepository or the 403 path checks.
                log.Error($"Error executing a request: '{request.HttpMethod}', '{request.Url}'", hx);
                context.Response.ContentType = "text/plain";
                context.Response.Write(hx.Message);
                context.Response.StatusCode = hx.GetHttpCode();


                httpStatus = (HttpStatusCode)hx.GetHttpCode();
                ArchiveLink.SaveRequest("ilm." + request.HttpMethod, context, hx);
            }
            catch (SapException sx)
            {
                log.Error($"Error executing a request: '{request.HttpMethod}', '{request.Url}'", sx);
                context.Response.ContentType = "text/plain";
                context.Response.Write(sx.Message);
                // SapException carries its own ReturnCode, which is used directly as the HTTP
                // status.
                context.Response.StatusCode = (int)sx.ReturnCode;

                httpStatus = sx.ReturnCode;
                ArchiveLink.SaveRequest("ilm." + request.HttpMethod, context, sx);
            }
            catch (Exception ex)
            {
                log.Error($"Error executing a request: '{request.HttpMethod}', '{request.Url}'", ex);
                ArchiveLink.SaveRequest("ilm." + request.HttpMethod, context, ex);
                // Rethrown after being recorded, so ASP.NET produces its own error response;
                // httpStatus stays at 500 for the END log line.
                throw;
            }
            finally
            {
                if (log.IsInfoEnabled)
                {
                    // Runs on success and on every error path, including rethrown exceptions.
                    log.InfoFormat("END:   {0,-9} {1} => {2} {3}: {4}ms", request.HttpMethod, path.fullUrl,
                    (int)httpStatus, httpStatus,
                    sw?.ElapsedMilliseconds);
                }
            }
        }

        /// <summary>
        /// Returns only repositories whose status is Open. A missing repository and a non-open one
        /// both give 404; the non-open case adds the status and the stored load message.
        /// </summary>
        private RepositoryWebDav GetValidRepository(string repository)
        {
            RepositoryWebDav rep;
            if (repositories.TryGetValue(repository, out rep))
            {
                if(rep.Status != RepositoryStatus.Open)
                {
                    throw new HttpException(404, $"The repository '{repository}' was found, but the status is '{rep.Status}!'\r\n{rep.Info}");
                }

                return rep;
            }
            
            throw new HttpException(404, "The repository '" + repository + "' was not found!");
        }

        /// <summary>
        /// Same Open check as GetValidRepository, but an unknown name returns null instead of
        /// throwing. A known repository that is not open still throws 404.
        /// </summary>
        private static RepositoryWebDav GetValidRepositoryOrNull(string repository)
        {
            RepositoryWebDav rep;
            if (repositories.TryGetValue(repository, out rep))
            {
                if (rep.Status != RepositoryStatus.Open)
                {
                    throw new HttpException(404, $"The repository '{repository}' was found, but the status is '{rep.Status}!'\r\n{rep.Info}");
                }

                return rep;
            }

            return null;
        }

        /// <summary>
        /// Answers OPTIONS with the same method list that ProcessRequest dispatches, WebDAV class
        /// 1, and two conformance headers whose values the client reads as numbers.
        /// </summary>
        private HttpStatusCode Options(WdPath path, HttpContext context)
            {
            var response = context.Response;
            response.AddHeader("Allow", "MKCOL,PUT,GET,HEAD,PROPPATCH,PROPFIND,DELETE,OPTIONS");
            response.AddHeader("Public", "MKCOL,PUT,GET,HEAD,PROPPATCH,PROPFIND,DELETE,OPTIONS");
            response.AddHeader("DAV", "1");

            response.AddHeader("SAP-ILM-Conformance", "2");
            response.AddHeader("SAP-ILM-AL-Conformance", "2");

            return HttpStatusCode.OK;
        }

        /// <summary>
        /// Deleting a repository root is refused: at least one path segment below the repository is
        /// required, otherwise 403. The deletion itself is done by RepositoryWebDav.DeleteItem.
        /// </summary>
        private HttpStatusCode Delete(WdPath path, HttpContext context)
        {
            var rep = GetValidRepository(path.repository);

            if (path.pathSplitted == null || path.pathSplitted.Length < 1)
            {
                throw new HttpException(403, "The path " + path.fullUrl + " was not found (at least one folder below the repository is needed)!");
            }

            return rep.DeleteItem(path, context);
        }


        /// <summary>
        /// Handles PROPFIND and is reused by GET for folder browsing. Without a repository in the
        /// URL it answers with a synthetic "ilm" collection entry, plus one entry per configured
        /// repository at Depth 1. Otherwise the repository's GetItemInfo supplies the entries. The
        /// result goes out as a 207 XML multistatus, or as HTML or text with 200 when browseResult
        /// asks for it.
        /// </summary>
        private HttpStatusCode FindProperties(WdPath path, HttpContext context, BrowseResult browseResult = BrowseResult.NotSet)
        {
            var request = context.Request;

            var multistatus = new WebDav.multistatus();
            var response = multistatus.response;
            // The body may be absent, for example on a GET browse, so propfind may be null and is
            // only read with ?. below.
            var propfind = WebDavSerialization.ReadObject<WebDav.propfind>(request, log);
            // A missing Depth header counts as 0, which lists only the requested resource itself.
            int depth = WebDavSerialization.GetHeader(request, "Depth", 0);

            if (browseResult != BrowseResult.NotSet)
            {
                // folder browsing => read folder content als depth > 0
                if (depth == 0)
                    depth = 1;
            }

            // Only the name of the first requested property element is kept, and it is handed to
            // GetItemInfo as a filter; an allprop or propname request passes its element name the
            // same way.
            string filter = null;
            if (propfind?.Item is XmlElement item)
                filter = item.Name;

            // Both null means the URL stops at the ilm root itself.
            if (path.pathSplitted == null && path.repository == null)
            {
                response.Add(new WebDav.response()
                {
                    href = request.ApplicationPath + "/ilm",
                    Items = new List<object>
                    {
                        new WebDav.propstat()
                        {
                            prop = new WebDav.prop()
                            {
                                creationdate= new DateTime(2000, 1, 1),
                                creationdateSpecified = true,
                                getlastmodified = new DateTime(2000, 1, 1),
                                getlastmodifiedSpecified = true,
                                displayname ="ilm",
                                expiration_date = SapDate.ToSapDate(null),
                                expiration_dateSpecified = true,
                                start_of_retention = SapDate.ToSapDate(null),
                                start_of_retentionSpecified = true,
                                compulsory_destruction_date = SapDate.ToSapDate(null),
                                compulsory_destruction_dateSpecified = true,

                                resourcetype = new WebDav.resourcetype()
                                {
                                    collection = new WebDav.collection()
                                }
                            },
                            status = "HTTP/1.1 200 OK"
                        }
                    }
                });

                // Only a Depth of exactly 1 lists the repositories. Depth 0 returns just the root
                // entry, and other values do not add the repositories.
                if (depth == 1)
                {
                    // Lists every configured repository, including ones that failed to load;
                    // GetFolderInfo supplies the entry for each.
                    AddRepositories(path, response);
                }
            }
            else
            {
                // Anything below the root must name an open repository; otherwise the 404 from
                // GetValidRepository ends the request.
                var rep = GetValidRepository(path.repository);
                response.AddRange(rep.GetItemInfo(path, depth, filter));
            }

            // Set as the default here; the HTML and text writers override it with their own
            // content type.
            context.Response.ContentType = "application/xml";

            // Html and Text return 200 with a page. Every other value, including Xml and NotSet,
            // falls through to the 207 XML reply.
            switch (browseResult)
            {
                case BrowseResult.Html:
                    WriteFolderInfoHtml(multistatus, context.Response, path, context.Request.ApplicationPath.TrimEnd('/') + "/ilm/");
                    return HttpStatusCode.OK;
                case BrowseResult.Text:
                    WriteFolderInfoText(multistatus, context.Response, path, context.Request.ApplicationPath.TrimEnd('/') + "/ilm/");
                    return HttpStatusCode.OK;
            }

            WebDavSerialization.SerializeObject(multistatus, context.Response.OutputStream);
            return (HttpStatusCode)207; //MULTI STATUS
        }

        /// <summary>
        /// Writes one href per line. The entry whose href equals the requested URL is the folder
        /// itself and is skipped, so only the folder's contents are listed.
        /// </summary>
        private void WriteFolderInfoText(WebDav.multistatus multistatus, HttpResponse response, WdPath path, string applicationPath)
        {
            response.ContentType = "text/plain";
            response.ContentEncoding = Encoding.UTF8;
            foreach (var file in multistatus.response)
            {
                if (file.href == path.fullUrl)
                    continue;

                response.Write(file.href + "\r\n");
            }
        }

        /// <summary>
        /// Renders the multistatus as a 13-column HTML table. The row whose href equals the
        /// requested URL is the folder itself and becomes a ".." link to its parent. Other folders
        /// link back into browse mode, documents link for a plain GET download, and each row gets
        /// an "Info" link. The embedded script turns a click on "Info" into a PROPFIND request and
        /// shows the XML reply in an overlay.
        /// </summary>
        private void WriteFolderInfoHtml(WebDav.multistatus multistatus, HttpResponse response, WdPath path, string applicationPath)
        {
            response.ContentType = "text/html";
            response.ContentEncoding = Encoding.UTF8;

            response.Write(@"<!DOCTYPE html>
<html>
<head>
<title>WebDav</title>
<style type=""text/css"">
table {
    border: 1px solid #000;
    empty-cells: show;
    border-style: solid;
    border-collapse: collapse;
}

th, td {
    text-align: left;
    vertical-align: top;
    border: 1px solid #000000;
    caption-side: bottom;
    padding-left: 0.3em;
    padding-right: 0.3em;
}

caption {
    padding: 0.3em;
    color: #ffffff;
    background: #000000;
}

th {
    padding: 0.3em;
    background: #eeeeee;
}

.odd th, .odd td {
    background: #f5f5f5;
}
</style>
</head><body>");

            // The caption and every value taken from the repository are HTML-encoded before
            // writing, so names with "<" or "&" render as text.
            response.Write(@"
<table>
    <caption>
    " + HttpUtility.HtmlEncode(path.GetName()) + @"
    </caption>
<thead>
    <tr>
        <th scope=""col"">Name</th>
        <th scope=""col"">Props</th>
        <th scope=""col"">Id</th>
        <th scope=""col"">EID</th>
        <th scope=""col"">SapDocId</th>
        <th scope=""col"">Creation Date</th>
        <th scope=""col"">Modified Date</th>
        <th scope=""col"">Size</th>
        <th scope=""col"">Protected</th>
        <th scope=""col"">Start of Retention</th>
        <th scope=""col"">Expiration Date</th>
        <th scope=""col"">Legal Hold</th>
        <th scope=""col"">Origin</th>
    </tr>
</thead>
<tbody>");
            // Prefix joined to each document's Docid for the EID column. It is empty at the ilm
            // root, where no repository is selected. FindProperties has already validated the
            // name, so the indexer finds it.
            var textEid = path.repository == null ? "" : repositories[path.repository].EidTemplate.TextEid;

            // The counter starts at 1 for the first row, so rows 1, 3, 5 get "even" and rows 2, 4,
            // 6 get "odd". Only "odd" has CSS, which shades every second row starting with the
            // second.
            var counter = 0;
            foreach (var file in multistatus.response)
            {
                counter++;
                var tr_class = (counter & 1) == 1 ? "even" : "odd";
                response.Write("<tr class=\"" + tr_class + "\">");
                // Rows whose first item is not a propstat are written as empty rows so the table
                // stays well-formed.
                if (!(file.Items[0] is WebDav.propstat propstat) || propstat == null)
                {
                    response.Write("</tr>\r\n");
                    continue;
                }

                // The reference is compared to the shared ResourceTypeFolder object, so only
                // entries built with that object count as folders.
                var isFolder = RepositoryWebDav.ResourceTypeFolder == propstat.prop?.resourcetype;
                response.Write("<td>");
                // This is the folder's own entry. It shows only a ".." link in the name column
                // instead of its display name.
                if (file.href == path.fullUrl)
                {
                    // At a repository root there is no relative path. The ".." link goes to the
                    // ilm root listing, and 12 empty cells fill the remaining columns (13 in
                    // total) before the row ends.
                    if (path.relativ == null)
                    {
                        response.Write("<a href=\"" + applicationPath + "\">..</a>");
                        response.Write("</td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("<td></td>");
                        response.Write("</tr>");
                        continue;
                        
                    }

                    // For a deeper folder, ".." points at the parent path in browse mode. That row
                    // then continues with the folder's own property cells.
                    response.Write("<a href=\"" + applicationPath + HttpUtility.HtmlEncode(EncodePathParts(path.repository + "/" + path.GetParentPath())) + "?browse=html\">..</a>");
                }
                else
                {
                    // Folders get "?browse=html" so a click keeps browsing. Documents link without
                    // it, so a click downloads the content with a plain GET.
                    response.Write("<a href=\"" + HttpUtility.HtmlEncode(EncodePathParts(file.href)) + (isFolder ? "?browse=html\">" : "\">"));
                        response.Write(HttpUtility.HtmlEncode(propstat.prop?.displayname));
                        response.Write("</a>");
                    }

                response.Write("</td>");


                response.Write("<td>");
                // The page script picks out these "properties" links by class and sends a PROPFIND
                // to the href instead of following it.
                response.Write("<a class=\"properties\" href=\"" + HttpUtility.HtmlEncode(EncodePathParts(file.href)) + "\">");
                response.Write("Info");
                response.Write("</a></td>");

                // Only SapItem entries have an Id, EID, document ID and origin. Other rows get
                // empty cells in those columns so the columns stay aligned.
                var sapItem = propstat.prop?.SapItem;
                var isProtected = "";
                if (sapItem != null)
                {
                    response.Write("<td>");
                    response.Write(HttpUtility.HtmlEncode(sapItem.Id));
                    response.Write("</td>");

                    isProtected = sapItem.IsProtected ? "x" : "";
                    var sapDoc = propstat.prop?.SapItem as RepositoryWebDav.SapDocument;
                    if (sapDoc != null)
                    {

                        response.Write("<td>");
                        // EID text is the repository prefix followed by the document's Docid; for
                        // example a prefix "AB" and Docid 42 show "AB42".
                        response.Write(HttpUtility.HtmlEncode(textEid + sapDoc.Docid));
                        response.Write("</td>");

                        response.Write("<td>");
                        response.Write(HttpUtility.HtmlEncode(sapDoc.AlDocId));
                        response.Write("</td>");
                    }
                    else
                    {
                        response.Write("<td></td><td></td>");
                    }
                }
                else
                {
                    response.Write("<td></td><td></td>");
                }
                response.Write("<td>");
                // Dates use a sortable 24-hour format, for example "2-digit hour:minute:second"
                // after "year-month-day".
                response.Write(HttpUtility.HtmlEncode(propstat.prop?.creationdate.ToString("yyyy-MM-dd HH:mm:ss")));
                response.Write("</td>");

                response.Write("<td>");
                response.Write(HttpUtility.HtmlEncode(propstat.prop?.getlastmodified.ToString("yyyy-MM-dd HH:mm:ss")));
                response.Write("</td>");

                response.Write("<td>");
                // Folders leave the size cell empty; only documents show their content length.
                if (!isFolder)
                    response.Write(HttpUtility.HtmlEncode(propstat.prop.getcontentlength));
                
                response.Write("</td>");

                response.Write("<td>" + isProtected + "</td>");
                response.Write("<td>" + HttpUtility.HtmlEncode(propstat.prop?.start_of_retention) + "</td>");
                response.Write("<td>" + HttpUtility.HtmlEncode(propstat.prop?.expiration_date) + "</td>");

                response.Write("<td>");
                // Several legal-hold cases are shown comma-separated in one cell.
                if (propstat.prop?.legal_hold?.@case != null)
                {
                    response.Write(HttpUtility.HtmlEncode(string.Join(", ", propstat.prop?.legal_hold?.@case)));
                }
                response.Write("</td>");

                if (sapItem != null)
                {
                    response.Write("<td>" + HttpUtility.HtmlEncode(sapItem.Origin) + "</td>");
                }
                else
                {
                    response.Write("<td></td>");
                }

                response.Write("</tr>\r\n");
            }

            // The script runs after the table exists. The PROPFIND reply is shown in a fixed
            // iframe through a data URL, and pressing Escape once removes it.
            response.Write(@"</table></body>
<script>

Array.from(document.querySelectorAll('.properties')).forEach(target => target.addEventListener('click', (e) => {
 e.preventDefault();
 

fetch(e.currentTarget.href, {
    method: 'PROPFIND'
  }).then(result => result.text()).then(text => {
	//console.log(text)
	const i = document.createElement('iframe');
    window.addEventListener('keyup', (e) => e.key === 'Escape' && i.parentNode.removeChild(i), {once: true});
	i.setAttribute('style', 'position: fixed; top: 2vh; left: 2vw; width: 96vw; height: 96vh; background-color: white');
	i.src = 'data:text/plain;charset=utf-8,'+escape(text);
	document.body.appendChild(i);
}
);
 
}));

</script>
</html>");
        }

        /// <summary>
        /// Escapes each path segment separately so the "/" separators survive. For example "REP
        /// A/x#1" becomes "REP%20A/x%231".
        /// </summary>
        private static string EncodePathParts(string path)
        {
            var path_elements = path.Split('/');
            for (int i = 0; i < path_elements.Length; i++)
            {
                path_elements[i] = Uri.EscapeDataString(path_elements[i]);
            }

            return string.Join("/", path_elements);
        }

        /// <summary>
        /// Adds one multistatus entry per configured repository under the requested root URL.
        /// Entries appear in dictionary enumeration order, with no sorting.
        /// </summary>
        private static void AddRepositories(WdPath path, List<WebDav.response> response)
        {
            foreach (var rep in repositories)
            {
                response.Add(new WebDav.response()
                {
                    href = path.fullUrl + "/" + rep.Key,
                    Items = new List<object>
                    {
                        rep.Value.GetFolderInfo()
                    }
                });
            }
        }

        /// <summary>
        /// Handles PROPPATCH on an item below a repository root; a root alone gives 403. The parsed
        /// propertyupdate, the request headers and the retention setting read from the request are
        /// passed to RepositoryWebDav.UpdateProperties. That single result is returned as a 207
        /// multistatus.
        /// </summary>
        private HttpStatusCode PutProperties(WdPath path, HttpContext context)
            {
            var rep = GetValidRepository(path.repository);
            if (path.pathSplitted == null || path.pathSplitted.Length < 1)
            {
                throw new HttpException(403, "The path " + path.fullUrl + " was not found (at least one folder below the repository is needed)!");
            }

            // The body is parsed before any update is attempted, so a malformed body fails the
            // request before the repository is touched.
            var propertyupdate = WebDavSerialization.ReadObject<WebDav.propertyupdate>(context.Request, log);

            var retention = rep.ReadUpdateRetentionDbOnly(context);

            var multistatus = new WebDav.multistatus()
            {
                response = new List<WebDav.response>()
                {
                    rep.UpdateProperties(path, context.Request.Headers, propertyupdate, retention)
                }
            };

            context.Response.ContentType = "application/xml";
            WebDavSerialization.SerializeObject<WebDav.multistatus>(multistatus, context.Response.OutputStream);
            return (HttpStatusCode)207;
        }

        /// <summary>
        /// Serves GET and HEAD. With no repository in the URL it returns the server status page.
        /// favicon names are answered with a file. A bare repository is answered as a folder.
        /// Anything deeper goes to RepositoryWebDav.GetDocument, together with the Range header and
        /// outFolder as the callback for the folder case.
        /// </summary>
        private HttpStatusCode GetDocumentOrFolder(WdPath path, HttpContext context, bool headerOnly)
{
    // Turns a folder request into a browse listing. The "browse" parameter picks the format and
    // defaults to HTML. HEAD stops with 200 and no body. The item argument is not used.
    HttpStatusCode outFolder(RepositoryWebDav.SapItem item)
    {
        var result = BrowseResult.Html;
        var browse = context.Request.Params.Get("browse");
        if (!string.IsNullOrEmpty(browse))
        {
            // A value that does not parse resets result to NotSet, so for example "?browse=pdf"
            // yields the XML multistatus. Matching ignores case, and numeric strings such as "2"
            // also parse.
            Enum.TryParse(browse, true, out result);
        }

        if (headerOnly)
            return HttpStatusCode.OK;

        return FindProperties(path, context, result);
    }

    // A null repository means the ilm root was requested.
    if (path.repository == null)
        return GetServerInfo(context, headerOnly);

    if (path.pathSplitted == null)
    {
        // Checked before the repository lookup so that a browser's favicon request gets the icon
        // rather than a 404.
        if (path.repository == "favicon.ico" || path.repository == "favicon.gif")
        {
            context.Response.TransmitFile("../favicon.gif");
            return HttpStatusCode.OK;
        }
    }

    // Throws 404 for unknown or non-open repositories, so the checks below only ever see a usable
    // repository.
    var rep = GetValidRepository(path.repository);

    if (path.pathSplitted == null)
    {
        if (rep == null)
                throw new HttpException(404, "The path " + path.fullUrl + " was not found (at least one folder below the repository is needed)!");
        return outFolder(null);
    }

    // The Range header is passed as a string, or null when absent, and handled by GetDocument.
    return rep.GetDocument(context, path, headerOnly, WebDavSerialization.GetHeader(context.Request, "Range", null), outFolder);
}

/// <summary>
/// Produces the HTML status page for the ilm root. It covers server facts, the effective root log
/// level and each logger with an explicitly set level, and one table per repository. The repository
/// table is green for Open and red otherwise, and links to browsing and to the SQL script download.
/// HEAD returns only headers, and a ScriptRep query parameter switches to the script download.
/// </summary>
private static HttpStatusCode GetServerInfo(HttpContext context, bool headerOnly)
{
    // For HEAD, headers are cleared and output is suppressed and unbuffered, so only status and
    // content type go out.
    if (headerOnly)
    {
        context.Response.ClearHeaders();
        context.Response.Buffer = false;
        context.Response.ContentType = "text/html";
        context.Response.SuppressContent = true;
        return HttpStatusCode.OK;
    }

    // "?ScriptRep=<name>" is the link target written by the "Database Script" row below.
    var param = context.Request.QueryString.Get("ScriptRep");
    if (!string.IsNullOrEmpty(param))
    {
        return WriteScript(context, param);
    }

    context.Response.ContentType = "text/html";
    context.Response.Write("<html><head>");
    context.Response.Write("<link rel=\"icon\" href=\"favicon.gif\" type=\"image/gif\" />");
    context.Response.Write("<title> BriveVan.ContentServer.ILM</title></head>");
    context.Response.Write("<body scroll=\"auto\">");
    context.Response.Write("<h3><a href=\"../ArchiveLinkConfig.aspx\" >Configure Server</a></h3><br />");
    context.Response.Write($"<br /><table {(" bgcolor=\"#efffef\" width=\"fit-content\";")}>" + $"<caption style=\"text-align: left; font-size: larger\">{"BriveVan.ContentServer.ILM"}</caption>");

    // The vendor shown comes from the file version info of the calling assembly's file on disk.
    var asse = System.Reflection.Assembly.GetCallingAssembly();
    var ver = FileVersionInfo.GetVersionInfo(asse.Location);

    ArchiveLink.WriteNameValue(context, false, null, "Server Status", ArchiveLink.ServerStatus.running);
    ArchiveLink.WriteNameValue(context, false, null, "Server Vendor", ver.CompanyName);
    ArchiveLink.WriteNameValue(context, false, null, "Server Version", "2026.1");
    ArchiveLink.WriteNameValue(context, false, null, "Server Build", "2026.1.85.0");

    // Time and date are shown in UTC, not in the server's local time.
    var now = DateTime.UtcNow;
    ArchiveLink.WriteNameValue(context, false, null, "Server Time", now.ToString("HH:mm:ss"));
    ArchiveLink.WriteNameValue(context, false, null, "Server Date", now.ToString("yyyy-MM-dd"));

    ArchiveLink.WriteNameValue(context, false, null, "Archive Server", Environment.MachineName);
    ArchiveLink.WriteNameValue(context, false, null, "Upload Directory", Path.GetDirectoryName(chunker.GetFilePath("test")));
    ArchiveLink.WriteNameValue(context, false, null, "Trace", ArchiveLink.Settings.tracePath);

    context.Response.Write("</table>");

    context.Response.Write($"<br /><table {(" bgcolor=\"#efffef\" width=\"fit-content\";")}>" + $"<caption style=\"text-align: left; font-size: larger\">{"log4net"}</caption>");

    // Loggers are sorted by name for a stable page order; the root logger is written first with
    // its effective level.
    var loggers = log4net.LogManager.GetCurrentLoggers().OrderBy(l => l?.Logger.Name);
    log4net.ILog norneniaLogger = log4net.LogManager.GetLogger("root");
    log4net.Repository.Hierarchy.Logger cyroRelLogger = norneniaLogger.Logger as log4net.Repository.Hierarchy.Logger;
    if (cyroRelLogger != null)
    {
        ArchiveLink.WriteNameValue(context, false, null, cyroRelLogger.Name, cyroRelLogger.EffectiveLevel.ToString());
    }

    foreach (var logger in loggers)
    {
        log4net.Repository.Hierarchy.Logger cyroRelLog = logger.Logger as log4net.Repository.Hierarchy.Logger;
        // Only loggers with an explicitly set Level are listed; loggers that inherit their level
        // are skipped.
        if (cyroRelLog != null && cyroRelLog.Level != null)
        {
            ArchiveLink.WriteNameValue(context, false, null, cyroRelLog.Name, cyroRelLog.Level.ToString());
        }
    }

    context.Response.Write("</table>");

    // Every configured repository is listed, including ones that failed to load, with their status
    // and load message.
    foreach (var detail in repositories)
    {
        var rep = detail.Value;
        // Open repositories get a green table background, all other statuses a red one.
        var tableOptions = rep.Status == RepositoryStatus.Open ? " bgcolor=\"#efffef\" width=\"fit-content\";" : " bgcolor=\"#ffefef\" width=\"fit-content\";";
        var header = $"<br /><table {tableOptions}>" + $"<caption style=\"text-align: left; font-size: larger\">Repository {detail.Key}</caption>";

        context.Response.Write(header);

        string repName = "<a href=\"" + context.Request.ApplicationPath + "/ilm/" + HttpUtility.HtmlEncode(EncodePathParts(rep.Name)) + "?browse=html\">" + HttpUtility.HtmlEncode(rep.Name) + "</a>";

        context.Response.Write($"<tr><td style=\"width: 33%\">{"Name"}</td><td>{repName}</td></tr>");

        ArchiveLink.WriteNameValue(context, false, null, "Status", rep.Status);
        ArchiveLink.WriteNameValue(context, false, null, "Message", rep.Info);
        ArchiveLink.WriteNameValue(context, false, null, "NORNENIA Archive", rep.InfoArchive);
        ArchiveLink.WriteNameValue(context, false, null, "NORNENIA Unit", rep.InfoUnit);

        if (rep.CyroRelUser != null)
        {
            ArchiveLink.WriteNameValue(context, false, null, "NORNENIA User", $"{rep.CyroRelUser.Name} - {rep.CyroRelUser.Id}");
        }



        if (rep.Detail != null)
        {
            ArchiveLink.WriteNameValue(context, false, null, "use Recycle Bin", rep.Detail.IlmUseRecyleBin.ToString());
            ArchiveLink.WriteNameValue(context, false, null, "Retention Update", rep.Detail.UpdateRetention.ToDisplayName());

            ArchiveLink.WriteNameValue(context, false, null, "Folder. Table", rep.TableFolder);
            ArchiveLink.WriteNameValue(context, false, null, "Doc. Table", rep.TableDocument);

            if (rep.Status == RepositoryStatus.Open)
            {
                ArchiveLink.WriteNameValue(context, false, null, "Recursive Folder Creation", rep.Detail.IlmRecursiveCreateFolder ? "enabled" : "forbidden");

                // Integer division rounds down to whole megabytes: 5,242,880 bytes shows "5MB",
                // and 1,048,575 bytes shows "0MB".
                ArchiveLink.WriteNameValue(context, false, null, "Mem-Cache for files", $"{(rep.Detail.IlmMaxMemFileBytes / 1024 / 1024)}MB");
            }

            // The script download is offered only when a document table name is configured,
            // because GenerateScript needs it for the schema and table placeholders.
            if (!string.IsNullOrEmpty(rep.TableDocument))
            {
                string scriptLink = "<a href=\"" + context.Request.ApplicationPath + "/ilm?ScriptRep=" + HttpUtility.UrlEncode(rep.Name) + "\">Download</a>";

                context.Response.Write($"<tr><td style=\"width: 33%\">{"Database Script"}</td><td>{scriptLink}</td></tr>");
            }
        }

        context.Response.Write("</table>");
    }


    context.Response.Write("</body>");
    context.Response.Write("</html>");

    return HttpStatusCode.OK;
}

/// <summary>
/// Sends the generated create script for one repository as a UTF-8 SQL attachment named
/// "ILM_&lt;name&gt;_Create.sql". An unknown name returns 404 with a plain-text message rather than
/// an exception. Lookup is case-insensitive, like every repositories lookup.
/// </summary>
private static HttpStatusCode WriteScript(HttpContext context, string repositoryName)
{
    // Repositories that are not open can still be scripted; only existence is checked here.
    if (!repositories.TryGetValue(repositoryName, out RepositoryWebDav rep))
    {
        context.Response.ContentType = "text/plain";
        context.Response.ContentEncoding = Encoding.UTF8;
        context.Response.Write("The repository " + repositoryName + " was not found!");
        return HttpStatusCode.NotFound;
    }

    DatabaseType dbType;

    // Without database info on the repository, the type comes from the archive config entry. It
    // defaults to MSSQL when the archive is not found either.
    if (rep.DatabaseInfo == null)
    {
        var configLoaderHidden = new Nornenia.Config.NorneniaConfigLoader<Nornenia.Archive.NorneniaConfigSection>();
        var hidden = configLoaderHidden.Load(null);
        var hiddenArchive = hidden.archives.FindById(rep.Detail.ArchId);
        dbType = hiddenArchive != null ? hiddenArchive.dbType : DatabaseType.MSSQL;
    }
    else
    {
        dbType = rep.DatabaseInfo.DbType;
    }

    // The context is passed through so the SQL template is read from this web application's
    // physical folder.
    var text = GenerateScript(context, rep, dbType);

    context.Response.ContentType = "application/sql";
    context.Response.ContentEncoding = Encoding.UTF8;
    // The file name uses the repository name as configured, not the upper-cased safe name placed
    // inside the script.
    context.Response.Headers.Add("Content-Disposition", @"attachment; filename=""ILM_" + rep.Name + @"_Create.sql""");
    context.Response.Write(text);
    return HttpStatusCode.OK;
}

/// <summary>
/// Loads a create-script template from the "SQL" folder and fills in its placeholders. The template
/// file is picked by database type: MSSQL reads "mssql_ILM_create.sql", and every other type reads
/// "oracle_ILM_create.sql". The schema and table come from splitting rep.TableAuDocument. The
/// repository name goes in through DbInfo.SafeName, upper-cased.
/// </summary>
private static string GenerateScript(HttpContext context, RepositoryWebDav rep, DatabaseType dbType, DateTime? scriptDate = null)
{
    var sqlType = dbType == DatabaseType.MSSQL ? "mssql" : "oracle";
    var sqlFile = sqlType + "_ILM_create.sql";

    string applicationDir = null;
    // Without a request, HttpContext.Current is tried. If that is also null, the folder of the
    // AppDomain config file stands in for the application folder.
    if (context == null)
        context = HttpContext.Current;

    if (context == null)
        applicationDir = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
    else
        applicationDir = context.Request.PhysicalApplicationPath;

    var sqlScript = Path.Combine(applicationDir, "SQL", sqlFile);
    // Without an explicit date, the assembly's last write time in UTC is used, so the same build
    // always produces the same script text.
    var script = scriptDate ?? File.GetLastWriteTimeUtc(typeof(RepositoryWebDav).Assembly.Location);

    DBAccess.SplitObjectName(rep.TableAuDocument, out string schema, out string table);
    var sb = new StringBuilder(File.ReadAllText(sqlScript));
    sb.Replace("_TABLEOWNER_", schema);
    sb.Replace("_REPOSITORY_", DbInfo.SafeName(rep.Name).ToUpperInvariant());
    sb.Replace("_DOCTABLE_", table);
    sb.Replace("_CURR_DATE_", script.ToString("yyyy-MM-dd HH:mm:ss"));
    return sb.ToString();
}

/// <summary>
/// Returns the script as separate batches split on separator lines. MSSQL splits on a line holding
/// only "GO"; other types split on a line holding only "/". Both sides of the separator must use
/// CRLF line endings, otherwise no split happens. Empty pieces are dropped.
/// </summary>
internal static string[] GenerateScriptSplitted(RepositoryWebDav rep, DatabaseType dbType, DateTime? scriptDate = null, HttpContext context = null)
{
    var script = GenerateScript(context, rep, dbType, scriptDate);
    var splitter = dbType == DatabaseType.MSSQL ? "\r\nGO\r\n" : "\r\n/\r\n";
    return script.Split(new string[] { splitter }, StringSplitOptions.RemoveEmptyEntries);
}
        /// <summary>
        /// Returns the request body as a stream, decompressing gzip when Content-Encoding lists it.
        /// Other encodings such as "signed-data" are passed through as raw bytes. This is where PUT
        /// bodies are decompressed, since ProcessRequest skips AddDecompressIfSupported for PUT.
        /// </summary>
        private Stream GetBufferlessInputStream(HttpRequest request, log4net.ILog logger)
        {

            var encodings = request.Headers["Content-Encoding"]?.Split(',').Select(h => h.Trim());

            if (logger.IsDebugEnabled)
                logger.DebugFormat("GetBufferlessInputStream: encoding: {0}", encodings == null ? "<not set>" : string.Join(",", encodings));
            // Passing true disables the maxRequestLength limit for this body. Once the bufferless
            // stream is taken, the buffered request body APIs cannot be used for this request.
            var str = request.GetBufferlessInputStream(true);

            // see SAP ArchiveLink Application Programming interface:
            // "Gzip compression of content data" 
            // "The ArchiveLink HTTP client requests the HTTP server to send the content as gzip compressed data. 
            //  The request is sent with the “Accept-Encoding” header field set to gzip."
            if (encodings != null && encodings.Contains("gzip"))
            {
                var zip = new GZipStream(str, CompressionMode.Decompress);
                logger.DebugFormat("GetBufferlessInputStream: encoding from gzip request");
                return zip;
            }

            return str;
        }

        /// <summary>
        /// Stores a PUT body as a new document. The path needs a repository and at least one folder
        /// below it, otherwise 403. After storing, the returned EID, document ID and request path
        /// are added as X-IP-* response headers.
        /// </summary>
        private HttpStatusCode CreateDocument(WdPath path, HttpContext context)
        {
            // The repository is checked for null here before GetValidRepository, so a PUT to the
            // ilm root gets 403 instead of a failed lookup.
            if (path.repository == null || path.pathSplitted == null || path.pathSplitted.Length < 1)
            {
                throw new HttpException(403, "Unable to create a document here: " + path.fullUrl + ". At least one folder below the repository is needed!");
            }

            var rep = GetValidRepository(path.repository);

            var request = context.Request;
            // The using block disposes the stream, including any gzip wrapper, after
            // rep.CreateDocument has read it.
            using (var content = GetBufferlessInputStream(request, rep.Log))
            {
                // The out values are written to the headers even when the returned status is not a
                // success code.
                HttpStatusCode hsc = rep.CreateDocument(path, content, request.Headers, out string eid, out long docId);
                context.Response.AddHeader("X-IP-Eid", eid);
                context.Response.AddHeader("X-IP-DocumentId", docId.ToString());
                context.Response.AddHeader("X-IP-Path", path.fullUrl);
                return hsc;
            }
        }

        /// <summary>
        /// Handles MKCOL. A folder must lie below a repository; a null relative path means the URL
        /// names the ilm root or a repository root, which gives 403. The new folder's ID and the
        /// request path are returned as headers.
        /// </summary>
        private HttpStatusCode CreateFolder(WdPath path, HttpContext context)
        {
            if (path.repository == null || path.relativ == null)
            {
                throw new HttpException(403, "Unable to create a folder here: " + path.fullUrl + ". Folder can only be created below repositories!");
            }

            var rep = GetValidRepository(path.repository);
            var hsc = rep.CreateFolder(path, context.Request, out long docId);
            context.Response.AddHeader("X-IP-FolderId", docId.ToString());
            context.Response.AddHeader("X-IP-Path", path.fullUrl);
            return hsc;
        }

        /// <summary>
        /// Finds the document with this document ID among the ILM repositories. If an ILM
        /// repository has the same name as the ArchiveLink repository, only that one is searched
        /// and its result is final. Otherwise every ILM repository with the same archive and unit
        /// IDs is tried in turn, and the first hit wins. Both out values are null when nothing is
        /// found.
        /// </summary>
        public static bool IsDocumentControlledSapDocId(DBAccess.DBContext dbCtx, ArchiveLink.Repository repository,
          string sapDocId, out RepositoryWebDav.SapDocument sapDocument, out RepositoryWebDav ilmRepository)
        {
            // TryGetValue sets ilmRepository to null on a miss, and the name match ignores case.
            if (repositories.TryGetValue(repository.Name, out ilmRepository))
            {
                sapDocument = ilmRepository.GetDocumentSapDocId(sapDocId, dbCtx);
                if (sapDocument != null)
                {
                    log.DebugFormat("IsDocumentControlled: search sapDocId '{0}' in repository '{1}' -> Found", sapDocId, ilmRepository.Name);
                    return true;
                }
                else
                {
                    log.DebugFormat("IsDocumentControlled: search sapDocId '{0}' in repository '{1}' -> NOT Found", sapDocId, ilmRepository.Name);
                    return false;
                }

            }

            // The fallback compares only archive and unit IDs, and skips entries without detail,
            // such as those that failed early while loading.
            var reps = repositories.Values.Where(rep =>
                                                rep.Detail != null &&
                                                rep.Detail.ArchId == repository.ArchId &&
                                                rep.Detail.UnitId == repository.UnitId);

            foreach (var rep in reps)
            {
                sapDocument = rep.GetDocumentSapDocId(sapDocId, dbCtx);
                if (sapDocument != null)
                {
                    ilmRepository = rep;
                    log.DebugFormat("IsDocumentControlled: search sapDocId '{0}' in repository '{1}' -> Found", sapDocId, ilmRepository.Name);
                    return true;
                }
                else
                {
                    log.DebugFormat("IsDocumentControlled: search sapDocId '{0}' in repository '{1}' -> NOT Found", sapDocId, rep.Name);
                }
            }

            log.DebugFormat("IsDocumentControlled: search sapDocId '{0}' -> NOT Found in any repositories", sapDocId);
            ilmRepository = null;
            sapDocument = null;
            return false;
        }

        /// <summary>
        /// Looks up a document by EID. Every ILM repository whose archive and unit IDs match the
        /// EID is tried with its DocID, and the first repository that returns a document wins. On a
        /// miss both out values are null and the result is false.
        /// </summary>
        public static bool IsDocumentControlled(DBAccess.DBContext dbCtx, EID eid, out RepositoryWebDav.SapDocument sapDocument, out RepositoryWebDav repository)
        {
            var reps = repositories.Values.Where(rep =>
                                                    rep.Detail != null &&
                                                    rep.Detail.ArchId == eid.Archive &&
                                                    rep.Detail.UnitId == eid.ArchiveUnit);

            foreach (var rep in reps)
            {
                sapDocument = rep.GetDocument(eid.DocID, dbCtx);
                if (sapDocument != null)
                {
                    repository = rep;
                    log.DebugFormat("IsDocumentControlled: search eid '{0}' in repository '{1}' -> Found", eid, rep.Name);
                    return true;
                }
                else
                {
                    log.DebugFormat("IsDocumentControlled: search eid '{0}' in repository '{1}' -> NOT Found", eid, rep.Name);
                }
            }

            log.DebugFormat("IsDocumentControlled: search eid '{0}' -> NOT Found in any repositories", eid);
            repository = null;
            sapDocument = null;
            return false;
        }

        /// <summary>
        /// Searches the archive itself, through paa.SearchDocumentsAll, for a document whose
        /// document-ID column equals sapDocId. It tries each ILM repository matching the EID's
        /// archive and unit, and returns the first search hit together with its repository. It
        /// returns null, with repository null, when no repository yields a hit.
        /// </summary>
        public static IDocument FindArchiveLink(DBAccess.DBContext dbCtx, EID eid, string sapDocId, string contentRep, INorneniaArchive paa, out RepositoryWebDav repository)
        {
            var reps = repositories.Values.Where(rep =>
                                                    rep.Detail != null &&
                                                    rep.Detail.ArchId == eid.Archive &&
                                                    rep.Detail.UnitId == eid.ArchiveUnit);

            var repsPrio = reps.OrderBy(rep => rep.Name == contentRep);

            foreach (var rep in reps)
            {
                var detail = rep.Detail;

                // Each repository may name its own document-ID column, so the search parameter is
                // built per repository.
                var param = new Nornenia.Archive.SearchParam[]
                    {
                        new Nornenia.Archive.SearchParam(rep.TableAuSapDocIdCol, false, cyroRel.Archive.API.CompareOperator.Equal, sapDocId),
                    };

                // Passed by ref and reset to false for each repository; the search may change it.
                bool searchDatabaseOnly = false;

                // Only the first result is used; null results and empty results are both treated
                // as not found.
                var searchResult = paa.SearchDocumentsAll(detail.ArchId, detail.UnitId, param, -1, ref searchDatabaseOnly);
                var result = searchResult?.FirstOrDefault();

                if (result != null)
                {
                    repository = rep;
                    log.DebugFormat("FindArchiveLink: search sapDocId '{0}' in repository '{1}' -> Found {2}", sapDocId, rep.Name, result.Eid);
                    return result;
                }
                else
                {
                    log.DebugFormat("IsDocumentControlled: search sapDocId '{0}' in repository '{1}' -> NOT Found", sapDocId, rep.Name);
                }
            }

            log.DebugFormat("IsDocumentControlled: search sapDocId '{0}' -> NOT Found in any repositories", sapDocId);
            repository = null;
            return null;
        }

        /// <summary>
        /// Wakes the retention thread early. If the thread was never started, the event simply
        /// stays set.
        /// </summary>
        public static void SignalUpdateDocRetention()
        {
            s_threadEvent.Set();
        }

        /// <summary>
        /// Background loop that updates retention on storage. It waits up to 60 seconds or until
        /// signalled, then runs a pass over all repositories. After each pass it waits up to 30
        /// minutes or until signalled again. A failing repository is logged and the pass moves on
        /// to the next one.
        /// </summary>
        private static void RunUpdateDocRetention()
        {
            var interval = TimeSpan.FromMinutes(30);
            // This first wait gives startup time before the first pass; a signal ends it early.
            s_threadEvent.WaitOne(60000);
            while (true)
            {
                int totalCount = 0;
                Stopwatch sw = Stopwatch.StartNew();
                // The repositories field is read again at each pass, so repositories rebuilt by a
                // config reload are used from the next pass on.
                foreach (var rep in repositories.Values)
                {
                    try
                    {
                        // Only open, ILM-enabled repositories are processed. The UpdateRetention
                        // setting is not checked here; the thread's start condition already used
                        // it.
                        if (rep.Status != RepositoryStatus.Open || !rep.Detail.IlmEnable)
                            continue;

                        // The count returned by each repository is summed into the total that is
                        // logged after the pass.
                        totalCount += rep.UpdateRetentionOnFiles(null);
                    }
                    catch (ThreadAbortException tx)
                    {
                        log.Error("Update retention time of documents: Unable to process repository: " + rep.Name + "\r\n" + tx.Message + " -> shut down");
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Logged per repository; the other repositories in the pass are still
                        // processed.
                        log.Error("Update retention time of documents: Unable to process repository: " + rep.Name + "\r\n" + ex.Message, ex);
                    }
                }
                sw.Stop();
                log.Info($"Updated retention of documents! Count: {totalCount}, Time: {sw.Elapsed}");

                // Returns true when SignalUpdateDocRetention woke the thread and false on timeout;
                // both cases start the next pass.
                var signalled = s_threadEvent.WaitOne(interval);
                string info = signalled ? "signaled" : "timeout reached";
                log.Info("Update retention time of documents: " + info);
            }
        }
    }
}
