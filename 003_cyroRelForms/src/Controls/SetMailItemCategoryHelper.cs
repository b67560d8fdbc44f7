using System;
using System.Globalization;
using System.Linq;
using cyroRel.API;
using Microsoft.Office.Interop.Outlook;
using Serilog;
using Exception = System.Exception;

namespace cyroRel.Forms.Controls
{
  /// <summary>
  /// Marks an archived Outlook mail with the post-archive category (server setting
  /// EmailPostArchiveCategory, read through RequireOutlookDataForDragAndDrop), for ArchiveProcessor.
  /// </summary>
  public class SetMailItemCategoryHelper : ISetMailItemCategoryHelper
  {
    private static readonly ILogger _log = Log.ForContext<SetMailItemCategoryHelper>();
    private readonly Func<IHierarchyProvider> _hierarchyProvider;

    public SetMailItemCategoryHelper(Func<IHierarchyProvider> hierarchyProvider)
    {
      _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
    }

    /// <summary>
    /// True when the mail carries the category afterwards. With no category configured nothing
    /// is fetched or changed (false); a category already present is not added twice.
    /// </summary>
    public bool SetMailItemCategory(Func<(bool success, MailItem item)> mailItemFetcher)
    {
      var category = _hierarchyProvider()?.RequireOutlookDataForDragAndDrop()?.EmailPostArchiveCategory;
      if (string.IsNullOrEmpty(category))
        return false;

      var (success, item) = mailItemFetcher();
      if (!success || item == null)
        return false;

      try
      {
        dynamic mail = item;
        string categories = mail.Categories;
        var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        var present = (categories ?? string.Empty).Split(new[] { separator, ",", ";" }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim());
        if (!present.Contains(category, StringComparer.OrdinalIgnoreCase))
        {
          mail.Categories = string.IsNullOrEmpty(categories) ? category : categories + separator + " " + category;
          mail.Save();
        }
        return true;
      }
      catch (Exception ex)
      {
        _log.Error(ex, "SetMailItemCategory failed for category {Category}", category);
        return false;
      }
    }
  }
}
