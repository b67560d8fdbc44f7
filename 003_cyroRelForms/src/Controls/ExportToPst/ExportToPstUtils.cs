/*
 * Helpers that build export entries from search results: a hashed file name, a folder path made
 * from the export folder, creator and breadcrumb, and field lookup, plus a registry probe of
 * Outlook's bitness. Internal calls go through @this, the instance typed as IExportToPstUtils, so
 * BuildExportEntry reaches CalculateFileName, CalculatePath and LocateField through the interface.
 */
namespace cyroRel.Forms.Controls.ExportToPst
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Security.Cryptography;
  using System.Text;

  using Microsoft.Win32;

  using Nornenia.Unify.Common;

  public class ExportToPstUtils : IExportToPstUtils
  {
    private IExportToPstUtils @this;

    public ExportToPstUtils() => @this = this;

    private const string BITNESS = "Bitness";
    private const string BITNESS_X64 = "x64";
    private const string BITNESS_X86 = "x86";

    public bool BuildExportEntry(SearchResultItem searchResultItem, string? exportedFolderName, bool creatorSubfolders, bool useSubfolders, out (string? path, string? itemUri, string? filename, string? title) values)
    {
      values = (null, null, null, null);

      if (searchResultItem == null)
      {
        return false;
      }

      // The creator name stands in when the item has no title, and an entry with neither is
      // rejected.
      string? creator = @this.LocateField(searchResultItem, DocumentField.CreatorName) ?? string.Empty;

      string? title = searchResultItem.Title;
      string? emailTitle = string.IsNullOrEmpty(title) ? creator.ToString() : title;

      if (string.IsNullOrEmpty(emailTitle))
      {
        return false;
      }

      string? filename = @this.CalculateFileName(searchResultItem);
      string? path = @this.CalculatePath(searchResultItem, exportedFolderName, creatorSubfolders, useSubfolders);
      values = (path, searchResultItem.ItemUri, filename, emailTitle);

      return true;
    }

    public string? CalculateFileName(SearchResultItem searchResultItem)
    {
      if (searchResultItem == null)
      {
        return null;
      }
      string hash = @this.CalculateMD5Hash(searchResultItem.ItemUri!)!;
      // The name is the 32-character uppercase MD5 hex of ItemUri plus the item's extension, or
      // '.msg' when none is set.
      string extension = string.IsNullOrEmpty(searchResultItem.FileExtension) ? ".msg" : searchResultItem.FileExtension!;
      return hash + extension;
    }

    public string? CalculatePath(SearchResultItem searchResultItem, string? exportedFolderName, bool creatorSubfolders, bool useSubfolders)
    {
      if (searchResultItem == null)
      {
        return null;
      }
      // Example: folder 'Export', creator 'Sender' and breadcrumb 'Mailbox/Inbox/Item' with both
      // flags on give 'Export\Sender\Mailbox\Inbox\'. With useSubfolders off, an empty part is
      // appended instead, giving 'Export\Sender\'. A null breadcrumb path becomes an empty part in
      // the join.
      List<string> pathParts = new();
      if (!string.IsNullOrEmpty(exportedFolderName))
      {        
        pathParts.Add(exportedFolderName);
      }
      if (creatorSubfolders)
      {
        pathParts.Add(@this.LocateField(searchResultItem, DocumentField.CreatorName) ?? "");
      }
      if (useSubfolders)
      {
        string? breadcrumbs = @this.CutTrailingParts(searchResultItem.Breadcrumb, 1);
        pathParts.Add(@this.BreadcrumbToPath(breadcrumbs));
      }
      else
      {
        pathParts.Add("");
      }
      return String.Join(@"\", pathParts);
    }

    public string? LocateField(SearchResultItem searchResultItem, DocumentField field)
    {
      if (searchResultItem == null)
      {
        return null;
      }

      List<SearchResultItemExtraField>? extraFields = searchResultItem.ExtraFields;

      if (extraFields == null)
      {
        return null;
      }

      // The first extra field with a matching DocumentField wins, and any missing link in the
      // chain returns null.
      SearchResultItemExtraField? foundField = extraFields.Find(one => field == one?.DocumentField);

      if (foundField == null)
      {
        return null;
      }

      object? value = foundField.Value;

      if (value == null)
      {
        return null;
      }

      return value.ToString();
    }

    public string? CutTrailingParts(string? breadcumb, int partsToCut)
    {
      if (breadcumb is null)
      {
        return null;
      }

      // Drops the last partsToCut segments: 'a/b/c' with 1 gives 'a/b', and a single segment gives
      // an empty string.
      string[] breadcrumbParts = breadcumb.Split('/').Reverse().Skip(partsToCut).Reverse().ToArray(); 

      return string.Join("/", breadcrumbParts);      
    }

    public string? BreadcrumbToPath(string? breadcumb)
    {
      if (breadcumb is null)
      {
        return null;
      }

      string path = string.Empty;
      string[] breadcrumbParts = breadcumb.Split('/');

      for(int i = 0; i < breadcrumbParts.Length; i++)
      {
        // Each segment is trimmed and followed by a backslash, so 'a / b' becomes 'a\b\'.
        path += (breadcrumbParts[i].Trim() + @"\");
      }

      return path;
    }

    public string? CalculateMD5Hash(string input)
    {
      if (input is null)
      {
        return null;
      }

      using MD5 md5 = MD5.Create();

      // ASCII encoding turns each non-ASCII character into '?' before hashing.
      byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
      byte[] hash = md5.ComputeHash(inputBytes);

      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < hash.Length; i++)
      {
        sb.Append(hash[i].ToString("X2"));
      }

      return sb.ToString();
    }

    public bool IsOffice64Bit()
    {
      // Outlook versions are probed in the order 15.0, 14.0, 16.0. The first with a recognized
      // bitness decides, and if none is found the result is false.
      var isOffice64 = isOffice64Bit("15.0");
      if (isOffice64 != null)
        return isOffice64.Value;

      isOffice64 = isOffice64Bit("14.0");
      if (isOffice64 != null)
        return isOffice64.Value;

      isOffice64 = isOffice64Bit("16.0");
      return isOffice64 ?? false;
    }

    private static bool? isOffice64Bit(string version)
    {
      string? bitness64;
      using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
      {
        using var oKey = localKey.OpenSubKey("SOFTWARE\\Microsoft\\Office\\" + version + "\\Outlook");
        // A missing key or value interpolates to an empty string, which matches neither constant.
        bitness64 = $"{oKey?.GetValue(BITNESS)}";
      }
      string? bitness32;
      using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
      {
        using var oKey = localKey.OpenSubKey("SOFTWARE\\Microsoft\\Office\\" + version + "\\Outlook");
        bitness32 = $"{oKey?.GetValue(BITNESS)}";
      }

      // Both registry views are read, and x64 in either view wins over x86 in the other.
      if (bitness64 == BITNESS_X64 || bitness32 == BITNESS_X64)
        return true;
      if (bitness64 == BITNESS_X86 || bitness32 == BITNESS_X86)
        return false;

      return null;
    }
  }
}
