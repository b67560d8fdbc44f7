/*
 * Serves the ArchiveLink HTTP commands: searching text inside a stored component, appending to a
 * component, deleting documents or components, creating or updating documents, and reporting
 * certificates and repository configuration. Commands that touch a document read their parameters
 * from the query string, open the archive through Connect, locate the document and check the URL
 * signature for the needed access mode before reading or changing data. Write paths stamp document
 * properties through SetcyroRelFields, archive the document and then build the cyroRel structure
 * from the archive result. Failures surface as SapException carrying an HTTP status, or as a 403
 * body when a unique key is violated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.Services;
using Microsoft.Win32;
using cyroRel.Archive.API;
using log4net;
using Nornenia.Archive;
using Nornenia.Archive.Annotation;
using Nornenia.Archive.Config;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using BriveVan.ContentServer.ILM;
using BriveVan.ContentServer.WorkAround;

namespace BriveVan.ContentServer;

public partial class ArchiveLink : IHttpHandler
{
    /// <summary>
    /// Finds occurrences of a text pattern in one stored component and writes
    /// "count;offset;offset;..." as plain text, for example "2;103;210;" for two hits. It uses a
    /// Knuth-Morris-Pratt style matcher over decoded characters, so each character of the range is
    /// read once.
    /// </summary>
    private void Exec_Search(HttpContext context)
    {
        var request  = context.Request;
        var response = context.Response;

        var paa = Connect();

        IDocument doc;
        var       content = FindContentByDesc(request, null, paa, null, true, out doc);

        // The signature is checked only after the content is found, because the check needs the
        // resolved document.
        CheckUrlSignature(request, AccessMode.Read, doc, new[] { "contRep", "docId", "accessMode", "authId", "expiration" });

        var startOffset = GetQueryString(request, "fromOffset", 0L);
        // A toOffset of -1 means no upper bound, and it also disables the reverse mode below.
        var endOffset   = GetQueryString(request, "toOffset",  -1L);
        var numResults  = GetQueryString(request, "numResults", 1);
        var caseSencind = GetQueryString(request, "caseSensitive", "n");
        var search      = GetQueryString(request, "pattern", true);

        var result = new List<long>();

        // Any caseSensitive value other than "n" (compared ignoring case) selects exact matching;
        // "n" lowercases both the pattern and every character read.
        var byteSearch = !caseSencind.Equals("n", StringComparison.InvariantCultureIgnoreCase);

        if (!byteSearch)
            search = search.ToLowerInvariant();

        // A start offset beyond a non-negative end offset asks for a backwards search; the bounds
        // are swapped so the range is still read forwards, and the order is restored later by
        // reversing the hits.
        var reverse = endOffset >= 0 && startOffset > endOffset;
        if (reverse)
            Swap(ref endOffset, ref startOffset);

        using (var file = GetFile(content.File.Id, paa, startOffset, endOffset))
        {
            // The component's stored charset decides how bytes become characters; with none
            // stored, ASCII is used.
            var encoding = content.GetValue("CONSAPCHARSET", "");
            if (string.IsNullOrEmpty(encoding))
                encoding = Encoding.ASCII.WebName;

            var size = content.File.Size;

            using (var reader = new StreamReader(file.File, Encoding.GetEncoding(encoding)))
            {
                // Starts at -1 so that after the first increment it is the zero-based index of the
                // character just read.
                var offsetRead = -1L;

                var state    = 0;
                var searchCap = search.Length;
                // fail[i] holds the length of the longest proper prefix of the pattern that is
                // also a suffix of pattern[0..i]; for "abab" the table becomes [0,0,1,2].
                var fail      = new int[searchCap];
                for (int i = 1, k = 0; i < searchCap; i++)
                {
                    // On a mismatch the candidate prefix length falls back through earlier table
                    // entries instead of restarting at zero.
                    while (k > 0 && search[i] != search[k])
                        k = fail[k - 1];
                    if (search[i] == search[k])
                        k++;
                    fail[i] = k;
                }
                while (true)
                {
                    var charRead = reader.Read();

                    if (charRead == -1)
                        break;

                    offsetRead++;

                    var c = byteSearch ? charRead : char.ToLowerInvariant((char)charRead);
                    // Uses the fail table to keep the part of a partial match that can still lead
                    // to a hit.
                    while (state > 0 && c != search[state])
                        state = fail[state - 1];

                    if (c == search[state])
                    {
                        state++;
                        if (state != searchCap) continue;

                        state = 0;
                        // Match found
                        result.Add(startOffset + offsetRead - searchCap       + 1);

                        // Backwards searches collect every hit in the range, since the ones wanted
                        // are the last ones; forward searches stop once numResults hits are found.
                        if (reverse) continue;
                        if (result.Count < numResults) continue;
                        break;
                    }
                    state = 0;
                }
            }
        }

        response.StatusCode  = 200;
        response.ContentType = PlainText;
        // Reversing puts the hit nearest the original start offset first, so the first numResults
        // entries are the ones reported.
        if (reverse)
            result.Reverse();

        // The reported count never exceeds the hits found, so asking for 5 with 2 hits writes "2;"
        // followed by two offsets.
        numResults = Math.Min(numResults, result.Count);
        response.Write(numResults);
        response.Write(";");
        for (var i = 0; i < numResults; i++)
        {
            response.Write(result[i] + ";");
        }

        if (log.IsInfoEnabled)
        {
            var args = numResults + ";";
            for (var i = 0; i < numResults; i++)
            {
                args += result[i] + ";";
            }

            log.InfoFormat("Search found: " + args);
        }
    }

    /// <summary>
    /// Appends the request body to an existing component: the stored bytes and the new bytes are
    /// joined into a temporary file, which then replaces the component's file before the document
    /// is archived again.
    /// </summary>
    private void Exec_Append(HttpContext context)
    {
        var request  = context.Request;
        var response = context.Response;

        var compId = GetQueryString(request, "compId", true);
        var docId  = GetQueryString(request, "docId", true);
        var       alVers  = GetQueryAlVers(context.Request, false);
        var rep    = GetFullRepositoryInfo(request);

        var paa = Connect();

        IDocument doc = null;
        IContent  content;

        // Single-content repositories keep each component in its own document, so the document is
        // looked up by docId and compId together.
        if (rep.SingleContentDocuments)
            doc = RetrieveDocumentCompId(paa, rep, docId, compId, true);
        else
            doc = RetrieveDocument(paa, rep, docId);

        content = GetContentByCompId(doc, compId);

        CheckUrlSignature(request, AccessMode.Update, doc, new[] { "contRep", "docId", "compId", "accessMode", "authId", "expiration" });

        // The document stays checked out for the whole rewrite and archive step and is released
        // when this scope ends.
        using (new AutoCheckOut(doc.Eid, doc, paa))
        {
            // The temporary name joins the document path format and the content id, so concurrent
            // appends to different components do not share a file.
            var tmpFile = Path.Combine(Settings.tempDir, doc.Eid.PathFormat() + "_" + content.ConId);

            using (var cachedFile = GetFile(content.File.Id, paa))
            {
                // DeleteOnClose removes the temporary file when the stream is disposed, so the
                // archive call must happen inside this block while the data still exists.
                using (var tempFileWrite = new FileStream(tmpFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose))
                {
                    // Throws if the stored bytes no longer match their recorded MD5, before the
                    // new file is handed to the content; the returned hash covers old and new
                    // bytes together.
                    var md5 = CopyStreamAndAppend(cachedFile.File, request.InputStream, tempFileWrite, cachedFile.Md5);

                    // The copy left the stream at its end; it is rewound so the content reads the
                    // combined file from the first byte.
                    tempFileWrite.Position = 0;
                    content.File.ChangeClientFile(tempFileWrite, tempFileWrite.Length, md5);

                    SetcyroRelFields(docId, doc, rep);

                    var arcFinal = paa.Archive(doc);
                    // cyroRel Part
                    CreateCyrorelStructure(paa, rep, docId, arcFinal, true, arcFinal);
                }
            }
        }
    }

    /// <summary>
    /// Stamps the access-control defaults and the total file size on a document before it is
    /// archived, and sets its WebDAV name from the SAP document id.
    /// </summary>
    private void SetcyroRelFields(string sapDocId, IDocument doc, Repository repository)
    {
        long size = 0;

        // Only parts of type Content count toward the size; with parts of 1000 and 500 bytes plus
        // a part of another type, DOCFILESIZE becomes 1500.
        if (doc.Contents != null)
            foreach (var conTmp in doc.Contents)
                if (conTmp.ContentType == Nornenia.Archive.ContentType.Content)
                    size = size + conTmp.File.Size;

        SetPropertyIfExists(doc, "ACL_ID", -1);
        SetPropertyIfExists(doc, "ACL_ASSIGNMENT_TYPE", 0);
        SetPropertyIfExists(doc, "DOCFILESIZE", size);
        SetPropertyWebDavName(doc, sapDocId, repository);
    }

    /// <summary>
    /// Writes the global signature-check flag, then one block of name/value lines per certificate
    /// registered for the requested repository.
    /// </summary>
    private void Exec_GetCert(HttpContext context)
    {
        var contRep = GetQueryString(context, "contRep", true);

        ReadCertificate();

        WriteNameValue(context, true, "security",     "", Settings.checkSignature ? "1" : "0");
        context.Response.Write("\r\n");

        var rep = GetFullRepositoryInfo(contRep);
        foreach (var cert in rep.Certificates.Values)
        {
            WriteNameValue(context, true, "subject",      "", cert.Subject);
            WriteNameValue(context, true, "issuer",       "", cert.Issuer);
            WriteNameValue(context, true, "serialNumber", "", cert.SerialNumber);
            WriteNameValue(context, true, "notBefore",    "", string.Format("{0} {1}", cert.NotBefore.ToShortDateString(), cert.NotBefore.ToShortTimeString()));
            WriteNameValue(context, true, "notAfter",     "", string.Format("{0} {1}", cert.NotAfter.ToShortDateString(),  cert.NotAfter.ToShortTimeString()));

            WriteNameValue(context, true, "keyInfo",      "", cert.GetCertHashString());
            // The certificate is exported as DER, Base64-encoded and then passed through
            // PathEncoder before being written.
            WriteNameValue(context, true, "certificate",  "", PathEncoder.Encode(Convert.ToBase64String(cert.Export(X509ContentType.Cert))));

        }
    }

    /// <summary>
    /// Dispatches the administrative repository operations by the lowercased "operation" query
    /// value; any other value is rejected with 400.
    /// </summary>
    private void Exec_AdminContRep(HttpContext context)
    {
        var operation = context.Request.QueryString["operation"].ToLower();

        switch (operation)
        {
            case "configget":
                Exec_Op_ConfigGet(context);
                break;
            case "configset":
                Exec_Op_ConfigSet(context);
                break;
            case "configdelete":
                Exec_Op_ConfigDelete(context);
                break;
            case "create":
                Exec_Op_Create(context);
                break;
            case "delete":
                Exec_Op_Delete(context);
                break;
            case "open":
                Exec_Op_Open(context);
                
                break;
            case "close":
                Exec_Op_Close(context);
                break;
            case "certget":
                Exec_Op_CertGet(context);
                break;
            case "certset":
                Exec_Op_CertSet(context);
                break;
            case "statget":
                Exec_Op_StatGet(context);
                break;
            case "statreset":
                Exec_Op_StatReset(context);
                break;

            default:
                throw new SapException(HttpStatusCode.BadRequest, "Unknown Command: " + operation);
        }
    }

    /// <summary>
    /// Writes the global security and default protection settings, then for each repository its
    /// archive and unit names separated by blank lines.
    /// </summary>
    private void Exec_Op_ConfigGet(HttpContext context)
    {
        var repository = GetQueryString(context, "contRep", false);

        WriteNameValue(context, true, "Security",       "", Settings.checkSignature ? "1" : "0");
        context.Response.Write("\r\n");
        WriteNameValue(context, true, "DefaultDocProt", "", Settings.defaultDocProtection);
        context.Response.Write("\r\n");
        foreach (var rep2 in Settings.repositories.Values)
        {
            Repository repository2 = null;
            // Without a contRep parameter every configured repository is listed with its name
            // line; with one, the named repository's details are written instead.
            if (string.IsNullOrEmpty(repository))
            {
                repository2 = GetFullRepositoryInfo(rep2.Name);

                WriteNameValue(context, true, "ContRepName", "", repository2.Name);
                context.Response.Write("\r\n");
            }
            else
            {
                repository2 = GetFullRepositoryInfo(repository);
            }

            WriteNameValue(context, true, "ContRepDescription", "", "");
            context.Response.Write("\r\n");
            WriteNameValue(context, true, "ArchiveName", "", repository2.ArchName);
            context.Response.Write("\r\n");
            WriteNameValue(context, true, "UnitName", "", repository2.UnitName);
            context.Response.Write("\r\n");

            // With a named repository the loop stops after its first pass, so the details are
            // written once; if no repositories are configured nothing is written after the global
            // lines.
            if (!string.IsNullOrEmpty(repository)) break;

            context.Response.Write("\r\n");
        }
    }

    private void Exec_Op_ConfigSet(HttpContext context)
    {
    }

    private void Exec_Op_ConfigDelete(HttpContext context)
    {
    }

    private void Exec_Op_Create(HttpContext context)
    {
    }

    private void Exec_Op_Delete(HttpContext context)
    {
    }

    private void Exec_Op_Open(HttpContext context)
    {
    }

    private void Exec_Op_Close(HttpContext context)
    {
    }

    /// <summary>
    /// Lists the certificates stored as .cer files in a certificate directory, optionally filtered
    /// to one repository.
    /// </summary>
    private void Exec_Op_CertGet(HttpContext context)
    {
        var repository = GetQueryString(context, "contRep", false);
        // A non-zero newCerts value is turned into true by Convert.ToBoolean, and its negation
        // selects the directory and the file-name segment below.
        var old        = Convert.ToInt32(GetQueryString(context, "newCerts", true));

        var certDir = GetCertificatePath(!Convert.ToBoolean(old));

        foreach (var f in Directory.GetFiles(certDir, "*.cer"))
        {
            // A "*.cer" search pattern can also match longer extensions that start with .cer, so
            // the exact extension is checked again.
            if (!".cer".Equals(Path.GetExtension(f), StringComparison.InvariantCultureIgnoreCase))
                continue;

            // The repository name is taken from the file name split at underscores (extension
            // included): segment 0 when newCerts is 0, segment 2 otherwise, then decoded with
            // PathEncoder.
            var files = PathEncoder.Decode(Path.GetFileName(f).Split('_')[!Convert.ToBoolean(old) ? 0 : 2]);

            Repository rep = null;
            if (string.IsNullOrEmpty(repository))
            {
                rep = GetFullRepositoryInfo(files);

                WriteNameValue(context, true, "ContRepName", "", rep.Name);
                context.Response.Write("\r\n");
            }
            else if (!repository.Equals(files))
                continue;

            var actCert = new X509Certificate2(f);
            WriteNameValue(context, true, "subject",      "", actCert.Subject);
            WriteNameValue(context, true, "issuer",       "", actCert.Issuer);
            WriteNameValue(context, true, "serialNumber", "", actCert.SerialNumber);
            WriteNameValue(context, true, "notBefore",    "", string.Format("{0} {1}", actCert.NotBefore.ToShortDateString(), actCert.NotBefore.ToShortTimeString()));
            WriteNameValue(context, true, "notAfter",     "", string.Format("{0} {1}", actCert.NotAfter.ToShortDateString(),  actCert.NotAfter.ToShortTimeString()));

            WriteNameValue(context, true, "keyInfo", "", actCert.GetCertHashString());
            context.Response.Write("\r\n");
        }
    }

    private void Exec_Op_CertSet(HttpContext context)
    {
    }

    private void Exec_Op_StatGet(HttpContext context)
    {
    }

    private void Exec_Op_StatReset(HttpContext context)
    {
    }

    /// <summary>
    /// Writes source1 from its start and then source2 from its current position into target,
    /// returning the MD5 of everything written. Two hashers run in step: one covers source1 alone
    /// to confirm it matches checkPart1, the other covers the whole output.
    /// </summary>
    private Md5Value CopyStreamAndAppend(Stream source1, Stream source2, Stream target, Md5Value checkPart1)
    {
        source1.Position = 0;

        var md5      = MD5.Create();
        var md5Check = MD5.Create();

        var buffer   = new byte[32 * 1024];
        var readSize = 0;

        do
        {
            // The loop ends on a zero-byte read; that last pass writes and hashes nothing.
            readSize = source1.Read(buffer, 0, buffer.Length);
            target.Write(buffer, 0, readSize);
            md5.TransformBlock(buffer, 0, readSize, buffer, 0);
            md5Check.TransformBlock(buffer, 0, readSize, buffer, 0);
        } while (readSize > 0);

        md5.TransformFinalBlock(buffer, 0, 0);

        var md5Result = new Md5Value(md5.Hash);

        // A mismatch throws before any byte of source2 is written, so target then holds only the
        // first part.
        if (checkPart1 != md5Result)
            throw new NorneniaDataCorruptionException(this, checkPart1.ToString(), md5Result.ToString());

        do
        {
            readSize = source2.Read(buffer, 0, buffer.Length);
            target.Write(buffer, 0, readSize);
            md5Check.TransformBlock(buffer, 0, readSize, buffer, 0);
        } while (readSize > 0);

        md5Check.TransformFinalBlock(buffer, 0, 0);

        return new Md5Value(md5Check.Hash);
    }

    /// <summary>
    /// Deletes a whole document, or one component when compId is given, inside its own database
    /// transaction that is committed only after every selected document is processed.
    /// </summary>
    private void Exec_Delete(HttpContext context)
    {
        var request  = context.Request;
        var response = context.Response;

        var docId  = GetQueryString(request, "docId", true);
        var compId = GetQueryString(request, "compId", false);

        var rep = GetFullRepositoryInfo(request);

        var paa = Connect();

        using (var dbCtx = DBContext.CreateOwnDBContext(paa.GetDbConnection(rep.ArchId), true))
        {
            // The archive is pointed at this context's connection and transaction so its deletes
            // belong to the same commit.
            paa.SetDbConnection(rep.ArchId, dbCtx.Connection, dbCtx.Transaction);

            IList<IDocument> docs = null;

            if (rep.SingleContentDocuments)
            {
                // In single-content repositories, no compId means every document stored for the
                // docId is deleted.
                if (string.IsNullOrEmpty(compId))
                {
                    docs = RetrieveDocumentAll(paa, rep, docId, true);
                }
                else
                {
                    // With a compId that matches nothing the list stays empty, so nothing is
                    // deleted and the transaction still commits.
                    docs = new List<IDocument>();
                    var doc = RetrieveDocumentCompId(paa, rep, docId, compId, true);

                    if (doc != null)
                    {
                        docs = new List<IDocument>();
                        docs.Add(doc);
                    }
                }
            }
            else
            {
                var doc = RetrieveDocument(paa, rep, docId);

                if (doc != null)
                {
                    docs = new List<IDocument>();
                    docs.Add(doc);
                }
            }
            RepositoryWebDav repositoryForLink = null;
            RepositoryWebDav.SapDocument sapDocumentForLink = null;
            foreach (var doc in docs)
            {
                // Each document's signature is checked for delete access, so one failing check
                // stops the run before the commit.
                CheckUrlSignature(request, AccessMode.Delete, doc, new[] { "contRep", "docId", "compId", "accessMode", "authId", "expiration" });
                
                // With ILM enabled, a document under ILM control whose entry is marked protected
                // is refused with 409 before anything is removed.
                if (rep.IlmEnable && WebDavILM.IsDocumentControlled(dbCtx, doc.Eid, out sapDocumentForLink, out repositoryForLink) && sapDocumentForLink.IsProtected)
                    throw new SapException(HttpStatusCode.Conflict,
                        "The document is protected by ILM! \"{0} - {1}\": {2} (ILM: {3}, parent: {4})",
                        docId, compId ?? "<not set>", sapDocumentForLink.ProtectionInfo, sapDocumentForLink,
                        sapDocumentForLink?.ParentId);

                try
                {
                    if (string.IsNullOrEmpty(compId))
                    {
                        // When the document has an ILM link, the link is removed before the
                        // document itself so no entry points at a deleted document.
                        if (repositoryForLink != null)
                            repositoryForLink.ArchiveLinkRemove(sapDocumentForLink, dbCtx);

                        // Whole-document deletes also remove the document from the index through
                        // DeleteFromIp; component deletes reindex the remaining document instead.
                        DeleteDocument(paa, rep, doc.Eid);
                        DeleteFromIp(paa, doc.Eid, rep, docId);
                    }
                    else
                    {
                        var con = GetContentByCompId(doc, compId);
                        paa.DelContent(doc.Eid, con.ConId);
                        ReindexIpDoc(paa, doc.Eid, rep);

                    }
                }
	            catch (DocumentIsProtectedException ex)
	            {
		            // An archive-side retention protection is also reported as 409, with the
		            // retention date added to the message.
		            throw new SapException(HttpStatusCode.Conflict, ex,
			            "The document is protected  till {5}\"{0} - {1}\": {2} (ILM: {3}, parent: {4})",
			            docId, compId ?? "<not set>", sapDocumentForLink?.ProtectionInfo, sapDocumentForLink,
			            sapDocumentForLink?.ParentId, ex.RetentionDate);
	            }
                catch (NorneniaDBException ex) when (ex.IsIntegrityViolationException())
                {
                    // A database integrity violation means other records still reference the
                    // document, which is reported as 409 "in use".
                    throw new SapException(HttpStatusCode.Conflict, ex, "The document is in use:  \"{0} - {1} => {2}",
                        docId, compId ?? "<not set>", ex.Message);
                }
            }

            dbCtx.Commit();
        }
    }

    /// <summary>
    /// Repositories flagged DeleteLogicalOnly get a logical delete; all others have the document
    /// purged.
    /// </summary>
    public static void DeleteDocument(INorneniaArchive paa, Repository rep, EID eid)
    {
        if (rep.DeleteLogicalOnly)
            paa.Delete(eid);
        else
            paa.Purge(eid);
    }

    /// <summary>
    /// Archives a prepared document under a SAP document id and reports the outcome both as an HTTP
    /// status and as a response object, catching every exception instead of throwing.
    /// </summary>
    private HttpStatusCode ArchiveDocment(INorneniaArchive paa, IDocument doc, string sapDocID, Repository rep,
        out ArchiveDocumentResponse resp, bool force = false)
    {
        try
        {
            // The properties are set before the duplicate check, so the document is stamped even
            // when it is then rejected.
            SetcyroRelFields(sapDocID, doc, rep);

            var list = paa.SearchDocumentsAll(doc.Archive, doc.ArchiveUnit,
                new DescValue("SAPDOCID", sapDocID));

            // An existing document with the same SAPDOCID blocks the archive with 403 unless force
            // is set.
            if (list.Count > 0 && !force)
            {
                resp = new ArchiveDocumentResponse {SapDocid = sapDocID, RetCode = 403, ErrorDescription = "Document already archivd"};
                return HttpStatusCode.Forbidden;
            }

            var arcFinal = paa.Archive(doc);

            CreateCyrorelStructure(paa, rep, sapDocID, arcFinal, false);

            // On success the archived document's text EID is returned in the ErrorDescription
            // field with code 201.
            resp = new ArchiveDocumentResponse {SapDocid = sapDocID, RetCode = 201, ErrorDescription = arcFinal.TextEid};
            return HttpStatusCode.Created;
        }
        catch (Exception ex)
        {
            // A unique-key violation raised while archiving is treated like the duplicate check
            // above and returns 403; any other error returns 500.
            if (ex is NorneniaDBException dbEx && dbEx.IsUniqueKeyException())
            {
                resp = new ArchiveDocumentResponse { SapDocid = sapDocID, RetCode = 403, ErrorDescription = "Document already archivd: " + CleanMessage(ex.Message)  };
                return HttpStatusCode.Forbidden;
            }

            resp = new ArchiveDocumentResponse { SapDocid = sapDocID, RetCode = 500, ErrorDescription = "Error: "                          + CleanMessage(ex.Message) };
            return HttpStatusCode.InternalServerError;
        }
    }


    private void Exec_Update(HttpContext context)
    {
        Exec_CreateOrUpdate(context, true);
    }

    private void Exec_Create(HttpContext context)
    {
        Exec_CreateOrUpdate(context, false);
    }

    /// <summary>
    /// Chooses the handler by repository layout, although the multi-content handler is the one
    /// shown here.
    /// </summary>
    private void Exec_CreateOrUpdate(HttpContext context, bool update)
    {
        var repository = GetRepository(context.Request);
        if (repository.SingleContentDocuments)
        {
            Exec_CreateOrUpdateSingleContent(context, update);
        }
        else
        {
            Exec_CreateOrUpdateMultiContent(context, update);
        }
    }

    /// <summary>
    /// Builds or updates a document from a POST multipart body, where each part carries its
    /// component id in the X-compId header, or from a PUT body holding one component named by the
    /// compId query value.
    /// </summary>
    private void Exec_CreateOrUpdateMultiContent(HttpContext context, bool update)
    {
        var hR  = context.Request;
        var hResp = context.Response;

        var rep = GetFullRepositoryInfo(hR);

        var paa = Connect();

        string docId = null;
        string   docProt = null;
        SapAlVersion alVers  = null;

        IDocument                            doc = null;
        DocumentForCreateOrUpdateInfo info = null;

        if ("POST".Equals(hR.RequestType, StringComparison.InvariantCultureIgnoreCase))
        {
            docId = GetQueryString(hR,  "docId", true);
            docProt = GetQueryString(hR, "docProt", Settings.defaultDocProtection);
            alVers  = GetQueryAlVers(context.Request, false);

            doc = DocumentForCreateOrUpdate(update, rep, paa, docId, out info, null);

            CheckUrlSignature(hR, update ? AccessMode.Update : AccessMode.Create, doc, new[] { "contRep", "docId", "docProt", "accessMode", "authId", "expiration" });

            var contType = CreateContentType(hR.ContentType);

            // Each multipart part becomes one component; the boundary comes from the request's
            // Content-Type header.
            var files = MultiPartHelper.LoadMultiPart(hR, contType.Boundary, rep.TrimHeaderValues);

            foreach (var f in files)
            {
                var partContType = CreateContentType(f.ContentType);

                var compId   = GetHeaderString(f.Header, "X-compId", true);
                var fileName = CreateFileName(compId, partContType);

                if (log.IsInfoEnabled)
                    log.InfoFormat("Create: Adding file: compId={0}, size={1}, type={2}", compId, f.ContentLength, f.ContentType);


                IContent content;
                // Updates reuse the content with the same compId or add a new one; creates call
                // CheckIfContentExists before adding each new content.
                if (update)
                {
                    content = FindContentByCompId(doc, compId);
                    if (content == null)
                    {
                        content = paa.ConTemplate(rep.ArchId, rep.UnitId);
                        doc.Contents.Add(content);
                    }
                }
                else
                {
                    content = paa.ConTemplate(rep.ArchId, rep.UnitId);
                    CheckIfContentExists(doc, compId);
                    doc.Contents.Add(content);
                }

                var md5 = Md5Value.CreateMD5(f.InputStream);

                content.UserProps["CONSAPCOMPID"].Value = compId;
                SetContentType(content, partContType);
                content.UserProps["CONSAPALVERSION"].Value = alVers.Version;
                content.File.SetClientFile(f.InputStream, fileName,
                    (long) f.ContentLength, md5);
            }

            // After a multipart update, contents whose Changed flag is false are dropped from the
            // document's content list; walking backwards keeps the indexes still to visit
            // unaffected by RemoveAt.
            if (update)
            {
                for (var i = doc.Contents.Count - 1; i >= 0; i--)
                {
                    if (!doc.Contents[i].Changed)
                        doc.Contents.RemoveAt(i);
                }
            }

        }
        if ("PUT".Equals(hR.RequestType, StringComparison.InvariantCultureIgnoreCase))
        {
            docId = GetQueryString(hR,  "docId", true);
            docProt = GetQueryString(hR, "docProt", Settings.defaultDocProtection);
            alVers  = GetQueryAlVers(hR, false);
            var compId = GetQueryString(hR, "compId", true);

            doc = DocumentForCreateOrUpdate(update, rep, paa, docId, out info, null);

            CheckUrlSignature(hR, update ? AccessMode.Update : AccessMode.Create, doc, new[] { "contRep", "docId", "compId", "docProt", "accessMode", "authId", "expiration" });

            var contType     = CreateContentType(hR.ContentType);
            var fileName = CreateFileName(compId, contType);

            var md5 = Md5Value.CreateMD5(hR.InputStream);

            IContent  content;
            if (update)
            {
                content = FindContentByCompId(doc, compId);
                if (content == null)
                {
                    content = paa.ConTemplate(rep.ArchId, rep.UnitId);
                    doc.Contents.Add(content);
                }
            }
            else
            {
                content = paa.ConTemplate(rep.ArchId, rep.UnitId);
                CheckIfContentExists(doc, compId);
                doc.Contents.Add(content);
            }


            content.UserProps["CONSAPCOMPID"].Value = compId;
            SetContentType(content, contType);
            content.UserProps["CONSAPALVERSION"].Value = alVers.Version;
            content.File.SetClientFile(hR.InputStream, fileName, (long) hR.ContentLength,
                md5);
        }

        // Only POST and PUT set docId, so any other request method ends here with 400.
        if (string.IsNullOrEmpty(docId))
            throw new SapException(HttpStatusCode.BadRequest, "Neither 'POST' nor 'PUT' request!");

        // The SAP identity, repository, version and protection are written on the document after
        // its contents are set and before it is archived.
        doc.UserProps["SAPDOCID"].Value        = docId;
        doc.UserProps["SAPREPOSITORY"].Value   = rep.Name;
        doc.UserProps["SAPALVERSION"].Value    = alVers.Version;
        doc.UserProps["SAPPROTECTION"].Value   = docProt;

        try
        {
            SetcyroRelFields(docId, doc, rep);

            var arcFinal = paa.Archive(doc);

            // When the helper marked it as needed, the ILM link is pointed at the newly archived
            // document's id.
            if (info?.NeedUpdateAlDocId == true)
                info.RepositoryWebDav.ArchiveLinkSet(paa, info.SapDocument, arcFinal.DocID);

            // A document checked out while it was prepared for the update is checked back in after
            // archiving.
            if (info != null && info.NeedCheckIn)
                paa.CheckIn(doc.Eid);

            if (rep.CyroRelSettings != null && rep.CyroRelSettings.CyroRelEnabled)
                CreateCyrorelStructure(paa, rep, docId, doc.Eid, update);

            // The body reports the archive result and the number of contents, for example three
            // contents give a line ending in "=> 3", with status 201.
            hResp.Output.WriteLine(arcFinal + " => " + doc.Contents.Count);
            hResp.ContentType = PlainText;
            hResp.StatusCode  = 201;
        }
        catch (NorneniaDBException ex)
        {
            // A unique-key violation is reported as 403 with the database message; other database
            // errors propagate.
            if (ex.IsUniqueKeyException())
            {
                hResp.ContentType = PlainText;
                hResp.StatusCode  = 403;
                hResp.Output.WriteLine(ex.Message);
            }
            else throw;
        }
    }
}
