/*
 * Describes the icon choices for document templates. It holds a fixed table of five predefined
 * icons, each a localized name paired with a pack URI into the resources assembly. An icon source
 * string is classified by comparing it with the template's file extension and then with the
 * table's URIs. Lookups that find no matching URI fall back to the first table entry.
 */
using System.Linq;


namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates;


public class DocTemplateIconBuilder : IDocTemplateIconBuilder
{
  public class PredefinedIcon
  {
    public string Name { get; }
    public string? Uri { get; }

    public PredefinedIcon(string name, string? uri)
    {
      this.Name = name;
      this.Uri = uri;
    }
  }

  public enum IconTypeValues
  {
    SystemDefault,
    SystemPredefined,
    Custom
  }

  /// <summary>
  /// Order matters: index 0, the generic template icon, is the fallback that
  /// GetPredefinedIconOrDefault returns.
  /// </summary>
  private static readonly PredefinedIcon[] _predefinedIcons = new PredefinedIcon[]
  {
    new PredefinedIcon(
        Localization.DocTemplates_Icon_GenericTemplate, "pack://application:,,,/cyroRel.Resources;Component/Icons/document_template_32.png"),
    new PredefinedIcon(
        Localization.DocTemplates_Icon_GenericDocument, "pack://application:,,,/cyroRel.Resources;Component/Icons/doc_32.png"),
    new PredefinedIcon(
        Localization.DocTemplates_Icon_NotFound, "pack://application:,,,/cyroRel.Resources;Component/Icons/delete_32.png"),

    new PredefinedIcon(
        Localization.DocTemplates_Icon_cyroRel, "pack://application:,,,/cyroRel.Resources;Component/Icons/cyroRel_32.png"),
    new PredefinedIcon(
        Localization.DocTemplates_Icon_Message, "pack://application:,,,/cyroRel.Resources;Component/Icons/mailbox_32.png")
  };


  public DocTemplateIconBuilder()
  { }


  public PredefinedIcon[] PredefinedIcons => _predefinedIcons;


  /// <summary>
  /// The URI match is exact and case-sensitive, and null or an unknown string gives null.
  /// SingleOrDefault throws if two entries match, so table URIs must stay distinct.
  /// </summary>
  public PredefinedIcon? GetPredefinedIcon(string? iconSource) =>
      _predefinedIcons.SingleOrDefault(a => string.Equals(a.Uri, iconSource));

  public PredefinedIcon GetPredefinedIconOrDefault(string? iconSource) =>
      GetPredefinedIcon(iconSource) ?? _predefinedIcons[0];

  /// <summary>
  /// An icon source equal to the extension, such as ".docx" for ".docx", means the system icon for
  /// that file type. Failing that, a table URI means predefined and anything else means custom.
  /// </summary>
  public IconTypeValues DetectIconType(string? iconSource, string fileExtension)
  {
    if (string.Equals(iconSource, fileExtension))
      return IconTypeValues.SystemDefault;

    if (GetPredefinedIcon(iconSource) != null)
      return IconTypeValues.SystemPredefined;

    return IconTypeValues.Custom;
  }

  public object GetSystemPredefinedIconOrDefault(string iconSource) =>
      GetPredefinedIconOrDefault(iconSource).Uri;
}
