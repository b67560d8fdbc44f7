/*
 * Builds a read-only WPF Image control for a form field whose picture comes from a tokenized
 * source template. CreateControl splits an optional height off the format parameter and collects
 * the template's token names. It subscribes to the form's data context, so a change to any of
 * those properties reloads the image, and then loads once straight away. A load resolves the
 * template against the form values and view-model state, puts the bitmap into the control and caps
 * the control's size at the bitmap's own size. Errors are reported and leave the control as it
 * was.
 */
using Melriria.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.Plugins.Helpers;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>The Basic for an Image column for the columndef. Gets used within the ReferenceLinkEditorControl for Preview Images. <inheritdoc /></summary>
    public class ImageBasedValueFactory : BaseColumnFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImageBasedValueFactory));


        /// <summary>
        /// Create an Image based column
        /// </summary>
        public ImageBasedValueFactory(IImageUtils imageUtils, IHierarchyProvider hierarchyProvider, string formatParam)
        {
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            FormatParam = formatParam;
            IsRequired = false;
            IsReadonly = true;
        }

        /// <summary>
        /// How to access files on server
        /// </summary>
        public IImageUtils ImageUtils { get; }

        /// <summary>
        /// Hierarchy provider for document management on server and so on
        /// </summary>
        public IHierarchyProvider HierarchyProvider { get; }

        /// <summary>The tokenized image source, optionally followed by '=' and the image height.</summary>
        /// <value>The format parameter.</value>
        public string FormatParam { get; private set; }

        /// <summary>Creates the control, containing the edit element and the (maybe hidden) label element.</summary>
        /// <returns>New Image instance</returns>


        public override FrameworkElement CreateControl(ItemForm form)
        {

            var ctl = new System.Windows.Controls.Image();
            if (!string.IsNullOrEmpty(StyleName))
            {
                // A resource that is not found yields null, which leaves the style unset; a
                // resource that is not a Style makes the cast throw.
                var style = form.TryFindResource(StyleName);
                ctl.Style = (Style)style; 
            }

            //spliting image height in FormatParam
            //format ".....{url}"
            //excample: "{url}=250"
            string[] strArray;
            if (FormatParam != null && FormatParam.Contains("="))
            {
                strArray = FormatParam.Split('=');
                FormatParam = strArray[0];
                Height = Convert.ToDouble(strArray[1]); ;
            }
            else
            {
                Height = 150;
            }


            // An empty format leaves tokens null, so no change handler is attached.
            List<string> tokens = null;
            if (!string.IsNullOrEmpty(FormatParam))
                tokens = Tokenizer.GetTokens(FormatParam, '{', '}') ?? new List<string>();

            // Passed as false to every load made by this control.
            bool allowNoTokens = false;

            // The cast requires a DataContext that implements INotifyPropertyChanged; anything
            // else fails here.
            if (tokens?.Any() == true)
            {
                ((INotifyPropertyChanged)form.DataContext).PropertyChanged += (s, e) =>
                {
                    // List.Contains compares names case-sensitively, so a property must match a
                    // token exactly to trigger a reload.
                    if (tokens.Contains(e.PropertyName))
                    {
                        // Change events from senders other than an ObservableDictionary are
                        // ignored.
                        if ((s as ObservableDictionary<string, object>) != null)
                            LoadAndShowImageSafe(ctl, (s as ObservableDictionary<string, object>).TrueDictionary, allowNoTokens);
                    }
                };
            }

            // For the first load, a data context that is not an ObservableDictionary passes null
            // form values to the resolver.
            LoadAndShowImageSafe(ctl, (form.DataContext as ObservableDictionary<string, object>)?.TrueDictionary, allowNoTokens);

            return ctl;
        }

        private Uri LoadAndShowImageSafe(System.Windows.Controls.Image ctl, Dictionary<string, object> formValues, bool allowNoTokens)
        {
            try
            {
                // Any exception is shown through Stuff.Error with the view model's window, and
                // null is returned.
                return LoadAndShowImage(ctl, formValues, allowNoTokens);
            }
            catch (Exception ex)
            {
                Stuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage,
                    ex.Message), ex, ViewModel.GetWindow());

                return null;
            }
        }

        private Uri LoadAndShowImage(System.Windows.Controls.Image ctl, Dictionary<string, object> formValues, bool allowNoTokens)
        {
            // Uses FormatParam after CreateControl has stripped the height, so the '=' part never
            // reaches the resolver.
            string imageSource = ImageUtils.GetTokenizedImageSource(FormatParam, formValues, ViewModel._uiStateInstance, ViewModel._currentHierarchyItem, allowNoTokens);

            var info = ImageUtils.GetImage(imageSource, double.NaN, double.NaN);

            // When there is no bitmap, the control keeps whatever picture it showed before.
            if (info.Image == null)
                return null;

            ctl.Source = info.Image;
            // Max sizes come from the bitmap's device-independent size, so the control can shrink
            // the image but never enlarge it.
            ctl.MaxHeight = info.Image.Height;
            ctl.MaxWidth = info.Image.Width;
            // DebugFunc takes a lambda, so the message is only built when debug logging is on.
            _log.DebugFunc(() => $"{Path} Loaded image: {FormatParam} => {info.Image.UriSource}");

            return info.Image.UriSource;
        }


        /// <summary>
        /// Old method
        /// </summary>
        /// <returns>string of the path of the image</returns>
        [Obsolete("Still in use by tests")]
        internal static string GetTokenizedImageSource(string formatParam, Dictionary<string, object> formValues, bool allowNoTokens = false) => new ImageUtils(ViewModel._provider).GetTokenizedImageSource(formatParam, formValues, ViewModel._uiStateInstance, ViewModel._currentHierarchyItem, allowNoTokens);
    }
}
