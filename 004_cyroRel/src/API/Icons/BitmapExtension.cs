/*
 * Converts images between GDI+ Bitmap and WPF BitmapSource, builds WPF images from encoded bytes,
 * and draws a small overlay onto an icon. There are two Bitmap-to-BitmapSource paths.
 * GetBitmapSource reads the locked pixel memory directly, using ConvertPixelFormat and any
 * palette. ConvertBitmap goes through a GDI bitmap handle that has to be freed with DeleteObject.
 * The reverse direction re-encodes the image as BMP in memory, and a failed byte-array load is
 * logged and returns null.
 */
namespace cyroRel.API.Icons
{
    using Serilog;
    using System.Linq;
    using System.IO;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using System.Drawing;
    using System;
    using System.Windows.Media;
    using System.Windows;

    public static class BitmapExtension
    {
        public static BitmapSource GetBitmapSource(this Bitmap image)
        {
            var rect = new Rectangle(0, 0, image.Width, image.Height);
            // The pixels stay locked while BitmapSource.Create reads from Scan0, and the finally
            // block unlocks them even when Create throws.
            var bitmap_data = image.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, image.PixelFormat);
            try
            {
                BitmapPalette? palette = null;
                // Only indexed formats carry palette entries, so other formats pass a null
                // palette.
                if (image.Palette.Entries.Length != 0)
                {
                    palette = new BitmapPalette(image.Palette.Entries.Select(entry => System.Windows.Media.Color.FromArgb(entry.A, entry.R, entry.G, entry.B)).ToList());
                }

                // The buffer size is stride times height. For example, a 10-pixel-wide 24bpp image
                // has rows of 30 bytes padded to a stride of 32, so 20 rows give 640 bytes.
                return BitmapSource.Create(image.Width, image.Height, image.HorizontalResolution, image.VerticalResolution, ConvertPixelFormat(image.PixelFormat), palette, bitmap_data.Scan0, bitmap_data.Stride * image.Height, bitmap_data.Stride);
            }
            finally
            {
                image.UnlockBits(bitmap_data);
            }
        }

        private static readonly ILogger _log = Log.ForContext(typeof(BitmapExtension));

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        #region Bitmap Manipulation Methods
        public static BitmapSource ConvertBitmap(this Bitmap source)
        {
            // GetHbitmap creates a GDI object that this method owns, and the finally block
            // releases it once the BitmapSource has been created from it.
            var hBitmap = source.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(
                               hBitmap,
                               IntPtr.Zero,
                               Int32Rect.Empty,
                               BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// Encodes the source as BMP into memory and decodes it back with GDI+.
        /// </summary>
        public static Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            Bitmap bitmap;
            using (var outStream = new MemoryStream())
            {
                var enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                using (var decoded = new Bitmap(outStream))
                {
                    // Copying into a new Bitmap lets the result outlive the memory stream, which a
                    // GDI+ Bitmap built from a stream would otherwise need kept open.
                    bitmap = new Bitmap(decoded);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Only 8bpp indexed, 24bpp RGB, 32bpp ARGB, 32bpp PARGB and 32bpp RGB are mapped; any other format yields a default
        /// PixelFormat. GDI+ stores these formats in blue, green, red byte order, so they map to
        /// the Bgr and Bgra formats.
        /// </summary>
        static PixelFormat ConvertPixelFormat(System.Drawing.Imaging.PixelFormat sourceFormat)
        {
            switch (sourceFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    return PixelFormats.Bgr24;

                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    return PixelFormats.Bgra32;

                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    return PixelFormats.Bgr32;

                case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                    return PixelFormats.Pbgra32;

                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                    return PixelFormats.Indexed8;
            }
            // Any unmapped format, such as 16bpp or 48bpp, falls through to this default value.
            return new PixelFormat();
        }

        /// <summary>
        /// Returns null for null or empty input and for data that cannot be decoded.
        /// </summary>
        public static BitmapImage? CreateBitmapImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            try
            {
                var preview = new BitmapImage();
                preview.BeginInit();
                preview.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad reads the whole stream during EndInit, so decoding errors surface inside
                // the try block.
                preview.CacheOption = BitmapCacheOption.OnLoad;
                preview.StreamSource = new MemoryStream(data);
                preview.EndInit();
                return preview;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to create BitmapImage from byte array");
                return null;
            }
        }

        #endregion

        /// <summary>
        /// The overlay fills the bottom-left third of the icon. A 48 by 48 icon gets its overlay at
        /// x 0, y 32, with size 16 by 16.
        /// </summary>
        public static RenderTargetBitmap MergeOverlay(this BitmapSource icon, BitmapImage overlayImage)
        {
            var visual = new DrawingVisual();
            var drawingContext = visual.RenderOpen();
            drawingContext.DrawImage(icon, new Rect(new System.Windows.Size(icon.Width, icon.Height)));        
            drawingContext.DrawImage(overlayImage, new Rect(0, 2.0 * icon.Height / 3.0, icon.Width / 3.0, icon.Height / 3.0));
            drawingContext.Close();

            // The render target uses the icon's pixel size and DPI, so drawing in
            // device-independent units lands on the same pixels as the source.
            var renderbitmap = new RenderTargetBitmap(icon.PixelWidth, icon.PixelHeight, icon.DpiX, icon.DpiY, PixelFormats.Pbgra32);
            renderbitmap.Render(visual);
            return renderbitmap;
        }
    }
}
