using System.IO;
using System.Windows.Media.Imaging;

namespace cyroRel.Forms
{
    public static class ImageExtensions
    {
        /// <summary>Decodes encoded image bytes (PNG/JPEG/...) into a frozen BitmapImage; null or empty bytes give null.</summary>
        public static BitmapImage CreateBitmapImage(this byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            var image = new BitmapImage();
            using (var stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }
    }
}
