/*
 * Exposes archive operations to web-service callers by converting between web transfer objects
 * (WsDocument, WsContent, WsExtension, WsFile, NameValue) and the archive's document model. The
 * document operations each open a fresh connection through the shared NorneniaArchiveAccessInt
 * singleton, and failures are logged and rethrown as a SoapException whose detail element carries
 * the exception's message, stack trace, source, type and nested inner exceptions. File bytes
 * travel separately in chunks through a ChunkingHelper cache keyed by a ChunkingCookie. An upload
 * calls UploadStart, then UploadChunk, then a store call whose WsFile references the cached file;
 * a download first pulls the archived file into that cache on demand. Store and update calls apply
 * property values first, then walk each content and extension and act on its file action flag
 * before archiving or shelving the document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using Nornenia.Archive.API;
using System.IO;

namespace Nornenia.Archive.Web
{
	/// <summary>
	/// Holds one ChunkingHelper per instance for upload and download caching. Archive connections
	/// are not kept but opened anew on each call through the static GetWorkFlowCon overloads, so
	/// the instance carries no per-user state.
	/// </summary>
	public class WsNorneniaArchiveConn
	{
		/// <summary>
		/// Cache of chunked file transfers, created from the upload path, cache time and maximum
		/// download size passed to the constructor; the chunk, download and info-file methods below
		/// address files in it by ChunkingCookie.CacheFile.
		/// </summary>
		private readonly Nornenia.ChunkingHelper _chunkHelper;

		/**********************************************************************
		/* Init / Config
		/**********************************************************************/
#region Init / Config

		public WsNorneniaArchiveConn(string norneniaArchiveConf, bool watchForChanges, string uploadPath, int uploadCacheTime, int maxDownloadSizeKb)
		{
			// Chunk-Handler
			_chunkHelper = new Nornenia.ChunkingHelper(uploadPath, uploadCacheTime, maxDownloadSizeKb);

			// Konfigurationsdatei setzen
			if (string.IsNullOrEmpty(norneniaArchiveConf))
			{
				// Einstellungen vom Server verwenden
				NorneniaArchiveAccessInt.ResetConfiguration();
			}
			else
			{
				// Eigene Einstellungen verwenden
				NorneniaArchiveAccessInt.ResetConfiguration(norneniaArchiveConf, watchForChanges);
			}
		}
#endregion

