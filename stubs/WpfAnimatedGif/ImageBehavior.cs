// Stand-in for WpfAnimatedGif (not served by any registry here): the attached property
// ImageBehavior.AnimatedSource, which plays an animated GIF in an Image element.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

[assembly: XmlnsDefinition("http://wpfanimatedgif.codeplex.com", "WpfAnimatedGif")]
[assembly: XmlnsPrefix("http://wpfanimatedgif.codeplex.com", "gif")]

namespace WpfAnimatedGif
{
  /// <summary>
  /// Only AnimatedSource is offered here, while WpfAnimatedGif also has attached properties such as
  /// RepeatBehavior and AutoStart.
  /// </summary>
  public static class ImageBehavior
  {
    public static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached(
      "AnimatedSource", typeof(ImageSource), typeof(ImageBehavior), new UIPropertyMetadata(null, OnAnimatedSourceChanged));

    [AttachedPropertyBrowsableForType(typeof(Image))]
    public static ImageSource GetAnimatedSource(Image obj) => (ImageSource)obj.GetValue(AnimatedSourceProperty);

    public static void SetAnimatedSource(Image obj, ImageSource value) => obj.SetValue(AnimatedSourceProperty, value);

    private static void OnAnimatedSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      if (o is not Image image) return;
      image.BeginAnimation(Image.SourceProperty, null);
      var source = e.NewValue as ImageSource;
      image.Source = source;
      if (source is not BitmapSource bitmap) return;
      var decoder = GetDecoder(bitmap);
      if (decoder == null || decoder.Frames.Count <= 1) return;
      image.BeginAnimation(Image.SourceProperty, BuildAnimation(decoder));
    }

    private static GifBitmapDecoder GetDecoder(BitmapSource source)
    {
      if (source is BitmapFrame frame && frame.Decoder is GifBitmapDecoder frameDecoder) return frameDecoder;
      if (source is not BitmapImage bitmapImage) return null;
      if (bitmapImage.StreamSource != null)
      {
        bitmapImage.StreamSource.Position = 0;
        return new GifBitmapDecoder(bitmapImage.StreamSource, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
      }
      var uri = bitmapImage.UriSource;
      if (uri == null) return null;
      if (!uri.IsAbsoluteUri && bitmapImage.BaseUri != null) uri = new Uri(bitmapImage.BaseUri, uri);
      if (uri.Scheme == "pack")
      {
        var info = Application.GetResourceStream(uri);
        return info == null ? null : new GifBitmapDecoder(info.Stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
      }
      if (uri.IsFile) return new GifBitmapDecoder(new MemoryStream(File.ReadAllBytes(uri.LocalPath)), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
      return new GifBitmapDecoder(uri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
    }

    /// <summary>
    /// Composes the frames (each drawn over the previous one at its offset, honouring the
    /// "restore to background" disposal) into full images shown for their delays, forever.
    /// </summary>
    private static ObjectAnimationUsingKeyFrames BuildAnimation(GifBitmapDecoder decoder)
    {
      var first = decoder.Frames[0];
      int width = first.PixelWidth, height = first.PixelHeight;
      // Every animation here repeats forever, unlike WpfAnimatedGif, which by default repeats as
      // many times as the GIF's own loop count says.
      var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
      var time = TimeSpan.Zero;
      BitmapSource previous = null;
      foreach (var frame in decoder.Frames)
      {
        var meta = frame.Metadata as BitmapMetadata;
        double left = Read(meta, "/imgdesc/Left"), top = Read(meta, "/imgdesc/Top");
        var delay = Read(meta, "/grctlext/Delay");
        var disposal = Read(meta, "/grctlext/Disposal");

        var visual = new DrawingVisual();
        using (var context = visual.RenderOpen())
        {
          if (previous != null) context.DrawImage(previous, new Rect(0, 0, width, height));
          context.DrawImage(frame, new Rect(left, top, frame.PixelWidth, frame.PixelHeight));
        }
        var composed = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
        composed.Render(visual);
        composed.Freeze();

        animation.KeyFrames.Add(new DiscreteObjectKeyFrame(composed, KeyTime.FromTimeSpan(time)));
        // Only disposal 2 is looked at here, so disposal 3 (restore previous) keeps the composed
        // image, while WpfAnimatedGif restores the image from before that frame.
        time += TimeSpan.FromMilliseconds(delay > 0 ? delay * 10 : 100);
        // Disposal 2: the frame's area goes back to the background before the next frame.
        previous = disposal == 2 ? null : composed;
      }
      animation.Duration = time;
      return animation;
    }

    private static double Read(BitmapMetadata metadata, string query)
    {
      try
      {
        var value = metadata?.GetQuery(query);
        return value == null ? 0 : Convert.ToDouble(value);
      }
      catch (NotSupportedException)
      {
        return 0;
      }
    }
  }
}
