/*
 * Exposes the static IconReader cache through the IIconReader service interface and always
 * requests icons without a link overlay.
 */
using cyroRel.Common.IconCreator;
using cyroRel.Common.WPF.CommonServices;
using System.Windows.Media.Imaging;

namespace cyroRel.Forms
{
    public class IconReaderServiceImplementation : IIconReader
    {
        internal IconReaderServiceImplementation() { }

        public BitmapSource GetIconFromExtension(string extension, IconSize iconSize = IconSize.Small)
            => IconReader.GetIconFromExtension(extension, iconSize);
    }
}
