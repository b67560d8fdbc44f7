/*
 * Builds a read-only form column that shows an image picked through brace-tokenized names, with
 * red diagnostic text under it. CreateControl creates an ImageWithError panel, loads the image
 * once and, when Image or DefaultImage contain tokens, reloads it whenever the form's data context
 * reports a change to one of those token names. Loading first resolves Image into a document
 * WebDAV name, looks that document up under the element supplied by Items, and downloads it into
 * the hierarchy provider's cache folder, reusing a cached copy when it still matches. If that
 * yields no file, DefaultImage is resolved and loaded instead. Every step is recorded through one
 * message callback that logs it and feeds the error text.
 */
using Curion.WPF;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Curion.WPF.Controls.ViewModel;
using cyroRel.API;
using cyroRel.DataObjects;
using cyroRel.Localization;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Path = System.IO.Path;
using Localization = cyroRel.Localization.Localization;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Image, DefaultImage, ConfigWidth, ConfigHeight, CreatePlaceholder and Items are set by the
    /// creator after construction; Items is dereferenced without a null check when an Image
    /// document is resolved.
    /// </summary>
    public class ImageFromDocumentListFactory : BaseColumnFactory
    {
        public IHierarchyProvider HierarchyProvider { get; }
        public IImageUtilsWPF ImageUtils { get; }
        public IHierarchyItemsFetcher Items { get; set; }
        public string Image { get; set; }
        public string DefaultImage { get; set; }
        public double ConfigWidth { get; set; }
        public double ConfigHeight { get; set; }
        public bool CreatePlaceholder { get; set; }
        /// <summary>
        /// Passed unchanged to every GetTokenizedImageSourceAsync call; its effect is decided
        /// there.
        /// </summary>
        public bool AllowNoTokens { get; }

        public ImageFromDocumentListFactory(IHierarchyProvider provider, IImageUtilsWPF imageUtils, bool allowNoTokens)
        {
            HierarchyProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            AllowNoTokens = allowNoTokens;

            // The column only displays, so it is never required and always read-only.
            IsRequired = false;
            IsReadonly = true;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var iwe = new ImageWithError(form, StyleName);

            // if the image contains tokens, we need to reload the image if the values of any of these tokens changes
            var imageTokens = GetTokens(Image);
            // GetTokens returns null for a null or empty name, which Concat then skips.
            var defaultImageTokens = GetTokens(DefaultImage);
            // Distinct drops names that appear in both Image and DefaultImage; ToArray never
            // yields null, so the check below effectively tests for at least one token.
            var tokens = Concat(imageTokens, defaultImageTokens).Distinct().ToArray();
            if (tokens?.Any() == true)
            {
                ((INotifyPropertyChanged)form.DataContext).PropertyChanged += (s, e) =>
                {
                    // Only token properties trigger a reload, and only when the sender is the
                    // ObservableDictionary whose plain dictionary supplies the token values.
                    if (tokens.Contains(e.PropertyName) && 
                        s is ObservableDictionary<string, object> dict)
                    {
                        LoadAndShowImageSafe(iwe, dict.TrueDictionary);
                    }
                };
            }

            // Initial load; a data context that is not an ObservableDictionary passes null form
            // values on to token resolution.
            LoadAndShowImageSafe(iwe, (form.DataContext as ObservableDictionary<string, object>)?.TrueDictionary);

            // The panel holds the image above the error text.
            return iwe.Panel;
        }

        List<string> GetTokens(string image)
        {
            return !string.IsNullOrEmpty(image)
                ? Tokenizer.GetTokens(image, '{', '}')
                : null;
        }

        /// <summary>
        /// Lazily yields the items of each list in argument order, skipping null lists and
        /// tolerating a null array.
        /// </summary>
        private IEnumerable<string> Concat(params IEnumerable<string>[] lists)
        {
            if (lists != null)
            {
                foreach (var list in lists)
                {
                    if (list != null)
                    {
                        foreach (var item in list)
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs the Image control with a red TextBlock in a vertical StackPanel; LoadAndShowImage
        /// fills the image and ShowError fills the text.
        /// </summary>
        public class ImageWithError
        {
            public StackPanel Panel { get; }
            public Image ImageControl { get; }
            public TextBlock ErrorControl { get; }

            public ImageWithError(ItemForm form, string styleName)
            {
                // Declared dynamic so the object found by TryFindResource can be assigned to Style
                // without a cast; a resource that is not a Style fails at runtime on that
                // assignment, and null leaves the default style.
                dynamic resource = null;
                if (!string.IsNullOrEmpty(styleName))
                    resource = form.TryFindResource(styleName);

                ImageControl =
                    new Image()
                    {
                        Style = resource,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                    };

                ErrorControl = new TextBlock
                {
                    Foreground = new SolidColorBrush(Colors.Red),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                // Left alignment keeps the panel at its content's width instead of filling the
                // column horizontally.
                Panel = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };
                Panel.Children.Add(ImageControl);
                Panel.Children.Add(ErrorControl);
            }
        }

        /// <summary>
        /// Runs a full load and turns any exception into text in the panel; addMessage logs at
        /// debug, collects the message and returns it, so a caller can also pass it on to another
        /// logger.
        /// </summary>
        private void LoadAndShowImageSafe(ImageWithError iwe, Dictionary<string, object> formValues)
        {
            var messages = new List<string>();

            Func<string, string> addMessage = message =>
            {
                _log.Debug(message);
                messages.Add(message);
                return message;
            };

            try
            {
                // Hide the previous error text before reloading.
                ShowError(iwe, null);
                LoadAndShowImage(iwe.ImageControl, formValues, addMessage);
                // Whether this shows anything depends on the last collected message, see
                // ShowError.
                ShowError(iwe, messages);
            }
            catch (FileNotFoundException exception)
            {
                // A missing file only shows its message in the panel, while any other exception
                // shows its full text and also raises a localized error dialog.
                addMessage(exception.Message);
                // Path resolves to the inherited column path property, not to the System.IO.Path
                // alias, because class members win name lookup; that is why the cache path below
                // is built with the fully qualified System.IO.Path.Combine.
                _log.Error("Error loading " + Path, exception);
                ShowError(iwe, messages);
            }
            catch (Exception exception)
            {
                addMessage(exception.ToString());
                _log.Error("Error loading " + Path, exception);
                ShowError(iwe, messages);
                WpfStuff.Error(
                    string.Format(
                        Localization.ExtraAttributes_Error_LoadImage,
                        exception.Message,
                        ViewModelWPF.GetWindow()), exception);
            }
        }

        private void ShowError(ImageWithError iwe, List<string> messages)
        {
            // A trailing null message is a success marker: successful branches end with
            // addMessage(null), so the step trail stays hidden, whereas a trail ending in a real
            // message (for example after the default-image catch or an exception) is joined line
            // by line and shown.
            var errors = messages == null || messages.LastOrDefault() == null ? null : messages?.JoinNotNull(Environment.NewLine);
            iwe.ErrorControl.Text = errors;

            // An empty text collapses the TextBlock so it takes no space under the image.
            if (string.IsNullOrEmpty(errors))
            {
                iwe.ErrorControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                iwe.ErrorControl.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Tries Image first, then DefaultImage, otherwise clears the control; returns the loaded
        /// bitmap's URI or null.
        /// </summary>
        private Uri LoadAndShowImage(Image imageControl, Dictionary<string, object> formValues, Func<string, string> addMessage)
        {
            if (!string.IsNullOrEmpty(Image))
            {
                // RunSync blocks the calling thread until the name is resolved and any download
                // has finished.
                var source = AsyncHelpers.RunSync(() => DownloadImageDocumentTokenized(formValues, addMessage));
                if (source != null)
                {
                    // Once a file is obtained, DefaultImage is not tried, even if the returned URI
                    // is null.
                    var result = LoadAndShowImage(imageControl, source);
                    addMessage($"{Path} Image-Document {Image} resolved into {source} and loaded: {result}");
                    addMessage(null);
                    return result;
                }
            }

            if (!string.IsNullOrEmpty(DefaultImage))
            {
                try
                {
                    var result = LoadAndShowDefaultImage(imageControl, formValues, addMessage);
                    // A null URI means GetImage produced no bitmap with a source for the resolved
                    // default name; the control has already been updated by then.
                    if (result == null)
                    {
                        addMessage(Path + " no Image-Document and no Default-Image found.");
                        addMessage(null);
                        return null;
                    }

                    addMessage($"{Path} Default-Image: {DefaultImage} loaded: {result}");
                    addMessage(null);
                    return result;
                }
                catch (Exception exception)
                {
                    addMessage($"{Path} Default-Image: {DefaultImage} could not be loaded: {exception.Message}");
                    _log.Error("Error loading " + Path, exception);
                    // Clears the image so a previous picture does not stay visible after a
                    // failure.
                    LoadAndShowImage(imageControl, null);
                    return null;
                }
            }

            addMessage(Path + " No Image-Document and no Default-Image found.");
            addMessage(null);
            LoadAndShowImage(imageControl, null);
            return null;
        }

        /// <summary>
        /// Resolves Image into a WebDAV name, fetches that document under the current element and
        /// returns a local file path, or null after recording why at any failed step.
        /// </summary>
        private async Task<string> DownloadImageDocumentTokenized(Dictionary<string, object> formValues, Func<string, string> addMessage)
        {
            addMessage(Path + " Trying to resolve Image-Document " + Image + "...");
            var documentWebDavName = await ImageUtils.GetTokenizedImageSourceAsync(Image, formValues, Items, AllowNoTokens);
            if (string.IsNullOrEmpty(documentWebDavName))
            {
                addMessage(Path + " Not using the Image-Document: Resolved into an empty WebDavName!");
                return null;
            }
            addMessage($"{Path} Image-Document {Image} resolved into: {documentWebDavName}");

            // A missing element gives a null parent id, which is passed on to the lookup as is.
            var parentItemId = (await Items.GetElement())?.ItemUri;
            var documentResult = await HierarchyProvider.Document_GetByWebDavNameAsync(parentItemId, documentWebDavName);
            if (documentResult.OperationResult != HierarchyProviderOperationResult.Success)
            {
                addMessage($"{Path} Could not fetch Image-Document {documentWebDavName}: {documentResult.Exception}!");
                return null;
            }
            var document = documentResult.Result;
            if (document == null)
            {
                addMessage(Path + " Could not fetch Image-Document " + documentWebDavName + ": Not found!");
                return null;
            }
            addMessage($"{Path} Image-Document {documentWebDavName} found: {document.ItemUri}");

            var cacheDir = HierarchyProvider.Configuration.CacheFolder;

            var fileName = PackItemUri(document.ItemUri, document.Extension);
            // The cache file is named after the document's EID, so every form showing the same
            // document shares one file.
            var tempFile = System.IO.Path.Combine(cacheDir, fileName);
            if (File.Exists(tempFile))
            {
                var fi = new FileInfo(tempFile);
                // Reuse only when the sizes match and the local file was written no earlier than
                // the document's modification; otherwise it is downloaded again to the same path.
                if (fi.Length == document.FileSize &&
                    fi.LastWriteTime >= document.ModifiedDate)
                {
                    addMessage($"{Path} Image-Document {documentWebDavName} already downloaded: {tempFile}");
                    return tempFile;
                }
            }

            var downloadResult = await HierarchyProvider.Document_DownloadAsync(document.ItemUri, tempFile);
            if (downloadResult.OperationResult != HierarchyProviderOperationResult.Success)
            {
                addMessage($"{Path} Image-Document {documentWebDavName} could not be downloaded: {downloadResult}");
                return null;
            }

            var downloadedFile = downloadResult.Result;
            // The provider may store the file elsewhere; the path it reports is used either way,
            // and the mismatch is also logged as a warning.
            if (downloadedFile != tempFile)
            {
                _log.Warn(addMessage($"{Path} Image-Document {documentWebDavName} should be downloaded to {tempFile} but was downloaded to {downloadedFile}"));
            }
            else
            {
                addMessage($"{Path} Image-Document {documentWebDavName} downloaded: {tempFile}");
            }

            return downloadedFile;
        }

        /// <summary>
        /// Turns a document ItemURI into a cache file name: '|' in the text EID becomes '_' and the
        /// extension is appended as given, so a|b with ".png" gives a_b.png; an ItemURI without an
        /// EID throws, and LoadAndShowImageSafe reports it.
        /// </summary>
        private string PackItemUri(string documentItemUri, string extension)
        {
            var itemUri = new ItemURI(documentItemUri);
            if (itemUri.HasEid)
            {
                return itemUri.Eid.TextEid.Replace('|', '_') + extension;
            }
            else
            {
                throw new ArgumentException("'" + documentItemUri + "' is not a document ItemURI", nameof(documentItemUri));
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(ImageFromDocumentListFactory));

        private Uri LoadAndShowDefaultImage(Image ctl, Dictionary<string, object> formValues, Func<string, string> addMessage)
        {
            addMessage(Path + " Trying to resolve Default-Image " + DefaultImage + "...");
            // Runs synchronously like the Image path; an empty result is only logged and still
            // handed to GetImage, which decides what to show for it.
            var imageSrc = AsyncHelpers.RunSync(() => ImageUtils.GetTokenizedImageSourceAsync(DefaultImage, formValues, Items, AllowNoTokens));
            if (string.IsNullOrEmpty(imageSrc))
            {
                _log.DebugFunc(() => Path + " Default-Image " + DefaultImage + " resolved into an empty name.");
            }
            else
            {
                _log.DebugFunc(() => $"{Path} Default-Image {DefaultImage} resolved into: {imageSrc}");
            }

            return LoadAndShowImage(ctl, imageSrc);
        }

        /// <summary>
        /// Applies a GetImageResult to the control: bitmap, width and height from
        /// ImageUtils.GetImage with the configured size and placeholder flag; the factory's own
        /// Width and Height are reset to NaN on every load.
        /// </summary>
        private Uri LoadAndShowImage(Image imageControl, string imageSource)
        {
            var result = ImageUtils.GetImage(imageSource, ConfigWidth, ConfigHeight, CreatePlaceholder);

            imageControl.Source = result.Image;
            imageControl.Width = result.Width;
            imageControl.Height = result.Height;
            imageControl.HorizontalAlignment = HorizontalAlignment.Left;
            base.Width = double.NaN;
            base.Height = double.NaN;

            // Collapsed when there is no bitmap, so the error text moves up instead of leaving an
            // empty area.
            if (result.Image == null)
            {
                imageControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                imageControl.Visibility = Visibility.Visible;
            }

            // The bitmap's UriSource, or null when no bitmap was produced.
            return result.Image?.UriSource;
        }
    }
}
