/*
 * Handles the file side of archived content: replacing or keeping a document's stored files,
 * fetching a file's content, byte range, retention date and info, and purging. Every public entry
 * point takes the write lock on readerWriterLock with sc_iLockTimeout and times itself with a
 * stopwatch. Helpers called from inside a locked method, such as GetFile from GetFileByConID, take
 * the same lock again while it is still held. Reads go through _fillInFileOutData, which picks a
 * store by the kind of FileID (HSM, hybrid store, local storage or one of several OtherID wrapper
 * types) and fills a FileOut. Writes open a NorneniaArchiveContext for the archive and unit taken
 * from config, run their commands, and end with Commit.
 */
using Nornenia.ArchiveFileAccess;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using Nornenia.Match;
using log4net;
using Microsoft.Win32;
using PipeMethodCalls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Nornenia.Archive.API;

namespace Nornenia.Archive
{
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		/// <summary>
		/// The archive access object (the object reached from the client).
		/// </summary>
		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{
			#region Private Methods


			/// <summary>
			/// Tar i mot ett dokument i arkivet.
			/// </summary>
			/// <param name="eid">Externt id på dokumentet i arkivet</param>
			/// <param name="archive">Arkivet:s nummer</param>
			/// <param name="unit">Enheten:s nummer</param>
			private void ArchiveContent_old(EID eid, Int16 archive, Int16 unit, String sDefaultRetention)
			{
				// The lock and the stopwatch cover the whole method, from the lookup through the
				// deletes to the commit. The stopwatch logs the archive, the unit and the
				// retention value.
				using (var autonomousLock = new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
				using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog,
						Strings.Archiving_content,
						new Object[] { archive, unit, sDefaultRetention }))
				{
                    ArchiveServerConfig.ArchiveInfo ar;
                    ArchiveServerConfig.ArchiveInfo.UnitInfo dbUnit;
                    // Resolves the archive and unit numbers to their config entries. Both are
                    // needed to create the context and later to build file ids from rows.
                    this.config.GetArchiveAndUnit(archive, unit, out ar, out dbUnit);

					using (var context = NorneniaArchiveContext.Create(ar, dbUnit, this, this.RawMode))
					{
						// sc is extra column text appended to the select. It starts with the
						// due-date piece, then adds the hash columns when hash codes are enabled,
						// then the hybrid-store piece when that store is on. With both flags set
						// it holds all three pieces in that order.
						String sc = Strings.Due_date.FormatWith(Strings.Delete_prefixed_row);

                        if (context.Unit.HashCodesEnabled)
						{
							sc += Strings.HASH_COLUMNS;
                        }

                        if (context.Unit.HybridStoreEnabled)
                        {
                            sc += " " + Strings.SKIP_BYES;
                        }

                        using (NorneniaDBCommand dbGetFile = context.NewCommand())
						using (NorneniaDBCommand dbUpdateFile = context.NewCommand())
						{
							#region Strings

							// Without a retention value, rows are selected and updated by the
							// document id. With one, the select matches on the retention value and
							// the update writes that value to the row with the document id.
							// AddParameterIn is used as a format argument, so its return value is
							// what String.Format places in the SQL.
							if (String.IsNullOrEmpty(sDefaultRetention))
							{
								dbGetFile.CommandText = String.Format(Nornenia.Archive.V4.Archive.SelectFilesByDocId,
									context.Unit.FileTable.Ext,
									context.Unit.FileTable.Cont,
									dbGetFile.AddParameterIn("ExtId", DbType.AnsiString, eid.DocID),
									1, sc);

								dbUpdateFile.CommandText = String.Format(Nornenia.Archive.V4.Archive.UpdateFilesByDocId,
									context.Unit.FileTable.Ext,
									context.Unit.FileTable.Cont,
									dbUpdateFile.AddParameterIn("ExtId", DbType.AnsiString, eid.DocID),
									1);
							}
							else
							{
								dbGetFile.CommandText = String.Format(Nornenia.Archive.V4.Archive.SelectFilesByRetention,
									context.Unit.FileTable.Ext,
									dbGetFile.AddParameterIn("RetainData", DbType.AnsiString, sDefaultRetention),
									1, sc);

								dbUpdateFile.CommandText = String.Format(@"UPDATE {0} SET RETAINDATA = 
								{1} WHERE DocID = {2}"
									,
									context.Unit.FileTable.Ext,
									dbUpdateFile.AddParameterIn("RetainData", DbType.AnsiString, sDefaultRetention),
									dbUpdateFile.AddParameterIn("ExtId", DbType.AnsiString, eid.DocID));
							}

							#endregion Strings

							// Collects every file found by the select. The files are deleted only
							// after the reader is closed and the update has run.
							var toDel = new List<FileID>();

							#region Set Retention
							using (IDataReader dr = dbGetFile.ExecuteReader())
							{
								while (dr.Read())
								{
									// Column 0 holds the HSM file id text and column 1 a numeric
									// file id. A non-zero number is used directly; otherwise
									// _arArchiveFileIDHelper builds the id from the row, and empty
									// results are dropped.
									String hsmFileId = dr.GetString(0);
									Int64 fileID = DBAccess.ConvertValue(dr, 1, (Int64)0);

									if (fileID != 0)
									{
										toDel.Add(new FileID(fileID));
									}
									else
									{
										var fid = _arArchiveFileIDHelper(dbUnit, eid, hsmFileId, dr, 1);
										if (!fid.IsEmpty())
										{
											toDel.Add(fid);
										}
									}
								}
							}
							#endregion Set Retention

							#region Update Toc
							// The update runs once for the whole document, after all rows have
							// been read into toDel.
							dbUpdateFile.ExecuteNonQuery();
							#endregion

							#region Release
							// Each delete is tried on its own. A failure is logged as a warning
							// with the document, the file and the message, and the loop goes on,
							// so one bad file stops neither the other deletes nor the commit.
							foreach (FileID fid in toDel)
							{
								try
								{
									Delete(context, fid, true);
								}
								catch (Exception ex)
								{
									log.WarnFormat(Strings.Archive_extra_deleted, eid, fid, ex.Message);
								}
							}
							#endregion

							// Only units whose parameters contain the IsSerial key get
							// SafeSetSerial, and here the retention value is passed on.
							if (dbUnit.Parameters.ContainsKey(Strings.IsSerial))
							{
								SafeSetSerial(context, eid, sDefaultRetention);
							}

							// Commit and the Committed flag are reached only if no earlier step
							// threw.
							context.Commit();
							context.Committed = true;
						}
					}
				}
			}

