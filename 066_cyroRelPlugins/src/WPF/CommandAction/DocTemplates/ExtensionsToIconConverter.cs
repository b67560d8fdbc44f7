using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using cyroRel.Common.IconCreator;
using cyroRel.Common.WPF.CommonServices;


namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates;


/// <summary>
/// Converts file extension string to Windows icon. It uses DocTemplateInfo.FileExtension
/// to get an icon from extension and returns it in binding.
/// </summary>
public class ExtensionsToIconConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    // Only strings in the ".ext" form reach the icon reader. Anything else is returned unchanged.
    if (value is string extension && isValidFileExtension(extension))
    {
      // Icon lookup failures are swallowed so that a bad extension never breaks the binding. The
      // original value is returned instead.
      try
      {
        var icon = CommonService.IconReader.GetIconFromExtension(extension, IconSize.Small);
        if (icon != null)
          return icon;
      }
      catch
      { }
    }

    // Do not warn and return value; invalid values are handled (buy this method) in {Binding ElementName=DocTemplates, Path=SelectedValue.FileExtension, FallbackValue=null}
    return value;
  }

  #region Private Members

  /// <summary>
  /// Valid file extension must be in format ".ext", where ext does not contain "." and any of System.IO.Path.GetInvalidFileNameChars() chars.
  /// </summary>
  private static bool isValidFileExtension(string extension)
  {
    if (invalidExtensionsChars is null)
      invalidExtensionsChars = new List<char>(System.IO.Path.GetInvalidFileNameChars()) { '.' };

    // ".docx" passes. ".", "docx" and ".tar.gz" fail, because the part after the leading dot must
    // be non-empty and contain no further dot.
    if (extension != null && extension.Length > 1 && extension.StartsWith('.'))
      return extension[1..].All(c => invalidExtensionsChars.Contains(c) is false);

    return false;
  }

  #endregion // Private Members


  public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    // This converter is one-way: values from the target are never written back.
    return Binding.DoNothing;
  }


  /// <summary>
  /// Valid extensions cannot contain '.' and all System.IO.Path.GetInvalidFileNameChars() chars.
  /// </summary>
  private static List<char> invalidExtensionsChars = new(System.IO.Path.GetInvalidFileNameChars()) { '.' };
}
