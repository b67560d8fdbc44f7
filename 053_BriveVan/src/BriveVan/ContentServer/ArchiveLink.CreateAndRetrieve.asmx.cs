/*
 * Stores and looks up content for documents identified by an SAP document id. The POST path takes
 * a multipart body with one or more components, and the PUT path takes a single component from the
 * request body. Exec_CreateOrUpdateSingleContent gets a document from DocumentForCreateOrUpdate.
 * For a create this is a fresh template; for an update it is retrieved and checked out. It then
 * attaches contents tagged with CONSAPCOMPID, type and version, and SetSapValsAndArchive stamps
 * the SAP properties and archives the document. The retrieval helpers resolve the docId either as
 * an EID string or through the SAPDOCID property, and give unnamed contents "dataN" component ids.
 */
using cyroRel.Archive;
using log4net;
using log4net.Config;
using Nornenia.Archive;
using static Nornenia.DB.DBAccess;
using BriveVan.ContentServer.ILM;
using BriveVan.ContentServer.WorkAround;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mime;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using Archive = Nornenia.Archive;
using ContentType = System.Net.Mime.ContentType;

namespace BriveVan.ContentServer
{
	public partial class ArchiveLink : IHttpHandler
	{
		// -------------------------------------------------------------------------------------------------------
		// Private methodes

		// -- CheckIn  -- //

