/*
 * Turns dropped or pasted items into one flat list of FileInfoVisual entries. The items can be
 * Outlook mail items, clipboard selections, or other objects taken as paths. Each email entry is
 * followed by its attachments and nested messages, each with a depth and a parent. Attachments and
 * embedded messages are written under the configured cache folder's EmailTemp area, so every entry
 * points at a real file. The temp managers and folders created are recorded in two lists, which
 * Dispose uses for cleanup. The helper methods are lazy iterators, so disk writes happen only as
 * Build's AddRange enumerates them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using cyroRel.Common;
using cyroRel.Forms.Services;
using Microsoft.Office.Interop.Outlook;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.Common.TempFileManagers;
using cyroRel.Utils;
using static Nornenia.Match.OutlookStorage;

namespace cyroRel.Forms.Controls.Archive
{
  public class FileInfoVisualBuilder : IFileInfoVisualBuilder, IDisposable
  {
    /// <summary>
    /// Managers created by createTempFileManager; each one is disposed in Dispose.
    /// </summary>
    private readonly List<TempFileManager> _tempFiles = new List<TempFileManager>();
    /// <summary>
    /// Folders whose contents Dispose deletes. The folders themselves are left in place.
    /// </summary>
    private readonly List<String> _tempFolders = new List<String>();

    /// <summary>
    /// A null array counts as empty, and null entries are skipped. Only plain objects are checked
    /// for duplicates: by Name against existingFiles, not against other items in the same batch.
    /// </summary>
    public List<FileInfoVisual> Build(object[] files, Boolean splitEmail, ICollection<FileInfoVisual> existingFiles)
    {
      var fileInfoList = new List<FileInfoVisual>();
      foreach (var file in (files ?? new object[]{}).Where(a => a != null))
      {
        if (file is MailItem mailItem) fileInfoList.AddRange(addMailItemFromOutlook(mailItem, splitEmail));
        else if (file is SelectedItem selectedItem) fileInfoList.AddRange(addFromClipboard(selectedItem, splitEmail));
        else if (existingFiles.FirstOrDefault(existing => existing.Name == file.ToString()) == null) fileInfoList.Add(addFromFilePath(file));
      }
      return fileInfoList;
    }

    /// <summary>
    /// The "dummy.msg" name exists only so the extension lookup returns the message icon.
    /// Non-message attachments are yielded before embedded messages. The attachments collection is
    /// released only after both loops have been fully enumerated.
    /// </summary>
    private IEnumerable<FileInfoVisual> addMailItemFromOutlook(MailItem mailItem, Boolean splitEmail)
    {
      var fileInfo = new FileInfoVisual(mailItem, mailItem.Subject, getIcon("dummy.msg"));
      yield return fileInfo;

      var attachments = mailItem.Attachments;
      if (attachments != null)
      {
        foreach (var item in getNonMessageAttachments(fileInfo, attachments, splitEmail)) yield return item;
        foreach (var item in getMessageAttachments  (fileInfo, attachments, splitEmail)) yield return item;
        Marshal.ReleaseComObject(attachments);
      }
    }

    private IEnumerable<FileInfoVisual> getNonMessageAttachments(FileInfoVisual parent, Microsoft.Office.Interop.Outlook.Attachments mailAttachments, Boolean splitEmail)
    {
      var tempFileManager = createTempFileManager();
      // Outlook collections are 1-based, so the loop runs from Count down to 1. Index i is passed
      // to CreateFile along with the names.
      for (var i = mailAttachments.Count; i > 0; i--)
      {
        var attachment = mailAttachments[i];
        if (!attachment.FileName.EndsWith(".msg"))
        {
          attachment.SaveAsFile(tempFileManager.CreateFile(attachment.FileName, attachment.DisplayName, i));
          Marshal.ReleaseComObject(attachment);
        }
      }
      foreach (var tempFile in tempFileManager.Get())
      {
        // Entries sit at depth 1 under the mail entry. They can be selected only when splitEmail
        // is set.
        yield return new FileInfoVisual(1, parent, tempFile.FilePath, tempFile.DisplayName, getIcon(tempFile.FileName)) {IsEnabled = splitEmail};
      }
    }

    /// <summary>
    /// Saved .msg attachments are parsed back into Message objects and expanded recursively at
    /// depth 1. The expanded files go under one fresh root folder.
    /// </summary>
    private IEnumerable<FileInfoVisual> getMessageAttachments(FileInfoVisual parent, Microsoft.Office.Interop.Outlook.Attachments mailAttachments, Boolean splitEmail)
    {
      var tempFileManager = createTempFileManager();
      for (var i = mailAttachments.Count; i > 0; i--)
      {
        var attachment = mailAttachments[i];
        if (attachment.FileName.EndsWith(".msg"))
        {
          attachment.SaveAsFile(tempFileManager.CreateFile(attachment.FileName, attachment.DisplayName, i));
          Marshal.ReleaseComObject(attachment);
        }
      }

      // The "N" GUID format gives 32 hex digits without hyphens, so each call gets its own folder.
      var rootPath = Path.Combine(HierarchyProviderService.Instance.HierarchyProvider.Configuration.CacheFolder, "EmailTemp", Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(rootPath);
      _tempFolders.Add(rootPath);
      foreach (var tempFile in tempFileManager.Get())
      {
        // Inside an iterator these using declarations keep the stream and message open until the
        // recursive entries for this file have all been yielded.
        using var fileStream = new FileStream(tempFile.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var mailItem   = new Message(fileStream);
        foreach (var item in addMailItemFromClipboard(parent, mailItem, rootPath, tempFile.FilePath, tempFile.FileName, 1, splitEmail)) yield return item;
      }
    }

    /// <summary>
    /// A clipboard .msg becomes a top-level tree at depth 0 with no parent. Any other file gives a
    /// single entry.
    /// </summary>
    private IEnumerable<FileInfoVisual> addFromClipboard(SelectedItem selectedItem, Boolean splitEmail)
    {
      var rootPath = Path.Combine(HierarchyProviderService.Instance.HierarchyProvider.Configuration.CacheFolder, "EmailTemp", Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(rootPath);
      _tempFolders.Add(rootPath);

      if (selectedItem.FileName.EndsWith(".msg"))
      {
        using var fileStream = new FileStream(selectedItem.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var mailItem   = new Message(fileStream);
        foreach (var item in addMailItemFromClipboard(null, mailItem, rootPath, selectedItem.Path, selectedItem.FileName, 0, splitEmail)) yield return item;
      }
      else yield return new FileInfoVisual(selectedItem.Path, selectedItem.FileName, getIcon(selectedItem.FileName));
    }

    private IEnumerable<FileInfoVisual> addMailItemFromClipboard(FileInfoVisual parent, Message message, String rootPath, String refPath, String fileName, Int32 depth, Boolean splitEmail)
    {
      // For example, fileName "a.msg" with subject "Hi" gives "a.msg: Hi". An empty subject gives
      // just "a.msg".
      var header = !String.IsNullOrEmpty(message.Subject)
        ? $"{fileName}: {message.Subject}"
        : fileName;

      var fileInfo = new FileInfoVisual(depth, parent, refPath, header, getIcon(fileName));
      yield return fileInfo;
      foreach (var item in extractAttachments(fileInfo, rootPath, message, depth + 1, splitEmail)) yield return item;

      // A null collection or a count of zero ends the walk after the attachments.
      if (message.Messages is not {Count: > 0}) yield break;
      foreach (var emsg in message.Messages)
      {
        // Each embedded message is saved into a new numbered sibling folder, so messages with the
        // same name cannot overwrite each other.
        var msgFile = PathHelper.BuildPath(createTempFolder(rootPath), emsg.MsgFileName, 250);
        emsg.Save(msgFile);
        foreach (var item in addMailItemFromClipboard(fileInfo, emsg, rootPath, msgFile, emsg.MsgFileName, depth + 1, splitEmail)) yield return item;
        // Disposed only after its whole subtree has been yielded, because the recursion reads from
        // it.
        emsg.Dispose();
      }
    }

    //file has not been saved to disk
    private IEnumerable<FileInfoVisual> extractAttachments(FileInfoVisual parent, String rootPath, Message msg, Int32 depth, Boolean splitEmail)
    {
      if (!msg.HasAttachments) yield break;
      foreach (var a in msg.Attachments)
      {
        // Attachments whose names collide within this root are moved into a numbered folder
        // instead.
        var file = createTempFolderForFile(rootPath, a.Filename);
        File.WriteAllBytes(file, a.Data);
        // The displayed name comes from Filename, while the icon is looked up from SafeFilename.
        yield return new FileInfoVisual(depth, parent, file, a.Filename, getIcon(a.SafeFilename)) {IsEnabled = splitEmail};
      }
    }

    private TempFileManager createTempFileManager()
    {
      var manager = new TempFileManager(HierarchyProviderService.Instance.HierarchyProvider.Configuration.CacheFolder, "EmailTemp", false);
      _tempFiles.Add(manager);
      return manager;
    }

    private string createTempFolderForFile(string rootFolder, string fileName)
    {
      // Strips any directory part, so "x\\y.pdf" is stored as "y.pdf" directly under the root.
      var name = Path.GetFileName(fileName);
      var filePath = Path.Combine(rootFolder, name);
      return !File.Exists(filePath) ? filePath : Path.Combine(createTempFolder(rootFolder), name);
    }

    private string createTempFolder(string rootFolder)
    {
      string filePath;
      var int32 = 1;
      // Tries "<root>.1", "<root>.2" and so on. If "<root>.1" already exists, the result is
      // "<root>.2".
      do { filePath = string.Format("{0}.{1}", rootFolder, int32++); }
      while (Directory.Exists(filePath));
      Directory.CreateDirectory(filePath);
      _tempFolders.Add(filePath);
      return filePath;
    }

    /// <summary>
    /// Recursively deletes every file and subfolder, but leaves the named folder itself.
    /// </summary>
    private void clearFolder(String FolderName)
    {
      DirectoryInfo dir = new DirectoryInfo(FolderName);
      foreach (FileInfo fi in dir.GetFiles())
      {
        fi.Delete();
      }
      foreach (DirectoryInfo di in dir.GetDirectories())
      {
        clearFolder(di.FullName);
        di.Delete();
      }
    }

    private static FileInfoVisual addFromFilePath(object f)
    {
      return new FileInfoVisual(f, f.ToString(), getIcon(f.ToString()));
    }

    /// <summary>
    /// Only the extension matters, so any name ending in ".msg" gets the same small icon.
    /// </summary>
    private static BitmapSource getIcon(String fileName) => IconReader.GetIconFromExtension(Path.GetExtension(fileName), cyroRel.Common.IconCreator.IconSize.Small, false);

    public void Dispose()
    {
      foreach (var tempFileManager in _tempFiles)
      {
        // Errors are swallowed so that every remaining manager is still disposed.
        try { tempFileManager.Dispose(); }
        catch { }
      }
      foreach (var tempFolder in _tempFolders) { clearFolder(tempFolder); }
    }
  }
}
