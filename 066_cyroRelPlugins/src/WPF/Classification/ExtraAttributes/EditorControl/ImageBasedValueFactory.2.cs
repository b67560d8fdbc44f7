/*
 * Builds a read-only image control whose source is computed from a template in FormatParam and
 * refreshed as form values change. CreateControl first strips an optional "=height" suffix from
 * the template and extracts its brace tokens. If there are any tokens, it subscribes to the
 * DataContext's PropertyChanged, so a change to a token-named property reloads the image from the
 * dictionary behind the form. It then loads the image once with the current values. Loads go
 * through Me, which is this instance unless a substitute is given to the constructor, and errors
 * are reported and yield null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Nornenia.Unify.Common;
using Curion.WPF.Controls.Form;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using System;
using cyroRel.API;
using cyroRel.Utils;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class ImageBasedValueFactory : BaseColumnFactory, IImageBasedValueFactoryInternal
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImageBasedValueFactory));

        /// <summary>
        /// This defaults to the instance itself; a supplied implementation receives the
        /// LoadAndShowImage calls instead.
        /// </summary>
        private IImageBasedValueFactoryInternal Me { get; }
        public IHierarchyProvider Provider { get; }
        public IUIStateService UiStateService { get; }
        public IImageUtilsWPF ImageUtils { get; }
        public HierarchyItem CurrentItem { get; }
        public string FormatParam { get; private set; }

        public ImageBasedValueFactory(IImageUtilsWPF imageUtils, IHierarchyProvider hierarchyProvider, IUIStateService uiStateService, HierarchyItem currentItem, string formatParam, IImageBasedValueFactoryInternal meForTest = null)
        {
            Me = meForTest ?? this;
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            Provider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            UiStateService = uiStateService ?? throw new ArgumentNullException(nameof(uiStateService));
            // CurrentItem is stored as given and handed to every hierarchy fetcher this factory
            // creates.
            CurrentItem = currentItem;
            FormatParam = formatParam;
            IsRequired = false;
            IsReadonly = true;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            Uri imageSrc;

            var ctl = new System.Windows.Controls.Image();
            if (!string.IsNullOrEmpty(StyleName))
            {
                dynamic style = form.TryFindResource(StyleName);
                ctl.Style = style;
            }

            // Get requested image height if it was set
            if (FormatParam?.Contains("=") == true)
            {
                var foo = FormatParam.Split('=');
                FormatParam = foo[0];
                Height = Convert.ToDouble(foo[1]);
            }
            else
            {
                Height = 150;
            }

            // Get tokens
            List<string> tokens = null;
            if (!string.IsNullOrEmpty(FormatParam))
            {
                // A null from the tokenizer becomes an empty list. A null or empty FormatParam
                // leaves tokens null; both cases skip the subscription below.
                tokens = Tokenizer.GetTokens(FormatParam, '{', '}') ?? new List<string>();
            }

            // This stays false throughout the method, so every load passes false to the image
            // helper.
            bool allowNoTokens = false;

            // Attach tokenized image source calculator
            if (tokens?.Any() == true)
            {
                ((INotifyPropertyChanged)form.DataContext).PropertyChanged += (s, e) => {
                    // List Contains compares case-sensitively, so only an exact property-name
                    // match triggers a reload.
                    if (tokens.Contains(e.PropertyName))
                    {
                        var ds = s as ObservableDictionary<string, object>;
                        // A sender that is not an ObservableDictionary is ignored.
                        if (ds != null)
                        {
                            // The full underlying dictionary is passed, so every token sees the
                            // current values.
                            imageSrc = LoadAndShowImageSafe(ctl, ds.TrueDictionary, allowNoTokens);
                        }
                    }
                };
            }

            // Load source at the start
            imageSrc = LoadAndShowImageSafe(ctl, (form.DataContext as ObservableDictionary<string, object>)?.TrueDictionary, allowNoTokens);
            // The image has now been loaded once. A DataContext that is not an
            // ObservableDictionary gave that load null form values.
            return ctl;
        }

        private Uri LoadAndShowImageSafe(System.Windows.Controls.Image ctl, Dictionary<string, object> formValues, bool allowNoTokens)
        {
            try
            {
                // Calling through Me lets a substitute implementation take the place of the real
                // load.
                return Me.LoadAndShowImage(ctl, formValues, allowNoTokens);
            }
            catch (Exception ex)
            {
                // The error is shown against the current window and null is returned; the control
                // keeps its previous source.
                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex, ViewModelWPF.GetWindow());
                return null;
            }
        }

        Uri IImageBasedValueFactoryInternal.LoadAndShowImage(System.Windows.Controls.Image ctl, Dictionary<string, object> formValues, bool allowNoTokens)
        {
            // A new fetcher is built for every load, always around the CurrentItem captured at
            // construction.
            var fetcher = new HierarchyItemsFetcher(CurrentItem, UiStateService, Provider);
            // The async resolution runs synchronously, so the caller blocks until the source
            // string is ready. That includes the PropertyChanged handler.
            var imageSourceUriString = AsyncHelpers.RunSync(() => ImageUtils.GetTokenizedImageSourceAsync(
                FormatParam,
                formValues,
                fetcher,
                allowNoTokens
            ));
            var imageResult = ImageUtils.GetImage(imageSourceUriString, double.NaN, double.NaN, false);
            if (imageResult?.Image != null && ctl != null)
            {
                ctl.Source = imageResult.Image;
                // The control is capped at the loaded image's own Width and Height.
                ctl.MaxHeight = imageResult.Image.Height;
                ctl.MaxWidth = imageResult.Image.Width;
                _log.DebugFunc(() => $"{Path} Loaded image: {FormatParam} => {imageResult.Image.UriSource}");
                return imageResult.Image.UriSource;
            }
            // A null result, image or control leaves the source unchanged and returns null.
            return null;
        }
    }
}
