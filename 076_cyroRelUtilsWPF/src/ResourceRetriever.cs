/*
 * Turns a System.Drawing bitmap, such as one from a resx resource, into a WPF ImageSource by
 * round-tripping it through an in-memory PNG, then copies the pixels into a new bitmap fixed at 96
 * DPI; a null bitmap gives null.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace cyroRel.Utils.WPF
{
    /// <summary>
    /// A Class to retrieve Resource Images from Resource or from file
    /// </summary>
    public static class ResourceRetriever
    {
        public static ImageSource Retrieve(Bitmap iconFromResX)
        {
            return build(iconFromResX);
        }

        private static ImageSource build(Bitmap bitmap)
        {
            if (bitmap == null)
                return null;
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                var bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                // OnLoad makes EndInit read the whole stream at once, which is why the stream can
                // be disposed when the using block ends.
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();
                return fix96dpi(bitmapimage, bitmap.Width, bitmap.Height);
            }
        }

        //http://stackoverflow.com/questions/18196158/why-is-my-imagesouce-bitmapsource-blurry-if-not-set
        private static ImageSource fix96dpi(BitmapImage bitmapImage, int width, int height)
        {
            double dpi = 96;
            var w = width;
            var h = height;
            // The raster holds stride times height bytes, and the copy is rebuilt with the decoded
            // pixel format but 96 DPI on both axes.
            var stride = w * bitmapImage.Format.BitsPerPixel;
            var raster = new byte[stride * h];
            bitmapImage.CopyPixels(raster, stride, 0);
            return BitmapSource.Create(w, h, dpi, dpi, bitmapImage.Format, null, raster, stride);
        }
    }
}
