/*
 * Carries the outcome of loading an image: the bitmap, the size to display it at, and whether it
 * counts as empty.
 */
using System.Windows.Media.Imaging;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class GetImageResult
    {
        public BitmapImage Image { get; }
        public bool IsEmptyImage { get; }
        public double Width { get; }
        public double Height { get; }
        public GetImageResult(BitmapImage image, double width, double height, bool isEmptyImage)
        {
            Image = image;
            IsEmptyImage = isEmptyImage;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Shared result for "no image": null bitmap, zero width and height, marked empty.
        /// </summary>
        public static GetImageResult Null = new GetImageResult(null, 0, 0, true);
    }
}