		private void Exec_CreateOrUpdateSingleContent(HttpContext context, bool update)
		{
			// Every archive step below writes one line "eid => contentCount" to this response, so
			// a multipart request can produce several lines.
			HttpRequest req = context.Request;
			HttpResponse resp = context.Response;

			// The repository and archive connection are set up before the verb is checked, so
			// every request pays this cost, even an unsupported one.
			Repository rep = GetFullRepositoryInfo(req);
			INorneniaArchive paa = Connect();

			// These stay null unless the POST or PUT branch runs; the null sapDocId is what later
			// rejects any other verb.
			string sapDocId = null;
			string sapProtection = null;
			SapAlVersion sapAlVersion = null;

			Nornenia.Archive.IDocument doc = null;
			DocumentForCreateOrUpdateInfo docInfo = null;
			Nornenia.Archive.EID eid;

			// POST carries a multipart body in which each part is one component named by its
			// X-compId header.
			if ("POST".Equals(req.RequestType, StringComparison.InvariantCultureIgnoreCase))
			{
				// -- Get the necessary parameters -- //
				sapDocId = GetQueryString(req, "docId", true);
				// A missing docProt falls back to Settings.defaultDocProtection.
				sapProtection = GetQueryString(req, "docProt", Settings.defaultDocProtection);
				sapAlVersion = GetQueryAlVers(context.Request, false);
				// For a create this is an empty template with docInfo.NeedCheckIn false; for an
				// update it is the stored document, checked out if needed.
				doc = DocumentForCreateOrUpdate(update, rep, paa, sapDocId, out docInfo);

				// check the signature
				CheckUrlSignature(req,
					update ? AccessMode.CheckOut : AccessMode.CheckIn,
					doc,
					"contRep", "docId", "docProt", "accessMode", "authId", "expiration");

				// Get all the components from the request
				ContentType parsedContentType = CreateContentType(req.ContentType);
				// Parts are split using the boundary from the request's own content type, and
				// rep.TrimHeaderValues is passed along for header handling.
				List<HttpPostedFile> files = MultiPartHelper.LoadMultiPart(req, parsedContentType.Boundary, rep.TrimHeaderValues);
				foreach (HttpPostedFile file in files)
				{
					ContentType cType = CreateContentType(file.ContentType);
					string compId = GetHeaderString(file.Header, "X-compId", true);
					// The component id becomes the stored file name, with an extension added from
					// the part's media type when it has none.
					string fileName = CreateFileName(compId, cType);

					if (log.IsInfoEnabled)
					{
						log.InfoFormat("Create: Adding file: compId={0}, size={1}, type={2}", compId, file.ContentLength, file.ContentType);
					}

					// This is set only when an update replaces a content inside the document that
					// the compId lookup found; that document is then archived inside the loop.
					bool toArchive = false;
					Nornenia.Archive.IContent cont;
					if (update)
					{
						// first try to get an existing document
						Nornenia.Archive.IDocument existingDoc = RetrieveDocumentCompId(paa, rep, sapDocId, compId, false);
						if (existingDoc != null)
						{
							// on multipart requests an existing content must not be overwritten
							doc = existingDoc;
						}

						// This is an ordinal match on CONSAPCOMPID within the current document.
						cont = FindContentByCompId(doc, compId);
						if (cont == null)
						{
							// On a multipart request the first file creates a new document, then the
							// second content is created, if it exists
							if (doc.Contents.Count > 0)
							{
								Nornenia.Archive.EID archivedEid = SetSapValsAndArchive(paa, doc, docInfo, sapDocId, rep.Name, sapAlVersion, sapProtection, rep, update);
								resp.Output.WriteLine(archivedEid + " => " + doc.Contents.Count);

								// The docInfo of the new template replaces the old one, so the
								// final archive does not check in or relink the earlier document.
								doc = DocumentForCreateOrUpdate(false, rep, paa, sapDocId, out docInfo);
							}

							// The new content is built from the repository's archive and unit ids;
							// its properties and file are filled in after this branch.
							cont = paa.ConTemplate(rep.ArchId, rep.UnitId);
							doc.Contents.Add(cont);
						}
						else
						{
							// an already updated content won't be updated again
							if (doc == existingDoc)
							{
								// Only contents found in the document returned by the compId
								// lookup are archived right away; a match found in a carried-over
								// document waits for a later archive.
								toArchive = true;
							}
						}
					}
					else
					{
						// Create path. Example with parts data and data2: data goes into the empty
						// template. Then data2 finds one content present, so the template is
						// archived (writing "eid => 1"), a new template takes data2, and the
						// archive after the loop writes the second line.
						cont = paa.ConTemplate(rep.ArchId, rep.UnitId);
						// This throws a 500 SapException if the current document already has a
						// content with this compId.
						CheckIfContentExists(doc, compId);
						if (doc.Contents.Count > 0)
						{
							Nornenia.Archive.EID archivedEid = SetSapValsAndArchive(paa, doc, docInfo, sapDocId, rep.Name, sapAlVersion, sapProtection, rep, update);
							resp.Output.WriteLine(archivedEid + " => " + doc.Contents.Count);

							// create a new "check-in" template
							doc = DocumentForCreateOrUpdate(false, rep, paa, sapDocId, out docInfo);
						}

						doc.Contents.Add(cont);
					}

					// The hash is computed from the part stream and handed over together with that
					// same stream.
					Md5Value md5 = Md5Value.CreateMD5(file.InputStream);
					// CONSAPCOMPID is the key that FindContentByCompId, CheckIfContentExists and
					// the retrieval helpers match on.
					cont.UserProps["CONSAPCOMPID"].Value = compId;
					SetContentType(cont, cType);
					// The ArchiveLink version from the query is kept on each content as well as on
					// the document.
					cont.UserProps["CONSAPALVERSION"].Value = sapAlVersion.Version;
					cont.File.SetClientFile(file.InputStream, fileName, file.ContentLength, md5);

					if (toArchive)
					{
						Nornenia.Archive.EID archivedEid = SetSapValsAndArchive(paa, doc, docInfo, sapDocId, rep.Name, sapAlVersion, sapProtection, rep, update);
						resp.Output.WriteLine(archivedEid + " => " + doc.Contents.Count);
					}
				}

				// An update whose multipart body has no parts empties every document stored under
				// the docId and archives each one with zero contents.
				if (update && files.Count == 0)
				{
					// Hmm, no files in the multipart? Get rid of all the existing data then
					System.Collections.Generic.IList<Nornenia.Archive.IDocument> docs = RetrieveDocumentAll(paa, rep, sapDocId, false);
					foreach (Nornenia.Archive.IDocument d in docs)
					{
						// Each document is emptied and archived inside its own AutoCheckOut scope.
						using (new AutoCheckOut(d.Eid, d, paa))
						{
							// Removing from the end keeps the remaining indexes valid while the
							// list shrinks.
							for (int i = d.Contents.Count - 1; i >= 0; i--)
							{
								d.Contents.RemoveAt(i);
							}
							// Passing null docInfo skips both the ArchiveLink relink and the
							// forced check-in in SetSapValsAndArchive.
							Nornenia.Archive.EID archivedEid = SetSapValsAndArchive(paa, d, null, sapDocId, rep.Name, sapAlVersion, sapProtection, rep, update);
							resp.Output.WriteLine(archivedEid + " => " + d.Contents.Count);
						}
					}
				}
			}
			// PUT sends a single component as the raw body, and its compId comes from the query
			// string instead of a part header.
			if ("PUT".Equals(req.RequestType, StringComparison.InvariantCultureIgnoreCase))
			{
				// Get the necessary parameters
				sapDocId = GetQueryString(req, "docId", true);
				sapProtection = GetQueryString(req, "docProt", Settings.defaultDocProtection);
				sapAlVersion = GetQueryAlVers(context.Request, false);
				string compId = GetQueryString(req, "compId", true);
				// Passing compId makes an update prefer the stored document whose first content
				// carries this component id.
				doc = DocumentForCreateOrUpdate(update, rep, paa, sapDocId, out docInfo, compId);

				// check the signature
				CheckUrlSignature(req,
					update ? AccessMode.CheckOut : AccessMode.CheckIn,
					doc,
					"contRep", "docId", "compId", "docProt", "accessMode", "authId", "expiration");

				// Get the content info
				ContentType cType = CreateContentType(req.ContentType);
				string fileName = CreateFileName(compId, cType);
				// The hash is taken over the whole request body, which is then passed on as the
				// content's file stream.
				Md5Value md5 = Md5Value.CreateMD5(req.InputStream);

				// Locate the content or create one if updating
				Nornenia.Archive.IContent cont;
				if (update)
				{
					// Update: an existing component is replaced in place. A new one goes into the
					// same document only if that document is empty; otherwise the document is
					// archived first and a fresh template receives it.
					cont = FindContentByCompId(doc, compId);
					if (cont == null)
					{
						if (doc.Contents.Count > 0)
						{
							Nornenia.Archive.EID archivedEid = SetSapValsAndArchive(paa, doc, docInfo, sapDocId, rep.Name, sapAlVersion, sapProtection, rep, update);
							resp.Output.WriteLine(archivedEid + " => " + doc.Contents.Count);

							// create a new "check-in" template
							doc = DocumentForCreateOrUpdate(false, rep, paa, sapDocId, out docInfo, null);
						}

						cont = paa.ConTemplate(rep.ArchId, rep.UnitId);
						doc.Contents.Add(cont);
					}
				}
				else
				{
					// Create: a duplicate compId on the retrieved template raises a 500 before
					// anything is added.
					cont = paa.ConTemplate(rep.ArchId, rep.UnitId);
					CheckIfContentExists(doc, compId);

					// If the template already has contents, a new template takes this component,
					// so it is stored in a separate document.
					if (doc.ContentCount > 0)
					{
						// create a new "check-in" template
						doc = DocumentForCreateOrUpdate(false, rep, paa, sapDocId, out docInfo);
					}

					doc.Contents.Add(cont);
				}

				// Set the file
				cont.UserProps["CONSAPCOMPID"].Value = compId;
				SetContentType(cont, cType);
				cont.UserProps["CONSAPALVERSION"].Value = sapAlVersion.Version;
				// req.ContentLength is given as the file size together with the body stream.
				cont.File.SetClientFile(req.InputStream, fileName, req.ContentLength, md5);
			}

			// Archive
			if (string.IsNullOrEmpty(sapDocId))
			{
				// sapDocId is only assigned inside the POST and PUT branches, so any other verb
				// ends here with 400.
				throw new SapException(HttpStatusCode.BadRequest, "Neither 'POST' nor 'PUT' request!");
			}

			// -- Write back some information about the new entry -- //
			eid = SetSapValsAndArchive(paa, doc, docInfo, sapDocId, rep.Name, sapAlVersion, sapProtection, rep, update);
			resp.Output.WriteLine(eid + " => " + doc.Contents.Count);
			resp.ContentType = PlainText;
			// On success the reply is plain text with status 201.
			resp.StatusCode = (int) HttpStatusCode.Created;
		}

