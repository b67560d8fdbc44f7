using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Web.Services;
using cyroRel.Archive;
using cyroRel.Templates.Abstractions;
using cyroRel.Templates.Engine;
using Nornenia.Archive;
using Nornenia.Archive.Annotation;
using BriveVan.ContentServer.ILM;

namespace BriveVan.ContentServer
{
	public partial class ArchiveLink : IHttpHandler
	{
		public bool IsReusable
		{
			// The handler is reusable, so one instance can serve several requests. Instance state
			// must therefore not hold per-request data.
			get { return true; }
		}

		#region Repository definition

		public class Repository
		{
			public const string WebViewFolderSearch = "SearchDb";
			public readonly string Name;
			public readonly short ArchId;
			public readonly short UnitId;
			public readonly bool Barcode;
			public bool SingleContentDocuments;
			public readonly WorkAround.TrimSpaces TrimHeaderValues;
			public readonly string WebViewName;
			public readonly string WebViewFolder;
			public readonly bool WebViewFilterFolderChar;
			public readonly string WebViewSearchColumn;
			public readonly string WebViewSearchType;
			public readonly string WebNameTemplate;
			public readonly bool WebViewPreferIPUser;
			public readonly bool DeleteLogicalOnly;
			public readonly bool PreferEid;
			public readonly string PreferEidColumn;
			public readonly List<EidMappingElement> EidMapping;
			public readonly string BarcodeQuery;
			public readonly int BarcodeBlocksize;
			public readonly DocumentNameHandling DocumentNameHandling;

			// Folgende Daten werden bei der Initialisierung (CheckRepositories) zugewiesen und sind spaeter immer in den
			// Instanzen vorhanden.
			public string ArchName;
			public string UnitName;
			public CyroRelSettings CyroRelSettings;

			public readonly bool IlmEnable;
			public readonly bool IlmUseRecyleBin;
			public readonly RetentionUpdateType UpdateRetention;
			public readonly bool IlmRecursiveCreateFolder;
			public readonly long IlmMaxMemFileBytes;
			public readonly bool CreateFolderIgnoreExisting;
			public readonly bool IlmCreateDocumentVerifyExisting;


			public Dictionary<string, X509Certificate2> Certificates;
			public ErpSignature Signature;
			public readonly WebViewTemplate WebViewTemplateResolver;

			public override string ToString()
			{
				return Name ?? "<no name>";
			}

			public Repository(
				ArchiveLinkSection.Repository rep,
				ArchiveLinkSection section) :
				this(rep, section, null)
			{
			}

			public Repository(
				ArchiveLinkSection.Repository rep,
				ArchiveLinkSection section,
				CyroRelSettings ipSettings) :
				this(rep, section, ipSettings, null)
			{
			}

