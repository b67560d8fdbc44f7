/*
 * WPF binding converter that turns a bound value into a bitmap. The converter parameter is a
 * tokenized image-source template, and its first token is bound to the incoming value. The
 * template is then resolved through the image utilities, together with the view model's current UI
 * state and hierarchy item, and the resulting bitmap is returned. Any failure is reported and
 * yields null, so the target shows nothing. ConvertBack hands the value back unchanged.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>Converts Image Reference or Text to a BitmapImage</summary>
    public class ImageBasedValueConverter : IValueConverter
    {
        private readonly IHierarchyProvider _provider;
        private readonly IImageUtils _imageUtils;

        public ImageBasedValueConverter(IHierarchyProvider provider, IImageUtils imageUtils, bool allowNoTokens)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _imageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            AllowNoTokens = allowNoTokens;
        }

        /// <summary>Overridden interface method.</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Only the first token found in the parameter gets a value; a parameter without
                // tokens makes the [0] index throw, and the catch returns null.
                List<string> tokenParams = Tokenizer.GetTokens(parameter as string, '{', '}');
                // Keys compare case-insensitively, and a value that is not a string is stored as
                // null.
                Dictionary<string, object> d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                {
                    { tokenParams[0], value as string }
                };

                string imageSource = _imageUtils.GetTokenizedImageSource(parameter as string, d, ViewModel._uiStateInstance, ViewModel._currentHierarchyItem, AllowNoTokens);

                // Only the bitmap is used here; the size and empty flag of the result are dropped.
                return _imageUtils.GetImage(imageSource).Image;
            }
            catch (Exception ex)
            {
                Stuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex, null);
                return null;
            }
        }

        public bool AllowNoTokens { get; }

        /// <summary>Overridden interface method. This value must not be used at the moment!</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