		/// <summary>
		/// Writes SAPDOCID, SAPREPOSITORY, SAPALVERSION and SAPPROTECTION onto the document,
		/// archives it, and returns the resulting EID. needCheckIn may be null; in that case the
		/// document is neither relinked nor force-checked-in.
		/// </summary>
		private Nornenia.Archive.EID SetSapValsAndArchive(Nornenia.Archive.INorneniaArchive paa, Nornenia.Archive.IDocument doc, DocumentForCreateOrUpdateInfo needCheckIn, string sapDocID,
			string sapRepository, SapAlVersion sapAlVersion, string sapProtection, Repository rep, bool updateExisting)
		{
			// Properties for the Sap part of archive
			doc.UserProps["SAPDOCID"].Value = sapDocID;
			doc.UserProps["SAPREPOSITORY"].Value = sapRepository;
			doc.UserProps["SAPALVERSION"].Value = sapAlVersion.Version;
			doc.UserProps["SAPPROTECTION"].Value = sapProtection;

			SetcyroRelFields(sapDocID, doc, rep);

			// Existing documents go through check-out and check-in. New templates report
			// NotSet and take the plain archive path below.
			if (doc.CheckOutStatus != Nornenia.Archive.CheckOutStatus.NotSet)
			{
				// A checked-in existing document must be checked out before paa.Archive accepts
				// changes.
				if (doc.CheckOutStatus == Nornenia.Archive.CheckOutStatus.CheckedIn)
				{
					paa.CheckOut(doc.Eid);
				}

				Nornenia.Archive.EID eid = null;
				// If the status was stale and Archive reports the document as not checked out, it
				// is checked out and archived once more; a second failure propagates.
				try
				{
					eid = paa.Archive(doc);
				}
				catch (DocumentNotCheckedOutException)
				{
					paa.CheckOut(doc.Eid);
					eid = paa.Archive(doc);
				}

				// For documents under ILM control, the ArchiveLink entry is updated to point at
				// the DocID just returned.
				if (needCheckIn != null && needCheckIn.NeedUpdateAlDocId == true)
				{
					needCheckIn.RepositoryWebDav.ArchiveLinkSet(paa, needCheckIn.SapDocument, eid.DocID);
				}

				// The document is checked in again if the caller checked it out explicitly or
				// CheckOutDocument did so earlier. Otherwise it is left as it is.
				if (doc.CheckOutStatus == Nornenia.Archive.CheckOutStatus.CheckedOutExplicitly ||
					(needCheckIn != null && needCheckIn.NeedCheckIn))
				{
					paa.CheckIn(doc.Eid);
				}

				// -- Create/Update cyroRel structure -- //
				CreateCyrorelStructure(paa, rep, sapDocID, eid, updateExisting);
				return eid;
			}

			// A new template has no check-out state, so it is archived directly.
			Nornenia.Archive.EID res = paa.Archive(doc);

			if (needCheckIn != null && needCheckIn.NeedUpdateAlDocId == true)
			{
				needCheckIn.RepositoryWebDav.ArchiveLinkSet(paa, needCheckIn.SapDocument, res.DocID);
			}

			// -- Create/Update cyroRel structure -- //
			CreateCyrorelStructure(paa, rep, sapDocID, res, true);

			return res;
		}

