/*
 * Serves the HTTP commands of a document content server: storing uploaded certificates, streaming
 * whole or ranged document content, writing multipart document and info listings, creating
 * documents from multipart uploads, and searching fixed-position attribute records in description
 * documents. Request handlers connect to the archive, locate the document, check the URL signature
 * against it, and then stream or write the result. They share a static list of CachedFile objects
 * guarded by staticLock. GetFile fills that list and trims it by count, while CacheFileThread
 * expires entries by last access time for as long as running stays true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mime;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Xml.Xsl;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Nornenia.Archive;
using Nornenia.Archive.Annotation;
using BriveVan.ContentServer.WorkAround;

namespace BriveVan.ContentServer
{
    public partial class ArchiveLink : IHttpHandler
    {
        /// <summary>
        /// Stores a posted certificate. The whole request body is parsed as an X509 certificate,
        /// and any parse failure returns 406 with the exception text in plain text. A certificate
        /// that parses is written to the certificate directory under a name built from the local
        /// time, contRep and authId.
        /// </summary>
        private void Exec_PutCert(HttpContext context)
        {
            var length = context.Request.ContentLength;
            // ContentLength bytes are read in one call, so the body must hold exactly the
            // certificate bytes.
            var data = context.Request.BinaryRead(length);

            var contRep = GetQueryString(context, "contRep", true);
            var authId = GetQueryString(context, "authId", true);
            X509Certificate2 cert;
            try
            {
                // Parsing is the only validity check made here. An exception of any kind ends the
                // request at 406, and nothing is written to disk.
                cert = new X509Certificate2(data);
            }
            catch (Exception ex)
            {
                context.Response.Write("X509Certificate2 is not valid\r\n" + ex);
                context.Response.ContentType = PlainText;
                context.Response.StatusCode = 406;
                return;
            }

            var path = GetCertificatePath(false);
            // The target directory is created on first use, so the first upload also works on a
            // fresh installation.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // The time is taken to the second, so two uploads for the same contRep and authId
            // within one second get the same name. File.WriteAllBytes then replaces the earlier
            // file with the later one.
            var name = $"{DateTime.Now:yyyyMMdd_HHmmss}_{PathEncoder.Encode(contRep)}_{PathEncoder.Encode(authId)}.cer";
            path = Path.Combine(path, name);

            // Exporting as X509ContentType.Cert writes only the public certificate, so a private
            // key included in the upload is not stored.
            File.WriteAllBytes(path, cert.Export(X509ContentType.Cert));
        }

        /// <summary>
        /// Background loop that expires cache entries. On each pass it removes, under staticLock,
        /// every entry whose last access Time is older than maxCacheTime minutes. For example, with
        /// maxCacheTime 30, an entry last touched 31 minutes ago is removed. The removed entries
        /// are disposed after the lock is released.
        /// </summary>
        private static void CacheFileThread()
        {
            while (running)
            {
                List<CachedFile> remove = null;

                lock (staticLock)
                {
                    var date = DateTime.Now.AddMinutes(-Settings.maxCacheTime);
                    // The loop runs backwards so that RemoveAt only shifts indices that have
                    // already been visited.
                    for (var i = cacheFiles.Count - 1; i >= 0; i--)
                    {
                        if (cacheFiles[i].Time < date)
                        {
                            if (remove == null)
                                remove = new List<CachedFile>(0);

                            if (log.IsInfoEnabled)
                                log.InfoFormat("remove file from Cache: {0} -> last access {1}", cacheFiles[i].FileId, cacheFiles[i].Time);
                            
                            remove.Add(cacheFiles[i]);
                            cacheFiles.RemoveAt(i);
                        }
                    }
                }

                // Disposal happens outside staticLock, so slow stream cleanup does not hold up
                // GetFile callers.
                if (remove != null)
                    foreach (var file in remove)
                        file.Dispose();

                //wait 1 min;
                for (var i = 0; i < 60; i++)
                {
                    // The wait is split into one-second steps, so clearing running stops the
                    // thread within about a second instead of a full minute.
                    if (!running) break;
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Returns a file for the id, using the shared cache unless maxCacheSize is 0. On a hit,
        /// the newest matching entry whose RefCount is exactly 1 gains a reference, has its Time
        /// refreshed and is rewound. Entries with any other RefCount are passed over, and a fresh
        /// copy is then fetched and added, so the list can hold several entries for one id. Every
        /// path returns a file the caller must dispose.
        /// </summary>
        internal static CachedFile GetFile(FileID id, INorneniaArchive paa)
        {
            // With caching disabled, each call fetches a new CachedFile and nothing is added to
            // the list.
            if (Settings.maxCacheSize == 0)
            {
                var wfile = paa.GetFile(id);
                var file = new CachedFile(id, wfile);
                return file;
            }

            lock (staticLock)
            {
                for (var i = cacheFiles.Count - 1; i >= 0; i--)
                {
                    var cachedFile = cacheFiles[i];

                    var cFId = cachedFile.FileId;
                    if (cFId.Equals(id) && cachedFile.RefCount == 1)
                    {
                        if (log.IsInfoEnabled)
                            log.InfoFormat("Getting file from Cache: {0}", id);
                        cachedFile.AddRef();

                        cachedFile.Time = DateTime.Now;
                        try
                        {
                            // The stream is rewound because a previous reader left its position at
                            // the end. If Seek throws, the entry is dropped from the list and the
                            // search continues with older indices.
                            cachedFile.File.Seek(0, SeekOrigin.Begin);

                            return cachedFile;
                        }
                        catch (Exception ex)
                        {
                            log.WarnFormat("Getting file from Cache: {0} - file is NOT valid {1}", id, ex.Message);
                            cacheFiles.RemoveAt(i);
                        }
                    }
                }
            }

            if (log.IsInfoEnabled)
                log.InfoFormat("Getting file from HSM:  {0}", id);

            // The archive fetch runs outside the lock so a slow retrieval does not block other
            // cache users. Two concurrent misses for the same id can therefore both fetch and both
            // add an entry.
            var nfile = paa.GetFile(id);
	    var file1 = new CachedFile(id, nfile);
	    
            lock (staticLock)
            {
                // When Count exceeds maxCacheSize, the first 20 percent in CompareByDate order are
                // released. Convert.ToInt32 rounds to the nearest integer with ties to even. For
                // example, maxCacheSize 10 with 11 entries removes 2 entries, while maxCacheSize 2
                // gives 0.4, which rounds to 0, so nothing is removed.
                if (cacheFiles.Count > Settings.maxCacheSize)
                {
                    const int pos = 0;
                    var len = Convert.ToInt32(Settings.maxCacheSize * 0.2);

                    cacheFiles.Sort(CachedFile.CompareByDate);

                    var remove = cacheFiles.GetRange(pos, len);
                    cacheFiles.RemoveRange(pos, len);

                    foreach (var file in remove)
                    {
                        if (log.IsInfoEnabled)
                            log.InfoFormat("remove file from Cache: {0} -> cache too big", file.FileId);
                        file.Release();
                    }
                }

                cacheFiles.Add(file1);
            }

            // The extra reference belongs to the caller, and the cache keeps the one taken at
            // creation.
            file1.AddRef();
            return file1;
        }

        /// <summary>
        /// Returns a file restricted to the byte range from startPos up to endPos (exclusive),
        /// where a negative endPos means "to the end". No result of this overload is ever placed in
        /// the cache. For example, startPos 100 and endPos 200 give a length of 100, while startPos
        /// 0 with endPos -1 returns the whole file.
        /// </summary>
        internal static CachedFile GetFile(FileID fid, INorneniaArchive paa, long startPos, long endPos)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("GetFile: {0},{1},{2},{3}", fid.HsmID, paa == null, startPos, endPos));
            if (startPos == 0 && endPos < 0)
            {
                var wfile = paa.GetFile(fid);
                var file = new CachedFile(fid, wfile);
                return file;
            }

            // An open end becomes long.MaxValue, so the length below means "everything from
            // startPos on".
            if (endPos < 0) endPos = long.MaxValue;

            var length = endPos - startPos;
            // A negative length means the start lies after the end, for example startPos 300 with
            // endPos 200, and is rejected as 400.
            if (length < 0) throw new SapException(HttpStatusCode.BadRequest, "The values for offsetTo and offsetFrom are invalid (from {0} to {1})", startPos, endPos);

            // For these ids the whole file is fetched and wrapped in a ReadSubStream window. Other
            // ids ask the archive for the range directly through GetFileRange.
            if (fid.IsHsm())
            {
                var wfile = paa.GetFile(fid);

                wfile.File = new ReadSubStream(wfile.File, startPos, length);

                var readFile = new CachedFile(fid, wfile);
                return readFile;
            }

            {
                var wfile = paa.GetFileRange(fid, startPos, length);

                var readFile2 = new CachedFile(fid, wfile);
                return readFile2;
            }
        }

        /// <summary>
        /// Streams one content of a document. Without a compId, it first tries the "data" component
        /// without failing and then falls back to "data1", which fails if missing. The signature is
        /// checked only after the document is found, because the check needs it. Ranges come from
        /// fromOffset and an inclusive toOffset.
        /// </summary>
        private void Exec_Get(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;

            var rep = GetRepository(request);
            var compId = GetQueryString(request, "compId", false);

            var paa = Connect();
            IContent content;
            IDocument doc;

            if (string.IsNullOrEmpty(compId))
            {
                compId = "data";
                // The first lookup passes false so it can return null, which lets the
                // null-coalescing operator try "data1".
                content = FindContentByDesc(request, rep, paa, compId, false, out doc) ?? FindContentByDesc(request, rep, paa, "data1", true, out doc);
            }
            else
                content = FindContentByDesc(request, rep, paa, compId, true, out doc);

            CheckUrlSignature(request, AccessMode.Read, doc, "contRep", "docId", "accessMode", "authId", "expiration");

            var fromOffset = GetQueryString(request, "fromOffset", 0L);
            var toOffset = GetQueryString(request, "toOffset", -1L);
            // The query's toOffset is inclusive. Incrementing it makes it an exclusive end, so 10
            // to 19 becomes 10 to 20, which is 10 bytes.
            if (toOffset >= 0) toOffset++;

            var hsmId = content.File.Id.HsmID;
            CachedFile file = null;
            try
            {
                // Ids with HsmID greater than 0 are fetched whole through the cache, and the range
                // is applied afterwards. Other ids fetch only the range, so their size already
                // reflects it.
                if (hsmId > 0)
                    file = GetFile(content.File.Id, paa);
                else
                    file = GetFile(content.File.Id, paa, fromOffset, toOffset);

                var contentType = GetFullContentType(content);
                var contentLength = file.FileOut.GetSize();

                if (log.IsDebugEnabled)
                    log.DebugFormat("get: contentLength {0}, offSetFrom {1}, offSetTo {2}", contentLength, fromOffset, toOffset);

                // For the whole-file case the length is reduced here. For example, a 1000-byte
                // file with fromOffset 10 and toOffset 20 gives min(1000, 20) - 10 = 10. Ranged
                // files keep their own size when fromOffset is greater than 0.
                if (fromOffset > 0)
                {
                    if (toOffset == -1)
                    {
                        if (hsmId > 0)
                            contentLength -= fromOffset;
                    }
                    else
                    {
                        if (hsmId > 0)
                            contentLength = Math.Min(contentLength, toOffset) - fromOffset;
                    }
                }
                else if (toOffset != -1) contentLength = Math.Min(contentLength, toOffset);

                // A start past the end of a whole file, such as fromOffset 1200 on 1000 bytes,
                // gives -200 and is rejected as 400.
                if (contentLength < 0L) throw new SapException(HttpStatusCode.BadRequest, "The values for offsetTo and offsetFrom are invalid (from {0} to {1})", fromOffset, toOffset);

                if (log.IsDebugEnabled)
                    log.DebugFormat("get: final contentLength {0}", contentLength);

                response.AppendHeader("Content-Length", contentLength.ToString());
                response.ContentType = contentType;

                string visFileName = null;
                // The file name comes from the CONIMPORTNAME value, with null as the default when
                // it is absent.
                visFileName = content.GetValue("CONIMPORTNAME", visFileName);
                response.AppendHeader("content-disposition", "inline; filename=" + visFileName);

                // With buffering off, the body is sent as it is copied rather than being held in
                // memory, so large files can be streamed.
                response.Buffer = false;
                var total = CopyTo(file.File, response.OutputStream, fromOffset, toOffset, hsmId);
            }
            finally
            {
                // The file is disposed even when writing headers or copying throws, which releases
                // the reference taken by GetFile.
                file?.Dispose();
            }
        }

        private void Exec_DocGet(HttpContext context)
        {
            // Document get: the multipart response includes each content's bytes.
            Exec_DocGetOrInfo(context, true);
        }

        private void Exec_Info(HttpContext context)
        {
            // Info: the multipart response carries only the part headers, with no content bytes.
            Exec_DocGetOrInfo(context, false);
        }

        /// <summary>
        /// Writes a multipart response with a fixed boundary and one part per content across all
        /// documents returned for docId. The response headers and the signature check use docs[0],
        /// so at least one document is expected. A blank line separates consecutive parts, and the
        /// body always ends with the closing boundary.
        /// </summary>
        private void Exec_DocGetOrInfo(HttpContext context, bool includeFiles)
        {
            var request = context.Request;
            var response = context.Response;

            var docId = GetQueryString(request, "docId");
            var rep = GetRepository(request);

            // Writes a part header. The size goes into both Content-Length and X-Content-Length.
            // Dates come from the document when each content is its own document, and from the
            // content otherwise, always in UTC. The pVersion defaults to "0045". The blank line at
            // the end ends the header block.
            void WriteHeader(TextWriter output, IDocument doc, IContent cont, long size)
            {
                output.WriteLine("--AbCdEfGhIjKlMnOpQrStUvWxYz-aBcDeFgHiJkLmNoPqRsTuVwXyZ");
                output.WriteLine("Content-Type: " + GetFullContentType(cont));
                output.WriteLine("Content-Length: " + size);
                output.WriteLine("X-Content-Length: " + size);
                output.WriteLine("X-compId: " + cont.GetUserValue("CONSAPCOMPID", ""));
                if (rep.SingleContentDocuments)
                {
                    output.WriteLine("X-compdateC: " + doc.CreationDate.ToUniversalTime().ToString("yyyy-MM-dd"));
                    output.WriteLine("X-compTimeC: " + doc.CreationDate.ToUniversalTime().ToString("HH:mm:ss"));
                    output.WriteLine("X-compDateM: " + doc.LastModifiedDate.ToUniversalTime().ToString("yyyy-MM-dd"));
                    output.WriteLine("X-compTimeM: " + doc.LastModifiedDate.ToUniversalTime().ToString("HH:mm:ss"));
                }
                else
                {
                    output.WriteLine("X-compdateC: " + cont.CreationDate.ToUniversalTime().ToString("yyyy-MM-dd"));
                    output.WriteLine("X-compTimeC: " + cont.CreationDate.ToUniversalTime().ToString("HH:mm:ss"));
                    output.WriteLine("X-compDateM: " + cont.LastModifiedDate.ToUniversalTime().ToString("yyyy-MM-dd"));
                    output.WriteLine("X-compTimeM: " + cont.LastModifiedDate.ToUniversalTime().ToString("HH:mm:ss"));
                }

                output.WriteLine("X-compStatus: online");
                output.WriteLine("X-pVersion: " + cont.GetUserValue("CONSAPVERSION", "0045"));

                output.WriteLine();
            }

            // The requested protocol version is used only as the default for X-pVersion when the
            // document has no SAPALVERSION value.
            var pVersion = GetQueryAlVers(request);
            var paa = Connect();
            var docs = RetrieveDocumentAll(paa, rep, docId);
            CheckUrlSignature(request, AccessMode.Read, docs[0], "contRep", "docId", "accessMode", "authId", "expiration");

            // The text parts are written as ASCII, so header values are sent byte for byte.
            response.ContentEncoding = Encoding.ASCII;
            response.ContentType = "multipart/form-data; boundary=AbCdEfGhIjKlMnOpQrStUvWxYz-aBcDeFgHiJkLmNoPqRsTuVwXyZ";
            response.AppendHeader("X-dateC", docs[0].CreationDate.ToUniversalTime().ToString("yyyy-MM-dd"));
            response.AppendHeader("X-timeC", docs[0].CreationDate.ToUniversalTime().ToString("HH:mm:ss"));
            response.AppendHeader("X-dateM", docs[0].LastModifiedDate.ToUniversalTime().ToString("yyyy-MM-dd"));
            response.AppendHeader("X-timeM", docs[0].LastModifiedDate.ToUniversalTime().ToString("HH:mm:ss"));
            response.AppendHeader("X-numComps", docs[0].Contents.Count.ToString());
            response.AppendHeader("X-contRep", rep.Name);
            response.AppendHeader("X-docId", docId);
            response.AppendHeader("X-docProt", docs[0].GetUserValue("SAPPROTECTION", ""));
            response.AppendHeader("X-docStatus", "online");
            response.AppendHeader("X-pVersion", docs[0].GetValue("SAPALVERSION", pVersion.Version));
            response.StatusCode = (int)HttpStatusCode.OK;

            var firstFile = true;
            var foundContent = false;
            foreach (var d in docs)
                foreach (var c in d.Contents)
                {
                    // The blank line goes before every part except the first, which ends the
                    // previous part's body before the next boundary.
                    if (!firstFile)
                        response.Output.WriteLine();
                    else
                        firstFile = false;

                    if (!foundContent) foundContent = true;

                    // The header text is flushed before the raw bytes are copied, so it reaches
                    // the output ahead of the binary content that follows it.
                    if (includeFiles)
                        using (var file = GetFile(c.File.Id, paa))
                        {
                            WriteHeader(response.Output, d, c, file.GetSize());
                            response.Output.Flush();
                            CopyTo(file.FileOut.File, response);
                        }
                    else
                        if (c.File.Size < 0)
                            using (var file = GetFile(c.File.Id, paa))
                                WriteHeader(response.Output, d, c, file.GetSize());
                        else
                            WriteHeader(response.Output, d, c, c.File.Size);
                }

            // With no contents at all, an empty part is written so the body still holds a boundary
            // before the closing one.
            if (!foundContent)
            {
                response.Output.WriteLine("--AbCdEfGhIjKlMnOpQrStUvWxYz-aBcDeFgHiJkLmNoPqRsTuVwXyZ");
                response.Output.WriteLine();
            }

            response.Output.WriteLine();
            response.Output.WriteLine("--AbCdEfGhIjKlMnOpQrStUvWxYz-aBcDeFgHiJkLmNoPqRsTuVwXyZ--");
        }

        /// <summary>
        /// Creates documents from a multipart upload whose parts carry X-docId and X-compId
        /// headers. Consecutive parts with the same docId are gathered into one document. When the
        /// id changes, the gathered document is archived under the previous id and a fresh template
        /// is started, and the last document is archived after the loop. The status is 250 if an
        /// archive call flagged Forbidden, and 201 otherwise.
        /// </summary>
        private void Exec_mCreate(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;

            var errors = new Dictionary<string, ArchiveDocumentResponse>();

            // No document exists yet, so the signature is checked with null. The signed parameters
            // include docProt.
            CheckUrlSignature(request, AccessMode.Create, null, "contRep", "docId", "docProt", "accessMode", "authId", "expiration");

            var rep = GetFullRepositoryInfo(request);
            var docId = GetQueryString(request, "docId", false);

            // docProt defaults to Settings.defaultDocProtection when the query has none.
            var docProt = GetQueryString(request, "docProt", Settings.defaultDocProtection);

            var paVersion = GetQueryAlVers(request);

            var contentType = CreateContentType(request.ContentType);

            var files = MultiPartHelper.LoadMultiPart(request, contentType.Boundary, rep.TrimHeaderValues);
            var paa = Connect();
            var doc = paa.DocTemplate(rep.ArchId, rep.UnitId);

            response.ContentType = PlainText;
            response.StatusCode = (int)HttpStatusCode.Created;

            var archiveFailed = false;

            foreach (var file in files)
            {
                var saveDocId = GetHeaderString(file.Header, "X-docId", true);

                var compId = GetHeaderString(file.Header, "X-compId", true);

                var fileType = CreateContentType(file.ContentType);

                // For each part, the version is re-read from the pVersion query value through
                // SapAlVersion's explicit conversion. That value is then used both for the content
                // and for the document archived next.
                paVersion = (SapAlVersion)GetQueryString(request, "pVersion");

                var fileName = CreateFileName(compId, fileType);

                if (log.IsInfoEnabled)
                    log.InfoFormat("mCreate: Adding file: compId={0}, size={1}, type={2}", compId, file.ContentLength, file.ContentType);

                // When the query docId differs from the first part's X-docId, the still-empty
                // template is archived under the query docId before any content is added.
                if (!string.Equals(docId, saveDocId))
                {
                    if (!rep.SingleContentDocuments)
                    {
                        var code = HttpStatusCode.Unused;
                        doc.UserProps["SAPDOCID"].Value = docId;
                        doc.UserProps["SAPREPOSITORY"].Value = rep.Name;
                        doc.UserProps["SAPALVERSION"].Value = paVersion.Version;
                        doc.UserProps["SAPPROTECTION"].Value = docProt;

                        ArchiveDocumentResponse ret;
                        // Inside this branch the two ids differ, so the last argument here is
                        // false.
                        code = this.ArchiveDocment(paa, doc, docId, rep, out ret, string.Equals(docId, saveDocId));
                        // Only the latest response per docId is kept, so a later archive call for
                        // the same id replaces the earlier report.
                        if (errors.ContainsKey(docId))
                            errors[docId] = ret;
                        else
                            errors.Add(docId, ret);

                        if (code == HttpStatusCode.Forbidden) archiveFailed = true;
                    }
                    else
                    {
                        var ret = HttpStatusCode.Unused;
                        var first = true;
                        // Each gathered content is archived as its own document with the same
                        // docId and properties. The first call passes false and later calls pass
                        // true. Only a Forbidden result on the first content stops the loop and
                        // marks the request as failed.
                        foreach (var cont in doc.Contents)
                        {
                            var d = paa.DocTemplate(rep.ArchId, rep.UnitId);
                            d.UserProps["SAPDOCID"].Value = docId;
                            d.UserProps["SAPREPOSITORY"].Value = rep.Name;
                            d.UserProps["SAPALVERSION"].Value = paVersion.Version;
                            d.UserProps["SAPPROTECTION"].Value = docProt;

                            d.Contents.Add(cont);
                            ArchiveDocumentResponse ret1;
                            ret = this.ArchiveDocment(paa, d, docId, rep, out ret1, !first);
                            if (errors.ContainsKey(docId))
                                errors[docId] = ret1;
                            else
                                errors.Add(docId, ret1);
                            if (ret == HttpStatusCode.Forbidden && first)
                            {
                                archiveFailed = true;
                                break;
                            }
                            first = false;
                        }
                    }

                    // A new empty template starts gathering the parts for the new docId.
                    doc = paa.DocTemplate(rep.ArchId, rep.UnitId);
                    docId = saveDocId;
                }

                this.CheckIfContentExists(doc, compId);

                var con = paa.ConTemplate(rep.ArchId, rep.UnitId);

                var md5 = Md5Value.CreateMD5(file.InputStream);

                con.UserProps["CONSAPCOMPID"].Value = compId;
                this.SetContentType(con, fileType);
                con.UserProps["CONSAPALVERSION"].Value = paVersion.Version;
                con.File.SetClientFile(file.InputStream, fileName, file.ContentLength, md5);

                doc.Contents.Add(con);
            }


            // Archives the document gathered from the final run of parts, using the same two modes
            // as inside the loop.
            if (!rep.SingleContentDocuments)
            {
                var ret = HttpStatusCode.Unused;
                doc.UserProps["SAPDOCID"].Value = docId;
                doc.UserProps["SAPREPOSITORY"].Value = rep.Name;
                doc.UserProps["SAPALVERSION"].Value = paVersion.Version;
                doc.UserProps["SAPPROTECTION"].Value = docProt;

                ArchiveDocumentResponse ret1;
                ret = this.ArchiveDocment(paa, doc, docId, rep, out ret1, false);
                if (errors.ContainsKey(docId))
                    errors[docId] = ret1;
                else
                    errors.Add(docId, ret1);

                if (ret == HttpStatusCode.Forbidden) archiveFailed = true;
            }
            else
            {
                var ret = HttpStatusCode.Unused;

                var first = true;
                foreach (var cont in doc.Contents)
                {
                    var d = paa.DocTemplate(rep.ArchId, rep.UnitId);
                    d.UserProps["SAPDOCID"].Value = docId;
                    d.UserProps["SAPREPOSITORY"].Value = rep.Name;
                    d.UserProps["SAPALVERSION"].Value = paVersion.Version;
                    d.UserProps["SAPPROTECTION"].Value = docProt;

                    d.Contents.Add(cont);
                    ArchiveDocumentResponse ret1;
                    ret = this.ArchiveDocment(paa, d, docId, rep, out ret1, !first);
                    if (errors.ContainsKey(docId))
                        errors[docId] = ret1;
                    else
                        errors.Add(docId, ret1);
                    if (ret == HttpStatusCode.Forbidden && first)
                    {
                            archiveFailed = true;
                            break;
                    }
                    first = false;
                }
            }

            // Writes one line per docId, such as docId="A";retCode="…";errorDescription="…".
            foreach (var err in errors.Values)
                response.Output.WriteLine(@"docId=""{0}"";retCode=""{1}"";errorDescription=""{2}""", err.SapDocid, err.RetCode, err.ErrorDescription);

            // Status 250 reports that at least one archive call returned Forbidden.
            if (archiveFailed)
                response.StatusCode = 250;
            else
                response.StatusCode = (int)HttpStatusCode.Created;
        }

        /// <summary>
        /// Finds a content by compId within the request's docId, filling in any missing compId,
        /// repository or connection from the request. When each content is stored as its own
        /// document, the document is looked up by docId and compId together. When throwIfNotFound
        /// is false, a missing document gives null, which Exec_Get relies on for its "data1"
        /// fallback.
        /// </summary>
        private IContent FindContentByDesc(HttpRequest request, Repository rep, INorneniaArchive paa, string compId, bool throwIfNotFound, out IDocument docOut)
        {
            if (string.IsNullOrEmpty(compId))
                compId = GetQueryString(request, "compId", false);

            if (rep == null) rep = GetRepository(request);
            if (paa == null) paa = Connect();

            docOut = rep.SingleContentDocuments
                    ? RetrieveDocumentCompId(paa, rep, GetQueryString(request, "docId"), compId, throwIfNotFound)
                    : RetrieveDocument(paa, rep, GetQueryString(request, "docId"), throwIfNotFound);

            if (docOut == null) return null;

            // The throwing and non-throwing flags choose between GetContentByCompId and
            // FindContentByCompId.
            return throwIfNotFound
                    ? GetContentByCompId(docOut, compId)
                    : FindContentByCompId(docOut, compId);
        }

        /// <summary>
        /// Line kinds that SapDescSplitLine can report for one line of a description document.
        /// </summary>
        private enum SapDescType
        {
            Fail,
            Key, Value,
            Prolog, Epilog, Other
        }

        /// <summary>
        /// An attribute declared by a DKEY line: its name, plus the offset and length of its field
        /// within data records.
        /// </summary>
        private struct SapDescKey
        {
            public string Name;
            public int Len, Offset;

            /// <summary>
            /// The parsed key variable is overwritten by every DKEY line, so the list stores a copy
            /// of each one.
            /// </summary>
            public SapDescKey Copy()
            {
                return new SapDescKey
                {
                    Name = Name,
                    Len = Len,
                    Offset = Offset
                };
            }
        }

        /// <summary>
        /// One DAIN record. Offset and Len are kept as the raw text from the line, and Data is the
        /// rest of the line after the type code.
        /// </summary>
        private struct SapDescData
        {
            public string Offset;
            public string Len;
            public string Data;

            public SapDescData Copy()
            {
                return new SapDescData
                {
                    Data = Data,
                    Len = Len,
                    Offset = Offset
                };

            }

            /// <summary>
            /// Cuts a field given by absolute position from this record. The position is converted
            /// to an index relative to the record's own Offset, positions outside Data give an
            /// empty string, and the length is clipped at the end of Data. For example, with Offset
            /// "100" and 50 characters of Data, start 120 and len 40 give index 20 and the 30
            /// characters that remain.
            /// </summary>
            public string Extract(int start, int len)
            {
                // Without an Offset, the start is used directly as an index, and Substring throws
                // if the range falls outside Data.
                if (Offset == null)
                    return Data.Substring(start, len);
                int offset = int.Parse(Offset, NumberStyles.Integer);
                int index = start - offset;
                if (index < 0 || index >= Data.Length) return string.Empty;
                int tlen = Math.Min(Data.Length - index, len);

                var sb2 = Data.Substring(index, tlen);
                return sb2;

            }
        }

        private struct SapDescSearch
        {
            public int Offset, Len;
            public string Find;

            public SapDescSearch(int offset, int len, string find)
            {
                Offset = offset;
                Len = len;
                Find = find;
            }
        }



        /// <summary>
        /// Splits a line of the form "&lt;offset&gt; &lt;len&gt; &lt;type&gt;&lt;payload&gt;",
        /// where the four-character type code follows the second space. A DKEY payload holds a
        /// 40-character name, a 3-digit offset and a 3-digit length, so "…DKEY" plus a padded name
        /// and then "010005" gives offset 10 and length 5. Lines too short for these fields throw
        /// from Substring.
        /// </summary>
        private static SapDescType SapDescSplitLine(string line, ref SapDescData data, ref SapDescKey key)
        {
            int i1 = line.IndexOf(' ');
            int i2 = line.IndexOf(' ', i1 + 1);
            string type = line.Substring(i2 + 1, 4);
            if (type == "DKEY")
            {
                key.Name = line.Substring(i2 + 1 + 4, 40).Trim();
                key.Offset = int.Parse(line.Substring(i2 + 1 + 4 + 40, 3), NumberStyles.Integer);
                key.Len = int.Parse(line.Substring(i2 + 1 + 4 + 40 + 3, 3), NumberStyles.Integer);
                return SapDescType.Key;
            }
            if (type == "DAIN")
            {
                data.Offset = line.Substring(0, i1);
                // This field starts at the first space, so Len keeps a leading space.
                // NumberStyles.Integer accepts it when parsing, and the output trims it.
                data.Len = line.Substring(i1, i2 - i1);
                data.Data = line.Substring(i2 + 1 + 4);
                return SapDescType.Value;
            }
            if (type == "DPRL")
            {
                return SapDescType.Prolog;
            }
            if (type == "DEPL")
            {
                return SapDescType.Epilog;
            }
            return SapDescType.Other;
        }

        /// <summary>
        /// Each criterion must match a declared key with exactly the same offset and length, and
        /// names are not compared. Any criterion that matches no key is rejected with 400.
        /// </summary>
        private static void VerifyAttrSearchPattern(List<SapDescKey> sapKeys, List<SapDescSearch> search)
        {
            foreach (var sds in search)
                if (!sapKeys.Exists(sk => sds.Len == sk.Len && sds.Offset == sk.Offset))
                    throw new SapException(HttpStatusCode.BadRequest, "The pattern parameter is invalid! (Offset: {0}, Len:{1}, find: {2} is not a valid!)", sds.Offset, sds.Len, sds.Find);
        }

        /// <summary>
        /// Parses a search pattern. Criteria are separated by '_' from version 4.7 on and by '#'
        /// before it. Within a criterion, the three fields offset, length and text are split on
        /// '+', with a fallback to spaces. For example, "10+5+ABC_20+3+XY" gives two criteria, and
        /// text that contains the separator cannot be searched for.
        /// </summary>
        private static List<SapDescSearch> AttrSearchReadPattern(string pattern, SapAlVersion pVersion)
        {
            var div = pVersion.Is47OrLater ? '_' : '#';
            var tslist = new List<SapDescSearch>();
            var parts = pattern.Split(div);
            foreach (var part in parts)
            {
                var subParts = part.Split('+');
                if (subParts.Length != 3) subParts = part.Split(' ');
                if (subParts.Length != 3) throw new SapException(HttpStatusCode.BadRequest, "The search pattern is invalid ({0}, less then 3 parts)!", part);
                try
                {
                    var offset = int.Parse(subParts[0], NumberStyles.Integer);
                    var len = int.Parse(subParts[1], NumberStyles.Integer);
                    tslist.Add(new SapDescSearch(offset, len, subParts[2]));
                }
                catch (Exception ex)
                {
                    // Number parse failures are wrapped as 400, with the offending part included
                    // in the message.
                    throw new SapException(HttpStatusCode.BadRequest, ex, "The search pattern is invalid ({0}, {1})!", part, ex.Message);
                }
            }
            return tslist;
        }

        /// <summary>
        /// Searches the "descr" content line by line. The first non-empty line must be a prolog.
        /// Keys are collected as they appear, and the criteria are checked against them at the
        /// first data record, so every key must come before the data. A record matches when every
        /// criterion's text occurs in its trimmed field. The result is the match count, followed by
        /// offset;len; pairs.
        /// </summary>
        private void Exec_AttrSearch(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;

            var paa = Connect();

            var content = FindContentByDesc(request, null, paa, "descr", true, out var doc);
            CheckUrlSignature(request, AccessMode.Read, doc, "contRep", "docId", "accessMode", "authId", "expiration");

            var fromOffset = GetQueryString(request, "fromOffset", 0L);
            var toOffset = GetQueryString(request, "toOffset", -1L);
            var numRes = GetQueryString(request, "numResults", 1);
            var caseSensitive = GetQueryString(request, "caseSensitive", "n");
            var pattern = GetQueryString(request, "pattern");
            var pVersion = GetQueryAlVers(context.Request);

            // A caseSensitive value of "n", in any case, selects case-insensitive matching, and
            // any other value makes the search case-sensitive.
            var sc = caseSensitive.Equals("n", StringComparison.InvariantCultureIgnoreCase) ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;

            var csOk = new List<SapDescData>();
            var sapKeys = new List<SapDescKey>();

            // A start beyond the end asks for descending order. For example, from 500 to 100 is
            // searched as 100 to 500 and the results are then reversed.
            var descOrder = toOffset >= 0 && fromOffset > toOffset;

            if (descOrder)
                Swap(ref toOffset, ref fromOffset);

            var data = new SapDescData();
            var key = new SapDescKey();

            var verify = false;
            var requireProlog = true;
            using (var cachedFile = GetFile(content.File.Id, paa))
            {
                var sapCharset = content.GetValue<string>("CONSAPCHARSET", "");
                // Without a stored charset the file is read as ASCII.
                if (string.IsNullOrEmpty(sapCharset)) sapCharset = Encoding.ASCII.WebName;

                var criteria = AttrSearchReadPattern(pattern, pVersion);
                using (var sr = new StreamReader(cachedFile.File, Encoding.GetEncoding(sapCharset)))
                {
                    var line = sr.ReadLine();
                    while (line != null)
                    {
                        if (line.Length == 0)
                        {
                            line = sr.ReadLine();
                            continue;
                        }

                        var type = SapDescSplitLine(line, ref data, ref key);
                        if (requireProlog)
                        {
                            if (type != SapDescType.Prolog)
                                throw new SapException(HttpStatusCode.BadRequest, "Error parsing the description document.");
                            requireProlog = false;
                        }

                        if (type == SapDescType.Key)
                        {
                            sapKeys.Add(key.Copy());
                        }
                        else if (type == SapDescType.Value)
                        {
                            if (!verify)
                            {
                                VerifyAttrSearchPattern(sapKeys, criteria);
                                verify = true;
                            }
                            var searchOk = false;
                            foreach (var c in criteria)
                            {
                                var ds = data.Extract(c.Offset, c.Len).TrimEnd();
                                var fr = ds.IndexOf(c.Find, sc);
                                if (fr >= 0)
                                {
                                    // When a range is given, the record's offset must be strictly
                                    // above fromOffset (unless fromOffset is 0), and its end
                                    // (offset plus len) must not exceed toOffset. For example,
                                    // with a range of 100 to 500, a record at 200 with length 50
                                    // passes, while a record at exactly 100 fails.
                                    if (toOffset > 0 || fromOffset != 0)
                                    {
                                        // Only search and compare in a specific range!
                                        var offset = int.Parse(data.Offset, NumberStyles.Integer);
                                        var last = int.Parse(data.Len, NumberStyles.Integer) + offset;
                                        if (fromOffset == 0 || fromOffset < offset)
                                        {
                                            if (toOffset < 0 || (offset < toOffset && last <= toOffset))
                                            {
                                                searchOk = true;
                                                // The continue keeps searchOk true and moves on to
                                                // the next criterion. A range failure breaks out of
                                                // the loop with searchOk false.
                                                continue;
                                            }
                                        }
                                        searchOk = false;
                                        break;
                                    }
                                    searchOk = true;
                                }
                                else
                                {
                                    searchOk = false;
                                    break;
                                }
                            }
                            if (searchOk)
                                csOk.Add(data.Copy());
                        }
                        line = sr.ReadLine();
                    }
                }
            }
            response.StatusCode = (int)HttpStatusCode.OK;
            response.ContentType = PlainText;
            if (descOrder)
                csOk.Reverse();
            // The requested count is clamped to between 0 and the number of matches, so asking for
            // 5 with 3 matches writes 3.
            numRes = Math.Max(0, Math.Min(numRes, csOk.Count));
            response.Write(numRes);
            response.Write(";");
            for (var i = 0; i < numRes; i++)
            {
                // Both fields are trimmed because Len keeps the leading space from the line split.
                response.Write(csOk[i].Offset.Trim() + ";");
                response.Write(csOk[i].Len.Trim() + ";");
            }
        }
    }
}
