/*
 * Contract for building a bitmap icon for a file extension, large size by default.
 */
using System.Windows.Media.Imaging;

namespace cyroRel.Common.WPF.CommonServices;

public interface IIconReader
{
  BitmapSource GetIconFromExtension(string extension, IconCreator.IconSize iconSize = IconCreator.IconSize.Large);
}
