/*
 * Turns an image source string into a WPF bitmap together with the display size to use, into a
 * random-noise placeholder, or into an empty result. GetImage handles an empty source itself;
 * otherwise it maps the source into the plugin folder and loads it through GetImageInternal. Those
 * calls go through _me, so a test double passed to the internal constructor can replace them.
 * GetImageResult carries the bitmap, its width and height, and whether it is the empty or
 * placeholder case.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using cyroRel.API;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

public class GetImageResult
{
    /// <summary>
    /// Shared empty result: no bitmap, zero size, flagged as empty.
    /// </summary>
    public static readonly GetImageResult Null = new(null, 0, 0, true);

    public GetImageResult(BitmapImage image, double width, double height, bool isEmptyImage)
    {
        Image = image;
        IsEmptyImage = isEmptyImage;
        Width = width;
        Height = height;
    }

    public BitmapImage Image { get; }
    public bool IsEmptyImage { get; }
    public double Width { get; }
    public double Height { get; }
}

public class ImageUtilsWPF : ImageUtils, IImageUtilsWPF
{
    IImageUtilsWPF _me { get; }

    internal ImageUtilsWPF(IHierarchyProvider hierarchyProvider, IImageUtilsWPF meForTest) : base(hierarchyProvider, meForTest)
    {
        // Without a test double, calls go to this instance.
        _me = meForTest ?? this;
    }

    public ImageUtilsWPF(IHierarchyProvider hierarchyProvider) : this(hierarchyProvider, null) { }

    public GetImageResult GetImage(string absOrRelativeImageSource, double width, double height, bool createPlaceholder)
    {
        if (string.IsNullOrEmpty(absOrRelativeImageSource))
        {
            if (createPlaceholder) return _me.CreateEmptyImage(width, height);
            return GetImageResult.Null;
        }

        var absPath = _me.ToPathInPluginFolder(absOrRelativeImageSource);

        var result = _me.GetImageInternal(absPath, width, height);

        return result;
    }

    public GetImageResult GetImageInternal(string uriSrc, double width, double height)
    {
        var imageResult = new BitmapImage();
        imageResult.BeginInit();
        imageResult.UriSource = new Uri(uriSrc, UriKind.Absolute);
        // OnLoad reads the whole image at EndInit, so the file is not kept open afterwards.
        imageResult.CacheOption = BitmapCacheOption.OnLoad;
        imageResult.EndInit();
        double widthRes, heightRes;
        // If both dimensions report CurrentSize, the bitmap's own size is used; if only one does,
        // the other is the target and the first scales with the aspect ratio, e.g. a 200x100
        // bitmap with height 50 gives width 50/100*200 = 100.
        if (width.CurrentSize())
            if (height.CurrentSize())
            {
                widthRes = imageResult.Width;
                heightRes = imageResult.Height;
            }
            else
            {
                imageResult.DecodePixelHeight = height.SizeFromDouble(0);
                widthRes = height / imageResult.Height * imageResult.Width;
                heightRes = height;
            }
        else if (height.CurrentSize())
        {
            imageResult.DecodePixelWidth = width.SizeFromDouble(0);
            var newHeightRes = width / imageResult.Width * imageResult.Height;
            widthRes = width;
            heightRes = newHeightRes;
        }
        else
        {
            widthRes = width;
            heightRes = height;
        }


        return new GetImageResult(imageResult, widthRes, heightRes, false);
    }

    public GetImageResult CreateEmptyImage(double width, double height)
    {
        // 150 and 100 are the fallbacks passed to SizeFromDouble for the placeholder.
        var emptyWidth = width.SizeFromDouble(150);
        var emptyHeight = height.SizeFromDouble(100);
        var format = PixelFormats.Bgr32;
        // bytesPerPixel is the row stride, e.g. width 150 at 32 bits gives (4800+7)/8 = 600 bytes
        // per row.
        var bytesPerPixel = (emptyWidth * format.BitsPerPixel + 7) / 8;
        var pixels = new byte[bytesPerPixel * emptyHeight];
        new Random().NextBytes(pixels);
        var bitmap = BitmapSource.Create(emptyWidth, emptyHeight, 96, 96, format, null, pixels, bytesPerPixel);
        var imageResult = new BitmapImage();
        // The noise bitmap is encoded as JPEG and reloaded with OnLoad, so the BitmapImage stays
        // usable after the stream is disposed.
        using (var stream = new MemoryStream())
        {
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
            stream.Position = 0;
            imageResult.BeginInit();
            imageResult.CacheOption = BitmapCacheOption.OnLoad;
            imageResult.StreamSource = stream;
            imageResult.EndInit();
        }


        return new GetImageResult(imageResult, imageResult.Width, imageResult.Height, true);
    }
}
