/*
 * Converts a bound value into an image for display. The converter parameter is a format string
 * with brace tokens. Its first token is mapped to the value, the tokenized path is resolved
 * synchronously against the current scope's hierarchy items, and the image is loaded at natural
 * size without a placeholder. Any failure is reported and gives a null image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class ImageBasedValueConverter : IValueConverter
    {
        public ImageBasedValueConverter(IExtraAttributesScope scope, IImageUtilsWPF imageUtils, bool allowNoTokens)
        {
            Scope = scope;
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            AllowNoTokens = allowNoTokens;
        }

        private IImageUtilsWPF ImageUtils { get; }
        public bool AllowNoTokens { get; }
        private IExtraAttributesScope Scope { get; }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var tokens = Tokenizer.GetTokens(parameter as string, '{', '}');
                // Only the first token receives the value, and keys ignore case. A value that is
                // not a string is stored as null. If no tokens are found, the exception lands in
                // the catch below.
                var formValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { tokens[0], value as string } };

                // RunSync blocks the calling thread until the path is resolved.
                var imagePath = Utils.AsyncHelpers.RunSync(() => ImageUtils.GetTokenizedImageSourceAsync(parameter as string, formValues, new HierarchyItemsFetcher(Scope.CurrentHierarchyItem, Scope.UiStateInstance, Scope.Provider), AllowNoTokens));
                var bitmapImage = ImageUtils.GetImage(imagePath, double.NaN, double.NaN, createPlaceholder: false);

                return bitmapImage.Image;
            }
            catch (Exception ex)
            {
                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Passes the value back unchanged.
            return value;
        }
    }
}