			#region ArchiveContent
			/// <summary>
			/// Replaces the stored file of an extension for a piece of content. With no extension
			/// it falls back to ArchiveContent_old. Otherwise it reads the extension's existing
			/// row, saves the new file, writes the content row, removes the old stored copies and
			/// commits. In this path sDefaultRetention is matched against the content id.
			/// </summary>
			private void ArchiveContent(EID eid, Int16 archive, Int16 unit, String sDefaultRetention, IExtension in_ext)
			{
				using (var autonomousLock = new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
				using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog,
						Strings.Archiving_content,
						new Object[] { archive, unit, sDefaultRetention }))
				{
					// A null extension hands the whole job to ArchiveContent_old, which takes the
					// same lock again while this one is held.
					if (in_ext == null)
					{
						ArchiveContent_old(eid, archive, unit, sDefaultRetention);
						return;
					}

					#region ArchiveContent1
					// Only an InternalExtension is accepted, and never one with ExType Nornenia3.
					// Either case throws NorneniaArgumentException naming the offending type.
					InternalExtension iExt = in_ext as InternalExtension;
					if (iExt == null)
					{
						throw new NorneniaArgumentException("ExtType", LangString.CreateOwnRes("UnknownExtensionType", in_ext.GetType().ToString()));
					}
					if (iExt.ExType == ExtensionType.Nornenia3)
					{
						throw new NorneniaArgumentException("ExtType", LangString.CreateOwnRes("UnknownExtensionType", iExt.ExType.ToString()));
					}

					ArchiveServerConfig.ArchiveInfo ar;
					ArchiveServerConfig.ArchiveInfo.UnitInfo dbUnit;
					this.config.GetArchiveAndUnit(archive, unit, out ar, out dbUnit);

					using (NorneniaArchiveContext context = NorneniaArchiveContext.Create(ar, dbUnit, this, this.RawMode))
					{
						// These defaults mean "no previous file": zero ids and status, and null
						// codes. They stay that way when the lookup finds no row, so none of the
						// old-copy deletes below run.
						Int64 oldHsmID = 0;
						int oldFileStatus = 0;
						String hashCode = null;
						String shortCode = null;
						long fileID_other = 0;

						#region GetOldExtension
						using (NorneniaDBCommand c = context.NewCommand())
						{
							// The optional hash and hybrid-store columns are added to the select
							// only when the unit enables them. The reader indices used below
							// therefore depend on the same two flags.
							c.CommandText = string.Format(@"Select t.{0}, t.FileStatus, {2} {3} {4} from {0} t where t.ConId={1}",
								dbUnit.FileTable.Ext,
								c.AddParameterIn("RetainData", DbType.AnsiString, sDefaultRetention),
								c.AddParameterIn("FileExType", DbType.Int32, Convert.ToInt32(iExt.ExType)),
								dbUnit.HashCodesEnabled ? " fu.HashCode, fu.ShortCode, " : "",
								dbUnit.HybridStoreEnabled ? "fu.FileID" : ""
							);

							using (IDataReader idr = c.ExecuteReader())
							{
								// A row means the extension already exists, so its id and version
								// are kept and IsNew is cleared. With no row, a fresh id comes
								// from CreateID and IsNew is set.
								if (idr.Read())
								{
									iExt.ExtId = idr.GetString(0);
									iExt.IsNew = false;
									iExt.ExtVer = DBAccess.ConvertValue(idr, 1, 1);
									oldFileStatus = DBAccess.ConvertValue(idr, 2, 1);
									oldHsmID = DBAccess.ConvertValue(idr, 3, (long)0);
									// i starts at 3, the last fixed column, so the optional
									// columns are read in the order they were appended. With both
									// flags on, the hash code is at 4, the short code at 5 and the
									// file id at 6. With only hybrid on, the file id is at 4.
									int i = 3;
									if (dbUnit.HashCodesEnabled)
									{
										hashCode = DBAccess.ConvertValue(idr, ++i, (string)null);
										shortCode = DBAccess.ConvertValue(idr, ++i, (string)null);
									}

									if (dbUnit.HybridStoreEnabled)
										fileID_other = DBAccess.ConvertValue(idr, ++i, (long)0);
								}
								else
								{
									iExt.ExtId = CreateID();
									iExt.IsNew = true;
								}
							}
						}
						#endregion

						// When the status is still zero or no EID was passed, the main-table row
						// for the content id supplies the document id and the status. A missing
						// row throws. A null eid is then built from the system id, the archive,
						// the unit and that document id.
						if (oldFileStatus == 0 || eid == null)
						{
							#region geting eid
							using (IDataReader dr = context.TableArchive.ExecuteSelect(
								context.MainTable,
								Strings.PrefCol_ExtId + dbUnit.FileTable.Cont,
								DocIDColName, sDefaultRetention))
							{
								if (dr.Read())
								{
									string sDocID = DBAccess.ConvertValue(dr, 0, "");
									oldFileStatus = DBAccess.ConvertValue(dr, 1, 0);
									if (eid == null)
									{
										eid = new EID(config.SystemId, ar.Number, dbUnit.Number, sDocID);
									}
								}
								else
								{
									throw new NorneniaArgumentException("DocID", LangString.CreateOwnRes("SpecifiedDocIDIsInvalid", sDefaultRetention));
								}
							}
							#endregion
						}
						// now is in UTC and is used when saving the file; ttNow, its local time,
						// goes into the content row.
						var now = DateTime.UtcNow;
						var ttNow = now.ToLocalTime();

						// The new file is saved and the content row is written before any old copy
						// is removed. If either step throws, the deletes below are never reached.
						FileID fileID = SaveExtensionFile(context, eid, iExt.ExtId, iExt.File, dbUnit.StorageOptions, 0, now);
						writeContent(context, sDefaultRetention, oldFileStatus, ttNow, iExt, null);

						// Each old location read from the row is removed: the HSM file by its id,
						// the local-storage file rebuilt from its hash and short code, and the
						// hybrid-store file by its id. The hybrid delete's result is stored but
						// not checked.
						if (oldHsmID != 0)
						{
							hsmFileAccess.DeleteFile(oldHsmID);
						}

						if (!string.IsNullOrEmpty(hashCode))
						{
							var localStorage = NorneniaLocalStorage.CreateFromSaved(eid, iExt.ExtId, hashCode, shortCode, "");
							localStorageAccess.DeleteFile(localStorage);
						}


						if (fileID_other != 0)
						{
							var delete = ar.HybridStore.DeleteFile(fileID_other);
						}


						// Serial units get SafeSetSerial with null here, whereas
						// ArchiveContent_old passes the retention value.
						if (dbUnit.Parameters.ContainsKey(Strings.IsSerial))
						{
							SafeSetSerial(context, eid, null);
						}

						context.Commit();
						context.Committed = true;
					}
					#endregion
				}
			}
            #endregion

            /// <summary>
            /// Tar ut ett dokument från arkivet med angiven conId.
            /// </summary>
            /// <param name="archive">Arkivets nummer</param>
            /// <param name="unit">Enhetens nummer</param>
            /// <param name="conId">Innehållets id</param>
            public FileOut GetFileByConID(Int16 archive, Int16 unit, String conId)
			{
                // Looks the content up through RetrieveContent and returns its File.Id through
                // GetFile, which takes the lock again.
                using (new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog,
                        Strings.Getting_document,
                        new object[] { conId }))
                {
                    FileID fileID = RetrieveContent(archive, unit, conId).File.Id;
                    return GetFile(fileID);
                }
            }

            /// <summary>
			/// Retrieves the resention date of the specified file.
			/// </summary>
			public DateTime? GetFileRetention(FileID fileID)
			{
                // Only HSM and hybrid-store ids yield a retention date; every other id returns
                // null.
                using (new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog,
                        Strings.Getting_file_retention,
                        new Object[] { fileID.IsHsm() }))
                {
                    DateTime? retentionDate = null;
                    if (fileID.IsHsm())
                    {
                        // For HSM, TryGetRetentionDate reads the date out of the file-info
                        // dictionary.
                        return HsmFileAccess.TryGetRetentionDate(hsmFileAccess.GetFileInfo(fileID.HsmID));
                    }
                    else if (fileID.OtherID != null && fileID.OtherID.GetType() == typeof(HybridStoreFile))
                    {
                        var hybridFile = (HybridStoreFile)fileID.OtherID;
                        // The hybrid store comes from the archive named by the id's ArchiveId.
                        retentionDate = config.GetArchive(hybridFile.ArchiveId)
                            .HybridStore.GetFileRetentionDate(hybridFile.HsFileId);
                    }

                    return retentionDate;
                }
            }

			/// <summary>
			/// Gets the file info.
			/// </summary>
			/// <param name="fileID">The file ID.</param>
			/// <returns>Returns the file info as an <see cref="IDictionary{string, string}"/></returns>
			public IDictionary<string, string> GetFileInfo(FileID fileID)
			{
                using (new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog,
                        Strings.Getting_file_info,
                        new Object[] { fileID.IsHsm() }))
                {
                    // Dispatch compares exact types with GetType(), so a subclass of
                    // HybridStoreFile or NorneniaLocalStorage falls into the last branch. This
                    // differs from the as-casts in _fillInFileOutData.
                    if (fileID.IsHsm())
                    {
                        return hsmFileAccess.GetFileInfo(fileID.HsmID);
                    }
                    else if (fileID.OtherID != null && fileID.OtherID.GetType() == typeof(HybridStoreFile))
                    {
                        var hybridFile = (HybridStoreFile)fileID.OtherID;
                        return config.GetArchive(hybridFile.ArchiveId)
                            .HybridStore.GetFileInfo(hybridFile.HsFileId);
                    }
                    else if (fileID.OtherID != null && fileID.OtherID.GetType() == typeof(NorneniaLocalStorage))
                    {
                        var localStorage = (NorneniaLocalStorage)fileID.OtherID;
                        return localStorageAccess.GetFileInfo(localStorage);
                    }
                    else
                    {
                        // create our own dictionary (maybe in the future much more will be filled in).
                        var dictionary = new Dictionary<string, string>() { };
                        // Any other id gets a dictionary with only the OtherID type name and its
                        // ToString text. With no OtherID the dictionary is empty.
                        if (fileID.OtherID != null)
                        {
                            dictionary["Otherid_type"] = fileID.OtherID.GetType().FullName;
                            dictionary["Otherid_id"] = fileID.OtherID.ToString();
                        }
                        return dictionary;
                    }
                }
            }

            /// <summary>
            /// The checks run in a fixed order: HSM, hybrid, local storage, Nornenia3, retrieve action,
            /// duplicate, shelved, gzip, attachments, empty. Any other id type throws.
            /// </summary>
            private void _fillInFileOutData(FileID fileID, ref FileOut fileOut)
            {
                // HSM is tested first, before OtherID is looked at, so an id that counts as HSM
                // never reaches the other branches.
                if (fileID.IsHsm())
                {
                    hsmFileAccess.GetFile(fileID.HsmID, ref fileOut);
                    return;
                }

                // HSM and hybrid fill the caller's FileOut in place through ref. Local storage,
                // duplicate, shelved, gzip, attachments and empty replace it with a new value.
                var hybridFile = fileID.OtherID as HybridStoreFile;
                if(hybridFile != null)
                {
                    config.GetArchive(hybridFile.ArchiveId)
                        .HybridStore.GetFile(hybridFile.HsFileId, ref fileOut);
                    return;
                }

                var localStorage = fileID.OtherID as NorneniaLocalStorage;
                if (localStorage != null)
                {
                    fileOut = localStorageAccess.GetFile(localStorage);
                    return;
                }

                var fileInfo = fileID.OtherID as Nornenia3File;
                if (fileInfo != null)
                {
                    // A Nornenia3 file needs either a Centera id or a path to locate its content.
                    if (string.IsNullOrEmpty(fileInfo.CenteraID) && string.IsNullOrEmpty(fileInfo.Path))
                    {
                        throw new ArgumentOutOfRangeException("fileInfo");
                    }
                    GetNorneniaFileAccess().GetFile(fileInfo, ref fileOut);
                    return;
                }

                var retrieveActionFile = fileID.OtherID as RetrieveActionFile;
                if (retrieveActionFile != null)
                {
                    GetFile(retrieveActionFile, ref fileOut);
                    return;
                }

                // A duplicate is resolved by calling the public GetFile on the FileID it wraps.
                // That call takes the lock again and runs the full dispatch, including the server
                // check and the post hook, for the inner id.
                var fileIdDuplicate = fileID.OtherID as FileIdDuplicate;
                if (fileIdDuplicate != null)
                {
                    fileOut = GetFile(fileIdDuplicate.FileID);
                    return;
                }

                var fileIdSheleved = fileID.OtherID as FileIdSheleved;
                if (fileIdSheleved != null)
                {
                    // The shelved path is joined to config.ShelvedFilesPath. The stream is opened
                    // read-only and shares read and delete. It goes into the FileOut open,
                    // together with the stored Md5 and the stream's length.
                    var fs = new FileStream(Path.Combine(config.ShelvedFilesPath, fileIdSheleved.FilePath), FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
                    fileOut = new FileOut(fs, fileIdSheleved.Md5, fs.Length);
                    return;
                }

                var fileIdGZip = fileID.OtherID as FileIdGZip;
                if (fileIdGZip != null)
                {
                    fileOut = _resolveGZipFile(fileIdGZip);
                    return;
                }

                var fileIdAttachments = fileID.OtherID as FileIdAttachments;
                if (fileIdAttachments != null)
                {
                    fileOut = _resolveAttachmentsFile(fileIdAttachments);
                    return;
                }

                var fileIdEmpty = fileID.OtherID as FileIdEmpty;
                if (fileIdEmpty != null)
                {
                    fileOut = fileIdEmpty.resolve_Empty();
                    return;
                }


                // the last thing to check is if we haven't added our type.
                throw new FileIdTypeInvalidException(this, fileID.OtherID.GetType().ToString());
            }

            /// <summary>
            /// Fix the requested file.
            /// </summary>
            /// <param name="fileID">The file to retrieve</param>
            /// <returns>Returns a FileOut with the requested file.</returns>
            public FileOut GetFile(FileID fileID)
            {
                using (new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog,
                        Strings.Getting_file,
                        new Object[] { fileID.IsHsm() }))
                {
                    // If _GetFileFromServer returns true, its FileOut is returned at once, and
                    // both the local dispatch and _PostGetFile are skipped. Otherwise
                    // _fillInFileOutData fills the FileOut and _PostGetFile runs on it before it
                    // is returned.
                    FileOut fileOut = default(FileOut);
                    if (c5c8690082be1a7616736cbb34cfaa3c7._GetFileFromServer(this, null, fileID, ref fileOut)) return fileOut;
                    _fillInFileOutData(fileID, ref fileOut);
                    c5c8690082be1a7616736cbb34cfaa3c7._PostGetFile(this, null, fileID, ref fileOut);
                    return fileOut;
                }
            }

            /// <summary>
            /// Returns up to length bytes starting at position. Hybrid-store files ask the store
            /// for the range directly; all others are fetched whole and then wrapped.
            /// </summary>
            public FileOut GetFileRange(FileID fileID, long position, long length)
            {
                using (new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog,
                        Strings.Getting_file,
                        new Object[] { fileID.IsHsm() }))
                {
                    FileOut fileOut = default(FileOut);
                    if (c5c8690082be1a7616736cbb34cfaa3c7._GetFileFromServer(this, null, fileID, ref fileOut)) return fileOut;
                    var hybridFile = fileID.OtherID as HybridStoreFile;
                    if (hybridFile != null)
                    {
                        config.GetArchive(hybridFile.ArchiveId)
                            .HybridStore.GetFileRange(hybridFile.HsFileId, position, length, ref fileOut);
                    }
                    else
                    {
                        _fillInFileOutData(fileID, ref fileOut);
                        // The length is clipped to what remains after position. For a 1000-byte
                        // file, position 900 and length 500 give 100.
                        var adjusted_length = Math.Min(length, fileOut.FileSize - position);
                        var rangeStream = new ReadStreamRange(fileOut.File, position, adjusted_length);
                        // The FileOut now exposes only the range stream, and FileSize reports the
                        // clipped length instead of the full file size.
                        fileOut.File = rangeStream;
                        fileOut.FileSize = adjusted_length;
                    }

                    c5c8690082be1a7616736cbb34cfaa3c7._PostGetFile(this, null, fileID, ref fileOut);
                    return fileOut;
                }
            }

            /// <summary>
            /// Tar ut flera flieer (dokument eller flödesfiler) från respektive arkiv.
            /// </summary>
            /// <param name="fileID">Array med referenser till respektive fil</param>
            public FileOut[] GetFile(FileID[] fileID)
            {
                // Files are fetched one at a time in array order, each through GetFile with its
                // own hook calls. An exception on any file ends the whole call, and no partial
                // array is returned.
                using (new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
                {
                    FileOut[] ret = new FileOut[fileID.Length];
                    for (int i = 0; i < ret.Length; i++)
                    {
                        ret[i] = GetFile(fileID[i]);
                    }
                    return ret;
                }
            }


            #endregion Get Files

            #region Delete Files


            /// <summary>
            /// Purges with no callback and no modification-date filter, and the returned count is
            /// discarded.
            /// </summary>
            public void Purge(EID eid)
            {
                Purge(eid, null, null);
            }

            /// <summary>
            /// Purges saved files from an archive, from the specified time of creation
            /// </summary>
            /// <param name="eid">the EID of the archived content with files that are to be deleted</param>
            /// <param name="callback">callback to call for each file, if wishing to make a decision on whether to delete this particular file.</param>
            /// <param name="lastModified">the last modification date, is used to determine whether to delete a file.</param>
            /// <returns>The number of deleted jobs</returns>
            public int Purge(EID eid, Func<PurgeFileInfo, bool> callback, DateTime? lastModified)
            {
                // _get_context picks the context from the EID, and _purge does the work. Its count
                // is returned only after Commit succeeds.
                using (new AutoWriteLock2(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch sw = NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, 
                    Strings.Purging,
                    new object[] { eid.Prefix() }))
                {
                    using (var context = _get_context(eid))
                    {
                        var ret = _purge(eid, callback, lastModified, context);
                        context.Commit();
                        return ret;
                    }
                }
            }

            #endregion
 
		}
	}
}
