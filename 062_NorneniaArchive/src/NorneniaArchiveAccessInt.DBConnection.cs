/*
 * Reads archive documents through a prepared database command and supplies small helpers for the
 * enclosing connection class. MakeFilterStringBuilder builds an equality filter and stores its
 * start-row argument in c550afbdefcaeda81cf3062d5df3dc867, which LoadDocs reads as a cap on
 * returned documents, so the filter is built before loading. LoadDoc and LoadDocs read rows, close
 * the reader, optionally check out or lock each document, then hand the results to
 * c5c8690082be1a7616736cbb34cfaa3c7. The nested classes cache delegates, forward audit entries,
 * wrap reader locks, and capture a connection and document for attachment, content and file-name
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Nornenia.Archive.API;
using Nornenia.Audit;
using static Nornenia.DB.DBAccess;
using Nornenia.Match;
using static Nornenia.Match.OutlookStorage;
using Nornenia.Utils;

namespace Nornenia.Archive
{
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{
			internal partial struct DBConnection : IDisposable
			{
				/// <summary>
				/// Throws when descFilter is empty or when any entry's name has no known database
				/// type. Otherwise every entry is appended as an Equal comparison on its stored
				/// value. The builder starts as null and is passed by reference together with the
				/// entry index, so AppendFilterExpression is responsible for creating and extending
				/// it.
				/// </summary>
				private StringBuilder MakeFilterStringBuilder(DescValue[] descFilter, int iStartRow)
				{
					// The start row is not used in this method. LoadDocs treats a positive value
					// as the most documents it may return, and zero or a negative value as no cap.
					c550afbdefcaeda81cf3062d5df3dc867 = iStartRow;
					int num = descFilter.Length;
					if (num == 0)
					{
						throw new NorneniaArgumentException("descFilter", LangString.CreateOwnRes("UC_Arg050", new object[0]));
					}
					StringBuilder stringBuilder = null;
					for (int i = 0; i < num; i++)
					{
						if (!TryGetDbType(descFilter[i].Name, out var result))
						{
							throw new NorneniaArgumentException("descFilter", LangString.CreateOwnRes("UC_Arg061", new object[] { descFilter[i].Name }));
						}
						AppendFilterExpression(i, ref stringBuilder, descFilter[i].Name, SearchOperator.Equal, false, descFilter[i].Value, result);
					}
					return stringBuilder;
				}

				/// <summary>
				/// Reads only the first row of the prepared command's result. When there is no row,
				/// the method throws if docMustExist is set and otherwise returns null.
				/// </summary>
				private InternalDoc LoadDoc(bool checkOutOrLockDoc, int checkOutOrLockDocVersion, bool docMustExist)
				{
					using IDataReader dataReader = c450e901f6d2b22a2bd8338c7406ba7c6.ExecuteReader(CommandBehavior.SingleResult);
					if (!dataReader.Read())
					{
						if (docMustExist)
						{
							throw new DocumentNotFoundException(this, c039ddcac266abfe4effa4a20cf09f3bc.ToString());
						}
						return null;
					}
					InternalDoc internalDoc = cd038b4ab5c26ca2f4c36ff6c7af8687b.ReadInternalDocRaw(c15f9fd737ae7f4ecffa4fcae968991e7, c4f935d682bee0712fd529da416d6aa90, dataReader);
					// The reader is closed before the lock and content steps, which take the same
					// connection object c15f9fd737ae7f4ecffa4fcae968991e7.
					if (!dataReader.IsClosed)
					{
						dataReader.Close();
					}
					if (checkOutOrLockDoc)
					{
						// A nonzero checkOutOrLockDocVersion only switches on version checking;
						// the version passed is the one just read from the row. For example, an
						// argument of 5 on a row at version 3 passes 3, and an argument of 0
						// passes 0.
						cd038b4ab5c26ca2f4c36ff6c7af8687b.CheckOutOrLockInt(internalDoc, c15f9fd737ae7f4ecffa4fcae968991e7, internalDoc.DocID, checkOutOrLockDocVersion == 0 ? 0 : internalDoc.Version);
					}
					// Content attachments are loaded only for documents that are not checked out.
					if (internalDoc.CheckOutStatus != CheckOutStatus.CheckedOut)
					{
						cd038b4ab5c26ca2f4c36ff6c7af8687b.LoadContentAttachments(internalDoc, c15f9fd737ae7f4ecffa4fcae968991e7);
					}
					c5c8690082be1a7616736cbb34cfaa3c7.ce209516f21588e848f28df7f74cbbe12(cd038b4ab5c26ca2f4c36ff6c7af8687b, c15f9fd737ae7f4ecffa4fcae968991e7, internalDoc);
					return internalDoc;
				}

				private List<InternalDoc> LoadDocs(bool checkOutOrLockDoc, int checkOutOrLockDocVersion)
				{
					bool flag = false;
					return LoadDocs(checkOutOrLockDoc, checkOutOrLockDocVersion, null, out flag);
				}

				/// <summary>
				/// docIdFilter must be sorted with StringComparer.OrdinalIgnoreCase, because
				/// BinarySearch relies on that order. The first column of each row is taken as the
				/// document ID, and rows whose ID is not in the filter are skipped without counting
				/// toward the cap.
				/// </summary>
				private List<InternalDoc> LoadDocs(bool checkOutOrLockDoc, int checkOutOrLockDocVersion, List<string> docIdFilter, out bool maxResultsReached)
				{
					maxResultsReached = false;
					using IDataReader dataReader = c450e901f6d2b22a2bd8338c7406ba7c6.ExecuteReader(CommandBehavior.SingleResult);
					List<InternalDoc> list = new List<InternalDoc>();
					while (dataReader.Read())
					{
						if (docIdFilter != null)
						{
							string docID = dataReader[0] as string;
							if (docIdFilter.BinarySearch(docID, StringComparer.OrdinalIgnoreCase) < 0)
							{
								continue;
							}
						}
						// The cap is tested before a row is read. With a cap of 10, ten documents
						// are added, and an eleventh matching row sets maxResultsReached and stops
						// the loop. So the flag is set only when a further matching row exists,
						// not when exactly ten rows match.
						if (c550afbdefcaeda81cf3062d5df3dc867 > 0 && list.Count >= c550afbdefcaeda81cf3062d5df3dc867)
						{
							maxResultsReached = true;
							break;
						}
						InternalDoc internalDoc = cd038b4ab5c26ca2f4c36ff6c7af8687b.ReadInternalDocRaw(c15f9fd737ae7f4ecffa4fcae968991e7, c4f935d682bee0712fd529da416d6aa90, dataReader);
						list.Add(internalDoc);
					}
					if (!dataReader.IsClosed)
					{
						dataReader.Close();
					}
					// Checkout or lock runs only after all rows are read and the reader is closed,
					// one document at a time, in row order.
					if (checkOutOrLockDoc)
					{
						foreach (InternalDoc item in list)
						{
							cd038b4ab5c26ca2f4c36ff6c7af8687b.CheckOutOrLockInt(item, c15f9fd737ae7f4ecffa4fcae968991e7, item.DocID, checkOutOrLockDocVersion == 0 ? 0 : item.Version);
						}
					}
					c5c8690082be1a7616736cbb34cfaa3c7.cedbd10519ed92b4255170fe4d342b018(cd038b4ab5c26ca2f4c36ff6c7af8687b, c15f9fd737ae7f4ecffa4fcae968991e7, list);
					return list;
				}

				private EID MakeArchiveEID(string docID)
				{
					return new EID(c4f935d682bee0712fd529da416d6aa90, c039ddcac266abfe4effa4a20cf09f3bc.Archive, c039ddcac266abfe4effa4a20cf09f3bc.ArchiveUnit, docID);
				}

				/// <summary>
				/// Disposes the command and clears it. A second call finds both fields null and
				/// does nothing.
				/// </summary>
				public void Dispose()
				{
					if (c450e901f6d2b22a2bd8338c7406ba7c6 != null)
					{
						c450e901f6d2b22a2bd8338c7406ba7c6.Dispose();
						c450e901f6d2b22a2bd8338c7406ba7c6 = null;
					}
					if (c15f9fd737ae7f4ecffa4fcae968991e7 != null)
					{
						// The connection is disposed only when ce5ef7579bc0954b7f6b4bbafab5f3c4b
						// is set; otherwise the reference is only dropped, and whoever supplied
						// the connection still has to close it.
						if (ce5ef7579bc0954b7f6b4bbafab5f3c4b)
						{
							c15f9fd737ae7f4ecffa4fcae968991e7.Dispose();
						}
						c15f9fd737ae7f4ecffa4fcae968991e7 = null;
					}
					GC.SuppressFinalize(this);
				}
			}

			[Serializable]
			internal sealed class CachedDelegates
			{
				/// <summary>
				/// The static delegate fields start as null and are filled on first use with
				/// methods of this single instance, as HasMatchingContent does for
				/// IsMatchingContentDelegate.
				/// </summary>
				public static readonly CachedDelegates Instance = new CachedDelegates();

				public static Action<IPlugIn> ShutdownPlugInDelegate1;

				public static Action<IPlugIn> ShutdownPlugInDelegate2;

				public static Func<FileIdAttachments.AttachmentFile, bool> HasAttachmentPathDelegate;

				public static Action<IDescValue> SetDefaultMinusOneDelegate;

				public static Action<IDescValue> SetDefaultZeroDelegate1;

				public static Action<IDescValue> SetDefaultZeroDelegate2;

				public static Comparison<PurgeFileInfo> CompareByModifiedDelegate;

				public static Func<InternalDoc, int> GetVersionDelegate;

				public static Func<IContent, bool> IsMatchingContentDelegate;

				public static Func<InternalDoc, bool> HasMatchingContentDelegate;

				public static Comparison<InternalDoc> CompareByVersionDelegate;

				public static Func<IContent, string> GetContentIdDelegate;

				internal void ShutdownPlugIn1(IPlugIn plugIn)
				{
					plugIn.Shutdown();
				}

				internal void ShutdownPlugIn2(IPlugIn plugIn)
				{
					plugIn.Shutdown();
				}

				internal bool HasAttachmentPath(FileIdAttachments.AttachmentFile attachmentFile)
				{
					return !string.IsNullOrEmpty(attachmentFile.AttachmentPath);
				}

				internal void SetDefaultMinusOne(IDescValue descValue)
				{
					if (!descValue.HasValue)
					{
						descValue.Value = -1;
					}
				}

				internal void SetDefaultZero1(IDescValue descValue)
				{
					if (!descValue.HasValue)
					{
						descValue.Value = 0;
					}
				}

				internal void SetDefaultZero2(IDescValue descValue)
				{
					if (!descValue.HasValue)
					{
						descValue.Value = 0;
					}
				}

				/// <summary>
				/// Compares second against first, so sorting puts the most recently modified files
				/// first.
				/// </summary>
				internal int CompareByModified(PurgeFileInfo first, PurgeFileInfo second)
				{
					DateTime modified = second.Modified;
					return modified.CompareTo(first.Modified);
				}

				internal int GetVersion(InternalDoc doc)
				{
					return doc.Version;
				}

				internal bool HasMatchingContent(InternalDoc doc)
				{
					IList<IContent> contents = doc.Contents;
					Func<IContent, bool> func;
					// Creates and caches the delegate on the first call, and later calls reuse it.
					// The result is true as soon as any content matches, and false for an empty
					// list.
					if ((func = IsMatchingContentDelegate) == null)
					{
						func = Instance.IsMatchingContent;
						IsMatchingContentDelegate = func;
					}
					return Enumerable.Any(contents, func);
				}

				internal bool IsMatchingContent(IContent content)
				{
					return c55059eaca28008dd0537fe69599d0d7d(content);
				}

				/// <summary>
				/// Reversed like CompareByModified, so sorting puts the highest version first.
				/// </summary>
				internal int CompareByVersion(InternalDoc first, InternalDoc second)
				{
					int version = second.Version;
					return version.CompareTo(first.Version);
				}

				internal string GetContentId(IContent content)
				{
					return content.ConId;
				}
			}

			private class AuditLogger
			{
				public enum AuditEntryType
				{
					Type0 = 0,
					Type1 = 1,
					Type2 = 2,
					Type3 = 3,
					Type4 = 4,
					Type5 = 5,
					Type6 = 6,
					Type7 = 7,
					Type8 = 8,
					Type9 = 9,
					Type10 = 0xA,
					Type11 = 0xB,
					Type12 = 0xC,
					Type50 = 0x32,
					Type100 = 0x64
				}

				/// <summary>
				/// An empty or null Description is filled in on the entry itself, taking one of two
				/// resource strings depending on flag, before it goes to the audit manager.
				/// </summary>
				public void AddEntry(AuditLogEntry entry, bool flag)
				{
					if (string.IsNullOrEmpty(entry.Description))
					{
						entry.Description = (flag ? A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(98063) : A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(98050));
					}
					Nornenia.Audit.Rules.Manager.Instance.AddLogEntry(entry);
				}

				public void AddEntries(IEnumerable<AuditLogEntry> entries, bool flag)
				{
					Nornenia.Audit.Rules.Manager instance = Nornenia.Audit.Rules.Manager.Instance;
					using IEnumerator<AuditLogEntry> enumerator = entries.GetEnumerator();
					while (enumerator.MoveNext())
					{
						AuditLogEntry current = enumerator.Current;
						// The caller's entry is also changed here, and the manager receives a
						// separate copy of the eight fields.
						if (string.IsNullOrEmpty(current.Description))
						{
							current.Description = (flag ? A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(98063) : A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(98050));
						}
						AuditLogEntry auditLogEntry = new AuditLogEntry();
						auditLogEntry.Action = current.Action;
						auditLogEntry.AuditId = current.AuditId;
						auditLogEntry.Content = current.Content;
						auditLogEntry.Description = current.Description;
						auditLogEntry.LogDate = current.LogDate;
						auditLogEntry.ObjectId = current.ObjectId;
						auditLogEntry.Source = current.Source;
						auditLogEntry.UserId = current.UserId;
						AuditLogEntry logEntry = auditLogEntry;
						instance.AddLogEntry(logEntry);
					}
				}
			}

			private class ReaderLockHelper
			{
				private ReaderWriterLock readerWriterLock;

				public ReaderLockHelper(ReaderWriterLock readerWriterLock)
				{
					this.readerWriterLock = readerWriterLock;
				}

				public void AcquireReaderLock()
				{
					// The timeout is in milliseconds, so this waits up to 1,000,000 ms (about 16.7
					// minutes). ReaderWriterLock throws if the lock cannot be had in that time.
					readerWriterLock.AcquireReaderLock(1000000);
				}

				public void ReleaseReaderLock()
				{
					readerWriterLock.ReleaseReaderLock();
				}
			}

			private class ReaderLock : IDisposable
			{
				private ReaderWriterLock readerWriterLock;

				public ReaderLock(ReaderWriterLock lockObject, int timeout)
				{
					// The lock is acquired before the field is set. If the acquire throws, the
					// field stays null and neither the finalizer nor Dispose releases anything.
					lockObject.AcquireReaderLock(timeout);
					readerWriterLock = lockObject;
				}

				~ReaderLock()
				{
					if (readerWriterLock != null)
					{
						readerWriterLock.ReleaseReaderLock();
					}
				}

				public void Dispose()
				{
					// Clearing the field makes repeated Dispose calls harmless. Suppressing
					// finalization keeps the finalizer from releasing the lock a second time.
					if (readerWriterLock != null)
					{
						readerWriterLock.ReleaseReaderLock();
						readerWriterLock = null;
						GC.SuppressFinalize(this);
					}
				}
			}

			private sealed class AttachmentStreamClosure
			{
				public FileIdAttachments fileIdAttachments;

				public NorneniaArchiveConnection connection;

				/// <summary>
				/// Returns the stream for the first attachment whose index matches. It returns null
				/// when there are no attachments or none matches.
				/// </summary>
				internal Stream GetAttachmentStream(int attachmentIndex)
				{
					AttachmentIndexMatcher matcher = new AttachmentIndexMatcher();
					matcher.attachmentIndex = attachmentIndex;
					if (fileIdAttachments.Attachments != null)
					{
						FileIdAttachments.AttachmentFile attachmentFile = Enumerable.FirstOrDefault(fileIdAttachments.Attachments, matcher.Matches);
						if (attachmentFile != null)
						{
							using FileOut fileOut = connection.GetFile(attachmentFile.File);
							return connection.c957da494243840b8808874cfad6dfee5(fileOut);
						}
					}
					return null;
				}
			}

			private sealed class AttachmentIndexMatcher
			{
				public int attachmentIndex;

				internal bool Matches(FileIdAttachments.AttachmentFile attachmentFile)
				{
					return attachmentFile.AttachmentIndex == attachmentIndex;
				}
			}

			private sealed class AttachmentFileClosure
			{
				public FileIdAttachments fileIdAttachments;

				public NorneniaArchiveConnection connection;

				/// <summary>
				/// Unlike GetAttachmentStream, this hands the FileOut itself to the caller, who
				/// must dispose it. When nothing matches it returns default(FileOut).
				/// </summary>
				internal FileOut GetAttachmentFile(int attachmentIndex)
				{
					AttachmentFileIndexMatcher matcher = new AttachmentFileIndexMatcher();
					matcher.attachmentIndex = attachmentIndex;
					if (fileIdAttachments.Attachments != null)
					{
						FileIdAttachments.AttachmentFile attachmentFile = Enumerable.FirstOrDefault(fileIdAttachments.Attachments, matcher.Matches);
						if (attachmentFile != null)
						{
							return connection.GetFile(attachmentFile.File);
						}
					}
					return default(FileOut);
				}
			}

			private sealed class AttachmentFileIndexMatcher
			{
				public int attachmentIndex;

				internal bool Matches(FileIdAttachments.AttachmentFile attachmentFile)
				{
					return attachmentFile.AttachmentIndex == attachmentIndex;
				}
			}

			private sealed class RemoveContentClosure
			{
				public InternalDoc doc;

				internal void RemovePhysicalContent(int index)
				{
					doc.ContentsEx.RemovePhysicalAt(index, false);
				}
			}

			private sealed class ContentCountClosure
			{
				public InternalDoc doc;

				public int offset;

				internal void SetContentCount(IDescValue descValue)
				{
					// Stores how many contents remain after subtracting offset. For example, 5
					// contents with an offset of 1 give 4.
					descValue.Value = doc.Contents.Count - offset;
				}
			}

			private sealed class MessageContentClosure
			{
				public NorneniaArchiveConnection connection;

				public InternalDoc doc;

				internal void SetContentFile(string fileName, int contentIndex, MemoryStream stream)
				{
					InternalCont internalCont = connection.c7988beba56b027929b3e70751abb1b85(doc, contentIndex);
					// Computing the MD5 reads the stream, so Position is reset to 0 so that
					// SetClientFile reads it from the start. The full stream length is given as
					// the file size.
					Md5Value md5Value = Md5Value.CreateMD5(stream, true);
					stream.Position = 0L;
					internalCont.File.SetClientFile(stream, fileName, stream.Length, md5Value);
				}

				internal void AddMessage(Message message)
				{
					connection.c7bd307ca0f4482c0bbba3f21f7de6e3b(doc, message);
				}
			}

			private sealed class EmlContentClosure
			{
				public NorneniaArchiveConnection connection;

				public InternalDoc doc;

				internal void SetContentFile(string fileName, int contentIndex, MemoryStream stream)
				{
					InternalCont internalCont = connection.c7988beba56b027929b3e70751abb1b85(doc, contentIndex);
					Md5Value md5Value = Md5Value.CreateMD5(stream, true);
					stream.Position = 0L;
					internalCont.File.SetClientFile(stream, fileName, stream.Length, md5Value);
				}

				internal void AddEmlFile(EmlFile emlFile)
				{
					connection.c7bd307ca0f4482c0bbba3f21f7de6e3b(doc, emlFile);
				}
			}

			private sealed partial class FileNameClosure
			{
				public NorneniaArchiveConnection connection;

				public InternalDoc doc;

				internal void SetFileName(IDescValue descValue)
				{
					// An existing value is passed through c2b402e50c81b317e85f21fad223b6615 with
					// an empty second argument, and no default name is built.
					if (descValue.HasValue)
					{
						descValue.Value = connection.c2b402e50c81b317e85f21fad223b6615(descValue.Value as string, "");
						return;
					}
					// Substring needs a DocID of at least 14 characters; a shorter ID throws
					// ArgumentOutOfRangeException.
					string text = doc.DocID.Substring(0, 14) + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(63731);
					IContent content = doc.Contents.FirstOrDefault();
					// The name uses the first content's file name, or a fixed resource suffix when
					// the document has no contents. In both cases PathHelper.CreateFileName is
					// called with a limit of 50.
					string value = ((content == null) ? PathHelper.CreateFileName(text + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(98068), 50) : PathHelper.CreateFileName(text + content.File.Name, 50));
					descValue.Value = value;
				}
			}
		}
	}
}
