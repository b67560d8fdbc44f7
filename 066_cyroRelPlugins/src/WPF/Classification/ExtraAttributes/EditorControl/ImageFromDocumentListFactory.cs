/*
 * Builds a read-only form column that shows an image chosen from the form's values, with a red
 * text line beneath it for diagnostics. CreateControl builds the image-and-error panel and
 * collects the brace tokens of Image and DefaultImage. It then reloads the image whenever the
 * form's data context reports a change to one of those tokens. Each load first resolves Image into
 * a document name, fetches that document and downloads it into the provider's cache folder,
 * reusing a cached copy when it is still current. If that yields no file, it falls back to
 * DefaultImage resolved directly as an image source. Every step adds a message that is logged at
 * debug level and, unless the load ended in success, shown in the error line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Curion.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

public class ImageFromDocumentListFactory : BaseColumnFactory
{
    private static readonly ILogger _log = Log.ForContext<ImageFromDocumentListFactory>();

    private IExtraAttributesScope Scope { get; }

    /// <summary>
    /// Returns null when the scope has no window delegate or the delegate returns something other
    /// than a Window.
    /// </summary>
    private Window GetWindow() { return Scope.GetWindow?.Invoke() as Window; }

    public IHierarchyProvider HierarchyProvider => Scope.Provider;

    public IImageUtilsWPF ImageUtils { get; }

    /// <summary>
    /// Passed to the template resolution of both Image and DefaultImage; its element's ItemUri also
    /// scopes the document lookup.
    /// </summary>
    public IHierarchyItemsFetcher Items { get; set; }
    /// <summary>
    /// Template with brace tokens; once resolved against the form values it must name a document,
    /// not a file.
    /// </summary>
    public string Image { get; set; }
    /// <summary>
    /// Fallback template; its resolved text is used as an image source, not looked up as a
    /// document.
    /// </summary>
    public string DefaultImage { get; set; }
    public double ConfigWidth { get; set; }
    public double ConfigHeight { get; set; }
    /// <summary>
    /// When the resolved source is empty, a generated noise image is shown instead of collapsing
    /// the control.
    /// </summary>
    public bool CreatePlaceholder { get; set; }


    /// <summary>
    /// Forwarded to GetTokenizedImageSourceAsync for both templates.
    /// </summary>
    public bool AllowNoTokens { get; }


    public ImageFromDocumentListFactory(IExtraAttributesScope scope, IImageUtilsWPF imageUtils, bool allowNoTokens)
    {
        Scope = scope;
        ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
        AllowNoTokens = allowNoTokens;
        IsRequired = false;
        // The column only displays; it never demands or accepts input.
        IsReadonly = true;
    }

    public override FrameworkElement CreateControl(ItemForm form)
    {
        var iwe = new ImageWithError(form, StyleName);
        var imageTokens = GetTokens(Image);
        var defaultTokens = GetTokens(DefaultImage);
        // Tokens shared by both templates are subscribed once, e.g. Image "{A}_{B}" and
        // DefaultImage "{B}" give A and B.
        var tokens = Concat(imageTokens, defaultTokens).Distinct().ToArray();
        // Without tokens the image cannot change with the form, so only the initial load below
        // happens.
        if (tokens?.Any() == true)
            ((INotifyPropertyChanged)form.DataContext).PropertyChanged +=
                (s, e) =>
                {
                    // Any other property change is ignored; a matching one reloads with the whole
                    // underlying dictionary, not just the changed value.
                    if (tokens.Contains(e.PropertyName) && s is ObservableDictionary<string, object> dict)
                        LoadAndShowImageSafe(iwe, dict.TrueDictionary);
                };
        // Initial load; if the data context is not an ObservableDictionary, formValues is null.
        LoadAndShowImageSafe(iwe, (form.DataContext as ObservableDictionary<string, object>)?.TrueDictionary);
        return iwe.Panel;
    }

    /// <summary>
    /// Null or empty templates yield null, which Concat skips.
    /// </summary>
    private List<string> GetTokens(string image)
    {
        if (!string.IsNullOrEmpty(image))
            return Tokenizer.GetTokens(image, '{', '}');
        return null;
    }

    /// <summary>
    /// Lazily yields the items of each non-null list in argument order, skipping null lists.
    /// </summary>
    private IEnumerable<string> Concat(params IEnumerable<string>[] lists)
    {
        if (lists != null)
            foreach (var list in lists)
                if (list != null)
                    foreach (var item in list)
                        yield return item;
    }

    /// <summary>
    /// Stacks the image above a red TextBlock that carries the load messages.
    /// </summary>
    public class ImageWithError
    {
        public StackPanel Panel { get; }
        public Image ImageControl { get; }
        public TextBlock ErrorControl { get; }

        public ImageWithError(ItemForm form, string styleName)
        {
            // Declared dynamic so the result of TryFindResource can be assigned to Style without a
            // cast; a missing style leaves it null.
            dynamic style = null;
            if (!string.IsNullOrEmpty(styleName)) style = form.TryFindResource(styleName);
            ImageControl = new Image { Style = style, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            ErrorControl = new TextBlock
            {
                Foreground = new SolidColorBrush(Colors.Red),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            Panel = new StackPanel { Orientation = Orientation.Vertical, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch };
            Panel.Children.Add(ImageControl);
            Panel.Children.Add(ErrorControl);
        }
    }

    /// <summary>This is called before EVERY Form rendering (every time a Document is (multi-)selected).</summary>
    private void LoadAndShowImageSafe(ImageWithError iwe, Dictionary<string, object> formValues)
    {
        // Collects every step's message; the delegate returns its input so a caller can pass the
        // same text on to another logger.
        List<string> messages = new();
        Func<string, string> addMessage = message =>
        {
            _log.Debug(message);
            messages.Add(message);
            return message;
        };
        try
        {
            // Clears the previous run's messages before loading again.
            ShowError(iwe, null);
            LoadAndShowImage(iwe.ImageControl, formValues, addMessage);
            // Success paths end by adding a null message, which makes ShowError hide the list;
            // paths without it leave the messages visible.
            ShowError(iwe, messages);
        }
        catch (FileNotFoundException fnf)
        {
            addMessage.Invoke(fnf.Message);
            _log.Error(fnf, "Error loading {Path}", Path);
            ShowError(iwe, messages);
        }
        catch (Exception ex)
        {
            addMessage.Invoke(ex.ToString());
            _log.Error(ex, "Error loading {Path}", Path);
            ShowError(iwe, messages);
            WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message, GetWindow()), ex);
        }
    }

    private void ShowError(ImageWithError iwe, List<string> messages)
    {
        // The list is shown only when its last entry is not null, e.g. ["resolving", "loaded",
        // null] hides the line while ["resolving", "not found"] shows both entries joined by a
        // newline.
        var message = messages?.LastOrDefault() == null ? null : messages?.JoinNotNull(Environment.NewLine);
        iwe.ErrorControl.Text = message;
        if (string.IsNullOrEmpty(message))
            iwe.ErrorControl.Visibility = Visibility.Collapsed;
        else
            iwe.ErrorControl.Visibility = Visibility.Visible;
    }

    /// <summary>This loads and displays an Image. It tries first to use the <see cref="Image" /> property as a template to produce a webdav document name and download the document as an image path. If that doesn't work, it will fall back to using the <see cref="DefaultImage" /> property as a template to produce a file path.</summary>
    /// <param name="imageControl">The WPF Image control into which the image should be loaded.</param>
    /// <param name="formValues">The values of the Document's properties.</param>
    /// <param name="addMessage">This is a delegate for showing messages to the user, in case the image can't be loaded or displayed.</param>
    /// <returns>The URL of the loaded image, or NULL if no image was loaded.</returns>
    private Uri LoadAndShowImage(Image imageControl, Dictionary<string, object> formValues, Func<string, string> addMessage)
    {
        // A null path from the download (empty name, failed fetch, not found, failed download)
        // falls through to DefaultImage.
        if (!string.IsNullOrEmpty(Image))
        {
            var cachedImagePath = AsyncHelpers.RunSync(() => DownloadImageDocumentTokenized(formValues, addMessage));
            if (cachedImagePath != null)
            {
                var uri = LoadAndShowImage(imageControl, cachedImagePath);
                addMessage.Invoke($"{Path} Image-Document {Image} resolved into {cachedImagePath} and loaded: {uri}");
                // Marks success so the diagnostic line is hidden.
                addMessage.Invoke(null);
                return uri;
            }
        }

        if (!string.IsNullOrEmpty(DefaultImage))
        {
            try
            {
                var uri = LoadAndShowDefaultImage(imageControl, formValues, addMessage);
                // The uri is null when no bitmap came back, and also for the generated
                // placeholder, which has no UriSource.
                if (uri == null)
                {
                    addMessage.Invoke($"{Path} no Image-Document and no Default-Image found.");
                    addMessage.Invoke(null);
                    return null;
                }

                addMessage.Invoke($"{Path} Default-Image: {DefaultImage} loaded: {uri}");
                addMessage.Invoke(null);
                return uri;
            }
            catch (Exception exDef)
            {
                addMessage.Invoke($"{Path} Default-Image: {DefaultImage} could not be loaded: {exDef.Message}");
                _log.Error(exDef, "Error loading {Path}", Path);
                // Shows the empty state (collapsed or placeholder); no trailing null is added, so
                // the failure text stays visible.
                LoadAndShowImage(imageControl, null);
                return null;
            }
        }

        // Reached when Image produced no file and DefaultImage is empty.
        addMessage.Invoke($"{Path} No Image-Document and no Default-Image found.");
        addMessage.Invoke(null);
        LoadAndShowImage(imageControl, null);
        return null;
    }

    /// <summary>The Image-Document string is tokenized and applied to the specified <paramref name="formValues" />. This tokenized document name is then changed into a file path and returned as the result. If no document is found for the tokenized document name, NULL is returned.</summary>
    async Task<string> DownloadImageDocumentTokenized(Dictionary<string, object> formValues, Func<string, string> addMessage)
    {
        addMessage.Invoke($"{Path} Trying to resolve Image-Document {Image}...");
        // Substitutes the form values into the Image template to get the document's WebDav name.
        var documentWebDavName = await ImageUtils.GetTokenizedImageSourceAsync(Image, formValues, Items, AllowNoTokens);
        if (string.IsNullOrEmpty(documentWebDavName))
        {
            addMessage.Invoke($"{Path} Not using the Image-Document: Resolved into an empty WebDavName!");
            return null;
        }

        addMessage.Invoke($"{Path} Image-Document {Image} resolved into: {documentWebDavName}");
        // The element's ItemUri, or null when there is no element, is the scope in which the name
        // is looked up.
        var itemUri = (await Items.GetElement())?.ItemUri;
        var response = await HierarchyProvider.Document_GetByWebDavNameAsync(itemUri, documentWebDavName);
        if (response.IsFailure)
        {
            addMessage.Invoke($"{Path} Could not fetch Image-Document {documentWebDavName}: {response.Exception}!");
            return null;
        }

        var document = response.Result;
        if (document == null)
        {
            addMessage.Invoke($"{Path} Could not fetch Image-Document {documentWebDavName}: Not found!");
            return null;
        }

        addMessage.Invoke($"{Path} Image-Document {documentWebDavName} found: {document.ItemUri}");
        var cacheFolder = HierarchyProvider.Configuration.CacheFolder;
        // The cache file is named from the document's EID plus its extension, so the same document
        // always maps to the same file.
        var file = PackItemUri(document.ItemUri, document.Extension);
        var tempFile = System.IO.Path.Combine(cacheFolder, file);
        if (File.Exists(tempFile))
        {
            var fileInfo = new FileInfo(tempFile);
            // The cached copy is reused only if its length equals the document's FileSize and it
            // was written no earlier than the document's ModifiedDate; otherwise it is downloaded
            // again.
            if (fileInfo.Length == document.FileSize && fileInfo.LastWriteTime >= document.ModifiedDate)
            {
                addMessage.Invoke($"{Path} Image-Document {documentWebDavName} already downloaded: {tempFile}");
                return tempFile;
            }
        }

        var downloadResponse = await HierarchyProvider.Document_DownloadAsync(document.ItemUri, tempFile, null, null, true);

        if (downloadResponse.IsFailure)
        {
            addMessage.Invoke($"{Path} Image-Document {documentWebDavName} could not be downloaded: {downloadResponse}");
            return null;
        }

        var filePath = downloadResponse.Result;
        // The provider may save elsewhere; the returned path is used anyway, with a warning.
        if (filePath != tempFile)
            _log.Warning(addMessage.Invoke($"{Path} Image-Document {documentWebDavName} should be downloaded to {tempFile} but was downloaded to {filePath}"));
        else
            addMessage.Invoke($"{Path} Image-Document {documentWebDavName} downloaded: {tempFile}");
        return filePath;
    }


    /// <summary>
    /// E.g. EID text "x|y" with extension ".png" gives "x_y.png"; '|' is replaced because Windows
    /// file names cannot contain it. An ItemURI without an EID throws.
    /// </summary>
    private string PackItemUri(string documentItemUri, string extension)
    {
        var itemUri = new ItemURI(documentItemUri);
        if (itemUri.HasEid) return itemUri.Eid.TextEid.Replace('|', '_') + extension;

        throw new ArgumentException("'" + documentItemUri + "' is not a document ItemURI", nameof(documentItemUri));
    }


    /// <summary>Assembles Uri from <see cref="DefaultImage" /> using <see cref="Image.Source" />, displays the result.</summary>
    private Uri LoadAndShowDefaultImage(Image ctl, Dictionary<string, object> formValues, Func<string, string> addMessage)
    {
        addMessage.Invoke($"{Path} Trying to resolve Default-Image {DefaultImage}...");
        // Same token substitution as for Image, but the result is used directly as an image
        // source.
        var imageSource = AsyncHelpers.RunSync(() => ImageUtils.GetTokenizedImageSourceAsync(DefaultImage, formValues, Items, AllowNoTokens));
        if (string.IsNullOrEmpty(imageSource))
            _log.Debug("{Path} Default-Image {Image} resolved into an empty name.", Path, DefaultImage);
        else
            _log.Debug("{Path} Default-Image {Image} resolved into: {ImageSrc}", Path, DefaultImage, imageSource);
        // An empty source is still passed on, so the placeholder or empty state is applied.
        return LoadAndShowImage(ctl, imageSource);
    }

    /// <summary>Sets <paramref name="imageSource" /> as Source, if that is an existing Uri.</summary>
    /// <returns>Parsed and assembled Uri or NULL</returns>
    private Uri LoadAndShowImage(Image imageControl, string imageSource)
    {
        // Size and placeholder handling are decided by ImageUtils from the configured width and
        // height.
        var imageResult = ImageUtils.GetImage(imageSource, ConfigWidth, ConfigHeight, CreatePlaceholder);
        imageControl.Source = imageResult.Image;
        imageControl.Width = imageResult.Width;
        imageControl.Height = imageResult.Height;
        imageControl.HorizontalAlignment = HorizontalAlignment.Left;
        Width = double.NaN;
        Height = double.NaN;
        // Collapsing keeps an empty image from taking space above the error line.
        if (imageResult.Image == null)
            imageControl.Visibility = Visibility.Collapsed;
        else
            imageControl.Visibility = Visibility.Visible;
        return imageResult.Image?.UriSource;
    }
}