		/// <summary>
		/// Produces the document a create or update works on, plus a docInfo that records whether
		/// it was checked out here and any ILM document and repository found for the docId.
		/// </summary>
		private Nornenia.Archive.IDocument DocumentForCreateOrUpdate(bool update, Repository rep, Nornenia.Archive.INorneniaArchive paa, string sapDocID, out DocumentForCreateOrUpdateInfo docInfo, string compid = null)
		{
			bool needCheckIn;
			Nornenia.Archive.IDocument doc;

			if (update)
			{
				// Without a compId, and in a repository that keeps several contents per document,
				// the single document is fetched; a missing document gives a 404.
				if (string.IsNullOrEmpty(compid) && !rep.SingleContentDocuments)
				{
					doc = RetrieveDocument(paa, rep, sapDocID);
				}
				else
				{
					// prefer the document whose first content has the requested component id
					System.Collections.Generic.IList<Nornenia.Archive.IDocument> docs = RetrieveDocumentAll(paa, rep, sapDocID, true);
					// The first document whose first content's CONSAPCOMPID equals compid
					// (ordinal, case-sensitive) wins. If none matches, the first document is used,
					// which is always the result when compid is null.
					Nornenia.Archive.IDocument existing = docs.FirstOrDefault(d => d.Contents.Count > 0 && (d.Contents[0].GetUserValue<string>("CONSAPCOMPID", null)?.Equals(compid) ?? false));
					doc = existing ?? docs.FirstOrDefault();
				}
				// True only when CheckOutDocument performed a check-out, so SetSapValsAndArchive
				// knows to check the document in again.
				needCheckIn = CheckOutDocument(paa, doc);
			}
			else
			{
				needCheckIn = false;
				doc = paa.DocTemplate(rep.ArchId, rep.UnitId);
			}

			BriveVan.ContentServer.ILM.RepositoryWebDav.SapDocument expSapDoc = null;
			BriveVan.ContentServer.ILM.RepositoryWebDav expRepWebdav = null;

			// retrieve the ILM period if neccessary
			if (rep.IlmEnable && (!rep.IlmCreateDocumentVerifyExisting || update))
			{
				// A short-lived DB context on the archive's connection for this repository,
				// released when the block ends.
				using (DBContext ctx = DBContext.CreateOwnDBContext(paa.GetDbConnection(rep.ArchId), true))
				{
					if (WebDavILM.IsDocumentControlledSapDocId(ctx, rep, sapDocID, out expSapDoc, out expRepWebdav))
					{
						// The retention date is taken from the ILM entry only when the entry is
						// protected and asks for its expiration date to be used.
						if (expSapDoc.IsProtected && expSapDoc.UseExpirationDateForArchive)
						{
							doc.ExplicitRetentionDate = expSapDoc.ExpirationDate;
						}
					}
				}   
			}

			docInfo = new DocumentForCreateOrUpdateInfo(needCheckIn, expSapDoc, expRepWebdav);
			return doc;
		}

		/// <summary>
		/// List form of DocumentForCreateOrUpdate: needCheckIn[i] belongs to the i-th returned
		/// document. A create yields one template paired with false.
		/// </summary>
		private System.Collections.Generic.IList<Nornenia.Archive.IDocument> DocumentsForCreateOrUpdate(bool update, Repository rep, Nornenia.Archive.INorneniaArchive paa, string sapDocID, out List<bool> needCheckIn)
		{
			if (update)
			{
				System.Collections.Generic.IList<Nornenia.Archive.IDocument> docs = RetrieveDocumentAll(paa, rep, sapDocID, true);
				needCheckIn = new List<bool>();
				foreach (Nornenia.Archive.IDocument d in docs)
				{
					needCheckIn.Add(CheckOutDocument(paa, d));
				}
				return docs;
			}
			else
			{
				needCheckIn = new List<bool>();
				needCheckIn.Add(false);
				return new System.Collections.Generic.List<Nornenia.Archive.IDocument>() { paa.DocTemplate(rep.ArchId, rep.UnitId) };
			}
		}