#region Nornenia.ArchiveImport.Core.INorneniaArchive

		/// <summary>
		/// Logger named after the archive server module; it is static, so all instances and the
		/// static helpers such as BuildSoapException(string, Exception) share it.
		/// </summary>
		private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(Nornenia.Server.ServerModuleProvider.QueryServerModuleName(StaticServerModuleNames.ModuleNameArchiveServer));


		/**********************************************************************
		/* Chunked-Vorgänge
		/**********************************************************************/
		#region Chunked-Vorgänge

		// Wird benötigt um Dateien auf den Server zu uploaden,
		// Aufrufreihenfolge:
		//	UploadStart (optional auch mehrfach, wenn die Datei auf mehreren Server geschrieben werden soll)
		//  UploadChunk (muss öfter aufgerufen werden)
		//  SetClientFile bzw. AddContent/AddExtension etc.
		//  Bei nicht erfolgreichem Upload: UploadCancel

		public ChunkingCookie UploadStart(byte[] data)
		{
			try
			{
				// Wraps the id the chunk helper returns for the first block in a cookie. The
				// client passes that cookie back on every later UploadChunk and in
				// WsFile.ExternalId when storing.
				return new ChunkingCookie(_chunkHelper.UploadStart(data));
			}
			catch (Exception ex)
			{
				throw BuildSoapException("UploadStart-Exception", ex);
			}
		}

		/// <summary>
		/// Appends a further block to the cache file named by the cookie. The call carries no
		/// offset, so the chunk helper, not the caller, decides where each block goes.
		/// </summary>
		public void UploadChunk(ChunkingCookie id, byte[] data)
		{
			try
			{
				_chunkHelper.UploadChunk(id.CacheFile, data);
			}
			catch (Exception ex)
			{
				throw BuildSoapException("UploadChunk-Exception", ex);
			}
		}



		/// <summary>
		/// Returns length bytes starting at offset from the cached copy. ArchFileToCache runs
		/// first, so a cookie carrying an archive file id gets its file fetched from the archive
		/// before the first read.
		/// </summary>
		public byte[] DownloadChunk(ChunkingCookie id, long offset, int length)
		{
			try
			{
				ArchFileToCache(id);
				return _chunkHelper.DownloadChunk(id.CacheFile, offset, length);
			}
			catch (Exception ex)
			{
				throw BuildSoapException("DownloadChunk-Exception", ex);
			}
		}

		/// <summary>
		/// Overload added to ensure compatibility with v 5.0.0 of the Config-Service (previous versions call via reflection with int).
		/// Use the overload with long offsets!
		/// </summary>
		[Obsolete("Call the overload with 'long offset'!", true)]
		public byte[] DownloadChunk(ChunkingCookie id, int offset, int length)
		{
			// Widens the int offset to long and forwards. Because the Obsolete attribute is marked
			// as an error, new compiled callers cannot bind to this overload, while callers that
			// resolve it by reflection still reach it.
			return DownloadChunk(id, (long)offset, length);
		}

		public void DeleteChunk(ChunkingCookie id)
		{
			try
			{
				// Asks the chunk helper to clean up the cache file named by the cookie; any error
				// comes back as a SoapException.
				_chunkHelper.Clean(id.CacheFile);
			}
			catch (Exception ex)
			{
				throw BuildSoapException("DeleteChunk-Exception", ex);
			}
		}

		/// <summary>
		/// Part of config service archive extraction.
		/// </summary>
		public Md5Value DownloadMD5ForFile(ChunkingCookie id)
		{
			try
			{
				// Reads the Md5Value that ArchFileToCache serialized into the info file beside the
				// cached file; when the helper returns no info file, execution falls through to
				// the null return.
				using (Stream infoFile = _chunkHelper.GetInfoFile(id.CacheFile))
					if (infoFile != null)
						return NorneniaArchiveAccess.ReadSerialized<Md5Value>(infoFile);

				return null;  //We return null if the md5 doesn't exist or is NOOP (can be the case for large files or dirs)
			}
			catch (Exception ex)
			{
				throw BuildSoapException("DownloadMD5ForFile-Exception", ex);
			}
		}

		/// <summary>
		/// Overload added to ensure compatibility with v 5.0.0 of the Config-Service (previous versions call via reflection with int).
		/// Use the overload with long offsets and non-nullable checksum!
		/// </summary>
		[Obsolete("Call the overload with 'long offset'!", true)]
		public byte[] DownloadChunkInfo(ChunkingCookie id, int offset, int length, out Md5Value checkSum)
		{
			// Same compatibility shim as the int DownloadChunk overload: it widens the offset and
			// forwards, so the out checksum comes from the long overload.
			return DownloadChunkInfo(id, (long)offset, length, out checkSum);
		}

		public byte[] DownloadChunkInfo(ChunkingCookie id, long offset, int length, out Md5Value checkSum)
		{
			try
			{
				// ArchFileToCache runs first so that the info file it writes exists before
				// DownloadMD5ForFile reads it; the checksum is read again on every chunk call.
				ArchFileToCache(id);
				checkSum = DownloadMD5ForFile(id);
				return _chunkHelper.DownloadChunk(id.CacheFile, offset, length);
			}
			catch (Exception ex)
			{
				throw BuildSoapException("DownloadChunk-Exception", ex);
			}
		}

		/// <summary>
		/// When an ArchFile-Id was provided in the 'download-cookie' the file will be written async to the cache, the file will be
		/// ready once the call returns.
		/// </summary>
		private void ArchFileToCache(ChunkingCookie id)
		{
			// Only cookies built with an archive file id, as BuildWsFile creates them, trigger a
			// fetch, and only while the helper does not yet report the cache file as existing.
			if (id.ArchFile.HasValue && !_chunkHelper.Exists(id.CacheFile))
			{
				// Fetches the file through an anonymous server connection, not as the calling
				// user. The FileOut is disposed after AddFile and the MD5 write have finished.
				using (FileOut file = GetWorkFlowCon().GetFile(id.ArchFile.Value))
				{
					// Stores the archive file in the cache under the cookie's cache name; an info
					// file beside it then receives the serialized MD5, which DownloadMD5ForFile
					// reads back later.
					string downloadPath = _chunkHelper.AddFile(file.File, id.CacheFile);

					//Add md5-file for download results
					using (Stream md5 = _chunkHelper.AddInfoFile(id.CacheFile))
						NorneniaArchiveAccess.WriteSerialized(file.Md5, md5);
				}
			}
		}


		// Es werden WebDocument und Vorlage-DescValues verwendet um einen Prototype zu
		// holen
		private IDocument GetNewDocument(string archive, string archiveUnit)
		{
			// Resolves the archive and unit names to their short ids and asks for an empty
			// document template for them. The connection is anonymous, so StoreDocument and
			// GetDocumentPropertyNames get the template independently of the user's connection.
			INorneniaArchive con = GetWorkFlowCon();
			short archiveID;
			short archiveUnitID;
			con.GetArchiveAndUnitID(archive, archiveUnit, out archiveID, out archiveUnitID);
			return con.DocTemplate(archiveID, archiveUnitID);
		}

		private IList<DescValue> GetDescValues(List<NameValue> inProps)
		{
			// Copies each name/value pair into a DescValue in the same order; an empty input gives
			// an empty list.
			var propsList = new List<DescValue>(inProps.Count);
			foreach (NameValue prop in inProps)
			{
				propsList.Add(new DescValue(prop.Name, prop.Value));
			}
			return propsList;
		}

		/// <summary>
		/// Anonymous server connection, used where no user is given: for templates, archive file
		/// fetches, archive listings and IsFileAllowed. A failure here is already a SoapException,
		/// which callers that catch Exception wrap once more.
		/// </summary>
		private static INorneniaArchive GetWorkFlowCon()
		{
			try
			{
				return ((NorneniaArchiveAccess) NorneniaArchiveAccessInt.Single).ConnectForServerAnonymous();
			}
			catch (Exception ex)
			{
				throw BuildSoapException("GetWorkFlowCon-Exception", ex);
			}
		}


		/// <summary>
		/// Connects as the named user with no machine name.
		/// </summary>
		private static INorneniaArchive GetWorkFlowCon(string userName)
		{
			return GetWorkFlowCon(userName, null);
		}
		/// <summary>
		/// Connects as the named user from the given machine; errors surface as SoapException, as
		/// in the anonymous overload.
		/// </summary>
		private static INorneniaArchive GetWorkFlowCon(string userName, string userMachine)
		{
			try
			{
				return ((NorneniaArchiveAccess) NorneniaArchiveAccessInt.Single).Connect(userName, userMachine);
			}
			catch (Exception ex)
			{
				throw BuildSoapException("GetWorkFlowCon-Exception", ex);
			}
		}
		/// <summary>
		/// Overload taking a PAUser; it passes 0 as the third argument to Connect.
		/// </summary>
		private static INorneniaArchive GetWorkFlowCon(PAUser userName, string userMachine)
		{
			try
			{
				return ((NorneniaArchiveAccess)NorneniaArchiveAccessInt.Single).Connect(userName, userMachine, 0);
			}
			catch (Exception ex)
			{
				throw BuildSoapException("GetWorkFlowCon-Exception", ex);
			}
		}


		private void SetFileFromWebFile(WsFile wsFile, INorneniaFileInfo info)
		{
			// Only upload-flagged files carry new bytes. Any other flag is rejected with
			// ArgumentOutOfRangeException, which the calling public method's catch turns into a
			// SoapException.
			if (wsFile.Action != WsFile.ActionFlag.upload)
			{
				throw new ArgumentOutOfRangeException("WsFile hat falsches Action-Flag!");
			}

			// wird verwendet um MD5-Check auszulösen
			long fileSize;
			Stream stream;
			// Inline files bring their bytes inside the request and are wrapped in a MemoryStream.
			// Otherwise the bytes were uploaded beforehand in chunks and are read from the cache
			// file named by the WsFile's cookie, with the size taken from the WsFile rather than
			// the stream.
			if (wsFile.FileDataType == WsFile.DataTypeFlag.inline)
			{
				stream = new MemoryStream(wsFile.InlineBytes);
				fileSize = wsFile.InlineBytes.Length;
			}
			else
			{
				// get filestream from cachefile; keep in mind, it may be deleted after next call if called without "keepWholeFile" flag 
				stream = _chunkHelper.GetFileStream(wsFile.ExternalId.ExternalId.CacheFile, true);
				fileSize = wsFile.ExternalId.Size;
			}

			// The name is FileName and FileExtension joined exactly as given, with no separator
			// added; for example "report" and ".pdf" give "report.pdf". The client's checksum goes
			// along with the stream and size.
			info.SetClientFile(stream, wsFile.FileName + wsFile.FileExtension, fileSize, wsFile.CheckSum);
		}
		private static List<NameValue> BuildNameValueList(IDictionary<string, IDescValue> dic)
		{
			// A null dictionary yields an empty list rather than null, so descriptions built here
			// are never null; the order follows the dictionary's enumeration of values.
			if (dic != null)
			{
				List<NameValue> final = new List<NameValue>(dic.Count);
				foreach (IDescValue value in dic.Values)
				{
					final.Add(new NameValue(value.Name, value.Value));
				}
				return final;
			}
			else
			{
				return new List<NameValue>();
			}
		}


		/// <summary>
		/// Maps an archive document to its web form. Nullable creator and last-modifier ids become
		/// 0 through GetValueOrDefault when absent, and contents carry download cookies instead of
		/// file bytes.
		/// </summary>
		internal static WsDocument BuildWsDocument(IDocument inDoc)
		{
			return new WsDocument()
			{
				Desc = BuildNameValueList(inDoc.UserProps),
				Version = inDoc.Version,
				Contents = BuildWsContent(inDoc.Contents),
				Eid = inDoc.Eid,
				CheckOutStatus = inDoc.CheckOutStatus,
				CheckOutMachine = inDoc.CheckOutMachine,
				CheckOutUser = inDoc.CheckOutUser,

				LastModifiedUser = inDoc.LastModifiedUser,
				LastModifiedId = inDoc.LastModifiedId.GetValueOrDefault(),
				LastModifiedDate = inDoc.LastModifiedDate,

				Creator = inDoc.Creator,
				CreatorId = inDoc.DocCreatorId.GetValueOrDefault(),
				CreationDate = inDoc.CreationDate,

				IsShelvedVersion = inDoc.IsShelvedVersion
			};
		}
		private static List<WsContent> BuildWsContent(IList<IContent> inContents)
		{
			// Builds one WsContent per content, in the same order; each content's file and
			// extension files become WsFile entries with their own fresh download cookie.
			List<WsContent> final = new List<WsContent>(inContents.Count);
			foreach (IContent content in inContents)
			{
				WsContent webContent = new WsContent();
				webContent.Conid = content.ConId;
				webContent.Desc = BuildNameValueList(content.UserProps);
				webContent.File = BuildWsFile(content.File);
				webContent.Exts = BuildWsExtensions(content.Extensions);

				webContent.LastModifiedUser = content.LastModifiedUser;
				webContent.LastModifiedId = content.LastModifiedId.GetValueOrDefault();
				webContent.LastModifiedDate = content.LastModifiedDate;

				webContent.Creator = content.Creator;
				webContent.CreatorId = content.CreatorId.GetValueOrDefault();
				webContent.CreationDate = content.CreationDate;

				webContent.ContentType = content.ContentType;

				final.Add(webContent);
			}
			return final;
		}
		private static List<WsExtension> BuildWsExtensions(IList<IExtension> exts)
		{
			// Maps each extension's id, type and file; as with contents, each file receives a new
			// download cookie.
			List<WsExtension> final = new List<WsExtension>(exts.Count);
			foreach (IExtension ext in exts)
			{
				WsExtension webExt = new WsExtension();
				webExt.ExtId = ext.ExtId;
				webExt.ExType = ext.ExType;
				webExt.File = BuildWsFile(ext.File);
				final.Add(webExt);
			}
			return final;
		}

		private static WsFile BuildWsFile(INorneniaFileInfo clientFile)
		{
			// Every outgoing file is flagged download and gets a cookie that pairs a newly
			// generated cache id with the archive file id. When the client later calls
			// DownloadChunk with that cookie, ArchFileToCache uses the archive file id to fill the
			// cache.
			return new WsFile()
			{
				ExternalId = new WsFile.WsFileInfo(clientFile.Size, new ChunkingCookie(ChunkingHelper.GenerateID(), clientFile.Id)),
				Action = WsFile.ActionFlag.download,
				FullFileName = clientFile.Name
			};
		}
		private void SetProperties(List<NameValue> userProps, IDictionary<string, IDescValue> docProps, IContent contForColdForm)
		{
			// Copies client values onto existing properties only: names not already present in
			// docProps are skipped silently, so a client cannot add new properties this way. A
			// null list leaves everything unchanged.
			if (userProps != null)
			{
				foreach (NameValue prop in userProps)
				{
					// check for coldform
					if (contForColdForm != null)
					{
						// When a content is given, the reserved name "__cold_form_code_s__"
						// (compared case-insensitively) is not treated as a property but sets the
						// content's ColdformFile from the value converted to int. A non-numeric
						// value makes Convert.ToInt32 throw a FormatException. Document-level
						// calls pass null, so there the name is handled like any other.
						if (string.Compare(prop.Name, "__cold_form_code_s__", true) == 0)
						{
							contForColdForm.ColdformFile = Convert.ToInt32(prop.Value);
							continue;
						}
					}

					if (docProps.ContainsKey(prop.Name))
					{
						docProps[prop.Name].Value = prop.Value;
					}
				}
			}
		}




		private void SetContentFromWeb(WsContent webContent, IDocument doc, INorneniaArchive con)
		{
			//  Typ
			if (!string.IsNullOrEmpty(webContent.Conid))
			{
				// vorhandene Content-Elemente
				IContent cont = doc.GetContentByID(webContent.Conid);

                // Rename the file only if the name differs
                if (!cont.File.Name.Equals(webContent.File.FullFileName))
                {
                    cont.File.ChangeClientFileName(webContent.File.FullFileName);
                }

                // Handles metadata only, for content that already has an id: the file is renamed
                // only when the client's name differs, then properties and extensions are updated.
                // Content without an id is ignored on this path.
                SetProperties(webContent.Desc, cont.UserProps, cont);

                // A null extension list leaves the extensions untouched.
                if (webContent.Exts != null)
                {
                    foreach (WsExtension webExt in webContent.Exts)
                    {
                        SetExtensionFromWeb(webExt, cont, doc, con);
                    }
                }

			}
		}
		private void SetContentFromWeb(WsContent webContent, IDocument doc, short archive, short unit, INorneniaArchive con)
		{
			WsFile.ActionFlag action = webContent.File.Action;
			// Dispatches on the content file's action flag. The none and download flags only
			// update metadata through the three-argument overload, and delete removes the content
			// by id. Upload creates content from a template or reuses existing content, then sets
			// properties, extensions and the new file bytes. With no default case, any other flag
			// value has no effect.
			switch (action)
			{
				case WsFile.ActionFlag.none:
					//nothing to do for existing file
					Logger.DebugFormat("***{0} No action needed for File Content ({1}) ***", doc.Eid, webContent.Conid);
					SetContentFromWeb(webContent, doc, con);
					break;
				case WsFile.ActionFlag.download:
					//No fileup/download-handling in WebService, skip
					Logger.DebugFormat("***{0} No action performed for File Content ({1}) ***", doc.Eid, webContent.Conid);
					SetContentFromWeb(webContent, doc, con);
					break;
				case WsFile.ActionFlag.delete:
					Logger.DebugFormat("***{0} Deleting File Content ({1}) ***", doc.Eid, webContent.Conid);
					doc.DeleteContentByID(webContent.Conid);
					break;
				case WsFile.ActionFlag.upload:
					bool isNew = false;
					IContent cont = null;
					if (string.IsNullOrEmpty(webContent.Conid))
					{
						//new file
						Logger.DebugFormat("***{0} New File Content ({1}.{2}) ***", doc.Eid, webContent.File.FileName, webContent.File.FileExtension);
						// New content comes from the archive/unit template and joins the document
						// only after its file has been set, at the end of this case.
						cont = con.ConTemplate(archive, unit);
						isNew = true;
					}
					else
					{
						//existing file
						Logger.DebugFormat("***{0} Existing File Content ({1}.{2}) ***", doc.Eid, webContent.File.FileName, webContent.File.FileExtension);
						cont = doc.GetContentByID(webContent.Conid);
					}

					// Properties and extensions are set before the file; for new content,
					// extensions are attached before the content joins the document.
					SetProperties(webContent.Desc, cont.UserProps, cont);

					if (webContent.Exts != null)
					{
						foreach (WsExtension webExt in webContent.Exts)
						{
							SetExtensionFromWeb(webExt, cont, doc, con);
						}
					}

					SetFileFromWebFile(webContent.File, cont.File);
					// The content type is copied only on upload; the none and download paths leave
					// it unchanged.
					cont.ContentType = webContent.ContentType;

					if (isNew)
					{
						//add new content to document
						doc.Contents.Add(cont);
					}
					break;
			}
		}

		private void SetExtensionFromWeb(WsExtension webExt, IContent cont, IDocument doc, INorneniaArchive con)
		{
			WsFile.ActionFlag action = webExt.File.Action;
			// Same flag dispatch for extensions: none and download only log, delete removes by id,
			// and upload sets the file and type. Unlike new content, a new extension is added to
			// its content immediately, before its file is set.
			switch (action)
			{
				case WsFile.ActionFlag.none:
					//nothing to do for existing file
					Logger.DebugFormat("***{0} No action needed for Extension ({1}) ***", doc.Eid, webExt.ExtId);
					break;
				case WsFile.ActionFlag.download:
					//No fileup/download-handling in WebService, skip
					Logger.DebugFormat("***{0} No action performed for Extension ({1}) ***", doc.Eid, webExt.ExtId);
					break;
				case WsFile.ActionFlag.delete:
					Logger.DebugFormat("***{0} Deleting Extension ({1}) ***", doc.Eid, webExt.ExtId);
					cont.DeleteExtByID(webExt.ExtId);
					break;
				case WsFile.ActionFlag.upload:
					IExtension ext = null;
					if (string.IsNullOrEmpty(webExt.ExtId))
					{
						//new extension
						Logger.DebugFormat("***{0} New Extension ({1}.{2}) ***", doc.Eid, webExt.File.FileName, webExt.File.FileExtension);
						ext = con.ExtTemplate();
						cont.Extensions.Add(ext);
					}
					else
					{
						//existing extension
						Logger.DebugFormat("***{0} Existing Extension ({1}.{2}) ***", doc.Eid, webExt.File.FileName, webExt.File.FileExtension);
						ext = cont.GetExtByID(webExt.ExtId);
					}

					// ExType is set after the file; for an existing extension, the client's type
					// overwrites the stored one.
					SetFileFromWebFile(webExt.File, ext.File);
					ext.ExType = webExt.ExType;
					break;
				default:
					break;
			}
		}

		#endregion

		/// <summary>
		/// Build a soap exception (with custom fault-code set (detail non-printing)).
		/// Use this method from here on!
		/// </summary>
		public static SoapException BuildSoapException(Exception ex)
		{
			// Builds the standard SOAP detail element in its own XmlDocument and fills it with the
			// exception chain. The fault is a client fault whose actor is the absolute URI of the
			// current request, so the code needs HttpContext.Current and must run within an HTTP
			// request.
			var xmlNode = new XmlDocument().CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
			AppendExceptionXmlNode(xmlNode, ex);
			return new SoapException(ex.Message, SoapException.ClientFaultCode, HttpContext.Current.Request.Url.AbsoluteUri, xmlNode);
		}

		/// <summary>
		/// Build a soap exception (with custom fault-code set (detail non-printing)).
		/// Use this method from here on!
		/// </summary>
		public static SoapException BuildSoapException(string message)
		{
			// Variant for a plain message: the detail holds only a message element, with no stack
			// trace, source or type.
			var xmlNode = new XmlDocument().CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
			AppendSubNode(xmlNode, CaptionRessources.CaptionIdSoapExceptionMessage, message);
			return new SoapException(message, SoapException.ClientFaultCode, HttpContext.Current.Request.Url.AbsoluteUri, xmlNode);
		}

		/// <summary>
		/// Creates an element named newNodeName in the CaptionRessources.CurrentDomain namespace,
		/// gives it newNodeText as its text and appends it to parent. The parent must belong to a
		/// document, since the new nodes are created from its OwnerDocument.
		/// </summary>
		private static void AppendSubNode(XmlNode parent, string newNodeName, string newNodeText)
		{
			// create a new element node
			XmlNode subNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, newNodeName, CaptionRessources.CurrentDomain);

			// add the node inner text
			XmlText text = parent.OwnerDocument.CreateTextNode(newNodeText);
			XmlNode newNode = subNode.AppendChild(text);

			XmlNode insertedNode = parent.AppendChild(subNode);

		}

		private static void AppendExceptionXmlNode(XmlNode parent, Exception ex)
		{
			// Writes the message, stack trace, source and type as four sibling elements. An
			// exception with an InnerException gets one nested element holding the same four
			// fields for the inner one, and so on recursively down the chain.
			AppendSubNode(parent, CaptionRessources.CaptionIdSoapExceptionMessage, ex.Message);
			AppendSubNode(parent, CaptionRessources.CaptionIdSoapExceptionStacktrace, ex.StackTrace);
			AppendSubNode(parent, CaptionRessources.CaptionIdSoapExceptionSource, ex.Source);
			AppendSubNode(parent, CaptionRessources.CaptionIdSoapExceptionType, ex.GetType().ToString());

			if (ex.InnerException != null)
			{
				XmlNode newNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, CaptionRessources.CaptionIdSoapExceptionInnerException, CaptionRessources.CurrentDomain);
				XmlNode insertedNode = parent.AppendChild(newNode);
				AppendExceptionXmlNode(newNode, ex.InnerException);
			}
		}

		/// <summary>
		/// Log and build exception, return the result.
		/// </summary>
		private static SoapException BuildSoapException(string exceptionName, Exception ex)
		{
			// Logs the caption prefix joined with the exception name at error level, together with
			// the exception, then builds the fault. The chunk and listing methods use this because
			// they do no logging of their own.
			Logger.Error(CaptionRessources.CaptionIdErrorProcessingRequest + exceptionName, ex);

			return BuildSoapException(ex);
		}

		public WsDocument RetrieveVersion(string userName, string eid, int Version)
		{
			try
			{
				// The version is passed straight to Retrieve; the Retrieve method below calls this
				// with 0.
				return BuildWsDocument(GetWorkFlowCon(userName).Retrieve(new EID(eid), Version));
			}
			catch (Exception ex)
			{
				Logger.Error("Error retrieving document, EID: " + eid, ex);
				throw BuildSoapException(ex);
			}
		}

		public WsDocument Retrieve(string userName, string eid)
		{
			return RetrieveVersion(userName, eid, 0);
		}

		public WsDocument RetrieveByDesc(string userName, string archive, string archiveUnit, List<NameValue> descToSearch)
		{
			try
			{
				INorneniaArchive con = GetWorkFlowCon(userName);
				var descValues = new List<DescValue>();
				// Search values are handed over as a DescValue array in the client's order, and
				// the server call returns a single document.
				descValues.AddRange(GetDescValues(descToSearch));
				short archiveID;
				short archiveUnitID;
				con.GetArchiveAndUnitID(archive, archiveUnit, out archiveID, out archiveUnitID);
				return BuildWsDocument(con.RetrieveByDesc(archiveID, archiveUnitID, descValues.ToArray()));
			}
			catch (Exception ex)
			{
				StringBuilder desc = new StringBuilder();
				foreach (NameValue prop in descToSearch)
				{
					// The log line lists every search pair as "name=value; ".
					desc.AppendFormat("{0}={1}; ", prop.Name, prop.Value);
				}
				Logger.Error("Error retrieving document by description: " + desc.ToString(), ex);
				throw BuildSoapException(ex);
			}
		}

		public static SearchParam[] ConvertNameValue(IList<NameValue> docDesc)
		{
			SearchParam[] result = new SearchParam[docDesc.Count];
			for (int i = 0; i < result.Length; i++)
			{
				// Turns each pair into an Equal SearchParam in the same order, passing false as
				// the second argument in every case. For example, one pair with Name "No" and
				// Value "42" becomes SearchParam("No", false, Equal, "42").
				result[i] = new SearchParam(docDesc[i].Name, false, SearchOperator.Equal, docDesc[i].Value);
			}
			return result;
		}

		public List<WsDocument> SearchByDesc(string userName, string archive, string archiveUnit, SearchParam[] descToSearch, int maxDoc, out bool moreData)
		{
			// Search with no id filter: passes null for the allowed ids.
			return SearchByDescWithEIDs(userName, archive, archiveUnit, descToSearch, null, maxDoc, out moreData);
		}

		public IList<EID> SearchEidsByDesc(string userName, string archive, string archiveUnit, SearchParam[] descToSearch, int maxDoc, out bool moreData)
		{
			try
			{
				INorneniaArchive con = GetWorkFlowCon(userName);
				short archiveID;
				short archiveUnitID;
				con.GetArchiveAndUnitID(archive, archiveUnit, out archiveID, out archiveUnitID);
				// Same lookup as SearchByDescWithDocIDs, but returns the server's EID list without
				// building documents.
				return con.SearchEids(archiveID, archiveUnitID, descToSearch, maxDoc, out moreData);
			}
			catch (Exception ex)
			{
				StringBuilder desc = new StringBuilder();
				foreach (SearchParam param in descToSearch)
				{
					// The parameters are concatenated with no separator for the log.
					desc.Append(param.ToString());
				}
				Logger.Error("Error searching document ids by description: " + desc.ToString(), ex);
				throw BuildSoapException(ex);
			}
		}

		public List<WsDocument> SearchByDescWithEIDs(string userName, string archive, string archiveUnit, SearchParam[] descToSearch, IList<string> allowedEids, int maxDoc, out bool moreData)
		{
			List<string> allowedDocIds = null;
			// Converts each EID string to its document id with EID.DocIdFromEID. A null list stays
			// null rather than becoming empty, so null and empty remain distinct when passed on.
			if (allowedEids != null)
			{
				allowedDocIds = new List<string>(allowedEids.Count);
				foreach (string eid in allowedEids)
				{
					allowedDocIds.Add(EID.DocIdFromEID(eid));
				}
			}
			return SearchByDescWithDocIDs(userName, archive, archiveUnit, descToSearch, allowedDocIds, maxDoc, out moreData);
		}

		public List<WsDocument> SearchByDescWithDocIDs(string userName, string archive, string archiveUnit, SearchParam[] descToSearch, List<string> allowedDocIds, int maxDoc, out bool moreData)
		{
			try
			{
				INorneniaArchive con = GetWorkFlowCon(userName);
				short archiveID;
				short archiveUnitID;
				con.GetArchiveAndUnitID(archive, archiveUnit, out archiveID, out archiveUnitID);
				// All filters go to SearchDocumentsAll in one call; each returned document is then
				// mapped with BuildWsDocument, which gives every file a download cookie.
				IList<IDocument> docs = con.SearchDocumentsAll(archiveID, archiveUnitID, descToSearch, allowedDocIds, maxDoc, out moreData);
				List<WsDocument> result = new List<WsDocument>();
				foreach (IDocument doc in docs)
				{
					result.Add(BuildWsDocument(doc));
				}
				return result;
			}
			catch (Exception ex)
			{
				StringBuilder desc = new StringBuilder();
				foreach (SearchParam param in descToSearch)
				{
					desc.Append(param.ToString());
				}
				Logger.Error("Error searching documents by description: " + desc.ToString(), ex);
				throw BuildSoapException(ex);
			}
		}

		public EID CopyDocument(string userName, string userMachine, EID eidToCopy, short newArchive, short newUnit)
		{
			try
			{
				// Zero means keep the source's value. For example, copying an EID in archive 3,
				// unit 7 with newArchive 0 and newUnit 5 targets archive 3, unit 5.
				if (newArchive == 0)
				{
					newArchive = eidToCopy.Archive;
				}
				if (newUnit == 0)
				{
					newUnit = eidToCopy.ArchiveUnit;
				}
				return GetWorkFlowCon(userName, userMachine).CopyDocument(eidToCopy, newArchive, newUnit);
			}
			catch (Exception ex)
			{
				// This log call passes only ex.Message, not the exception itself.
				Logger.Error(string.Format("Error copying document (user: {0}, machine: {1}, EID: {2}): {3}", userName, userMachine, eidToCopy, ex.Message));
				throw BuildSoapException(ex);
			}
		}

		public EID CreateWsDocument(string userName, string archive, string archiveUnit, WsDocument webDoc)
		{
			try
			{
				return StoreWsDocument(userName, archive, archiveUnit, webDoc, false);
			}
			catch (Exception ex)
			{
				Logger.Error("Error creating document: " + webDoc.ToString(), ex);
				throw BuildSoapException(ex);
			}
		}

		public EID ShelveWsDocument(string userName, string archive, string archiveUnit, WsDocument webDoc)
		{
			try
			{
				return StoreWsDocument(userName, archive, archiveUnit, webDoc, true);
			}
			catch (Exception ex)
			{
				Logger.Error("Error shelving document: " + webDoc.ToString(), ex);
				throw BuildSoapException(ex);
			}
		}

		private EID StoreWsDocument(string userName, string archive, string archiveUnit, WsDocument webDoc, bool shelve)
		{
			INorneniaArchive con = GetWorkFlowCon(userName);
			IDocument doc = null;
			short archiveID;
			short archiveUnitID;
			con.GetArchiveAndUnitID(archive, archiveUnit, out archiveID, out archiveUnitID);
			// A WsDocument with no EID, or with an empty DocID, is treated as new and starts from
			// the template. Otherwise the stored document is retrieved and changed in place, so
			// one path serves both creation and update.
			if (webDoc.Eid == null || string.IsNullOrEmpty(webDoc.Eid.DocID))
			{
				doc = con.DocTemplate(archiveID, archiveUnitID);
			}
			else
			{
				doc = con.Retrieve(webDoc.Eid);
			}

			// Document-level properties are set with no content, so the cold-form name gets no
			// special handling here.
			SetProperties(webDoc.Desc, doc.UserProps, null);
			// Contents are processed in the client's order, using the ids resolved above; Contents
			// must not be null.
			foreach (WsContent webContent in webDoc.Contents)
			{
				SetContentFromWeb(webContent, doc, archiveID, archiveUnitID, con);
			}

			// Shelve and Archive both return an EID, which is passed back to the client.
			if (shelve)
			{
				return con.Shelve(doc);
			}
			return con.Archive(doc);
		}

		private static string JoinToString<T>(string separator, List<T> items)
		{
			// The builder is created lazily, so an empty list returns string.Empty. For example,
			// items A, B, C with ", " give "A, B, C". It is used only for log text.
			StringBuilder result = null;
			foreach (T item in items)
			{
				if (result == null)
				{
					result = new StringBuilder();
				}
				else
				{
					result.Append(separator);
				}
				result.Append(item.ToString());
			}
			if (result == null)
			{
				return string.Empty;
			}
			return result.ToString();
		}

		public EID CreateDocument(string userName, List<NameValue> propColl, List<WsContent> contColl, string archive, string archiveUnit)
		{
			try
			{
				return StoreDocument(userName, propColl, contColl, archive, archiveUnit, false);
			}
			catch (Exception ex)
			{
				// Null lists are logged as "<null>" so the log call itself does not fail on them.
				string props = propColl == null ? "<null>" : JoinToString<NameValue>(", ", propColl);
				string contents = contColl != null ? JoinToString<WsContent>(", ", contColl) : "<null>";
				Logger.Error("Error creating document (properties: " + props + ", contents: " + contents + ", archive: " + archive + ", archive unit: " + archiveUnit + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public EID ShelveDocument(string userName, List<NameValue> propColl, List<WsContent> contColl, string archive, string archiveUnit)
		{
			try
			{
				return StoreDocument(userName, propColl, contColl, archive, archiveUnit, true);
			}
			catch (Exception ex)
			{
				string props = propColl == null ? "<null>" : JoinToString<NameValue>(", ", propColl);
				string contents = contColl != null ? JoinToString<WsContent>(", ", contColl) : "<null>";
				Logger.Error("Error shelving document (properties: " + props + ", contents: " + contents + ", archive: " + archive + ", archive unit: " + archiveUnit + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		private EID StoreDocument(string userName, List<NameValue> propColl, List<WsContent> contColl, string archive, string archiveUnit, bool shelve)
		{
			INorneniaArchive con = GetWorkFlowCon(userName);
			// The template comes from an anonymous connection, while the store uses the user's
			// connection. Unlike StoreWsDocument, this always creates a new document, and new
			// contents use the template's own Archive and ArchiveUnit.
			IDocument doc = GetNewDocument(archive, archiveUnit);
			if (propColl != null)
			{
				SetProperties(propColl, doc.UserProps, null);
			}
			// contColl must not be null here, while propColl may be.
			foreach (WsContent webContent in contColl)
			{
				SetContentFromWeb(webContent, doc, doc.Archive, doc.ArchiveUnit, con);
			}

			if (shelve)
			{
				return con.Shelve(doc);
			}
			return con.Archive(doc);
		}

		public void DeleteDocument(string userName, string strEid)
		{
			try
			{
				INorneniaArchive con = GetWorkFlowCon(userName);
				EID eid = new EID(strEid);
				// Checks the document out before Delete. A missing document surfaces as
				// DocumentNotFoundException and is logged with its own message, yet both catches
				// produce the same kind of fault.
				con.CheckOut(eid, true);
				con.Delete(eid);
			}
			catch (DocumentNotFoundException ex)
			{
				Logger.Error("Error deleting document, document not found (EID: " + strEid + ")", ex);
				throw BuildSoapException(ex);
			}
			catch (Exception ex)
			{
				Logger.Error("Error deleting document (EID: " + strEid + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public int UpdateDocument(string userName, string eid, List<NameValue> propColl, List<WsContent> contentColl)
		{
			try
			{
				INorneniaArchive con = GetWorkFlowCon(userName);
				EID docEid = new EID(eid);
				IDocument doc = con.Retrieve(docEid);
				// Edits happen inside an AutoCheckOut scope around the retrieved document; the
				// scope is disposed when the block ends, whether archiving succeeded or threw.
				using (new AutoCheckOut(docEid, doc, con))
				{
					// propColl may be null here (AddContents passes null), in which case
					// SetProperties changes nothing.
					SetProperties(propColl, doc.UserProps, null);
					if (contentColl != null)
					{
						foreach (WsContent webContent in contentColl)
						{
							SetContentFromWeb(webContent, doc, doc.Archive, doc.ArchiveUnit, con);
						}
					}

					// A shelved version is stored as shelved again and any other version is
					// archived, so an update keeps that state.
					if (doc.IsShelvedVersion)
					{
						con.Shelve(doc);
					}
					else
					{
						con.Archive(doc);
					}
				}
				// The version is read afresh through another connection after the scope has ended,
				// rather than taken from the Archive or Shelve result.
				return GetCurrentDocVersion(userName, eid);
			}
			catch (DocumentNotFoundException ex)
			{
				Logger.Error("Error updating document, document not found (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
			catch (Exception ex)
			{
				Logger.Error("Error updating document (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public int AddContents(string userName, string eid, List<WsContent> contColl)
		{
			// Checks every content before anything is changed: each must be flagged upload, or the
			// call fails with an unlogged SoapException and nothing is stored. Contents without
			// ids become new contents via UpdateDocument, and an upload with an id replaces that
			// content's file.
			foreach (WsContent webContent in contColl)
			{
				if (webContent.File.Action != WsFile.ActionFlag.upload)
				{
					throw BuildSoapException(new ArgumentException(string.Format("Invalid file action for new content: {0}", webContent.File.Action.ToString())));
				}
			}
			return UpdateDocument(userName, eid, null, contColl);
		}

		public int DeleteContents(string userName, string eid, List<string> conids)
		{
			try
			{
				// Deletes all the given content ids in a single server call, then reports the
				// resulting version.
				GetWorkFlowCon(userName).DelContent(new EID(eid), conids.ToArray());
				return GetCurrentDocVersion(userName, eid);
			}
			catch (DocumentNotFoundException ex)
			{
				Logger.Error("Error deleting contents, document not found (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
			catch (Exception ex)
			{
				Logger.Error("Error deleting contents (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public int OrderContent(string userName, string strEid, int oldIndex, int newIndex)
		{
			try
			{
				// The indices are passed unchanged to MoveContent; the new version is read
				// afterwards through another connection.
				GetWorkFlowCon(userName).MoveContent(new EID(strEid), oldIndex, newIndex);
				return GetCurrentDocVersion(userName, strEid);
			}
			catch (Exception ex)
			{
				Logger.Error("Error moving content (EID: " + strEid + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public int GetCurrentDocVersion(string userName, string eid)
		{
			try
			{
				// The update methods use this to report the version after a change; a missing
				// document is logged with its own message.
				return GetWorkFlowCon(userName).GetCurrentVersion(new EID(eid));
			}
			catch (DocumentNotFoundException ex)
			{
				Logger.Error("Error reading current version, document not found (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
			catch (Exception ex)
			{
				Logger.Error("Error reading current version (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public List<string> GetDocumentPropertyNames(string archive, string archiveUnit)
		{
			try
			{
				// Property names come from an empty template for the archive and unit, so they
				// reflect what the unit defines rather than any document's values; the order
				// follows the dictionary's keys.
				IDocument doc = GetNewDocument(archive, archiveUnit);
				List<string> names = new List<string>();
				names.AddRange(doc.UserProps.Keys);
				return names;
			}
			catch (Exception ex)
			{
				Logger.Error(string.Format("Error reading property names (archive: {0}, archive unit: {1})", archive, archiveUnit), ex);
				throw BuildSoapException(ex);
			}
		}

		public void CheckOut(string userName, string eid)
		{
			try
			{
				// Passes true as the second CheckOut argument, as DeleteDocument does.
				GetWorkFlowCon(userName).CheckOut(new EID(eid), true);
			}
			catch (Exception ex)
			{
				Logger.Error("Error processing document (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public void CheckIn(string userName, string eid)
		{
			try
			{
				// Checks the document back in as the given user. CheckOut, CheckIn and UndoShelve
				// log the same text, so the EID is the only detail that tells them apart.
				GetWorkFlowCon(userName).CheckIn(new EID(eid));
			}
			catch (Exception ex)
			{
				Logger.Error("Error processing document (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public void UndoShelve(string userName, string eid)
		{
			try
			{
				// Undoes the shelved state as the given user.
				GetWorkFlowCon(userName).UndoShelve(new EID(eid));
			}
			catch (Exception ex)
			{
				Logger.Error("Error processing document (EID: " + eid + ")", ex);
				throw BuildSoapException(ex);
			}
		}

		public bool IsFileAllowed(short archive, short unit, string fileName, long fileSize)
		{
			try
			{
				// Asks the server through an anonymous connection whether a file name and size are
				// allowed for the archive and unit, without sending any bytes.
				return GetWorkFlowCon().IsFileAllowed(archive, unit, fileName, fileSize);
			}
			catch (Exception ex)
			{
				Logger.Error(string.Format("Error checking file (name: {0}, size: {1}): {2}", fileName, fileSize, ex.Message));
				throw BuildSoapException(ex);
			}
		}

		public List<string> ListArchives()
		{
			try
			{
				// Returns only the archive names, in the order the server lists them, using an
				// anonymous connection.
				IList<ArchiveInfo> archives = GetWorkFlowCon().ListArchives();
				List<string> names = new List<string>(archives.Count);
				for (int i = 0; i < archives.Count; i++)
				{
					names.Add(archives[i].Name);
				}
				return names;
			}
			catch (Exception ex)
			{
				throw BuildSoapException("ListArchives-Exception", ex);
			}
		}

		public List<string> ListArchiveUnits(string archive)
		{
			try
			{
				INorneniaArchive con = GetWorkFlowCon();
				// Resolves the archive name to its id first, then lists that archive's units by
				// name; the archive name is added to the exception name that gets logged.
				IList<ArchiveInfo.UnitInfo> units = con.ListArchivesUnit(con.GetArchiveID(archive));
				List<string> names = new List<string>(units.Count);
				for (int i = 0; i < units.Count; i++)
				{
					names.Add(units[i].Name);
				}
				return names;
			}
			catch (Exception ex)
			{
				throw BuildSoapException("ListArchiveUnits-Exception (" + archive + ")", ex);
			}
		}

#endregion
	}
}
