using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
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

    [DllImport("gdi32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool DeleteObject(IntPtr hObject);

    #endregion

    public static BitmapSource GetBitmapSource(this Bitmap image)
    {
      var rect = new Rectangle(0, 0, image.Width, image.Height);
      // The bits stay locked until the finally block, because BitmapSource.Create reads straight
      // from Scan0.
      var bitmapData = image.LockBits(rect, ImageLockMode.ReadOnly, image.PixelFormat);

      try
      {
        BitmapPalette palette = null;

        // Only indexed images carry palette entries; for the others the palette stays null.
        if (image.Palette.Entries.Any())
        {
          List<System.Windows.Media.Color> colors =
            image.Palette.Entries
                 .Select(entry => System.Windows.Media.Color.FromArgb(entry.A, entry.R, entry.G, entry.B))
                 .ToList();
          palette = new BitmapPalette(colors);
        }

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
        image.UnlockBits(bitmapData);
      }
    }


    public static BitmapSource ConvertBitmap(this Bitmap source)
    {
      // GetHbitmap creates a GDI bitmap handle that is released once the BitmapSource is created.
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

    public static Bitmap BitmapFromSource(BitmapSource bitmapsource)
    {
      Bitmap bitmap;
      using (var outStream = new MemoryStream())
      {
        BitmapEncoder enc = new BmpBitmapEncoder();
        enc.Frames.Add(BitmapFrame.Create(bitmapsource));
        enc.Save(outStream);
        // The Bitmap is created while the stream is still open, inside the using block.
        using (var streamBitmap = new Bitmap(outStream))
          bitmap = new Bitmap(streamBitmap);
      }
      return bitmap;
    }

    private static System.Windows.Media.PixelFormat ConvertPixelFormat(System.Drawing.Imaging.PixelFormat sourceFormat)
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

        case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
          return PixelFormats.Indexed1;

        case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
          return PixelFormats.Indexed4;

        case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
          return PixelFormats.Indexed8;
      }

      // Formats not listed map to a default WPF PixelFormat.
      return new System.Windows.Media.PixelFormat();
    }

    public static BitmapImage CreateBitmapImage(byte[] data)
    {
      // An empty array gives null at once; a null array goes on to the MemoryStream constructor
      // and its exception is caught below.
      if ((data != null) && (data.Length == 0))
        return null;

      try
      {
        var ret = new BitmapImage();
        ret.BeginInit();
        ret.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
        // OnLoad reads all pixels during EndInit, so the image does not depend on the stream
        // afterwards.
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