		/// <summary>
		/// Tries to check the documents if needed
		/// </summary>
		/// <param name="paa"></param>
		/// <param name="doc"></param>
		/// <returns>If the doc was check-out</returns>
		private bool CheckOutDocument(Nornenia.Archive.INorneniaArchive paa, Nornenia.Archive.IDocument doc)
		{
			bool check = false;
			// Documents checked in, or checked out by another user, are checked out with the extra
			// true argument, and the method then reports true. Any other status leaves the
			// document untouched and reports false.
			if (doc.CheckOutStatus == Nornenia.Archive.CheckOutStatus.CheckedIn || doc.CheckOutStatus == Nornenia.Archive.CheckOutStatus.CheckedOutByOtherUser)
			{
				check = true;
				paa.CheckOut(doc.Eid, true);
			}
			return check;
		}

		/// <summary>
		/// Checks if the passed document has the content SAPCOMPID
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="conSapCompId"></param>
		/// <exception cref="SapException"></exception>
		private void CheckIfContentExists(Nornenia.Archive.IDocument doc, string conSapCompId)
		{
			foreach (Nornenia.Archive.IContent cont in doc.Contents)
			{
				// Ordinal comparison; the error names the document by its SAPDOCID, falling back
				// to its DocID.
				if (string.Equals(cont.UserProps["CONSAPCOMPID"].Value as string, conSapCompId))
				{
					throw new SapException(HttpStatusCode.InternalServerError, "The document '{0}' already has a content '{1}'",
						doc.GetUserValue<string>("SAPDOCID", doc.DocID), conSapCompId);
				}
			}
		}

		private Nornenia.Archive.IDocument RetrieveDocument(Nornenia.Archive.INorneniaArchive paa, Repository rep, string sapDocId)
		{
			// This overload raises a 404 SapException when the document is missing.
			return RetrieveDocument(paa, rep, sapDocId, true);
		}

		/// <summary>
		/// Maps a component id to its numeric suffix: "data" gives 1, "DATA7" gives 7, and
		/// "data2x", "file", null or empty give -1.
		/// </summary>
		private int IndexForConSapCompid(string consapCompId)
		{
			if (string.IsNullOrEmpty(consapCompId))
			{
				return -1;
			}
			if (!consapCompId.StartsWith("data", StringComparison.InvariantCultureIgnoreCase))
			{
				return -1;
			}
			string rest = consapCompId.Substring(4);
			if (rest.Length == 0)
			{
				return 1;
			}
			int index;
			if (int.TryParse(rest, out index))
			{
				return index;
			}
			return -1;
		}
		/// <summary>
		/// Starts at 0, so a document with no "dataN" ids returns 0 and the next generated id
		/// becomes "data". With data and data2 present it returns 2.
		/// </summary>
		private int FindMaxConSapCompid(IList<Nornenia.Archive.IContent> conts)
		{
			int max = 0;
			foreach (var cont in conts)
			{
				max = Math.Max(max, IndexForConSapCompid(cont.GetValue("CONSAPCOMPID", string.Empty)));
			}
			return max;
		}

		/// <summary>
		/// Retrieves a document from SAP EID.
		/// </summary>
		/// <param name="paa"></param>
		/// <param name="rep"></param>
		/// <param name="sapDocId"></param>
		/// <param name="throwIfNotFound"></param>
		/// <returns></returns>
		/// <exception cref="SapException"></exception>
		private Nornenia.Archive.IDocument RetrieveDocument(Nornenia.Archive.INorneniaArchive paa, Repository rep, string sapDocId, bool throwIfNotFound)
		{
			try
			{
				// Get the EID if the sapDocId is a EID string
				Nornenia.Archive.EID eid = TryIfEid(sapDocId, rep, paa);

				Nornenia.Archive.IDocument doc = null;
				if (eid == null)
				{
					var prop = new Nornenia.Archive.DescValue("SAPDOCID", sapDocId, typeof(string));
					doc = paa.RetrieveByDesc(rep.ArchId, rep.UnitId, prop);
				}
				else
				{
					if (!string.IsNullOrEmpty(rep.PreferEidColumn))
					{
						// The connection is set on the archive for the duration of the search, and
						// ClearDbConnection removes it again before disposal.
						using (var conn = paa.GetDbConnection(rep.ArchId)) // no explicit transaction
						{
							paa.SetDbConnection(rep.ArchId, conn);
							var desc = new DescValue(rep.PreferEidColumn, eid.DocID, typeof(string));
							// The document whose PreferEidColumn matches the EID's DocID takes
							// precedence. If none exists, the EID itself is retrieved.
							doc = paa.SearchDocumentsAll(rep.ArchId, rep.UnitId, desc)?.FirstOrDefault();
							if (doc == null)
							{
								doc = paa.Retrieve(eid);
							}
							paa.ClearDbConnection(rep.ArchId);
						}
					}
					else
					{
						doc = paa.Retrieve(eid);
					}
				}

				// Missing compIds are filled one by one, with the maximum recomputed each time.
				// Two empty contents on their own become "data" and then "data2".
				foreach (var cont in doc.Contents)
				{
					IDescValue prop;
					if (cont.UserProps.TryGetValue("CONSAPCOMPID", out prop))
					{
						if (!prop.HasValue)
						{
							// Contents without a compId get a name derived from the next index
							// after the highest existing one. With "data" and "data2" present, the
							// empty one becomes "data3". With no numbered contents it
							// becomes "data".
							int maxIndex = FindMaxConSapCompid(doc.Contents) + 1;
							// set it anyway
							prop.Value = maxIndex == 1 ? "data" : $"data{maxIndex:D}";
						}
					}
				}

				return doc;
			}
			catch (DocumentNotFoundException)
			{
				if (throwIfNotFound)
				{
					throw new SapException(HttpStatusCode.NotFound, "Unable to find the document {0}", sapDocId);
				}
				return null;
			}
		}

