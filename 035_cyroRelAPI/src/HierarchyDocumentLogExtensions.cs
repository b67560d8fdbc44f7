using System;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
  /// <summary>
  /// Names Document_MoveAsync logs a HierarchyDocument by (FileName, FolderItemUri) and 048's HierarchyDocument
  /// does not carry: C# 14 extension properties, so the wire/JSON shape of HierarchyDocument stays as it is.
  /// </summary>
  internal static class HierarchyDocumentLogExtensions
  {
    extension(HierarchyDocument document)
    {
      /// <summary>The document's file name: its WebDAV name.</summary>
      public string FileName => document.WebDavName;

      /// <summary>Item URI of the folder holding the document: the item URI without its document part (TextEid); null if it cannot be parsed.</summary>
      public string FolderItemUri
      {
        get
        {
          try
          {
            return string.IsNullOrEmpty(document.ItemUri) ? null : new ItemURI(document.ItemUri) { TextEid = null }.ToString();
          }
          catch (Exception)
          {
            return null;
          }
        }
      }
    }
  }
}
