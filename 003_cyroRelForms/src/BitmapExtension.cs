/*
 * Converts images between GDI+ Bitmap objects and WPF bitmap sources. GetBitmapSource locks the
 * bitmap's pixels, carries any colour palette across and builds a BitmapSource whose pixel format
 * comes from ConvertPixelFormat. CreateBitmapImage decodes an encoded byte array into a
 * BitmapImage and logs decoding failures rather than throwing them. The two other conversions hand
 * off to same-named methods in the icons API.
 */
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace cyroRel.Forms
{
  public static class BitmapExtension
  {

    #region Private Members

    private static readonly ILog _log = LogManager.GetLogger("cyroRel.Forms.BitmapExtension");

    #endregion

    public static BitmapSource GetBitmapSource(this Bitmap image)
    {
      var rect = new Rectangle(0, 0, image.Width, image.Height);
      // Locking with the bitmap's own pixel format leaves the raw bytes unchanged, so the format
      // given to BitmapSource.Create must describe that same layout.
      var bitmapData = image.LockBits(rect, ImageLockMode.ReadOnly, image.PixelFormat);

      try
      {
        BitmapPalette palette = null;

        // An empty entry list, as for direct-colour formats, leaves the palette null.
        if (image.Palette.Entries.Any())
        {
          List<System.Windows.Media.Color> colors =
            image.Palette.Entries
                 .Select(entry => System.Windows.Media.Color.FromArgb(entry.A, entry.R, entry.G, entry.B))
                 .ToList();
          palette = new BitmapPalette(colors);
        }

        // The buffer size is one stride per row: a 100-pixel-wide 24bpp image has a stride of 300
        // bytes, so 50 rows give 15000 bytes.
        return BitmapSource.Create(
          image.Width, image.Height,
          image.HorizontalResolution, image.VerticalResolution,
          ConvertPixelFormat(image.PixelFormat),
          palette,
          bitmapData.Scan0, bitmapData.Stride * image.Height,
          bitmapData.Stride);
      }
      finally
      {
        // Unlocking in finally releases the lock even when building the palette or calling Create
        // throws.
        image.UnlockBits(bitmapData);
      }
    }


    /// <summary>
    /// The GDI bitmap handle is released once the BitmapSource is created.
    /// </summary>
    public static BitmapSource ConvertBitmap(this Bitmap source) => cyroRel.API.Icons.BitmapExtension.ConvertBitmap(source);

    /// <summary>
    /// The returned Bitmap is a copy that does not hold the encoded stream.
    /// </summary>
    public static Bitmap BitmapFromSource(BitmapSource bitmapsource) => cyroRel.API.Icons.BitmapExtension.BitmapFromSource(bitmapsource);

    private static System.Windows.Media.PixelFormat ConvertPixelFormat(System.Drawing.Imaging.PixelFormat sourceFormat)
    {
      switch (sourceFormat)
      {
        // GDI+ stores these pixels blue first in memory, so each case maps to the WPF format with
        // the same byte order; unlisted formats fall through to a default PixelFormat.
        case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
          return PixelFormats.Bgr24;

        case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
          return PixelFormats.Bgra32;

        case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
          return PixelFormats.Bgr32;

        case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
          return PixelFormats.Pbgra32;

        case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
          return PixelFormats.Indexed1;

        case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
          return PixelFormats.Indexed4;

        case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
          return PixelFormats.Indexed8;
      }

      return new System.Windows.Media.PixelFormat();
    }

    public static BitmapImage CreateBitmapImage(byte[] data)
    {
      // Only an empty array returns here; null goes on to the MemoryStream constructor, which
      // throws, and the catch returns null.
      if ((data != null) && (data.Length == 0))
        return null;

      try
      {
        var ret = new BitmapImage();
        ret.BeginInit();
        ret.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
        // OnLoad decodes the whole image during EndInit, so the stream is not read afterwards.
        ret.CacheOption = BitmapCacheOption.OnLoad;
        ret.StreamSource = new MemoryStream(data);
        ret.EndInit();
        return ret;

      }
      catch (Exception ex)
      {
        _log.Exception(ex, "");
        return null;
      }
    }
  }
}
