// Stand-in for ImageGlass (not served by any registry here): image loading and rotate/flip helpers.
using System.Drawing;
using System.IO;

namespace ImageGlass
{
  public static class Interpreter
  {
    /// <summary>
    /// Loads an image from a file without keeping the file locked. A width/height above 0 scales
    /// the image to fit that size; 0 keeps the original size.
    /// </summary>
    public static Image Load(string path, int width = 0, int height = 0)
    {
      var bytes = File.ReadAllBytes(path);
      var image = Image.FromStream(new MemoryStream(bytes));
      if (width <= 0 || height <= 0 || (image.Width <= width && image.Height <= height)) return image;
      var scale = System.Math.Min(width / (double)image.Width, height / (double)image.Height);
      var scaled = new Bitmap(image, new Size(System.Math.Max(1, (int)(image.Width * scale)), System.Math.Max(1, (int)(image.Height * scale))));
      image.Dispose();
      return scaled;
    }

    /// <summary>A rotated copy (degrees clockwise: 90, 180 or 270).</summary>
    public static Image RotateImage(Image image, int degrees)
    {
      var copy = new Bitmap(image);
      switch (((degrees % 360) + 360) % 360)
      {
        case 90: copy.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
        case 180: copy.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
        case 270: copy.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
      }
      return copy;
    }

    /// <summary>A copy mirrored top to bottom.</summary>
    public static Image Flip(Image image)
    {
      var copy = new Bitmap(image);
      copy.RotateFlip(RotateFlipType.RotateNoneFlipY);
      return copy;
    }

    /// <summary>A copy mirrored left to right.</summary>
    public static Image Flop(Image image)
    {
      var copy = new Bitmap(image);
      copy.RotateFlip(RotateFlipType.RotateNoneFlipX);
      return copy;
    }
  }
}
