/*
 * Shows a read-only image whose path comes from a format string, with brace tokens filled from
 * other form values. CreateControl first reads an optional "=height" suffix, defaulting the height
 * to 150. It then tokenizes the rest and, when tokens exist, reloads the image whenever a form
 * property named by a token changes. Finally it loads the image once. Loading goes through Me,
 * which is either this instance or a test double. Errors are caught and reported with
 * WpfStuff.Error, and the result is a null Uri.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Melriria.WPF.Controls.Form;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class ImageBasedValueFactory : BaseColumnFactory, IImageBasedValueFactoryInternal
    {
        private static readonly ILogger _log = Log.ForContext<ImageBasedValueFactory>();
        /// <summary>
        /// LoadAndShowImageSafe calls through Me so tests can replace LoadAndShowImage while
        /// keeping the error handling.
        /// </summary>
        private IImageBasedValueFactoryInternal Me { get; }

        private IExtraAttributesScope Scope { get; }

        private Window GetWindow() => Scope.GetWindow?.Invoke() as Window;

        public IImageUtilsWPF ImageUtils { get; }
        public string FormatParam { get; private set; }

        public ImageBasedValueFactory(IExtraAttributesScope scope, IImageUtilsWPF imageUtils, string formatParam, IImageBasedValueFactoryInternal meForTest = null)
        {
            Scope = scope;

            Me = meForTest ?? this;
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            FormatParam = formatParam;
            IsRequired = false;
            IsReadonly = true;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            Uri imageSrc;
            var ctl = new Image();

            if (!string.IsNullOrEmpty(StyleName))
            {
                ctl.Style = (Style)form.TryFindResource(StyleName);
            }

            #region Get Height
            // For example, "{Name}.png=200" leaves FormatParam as "{Name}.png" and sets Height to
            // 200. Anything after a second "=" is ignored, and the number is parsed with the
            // current culture.
            if (FormatParam.Contains("="))
            {
                var formatWithHeight = FormatParam.Split('=');
                FormatParam = formatWithHeight[0];

                Height = Convert.ToDouble(formatWithHeight[1]);
            }
            else
            {
                Height = 150d;
            }
            #endregion Get Height

            List<string> tokens = null;

            if (!string.IsNullOrEmpty(FormatParam))
            {
                tokens = Tokenizer.GetTokens(FormatParam, '{', '}');
                // Turns a null token list into an empty one so the check below treats it as having
                // no tokens.
                tokens ??= new List<string>();
            }

            // Stays false for both the reload handler and the first load.
            var allowNoTokens = false;

            // When tokens exist, DataContext must implement INotifyPropertyChanged, because the
            // cast throws otherwise.
            if (tokens?.Any() == true)
            {
                ((INotifyPropertyChanged)form.DataContext).PropertyChanged += (s, e) =>
                {
                    // Token names are matched against property names with case-sensitive
                    // List.Contains.
                    if (tokens.Contains(e.PropertyName))
                    {
                        if (s is ObservableDictionary<string, object> formValues)
                            imageSrc = LoadAndShowImageSafe(ctl, formValues.TrueDictionary, allowNoTokens);
                    }
                };
            }

            // The first load. If DataContext is not an ObservableDictionary, null form values are
            // passed on.
            imageSrc = LoadAndShowImageSafe(ctl, (form.DataContext as ObservableDictionary<string, object>)?.TrueDictionary, allowNoTokens);

            return ctl;
        }

        private Uri LoadAndShowImageSafe(Image ctl, Dictionary<string, object> formValues, bool allowNoTokens)
        {
            try
            {
                return Me.LoadAndShowImage(ctl, formValues, allowNoTokens);
            }
            catch (Exception ex)
            {
                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex, GetWindow());
                return null;
            }
        }

        Uri IImageBasedValueFactoryInternal.LoadAndShowImage(Image ctl, Dictionary<string, object> formValues, bool allowNoTokens)
        {
            // A new fetcher is built from the scope's current state on every load.
            var fetcher = new HierarchyItemsFetcher(Scope.CurrentHierarchyItem, Scope.UiStateInstance, Scope.Provider);
            var imagePath = Utils.AsyncHelpers.RunSync(() => ImageUtils.GetTokenizedImageSourceAsync(FormatParam, formValues, fetcher, allowNoTokens));
            var getResult = ImageUtils.GetImage(imagePath, double.NaN, double.NaN, createPlaceholder: false);

            if (getResult?.Image != null && ctl != null)
            {
                ctl.Source = getResult.Image;
                // The limits come from the loaded bitmap's own size. The Height parsed in
                // CreateControl is not applied to the Image here.
                ctl.MaxHeight = getResult.Image.Height;
                ctl.MaxWidth = getResult.Image.Width;
                _log.Debug("{Path} Loaded image: {FormatParam} => {ImageUriSource}", Path, FormatParam, getResult.Image.UriSource);

                return getResult.Image.UriSource;
            }
            else
                return null;
        }
    }
}
