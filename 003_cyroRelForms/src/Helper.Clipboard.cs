using System;
using System.Linq;
using System.Windows;
using cyroRel.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Serilog;

namespace cyroRel.Forms
{
  public static partial class Helper
  {
    /// <summary>
    /// Copy or cut of the selected documents: the selection is kept in docs (the command's
    /// field) and put on the clipboard as this client's data object, with "Cut" or "Copy" as extra
    /// info (the paste side moves on "Cut").
    /// </summary>
    public static void DocumentsToClipboard(bool cut, ref HierarchyDocument[] docs, ILogger log, IUIStateService uiState, IHierarchyProvider hierarchyProvider)
    {
      docs = uiState?.SelectedDocuments?.Where(d => d != null).ToArray() ?? Array.Empty<HierarchyDocument>();
      if (docs.Length == 0)
        return;
      try
      {
        var items = docs.Select(d => new SelectedItem(d)).ToArray();
        var data = DataObjectEx.CreateForDocument(items, cut ? "Cut" : "Copy");
        Clipboard.Clear();
        Clipboard.SetDataObject(data);
      }
      catch (Exception ex)
      {
        log?.Error(ex, "DocumentsToClipboard failed, cut={Cut}, count={Count}", cut, docs.Length);
      }
    }
  }
}
