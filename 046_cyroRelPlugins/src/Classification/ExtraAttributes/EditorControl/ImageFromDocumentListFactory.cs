/*
 * Builds a read-only form field that shows a picture together with a red line of diagnostic text.
 * The picture is taken from a document stored in the hierarchy if possible, with a configurable
 * default picture as fallback. CreateControl gathers the token names of both templates, reloads
 * whenever one of those form properties changes, and then loads once. A load resolves the Image
 * template to a WebDav name, looks the document up relative to the current element, and downloads
 * it into the cache folder unless an up-to-date copy is already there. If that gives no file, the
 * DefaultImage template is resolved and loaded instead. Messages collected during the load become
 * the red text only when the last one is not null.
 */
using Melriria.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>The Basic for an Image column for the columndef. Gets used within the ReferenceLinkEditorControl for Preview Images. <inheritdoc /></summary>
    public class ImageFromDocumentListFactory : BaseColumnFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImageFromDocumentListFactory));

        /// <summary>
        /// Holds the image with the error text below it in a vertical panel; the panel is what the
        /// form hosts.
        /// </summary>
        public class ImageWithError
        {
            public StackPanel Panel { get; }
            public Image ImageControl { get; }
            public TextBlock ErrorControl { get; }

            public ImageWithError(ItemForm form, string styleName)
            {
                // With no style name, or a name that is not found, Style stays null.
                object style = null;
                if (!string.IsNullOrEmpty(styleName))
                {
                    style = form.TryFindResource(styleName);
                }

                ImageControl = new Image()
                {
                    Style = (Style)style,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                ErrorControl = new TextBlock()
                {
                    Foreground = new SolidColorBrush(Colors.Red),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                Panel = new StackPanel()
                {
                    Orientation = Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                Panel.Children.Add(ImageControl);
                Panel.Children.Add(ErrorControl);
            }
        }

        public IHierarchyProvider HierarchyProvider { get; }
        public IImageUtils ImageUtils { get; }


        /// <summary>Create an Image based column</summary>
        public ImageFromDocumentListFactory(IHierarchyProvider provider, IImageUtils imageUtils, bool allowNoTokens)
        {
            HierarchyProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            AllowNoTokens = allowNoTokens;
            IsRequired = false; // keep it empty!
            IsReadonly = true;
        }

        /// <summary>
        /// Supplies the current element whose ItemUri anchors the document lookup, and is given to
        /// the template resolver; it must be set before a load with an Image template.
        /// </summary>
        public IHierarchyItemsFetcher Items { get; set; }

        /// <summary>
        /// Template that resolves to the WebDav name of the picture document.
        /// </summary>
        public string Image { get; set; }
        /// <summary>
        /// Template for the picture used when the document route yields no file.
        /// </summary>
        public string DefaultImage { get; set; }

        /// <summary>
        /// Requested size, passed to GetImage together with CreatePlaceholder on every load.
        /// </summary>
        public double ConfigWidth { get; set; }
        public double ConfigHeight { get; set; }

        public bool CreatePlaceholder { get; set; }

        public bool AllowNoTokens { get; }

        /// <summary>Creates the control, containing the edit element and the (maybe hidden) label element.</summary>
        /// <returns>New panel with the image and its error text</returns>
        public override FrameworkElement CreateControl(ItemForm form)
        {
            var iwe = new ImageWithError(form, StyleName);

            // GetTokens returns null for an empty template, and Concat skips null lists.
            var tokens1 = GetTokens(Image);
            var tokens2 = GetTokens(DefaultImage);

            // Distinct means a token that appears in both templates is listed only once.
            var tokens = Concat(tokens1, tokens2)
                .Distinct()
                .ToArray();

            if (tokens?.Any() == true)
            {
                ((INotifyPropertyChanged)form.DataContext).PropertyChanged += (s, e) =>
                {
                    // A change to a token of either template reloads the picture.
                    if (tokens.Contains(e.PropertyName))
                    {
                        if ((s as ObservableDictionary<string, object>) != null)
                            LoadAndShowImageSafe(iwe, (s as ObservableDictionary<string, object>).TrueDictionary);
                    }
                };
            }

            // Initial load; a data context that is not an ObservableDictionary gives null form
            // values.
            LoadAndShowImageSafe(iwe, (form.DataContext as ObservableDictionary<string, object>)?.TrueDictionary);

            return iwe.Panel;
        }

        /// <summary>
        /// Returns null for an empty template, otherwise the Tokenizer's token list.
        /// </summary>
        private List<string> GetTokens(string image)
        {
            if (!string.IsNullOrEmpty(image))
            {
                return Tokenizer.GetTokens(image, '{', '}');
            }

            return null;
        }

        /// <summary>
        /// Yields the items of each list lazily and in order, passing over null lists.
        /// </summary>
        private IEnumerable<string> Concat(params IEnumerable<string>[] lists)
        {
            if (lists == null) yield break;

            foreach (var l in lists)
            {
                if (l == null) continue;
                foreach (var i in l) yield return i;
            }
        }

        private void LoadAndShowImageSafe(ImageWithError iwe, Dictionary<string, object> formValues)
        {
            // Messages collected during this load only; they become the red text.
            var messages = new List<string>();

            // use this function so we can show messages only when an error occured!
            Func<string, string> addMessage = (message) =>
            {
                // Each message also goes to the debug log, and it is returned so a caller can log
                // it again, as the download warning does.
                _log.Debug(message);
                messages.Add(message);
                return message;
            };
            try
            {
                // Clears the text left by the previous load before starting.
                ShowError(iwe, null);

                LoadAndShowImage(iwe.ImageControl, formValues, addMessage);

                // After a normal load the text is hidden whenever the last message is null, which
                // is how every successful branch ends.
                ShowError(iwe, messages);
            }
            catch (FileNotFoundException ex)
            {
                // A missing file shows only its message and is logged, without the error dialog
                // raised for other exceptions.
                addMessage(ex.Message);
                _log.Error($"Error loading {Path}", ex);
                ShowError(iwe, messages);
            }
            catch (Exception ex)
            {
                // Other failures show the full exception text and also go to Stuff.Error.
                addMessage(ex.ToString());
                _log.Error($"Error loading {Path}", ex);
                ShowError(iwe, messages);

                Stuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage,
                    ex.Message, ViewModel.GetWindow()), ex, null);
            }
        }

        private void ShowError(ImageWithError iwe, List<string> messages)
        {
            // A null list or a null last entry gives no text. Example: ["Trying…", null] hides the
            // text, while ["Trying…", "Not found!"] shows both entries joined by newlines.
            string message = (messages == null || messages.LastOrDefault() == null) ?
                null : messages?.JoinNotNull(Environment.NewLine);

            iwe.ErrorControl.Text = message;
            if (string.IsNullOrEmpty(message))
            {
                // Hidden still keeps the text block's layout space.
                iwe.ErrorControl.Visibility = Visibility.Hidden;
            }
            else
            {
                iwe.ErrorControl.Visibility = Visibility.Visible;
            }
        }

        private Uri LoadAndShowImage(Image imageControl, Dictionary<string, object> formValues, Func<string, string> addMessage)
        {
            // The document route is only tried when an Image template is set.
            if (!string.IsNullOrEmpty(Image))
            {
                // Waits synchronously for the lookup and download; a null path falls through to
                // the default image.
                var imageSource = AsyncHelpers.RunSync(() => DownloadImageDocumentTokenized(formValues, addMessage));
                if (imageSource != null)
                {
                    // we have a source image
                    var info = LoadAndShowImage(imageControl, imageSource);
                    addMessage?.Invoke($"{Path} Image-Document {Image} resolved into {imageSource} and loaded: {info}");
                    // A trailing null marks success and keeps the text hidden.
                    addMessage?.Invoke(null);
                    return info;
                }
            }

            if (!string.IsNullOrEmpty(DefaultImage))
            {
                try
                {
                    var info = LoadAndShowDefaultImage(imageControl, formValues, addMessage);

                    // A null URI means GetImage gave no bitmap (the control is then hidden) or the
                    // bitmap has no UriSource. The message below is followed by null, so it
                    // reaches only the log.
                    if (info == null)
                    {
                        addMessage?.Invoke(Path + " no Image-Document and no Default-Image found.");
                        addMessage?.Invoke(null);
                        return null;
                    }

                    addMessage?.Invoke($"{Path} Default-Image: {DefaultImage} loaded: {info}");
                    addMessage?.Invoke(null);
                    return info;
                }
                catch (Exception ex)
                {
                    // The last message is not null here, so the text becomes visible; the control
                    // is then reset with a null source.
                    addMessage?.Invoke(Path + " Default-Image: " + DefaultImage + " could not be loaded: " + ex.Message);
                    _log.Error($"Error loading {Path}", ex);

                    // Default image could not be loaded
                    LoadAndShowImage(imageControl, (string)null);
                    return null;
                    // continue and return nothing!
                }
            }
            else
            {
                // no DefaultImage
                addMessage?.Invoke(Path + " No Image-Document and no Default-Image found.");
                // This branch also ends with null, so nothing is shown as text; the control is
                // reset through GetImage with a null source.
                addMessage?.Invoke(null);
                LoadAndShowImage(imageControl, (string)null);
                return null; // Image was empty!
            }
        }





        /// <summary>
        /// Returns a local file path for the picture document, or null after recording why at the
        /// step that failed.
        /// </summary>
        private async Task<string> DownloadImageDocumentTokenized(Dictionary<string, object> formValues, Func<string, string> addMessage)
        {
            addMessage?.Invoke(Path + " Trying to resolve Image-Document " + Image + "...");

            // Resolved against the form values and Items, not against the view-model state used by
            // ImageBasedValueFactory.
            var documentWebDavName = ImageUtils.GetTokenizedImageSource(Image, formValues, Items, AllowNoTokens);

            if (string.IsNullOrEmpty(documentWebDavName))
            {
                addMessage?.Invoke(Path + " Not using the Image-Document: Resolved into an empty WebDavName!");
                return null;
            }

            addMessage?.Invoke(Path + " Image-Document " + Image + " resolved into: " + documentWebDavName);


            // The document name is looked up relative to the current element's ItemUri.
            var currentItemUri = Items.Element.ItemUri;

            var documentResult = await HierarchyProvider.Document_GetByWebDavNameAsync(currentItemUri, documentWebDavName);

            // A failed lookup records the provider's exception in the message and returns null.
            if (documentResult.OperationResult != HierarchyProviderOperationResult.Success)
            {
                var message = $"{Path} Could not fetch Image-Document {documentWebDavName}: {documentResult.Exception}!";
                addMessage?.Invoke(message);
                return null;
            }

            var document = documentResult.Result;
            if (document == null)
            {
                var message = $"{Path} Could not fetch Image-Document {documentWebDavName}: Not found!";
                addMessage?.Invoke(message);
                return null;
            }

            addMessage?.Invoke($"{Path} Image-Document {documentWebDavName} found: {document.ItemUri}");

            string destinationFolder = HierarchyProvider.Configuration.CacheFolder;
            // The cache name comes from the document's Eid. Example: Eid text "a|b" with extension
            // ".png" gives "a_b.png".
            string fileName = PackItemUri(document.ItemUri, document.Extension);

            string tempFile = System.IO.Path.Combine(destinationFolder, fileName);

            if (File.Exists(tempFile))
            {
                var localFile = new FileInfo(tempFile);
                // A cached copy is reused only if its length equals FileSize and it was written no
                // earlier than ModifiedDate; otherwise the download is forced.
                if (localFile.Length == document.FileSize && localFile.LastWriteTime >= document.ModifiedDate)
                {
                    var message = $"{Path} Image-Document {documentWebDavName} already downloaded: {tempFile}";
                    addMessage?.Invoke(message);
                    return tempFile;
                }
            }

            var downloadResult = await HierarchyProvider.Document_DownloadAsync(document.ItemUri, tempFile, forceDownload: true);
            if (downloadResult.OperationResult != HierarchyProviderOperationResult.Success)
            {
                var message = $"{Path} Image-Document {documentWebDavName} could not be downloaded: {downloadResult}";
                addMessage?.Invoke(message);

                return null;
            }

            var downloadedResult = downloadResult.Result;
            // The provider may store the file at another path; that path is still returned, after
            // the warning logs it.
            if (downloadedResult != tempFile)
            {
                _log.Warn(addMessage?.Invoke($"{Path} Image-Document {documentWebDavName} should be downloaded to {tempFile} but was downloaded to {downloadedResult}"));
            }
            else
            {
                var message = $"{Path} Image-Document {documentWebDavName} downloaded: {tempFile}";
                addMessage?.Invoke(message);
            }

            return downloadedResult;
        }

        /// <summary>
        /// Creates a filename by replacing | with _ and appends the extension.
        /// </summary>
        private string PackItemUri(string documentItemUri, string extension)
        {
            // An ItemUri without an Eid throws ArgumentException, which ends in the generic
            // handler of LoadAndShowImageSafe.
            var itemUri = new ItemURI(documentItemUri);
            if (itemUri.HasEid)
            {
                var fileName = itemUri.Eid.TextEid.Replace('|', '_') + extension;
                return fileName;
            }
            else
            {
                throw new ArgumentException($"'{documentItemUri}' is not a document ItemURI", nameof(documentItemUri));
            }
        }

        private Uri LoadAndShowDefaultImage(Image ctl, Dictionary<string, object> formValues, Func<string, string> addMessage)
        {
            addMessage?.Invoke(Path + " Trying to resolve Default-Image " + DefaultImage + "...");

            // An empty result is still passed on, so GetImage decides what an empty source shows.
            var imageSource = ImageUtils.GetTokenizedImageSource(DefaultImage, formValues, Items, AllowNoTokens);
            if (string.IsNullOrEmpty(imageSource))
            {
                _log.DebugFunc(() => Path + " Default-Image " + Image + " resolved into an empty name.");
            }
            else
            {
                _log.DebugFunc(() => Path + " Default-Image " + Image + " resolved into: " + imageSource);
            }

            return LoadAndShowImage(ctl, imageSource);
        }

        private Uri LoadAndShowImage(Image imageControl, string imageSource)
        {
            // Every load uses the configured size and placeholder flag.
            var info = ImageUtils.GetImage(imageSource, ConfigWidth, ConfigHeight, CreatePlaceholder);

            imageControl.Source = info.Image;
            imageControl.Width = info.Width;
            imageControl.Height = info.Height;
            imageControl.HorizontalAlignment = HorizontalAlignment.Left;
            // These are the factory's own Width and Height, not the control's, and they are set to
            // NaN on every load.
            Width = double.NaN;
            Height = double.NaN;

            if (info.Image == null)
            {
                // Without a bitmap the control is hidden but keeps its layout space.
                imageControl.Visibility = Visibility.Hidden;
            }
            else
            {
                imageControl.Visibility = Visibility.Visible;
            }

            // A missing bitmap gives null.
            return info.Image?.UriSource;
        }
    }
}
