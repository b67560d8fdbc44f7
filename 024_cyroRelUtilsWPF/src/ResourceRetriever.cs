/*
 * Turns a System.Drawing bitmap into a WPF ImageSource. It encodes the bitmap to PNG in memory,
 * decodes that as a BitmapImage, and rebuilds the pixels as a BitmapSource tagged with 96 DPI, so
 * WPF sizes the image by its pixel count.
 */
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace cyroRel.Utils.WPF
{
    public static class ResourceRetriever
    {
        public static ImageSource Retrieve(Bitmap iconFromResX)
        {
            return Build(iconFromResX);
        }

        private static ImageSource Build(Bitmap bitmap)
        {
            // A null bitmap gives a null image rather than an exception.
            if (bitmap == null)
                return null;
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                // The stream must be rewound after writing; otherwise the decoder would start
                // reading at its end.
                memory.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad decodes the whole stream during EndInit, which is needed because the
                // stream is disposed when this block ends.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return fix96dpi(bitmapImage, bitmap.Width, bitmap.Height);
            }
        }

        private static ImageSource fix96dpi(BitmapImage bitmapImage, int width, int height)
        {
            var dpi         = 96d;
            var stride      = width * bitmapImage.Format.BitsPerPixel; // row of the pixels of the image
            var pixelOfRows = new byte[stride * height];  // row data of the image
            bitmapImage.CopyPixels(pixelOfRows, stride, 0);    // destination point for the copy
            return BitmapSource.Create(width, height, dpi, dpi, bitmapImage.Format, null, pixelOfRows, stride);
        }
    }
}