			public Repository(
				ArchiveLinkSection.Repository rep,
				ArchiveLinkSection section,
				CyroRelSettings ipSettings,
				CyroRelIlmConfiguration ilm)
			{
				Name = rep.Name;
				ArchId = rep.ArchId;
				UnitId = rep.UnitId;
				Barcode = rep.Barcode;

				// Each setting takes the repository value first, then the section value, then the
				// default where one is given. Empty strings count as unset.
				TrimHeaderValues = PreferFirst(rep.TrimHeaderValues, section.TrimHeaderValues);
				WebViewName = PreferFirst(rep.WebViewName, section.WebViewName);
				WebViewFolder = PreferFirst(rep.WebViewFolder, section.WebViewFolder);
				WebViewSearchColumn = PreferFirst(rep.WebViewSearchColumn, section.WebViewSearchColumn, "SAPDOCID");
				// The search type is normalised to lower case, so readers of this field only ever
				// see lower-case values.
				WebViewSearchType = PreferFirst(rep.WebViewSearchType, section.WebViewSearchType, "document").ToLowerInvariant();
				WebViewFilterFolderChar = PreferFirstAsValue(rep.WebViewFilterFolderChar, section.WebViewFilterFolderChar, false);
				WebNameTemplate = PreferFirstAsValue(rep.WebNameTemplate, section.WebNameTemplate, null as string);
				WebViewPreferIPUser = PreferFirstAsValue(rep.WebViewPreferIPUser, section.WebViewPreferIPUser, false);
				DeleteLogicalOnly = PreferFirstAsValue(rep.DeleteLogicalOnly, section.DeleteLogicalOnly, false);
				PreferEid = PreferFirstAsValue(rep.PreferEid, section.PreferEid, true);
				PreferEidColumn = PreferFirst(rep.PreferEidColumn, section.PreferEidColumn, null);
				BarcodeQuery = PreferFirst(rep.BarcodeQuery, section.BarcodeQuery, null);
				BarcodeBlocksize = PreferFirstAsValue(rep.BarcodeBlocksize, section.BarcodeBlocksize, 0);
				DocumentNameHandling = PreferFirst(rep.DocumentNameHandling, section.DocumentNameHandling);

				// EidMapping stays null, not empty, when no mapping is configured.
				if (rep.EidMapping != null && rep.EidMapping.Count > 0)
				{
					EidMapping = new List<EidMappingElement>(rep.EidMapping.Count);
					foreach (EidToRepository map in rep.EidMapping)
					{
						EidMapping.Add(new EidMappingElement(map.ArchId, map.UnitId, map.Repository));
					}
				}

				string webViewTemplateValue = PreferFirst(rep.WebViewTemplate, section.WebViewTemplate);
				WebViewTemplateResolver = WebViewTemplate.CreateIfSet(webViewTemplateValue);

				string single = PreferFirst(rep.SingleContentDocuments, section.SingleContentDocuments);
				if (!string.IsNullOrEmpty(single))
				{
					// bool.Parse accepts only "true" or "false" in any letter case. Any other
					// non-empty value throws a FormatException while the repository is being
					// built.
					SingleContentDocuments = bool.Parse(single);
				}

				Certificates = new Dictionary<string, X509Certificate2>();

				// A non-empty CyroRel configuration on the repository itself takes precedence over
				// the ipSettings passed in. That parameter may be null, so CyroRelSettings can be
				// null too.
				CyroRelSettings = !CyroRelConfiguration.IsNullOrEmpty(rep.CyroRel)
					? new CyroRelSettings(rep.CyroRel)
					: ipSettings;
				// This runs after SingleContentDocuments has been read from the configuration. It
				// forces the value to false whenever document folder creation is disabled, even if
				// it was configured as true.
				if (CyroRelSettings?.DocumentFolderCreationEnabled == false)
				{
					SingleContentDocuments = false; // Verursacht unnoetiges Geschreibe
				}

				// When ILM is absent or disabled, the recycle bin stays on and retention updates
				// go to the database only. The remaining ILM fields keep their defaults of false
				// and 0.
				if (ilm == null || !ilm.Enabled)
				{
					IlmEnable = false;
					IlmUseRecyleBin = true;
					UpdateRetention = RetentionUpdateType.DatabaseOnly;
				}
				else
				{
					IlmEnable = ilm.Enabled;
					IlmUseRecyleBin = ilm.UseRecycleBin;
					UpdateRetention = ilm.UpdateRetention;
					IlmRecursiveCreateFolder = ilm.RecursiveCreateFolder;
					// The cast to long comes before the multiplication so that large sizes cannot
					// overflow an int. For example, 3000 MB becomes 3,145,728,000 bytes.
					IlmMaxMemFileBytes = (long)ilm.MaxMemFileMB * 1024 * 1024;
					CreateFolderIgnoreExisting = ilm.CreateFolderIgnoreExisting;
					IlmCreateDocumentVerifyExisting = ilm.CreateDocumentVerifyExisting;
				}
			}

			private static DocumentNameHandling PreferFirst(DocumentNameHandling ts1, DocumentNameHandling ts2)
			{
				return ts1 == DocumentNameHandling.NotSet ? ts2 : ts1;
			}

			private static WorkAround.TrimSpaces PreferFirst(WorkAround.TrimSpaces ts1, WorkAround.TrimSpaces ts2)
			{
				return ts1.Equals(WorkAround.TrimSpaces.NotSet) ? ts2 : ts1;
			}

			private static string PreferFirst(string s1, string s2)
			{
				return string.IsNullOrEmpty(s1) ? s2 : s1;
			}

			private static string PreferFirst(string s1, string s2, string defaultValue)
			{
				// The lookup order is s1, then s2, then defaultValue. For example, ("", "x", "d")
				// gives "x" and ("", null, "d") gives "d".
				return string.IsNullOrEmpty(s1) ? string.IsNullOrEmpty(s2) ? defaultValue : s2 : s1;
			}

