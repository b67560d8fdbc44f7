/*
 * Converts a bound form value into an image for WPF bindings. The converter parameter is a
 * template with brace-delimited tokens, and the first token is paired with the incoming value. The
 * image helper then resolves the template to an image source, using a hierarchy fetcher for the
 * current item, and the resulting image is returned. Any failure is reported to the user and
 * yields null, and ConvertBack hands values back unchanged.
 */
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using cyroRel.Plugins.WPF.WpfHelpers;
using System;
using cyroRel.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Utils;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class ImageBasedValueConverter : IValueConverter
    {
        private IHierarchyProvider Provider { get; }
        private IUIStateService UIStateService { get; }
        private IImageUtilsWPF ImageUtils { get; }

        public bool AllowNoTokens { get; }

        public ImageBasedValueConverter(IHierarchyProvider provider, IUIStateService uiStateService, IImageUtilsWPF imageUtils, bool allowNoTokens)
        {
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
            UIStateService = uiStateService ?? throw new ArgumentNullException(nameof(uiStateService));
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            AllowNoTokens = allowNoTokens;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Only the first token is keyed to the value; no other token gets an entry in
                // formValues. An empty token list makes the indexing throw, which the catch
                // reports.
                var tokens = Tokenizer.GetTokens(parameter as string, '{', '}');
                // Keys compare ignoring case.
                var formValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                {
                    {
                        tokens[0], value as string
                    }
                };
                // The async lookup runs synchronously because Convert must return at once, so the
                // calling thread blocks until the source string is ready.
                var imageSourceUriString = AsyncHelpers.RunSync(() => ImageUtils.GetTokenizedImageSourceAsync(
                    parameter as string,
                    formValues,
                    new HierarchyItemsFetcher(ViewModel._currentHierarchyItem, UIStateService, Provider),
                    AllowNoTokens
                ));
                // Only the Image part of the helper's result is returned, requested with NaN sizes
                // and false.
                return ImageUtils.GetImage(imageSourceUriString, double.NaN, double.NaN, false).Image;
            }
            catch (Exception ex)
            {
                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No reverse conversion from image to value is attempted.
            return value;
        }
    }
}
