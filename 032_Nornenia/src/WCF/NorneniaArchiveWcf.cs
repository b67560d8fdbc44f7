/*
 * Converts between archive-side documents, contents, extensions and files and the serializable
 * Nornenia transfer objects, in both directions. Outbound, CreateNorneniaDocument walks a document
 * into contents, extensions and file handles, and every file handle is marked as a download.
 * Inbound, SetNorneniaDocumentToDocument first copies descriptor values, where a name prefix such
 * as the BITOR, BITAND or APPEND form selects how the value is combined. It then applies the
 * options and hands each content to SetNorneniaContentToDocument, which deletes, redescribes or
 * uploads according to the file action. Streams opened on server cache files during uploads are
 * recorded in CreatedStreams and CreatedFiles, and they stay there across calls until
 * ClearServerFiles or Dispose releases them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Nornenia.Archive;
using Nornenia.API;
using Serilog;

namespace Nornenia.WCF
{
	/// <summary>
	/// One instance is meant to be disposed when its work is done, because disposal closes the
	/// recorded streams and cleans the recorded cache files.
	/// </summary>
	public class NorneniaArchiveWcf : IDisposable
	{
        /// <summary>
        /// Opens cache files for uploads and cleans them up again in ClearServerFiles.
        /// </summary>
        private ChunkingHelper _chunkingHelper;
        /// <summary>
        /// Supplies the empty content and extension templates used when an upload carries no id.
        /// </summary>
        private INorneniaArchive _NorneniaArchive;
        /// <summary>
        /// Handles whose cache files must be cleaned; the list stays null until the first
        /// RegisterFile call.
        /// </summary>
        private List<NorneniaFileHandleServer> _CreatedFiles = null;
        /// <summary>
        /// Streams opened on those cache files, filled in the same order as _CreatedFiles.
        /// </summary>
        private List<Stream> _CreatedStreams = null;

        /// <summary>
        /// The setter is public, so a caller that replaces or nulls this list changes what
        /// ClearServerFiles will clean.
        /// </summary>
        public List<NorneniaFileHandleServer> CreatedFiles
        {
            get { return _CreatedFiles; }
            set { _CreatedFiles = value; }
        }

        /// <summary>
        /// The setter is public; a replaced list is what ClearServerFiles will dispose.
        /// </summary>
        public List<Stream> CreatedStreams
        {
            get { return _CreatedStreams; }
            set { _CreatedStreams = value; }
        }


        private static readonly ILogger Log = Serilog.Log.ForContext(typeof(NorneniaArchiveWcf));
        /// <summary>
        /// The marker is the operator's ToString() wrapped in '#' on both sides, so a descriptor
        /// name such as "#BITOR#Flags" (if ToString yields "BITOR") targets the field "Flags" with
        /// a bitwise OR.
        /// </summary>
        private String BITOR = String.Concat("#", FieldOperator.BITOR.ToString(), "#");
        private String BITAND = String.Concat("#", FieldOperator.BITAND.ToString(), "#");
        private String APPEND = String.Concat("#", FieldOperator.APPEND.ToString(), "#");


        /// <summary>
        /// Neither argument is checked for null; both are only used later, when files are uploaded
        /// or templates are created.
        /// </summary>
        public NorneniaArchiveWcf(ChunkingHelper chunker, INorneniaArchive paa)
        {
            _chunkingHelper = chunker;
            _NorneniaArchive = paa;
        }

        /// <summary>
        /// Streams are closed before the cache files are cleaned, because each registered stream
        /// was opened on one of those files. Both lists are set to null afterwards, so a second
        /// call finds nothing to do.
        /// </summary>
        public void ClearServerFiles()
        {            
            if (this.CreatedStreams != null)
            {
                foreach (Stream cs in this.CreatedStreams)
                {
                    try
                    {
                        // A failing Dispose on one stream must not stop the loop from reaching the
                        // remaining streams and files.
                        if (cs != null) cs.Dispose();
                    }
                    catch (Exception)
                    {
                        // Fehler "verschlucken"!
                    }
                }
                this.CreatedStreams = null;
            }

            if (this.CreatedFiles != null)
            {
                foreach (NorneniaFileHandleServer cf in this.CreatedFiles)
                {
                    // Unlike the stream disposal above, an exception from Clean is not caught; it
                    // propagates and leaves CreatedFiles in place.
                    this._chunkingHelper.Clean(cf.CacheFile);
                }
                this.CreatedFiles = null;
            }
        }




        #region conversion Iml to Wcf
        /// <summary>
        /// Feeds an uploaded file into the destination file info. The source is chosen in a fixed
        /// order: InlineBytes wins, then a stream carried in ExternalId.InlineData, then a server
        /// cache file named by the handle. When InlineBytes is null, ExternalId must be set. Only
        /// the cache-file stream is registered for cleanup; the other two streams are not disposed
        /// by ClearServerFiles.
        /// </summary>
        private void copyFileFromController(NorneniaFile norneniaSrc, Nornenia.Archive.INorneniaFileInfo paadest)
        {
            if (norneniaSrc.Action != NorneniaFile.ActionFlag.upload)
            {
                throw new ArgumentOutOfRangeException(SID._4714);
            }
            else
            {
                // Datei auf Stream legen
                Stream srcStream;
                Int64 size;
                // The client's checksum is passed through unchanged to SetClientFile; no checksum
                // is computed here.
                Md5Value checkSum = norneniaSrc.CheckSum;


                if (norneniaSrc.InlineBytes != null)
                {
                    // thats the simple case
                    srcStream = new MemoryStream(norneniaSrc.InlineBytes);
                    // With inline bytes the size comes from the array itself; in the two other
                    // cases it comes from the size the client reported in ExternalId.
                    size = norneniaSrc.InlineBytes.Length;
                }
                else if (norneniaSrc.ExternalId.InlineData != null)
                {
                    // hack for simple file upload. we use inline file, but external size
                    srcStream = norneniaSrc.ExternalId.InlineData;
                    size = norneniaSrc.ExternalId.Size;
                } 
                else
                {
                    // complex case, we have to map the file from the CS
                    // first, get file
                    NorneniaFileHandleServer pfh = NorneniaFileHandleServer.Convert(norneniaSrc.ExternalId.ExternalId);
                    // Then, open file to input stream
                    srcStream = _chunkingHelper.GetFileStream(pfh.CacheFile, true);
                    size = norneniaSrc.ExternalId.Size;
                    // Registration keeps the stream open past this method, because SetClientFile
                    // receives it; it is closed later in ClearServerFiles.
                    RegisterFile(pfh, srcStream);
                }
                paadest.SetClientFile(srcStream, norneniaSrc.FileName, size, checkSum);
            }


        }

        /// <summary>
        /// Creates each list lazily and appends one stream and one handle per call, so entry i of
        /// both lists belongs to the same upload.
        /// </summary>
        private void RegisterFile(NorneniaFileHandleServer f, Stream s)
        {
            if (this.CreatedStreams == null) CreatedStreams = new List<Stream>();
            this.CreatedStreams.Add(s);
            if (this.CreatedFiles == null) CreatedFiles = new List<NorneniaFileHandleServer>();
            this.CreatedFiles.Add(f);
        }

        /// <summary>
        /// Returns an empty list rather than null for a null dictionary. Each entry's own Name is
        /// used, not the dictionary key, and the order follows the dictionary's enumeration.
        /// </summary>
        static private List<NameValue> convertPropsImlToWcf(IDictionary<string, IDescValue> dict)
        {
            if (dict == null) return new List<NameValue>();

            List<NameValue> descs = new List<NameValue>(dict.Count);

            foreach (IDescValue idc in dict.Values)
            {
                descs.Add(new NameValue(idc.Name, idc.Value));
            }
            return descs;
        }

        /// <summary>
        /// With skipContents set, Contents stays null, so no download handles are created. Name is
        /// read from the user value under SID._4721 and defaults to an empty string. Nullable ids
        /// become 0 through GetValueOrDefault.
        /// </summary>
        public NorneniaDocument CreateNorneniaDocument(IDocument doc, bool skipContents)
        {
            NorneniaDocument p = new NorneniaDocument()
            {
                Desc = convertPropsImlToWcf(doc.UserProps),
                Version = doc.Version,
                Contents = skipContents ? null : this.CreateNorneniaContents(doc.Contents),
                Eid = doc.Eid,
                Name = ((IDocumentDescription)doc).GetUserValue<string>(SID._4721, String.Empty),
                CheckOutStatus = doc.CheckOutStatus,
                CheckOutMachine = doc.CheckOutMachine,
                CheckOutUser = doc.CheckOutUser,
                CheckOutDate = doc.CheckOutDate,
                CheckOutUserId = doc.CheckOutUserId,
                LastModifiedUser = doc.LastModifiedUser,
                LastModifiedId = doc.LastModifiedId.GetValueOrDefault(),
                LastModifiedDate = doc.LastModifiedDate,
                LastModifiedMachine = doc.LastModifiedMachine,
                CreatorName = doc.Creator,
                CreatorId = doc.DocCreatorId.GetValueOrDefault(),
                CreationDate = doc.CreationDate,
                IsShelvedVersion = doc.IsShelvedVersion,
                DeletedState = doc.DeletedState,
                DocumentType = doc.DocumentType,
                ContentCount = doc.ContentCount
            };
            return p;
        }

        /// <summary>
        /// Same mapping from a description only: Contents is always null here, because a
        /// description carries no contents.
        /// </summary>
        public NorneniaDocument CreateNorneniaDocument(IDocumentDescription doc)
        {
            NorneniaDocument P = new NorneniaDocument()
            {
                Desc = convertPropsImlToWcf(doc.UserProps), // map dictionary 
                Version = doc.Version,
                Contents = null,
                Eid = doc.Eid,
                Name = doc.GetUserValue<string>(SID._4721, String.Empty),
                CheckOutStatus = doc.CheckOutStatus,
                CheckOutMachine = doc.CheckOutMachine,
                CheckOutDate = doc.CheckOutDate,
                CheckOutUserId = doc.CheckOutUserId,
                CheckOutUser = doc.CheckOutUser,
                LastModifiedUser = doc.LastModifiedUser,
                LastModifiedId = doc.LastModifiedId.GetValueOrDefault(),
                LastModifiedDate = doc.LastModifiedDate,
                LastModifiedMachine = doc.LastModifiedMachine,
                CreatorName = doc.Creator,
                CreatorId = doc.DocCreatorId.GetValueOrDefault(),
                CreationDate = doc.CreationDate,
                IsShelvedVersion = doc.IsShelvedVersion,
                DeletedState = doc.DeletedState,
                DocumentType = doc.DocumentType,
                ContentCount = doc.ContentCount
            };
            return P;
        }


        /// <summary>
        /// conts must not be null, since its Count is read first. Each content's file and
        /// extensions get fresh download handles through CreateNorneniaFile.
        /// </summary>
        public List<NorneniaContent> CreateNorneniaContents(IList<IContent> conts)
        {
            List<NorneniaContent> res = new List<NorneniaContent>(conts.Count);

            foreach (IContent cont in conts)
            {
                NorneniaContent pc = new NorneniaContent()
                {
                    Conid = cont.ConId,
                    Desc = convertPropsImlToWcf(cont.UserProps),
                    File = this.CreateNorneniaFile(cont.File),
                    Exts = this.CreateNorneniaExtensions(cont.Extensions),
                    LastModifiedUser = cont.LastModifiedUser,
                    LastModifiedId = cont.LastModifiedId.GetValueOrDefault(),
                    LastModifiedDate = cont.LastModifiedDate,
                    Creator = cont.Creator,
                    CreatorId = cont.CreatorId.GetValueOrDefault(),
                    CreationDate = cont.CreationDate,
                    ContentType = cont.ContentType
                };

                res.Add(pc);

            }
            return res;

        }

        /// <summary>
        /// exts must not be null; each extension file gets its own newly generated handle.
        /// </summary>
        public List<NorneniaExtension> CreateNorneniaExtensions(IList<IExtension> exts)
        {
            List<NorneniaExtension> res = new List<NorneniaExtension>(exts.Count);

            foreach (IExtension ext in exts)
            {
                NorneniaExtension pe = new NorneniaExtension();
                pe.ExtId = ext.ExtId;
                pe.ExType = ext.ExType;
                pe.File = this.CreateNorneniaFile(ext.File);
                res.Add(pe);
            }
            return res;
        }


        public NorneniaFile CreateNorneniaFile(Nornenia.Archive.INorneniaFileInfo file)
        {

            // A new ID is generated on every call, so converting the same file twice yields two
            // different handles that both carry file.Id.
            NorneniaFileHandle pfh = NorneniaFileHandleServer.Create(ChunkingHelper.GenerateID(), file.Id);
            // The action is download, so when a client sends this file back unchanged,
            // SetNorneniaContentToDocument only updates descriptions and leaves the file alone.
            NorneniaFile pf = new NorneniaFile()
            {
                ExternalId = new NorneniaFile.NorneniaFileInfo(file.Size, pfh),
                Action = NorneniaFile.ActionFlag.download,
                FileName = file.Name
            };
            return pf;
        }



        /// <summary>
        /// copy descriptor values, taking care of the operations they could contain
        /// </summary>
        /// <param name="fromWcf"></param>
        /// <param name="toIml"></param>
        private void copyDescValues(List<NameValue> fromWcf, IDictionary<string, Nornenia.Archive.IDescValue> toIml, IContent contAsGectForColdFormFile)
        {
            // Passes no unknown list, so names that match no existing descriptor are dropped
            // without notice.
            copyDescValues(fromWcf, toIml, contAsGectForColdFormFile, null);
        }



        /// <summary>
        /// Applies each incoming pair to an existing descriptor in toIml; it never creates new
        /// entries. When unknownList is given, it collects the pairs that match nothing.
        /// </summary>
        private void copyDescValues(List<NameValue> fromWcf, IDictionary<string, Nornenia.Archive.IDescValue> toIml, IContent contAsGectForColdFormFile, List<NameValue> unknownList)
        {
            if (fromWcf != null)
            {
                foreach (var NVpair in fromWcf)
                {
                    if (contAsGectForColdFormFile != null)
                    {
                        // Matched case-insensitively and only when a content is supplied; the
                        // value goes to ColdformFile instead of the descriptors. Convert.ToInt32
                        // throws on a value that is not numeric.
                        if (String.Compare(NVpair.Name, "coldformFile", true) == 0)
                        {
                            contAsGectForColdFormFile.ColdformFile = Convert.ToInt32(NVpair.Value);
                            continue;
                        }
                    }

                    IDescValue dv;
                    FieldOperator fo = FieldOperator.NOTSET;
                    String name = NVpair.Name;
                    // At most one prefix is stripped, checked in the order BITOR, BITAND, APPEND.
                    // "#BITOR#Flags" becomes the name "Flags" with the operator BITOR.
                    if (name.StartsWith(BITOR))
                    {
                        fo = FieldOperator.BITOR;
                        name = name.Remove(0, BITOR.Length);
                    }
                    else if (name.StartsWith(BITAND))
                    {
                        fo = FieldOperator.BITAND;
                        name = name.Remove(0, BITAND.Length);
                    }
                    else if (name.StartsWith(APPEND))
                    {
                        fo = FieldOperator.APPEND;
                        name = name.Remove(0, APPEND.Length);
                    }

                    // The lookup uses the stripped name, and the dictionary's own comparer decides
                    // whether case matters.
                    if (toIml.TryGetValue(name, out dv))
                    {
                        // Composition
                        if (fo == FieldOperator.NOTSET)
                        {
                            // A plain assignment overwrites the value, even with null.
                            dv.Value = NVpair.Value;
                        }
                        else if (fo == FieldOperator.BITOR)
                        {
                            // When both sides have a value, an int or Int16 descriptor is ORed: a
                            // stored 5 and an incoming 2 give 7. Any other type throws. When only
                            // the incoming side has a value, that value is assigned. When only the
                            // stored side has one, it is kept. When neither has one, the method
                            // throws.
                            if (NVpair.HasValue && dv.HasValue)
                            {
                                if (dv.Type == typeof(int) || dv.Type == typeof(Int16) || dv.Type == typeof(int))
                                {
                                    int i = Convert.ToInt32(dv.Value);
                                    int j = Convert.ToInt32(NVpair.Value);
                                    dv.Value = i | j;
                                }
                                else
                                {
                                    throw new Nornenia.Archive.DescValue.DescValueInvalidTypeException(this, NVpair.Name, dv.Type.Name);
                                }
                            }
                            else if (NVpair.HasValue)
                            {
                                dv.Value = NVpair.Value;
                            }
                            else if (!dv.HasValue)
                            {
                                throw new ApplicationException(String.Format(SID._4726, NVpair.Name));
                            }

                        }
                        else if (fo == FieldOperator.BITAND)
                        {
                            // When both sides have a value, an int or Int16 descriptor is ANDed: a
                            // stored 6 and an incoming 3 give 2. The continue then skips the
                            // clearing step below.
                            if (NVpair.HasValue != false)
                            {
                                if (dv.HasValue != false)
                                {

                                    if (dv.Type == typeof(int) || dv.Type == typeof(Int16) || dv.Type == typeof(int))
                                    {
                                        int i = Convert.ToInt32(dv.Value);
                                        int j = Convert.ToInt32(NVpair.Value);
                                        dv.Value = i & j;
                                    }
                                    else
                                    {
                                        throw new Nornenia.Archive.DescValue.DescValueInvalidTypeException(this, NVpair.Name, dv.Type.Name);
                                    }
                                    continue;
                                }
                            }

                            //we undefine the value anyway.
                            if (NVpair.HasValue || dv.HasValue)
                            {
                                dv.Value = null;
                            }
                            else
                            {
                                throw new ApplicationException(String.Format(SID._4726, NVpair.Name));
                            }
                        }

                        else if (fo == FieldOperator.APPEND)
                        {
                            // With no stored value the incoming value is assigned as it is. With
                            // both values present the two strings are joined, so "ab" and "cd"
                            // give "abcd". An incoming empty value leaves the stored text
                            // unchanged.
                            string s1 = (dv.HasValue == false) ? null : dv.Value.ToString();
                            if (s1 == null)
                            {
                                dv.Value = NVpair.Value;
                            }
                            else
                            {
                                string s2 = (NVpair.HasValue == false) ? null : NVpair.Value.ToString();
                                if (s2 != null)
                                {
                                    dv.Value = s1 + s2;
                                }
                            }
                        }
                    }
                    else if (unknownList != null)
                    {
                        // The pair is added as received, with any operator prefix still on its
                        // name.
                        unknownList.Add(NVpair);
                    }
                }
            }
        }

        /// <summary>
        /// The file action decides the work: none and download only redescribe an existing content,
        /// delete removes it by Conid, and upload modifies or creates it.
        /// </summary>
        public void SetNorneniaContentToDocument(NorneniaContent webCont, IDocument doc)
        {
            switch (webCont.File.Action)
            {
                case NorneniaFile.ActionFlag.none:
                    //No Attribute was set, or it could also be that the transfered data could not be deserialized:
                    //no objects were created at all
                    //  in either case:  no update!
                    Log.DebugFormat(SID._4730, doc.Eid, webCont.Conid);
                    this.SetNorneniaContentDescriptionToDoc(webCont, doc);
                    break;

                case NorneniaFile.ActionFlag.download:
                    //no update of file needed
                    Log.DebugFormat(SID._4731, doc.Eid, webCont.Conid);
                    this.SetNorneniaContentDescriptionToDoc(webCont, doc);
                    break;

                case NorneniaFile.ActionFlag.delete:
                    Log.DebugFormat(SID._4735, doc.Eid, webCont.Conid);
                    doc.DeleteContentByID(webCont.Conid);
                    //no need for any other action
                    break;

                // Descriptors and extensions are applied before the file is copied in. A new
                // content is added to doc.Contents only at the end, once all its fields are set.
                case NorneniaFile.ActionFlag.upload:
                    bool createdNew = false;
                    IContent cont = null;
                    // modify or create
                    if (String.IsNullOrEmpty(webCont.Conid))
                    {
                        Log.DebugFormat(SID._4736, doc.Eid, webCont.File.FileName);
                        // An empty Conid means a new content, built from the archive template for
                        // the document's archive and unit.
                        cont = this._NorneniaArchive.ConTemplate(doc.Archive, doc.ArchiveUnit);
                        createdNew = true;
                    }
                    else
                    {
                        Log.DebugFormat(SID._4737, doc.Eid, webCont.File.FileName);
                        cont = doc.GetContentByID(webCont.Conid);
                    }
                    this.copyDescValues(webCont.Desc, cont.UserProps, cont);


                    if (webCont.Exts != null)
                        foreach (NorneniaExtension wext in webCont.Exts)
                        {
                            SetNorneniaExtensionToContent(wext, cont, doc);
                        }


                    this.copyFileFromController(webCont.File, cont.File);
                    cont.ContentType = webCont.ContentType;
                    if (createdNew) doc.Contents.Add(cont);
                    break;

            }
        }

        /// <summary>
        /// Same dispatch for one extension. Here none and download only log, because extension
        /// descriptors are not copied.
        /// </summary>
        private void SetNorneniaExtensionToContent(NorneniaExtension wext, IContent cont, IDocument doc)
        {
            switch (wext.File.Action)
            {
                case NorneniaFile.ActionFlag.none:
                    //No Attribute was set, or it could also be that the transfered data could not be deserialized:
                    //no objects were created at all
                    //  in either case:  no update!
                    Log.DebugFormat(SID._4739, doc.Eid, wext.ExtId);
                    break;

                case NorneniaFile.ActionFlag.download:
                    //no update of file needed
                    Log.DebugFormat(SID._4740, doc.Eid, wext.ExtId);
                    break;

                case NorneniaFile.ActionFlag.delete:
                    Log.DebugFormat(SID._4741, doc.Eid, wext.ExtId);
                    cont.DeleteExtByID(wext.ExtId);
                    //no need for any other action
                    break;

                case NorneniaFile.ActionFlag.upload:

                    IExtension ext = null;
                    // modify or create
                    if (String.IsNullOrEmpty(wext.ExtId))
                    {
                        Log.DebugFormat(SID._4742, doc.Eid, wext.File.FileName);
                        ext = this._NorneniaArchive.ExtTemplate();
                        // Unlike a new content, a new extension is added to the content at once,
                        // before its file is set.
                        cont.Extensions.Add(ext);
                    }
                    else
                    {
                        Log.DebugFormat(SID._4743, doc.Eid, wext.File.FileName);
                        ext = cont.GetExtByID(wext.ExtId);
                    }

                    this.copyFileFromController(wext.File, ext.File);
                    ext.ExType = wext.ExType;
                    break;
            }
        }

        /// <summary>
        /// A content without a Conid is ignored here, since there is nothing existing to update.
        /// </summary>
        private void SetNorneniaContentDescriptionToDoc(NorneniaContent webCont, IDocument doc)
        {
            if (!String.IsNullOrEmpty(webCont.Conid))
            {
                IContent cont = doc.GetContentByID(webCont.Conid);

                // Uses ordinal string equality, so a change in case alone also renames the client
                // file.
                if (cont.File.Name.Equals(webCont.File.FileName) == false)
                {
                    //Wert ändert sich!
                    cont.File.ChangeClientFileName(webCont.File.FileName);
                }


                this.copyDescValues(webCont.Desc, cont.UserProps, cont, null);

                if (webCont.Exts != null)
                    foreach (NorneniaExtension wext in webCont.Exts)
                    {
                        this.SetNorneniaExtensionToContent(wext, cont, doc);
                    }
            }
        }

        /// <summary>
        /// Updates a destination nornenia document 
        /// </summary>
        /// <param name="webDoc">source</param>
        /// <param name="doc">destination</param>
        /// <param name="options">limit what to copy</param>
        public void SetNorneniaDocumentToDocument(NorneniaDocument webDoc, IDocument doc, ArchiveOptions options)
        {
            copyDescValues(webDoc.Desc, doc.UserProps, null, null);

            doc.CreationDate = webDoc.CreationDate;

            //set special options
            if (options != null)
            {
                // The retention time is only overwritten when the option carries a value.
                if (options.ExplicitRetentionTimeMonths.HasValue)
                    doc.ExplicitRetentionTimeMonths = options.ExplicitRetentionTimeMonths;

                // Whenever options are given, a null scheme id clears any previous scheme.
                doc.ExplicitStorageSchemeId = options.ExplicitStorageSchemeId; //the complete option is an int? so we don't check for having a storagescheme
            }


            if (webDoc.Contents != null)
                foreach (NorneniaContent wcont in webDoc.Contents)
                {
                    SetNorneniaContentToDocument(wcont, doc);
                }


            //wichtig: hier steckt die permid drin - darf sonst nirgends benutzt werden,
            //       also explizit nach dem Transfer setzen

            SetDescValuesToDoc(doc.UserProps, SID._4721, webDoc.Name);


            doc.DocumentType = webDoc.DocumentType;
        }
        /// <summary>
        /// Updates a destination nornenia document 
        /// </summary>
        /// <param name="webDoc">source</param>
        /// <param name="doc">destination</param>
        /// <param name="options">limit what to copy</param>
        public void SetNorneniaDocumentToDocument(NorneniaDocument webDoc, IDocument doc, ArchiveOptions options, ref List<NameValue> unknownFields)
        {
            copyDescValues(webDoc.Desc, doc.UserProps, null,unknownFields);

            doc.CreationDate = webDoc.CreationDate;

            //set special options
            if (options != null)
            {
                if (options.ExplicitRetentionTimeMonths.HasValue)
                    doc.ExplicitRetentionTimeMonths = options.ExplicitRetentionTimeMonths;

                doc.ExplicitStorageSchemeId = options.ExplicitStorageSchemeId; //the complete option is an int? so we don't check for having a storagescheme
            }


            if (webDoc.Contents != null)
                foreach (NorneniaContent wcont in webDoc.Contents)
                {
                    SetNorneniaContentToDocument(wcont, doc);
                }


            //wichtig: hier steckt die permid drin - darf sonst nirgends benutzt werden,
            //       also explizit nach dem Transfer setzen

            SetDescValuesToDoc(doc.UserProps, SID._4721, webDoc.Name);


            doc.DocumentType = webDoc.DocumentType;
        }


        /// <summary>
        /// Writes only to a key that already exists; a missing key is ignored and nothing is added.
        /// </summary>
        void SetDescValuesToDoc(IDictionary<string, IDescValue> dvDict, string key, object value)
        {
            IDescValue dv;
            if (dvDict.TryGetValue(key, out dv))
            {
                dv.Value = value;
            }
        }
        #endregion

        /// <summary>
        /// Delegates to ClearServerFiles, so a second call finds both lists null and does nothing.
        /// </summary>
        public void Dispose()
        {
            this.ClearServerFiles();
        }
	}
}
