/*
 * Reads document descriptions, contents and metadata for a connection, and overlays check-out
 * copies kept on disk in place of database results. Lookups take the shared read lock, open a
 * ContainmentSession for permissions and commands, and query the containment table and then the
 * extension table by content ID. When external check-out storage is configured, CheckOutProtection
 * finds a stored file per document. It reads the file as binary XML through DataContractSerializer
 * or in the legacy BinaryFormatter layout, then sets check-out status on the copy. RetrieveDesc
 * returns that copy instead of the database description when the requested version is zero or
 * matches the copy's version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using Nornenia.Archive.API;
using Nornenia.Archive.Audit;
using Nornenia.Audit;
using static Nornenia.DB.DBAccess;
using Nornenia.Utils;

namespace Nornenia.Archive
{
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{
			/// <summary>
			/// Returns metadata values for one content of a document, keyed by name.
			/// RetrieveEmbeddedMetadata gets the first chance to fill the dictionary. When it
			/// returns false, each metadata task of the unit is run and the filled dictionary is
			/// passed to CacheEmbeddedMetadata.
			/// </summary>
			public Dictionary<string, object> RetrieveMetaData(EID eid, string condid)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				using (new ReadLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession containmentSession = new NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession(eid, this))
					{
						InternalDoc internalDoc = containmentSession.RetrieveDesc(true);
						IContent content = internalDoc.GetContentByID(condid);
						if (!c5c8690082be1a7616736cbb34cfaa3c7.RetrieveEmbeddedMetadata(this, containmentSession.Permissions, internalDoc, content, ref dictionary))
						{
							// The task list is indexed by the EID's archive and unit numbers. A
							// null list caches an empty dictionary.
							List<ArchiveUnit.Information.ContainmentTable.MetadataTask> metadataTasks = this.config.mArchiveMap[(int)eid.Archive].Units[(int)eid.ArchiveUnit].MetadataTasks;
							if (metadataTasks != null)
							{
								foreach (ArchiveUnit.Information.ContainmentTable.MetadataTask metadataTask in metadataTasks)
								{
									// Dictionary.Add throws ArgumentException when two tasks share
									// a name, so task names must be unique within a unit.
									dictionary.Add(metadataTask.Name, metadataTask.Invoke(internalDoc, content));
								}
							}
							c5c8690082be1a7616736cbb34cfaa3c7.CacheEmbeddedMetadata(this, containmentSession.Permissions, internalDoc, content, dictionary);
						}
						// Reached only when the lookup above ran without throwing.
						containmentSession.Permissions.OperationCompleted = true;
					}
				}
				return dictionary;
			}

			/// <summary>
			/// Fills the compressed-content search format with the name and value of dv1, then the
			/// name and value of dv2.
			/// </summary>
			private string GetSearchString(DescValue dv1, DescValue dv2)
			{
				return string.Format(Strings.ARCH_NORNENIA_COMPRESSED_CONTENT_EXT_SEARCH, dv1.Name, dv1.Value, dv2.Name, dv2.Value);
			}

			/// <summary>
			/// Accepts only non-empty names made of letters, digits, underscores and dots;
			/// char.IsLetterOrDigit also admits non-ASCII letters. FindContentByDesc needs this
			/// because property names go into the SQL text through string.Format, while values go
			/// in as parameters. Example: "doc_title" passes, and "doc title" fails at the space.
			/// </summary>
			private static bool IsSafeColumnName(string name)
			{
				if (string.IsNullOrEmpty(name))
				{
					return false;
				}
				foreach (char c in name)
				{
					if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Finds content whose document property and content property match the given
			/// name/value pairs, and loads its extensions unless excludeExtension is true. Returns
			/// null when either property name fails IsSafeColumnName or when no row matches.
			/// </summary>
			public IContent FindContentByDesc(short archive, short unit, DescValue docProp, DescValue conProp, bool excludeExtension)
			{
				using (new ReadLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, Strings.NORNENIA_ARCHIVE_ACCESS_API_FINDCONTENT_BY_DESC, new object[] { docProp, conProp }))
					{
						ArchiveUnit.Information information;
						ArchiveUnit.Information.ContainmentTable ct;
						this.config.GetUnitInfo(archive, unit, out information, out ct);
						InternalCont internalCont = null;
						// The session is disposed in the finally block below, so every return
						// inside the try, including the early null returns, releases it.
						NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession containmentSession = new NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession(information, ct, this, this.RawMode);
						InternalCont result;
						try
						{
							using (NorneniaDBCommand norneniaDBCommand = containmentSession.CreateSelectCommand())
							{
								// Names are checked before any SQL text is built. Values are bound
								// as parameters numbered 1 and 2, each name prefixed with
								// NORNENIA_ARCHIVE_INTERNAL_PARAM_PREFIX.
								if (!IsSafeColumnName(docProp.Name) || !IsSafeColumnName(conProp.Name))
								{
									return null;
								}
								string parameterInValue = norneniaDBCommand.AddParameterInValue(Strings.NORNENIA_ARCHIVE_INTERNAL_PARAM_PREFIX + 1.ToString(), docProp.Value);
								string parameterInValue2 = norneniaDBCommand.AddParameterInValue(Strings.NORNENIA_ARCHIVE_INTERNAL_PARAM_PREFIX + 2.ToString(), conProp.Value);
								norneniaDBCommand.CommandText = string.Format(Strings.NORNENIA_ARCHIVE_FINDCONTENT_BY_DESC_SELECT, new object[]
								{
									ct.ContTableName,
									ct.ContTableDesc.Cont,
									ct.ContTableDesc.Desc,
									docProp.Name,
									parameterInValue,
									conProp.Name,
									parameterInValue2
								});
								EID eid;
								using (IDataReader dataReader = norneniaDBCommand.ExecuteReader(CommandBehavior.SingleResult))
								{
									// Only the first row is used and any further matches are
									// ignored.
									if (!dataReader.Read())
									{
										return null;
									}
									// The column read as the EID's document ID sits at index 13,
									// plus 1 (or 2 with hybrid store enabled), plus the field
									// count. Example: hybrid enabled with 4 fields gives 13 + 2 +
									// 4 = 19.
									int num = (ct.HybridStoreEnabled ? 2 : 1);
									int num2 = 13 + num + ct.FieldList.Count;
									string @string = dataReader.GetString(num2);
									eid = new EID(this.config.mServerHash, archive, unit, @string);
									// The delegate captures eid and the session's permissions, so
									// the check-out status is fetched only when the delegate is
									// invoked.
									Func<CheckOutStatus> retrieveCoStatus = () => this.config.RetrieveCheckOutStatus(eid, containmentSession.Permissions);
									internalCont = ReadContainment(ct, eid, dataReader, null, retrieveCoStatus, 1, false);
								}
								if (!excludeExtension)
								{
									using (NorneniaDBCommand norneniaDBCommand2 = containmentSession.CreateSelectCommand())
									{
										// A separate command binds parameter 0 as AnsiString to
										// the ConId of the row just read.
										norneniaDBCommand2.CommandText = string.Format(Strings.NORNENIA_ARCHIVE_SELECT_EXTENSION_BY_CONID, ct.ExtTableName, ct.ContTableDesc.Ext, norneniaDBCommand2.AddParameterIn(Strings.NORNENIA_ARCHIVE_INTERNAL_PARAM_PREFIX + 0.ToString(), DbType.AnsiString, internalCont.ConId));
										using (IDataReader dataReader2 = norneniaDBCommand2.ExecuteReader(CommandBehavior.SingleResult))
										{
											// The ExtensionCount read from the containment row is
											// passed to ReadExtension together with the reader.
											internalCont.ExtensionsEx = new ListWithDelete<IExtension>(ReadExtension(ct, eid, internalCont.ExtensionCount, dataReader2));
										}
									}
								}
								result = internalCont;
							}
						}
						finally
						{
							if (containmentSession != null)
							{
								((IDisposable)containmentSession).Dispose();
							}
						}
						return result;
					}
				}
			}

			/// <summary>
			/// Loads one content by its ID and always includes its extensions. Unlike
			/// FindContentByDesc, a missing row throws NorneniaArgumentException instead of
			/// returning null.
			/// </summary>
			public IContent RetrieveContent(short archive, short unit, string conId)
			{
				using (new ReadLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, Strings.NORNENIA_ARCHIVE_ACCESS_API_FINDCONTENT, new object[] { conId }))
					{
						ArchiveUnit.Information information;
						ArchiveUnit.Information.ContainmentTable ct;
						this.config.GetUnitInfo(archive, unit, out information, out ct);
						InternalCont internalCont = null;
						NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession containmentSession = new NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession(information, ct, this, this.RawMode);
						InternalCont result;
						try
						{
							using (NorneniaDBCommand norneniaDBCommand = containmentSession.CreateSelectCommand())
							{
								string parameterIn = norneniaDBCommand.AddParameterIn(Strings.NORNENIA_ARCHIVE_INTERNAL_PARAM_PREFIX + 0.ToString(), DbType.AnsiString, conId);
								norneniaDBCommand.CommandText = string.Format(Strings.NORNENIA_ARCHIVE_SELECT_CONTENT_BY_KEYDATA, ct.ContTableName, ct.ContTableDesc.Cont, parameterIn);
								EID eid;
								using (IDataReader dataReader = norneniaDBCommand.ExecuteReader(CommandBehavior.SingleResult))
								{
									if (!dataReader.Read())
									{
										throw new NorneniaArgumentException(Strings.NORNENIA_ARCHIVE_INTERNAL_STRINGS_BASICNAME, LangString.CreateOwnRes(Strings.NORNENIA_ARCHIVE_INTERNAL_DBERROR_NO_CONTENT, new object[] { conId }));
									}
									// Same column layout as in FindContentByDesc, e.g. 13 + 1 + 3
									// = 17 without hybrid store and with 3 fields.
									int num = (ct.HybridStoreEnabled ? 2 : 1);
									int num2 = 13 + num + ct.FieldList.Count;
									string @string = dataReader.GetString(num2);
									eid = new EID(this.config.mServerHash, archive, unit, @string);
									Func<CheckOutStatus> retrieveCoStatus = () => this.config.RetrieveCheckOutStatus(eid, containmentSession.Permissions);
									internalCont = ReadContainment(ct, eid, dataReader, null, retrieveCoStatus, 1, false);
								}
								// The same command is reused for the extension query. The new text
								// refers to the same parameter name, and SetParamValue rebinds
								// index 0 to conId.
								norneniaDBCommand.CommandText = string.Format(Strings.NORNENIA_ARCHIVE_SELECT_EXTENSION_BY_CONID, ct.ExtTableName, ct.ContTableDesc.Ext, parameterIn);
								norneniaDBCommand.SetParamValue(0, conId);
								using (IDataReader dataReader2 = norneniaDBCommand.ExecuteReader(CommandBehavior.SingleResult))
								{
									internalCont.ExtensionsEx = new ListWithDelete<IExtension>(ReadExtension(ct, eid, internalCont.ExtensionCount, dataReader2));
								}
								result = internalCont;
							}
						}
						finally
						{
							if (containmentSession != null)
							{
								((IDisposable)containmentSession).Dispose();
							}
						}
						return result;
					}
				}
			}

			/// <summary>
			/// Returns the stored check-out copy of a document with its property check-out status
			/// set. Returns null when external storage is off, no directory or file is found, or
			/// any exception occurs; exceptions are logged, not rethrown.
			/// </summary>
			private InternalDoc CheckOutProtection(EID eid)
			{
				if (this.config.mUseExternalCheckOutStorage)
				{
					try
					{
						// Server connections search the storage tree for the document's directory.
						// Other connections build the path directly from GetStorageFilename.
						string text = (this.IsServerConnection ? this.GetCOStoragePath(eid) : Path.Combine(this.config.mExternalCheckOutStoragePath, this.GetStorageFilename(eid)));
						if (text == null)
						{
							return null;
						}
						// The copy is the file ARCH_CHECK_OUT_STORAGE_FILE inside that directory.
						text = Path.Combine(text, Strings.ARCH_CHECK_OUT_STORAGE_FILE);
						if (File.Exists(text))
						{
							InternalDoc internalDoc = NorneniaArchiveAccessInt.NorneniaArchiveConnection.ReadShelvedDocumentAnyFormat(text).Item1;
							this.ShelveDocumentPropsCOStatus(internalDoc);
							return internalDoc;
						}
					}
					catch (Exception ex)
					{
						log.Error(string.Format(Strings.ARCH_UNHANDLED_EXCEPTION, eid, this.userName), ex);
					}
				}
				return null;
			}

			/// <summary>
			/// Reads a stored file in either format and reports the format used through IsLegacy.
			/// The first byte decides which reader goes first; a value of 64 tries the binary XML
			/// reader first. A SerializationException rewinds the stream and tries the other
			/// reader. Other exceptions, and any failure of the second reader, propagate.
			/// </summary>
			internal static (InternalDoc Document, bool IsLegacy) ReadShelvedDocumentAnyFormat(string paFileName)
			{
				using (FileStream fileStream = new FileStream(paFileName, FileMode.Open))
				{
					int num = fileStream.ReadByte();
					// Rewinds after peeking so the chosen reader starts at the beginning of the
					// stream.
					fileStream.Position = 0L;
					if (num == 64)
					{
						try
						{
							return (NorneniaArchiveAccessInt.NorneniaArchiveConnection.ReadShelvedDocument(fileStream), false);
						}
						catch (SerializationException)
						{
							fileStream.Position = 0L;
							return (NorneniaArchiveAccessInt.NorneniaArchiveConnection.ReadShelvedDocumentLegacy(fileStream), true);
						}
					}
					try
					{
						return (NorneniaArchiveAccessInt.NorneniaArchiveConnection.ReadShelvedDocumentLegacy(fileStream), true);
					}
					catch (SerializationException)
					{
						fileStream.Position = 0L;
						return (NorneniaArchiveAccessInt.NorneniaArchiveConnection.ReadShelvedDocument(fileStream), false);
					}
				}
			}

			/// <summary>
			/// Opens the file and closes it once the legacy read finishes; FileMode.Open throws if
			/// the file is missing.
			/// </summary>
			internal static InternalDoc ReadShelvedDocumentLegacy(string paFileName)
			{
				using (FileStream fileStream = new FileStream(paFileName, FileMode.Open))
				{
					return NorneniaArchiveAccessInt.NorneniaArchiveConnection.ReadShelvedDocumentLegacy(fileStream);
				}
			}

			/// <summary>
			/// Deserializes with BinaryFormatter through LegacyDocumentBinder, which is disposed
			/// after the graph is read. Like ReadShelvedDocument, it flags the result as shelved
			/// and sorts its contents.
			/// </summary>
			internal static InternalDoc ReadShelvedDocumentLegacy(FileStream fs)
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				using (NorneniaArchiveAccessInt.NorneniaArchiveConnection.LegacyDocumentBinder binder = new NorneniaArchiveAccessInt.NorneniaArchiveConnection.LegacyDocumentBinder())
				{
					binaryFormatter.Binder = binder;
					InternalDoc internalDoc = (InternalDoc)binaryFormatter.Deserialize(fs);
					internalDoc.IsShelvedVersion = true;
					// Contents come back in ContentOrderComparer.Default order, whatever order the
					// file stored them in.
					internalDoc.ContentsEx.Sort(NorneniaArchiveAccessInt.ContentOrderComparer.Default);
					return internalDoc;
				}
			}

			/// <summary>
			/// Writes the layout that ReadShelvedDocumentLegacy reads; FileMode.Create overwrites
			/// any existing file.
			/// </summary>
			internal static void WriteShelvedDocumentLegacy(InternalDoc doc, string paFileName)
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				using (FileStream fileStream = new FileStream(paFileName, FileMode.Create))
				{
					binaryFormatter.Serialize(fileStream, doc);
				}
			}

			/// <summary>
			/// NorneniaArchiveAccess.KnownTypes must cover the types used when writing, or
			/// ReadObject throws SerializationException, which ReadShelvedDocumentAnyFormat
			/// catches. XmlDictionaryReaderQuotas.Max lifts the reader's size limits.
			/// </summary>
			internal static InternalDoc ReadShelvedDocument(FileStream fs)
			{
				using (XmlDictionaryReader xmlDictionaryReader = XmlDictionaryReader.CreateBinaryReader(fs, XmlDictionaryReaderQuotas.Max))
				{
					InternalDoc internalDoc = (InternalDoc)new DataContractSerializer(typeof(InternalDoc), NorneniaArchiveAccess.KnownTypes).ReadObject(xmlDictionaryReader);
					internalDoc.IsShelvedVersion = true;
					internalDoc.ContentsEx.Sort(NorneniaArchiveAccessInt.ContentOrderComparer.Default);
					return internalDoc;
				}
			}

			internal static InternalDoc ReadShelvedDocument(string paFileName)
			{
				using (FileStream fileStream = new FileStream(paFileName, FileMode.Open))
				{
					return NorneniaArchiveAccessInt.NorneniaArchiveConnection.ReadShelvedDocument(fileStream);
				}
			}

			/// <summary>
			/// Counterpart of ReadShelvedDocument, using the same serializer and known types with a
			/// binary XML writer. An existing file is overwritten.
			/// </summary>
			internal static void WriteShelvedDocument(InternalDoc doc, string paFileName)
			{
				using (FileStream fileStream = new FileStream(paFileName, FileMode.Create))
				{
					using (XmlDictionaryWriter xmlDictionaryWriter = XmlDictionaryWriter.CreateBinaryWriter(fileStream))
					{
						new DataContractSerializer(typeof(InternalDoc), NorneniaArchiveAccess.KnownTypes).WriteObject(xmlDictionaryWriter, doc);
					}
				}
			}

			/// <summary>
			/// Returns the first directory under the external storage root, searched recursively,
			/// that matches the EID's path format. Returns null when none matches or external
			/// storage is off.
			/// </summary>
			private string GetCOStoragePath(EID eid)
			{
				if (this.config.mUseExternalCheckOutStorage)
				{
					// PathFormat is called on a copy of the EID that has server hash 0 instead of
					// this server's hash.
					EID eid2 = new EID(0, eid.Archive, eid.ArchiveUnit, eid.DocID);
					// GetDirectories throws when the root does not exist. CheckOutProtection(EID)
					// catches and logs that, then returns null.
					foreach (string text in Directory.GetDirectories(this.config.mExternalCheckOutStoragePath, eid2.PathFormat(), SearchOption.AllDirectories))
					{
						return text;
					}
				}
				return null;
			}

			/// <summary>
			/// Decides whether a stored copy replaces doc, the database description. The copy is
			/// consulted only when doc is null, doc reports IsSelfCheckOut, or doc is
			/// CheckedOutByOtherUser on a server connection. With ignoreMissing true, a null doc
			/// and no copy throws DocumentNotFoundException. Otherwise doc is returned unchanged,
			/// possibly null.
			/// </summary>
			private InternalDoc CheckOutProtection(EID eid, InternalDoc doc, bool ignoreMissing)
			{
				if (doc == null || doc.CheckOutStatus.IsSelfCheckOut() || (doc.CheckOutStatus == CheckOutStatus.CheckedOutByOtherUser && this.IsServerConnection))
				{
					InternalDoc internalDoc = this.CheckOutProtection(eid);
					if (internalDoc != null)
					{
						// A server connection always marks the copy CheckedOutByOtherUser, taking
						// user and machine from doc, or SYSTEM_NAME when doc is null.
						if (this.IsServerConnection)
						{
							internalDoc.CheckOutStatus = CheckOutStatus.CheckedOutByOtherUser;
							internalDoc.CheckOutUser = ((doc == null) ? NorneniaConstants.SYSTEM_NAME : doc.CheckOutUser);
							internalDoc.CheckOutMachine = ((doc == null) ? NorneniaConstants.SYSTEM_NAME : doc.CheckOutMachine);
						}
						else
						{
							// A client connection keeps doc's status, user and machine. With no
							// doc, the copy becomes SelfOpen under this connection's user and
							// machine.
							internalDoc.CheckOutStatus = ((doc == null) ? CheckOutStatus.SelfOpen : doc.CheckOutStatus);
							internalDoc.CheckOutUser = ((doc == null) ? this.userName : doc.CheckOutUser);
							internalDoc.CheckOutMachine = ((doc == null) ? this.userMachine : doc.CheckOutMachine);
						}
						return internalDoc;
					}
				}
				if (ignoreMissing && doc == null)
				{
					throw new DocumentNotFoundException(this, eid.ToString());
				}
				return doc;
			}

			/// <summary>
			/// Applies SetCOStatus to the document's user properties using the unit's document
			/// fields and properties. It then does the same for each content's user properties
			/// using the field list and extension properties. The unit is looked up from the
			/// shelved document's own archive and unit.
			/// </summary>
			private void ShelveDocumentPropsCOStatus(InternalDoc shelvedDoc)
			{
				ArchiveUnit.Information information;
				ArchiveUnit.Information.ContainmentTable containmentTable;
				this.config.GetUnitInfo(shelvedDoc.Archive, shelvedDoc.ArchiveUnit, out information, out containmentTable);
				this.SetCOStatus(shelvedDoc.UserProps, containmentTable.DocumentFields, containmentTable.DocumentProperties, null);
				foreach (IContent content in shelvedDoc.Contents)
				{
					this.SetCOStatus(content.UserProps, containmentTable.FieldList, null, containmentTable.ExtensionProperties);
				}
			}

			private bool AddLatestShelveDocument(EID eid, List<InternalDoc> coChain)
			{
				// The last chain entry serves as the database document, or null when the chain is
				// empty. ignoreMissing is false, so a missing document does not throw here.
				InternalDoc internalDoc = this.CheckOutProtection(eid, (coChain.Count > 0) ? coChain[coChain.Count - 1] : null, false);
				// Appends only results flagged IsShelvedVersion and returns whether anything was
				// appended.
				if (internalDoc != null && internalDoc.IsShelvedVersion)
				{
					coChain.Add(internalDoc);
					return true;
				}
				return false;
			}

			/// <summary>
			/// Returns the stored copy of the document, or null. Only the stopwatch wraps the call;
			/// no lock or session is involved.
			/// </summary>
			public IDocument TryUnshelve(EID eid)
			{
				NorneniaStopWatch.NorneniaStopWatch norneniaStopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, Strings.NORNENIA_ARCHIVE_ACCESS_API_TRY_UNSHELVE, new object[] { eid.Prefix() });
				IDocument result;
				try
				{
					result = this.CheckOutProtection(eid);
				}
				finally
				{
					if (norneniaStopWatch != null)
					{
						((IDisposable)norneniaStopWatch).Dispose();
					}
				}
				return result;
			}

			/// <summary>
			/// Returns a version's description and writes a read audit entry when the unit enables
			/// read logging. A version of 0, or one equal to CheckOutProtection's result, returns
			/// that result with its contents cleared. Any other version returns the loaded
			/// description unchanged. Example: asking for 3 while the stored copy is version 4
			/// returns what RetrieveDesc(3, false) loaded.
			/// </summary>
			public IDocumentDescription RetrieveDesc(EID eid, int version)
			{
				IDocumentDescription result;
				using (new ReadLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, Strings.NORNENIA_ARCHIVE_ACCESS_API_RETRIEVE_DESC, new object[]
					{
						eid.Prefix(),
						version
					}))
					{
						using (NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession containmentSession = new NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession(eid, this))
						{
							if (containmentSession.Permissions.Unit.Settings.ReadLoggingEnabled)
							{
								this.ReadLog(containmentSession.Permissions, ArchiveAuditEvents.DocumentRead, eid, version);
							}
							InternalDoc internalDoc = containmentSession.RetrieveDesc(version, false);
							InternalDoc internalDoc2 = this.CheckOutProtection(eid, internalDoc, true);
							// Not reached when CheckOutProtection throws
							// DocumentNotFoundException.
							containmentSession.Permissions.OperationCompleted = true;
							if (version == 0 || internalDoc2.Version == version)
							{
								// Clearing ContentsEx leaves a description without contents; the
								// other branch keeps contents attached.
								internalDoc2.ContentsEx = null;
								result = internalDoc2;
							}
							else
							{
								result = internalDoc;
							}
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Behaves like the versioned overload with version 0, except that the audit entry is
			/// written without a version.
			/// </summary>
			public IDocumentDescription RetrieveDesc(EID eid)
			{
				using (new ReadLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, Strings.NORNENIA_ARCHIVE_ACCESS_API_RETRIEVE_DESC, new object[] { eid.Prefix() }))
					{
						using (NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession containmentSession = new NorneniaArchiveAccessInt.NorneniaArchiveConnection.ContainmentSession(eid, this))
						{
							if (containmentSession.Permissions.Unit.Settings.ReadLoggingEnabled)
							{
								this.ReadLog(containmentSession.Permissions, ArchiveAuditEvents.DocumentRead, eid);
							}
							InternalDoc internalDoc = containmentSession.RetrieveDesc(0, false);
							InternalDoc internalDoc2 = this.CheckOutProtection(eid, internalDoc, true);
							internalDoc2.ContentsEx = null;
							containmentSession.Permissions.OperationCompleted = true;
							return internalDoc2;
						}
					}
				}
			}
		}
	}
}
