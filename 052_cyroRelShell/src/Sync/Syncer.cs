/*
 * Keeps a local mirror folder tree in step with server documents. Each mirrored file or folder has
 * a sibling ".remote" metadata file, and that file's last-write time marks the last sync point.
 * The ShouldSync methods compare the mirror's write time with its ".remote" file, and with the
 * server version when online, to decide whether to download or upload. MarkFileSynced and the
 * CreateMirror methods then write metadata and align the two timestamps so that later comparisons
 * see no change. Cleanup collects file pairs with no pending local edits and deletes them oldest
 * first until usage is under 80% of a budget, or all of them for -1. It then prunes emptied
 * folders and rewrites the root desktop.ini. A short-lived ".ignore" file shields a pair from
 * cleanup while it is being created, and most methods log exceptions instead of throwing them.
 */
namespace cyroRel.Shell.Sync
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Authentication;

	using log4net;
    using LogicNP.EZShellExtensions;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.CommonItemURI;
    using Nornenia.Unify.Configuration.AppConfig;
    using cyroRel.API;
    using cyroRel.API.Server.Security.Commands.Common;
    using cyroRel.Shell.ShellExtension;
    using cyroRel.Shell.ShellExtension.RecycleBin;
    using cyroRel.Shell.Dialogs;
    using cyroRel.Shell.Metadata;
    using cyroRel.Shell.RibbonUI;
    using cyroRel.Shell.Properties;


    public class Syncer
    {
		internal static readonly ILog log = LogManager.GetLogger(typeof(Syncer));

        /// <summary>
        /// Opens for read with FileShare.ReadWrite, so another process that merely has the file
        /// open does not block the check. Any exception, such as a missing file or a file locked
        /// without read sharing, makes this return false.
        /// </summary>
        public static bool CanOpenFile(string filepath)
        {
            bool canOpen = false;

            try
            {
                using (FileStream fs = File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    fs.Close();
                    canOpen = true;
                }
            }
            catch
            {
            }

            return canOpen;
        }

		/// <summary>
		/// Decides whether the server copy should overwrite the mirror file. The order of checks
		/// matters: a missing pair gives true, an unopenable mirror gives false, a mirror older
		/// than its metadata gives true, and only then is the server asked. An exception anywhere
		/// gives false.
		/// </summary>
		public static bool ShouldSyncFileToMirror(string mirrorPath, bool shouldSetReadonly = true)
		{
			try
			{
				log.Debug(() => $"ShouldSyncFileToMirror({mirrorPath})");

				var remotePath = mirrorPath + ".remote";

				// The condition is also true when only the mirror file is missing.
				if (!File.Exists(mirrorPath) || !File.Exists(remotePath))		// metadata file not exist => should sync
				{
					log.Debug(() => $"ShouldSyncFileToMirror() {remotePath} does not exist - ShouldSync!");
					return true;
				}

				// A file that cannot even be read is left alone, because writing a download over
				// it would fail.
				if (!CanOpenFile(mirrorPath))		// can't open file => should not sync
				{
					log.Debug(() => $"ShouldSyncFileToMirror() {mirrorPath} cannot be opened - Should NOT Sync!");
					return false;
				}

				// Example: mirror written at 10:00 and ".remote" written at 10:05 means the
				// metadata is newer than the content, so a download is requested.
				if (File.GetLastWriteTime(mirrorPath) < File.GetLastWriteTime(remotePath))		// if document less recent that metadata file should sync
				{
					log.Debug(() => $"ShouldSyncFileToMirror() date lower - ShouldSync!");
					return true;
				}

				// When offline, or when the mirror file is empty, the server lookup is skipped and
				// the method falls through to false.
				if (!Worker.Instance.IsOffline && new FileInfo(mirrorPath).Length > 0)
				{
					log.Debug(() => $"ShouldSyncFileToMirror() {mirrorPath} already exists - compare versions");

					var metadata = BaseMetadata.DeSerializeObject<DocumentMetadata>(remotePath);

					if (!new ItemURI(metadata.ItemUri).HasEid)
					{
						log.ErrorFormat("ShouldSyncFileToMirror() itemUri='{0}' has no EID!", metadata.ItemUri);
						return true;
					}

					// RunSync blocks the calling thread until the asynchronous server lookup
					// finishes.
					var fromserver = AsyncHelpers.RunSync(() => Worker.Instance.HierarchyProvider.Document_GetByItemUriAsync(metadata.ItemUri));

					// If the server cannot supply the document, the method still returns true and
					// a download is attempted.
					if (fromserver.OperationResult == HierarchyProviderOperationResult.NotSuccessful ||
						fromserver.Result == null)
					{
						log.ErrorFormat("ShouldSyncFileToMirror() could not retrieve DocumentItemUri='{0}', Path='{1}", metadata.ItemUri, mirrorPath);
						return true;
					}

					var serverdoc = fromserver.Result;

					log.Debug(() => $"ShouldSyncFileToMirror() ServerVersion={serverdoc.Version.ToString()} LocalVersion={metadata.Version.ToString()}" +
										$" ItemUri= {metadata.ItemUri}");

					// On a version mismatch, a mirror newer than its metadata holds edits that
					// have not been uploaded yet. Those edits win and no download happens;
					// otherwise the server version is fetched.
					if (serverdoc.Version != metadata.Version)
					{
						if (File.GetLastWriteTime(mirrorPath) > File.GetLastWriteTime(remotePath))
						{
							log.Info(() => $"Local File {mirrorPath} has not yet been synchronized, opening local version.");
							return false;
						}

						log.Debug(() => $"ShouldSyncFileToMirror() local version {metadata.Version} != server version {serverdoc.Version} - ShouldSync!");

						return true;
					}

					// Versions match, so the result stays false, and the read-only flag is only
					// adjusted from the server document.
					if (shouldSetReadonly)
					{
						Worker.Instance.CheckAndSetReadonly(mirrorPath, serverdoc);
					}
				}
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"ShouldSyncFileToMirror({mirrorPath}) failed");
			}

			return false;
		}

		/// <summary>
		/// Behaves like ShouldSyncFileFromMirror except in the two early cases. A missing ".remote"
		/// file, or an empty one beside a non-empty mirror, gives false here but true there.
		/// </summary>
		public static bool ShouldSyncFileFromMirrorOnlyIfChanged(string mirrorPath)
		{
			try
			{
				log.Debug(() => $"ShouldSyncFileFromMirrorOnlyIfChanged({mirrorPath})");

				var remotePath = mirrorPath + ".remote";

				if (!File.Exists(remotePath))
				{
					return false;
				}

				// A zero-length ".remote" file is the placeholder that CreateMirrorFile writes
				// when no metadata is known yet.
				if (new FileInfo(remotePath).Length == 0 && new FileInfo(mirrorPath).Length > 0)
				{
					return false;
				}

				// The test is strictly greater, so the equal timestamps left by MarkFileSynced
				// mean no upload.
				return File.GetLastWriteTime(mirrorPath) > File.GetLastWriteTime(remotePath);
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"ShouldSyncFileFromMirrorOnlyIfChanged({mirrorPath}) failed");
			}
			return false;
		}

		/// <summary>
		/// Upload decision that treats a mirror file without usable metadata as new and needing
		/// upload.
		/// </summary>
		public static bool ShouldSyncFileFromMirror(string mirrorPath)
		{
			try
			{
				log.Debug(() => $"ShouldSyncFileFromMirror({mirrorPath})");

				var remotePath = mirrorPath + ".remote";

                // no remote - should sync
				if (!File.Exists(remotePath))
				{
					return true;
				}

                // remote equal 0
				if (new FileInfo(remotePath).Length == 0 && new FileInfo(mirrorPath).Length > 0)
				{
					return true;
				}

                // normal logic
				return File.GetLastWriteTime(mirrorPath) > File.GetLastWriteTime(remotePath);
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"ShouldSyncFileFromMirror({mirrorPath}) failed");
			}
			return false;
		}

		/// <summary>
		/// Records a sync point by making the ".remote" write time equal the mirror's, so neither
		/// upload nor download triggers afterwards. Without metadata and without an existing
		/// ".remote" file, an empty placeholder is created instead. throwOnError rethrows after
		/// logging; otherwise a failure returns false.
		/// </summary>
		public static bool MarkFileSynced(string mirrorPath, DocumentMetadata metadata, bool throwOnError = false)
		{
			try
			{
				var remotePath = mirrorPath + ".remote";

				log.Debug(() => $"MarkFileSynced() remotePath={remotePath.ToStringEx()}");

				if (metadata != null)
				{
                    BaseMetadata.SerializeObject<DocumentMetadata>(metadata, remotePath);
					// This must follow the serialization, because writing the metadata resets its
					// write time.
					File.SetLastWriteTime(remotePath, File.GetLastWriteTime(mirrorPath));
				}
				else if (!File.Exists(remotePath))
				{
					// Offset 0 gives the placeholder the mirror's own timestamp. CreateMirrorFile
					// also creates the mirror file itself if it is missing.
					CreateMirrorFile(mirrorPath, 0);
				}
				else
				{
					File.SetLastWriteTime(remotePath, File.GetLastWriteTime(mirrorPath));
				}

				return true;
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"MarkFileSynced({mirrorPath.ToStringEx()},{metadata?.FileName}) failed");

				if (throwOnError)
				{
					throw;
				}

				return false;
			}
		}

		/// <summary>
		/// Ensures both the mirror file and its hidden ".remote" file exist, creating parent
		/// folders as needed. The ".ignore" marker is present during creation so that
		/// GetAllDeleteableFiles skips the pair, and it is removed at the end. Offset shifts the
		/// ".remote" timestamp by that many hours, but only when something was created. Example:
		/// offset -1 leaves the metadata one hour older, so ShouldSyncFileFromMirror sees the
		/// mirror as newer.
		/// </summary>
		public static void CreateMirrorFile(string mirror, int offset)
		{
			try
			{
				var changed = false;

				if (!File.Exists(mirror))
				{
					CreateMirrorFolder(Path.GetDirectoryName(mirror));
					File.Create(mirror + ".ignore").Close();
					File.Create(mirror).Close();
					changed = true;
				}

				var remote = mirror + ".remote";

				if (!File.Exists(remote))
				{
					File.Create(mirror + ".ignore").Close();
					if (!File.Exists(remote))
					{
						File.Create(remote).Close();
					}
					File.SetAttributes(remote, FileAttributes.Hidden);
					changed = true;
				}

				if (changed)
				{
					// Example: mirror written at 12:00 with offset 2 gives ".remote" a write time
					// of 14:00, so ShouldSyncFileToMirror sees the mirror as older and requests a
					// download.
					File.SetLastWriteTime(remote, File.GetLastWriteTime(mirror).AddHours(offset));
				}

				File.Delete(mirror + ".ignore");
			}
			catch (PathTooLongException)
			{
				log.Warn(() => $"Path too long, skipping: {mirror}");
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"CreateMirrorFile({mirror},{offset}) failed");
			}
		}

		/// <summary>
		/// Creates a folder without metadata, so its desktop.ini has no icon and its ".remote" file
		/// is an empty placeholder.
		/// </summary>
		public static void CreateMirrorFolder(string mirror)
		{
			log.Debug(() => $"CreateMirrorFolder({mirror.ToStringEx()})");
			CreateMirrorFolder(mirror, null);
		}

		/// <summary>
		/// Defaults to the worker's mirror root. desktop.ini is rewritten on every call, even when
		/// the root already exists.
		/// </summary>
		public static void CreateRootMirrorFolder(string mirrorRoot = null)
		{
			try
			{
				if (mirrorRoot == null)
				{
					mirrorRoot = Worker.Instance.LocalMirrorRoot;
				}

				log.Debug(() => $"CreateRootMirrorFolder() LocalMirrorRoot={mirrorRoot.ToStringEx()}");

				var desktopini = Path.Combine(mirrorRoot, "desktop.ini");

				if (!Directory.Exists(mirrorRoot))
				{
					Directory.CreateDirectory(mirrorRoot);
				}

				// Deleting first means the write creates a new file rather than overwriting the
				// Hidden and System copy left by an earlier run.
				if (File.Exists(desktopini))
				{
					File.Delete(desktopini);
				}

				File.WriteAllText(desktopini,
					"[.ShellClassInfo]" + Environment.NewLine + 
					"IconResource=" + Path.Combine(Worker.ICONS, "cyroRel_512.ico") + Environment.NewLine + 
					"InfoTip=cyroRel" + Environment.NewLine + 
                    "[ViewState]" + Environment.NewLine + 
					"Mode=" + Environment.NewLine + 
					"Vid=" + Environment.NewLine + 
					"FolderType=Documents" + Environment.NewLine);

				File.SetAttributes(desktopini, FileAttributes.Hidden | FileAttributes.System);

				// Explorer applies a folder's desktop.ini only when the folder carries the System
				// or ReadOnly attribute; the root is also hidden.
				File.SetAttributes(mirrorRoot, FileAttributes.Hidden | FileAttributes.System);

			}
			catch (Exception ex)
			{
				log.Exception(ex, $"CreateRootMirrorFolder() LocalMirrorRoot={mirrorRoot.ToStringEx()} failed");
			}
		}

		/// <summary>
		/// A desktop.ini is written only when the folder is newly created, and the icon line only
		/// when metadata is given. A missing ".remote" file is filled from metadata or made an
		/// empty placeholder, then stamped with the folder's time. An existing one is rewritten
		/// only when the metadata's Modified time is later than the file's write time.
		/// </summary>
		public static void CreateMirrorFolder(string mirror, ElementMetadata metadata)
		{
			try
			{
				var remotemirror = mirror + ".remote";

				if (!Directory.Exists(mirror))
				{
					Directory.CreateDirectory(mirror);

					var content = "[.ShellClassInfo]" + Environment.NewLine +
					  "InfoTip=cyroRel" + Environment.NewLine + "[ViewState]" + Environment.NewLine + "Mode=" + Environment.NewLine + "Vid=" + Environment.NewLine + "FolderType=Documents" + Environment.NewLine;

					if (metadata != null)
					{
						content += "IconResource=" + metadata.GetElementIcon() + Environment.NewLine;
					}

					File.WriteAllText(Path.Combine(mirror, "desktop.ini"), content);

					File.SetAttributes(Path.Combine(mirror, "desktop.ini"), FileAttributes.Hidden | FileAttributes.System);
					// The System attribute makes Explorer read the folder's desktop.ini.
					File.SetAttributes(mirror, FileAttributes.System);
				}

				if (!File.Exists(remotemirror))
				{
					if (metadata != null)
					{
                        BaseMetadata.SerializeObject<ElementMetadata>(metadata, remotemirror);

						_ = Worker.Instance.Formats[metadata.FormatId];
					}
					else
					{
						File.Create(remotemirror).Close();
						File.SetAttributes(remotemirror, FileAttributes.Hidden);
					}

					// AddHours(0) leaves the time unchanged, so metadata and folder share one
					// timestamp.
					File.SetLastWriteTime(remotemirror, File.GetLastWriteTime(mirror).AddHours(0));
				}
				else if (metadata != null)
				{
					if (metadata.Modified.HasValue)
					{
						var lastWrite = File.GetLastWriteTime(remotemirror);
						// Example: ".remote" written at 09:00 and server Modified at 11:00 means
						// the metadata is rewritten and both timestamps are set to 11:00.
						if (lastWrite < metadata.Modified.Value)
						{
							log.Info(() => $"{mirror.ToStringEx()} updated on server, updating local metadata");
                            BaseMetadata.SerializeObject<ElementMetadata>(metadata, remotemirror);
							File.SetLastWriteTime(remotemirror, metadata.Modified.Value.AddHours(0));
							File.SetLastWriteTime(mirror, metadata.Modified.Value.AddHours(0));
						}
					}
				}

			}
			catch (PathTooLongException)
			{
				log.Warn(() => $"Path too long, skipping: {mirror}");
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"CreateMirrorFolder({mirror},{(metadata != null ? metadata.Name.ToStringEx() : "<null>")}) failed");
			}
		}

		/// <summary>
		/// Each half of the pair is checked on its own, so a pair missing one of its files is still
		/// fully removed.
		/// </summary>
		public static void DeleteMirrorFile(string mirror)
		{
			try
			{
				var remotemirror = mirror + ".remote";

				if (File.Exists(mirror))
				{
					File.Delete(mirror);
				}

				if (File.Exists(remotemirror))
				{
					File.Delete(remotemirror);
				}

			}
			catch (Exception ex)
			{
				log.Exception(ex, $"DeleteMirrorFile({mirror.ToStringEx()}) failed");
			}
		}

		/// <summary>
		/// The folder's ".remote" file sits beside the folder, not inside it, so it needs its own
		/// delete after the recursive one.
		/// </summary>
		public static void DeleteMirrorFolder(string mirror)
		{
			try
			{
				var remotemirror = mirror + ".remote";

				if (Directory.Exists(mirror))
				{
					Directory.Delete(mirror, true);
				}

				if (File.Exists(remotemirror))
				{
					File.Delete(remotemirror);
				}

			}
			catch (Exception ex)
			{
				log.Exception(ex, $"DeleteMirrorFolder({mirror.ToStringEx()}) failed");
			}
		}

		public static void RenameMirrorFolder(string mirrorold, string mirrornew)
		{
			try
			{
                // Moves the folder and everything in it; a failure is only logged.
                Directory.Move(mirrorold, mirrornew);
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"RenameMirrorFile({mirrorold.ToStringEx()},{mirrornew}) failed");
			}
		}

		/// <summary>
		/// The two moves run in order. If the second fails, the mirror file stays renamed while its
		/// metadata keeps the old name.
		/// </summary>
		public static void RenameMirrorFile(string mirrorold, string mirrornew)
		{
			try
			{
				var newremotemirror = mirrornew + ".remote";
				var oldremotemirror = mirrorold + ".remote";

				File.Move(mirrorold, mirrornew);
				File.Move(oldremotemirror, newremotemirror);
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"RenameMirrorFile({mirrorold},{mirrornew}) failed");
			}
		}

		/// <summary>
		/// 0 means no limit and returns true at once, and -1 clears every deletable file. The root
		/// folder is recreated afterwards so it exists again with its desktop.ini. The result is
		/// DirDelete's, or false on an exception.
		/// </summary>
		public static bool Cleanup(long maxDiskSpaceInMB)
		{
			try
			{
				log.Debug(()=> $"Cleanup: maxDiskSpaceInMB='{maxDiskSpaceInMB}'");

				if (maxDiskSpaceInMB == 0)
				{
					return true;
				}

				var dir = new DirectoryInfo(Worker.Instance.LocalMirrorRoot);

				bool dirDelSuccess = DirDelete(dir, maxDiskSpaceInMB);
				CreateRootMirrorFolder();

                log.Debug(()=> $"Cleanup: dirDelSuccess='{dirDelSuccess}'");

				return dirDelSuccess;
			}
			catch (Exception ex)
			{
				log.Exception(ex, $"Cleanup for LocalMirrorRoot='{Worker.Instance.LocalMirrorRoot.ToStringEx()}' failed");
				return false;
			}
		}

		/// <summary>
		/// An eviction candidate. The two-argument form describes a mirror file with its metadata;
		/// the one-argument form describes a ".remote" file alone and leaves FilePath null.
		/// </summary>
		public class FileDeleteInfo
		{
			public string FilePath { get; set; }
			public string RemoteFilePath { get; set; }
			public DateTime LastWriteTimeUtc { get; set; }
			public long SizeInBytes { get; set; }

            public FileDeleteInfo(FileInfo originalFile, FileInfo remoteFile)
			{
				FilePath = originalFile.FullName;
				RemoteFilePath = remoteFile.FullName;
				LastWriteTimeUtc = originalFile.LastWriteTimeUtc;
				// The size counts both files, so freeing the pair frees this many bytes.
				SizeInBytes = originalFile.Length + remoteFile.Length;
			}

            public FileDeleteInfo(FileInfo remoteFile)
			{
				RemoteFilePath = remoteFile.FullName;
				LastWriteTimeUtc = remoteFile.LastWriteTimeUtc;
				SizeInBytes = remoteFile.Length;
			}
		}

		/// <summary>
		/// Walks the tree recursively and adds candidates to list. A pair qualifies only when the
		/// mirror is not newer than its ".remote" file and no ".ignore" marker exists, so pending
		/// edits and pairs still being created survive. A ".remote" file with no matching file in
		/// the same folder, which includes a folder's own metadata file, always qualifies. Name
		/// matching is case-sensitive, and errors on one file or subfolder are logged and skipped.
		/// </summary>
		static void GetAllDeleteableFiles(DirectoryInfo dir, List<FileDeleteInfo> list)
		{
			var arrFI = dir.GetFiles().ToList();
			foreach (FileInfo fi in arrFI.Where(fi => string.Equals(fi.Extension, ".remote", StringComparison.InvariantCultureIgnoreCase)))
			{
				try
				{
					string originalFileName = fi.Name.Replace(".remote", string.Empty);
					FileInfo originalFileInfo = arrFI.FirstOrDefault(fi2 => string.Equals(fi2.Name, originalFileName));
					string ignoreFileName = originalFileName + ".ignore";
					FileInfo ignoreFileInfo = arrFI.FirstOrDefault(fi2 => string.Equals(fi2.Name, ignoreFileName));

					if (originalFileInfo != null)
					{
						if (originalFileInfo.LastWriteTimeUtc <= fi.LastWriteTimeUtc && ignoreFileInfo == null)
						{
							list.Add(new FileDeleteInfo(originalFileInfo, fi));
						}
					}
					else
					{
						list.Add(new FileDeleteInfo(fi));
					}
				}
				catch (Exception ex)
				{
					log.Exception(ex, $"Something failed deleting Files for remote='{fi.ToStringEx()}'");
				}
			}

			foreach (DirectoryInfo di in dir.GetDirectories())
			{
				try
				{
					GetAllDeleteableFiles(di, list);
				}
				catch (Exception ex)
				{
					log.Exception(ex, $"Something failed deleting Directory '{di.ToStringEx()}'");
				}
			}
		}

	    /// <summary>
	    /// Deletes a candidate and returns false only on an exception. For a non-empty pair under
	    /// the mailbox path, it reads the metadata's WebServiceId and first removes the shortcut
	    /// for that id. If that shortcut cannot be deleted, the pair is kept. Metadata that cannot
	    /// be read is ignored, and a candidate without a mirror path loses only its ".remote" file.
	    /// </summary>
	    private static bool DeleteFileDeleteInfo(FileDeleteInfo fdi, string mailboxPath)
	    {
			try
			{
				if (!string.IsNullOrEmpty(fdi.FilePath) && !string.IsNullOrEmpty(fdi.RemoteFilePath))
				{
					bool deleteFiles = true;
					// the only purpose of deleting shortcuts is if MailBox Path data has been cleaned up
					if (!string.IsNullOrEmpty(mailboxPath) && fdi.SizeInBytes > 0 && fdi.FilePath.StartsWith(mailboxPath))
					{
						DocumentMetadata dm = null;
						try
						{
							dm = (DocumentMetadata)BaseMetadata.DeSerializeObject<DocumentMetadata>(fdi.RemoteFilePath);
						}
						catch { }
						
						if (dm != null && dm.Document != null)
						{
							string docId = dm.Document[DocumentField.WebServiceId] as string;

							if (!string.IsNullOrEmpty(docId))
							{
								// Example: a docId of "42" gives the path "<mirror
								// root>\MailIDs\~42.lnk".
								string linkPath = Path.Combine(Worker.Instance.LocalMirrorRoot, "MailIDs", ("~" + docId + ".lnk"));
								if (File.Exists(linkPath))
								{
									try
									{
										File.Delete(linkPath);
									}
									catch (Exception ex)
									{
										deleteFiles = false;
										log.Exception(ex, $"Failed to delete linkPath={linkPath.ToStringEx()}");
									}
								}
							}
						}
					}
					

					if (deleteFiles)
					{
						File.Delete(fdi.FilePath);
						File.Delete(fdi.RemoteFilePath);
					}
				}
				else
				{
					File.Delete(fdi.RemoteFilePath);
				}
				return true;
			}
			catch (Exception ex)
			{
				log.Exception(ex);
				return false;
	    	}
	    }

		/// <summary>
		/// Prunes subfolders bottom-up but never deletes dir itself. After a child's own subtree is
		/// processed, a lone desktop.ini is removed, and the child is deleted if nothing remains. A
		/// failed subtree is skipped and reported, so its ancestors stay non-empty and are kept.
		/// </summary>
		private static bool DeleteDirectory(DirectoryInfo dir)
		{
			bool success = true;

			foreach (DirectoryInfo di in dir.GetDirectories())
			{
				try
				{
					if (!DeleteDirectory(di))
					{
						success = false;
						continue;
					}

					var arrFI = di.GetFiles();

					if (arrFI.Length == 1 && string.Equals(arrFI.First().Name, "desktop.ini", StringComparison.InvariantCultureIgnoreCase))
					{
						arrFI.First().Delete();
					}

					if (di.GetFiles().Length == 0 && di.GetDirectories().Length == 0)
					{
						di.Delete();
					}
				}
				catch (Exception ex)
				{
					log.Exception(ex, $"Something failed deleting Directory '{di.ToStringEx()}'");
					success = false;
				}

			}

			return success;
		}

		/// <summary>
		/// Returns the mirror path of the first MailBox site. The empty string returned when none
		/// exists turns off shortcut handling in DeleteFileDeleteInfo.
		/// </summary>
		private static string GetMailBoxPath()
		{
			var si = Worker.Instance.HierarchyProvider.SiteItems.FirstOrDefault(s => (s.SiteType == HierarchySiteType.MailBox));

			if (si != null)
			{
				return Path.Combine(Worker.Instance.LocalMirrorRoot, si.WebDavName);
			}

			return string.Empty;
		}

        /// <param name="maxDiskSpaceInMB">max disk space to use, pass here [-1] to delete all documents (clear cache)</param>
		private static bool DirDelete(DirectoryInfo dir, long maxDiskSpaceInMB)
		{
			bool success = true;

			try
			{
				bool deleteDirectoriesAfterwards = false;

				List<FileDeleteInfo> deleteableFiles = new List<FileDeleteInfo>();
				GetAllDeleteableFiles(dir, deleteableFiles);

                log.Debug(() => $"deleteableFiles.Count='{deleteableFiles.Count}'");

				if (deleteableFiles.Count > 0)
				{
					// Clean up Document Cache - indicate -1
					if (maxDiskSpaceInMB == -1)
					{
						deleteDirectoriesAfterwards = true;
                        
						// MailBox shortcuts live usually in folder MailIDs
						var mailboxPath = GetMailBoxPath();

						// With -1 every candidate is attempted, and individual failures neither
						// stop the loop nor change the result.
						foreach (var fi in deleteableFiles.OrderBy(d => d.LastWriteTimeUtc))
						{
							DeleteFileDeleteInfo(fi, mailboxPath);
						}
					}
					else
					{
						var sumListInBytes = deleteableFiles.Sum(d => d.SizeInBytes);
						var limitMaxDiskSpaceInBytes = (maxDiskSpaceInMB * 80 / 100) * 1024 * 1024;

						log.Debug(() => $"sumListInBytes='{sumListInBytes}', limitMaxDiskSpaceInBytes='{limitMaxDiskSpaceInBytes}'");

						if (sumListInBytes > limitMaxDiskSpaceInBytes)
						{
							deleteDirectoriesAfterwards = true;

							var mailboxPath = GetMailBoxPath();
							
							log.Debug(() => $"mailboxPath='{mailboxPath.ToStringEx()}'");
							
                            // iterate ordering by file date
							foreach (var fi in deleteableFiles.OrderBy(d => d.LastWriteTimeUtc))
							{
								// Sizes are subtracted only for deletions that succeeded, so
								// failed deletions still count toward the limit.
								if (DeleteFileDeleteInfo(fi, mailboxPath))
								{
									sumListInBytes -= fi.SizeInBytes;
									if (sumListInBytes <= limitMaxDiskSpaceInBytes)
									{
										// we don't need to delete all these files. max disk size is below 80%
										break;
									}
								}
							}

							log.Debug(() => $"After deleting files: sumListInBytes='{sumListInBytes}'");
						}
					}
				}

                log.Debug(() => $"deleteDirectoriesAfterwards='{deleteDirectoriesAfterwards}'");

				if (deleteDirectoriesAfterwards)
				{
					success = DeleteDirectory(dir);
				}

			}
			catch (Exception ex)
			{
				log.Exception(ex, $"DirDelete for dir='{dir.ToStringEx()}' failed");
				success = false;
			}
		    log.Debug(() => $"success='{success}'");
			return success;
		}
    }
}
