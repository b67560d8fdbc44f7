/*
 * Exposes a SOAP web service that sits in front of one archive connection and passes document
 * creation, retrieval and chunked transfers through to it. CreateWsDocument works out the acting
 * user and the target repository and makes sure the document has a WEBDAVNAME. It then rewrites
 * annotation XML extensions into uploaded pan files, archives the document (split into one
 * document per content when the repository demands single contents) and links the result through
 * ArchiveLink.CreateCyrorelStructure. Annotation handling reads extension data back through
 * DownloadChunk using the cookie held in its ExternalId, so that data must already have been sent
 * with UploadStart and UploadChunk. Every web method shares the single static connection built
 * when the type is initialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Xml.Serialization;
using Nornenia.Archive.Annotation;
using Nornenia.Archive.Web;
using static BriveVan.ContentServer.ArchiveLink;

namespace BriveVan.ContentServer
{
    /// <summary>
    /// Apart from the static connection, instances keep no state, so each request is handled only
    /// through the shared wsNornenia instance.
    /// </summary>
    [WebService(Namespace = "http://www.vendor.example/webservices/NORNENIA-STORAGE/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class Archive : System.Web.Services.WebService
    {
        /// <summary>
        /// The temp path is read once, when the connection below is constructed.
        /// </summary>
        private static String downloadPath = Path.GetTempPath();
        private static int maxCacheDuration = 30;
        /// <summary>
        /// 30720 KB is 30 MB; the value is handed to the connection as its download size limit.
        /// </summary>
        private static int maxDownloadSizeKb = 30720;
        /// <summary>
        /// Static fields initialize in textual order, so the three values above are set before this
        /// constructor reads them. Assigning them later has no effect on this already-built
        /// connection.
        /// </summary>
        private static readonly WsNorneniaArchiveConn wsNornenia = new WsNorneniaArchiveConn(null, true, downloadPath, maxCacheDuration, maxDownloadSizeKb);

        /// <summary>
        /// Gets the user from the HTTP identity or webDoc.Creator, then the repository, then the
        /// WEBDAVNAME. It archives the document and returns the id that callers later pass to
        /// Retrieve.
        /// </summary>
        [WebMethod]
        public Nornenia.Archive.EID CreateWsDocument(String archive, String archiveUnit, WsDocument webDoc)
        {
            // We need to resolve the correct user HERE, since we got no information on how to connect to
            //  the right Storage ESA instance.
            // These properties shall be checked in Repository-section
            // AddDocument -> <DocumentNameHandling>FirstContentOriginal</DocumentNameHandling> Sets WEBDAVNAME to the filename of the first content
            // ProcessDocInfo -> <MapRootDescription>SAPDOCID:DID283</MapRootDescription> Creates/ovwrites rootitem mapped SAPDOCID with DID283

            String usr = GetUsername(webDoc.Creator);

            // Detect the repository if not specified.
            String repo = "";
            // An explicit SAPREPOSITORY descriptor wins; the first one with a non-null value is
            // used.
            foreach (NameValue nv in webDoc.Desc)
            {
                if (nv.Name == "SAPREPOSITORY" && nv.Value != null)
                {
                    repo = nv.Value.ToString();
                    break;
                }
            }

            // Without that descriptor, exactly one configured repository must match both archive
            // and unit. On the first match, multiple is set and repo takes its name. A second
            // match resets repo to null and stops the loop. Zero matches leave the empty string,
            // so both cases reach the exception below.
            if (String.IsNullOrEmpty(repo))
            {
                bool multiple = false;
                foreach (Repository r in ArchiveLink.Settings.repositories.Values)
                {
                    if (r.ArchName == archive && r.UnitName == archiveUnit)
                    {
                        if (multiple)
                        {
                            repo = null;
                            break;
                        }
                        multiple = true;
                        repo = r.Name;
                    }
                }
                if (String.IsNullOrEmpty(repo))
                {
                    throw new InvalidOperationException("Could not determine which repository this document fits in.");
                }
            }
            Repository repository;
            if (!TryGetFullRepositoryInfo(repo, out repository))
            {
                throw new InvalidOperationException("The repository " + repo +
                    " was not found in the ContentServer configuration.");
            }


            // This runs before any split, so every per-content copy below inherits the same
            // WEBDAVNAME through the copied descriptors.
            EnsureWebdavName(repository, webDoc);

            // Splitting example: three contents become three archive documents. The first gets
            // only the original descriptors. The second and third also get SAPDOCID set to the
            // first one's TextEid, and the first one's EID is returned.
            if(repository.SingleContentDocuments && webDoc.Contents.Count > 1)
            {
                Nornenia.Archive.EID headEid = null;
                // Annotation handling runs once on the whole document and mutates it in place,
                // before the contents are split apart.
                WsDocument handledDoc = DoAnnotationHandling(webDoc);
                foreach (WsContent content in handledDoc.Contents)
                {
                    WsDocument newWebDoc = new WsDocument();
                    newWebDoc.Desc = new List<NameValue>();
                    // A new list is built per content, so adding SAPDOCID below never reaches
                    // handledDoc.Desc or the other copies.
                    foreach (NameValue nv in handledDoc.Desc)
                    {
                        newWebDoc.Desc.Add(nv);
                    }
                    if(headEid != null)
                        newWebDoc.Desc.Add(new NameValue() { Name = "SAPDOCID", Value = headEid.TextEid });

                    newWebDoc.Contents = new List<WsContent>();
                    newWebDoc.Contents.Add(content);

                    // Correlation is sapDocId TO NORNENIA's DocId. Since we stored it, we can retrieve it without knowing the NORNENIA DocId.
                    Nornenia.Archive.EID norneniaDocId = wsNornenia.CreateWsDocument(usr, archive, archiveUnit, newWebDoc);
                    // A repository with no CyroRel settings is treated as enabled; only explicitly
                    // disabled settings skip the link.
                    if (repository.CyroRelSettings == null || repository.CyroRelSettings.CyroRelEnabled)
                    {
                        if (headEid != null)
                        {
                            // Later parts are linked under the head document's TextEid.
                            ArchiveLink.CreateCyrorelStructure(ArchiveLink.Connect(), repository, headEid.TextEid, norneniaDocId, false /* Actually, it is a new document */, null);
                        }
                        else
                        {
                            // The first part has no head yet, so it is linked under its own
                            // TextEid.
                            ArchiveLink.CreateCyrorelStructure(ArchiveLink.Connect(), repository, norneniaDocId.TextEid, norneniaDocId, false /* Actually, it is a new document */, null);
                        }
                    }
                    // The head is recorded only after the first part's calls, which is why the
                    // first iteration takes the else branches above.
                    if(headEid == null)
                    {
                        headEid = norneniaDocId;
                    }
                }
                return headEid;
            }
            else
            {
                Nornenia.Archive.EID norneniaDocId = wsNornenia.CreateWsDocument(usr, archive, archiveUnit, DoAnnotationHandling(webDoc));
                if (repository.CyroRelSettings == null || repository.CyroRelSettings.CyroRelEnabled)
                {
                    ArchiveLink.CreateCyrorelStructure(ArchiveLink.Connect(), repository, norneniaDocId.TextEid, norneniaDocId, false /* Actually, it is a new document */, null);
                }
                return norneniaDocId;
            }
        }

        /// <summary>
        /// If the webdoc does not contain a WEBDAVNAME attribute, one that fits the given document 
        /// handling is added.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="webDoc"></param>
        private static void EnsureWebdavName(Repository repository, WsDocument webDoc)
        {
            // An existing WEBDAVNAME, whatever its value, is left untouched.
            if(webDoc.Desc.FirstOrDefault(d => d.Name == "WEBDAVNAME") == null)
            {
                // A document without contents or file name falls back to "Empty.txt" so that a
                // name is still produced.
                string first = webDoc?.Contents?.FirstOrDefault()?.File?.FullFileName;
                if(string.IsNullOrEmpty(first))
                    first = "Empty.txt";
                switch (repository.DocumentNameHandling)
                {
                    case DocumentNameHandling.FirstContentOriginal:
                        webDoc.Desc.Add(new NameValue() { Name = "WEBDAVNAME", Value = first });
                        break;
                    case DocumentNameHandling.NotSet:
                    case DocumentNameHandling.FirstContentUnique:
                        // The prefix is the 14-digit local time yyyyMMddHHmmss, so "scan.pdf"
                        // becomes that timestamp followed by "_scan.pdf". Two uploads of the same
                        // file within one second still collide.
                        string unique = $"{DateTime.Now:yyyyMMddHHmmss}_{first}";
                        webDoc.Desc.Add(new NameValue() { Name = "WEBDAVNAME", Value = unique });
                        break;
                    // No name is added here, and any enum value not listed adds none either.
                    case DocumentNameHandling.FirstContentShort:
                        break;
                }
            }
        }

        /// <summary>
        /// Straight pass-through to the shared connection, with no user resolution.
        /// </summary>
        [WebMethod]
        public Byte[] DownloadChunk(ChunkingCookie id, Int32 offset, Int32 length)
        {
            return wsNornenia.DownloadChunk(id, offset, length);
        }

        /// <summary>
        /// Same as DownloadChunk, but the connection also returns an MD5 checksum through the out
        /// parameter.
        /// </summary>
        [WebMethod]
        public Byte[] DownloadChunkInfo(ChunkingCookie id, Int32 offset, Int32 length, out Nornenia.Archive.Md5Value checkSum)
        {
            return wsNornenia.DownloadChunkInfo(id, offset, length, out checkSum);
        }

        /// <summary>
        /// Retrieves a document from NORNENIA
        /// </summary>
        /// <param name="repository">Repository</param>
        /// <param name="sapDocId">Eine OID (und länger)</param>
        /// <returns></returns>
        [WebMethod]
        public WsDocument Retrieve(string repository, string sapDocId)
        {
            Repository repo = GetFullRepositoryInfo(repository);
            var user = string.Empty;

            // We really need the user here.
            try
            {
                // If the identity lookup throws, the error is only traced and the retrieval goes
                // on with an empty user name.
                user = System.Web.HttpContext.Current.User.Identity.Name.ToString();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }

            Nornenia.Archive.EID norneniaDocId;

            // If TryIfEid yields an id, sapDocId is used directly as an archive id. Its location
            // is overwritten with GetLocationId before the id is turned into a string.
            norneniaDocId = TryIfEid(sapDocId, repo);
            if(norneniaDocId != null)
            {
                norneniaDocId.Location = GetLocationId();
                return wsNornenia.Retrieve(user, norneniaDocId.ToString());
            }

            // Otherwise the document is found by its SAPDOCID descriptor within the repository's
            // archive and unit, which is the descriptor the split path attaches to later parts.
            var attributes = new List<NameValue>();
            attributes.Add(new NameValue("SAPDOCID", (object)sapDocId));
            return wsNornenia.RetrieveByDesc(user, repo.ArchName, repo.UnitName, attributes);
        }

        /// <summary>
        /// Sends further data for a transfer already opened by UploadStart.
        /// </summary>
        [WebMethod]
        public void UploadChunk(ChunkingCookie id, byte[] data)
        {
            wsNornenia.UploadChunk(id, data);
        }

        /// <summary>
        /// Opens a chunked upload with the first block of data; the returned cookie identifies the
        /// transfer in later calls.
        /// </summary>
        [WebMethod]
        public ChunkingCookie UploadStart(byte[] data)
        {
            return wsNornenia.UploadStart(data);
        }

        /// <summary>
        /// Flat result of ResolveRepository: the names and numeric ids of the archive and unit that
        /// a repository maps to.
        /// </summary>
        public struct ArchiveUnitInfo
        {
            public string ArchiveName;
            public short ArchiveId;
            public string UnitName;
            public short UnitId;
        }
        /// <summary>
        /// Any failure, including an unknown repository, is rethrown as the exception
        /// BuildSoapException builds from it.
        /// </summary>
        [WebMethod]
        public ArchiveUnitInfo ResolveRepository(string repositoryName)
        {
            try
            {
                Repository repo = GetFullRepositoryInfo(repositoryName);
                return new ArchiveUnitInfo()
                {
                    ArchiveId = repo.ArchId,
                    ArchiveName = repo.ArchName,
                    UnitId = repo.UnitId,
                    UnitName = repo.UnitName
                };
            }
            catch (System.Exception ex)
            {
                throw WsNorneniaArchiveConn.BuildSoapException(ex);
            }
        }

        /// <summary>
        /// Reads the xml annotations file of each content, keeps only the annotations flagged Add or Keep
        /// (annotations named PoolOnlyAnnotation are dropped).
        /// Then, packages them into a pan-file and uploads it to the archive.
        /// </summary>
        /// <param name="webDoc"></param>
        /// <returns>The given document with its annotation extensions replaced.</returns>
        private WsDocument DoAnnotationHandling(WsDocument webDoc)
        {
            // The same instance is returned, so the caller's document is changed as well.
            WsDocument result = webDoc;
            // result.Contents is IO Content!
            foreach (WsContent content in result.Contents)
            {

                // This list is created per content, so it gathers items across every XML extension
                // of that content.
                List<PdItem> annotations = new List<PdItem>();
                List<WsExtension> droppedExtensions = new List<WsExtension>();
                if (content.Exts != null && content.Exts.Count > 0)
                {
                    foreach (WsExtension extension in content.Exts)
                    {
                        // Only internal extensions ending in .xml, compared case-insensitively,
                        // are processed; all others pass through unchanged.
                        if (extension.ExType == Nornenia.Archive.ExtensionType.Internal && extension.File.FileExtension.Equals(".xml", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The whole file is read in one chunk from offset 0. Convert.ToInt32
                            // throws OverflowException for sizes above int.MaxValue.
                            Byte[] data = wsNornenia.DownloadChunk(extension.File.ExternalId.ExternalId, 0, Convert.ToInt32(extension.File.ExternalId.Size));

                            Nornenia.Archive.Md5Value checksum = Nornenia.Archive.Md5Value.CreateMD5(data);
                            if (checksum != extension.File.CheckSum)
                            {
                                throw new Exception($"The checksum of the Annotation-File does not match");
                            }
                            // Remove namespace

                            //Thats a very hardcoded solution. Maybe there's a better xml editing method but this works
                            // also this is a pure java to .net isue. java has some structural differences.
                            string xmlString = System.Text.Encoding.UTF8.GetString(data);
                            // Only this exact opening tag is rewritten; any other spelling of the
                            // namespace stays in the text handed to the serializer.
                            xmlString = xmlString.Replace("<Annotations xmlns=\"https://archive.vendor.example/\">", "<Annotations>");

                            MemoryStream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlString));
                            //Use XMLSerializer to deserialize the given xml. I know it isn't elegant. Maybe there's a better way
                            XmlSerializer ser = new XmlSerializer(typeof(AnnotationList));

                            AnnotationList list = (AnnotationList)ser.Deserialize(memoryStream);
                            // Edit the xml file. For a List or array it is very very hard to remove an element from the parsed xml file
                            // To avoid this, we deserialize the given xml insert the list into a collection and serialize it again
                            if (list != null && list.Annotations.Count > 0)
                            {
                                foreach (PdItem item in list.Annotations)
                                {

                                    // An item named PoolOnlyAnnotation is dropped whatever its
                                    // action; any other item survives only with action Add or
                                    // Keep.
                                    if (!item.ItemName.Equals("PoolOnlyAnnotation"))
                                    {
                                        if (item.Action == PdItem.AnnotationActionFlag.Add || item.Action == PdItem.AnnotationActionFlag.Keep)
                                        {
                                            annotations.Add(item);
                                        }
                                    }
                                }
                            }

                            if (annotations.Count > 0)
                            {
                                // Serialize the file for uploading to nornenia

                                AnnotationList annotationList = new AnnotationList(annotations);
                                // The extension entry is rewritten in place to describe the pan
                                // file: action Add, the MD5 of the pan bytes, extension .pan, the
                                // content's file name, the pan length and a fresh upload cookie.
                                PanFile panConvert = new PanFile(annotationList);
                                memoryStream = new MemoryStream();
                                panConvert.Save(memoryStream);

                                extension.File.Action = WsFile.ActionFlag.Add;
                                // Save leaves the stream at its end, so it is rewound before the
                                // checksum is taken from it.
                                memoryStream.Seek(0, SeekOrigin.Begin);
                                extension.File.CheckSum = Nornenia.Archive.Md5Value.CreateMD5(memoryStream);
                                extension.File.FileExtension = ".pan";
                                extension.File.FileName = content.File.FileName;
                                extension.File.ExternalId.Size = memoryStream.Length;
                                memoryStream.Seek(0, SeekOrigin.Begin);
                                ChunkingCookie panChunkingCookie = wsNornenia.UploadStart(memoryStream.ToArray());
                                extension.File.ExternalId.ExternalId = panChunkingCookie;
                            }
                            else
                            {
                                // No annotation is kept, so the xml extension is not archived.
                                droppedExtensions.Add(extension);
                            }
                        }
                    }
                    // Removal happens after the loop because changing content.Exts while
                    // enumerating it would throw InvalidOperationException.
                    foreach (WsExtension dropped in droppedExtensions)
                    {
                        content.Exts.Remove(dropped);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Prefers the HTTP identity. Otherwise it uses the default, qualified with the fallback NT
        /// domain when the default has neither '\' nor '@'. For example, "clerk" becomes
        /// "DOM\clerk" when the fallback domain is "DOM", while "DOM\clerk" and "clerk@dom" stay as
        /// they are. With no default at all, the fixed account "syscontentserver@ip" is used.
        /// </summary>
        private string GetUsername(string defaultIfNotHttp = null)
        {
            string usr = null;
            try
            {
                usr = System.Web.HttpContext.Current.User.Identity.Name.ToString();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }

            if (String.IsNullOrEmpty(usr))
            {
                if (!String.IsNullOrEmpty(defaultIfNotHttp))
                {
                    if (defaultIfNotHttp.IndexOfAny(new char[] { '\\', '@' }) < 0)
                    {
                        string fntd = GetFallbackNTDomain();
                        if (!String.IsNullOrEmpty(fntd))
                        {
                            usr = fntd + "\\" + defaultIfNotHttp;
                        }
                        else
                        {
                            usr = defaultIfNotHttp;
                        }
                    }
                    else
                    {
                        usr = defaultIfNotHttp;
                    }
                }
                else
                {
                    usr = "syscontentserver@ip";
                }
            }
            return usr;
        }

        /// <summary>
        /// Reports the archive user found for the resolved name next to the raw HTTP identity,
        /// which reads "&lt;no http user&gt;" when the lookup throws.
        /// </summary>
        [WebMethod]
        public string WhoAmI(string defaultIfAnonym)
        {
            var httpUser = "<no http user>";
            try
            {
                httpUser = System.Web.HttpContext.Current.User.Identity.Name.ToString();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }

            string result = GetUsername(defaultIfAnonym);

            try
            {
                // A new client is created on every call. Lookup failures are rethrown as the
                // exception BuildSoapException builds from them.
                NorneniaClient pc = new NorneniaClient();
                return "Using: '" + pc.NorneniaArchive.FindUserByName(result) + "' from http user '" + httpUser + "'";
            }
            catch (Exception e)
            {
                throw WsNorneniaArchiveConn.BuildSoapException(e);
            }
        }
    }
}
