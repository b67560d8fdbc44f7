/*
 * Loads one item's preview on a background task. It first fetches the item's document metadata,
 * either as a mailbox or as a hierarchy document. It then downloads either the original file or a
 * PDF rendering into the cache's temp folder and reports the path or a failure reason through
 * Initialized. State goes from UnSet to Initializing to Initialized. The cache calls Initialize
 * only while State is UnSet, so each item loads once. A Reason set while fetching metadata makes
 * the content step skip the download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Forms.Controls.Preview;

public class PreviewCacheItem(
    string tempPath,
    int index,
    string itemUri,
    List<string> downloadDirectFileExtensions)
    : ViewModelBase
{
    private readonly string _tempPath = tempPath;
    /// <summary>
    /// Extensions are matched case-insensitively in LoadContent.
    /// </summary>
    private readonly IReadOnlyCollection<string> _downloadDirectFileExtensions = downloadDirectFileExtensions;
    private static readonly ILogger _log = Log.ForContext<PreviewCacheItem>();

    public int Index { get; } = index;
    public string ItemUri { get; } = itemUri;
    /// <summary>
    /// Set only by the constructor that takes highlight words; otherwise null.
    /// </summary>
    public IReadOnlyCollection<string> HighLightWords { get; }
    public PreviewCacheItemState State { get; private set; } = PreviewCacheItemState.UnSet;
    public string FilePath { get; private set; }
    public string Reason { get; private set; }
    public MailBoxDocument MailBoxDocument { get; private set; }
    public HierarchyDocument HierarchyDocument { get; private set; }
    public bool DocIsMailBoxItem { get; private set; }

    private string Name => DocIsMailBoxItem ? MailBoxDocument?.WebDavName : HierarchyDocument?.WebDavName;

    public delegate void InitializedEvent(string filePath, string reason);

    public event InitializedEvent Initialized;

    public override string ToString()
    {
        return $"PreviewCacheItem(#{Index}:{State} name={Name.FormatValue()} uri={ItemUri})";
    }

    public PreviewCacheItem(string tempPath, int index, string itemUri, List<string> downloadDirectFileExtensions,
        List<string> highLightWords)
        : this(tempPath, index, itemUri, downloadDirectFileExtensions)
    {
        this.HighLightWords = highLightWords;
    }


    /// <summary>
    /// State changes before the task starts, so callers checking UnSet right after this call do not
    /// start a second load.
    /// </summary>
    internal void Initialize()
    {
        State = PreviewCacheItemState.Initializing;
        // The task is not awaited, and InitializeAsync catches its own exceptions. Initialized is
        // raised from the task, not from the caller's thread, so handlers touching UI must
        // marshal.
        Task.Run(InitializeAsync);
    }

    private async Task InitializeAsync()
    {
        try
        {
            var iURI = new ItemURI(ItemUri);

            var extension = await LoadDocument(iURI);
            await LoadContent(extension);
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Failed to load the preview for itemUri={ItemUri}", ItemUri);
            // Any exception clears the path and uses the exception message as the reason.
            FilePath = null;
            Reason = ex.Message;
        }

        // Initialized is set on success and failure alike; subscribers tell them apart by a null
        // FilePath or a non-null Reason.
        State = PreviewCacheItemState.Initialized;
        Initialized?.Invoke(FilePath, Reason);
    }

    private async Task<string> LoadDocument(ItemURI itemURI)
    {
        // Items in a Notification site are loaded through the mailbox call; all others go through
        // the hierarchy document call.
        this.DocIsMailBoxItem = _hierarchyProvider.HasSiteItemSync(HierarchySiteType.Notification, itemURI.HierarchyID);
        if (this.DocIsMailBoxItem)
        {
            this.DocIsMailBoxItem = true;
            var docResult = await _hierarchyProvider.Document_GetMailBoxDocumentAsync(this.ItemUri);
            if (docResult.IsFailure || docResult.Result == null)
            {
                this.MailBoxDocument = null;
                Reason = docResult.Exception?.Message;
            }
            else
            {
                this.MailBoxDocument = docResult.Result;
                Reason = null;

                // GetExtension keeps the dot, so "report.docx" gives ".docx". That matches the
                // setting's entries and the temp file name built in LoadContent.
                return System.IO.Path.GetExtension(this.MailBoxDocument.WebDavName);
            }
        }
        else
        {
            var docResult =
                await _hierarchyProvider.Document_GetByItemUriAsync(this.ItemUri,
                    UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.Recent);
            if (docResult.IsFailure || docResult.Result == null)
            {
                HierarchyDocument = null;
                // Turns the failed result into a user message. The localized "could not get
                // document" text and a fallback that builds the missing-view-rights text are
                // passed in.
                var reason = await HierarchyProvider.VerifyCheckOutError(docResult,
                    null,
                    string.Format(Localization.Preview_Failure_GetDocument, ItemUri),
                    null,
                    () => { return string.Format(Localization.DocumentRights_NoRight, Localizations.ValueFromDocumentRight(DocumentRights.ViewContents)); });
                Reason = reason;
            }
            else
            {
                HierarchyDocument = docResult.Result;
                return System.IO.Path.GetExtension(HierarchyDocument.WebDavName);
            }
        }

        return null;
    }

    private async Task LoadContent(string extension)
    {
        if (Reason != null)
        {
            FilePath = null;
            return;
        }

        // A null extension, left when metadata failed without a reason, is not in the list and
        // goes the PDF route.
        if (_downloadDirectFileExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
        {
            var filePath = System.IO.Path.Combine(_tempPath, $"{Guid.NewGuid():N}{extension}");
            var download = await _hierarchyProvider.Document_DownloadAsync(this.ItemUri, filePath);
            if (download.IsSuccess && !string.IsNullOrEmpty(download.Result))
            {
                // The path the provider returns is the one registered and kept, and it may differ
                // from the requested filePath.
                GlobalTempFileManager.Instance.AddFile(download.Result);
                FilePath = download.Result;
            }
            else
            {
                // A failed download is only logged. FilePath stays null and Reason is unchanged,
                // so subscribers can get null for both.
                _log.Error(download.Exception, "Failed to get the File for itemUri={ItemUri}", ItemUri);
            }
        }
        else
        {
            var filePath = System.IO.Path.Combine(_tempPath, $"{Guid.NewGuid():N}.pdf");
            var pdf = await _hierarchyProvider.Document_DownloadPdfAsync(this.ItemUri, filePath);
            if (pdf.IsSuccess && !string.IsNullOrEmpty(pdf.Result))
            {
                GlobalTempFileManager.Instance.AddFile(pdf.Result);
                FilePath = pdf.Result;
            }
            else
            {
                _log.Error(pdf.Exception, "Failed to get the PDF Extension for itemUri={ItemUri}", ItemUri);
            }
        }
    }

    /// <summary>
    /// Blocks the caller while fetching hierarchy metadata again, without the Recent flag. It
    /// touches only HierarchyDocument, not State, FilePath or Reason, and clears the document on
    /// failure.
    /// </summary>
    internal void ReloadHierarchyElement()
    {
        // Get information by HierarchyProvider
        var docResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_GetByItemUriAsync(this.ItemUri, false));

        if (docResult.IsFailure || docResult.Result == null)
        {
            HierarchyDocument = null;
            return;
        }

        HierarchyDocument = docResult.Result;
    }
}
