/*
 * Rebuilds archived mail and document files whose attachments were stored as separate contents,
 * and folds those contents back into one primary content when a document is stored. On store,
 * RestoreAttachments(InternalDoc) and NormalizeNewFiles replace a content's file id with a
 * FileIdAttachments or FileIdGZip wrapper and reset its size to -1. On read, the GetFileData
 * overloads take those wrappers apart: they decompress the GZip data, or load the primary file and
 * write each attachment back into it by path, by number or through EmlFile. ApplyDoi works on
 * client-side contents and rebuilds the primary file before upload. Every attachment copy is
 * checked against its stored MD5, and a mismatch throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using static Nornenia.DB.DBAccess;
using Nornenia.Match;
using Nornenia.Plugins;
using Nornenia.Utils;
using Nornenia.Audit;
using System.Collections.Concurrent;
using System.Data.Common;
using Nornenia;
using Nornenia.Archive.API;
namespace Nornenia.Archive
{
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{
			/// <summary>
			/// Adds to the update command only values whose Changed flag is set and whose
			/// descriptor is not hidden. A MaxLength of 0 means the column is set without a length.
			/// Each value must be a DescValue and its Name must be in the descriptor, or the cast
			/// or the lookup throws.
			/// </summary>
			private void SetDescValues(NorneniaDBCommandBuilder.Update cmd, ICollection<IDescValue> values, IDictionary<string, DescValueInfo> descriptor)
			{
				using (IEnumerator<IDescValue> enumerator = values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						DescValue dv = (DescValue)enumerator.Current;
						if (!dv.Changed)
						{
							continue;
						}
						
						DescValueInfo dvi = descriptor[dv.Name];
						if (!dvi.IsHidden)
						{
							if (dvi.MaxLength != 0)
							{
								cmd.AddSet(dv.Name, dvi.DbType, dv.Value, dvi.MaxLength);
							}
							else
							{
								cmd.AddSet(dv.Name, dvi.DbType, dv.Value);
							}
						}
					}
				}
			}
			
			/// <summary>
			/// Does the same as SetDescValues but without the Changed filter, so every visible
			/// value is written, for example when a row is first filled.
			/// </summary>
			private void SetNewDescValues(NorneniaDBCommandBuilder.Update cmd, ICollection<IDescValue> values, IDictionary<string, DescValueInfo> descriptor)
			{
				using (IEnumerator<IDescValue> enumerator = values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						DescValue dv = (DescValue)enumerator.Current;
						DescValueInfo dvi = descriptor[dv.Name];
						if (!dvi.IsHidden)
						{
							
							if (dvi.MaxLength != 0)
							{
								cmd.AddSet(dv.Name, dvi.DbType, dv.Value, dvi.MaxLength);
							}
							else
							{
								cmd.AddSet(dv.Name, dvi.DbType, dv.Value);
							}
						}
					}
				}
			}
			
			/// <summary>
			/// Falls back to the Translator string for key 70421 when userName is null or empty.
			/// </summary>
			private string HsmUser
			{
				get
				{
					if (!string.IsNullOrEmpty(userName))
					{
						return userName;
					}
					
					return Translator.GetString(70421);
				}
			}
			
			/// <summary>
			/// Returns userMachine, or the same Translator fallback as HsmUser when it is null or
			/// empty.
			/// </summary>
			private string HsmPassword
			{
				get
				{
					if (!string.IsNullOrEmpty(userMachine))
					{
						return userMachine;
					}
					
					return Translator.GetString(70421);
				}
			}
			
			/// <summary>
			/// Hashes the data in the same pass that copies it, in 32 KB blocks. All bytes are
			/// already written to dst before the hash is compared, so a mismatch throws
			/// NorneniaDataCorruptionException after dst holds the full, unverified data.
			/// </summary>
			private void CopyWithCheckMd5(Md5Value expectedHash, Stream src, Stream dst)
			{
				using (MD5 md = MD5.Create())
				{
					byte[] buffer = new byte[32768];
					int readed;
					for (readed = src.Read(buffer, 0, buffer.Length); readed > 0; readed = src.Read(buffer, 0, buffer.Length))
					{
						md.TransformBlock(buffer, 0, readed, buffer, 0);
						dst.Write(buffer, 0, readed);
					}
					
					// A zero-length final block only finishes the hash, so md.Hash covers exactly
					// the bytes that were copied.
					byte[] endBlock = md.TransformFinalBlock(buffer, 0, 0);
					Md5Value calculatedHash = new Md5Value(md.Hash);
					if (calculatedHash != expectedHash)
					{
						throw new NorneniaDataCorruptionException(this, expectedHash.ToString(), calculatedHash.ToString());
					}
				}
			}
			
			/// <summary>
			/// Buffers the whole input in memory and opens it as a message. Each attachment slot is
			/// refilled through the callback, and the saved result comes back rewound to position
			/// 0.
			/// </summary>
			public MemoryStream RestoreAttachmentsMsg(Stream fileIn, Func<int, FileOut> getAttachmentByNumber)
			{
				MemoryStream msgStream = new MemoryStream();
				fileIn.CopyTo(msgStream);
				msgStream.Position = 0L;
				using (OutlookStorage.Message msg = new OutlookStorage.Message(msgStream, true))
				{
					int attachmentsCount = msg.Attachments.Count;
					for (int i = 0; i < attachmentsCount; i++)
					{
						RestoreAttachment(getAttachmentByNumber, msg, i);
					}
					
					MemoryStream result = new MemoryStream();
					msg.Save(result);
					result.Position = 0L;
					return result;
				}
			}
			
			/// <summary>
			/// Swaps a non-memory stream for an in-memory copy and disposes the original. It is
			/// passed by ref so the caller's FileOut holds the new stream. The copy starts at the
			/// source's current position.
			/// </summary>
			private void EnsureMemoryStream(ref FileOut src)
			{
				if (src.File is MemoryStream)
				{
					return;
				}
				
				MemoryStream mem = new MemoryStream();
				src.File.CopyTo(mem);
				src.File.Dispose();
				src.File = mem;
				mem.Position = 0L;
			}
			
			/// <summary>
			/// Reuses the stream when it is already a MemoryStream. Otherwise it copies the stream
			/// through Helper.CopyWithCheck against src.Md5. Either way the result is rewound.
			/// </summary>
			private MemoryStream GetMemoryStream(FileOut src)
			{
				MemoryStream mem = src.File as MemoryStream;
				if (mem == null)
				{
					mem = new MemoryStream();
					Helper.CopyWithCheck(src.File, mem, src.Md5);
				}
				
				mem.Position = 0L;
				return mem;
			}
			
			/// <summary>
			/// Each fetched attachment stays in the DisposableList until
			/// OutlookStorage.RestoreAttachments has read it. The streams are disposed only when
			/// the method returns.
			/// </summary>
			private MemoryStream RestoreAttachmentsByPath(Stream src, FileIdAttachments.AttachmentFile[] attachments)
			{
				new MemoryStream();
				List<OutlookStorage.AttachmenData> attachs = new List<OutlookStorage.AttachmenData>(attachments.Length);
				using (DisposableList<FileOut> fes = new DisposableList<FileOut>())
				{
					FileIdAttachments.AttachmentFile[] array = attachments;
					foreach (FileIdAttachments.AttachmentFile a in array)
					{
						FileOut fo = GetFile(a.File);
						EnsureMemoryStream(ref fo);
						fes.Add(fo);
						OutlookStorage.AttachmenData d = new OutlookStorage.AttachmenData(a.AttachmentPath);
						d.Data = fo.File;
						attachs.Add(d);
					}
					
					return OutlookStorage.RestoreAttachments(src, attachs);
				}
			}
			
			/// <summary>
			/// Attachments whose Attach_Method is 0 are left as they are. A value of 6 writes into
			/// a named stream inside a sub-storage, and any other value writes into a stream chosen
			/// by id. GetNumberOrDefault is given the position a as its fallback number.
			/// </summary>
			private void RestoreAttachment(Func<int, FileOut> getAttachmentByNumber, OutlookStorage.Message msg, int a)
			{
				OutlookStorage.Attachment at = msg.Attachments[a];
				int attachmentNumber = at.GetNumberOrDefault(a);
				int attachMethod = at.Attach_Method;
				bool isMsg = attachMethod == 6;
				if (attachMethod == 0)
				{
					return;
				}
				
				using (FileOut f = getAttachmentByNumber(attachmentNumber))
				{
					// A FileOut without a stream means nothing is stored for this attachment
					// number, so the slot keeps its current content.
					if (f.File == null)
					{
						return;
					}
					
					using (OutlookStorage sr = isMsg ? at.GetSubStorageForWrite(Translator.GetString(70432)) : null)
					{
						using (Stream subStream = isMsg ? sr.GetSubStreamForWriteStrm(Translator.GetString(70491), false, false) : at.GetSubStreamForWriteByIdStrm(Translator.GetString(70473), true, Translator.GetString(70482)))
						{
							if (subStream == null)
							{
								return;
							}
							
							// The stream is truncated first, so a shorter restored file leaves no
							// bytes of the old content behind its end.
							subStream.SetLength(0L);
							string prop = msg.ReadStoragePath();
							CopyWithCheckMd5(f.Md5, f.File, subStream);
						}
					}
				}
			}
			
			/// <summary>
			/// Decompresses the whole primary file into memory. leaveOpen is true so that gzData's
			/// own using block disposes its stream.
			/// </summary>
			private FileOut GetFileData(FileIdGZip id)
			{
				MemoryStream mem = new MemoryStream();
				string fileName;
				Md5Value md5;
				long fileSize;
				FileOut result;
				using (FileOut gzData = GetFile(id.PrimaryFile))
				{
					GZipStream gzs = new GZipStream(gzData.File, CompressionMode.Decompress, true);
					gzs.CopyTo(mem);
					mem.Position = 0L;
					// When the stored name ends in either of two Translator suffixes, that
					// extension is removed. Otherwise the name is kept unchanged.
					if (!gzData.FileName.EndsWith(Translator.GetString(70508), StringComparison.InvariantCultureIgnoreCase) && !gzData.FileName.EndsWith(Translator.GetString(70515), StringComparison.InvariantCultureIgnoreCase))
					{
						fileName = gzData.FileName;
					}
					else
					{
						fileName = Path.GetFileNameWithoutExtension(gzData.FileName);
					}
					
					
					// MD5 and size are computed from the decompressed bytes, not from the stored
					// compressed file.
					md5 = Md5Value.CreateMD5(mem.ToArray());
					fileSize = mem.Length;
					result = new FileOut(mem, md5, fileSize)
					{FileName = fileName};
				}
				
				return result;
			}
			
			/// <summary>
			/// Only the three primary file types are handled; any other type throws
			/// ArgumentException. Without attachments the primary file is returned as stored.
			/// MsgFile ids go through RestoreEmlAttachments and the other two types through
			/// RestoreMsgAttachments.
			/// </summary>
			private FileOut GetFileData(FileIdAttachments id)
			{
				if (id.FileType == FileIdAttachments.PrimaryFileType.MicrosoftFile || id.FileType == FileIdAttachments.PrimaryFileType.EmlFile || id.FileType == FileIdAttachments.PrimaryFileType.MsgFile)
				{
					bool noAttachments = id.Attachments == null || id.Attachments.Length == 0;
					FileID primaryContentId = id.EmbeddedFiles();
					if (noAttachments)
					{
						return GetFile(primaryContentId);
					}
					
					using (FileOut fo = GetFile(primaryContentId))
					{
						MemoryStream msgStream;
						if (id.FileType == FileIdAttachments.PrimaryFileType.MsgFile)
						{
							msgStream = RestoreEmlAttachments(id, fo);
						}
						else
						{
							msgStream = RestoreMsgAttachments(id, fo);
						}
						
						// The hash is computed over the rebuilt stream, and then the stream is
						// rewound so the caller reads it from its start.
						Md5Value md5 = Md5Value.CreateMD5(msgStream, true);
						long fileSize = msgStream.Length;
						msgStream.Position = 0L;
						FileOut result = new FileOut(msgStream, md5, fileSize)
						{FileName = fo.FileName};
						return result;
					}
				}
				
				throw new ArgumentException(string.Format(Translator.GetString(70524), id.FileType));
			}
			
			/// <summary>
			/// The callback maps an attachment index to the stored file with that AttachmentIndex.
			/// First throws InvalidOperationException when no entry matches.
			/// </summary>
			private MemoryStream RestoreEmlAttachments(FileIdAttachments id, FileOut primaryFile)
			{
				var result = EmlFile.RestoreAttachments(primaryFile.File, (int j)=>
				                                        {
				                                        	var f = GetFile(id.Attachments.First(c => c.AttachmentIndex == j).File);
				                                        	return f.File;
				                                        });
				return result;
			}
			
			/// <summary>
			/// Path-based restore is used only when every entry has an AttachmentPath. This array
			/// is never empty here, because GetFileData returns earlier when there are no
			/// attachments.
			/// </summary>
			private MemoryStream RestoreMsgAttachments(FileIdAttachments id, FileOut primaryFile)
			{
				FileIdAttachments.AttachmentFile[] attachForMsg = id.Attachments;
				MemoryStream result;
				if (attachForMsg.All(c => c.AttachmentPath != null))
				{
					result = RestoreAttachmentsByPath(primaryFile.File, id.Attachments);
				}
				else
				{
					result = RestoreAttachmentsMsg(primaryFile.File, (j)=>
					                                                                {
					                                                                	var a = id.Attachments.FirstOrDefault(c => c.AttachmentIndex == j);
					                                                                	// Returns default(FileOut) when no stored entry has
					                                                                	// this index.
					                                                                	return a == null ? default(FileOut) : GetFile(a.File);
					                                                                });
				}
				
				return result;
			}
			
			/// <summary>
			/// Walks the contents backwards. Contents whose index is -2, 1 or 11 get one Translator
			/// suffix removed from their name, which cuts 4 characters, and the index is lowered by
			/// one: -2 becomes -1, 1 becomes 0 and 11 becomes 10. Their size is reset to -1 and
			/// their id is wrapped in a FileIdGZip, the id type that GetFileData(FileIdGZip)
			/// decompresses.
			/// </summary>
			private void NormalizeNewFiles(InternalDoc unit)
			{
				for (int i = unit.ContentsEx.Count - 1; i >= 0; i--)
				{
					IContent c = unit.ContentsEx[i];
					int attachIndex = unit.ContentsEx[i].GetValue(Translator.GetString(70593), 0);
					if (attachIndex == -2 || attachIndex == 1 || attachIndex == 11)
					{
						string name = c.File.Name;
						if (name.EndsWith(Translator.GetString(70515), StringComparison.InvariantCultureIgnoreCase))
						{
							name = name.Substring(0, name.Length - 4);
							NorneniaFileInfo pfi2 = c.File as NorneniaFileInfo;
							if (pfi2 != null)
							{
								c.File.ChangeClientFileName(name);
							}
							else
							{
								pfi2.Name = name;
							}
						}
						if (attachIndex == -2)
						{
							attachIndex = -1;
						}
						if (attachIndex == 1)
						{
							attachIndex = 0;
						}
						if (attachIndex == 11)
						{
							attachIndex = 10;
						}
						c.UserProps[Translator.GetString(70593)].SetValue(attachIndex, false);
						NorneniaFileInfo pfi = (NorneniaFileInfo)c.File;
						pfi.size = -1L;
						pfi.id.OtherID = new FileIdGZip(c.File.Id);
					}
				}
			}
			
			/// <summary>
			/// The main content is the first one whose value for Translator key 58107 is -1, with
			/// -2 used when the key is missing. Without a main content nothing changes.
			/// </summary>
			private void RestoreAttachments(InternalDoc unit)
			{
				
				
				InternalCont main = null;
				List<FileIdAttachments.AttachmentFile> attachment = null;
				int count = unit.ContentsEx.Count;
				for (int i = 0; i < count; i++)
				{
					if (unit.ContentsEx[i].GetValue(Translator.GetString(58107), -2) == -1)
					{
						main = (InternalCont)unit.ContentsEx[i];
						break;
					}
				}
				
				if (main == null)
				{
					return;
				}
				
				List<InternalCont> attachmentsToRemove = null;
				List<int> attachmentsToRemoveIndex = null;
				// Collects attachments in reverse, so the index list is in descending order. The
				// RemoveAt calls below can then run in list order without shifting indices that
				// are still to be removed.
				for (int j = count - 1; j >= 0; j--)
				{
					int attachmentNumber = unit.ContentsEx[j].GetValue(Translator.GetString(58107), -2);
					if (attachmentNumber == -1)
					{
						continue;
					}
					
					var a = (InternalCont)unit.ContentsEx[j];
					string lastAttachmentModTime = a.GetUserValue<string>(Translator.GetString(70628), null);
					// Negative numbers with no modification time are not treated as attachments
					// and stay in place.
					if (string.IsNullOrEmpty(lastAttachmentModTime) && attachmentNumber < 0)
					{
						continue;
					}
					
					if (attachmentsToRemove == null)
					{
						attachmentsToRemove = new List<InternalCont>();
					}
					
					if (attachmentsToRemoveIndex == null)
					{
						attachmentsToRemoveIndex = new List<int>();
					}
					
					if (attachment == null)
					{
						attachment = new List<FileIdAttachments.AttachmentFile>();
					}
					
					attachment.Add(new FileIdAttachments.AttachmentFile(a.File.Id, attachmentNumber, lastAttachmentModTime));
					attachmentsToRemove.Add(a);
					attachmentsToRemoveIndex.Add(j);
				}
				
				if (main != null)
				{
					bool isEml = main.File.Name.EndsWith(Translator.GetString(70657), StringComparison.InvariantCultureIgnoreCase);
					// An EML main content is wrapped even when it has no attachments, with a null
					// array. The other types need at least one attachment.
					if (attachment == null && !isEml)
					{
						return;
					}
					
					FileIdAttachments idDoi = null;
					NorneniaFileInfo pfi = (NorneniaFileInfo)main.File;
					if (isEml)
					{
						idDoi = new FileIdAttachments(main.File.Id, FileIdAttachments.PrimaryFileType.EmlFile, attachment == null ? null : attachment.ToArray());
						pfi.name = Path.GetFileNameWithoutExtension(main.File.Name);
					}
					else if (main.File.Name.EndsWith(Translator.GetString(70674), StringComparison.InvariantCultureIgnoreCase))
					{
						idDoi = new FileIdAttachments(main.File.Id, FileIdAttachments.PrimaryFileType.MicrosoftFile, attachment.ToArray());
					}
					else if (main.File.Name.EndsWith(Translator.GetString(70683), StringComparison.InvariantCultureIgnoreCase))
					{
						idDoi = new FileIdAttachments(main.File.Id, FileIdAttachments.PrimaryFileType.MsgFile, attachment.ToArray());
					}
					else
					{
						return;
					}
					
					if (attachmentsToRemove != null)
					{
						if (unit.HiddenContents == null)
						{
							unit.HiddenContents = attachmentsToRemove;
						}
						else
						{
							unit.HiddenContents.AddRange(attachmentsToRemove);
						}
						
						if (attachmentsToRemoveIndex != null)
						{
							attachmentsToRemoveIndex.ForEach(j => unit.ContentsEx.RemoveAt(j));
						}
					}
					
					// After this block the document shows a single content. Its number becomes -2,
					// and size -1 together with the new OtherID stand for the combined file.
					IDescValue dv = null;
					if (main.UserProps.TryGetValue(Translator.GetString(58107), out dv))
					{
						dv.SetValue(-2, false);
					}
					unit.ContentCount = 1;
					pfi.size = -1L;
					pfi.id.OtherID = idDoi;
				}
			}
			
			/// <summary>
			/// Uses -5 as the value for a content that has no number, so it matches no real
			/// attachment. When nothing matches, a new content is made from the template with a new
			/// ID and is appended.
			/// </summary>
			private InternalCont FindInternalContByAttachmentNumber(InternalDoc unit, int attachmentNumber)
			{
				foreach (InternalCont item in unit.ContentsEx)
				{
					if (item.GetValue(Translator.GetString(58107), -5) == attachmentNumber)
					{
						return item;
					}
				}
				
				InternalCont result = (InternalCont)ConTemplate(unit.Archive, unit.ArchiveUnit);
				result.ConId = CreateID();
				result.AttachmentIndex = attachmentNumber;
				unit.ContentsEx.Add(result);
				return result;
			}
			
			/// <summary>
			/// Returns the stored value only when it exists, has a value and is marked Changed;
			/// otherwise defaultValue is returned. Convert.ChangeType turns, for example, a long 3
			/// into an int 3, and throws when the types can't be converted.
			/// </summary>
			private T GetTypedValue<T>(IDictionary<string, IDescValue> userProps, string name, T defaultValue)
			{
				IDescValue descValue = null;
				if (!userProps.TryGetValue(name, out descValue))
				{
					return defaultValue;
				}
				
				if (descValue != null && descValue.HasValue && descValue.Changed)
				{
					return (T)Convert.ChangeType(descValue.Value, typeof(T));
				}
				
				return defaultValue;
			}
			
			/// <summary>
			/// Works only when the first content has data and its lowercased extension equals one
			/// of two Translator strings.
			/// </summary>
			private void ApplyDoi(InternalDoc unit)
			{
				if (unit.ContentsEx.Count == 0 || unit.ContentsEx[0].File.Size == 0L)
				{
					return;
				}
				
				IContent main = unit.ContentsEx[0];
				string ext = Path.GetExtension(main.File.Name).ToLower();
				if (!string.Equals(ext, Translator.GetString(70674)) && !string.Equals(ext, Translator.GetString(70683)))
				{
					return;
				}
				
				// When any content has a changed number other than -5 or -2, the attachments are
				// only prepared, with the forced flag, and the primary file is not rebuilt.
				for (int i = unit.ContentsEx.Count - 1; i >= 0; i--)
				{
					int attachmentNumber = GetTypedValue(unit.ContentsEx[i].UserProps, Translator.GetString(58107), -5);
					if (attachmentNumber != -5 && attachmentNumber != -2)
					{
						PrepareAttachments(unit, true);
						return;
					}
				}
				
				int mainAttachNumber = GetTypedValue(main.UserProps, Translator.GetString(58107), -5);
				PrepareAttachments(unit, main.File.Changed);
				if (main.File.ClientFile != null)
				{
					// A non-memory client stream is copied into memory with an MD5 check before it
					// is rebuilt.
					MemoryStream primaryContent = main.File.ClientFile as MemoryStream;
					if (primaryContent == null)
					{
						primaryContent = new MemoryStream();
						Helper.CopyWithCheck(main.File.ClientFile, primaryContent, main.File.ClientMd5);
						primaryContent.Position = 0L;
					}
					
					MemoryStream dst = null;
					// The content count is taken before the primary file is rebuilt, and that
					// earlier count is the value stored in the unit property below.
					int attachmentCount = unit.Contents.Count;
					if (string.Equals(ext, Translator.GetString(70674)))
					{
						dst = CreateDoiMsg(unit, primaryContent);
					}
					else if (string.Equals(ext, Translator.GetString(70683)))
					{
						dst = CreateDoiEml(unit, primaryContent);
					}
					else
					{
						dst = CreateDoiMsg(unit, primaryContent);
					}
					
					SetValueSafe(unit.UserProps, Translator.GetString(70692), (IDescValue dv)=>
					             {
					             	dv.Value = attachmentCount;
					             });
					
					// The rebuilt stream is hashed and rewound before it replaces the client file,
					// and the main content is then marked -1.
					Md5Value md5 = Md5Value.CreateMD5(dst, true);
					dst.Position = 0L;
					main.File.SetClientFile(dst, main.File.Name, dst.Length, md5);
					main.UserProps[Translator.GetString(58107)].Value = -1;
				}
			}
		}
	}
}
