using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cyroRel.API;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Shell.Common.Sync
{
 /// <summary>
 /// Provides helpers for syncing files to a mirror.
 /// </summary>
 public class Syncer
 {
  internal static readonly ILogger log = Log.ForContext<Syncer>();
  private static Worker CommonWorker => Worker.Instance;
  private static IHierarchyProvider HierarchyProvider => CommonWorker.HierarchyProvider;

  /// <summary>
  /// Checks whether a file can be opened for read.
  /// </summary>
  public static bool CanOpenFile(string filepath)
  {
   try
   {
    var stream = File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    stream.Close();
    return true;
   }
   catch { return false; }
  }

  /// <summary>
  /// Determines if a mirror file must be synced from server.
  /// </summary>
  public static bool ShouldSyncFileToMirror(string mirrorPath, bool shouldSetReadonly = true)
  {
   try
   {
    log.Debug("ShouldSyncFileToMirror({MirrorPath})", mirrorPath);

    string remotePath = mirrorPath + ".remote";
    if (!File.Exists(mirrorPath) || !File.Exists(remotePath))
    {
     log.Debug("ShouldSyncFileToMirror() {RemotePath} does not exist - ShouldSync!", remotePath);
     return true;
    }
    // A file that is locked for reading is being used elsewhere; syncing it now would fail or
    // clobber it, so it is left alone.
    if (!CanOpenFile(mirrorPath))
    {
     log.Debug("ShouldSyncFileToMirror() {MirrorPath} cannot be opened - Should NOT Sync!", mirrorPath);
     return false;
    }

    // A companion newer than the mirror file means the server copy was stamped later than the
    // local content, so the file is stale and must be fetched.
    if (File.GetLastWriteTime(mirrorPath) < File.GetLastWriteTime(remotePath))
    {
     log.Debug("ShouldSyncFileToMirror() date lower - ShouldSync!", remotePath);
     return true;
    }

    // The version check needs the server; offline, or for an empty placeholder, the timestamp test
    // above decides alone and the method returns false.
    if (!Worker.Instance.IsOffline && new FileInfo(mirrorPath).Length > 0)
    {
     log.Debug("ShouldSyncFileToMirror() {MirrorPath} already exists - compare versions", mirrorPath);
     var localMetadata = BaseMetadata.DeSerializeObject<DocumentMetadata>(remotePath);

     if (!new ItemURI(localMetadata.ItemUri).HasEid)
     {
      log.Error("ShouldSyncFileToMirror() itemUri={ItemUri} has no EID!", localMetadata.ItemUri);
      return true;
     }

     var tnResult = AsyncHelpers.RunSync(() => HierarchyProvider.Document_GetByItemUriAsync(localMetadata.ItemUri, false));
     if (tnResult.IsFailure || tnResult.Result == null)
     {
      log.Error("ShouldSyncFileToMirror() could not retrieve DocumentItemUri={ItemUri}, Path={MirrorPath}", localMetadata.ItemUri, mirrorPath);
      return true; // if the current version is not available, we at least want to sync that (could be collection)
     }
     var serverMetadata = tnResult.Result;

     log.Debug("ShouldSyncFileToMirror() ServerVersion={ServerVersion} LocalVersion={LocalVersion} ItemUri={ItemUri}", serverMetadata.Version, localMetadata.Version, localMetadata.ItemUri);

     if (serverMetadata.Version != localMetadata.Version)
     {
      // if local modification date is newer, the file was not synchronized
      if (File.GetLastWriteTime(mirrorPath) > File.GetLastWriteTime(remotePath))
      {
       log.Information("Local File {MirrorPath} has not yet been synchronized, opening local version.", mirrorPath);
       return false;
      }

      log.Debug("ShouldSyncFileToMirror() local version {LocalVersion} != server version {ServerVersion} - ShouldSync!", localMetadata.Version, serverMetadata.Version);
      return true;
     }
     else if (shouldSetReadonly)
      CommonWorker.CheckAndSetReadonly(mirrorPath, serverMetadata);
    }
   }
   catch (Exception ex)
   {
    log.Error(ex, "ShouldSyncFileToMirror({MirrorPath}) failed", mirrorPath);
   }

   return false;
  }

  /// <summary>
  /// Determines if a local mirror file should be synced to server.
  /// Only true if mirror has been modified directly.
  /// </summary>
  public static bool ShouldSyncFileFromMirrorOnlyIfChanged(string mirrorPath)
  {
   try
   {
    log.Debug("ShouldSyncFileFromMirrorOnlyIfChanged({MirrorPath})", mirrorPath);

    string remotePath = mirrorPath + ".remote";
    if (!File.Exists(remotePath)) // if the remote path is missing, there is something wrong
     return false;

    // A zero-byte companion is a bare placeholder with no server metadata, so its timestamp cannot
    // show a real local change.
    if (new FileInfo(remotePath).Length == 0 && new FileInfo(mirrorPath).Length > 0) // if the remote file has zero Bytes and the mirror has some we shouldn't sync
     return false;

    return File.GetLastWriteTime(mirrorPath) > File.GetLastWriteTime(remotePath);
   }
   catch (Exception ex)
   {
    log.Error(ex, "ShouldSyncFileFromMirrorOnlyIfChanged({MirrorPath}) failed", mirrorPath);
   }

   return false;
  }

  /// <summary>
  /// Determines if mirror file modification is newer than remote.
  /// </summary>
  public static bool ShouldSyncFileFromMirror(string mirrorPath)
  {
   try
   {
    log.Debug("ShouldSyncFileFromMirror({MirrorPath})", mirrorPath);

    string remotePath = mirrorPath + ".remote";
    if (!File.Exists(remotePath))
     return true;

    // Unlike the OnlyIfChanged variant, a missing or empty companion here counts as a reason to
    // upload.
    if (new FileInfo(remotePath).Length == 0 && new FileInfo(mirrorPath).Length > 0)
     return true;

    return File.GetLastWriteTime(mirrorPath) > File.GetLastWriteTime(remotePath);
   }
   catch (Exception ex)
   {
    log.Error(ex, "ShouldSyncFileFromMirror({MirrorPath}) failed", mirrorPath);
   }

   return false;
  }

  /// <summary>
  /// Marks a mirror file as synced to its server version.
  /// </summary>
  public static bool MarkFileSynced(string mirrorPath, DocumentMetadata metadata, bool throwOnError = false)
  {
   try
   {
    string remotePath = mirrorPath + ".remote";
    log.Debug("MarkFileSynced() remotePath={RemotePath}", remotePath);

    if (metadata != null)
    {
     BaseMetadata.SerializeObject(metadata, remotePath);
     // The companion takes the mirror file's timestamp, so the "mirror newer than companion" tests
     // read the pair as in sync until the mirror is edited again.
     File.SetLastWriteTime(remotePath, File.GetLastWriteTime(mirrorPath));
    }
    else
    {
     if (!File.Exists(remotePath))
      CreateMirrorFile(mirrorPath, 0);
     else
      File.SetLastWriteTime(remotePath, File.GetLastWriteTime(mirrorPath));
    }

    return true;
   }
   catch (Exception ex)
   {
    log.Error(ex, "MarkFileSynced({MirrorPath},{FileName}) failed", mirrorPath, metadata?.FileName);

    if (throwOnError)
     throw;

    return false;
   }
  }

  /// <summary>
  /// Creates a placeholder mirror file and remote companion.
  /// </summary>
  public static void CreateMirrorFile(string mirror, int offset)
  {
   try
   {
    bool shouldSetTime = false;
    if (!File.Exists(mirror))
    {
     CreateMirrorFolder(Path.GetDirectoryName(mirror));
     // The .ignore marker exists while placeholders are being created, so the cleanup scan skips
     // the pair meanwhile. It is removed at the end only on success; if an exception occurs it
     // stays behind.
     File.Create(mirror + ".ignore").Close();
     File.Create(mirror).Close();
     shouldSetTime = true;
    }

    string metadata = mirror + ".remote";
    if (!File.Exists(metadata))
    {
     File.Create(mirror + ".ignore").Close();
     // Rechecked because another process may have created the companion after the first check.
     if (!File.Exists(metadata))
      File.Create(metadata).Close();
     File.SetAttributes(metadata, FileAttributes.Hidden);
     shouldSetTime = true;
    }

    if (shouldSetTime)
     File.SetLastWriteTime(metadata, File.GetLastWriteTime(mirror).AddHours(offset));

    File.Delete(mirror + ".ignore");
   }
   catch (PathTooLongException ex)
   {
    log.Warning(ex, "Path too long, skipping {Mirror}", mirror);
   }
   catch (Exception ex)
   {
    log.Error(ex, "CreateMirrorFile({Mirror},{Offset}) failed", mirror, offset);
   }
  }

  /// <summary>
  /// Creates a mirror folder.
  /// </summary>
  public static void CreateMirrorFolder(string mirror)
  {
   log.Debug("CreateMirrorFolder({Mirror})", mirror);
   CreateMirrorFolder(mirror, null);
  }

  /// <summary>
  /// Creates the local mirror root folder with desktop.ini metadata.
  /// </summary>
  public static void CreateRootMirrorFolder(string mirrorRoot = null)
  {
   try
   {
    if (mirrorRoot == null)
     mirrorRoot = CommonWorker.LocalMirrorRoot;

    log.Debug("CreateRootMirrorFolder() LocalMirrorRoot={MirrorRoot}", mirrorRoot);

    string path = Path.Combine(mirrorRoot, "desktop.ini");

    if (!Directory.Exists(mirrorRoot))
     Directory.CreateDirectory(mirrorRoot);

    if (File.Exists(path))
     File.Delete(path);

    // The file is deleted first because a hidden, system-flagged desktop.ini cannot be overwritten
    // in place by WriteAllText.
    File.WriteAllText(path,
     "[.ShellClassInfo]" + Environment.NewLine +
     "IconResource=" + Path.Combine(Worker.ICONS, "cyroRel_512.ico") + Environment.NewLine +
     "InfoTip=cyroRel" + Environment.NewLine +
     "[ViewState]" + Environment.NewLine +
     "Mode=" + Environment.NewLine +
     "Vid=" + Environment.NewLine +
     "FolderType=Documents" + Environment.NewLine
     );
    File.SetAttributes(path, FileAttributes.Hidden | FileAttributes.System);
    // Explorer reads desktop.ini only when the folder carries the System or ReadOnly attribute.
    File.SetAttributes(mirrorRoot, FileAttributes.Hidden | FileAttributes.System);
   }
   catch (Exception ex)
   {
    log.Error(ex, "CreateRootMirrorFolder() LocalMirrorRoot={MirrorRoot} failed", mirrorRoot.ToStringEx());
   }
  }

  /// <summary>
  /// Creates a mirror folder and sets metadata for it.
  /// </summary>
  public static void CreateMirrorFolder(string mirror, ElementMetadata metadata)
  {
   try
   {
    var remote = mirror + ".remote";
    if (!Directory.Exists(mirror))
    {
     Directory.CreateDirectory(mirror);
     string config =
      "[.ShellClassInfo]" + Environment.NewLine +
      "InfoTip=cyroRel" + Environment.NewLine +
      "[ViewState]" + Environment.NewLine +
      "Mode=" + Environment.NewLine +
      "Vid=" + Environment.NewLine +
      "FolderType=Documents" + Environment.NewLine;
     if (metadata != null)
      config += "IconResource=" + metadata.GetElementIcon() + Environment.NewLine;

     File.WriteAllText(Path.Combine(mirror, "desktop.ini"), config);
     File.SetAttributes(Path.Combine(mirror, "desktop.ini"), FileAttributes.Hidden | FileAttributes.System);
     // The System attribute makes Explorer apply this folder's desktop.ini.
     File.SetAttributes(mirror, FileAttributes.System);
    }

    if (!File.Exists(remote))
    {
     if (metadata != null)
     {
      BaseMetadata.SerializeObject(metadata, remote);
      var format = CommonWorker.Formats[metadata.FormatId];
     }
     else
     {
      File.Create(remote).Close();
      File.SetAttributes(remote, FileAttributes.Hidden);
     }
     File.SetLastWriteTime(remote, File.GetLastWriteTime(mirror).AddHours(0));
    }
    else
    {
     if (metadata != null && metadata.Modified.HasValue)
     {
      // Companion metadata is rewritten only when the server modification time is newer. Both
      // timestamps are then set to it, so the next call sees no change.
      if (File.GetLastWriteTime(remote) < metadata.Modified.Value)
      {
       log.Information("{Mirror} updated on server, updating local metadata", mirror);
       BaseMetadata.SerializeObject(metadata, remote);
       File.SetLastWriteTime(remote, metadata.Modified.Value.AddHours(0));
       File.SetLastWriteTime(mirror, metadata.Modified.Value.AddHours(0));
      }
     }
    }
   }
   catch (PathTooLongException ex)
   {
    log.Warning(ex, "Path too long, skipping {Mirror}", mirror);
   }
   catch (Exception ex)
   {
    log.Error(ex, "CreateMirrorFolder({Mirror},{MetadataName}) failed", mirror, metadata != null ? metadata.Name.ToStringEx() : "<null>");
   }
  }

  /// <summary>
  /// Deletes a mirror file and its remote companion.
  /// </summary>
  public static void DeleteMirrorFile(string mirror)
  {
   try
   {
    var remote = mirror + ".remote";
    if (File.Exists(mirror))
     File.Delete(mirror);
    if (File.Exists(remote))
     File.Delete(remote);
   }
   catch (Exception ex)
   {
    log.Error(ex, "DeleteMirrorFile({Mirror}) failed", mirror.ToStringEx());
   }
  }

  /// <summary>
  /// Deletes a mirror folder and its remote companion.
  /// </summary>
  public static void DeleteMirrorFolder(string mirror)
  {
   try
   {
    var remote = mirror + ".remote";
    if (Directory.Exists(mirror))
     Directory.Delete(mirror, true);
    if (File.Exists(remote))
     File.Delete(remote);
   }
   catch (Exception ex)
   {
    log.Error(ex, "DeleteMirrorFolder({Mirror}) failed", mirror.ToStringEx());
   }
  }

  /// <summary>
  /// Renames a mirror folder.
  /// </summary>
  public static void RenameMirrorFolder(string mirrorold, string mirrornew)
  {
   try
   {
    Directory.Move(mirrorold, mirrornew);
   }
   catch (Exception ex)
   {
    log.Error(ex, "RenameMirrorFile({MirrorOld},{MirrorNew}) failed", mirrorold, mirrornew);
   }
  }

  /// <summary>
  /// Renames a mirror file and its remote companion.
  /// </summary>
  public static void RenameMirrorFile(string mirrorold, string mirrornew)
  {
   try
   {
    var newremote = mirrornew + ".remote";
    var oldremote = mirrorold + ".remote";
    File.Move(mirrorold, mirrornew);
    // The companion moves after the file, so if the second move fails the file is renamed while
    // its companion keeps the old name.
    File.Move(oldremote, newremote);
   }
   catch (Exception ex)
   {
    log.Error(ex, "RenameMirrorFile({MirrorOld},{MirrorNew}) failed", mirrorold, mirrornew);
   }
  }

  /// <summary>
  /// Cleans up old files to stay within disk space quota.
  /// </summary>
  public static bool Cleanup(long maxDiskSpaceInMB)
  {
   try
   {
    log.Debug("Cleanup: maxDiskSpaceInMB={MaxDiskSpaceInMB}", maxDiskSpaceInMB);

    if (maxDiskSpaceInMB == 0)
     return true;

    var success = DirDelete(new DirectoryInfo(Worker.Instance.LocalMirrorRoot), maxDiskSpaceInMB);

    // recreate the root if it was deleted
    CreateRootMirrorFolder();

    log.Debug("Cleanup: dirDelSuccess={DirDelSuccess}", success);

    return success;
   }
   catch (Exception ex)
   {
    log.Error(ex, "Cleanup for LocalMirrorRoot={LocalMirrorRoot} failed", Worker.Instance.LocalMirrorRoot);
    return false;
   }
  }

  /// <summary>
  /// Collects all deletable mirror files recursively.
  /// </summary>
  private static void GetAllDeleteableFiles(DirectoryInfo dir, List<FileDeleteInfo> list)
  {
   var files = dir.GetFiles().ToList();

   foreach (var remote in files.Where(fi => string.Equals(fi.Extension, ".remote", StringComparison.InvariantCultureIgnoreCase)))
   {
    try
    {
     // Replace removes every ".remote" in the name, not only the suffix, so a name that contains
     // it elsewhere will not find its mirror file and is treated as an orphan.
     var originalFileName = remote.Name.Replace(".remote", string.Empty);
     var original = files.FirstOrDefault(fi => string.Equals(fi.Name, originalFileName));
     var ignoreFileName = originalFileName + ".ignore";
     var ignore = files.FirstOrDefault(fi => string.Equals(fi.Name, ignoreFileName));
     
     // check if the original file is present
     if (original != null)
     {
      // take older file and remove them both if both are in sync
      if (ignore == null)
      {
       // A pair is deletable only when the mirror file is not newer than its companion, meaning it
       // holds no local edits still waiting to be uploaded. A pending .ignore marker also excludes
       // the pair, since it means creation is still in progress.
       if (original.LastWriteTimeUtc <= remote.LastWriteTimeUtc)
        list.Add(new FileDeleteInfo(original, remote));
      }
     }
     else // if there is just the remote file (due to a previous error) just remove that
     {
      // A companion without its mirror file is listed alone, so DeleteFileDeleteInfo takes its
      // single-path branch for it.
      list.Add(new FileDeleteInfo(remote));
     }
    }
    catch (Exception ex)
    {
     log.Error(ex, "Something failed deleting Files for remote={Remote}", remote);
    }
   }

   foreach (var sub in dir.GetDirectories())
   {
    try
    {
     GetAllDeleteableFiles(sub, list);
    }
    catch (Exception ex)
    {
     log.Error(ex, "Something failed deleting Directory {Directory}", sub);
    }
   }
  }

  /// <summary>
  /// Deletes a file pair and optional mailbox link.
  /// </summary>
  private static bool DeleteFileDeleteInfo(FileDeleteInfo fdi, string mailboxPath)
  {
   try
   {
    // if there is an original file listed, kill for it too
    if (!string.IsNullOrEmpty(fdi.FilePath) && !string.IsNullOrEmpty(fdi.RemoteFilePath))
    {
     bool success = true;

     // in case there is a small file representation, also delete the mailbox-link
     if (!string.IsNullOrEmpty(mailboxPath) && fdi.SizeInBytes > 0 && fdi.FilePath.StartsWith(mailboxPath))
     {
      DocumentMetadata metadata = null;
      try
      {
       metadata = BaseMetadata.DeSerializeObject<DocumentMetadata>(fdi.RemoteFilePath);
      }
      catch { }

      if (metadata != null && metadata.Document != null)
      {
       string mailId = metadata.Document[Nornenia.Unify.Common.DocumentField.MailId] as string;
       if (!string.IsNullOrEmpty(mailId))
       {
        string linkPath = Path.Combine(Worker.Instance.LocalMirrorRoot, "MailIDs", "~" + mailId + ".lnk");

        // check if the mailbox link exists and kill it too
        if (File.Exists(linkPath))
        {
         try
         {
          File.Delete(linkPath);
         }
         catch (Exception ex)
         {
          success = false;
          log.Error(ex, "Failed to delete linkPath={LinkPath}", linkPath);
         }
        }
       }
      }
     }

     // If the link could not be deleted, the pair is kept so the link does not point to a missing
     // file. The method still returns true, so DirDelete subtracts this pair's size from the
     // running sum anyway.
     if (success)
     {
      File.Delete(fdi.FilePath);
      File.Delete(fdi.RemoteFilePath);
     }
    }
    else
    {
     // remote files including small ones representing mail files
     File.Delete(fdi.RemoteFilePath);
    }

    return true;
   }
   catch (Exception ex)
   {
    log.Error(ex, "Error occurred");
   }

   return false;
  }

  /// <summary>
  /// Deletes empty directories recursively.
  /// </summary>
  private static bool DeleteDirectory(DirectoryInfo dir)
  {
   bool success = true;
   foreach (var sub in dir.GetDirectories())
   {
    try
    {
     // Children are cleared first so that a parent emptied by this pass can be deleted in the same
     // call. The root passed in is never deleted itself.
     if (!DeleteDirectory(sub))
     {
      success = false;
      continue;
     }

     // kill old desktop.inis
     var files = sub.GetFiles();
     // A folder holding only its desktop.ini counts as empty, so the file is removed first to let
     // the folder itself be deleted.
     if (files.Length == 1 && string.Equals(files.First().Name, "desktop.ini", StringComparison.InvariantCultureIgnoreCase))
      files.First().Delete();

     if (sub.GetFiles().Length == 0 && sub.GetDirectories().Length == 0)
      sub.Delete();
    }
    catch (Exception ex)
    {
     log.Error(ex, "Something failed deleting Directory {Directory}", sub);
     success = false;
    }
   }
   return success;
  }

  /// <summary>
  /// Returns the local mailbox sync path.
  /// </summary>
  private static string GetMailBoxPath()
  {
   var mailboxSite = CommonWorker.HierarchyProvider.GetSiteItemsSync().BySiteTypes(HierarchySiteType.MailBox).FirstOrDefault();
   if (mailboxSite != null)
    return Path.Combine(CommonWorker.LocalMirrorRoot, mailboxSite.WebDavName);

   // An empty string disables mail link handling in DeleteFileDeleteInfo.
   return string.Empty;
  }

  /// <summary>
  /// Deletes oldest files under dir to satisfy the disk-space limit.
  /// </summary>
  private static bool DirDelete(DirectoryInfo dir, long maxDiskSpaceInMB)
  {
   bool success = true;

   try
   {
    bool deleteDirectoriesAfterwards = false;

    var deleteableFiles = new List<FileDeleteInfo>();
    GetAllDeleteableFiles(dir, deleteableFiles);
    log.Debug("deleteableFiles.Count={Count}", deleteableFiles.Count);

    if (deleteableFiles.Count > 0)
    {
     // A quota of -1 deletes every deletable file regardless of size; zero is handled earlier in
     // Cleanup as "do nothing".
     if (maxDiskSpaceInMB == -1)
     {
      deleteDirectoriesAfterwards = true;
      var mailboxPath = GetMailBoxPath();
      foreach (var file in deleteableFiles.OrderBy(d => d.LastWriteTimeUtc))
       DeleteFileDeleteInfo(file, mailboxPath);
     }
     else
     {
      long sum = deleteableFiles.Sum(d => d.SizeInBytes);
      const int clearUpTo = 80; // Cleanup when limit is reached, but delete data till 80 percent of the limit
      // The limit is 80 percent of the quota in bytes, with integer division before scaling: 1000
      // MB gives 1000*80/100 = 800, then 800*1024*1024 = 838860800 bytes. A quota under 2 MB
      // rounds down to zero, so every deletable file counts as over the limit.
      long limit = maxDiskSpaceInMB * clearUpTo / 100 * 1024 * 1024;

      log.Debug("sumListInBytes={SumListInBytes}, limitMaxDiskSpaceInBytes={LimitMaxDiskSpaceInBytes}", sum, limit);

      // only delete files when limit is reached
      if (sum > limit)
      {
       deleteDirectoriesAfterwards = true;

       var mailboxPath = GetMailBoxPath();
       log.Debug("mailboxPath={MailboxPath}", mailboxPath);

       // Oldest first by last write time; the loop stops as soon as the running sum falls to the
       // limit, so newer files survive. A failed delete leaves the sum unchanged and the loop
       // moves on to the next file.
       foreach (var file in deleteableFiles.OrderBy(d => d.LastWriteTimeUtc))
       {
        // only remove the file from the list if deleting was successful without exception
        if (DeleteFileDeleteInfo(file, mailboxPath))
        {
         sum -= file.SizeInBytes;

         if (sum <= limit)
          break;
        }
       }

       log.Debug("After deleting files: sumListInBytes={SumListInBytes}", sum);
      }
     }
    }

    log.Debug("deleteDirectoriesAfterwards={DeleteDirectoriesAfterwards}", deleteDirectoriesAfterwards);
    if (deleteDirectoriesAfterwards)
    {
     // cleanup empty directories
     success = DeleteDirectory(dir);
    }
   }
   catch (Exception ex)
   {
    log.Error(ex, "DirDelete for dir={Dir} failed", dir);
    success = false;
   }

   log.Debug("success={Success}", success);
   return success;
  }

  public class FileDeleteInfo
  {
   public FileDeleteInfo(FileInfo originalFile, FileInfo remoteFile)
   {
    FilePath = originalFile.FullName;
    RemoteFilePath = remoteFile.FullName;

    LastWriteTimeUtc = originalFile.LastWriteTimeUtc;
    // The size covers both the mirror file and its companion, because both are removed together.
    SizeInBytes = originalFile.Length + remoteFile.Length; 
   }

   public FileDeleteInfo(FileInfo remoteFile)
   {
    RemoteFilePath = remoteFile.FullName;
    LastWriteTimeUtc = remoteFile.LastWriteTimeUtc;
    SizeInBytes = remoteFile.Length;
   }

   public string FilePath { get; set; }
   public string RemoteFilePath { get; set; }
   public DateTime LastWriteTimeUtc { get; set; }
   public long SizeInBytes { get; set; }
  }
 }
}
