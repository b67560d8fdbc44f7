/*
 * Holds which clicks on a document list entry are acted on; all flags except the new-window one
 * default to true, and AutoSave stays null unless set.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.ConfigDTO
{
  [ExcludeFromCodeCoverage]
  public class DocListClick : ICloneable<DocListClick>
  {
    public bool OnIconClick { get; set; } = true;

    public bool OnIconClickNewWindow { get; set; }

    public bool OnSingleClick { get; set; } = true;

    public bool OnDoubleClick { get; set; } = true;

    public bool OnContextClick { get; set; } = true;

    public bool? AutoSave { get; set; }

    /// <summary>
    /// Copies each of the six values into a new instance.
    /// </summary>
    public DocListClick Clone()
    {
      return new DocListClick
      {
        OnIconClick = OnIconClick,
        OnIconClickNewWindow = OnIconClickNewWindow,
        OnSingleClick = OnSingleClick,
        OnDoubleClick = OnDoubleClick,
        OnContextClick = OnContextClick,
        AutoSave = AutoSave
      };
    }
  }
}