			/// <summary>
			/// The value is converted with the invariant culture, so numbers do not depend on the
			/// server locale. A value that cannot be converted throws.
			/// </summary>
			private static T PreferFirstAsValue<T>(string s1, string s2, T defaultValue)
			{
				string v = PreferFirst(s1, s2);
				return string.IsNullOrEmpty(v) ? defaultValue : (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		public class EidMappingElement
		{
			public readonly short Archive;
			public readonly short Unit;
			public readonly string RepositoryName;

			public EidMappingElement(
				short archive,
				short unit,
				string repositoryName)
			{
				this.Archive = archive;
				this.Unit = unit;
				this.RepositoryName = repositoryName;
			}

			public override string ToString()
			{
				return $"Archive: {Archive}, Unit: {Unit}, Repository: {RepositoryName}";
			}
		}

		#endregion Repository definition

		#region Config helper

		public static string GetCertificatePath(bool approvedOrSent)
		{
			// Approved or sent certificates live in the "Active" subfolder, and all others in
			// "Pending", under the configured certificate path.
			if (approvedOrSent)
				return Path.Combine(Settings.certificatePath, "Active");
			else
				return Path.Combine(Settings.certificatePath, "Pending");
		}

		public static string GetTracePath()
		{
			return Settings.tracePath;
		}

		public static string GetFallbackNTDomain()
		{
			return Settings.FallbackNTDomain;
		}

		#endregion Config helper

		#region Navigator helper

		public class DbIpCommandNotFoundException : Exception
		{
			public DbIpCommandNotFoundException(string type, string rep, string sapDocid, string eid)
				: base(CreateText(type, rep, sapDocid, eid))
			{
			}

			private static string CreateText(string type, string rep, string sapDocid, string eid)
			{
				return $"The {type} command for the repository {rep} was not found in the prepared dictionaries (sapDocid: {sapDocid} eid: {eid}).";
			}
		}

		#endregion Navigator helper

		#region Document caching

		internal class CachedFile : IDisposable
		{
			public readonly FileID FileId;
			public FileOut FileOut;
			public DateTime Time;
			public int refCount = 1;

			public CachedFile(FileID fileId, FileOut fileOut)
			{
				FileId = fileId;
				FileOut = fileOut;
				Time = DateTime.Now;
			}

			public static IComparer<CachedFile> CompareByDate = new CachedFileSortByDate();
			private class CachedFileSortByDate : IComparer<CachedFile>
			{
				/// <summary>
				/// Non-null entries sort before nulls, and among them the oldest Time comes first.
				/// </summary>
				public int Compare(CachedFile x, CachedFile y)
				{
					if (x == null && y == null)
					{
						return 0;
					}
					else if (x != null && y == null)
					{
						return -1;
					}
					else if (x == null && y != null)
					{
						return 1;
					}
					else
					{
						return DateTime.Compare(x.Time, y.Time);
					}
				}
			}

			public Md5Value Md5
			{
				get { return FileOut.Md5; }
			}

			public Stream File
			{
				get { return FileOut.File; }
			}

			public int RefCount
			{
				get { return refCount; }
			}

			public long GetSize()
			{
				return FileOut.GetSize();
			}

			public override string ToString()
			{
				return $"{Time}|{FileId}|{RefCount}";
			}

			public void AddRef()
			{
				System.Threading.Interlocked.Increment(ref refCount);
			}

			public void Release()
			{
				// The reference count starts at 1 for the creator. Each AddRef must be matched by
				// one Release or Dispose. Only the call that brings the count to zero disposes the
				// stream and clears it. Interlocked keeps this correct when requests run
				// concurrently.
				int refCountAfter = System.Threading.Interlocked.Decrement(ref refCount);
				if (refCountAfter == 0)
				{
					if (FileOut.File != null)
					{
						FileOut.File.Dispose();
						FileOut.File = null;
					}
				}
			}

			public void Dispose()
			{
				Release();
			}
		}

		#endregion Document caching

		private void SetPropertyWebDavName(IDocument doc, string sapDocId, Repository repository)
		{
			bool single = repository.SingleContentDocuments;

			// The name is only set when the document already has a WEBDAVNAME property. Otherwise
			// the document is left unchanged.
			if (((IDocumentDescription)doc).UserProps.TryGetValue("WEBDAVNAME", out IDescValue prop))
			{
				string webdavName;
				if (repository.WebNameTemplate == null)
				{
					if (string.IsNullOrEmpty(sapDocId))
					{
						webdavName = ((IDocumentDescription)doc).Eid.PathFormat();
					}
					else
					{
						// Pipe characters are replaced by underscores. For example, sapDocId
						// "4711|A" with component "data" and file "x.pdf" gives "4711_A_data.pdf"
						// for a single-content document holding one content.
						webdavName = sapDocId.Replace('|', '_');
					}

					if (single && doc.Contents.Count == 1)
					{
						webdavName += "_";
						webdavName += doc.Contents[0].UserProps["CONSAPCOMPID"].Value?.ToString();
					}

					// The extension comes from the first content's file name. A document without
					// contents gets ".bin".
					if (doc.Contents.Count > 0)
					{
						webdavName += Path.GetExtension(doc.Contents[0].File.Name);
					}
					else
					{
						webdavName += ".bin";
					}
				}
				else
				{
					// The async render is waited on synchronously through Result, so this method
					// blocks until the template is resolved.
					var resolveResult = templateEngine.RenderTemplateAsync(new TemplateContext()
					{
						Culture = "en-US",
						TemplateData = repository.WebNameTemplate,
						InlineResolver = async (token, context) =>
						{
							return WebdavNameResolve(token, context, doc, repository);
						},
					}).Result;

					// Any unresolved token aborts naming with an ArgumentException that carries
					// the template, the partial result and the resolver exceptions.
					if (!resolveResult.AllTokensResolved())
					{
						StringBuilder exceptionMessages = new StringBuilder();
						if (resolveResult.ResolverExceptions != null)
						{
							foreach (var r in resolveResult.ResolverExceptions)
							{
								exceptionMessages.Append(r.Exception);
								exceptionMessages.Append(",\r\n ");
							}
						}
						throw new ArgumentException($"The template for the document name is wrong! (Template: '{repository.WebNameTemplate}', Result: '{resolveResult.Content}')\r\n{exceptionMessages}");
					}

					webdavName = resolveResult.Content.Replace('|', '_');
					// A template result without an extension gets ".bin", matching the
					// non-template path.
					if (!Path.HasExtension(webdavName))
					{
						webdavName += ".bin";
					}
				}

				prop.Value = webdavName;
			}
		}

		private string GetFullContentType(IContent cont)
		{
			// An explicit CONSAPTYPE wins. Only when it is empty is the MIME type derived from the
			// file extension.
			string contentType = cont.GetUserValue<string>("CONSAPTYPE", null);
			if (string.IsNullOrEmpty(contentType))
			{
				contentType = MIMEResolver.GetMimeType(Path.GetExtension(cont.File.Name));
			}

			string charset = cont.GetUserValue<string>("CONSAPCHARSET", null);
			// A charset is appended when present, for example "text/plain; charset=UTF-8". An
			// empty charset string would still be appended.
			if (charset != null)
			{
				contentType = contentType + "; charset=" + charset;
			}

			return contentType;
		}

		#region Some helper function

		private static void CopyTo(Stream source, HttpResponse target)
		{
			// This loop ends after a read returns 0. The last Write is then a zero-length call.
			// The output is flushed once at the end.
			byte[] buf = new byte[65536];
			int b = 0;
			do
			{
				b = source.Read(buf, 0, buf.Length);
				target.OutputStream.Write(buf, 0, b);
			}
			while (b > 0);

			target.OutputStream.Flush();
		}

		private static long CopyTo(Stream source, Stream target)
		{
			byte[] buf = new byte[65536];
			long length = 0;
			int b = 0;
			do
			{
				b = source.Read(buf, 0, buf.Length);
				target.Write(buf, 0, b);
				length += b;
			}
			while (b > 0);

			return length;
		}

		/// <summary>
		/// A toOffset of -1 means copy to the end of the stream. A seek to fromOffset happens only
		/// for HSM objects, where hsmid is greater than 0.
		/// </summary>
		private static long CopyTo(Stream source, Stream target, long fromOffset, long toOffset, long hsmid)
		{
			byte[] buf = new byte[65536];
			int b = 0;
			long length = 0;

			if (hsmid > 0)
			{
				// HSM object -> use offsets
				source.Seek(fromOffset, SeekOrigin.Begin);
			}

			if (toOffset == -1)
			{
				// no restriction on end
				do
				{
					b = source.Read(buf, 0, buf.Length);
					length += b;
					target.Write(buf, 0, b);
				}
				while (b > 0);
			}
			else
			{
				// For HSM objects, the last read is shortened so that copying stops at toOffset,
				// counted from the stream start.
				if (hsmid > 0)
				{
					// we're limited and it's a HSM document
					do
					{

						if ((fromOffset + buf.Length) > toOffset)
						{
							b = source.Read(buf, 0, (int)(toOffset - fromOffset));
							length += b;
							target.Write(buf, 0, b);
							fromOffset += b;
						}
						else
						{
							b = source.Read(buf, 0, buf.Length);
							length += b;
							fromOffset += b;
							target.Write(buf, 0, b);
						}
					}
					while (b > 0);
				}
				else
				{
					// no offset, so no seek!
					do
					{
						// Without a seek, toOffset limits the number of bytes written. For
						// example, with toOffset 100000 the first read writes 65536 bytes and the
						// second is cut to 34464.
						b = source.Read(buf, 0, buf.Length);
						if ((length + b) >= toOffset)
						{
							target.Write(buf, 0, (int)(toOffset - length));
							length += (toOffset - length);
							b = 0;
						}
						else
						{
							target.Write(buf, 0, b);
							length += b;
							fromOffset += b;
						}
					}
					while (b > 0);
				}
			}

			return length;
		}

		private enum AccessMode
		{
			Read = 1,
			Update = 2,
			Create = 3,
			Delete = 4,
			CheckOut = Update, CheckIn = Create, // mcreate/update of an existing (CheckOut) or new (CheckIn) document
		}

		#endregion Some helper function

		#region Navigator access

#if SAPDESC_SECOND_COPY // the nested SapDesc* types are built once, from ArchiveLink.asmx.cs (its SapDescSplitLine/Extract callers)
		private struct SapDescData
		{
			public string Offset;
			public string Len;
			public string Data;

			public SapDescData(string offset, string len, string data)
			{
				this.Offset = offset;
				this.Len = len;
				this.Data = data;
			}

			public SapDescData Copy()
			{
				return new SapDescData(this.Offset, this.Len, this.Data);
			}

			public override string ToString()
			{
				return $"Data: {Offset}|{Len}|{Data}";
			}

			/// <summary>
			/// The requested range is clamped to the data, and a negative offset counts as 0. For
			/// example, with Data "ABCDEF", Extract(4, 5) gives "EF" and Extract(7, 2) gives "".
			/// Null data or a len of 0 or less gives "".
			/// </summary>
			public string Extract(int offset, int len)
			{
				if (string.IsNullOrEmpty(Data) || len <= 0)
				{
					return string.Empty;
				}

				if (offset < 0)
					offset = 0;

				if ((Data.Length >= offset + len))
				{
					// Resultdata long enought:
					return Data.Substring(offset, len);
				}
				if (Data.Length <= offset)
				{
					// Input data to short:
					return string.Empty;
				}
				return Data.Substring(offset);
			}

			public string Extract(int offset)
			{
				return Data.Substring(offset);
			}
		}

		private struct SapDescSearch
		{
			public int Offset;
			public int Len;
			public string Find;

			public SapDescSearch(int offset, int len, string find)
			{
				this.Offset = offset;
				this.Len = len;
				this.Find = find;
			}
		}

		private struct SapDescKey
		{
			public int Offset;
			public int Len;
			public string Name;

			public SapDescKey(int offset, int len, string name)
			{
				this.Offset = offset;
				this.Len = len;
				this.Name = name;
			}

			public SapDescKey Copy()
			{
				return new SapDescKey(this.Offset, this.Len, this.Name);
			}

			public override string ToString()
			{
				return $"Key: {Offset}|{Len}|{Name}";
			}
		}
#endif

		internal class ArchiveDocumentResponse
		{
			public string SapDocid { get; set; }
			public int RetCode { get; set; }
			public string ErrorDescription { get; set; }
		}

#if SAPDESC_SECOND_COPY // the nested SapDesc* types are built once, from ArchiveLink.asmx.cs (its SapDescSplitLine/Extract callers)
		private enum SapDescType
		{
			Prolog = 1,
			Key = 2,
			Value = 3,
			Epilog = 4,
			Other = 5
		}
#endif

		#endregion Navigator access

		private class DocumentForCreateOrUpdateInfo
		{
			/// <summary>
			/// This is true only when a SAP document exists but has no AlDocRef yet.
			/// </summary>
			public bool NeedUpdateAlDocId => SapDocument != null && string.IsNullOrEmpty(SapDocument.AlDocRef);
			public readonly bool NeedCheckIn;
			public readonly RepositoryWebDav.SapDocument SapDocument;
			public readonly RepositoryWebDav RepositoryWebDav;

			public DocumentForCreateOrUpdateInfo(bool needCheckIn, RepositoryWebDav.SapDocument sapDocument, RepositoryWebDav repositoryWebDav)
			{
				SapDocument = sapDocument;
				NeedCheckIn = needCheckIn;
				RepositoryWebDav = repositoryWebDav;
			}
		}

		/// <summary>
		/// The status of the server
		/// </summary>
		public enum ServerStatus
		{
			/// <summary>
			/// Normal processing
			/// </summary>
			running,

			/// <summary>
			/// Connection to EBA stopped
			/// </summary>
			stopped,

			/// <summary>
			/// An error occurred
			/// </summary>
			error
		}

		private static void Swap<T>(ref T t1, ref T t2)
		{
			T t = t1;
			t1 = t2;
			t2 = t;
		}
	}
}