		/// <summary>
		/// Same resolution as RetrieveDocument, but returns every matching document.
		/// </summary>
		private System.Collections.Generic.IList<Nornenia.Archive.IDocument> RetrieveDocumentAll(Nornenia.Archive.INorneniaArchive paa, Repository rep, string sapDocId, bool throwIfNotFound)
		{
			try
			{
				// Get the EID if the sapDocId is a EID string
				Nornenia.Archive.EID eid = TryIfEid(sapDocId, rep, paa);

				System.Collections.Generic.IList<Nornenia.Archive.IDocument> doc = null;
				if (eid == null)
				{
					var prop = new Nornenia.Archive.DescValue("SAPDOCID", sapDocId, typeof(string));
					doc = paa.SearchDocumentsAll(rep.ArchId, rep.UnitId, prop);
				}
				else
				{
					if (!string.IsNullOrEmpty(rep.PreferEidColumn))
					{
						doc = GetDocumentsEidColumn(paa, rep, eid);
					}
					else
					{
						doc = GetDocuments(paa, rep, eid);
					}
				}

				// An empty result is turned into DocumentNotFoundException so that it reaches the
				// same 404-or-null handling below.
				if (doc.Count == 0)
				{
					throw new DocumentNotFoundException(this, sapDocId);
				}

				return doc;
			}
			catch (DocumentNotFoundException)
			{
				if (throwIfNotFound)
				{
					throw new SapException(HttpStatusCode.NotFound, "Unable to find the document {0}", sapDocId);
				}
				return null;
			}
		}

		/// <summary>
		/// Resolves an EID through PreferEidColumn first, then through sibling documents sharing a
		/// SAPDOCID in single-content repositories, and finally through the EID alone.
		/// </summary>
		private static IList<Nornenia.Archive.IDocument> GetDocumentsEidColumn(Nornenia.Archive.INorneniaArchive paa, Repository rep, Nornenia.Archive.EID eid)
		{
			using (var conn = paa.GetDbConnection(rep.ArchId))
			{
				paa.SetDbConnection(rep.ArchId, conn);
				try
				{
					// try preference to an older EID column in the document view
					DescValue prop = new Nornenia.Archive.DescValue(rep.PreferEidColumn, eid.DocID, typeof(string));
					var docs = paa.SearchDocumentsAll(rep.ArchId, rep.UnitId, prop);
					if (docs != null && docs.Count > 0)
					{
						return docs;
					}

					if (rep.SingleContentDocuments)
					{
						return GetDocumentsByDocidThenSapDocid(paa, rep, eid);
					}

					return new System.Collections.Generic.List<Nornenia.Archive.IDocument> { paa.Retrieve(eid) };
				}
				finally
				{
					paa.ClearDbConnection(rep.ArchId);
				}
			}
		}

		/// <summary>
		/// Multi-content repositories map one EID to one document. Single-content repositories
		/// expand it to all documents sharing its SAPDOCID.
		/// </summary>
		private static IList<Nornenia.Archive.IDocument> GetDocuments(Nornenia.Archive.INorneniaArchive paa, Repository rep, Nornenia.Archive.EID eid)
		{
			if (!rep.SingleContentDocuments)
			{
				var docs = new System.Collections.Generic.List<Nornenia.Archive.IDocument>
				{
					paa.Retrieve(eid)
				};
				return docs;
			}
			else
			{
				using (var conn = paa.GetDbConnection(rep.ArchId))
				{
					paa.SetDbConnection(rep.ArchId, conn);
					var synDocs = GetDocumentsByDocidThenSapDocid(paa, rep, eid);
					paa.ClearDbConnection(rep.ArchId);
					return synDocs;
				}
			}
		}

		/// <summary>
		/// The document behind the EID is returned alone when it has no SAPDOCID. Otherwise the
		/// result is the full search result for that SAPDOCID.
		/// </summary>
		private static IList<Nornenia.Archive.IDocument> GetDocumentsByDocidThenSapDocid(Nornenia.Archive.INorneniaArchive paa, Repository rep, Nornenia.Archive.EID eid)
		{
			var doc = paa.Retrieve(eid);
			string sapDocId = doc.GetUserValue<string>("SAPDOCID", null);
			if (string.IsNullOrEmpty(sapDocId))
			{
				return new System.Collections.Generic.List<Nornenia.Archive.IDocument> { doc };
			}

			var prop = new Nornenia.Archive.DescValue("SAPDOCID", sapDocId, typeof(string));
			var docs = paa.SearchDocumentsAll(rep.ArchId, rep.UnitId, prop);
			return docs;
		}

