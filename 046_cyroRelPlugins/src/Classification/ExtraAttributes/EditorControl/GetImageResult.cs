/*
 * Immutable result of an image lookup: the bitmap or null, the width and height to show it at, and
 * whether no real image was produced.
 */
using System.Windows.Media.Imaging;
using cyroRel.API;
using cyroRel.Plugins.Helpers;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.COP;
using Nornenia.Unify.COP.Common;
using Nornenia.Unify.COP.Models;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class GetImageResult
    {
        /// <summary>
        /// Shared empty result with no bitmap, zero size and IsEmptyImage set.
        /// </summary>
        public static GetImageResult Null = new GetImageResult(null, 0, 0, true);

        public GetImageResult(BitmapImage image, double width, double height, bool isEmptyImage)
        {
            Image = image;
            IsEmptyImage = isEmptyImage;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The image or null, if it could not be created
        /// </summary>
        public BitmapImage Image { get; }

        public bool IsEmptyImage { get; }
        public double Width { get; }
        public double Height { get; }

    }
}