		/// <summary>
		/// Walks every content of every candidate document, filling missing compIds as dataN along
		/// the way. compId is matched case-insensitively, and the loop does not stop, so the last
		/// matching document is returned.
		/// </summary>
		private Nornenia.Archive.IDocument RetrieveDocumentCompId(Nornenia.Archive.INorneniaArchive paa, Repository rep, string sapDocId, string compId, bool throwIfNotFound)
		{
			try
			{
				// Get the EID if the sapDocId is a EID string
				Nornenia.Archive.EID eid = TryIfEid(sapDocId, rep, paa);

				System.Collections.Generic.IList<Nornenia.Archive.IDocument> docs = null;
				Nornenia.Archive.IDocument doc = null;
				if (eid == null)
				{
					var prop = new Nornenia.Archive.DescValue("SAPDOCID", sapDocId, typeof(string));
					docs = paa.SearchDocumentsAll(rep.ArchId, rep.UnitId, prop);
				}
				else
				{
					if (!string.IsNullOrEmpty(rep.PreferEidColumn))
					{
						docs = GetDocumentsEidColumn(paa, rep, eid);
					}
					else
					{
						docs = GetDocuments(paa, rep, eid);
					}
				}
				foreach (var d in docs)
				{
					// look for the content with the CONSAPCOMPID
					foreach (var cont in d.Contents)
					{
						IDescValue prop;
						if (cont.UserProps.TryGetValue("CONSAPCOMPID", out prop))
						{
							if (!prop.HasValue)
							{
								int maxIndex = FindMaxConSapCompid(d.Contents) + 1;
								// set it anyway
								prop.Value = maxIndex == 1 ? "data" : $"data{maxIndex:D}";
							}
							else if (prop.Value.ToString().Equals(compId, StringComparison.InvariantCultureIgnoreCase))
							{
								doc = d;
							}
						}
					}
				}

				if (doc == null)
				{
					throw new DocumentNotFoundException(this, sapDocId);
				}

				return doc;
			}
			catch (DocumentNotFoundException)
			{
				if (throwIfNotFound)
				{
					throw new SapException(HttpStatusCode.NotFound, "Unable to find the document {0} with compId {1}", sapDocId, compId);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the first content whose CONSAPCOMPID equals compId ordinally, or null when there
		/// is none.
		/// </summary>
		private Nornenia.Archive.IContent FindContentByCompId(Nornenia.Archive.IDocument doc, string compId)
		{
			foreach (Nornenia.Archive.IContent cont in doc.Contents)
			{
				if (string.Equals(cont.UserProps["CONSAPCOMPID"].Value as string, compId))
				{
					return cont;
				}
			}
			return null;
		}

		private Nornenia.Archive.IContent GetContentByCompId(Nornenia.Archive.IDocument doc, string compId)
		{
			Nornenia.Archive.IContent cont = FindContentByCompId(doc, compId);
			if (cont == null)
			{
				// Raises a 404 naming the document's EID and the missing component.
				throw new SapException(HttpStatusCode.NotFound, "The document '{0}' does not have a component '{1}'.", doc.Eid, compId);
			}

			return cont;
		}

		/// <summary>
		/// Cleans the messages for sending them back to SAP
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		private string CleanMessage(string txt)
		{
			// Null and empty input are returned unchanged. Otherwise "a\r\nb" becomes "a\rb".
			if (string.IsNullOrEmpty(txt)) { return txt; }
			// replace CR LF by CR
			return txt.Replace("\r\n", "\r");
		}

		private string CreateFileName(string compId, ContentType contentType)
		{
			// An id that already has an extension is used as it stands. A missing content type
			// makes ".bin" the value looked up in MIMEResolver.
			if (Path.HasExtension(compId)) { return compId; }

			// add an extension to the cont id given the content type
			return compId + MIMEResolver.GetExtension(contentType == null ? ".bin" : contentType.MediaType);
		}

		/// <summary>
		/// Creates a normalized content type for Archive Link
		/// </summary>
		/// <param name="contentTypeAsString"></param>
		/// <returns></returns>
		private ContentType CreateContentType(string contentTypeAsString)
		{
			// Null in gives null out.
			if (contentTypeAsString == null) { return null; }

			// The SAP algorithm for generating the "charset" and the "version" parameters
			// is not compatible with how it's done in .NET. We will remove those
			// potential parameters from the description
			// e.g. "application/xml;charset=iso-8859-1;version=1.0"
			string[] parts = contentTypeAsString.Split(';');
			var mediaType = new List<string>(parts.Length);
			foreach (var p in parts)
			{
				string trimmedP = p.Trim();
				// Only segments ending in "charset=" or "version=", that is with an empty value,
				// are dropped. "text/plain;charset=" becomes "text/plain", while
				// "charset=iso-8859-1" is kept.
				if (!trimmedP.EndsWith("charset=", StringComparison.InvariantCultureIgnoreCase) &&
					!trimmedP.EndsWith("version=", StringComparison.InvariantCultureIgnoreCase))
				{
					mediaType.Add(trimmedP);
				}
			}

			// The kept segments are rejoined with "; ". Empty or blank input joins to an empty
			// string, which is returned as null below.
			contentTypeAsString = string.Join("; ", mediaType.ToArray());

			if (!string.IsNullOrEmpty(contentTypeAsString))
			{
				return new ContentType(contentTypeAsString);
			}
			else
			{
				return null;
			}
		}

		private void SetContentType(Nornenia.Archive.IContent cont, ContentType contentType)
		{
			// A null type leaves the content's properties unchanged. CharSet is written even when
			// the type carries none, and version only when present.
			if (contentType != null)
			{
				cont.UserProps["CONSAPTYPE"].Value = contentType.MediaType;
				cont.UserProps["CONSAPCHARSET"].Value = contentType.CharSet;
				if (contentType.Parameters.ContainsKey("version"))
				{
					cont.UserProps["CONSAPVERSION"].Value = contentType.Parameters["version"];
				}
			}
		}

		/// <summary>
		/// Unlike the indexer writes elsewhere, this sets the value only when the document defines
		/// the property and otherwise does nothing.
		/// </summary>
		private void SetPropertyIfExists<T>(Nornenia.Archive.IDocument doc, string name, T value)
		{
			IDescValue prop;
			if (doc.UserProps.TryGetValue(name, out prop))
			{
				prop.Value = value;
			}
		}

		private static string WebdavNameResolveOperation(string opName, string value)
		{
			// For "report.pdf", NAME gives "report" and EXTENSION gives ".pdf"; any other
			// operation returns the value unchanged.
			switch (opName.ToUpperInvariant())
			{
				case "NAME":
					value = Path.GetFileNameWithoutExtension(value);
					break;
				case "EXTENSION":
					value = Path.GetExtension(value);
					break;
			}
			return value;
		}

		private static cyroRel.Templates.Abstractions.Models.TokenResolverResult WebdavNameResolve(cyroRel.Templates.Abstractions.Models.IToken token, cyroRel.Templates.Abstractions.Models.ITemplateContext context, Nornenia.Archive.IDocument doc, Repository rep)
		{
			// A token such as "EID:Name" splits into name and operation. Empty pieces are
			// discarded, so "EID::Name" also yields two parts, while three or more parts throw.
			string[] tokenParts = token.Name.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			if (tokenParts.Length > 2)
			{
				throw new System.ArgumentException($"The template for the document name is wrong! The token '{token.Name}' is invalid!");
			}

			string name = tokenParts[0].ToUpperInvariant();
			// to allow, e.g. {{EID:Name}}
			string ops = tokenParts.Length == 2 ? tokenParts[1].ToUpperInvariant() : null;

			// document attributes
			bool found = false;
			object value = null;
			// The fixed names are checked first, then the document's user properties, then those
			// of the first content.
			switch (name)
			{
				case "EID":
					value = doc.Eid.PathFormat();
					found = true;
					break;
				case "DOCID":
					value = doc.DocID;
					found = true;
					break;
				case "DOCCONTENTCOUNT":
					// INTERNAL USAGE!! DO NOT EXTRACT!!
					value = doc.Contents.Count(c => c.ContentType == Nornenia.Archive.ContentType.Usr);
					found = true;
					break;
				case "CONIMPORTNAME":
					Nornenia.Archive.IContent cont = doc.Contents.FirstOrDefault();
					// Counts as found even without contents; the value is then null.
					value = cont?.File.Name;
					found = true;
					break;
				default:
					{
						IDescValue desc;
						if (doc.UserProps.TryGetValue(name, out desc))
						{
							value = desc.Value;
							found = true;
						}
						else
						{
							// -- Now try to find on one of the contents -- //

							// NOTE: We will only take the 1st. This might fail if more contents exist
							//       but with different names, but let's not solve this until
							//       it becomes an issue.
							var firstCont = doc.Contents.FirstOrDefault();
							if (firstCont != null)
							{
								IDescValue contDesc;
								if (firstCont.UserProps.TryGetValue(name, out contDesc))
								{
									value = contDesc.Value;
									found = true;
								}
							}
						}
						break;
					}
			}

			if (!found)
			{
				// An unknown token is logged and reported as not resolved instead of throwing.
				log.Error($"WebdavNameResolve: The token '{name}' is not found in the document properties!");
				return cyroRel.Templates.Abstractions.Models.TokenResolverResult.NotResolved();
			}

			if (ops != null)
			{
				// The value is converted with the invariant culture, and a null value becomes an
				// empty string before the operation is applied.
				string sval = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

				// apply the operations
				value = WebdavNameResolveOperation(ops, sval);
			}

			return cyroRel.Templates.Abstractions.Models.TokenResolverResult.Ok(value);
		}
	}
}
