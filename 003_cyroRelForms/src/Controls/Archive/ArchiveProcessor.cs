/*
 * Archives the files a user selected into a hierarchy target, either all at once through the
 * import window or one at a time through new-document creation after a duplicate check. Each file
 * is first resolved to a local path, and an Outlook mail item is written to a file for this. The
 * file is then marked disabled and processing and handed to the UI thread through
 * DispatcherHelper. The caller awaits a SemaphoreSlim that is released when the import window
 * closes, or that is passed along with the new-document call. AfterFileWasArchived then settles
 * each file: on success it may delete the source, send a sync message for temp-folder files, set a
 * mail category and close the window; on failure it re-enables the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.IPC;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Microsoft.Office.Interop.Outlook;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using PubSubEvent = cyroRel.API.EventAggregatorService;
using Serilog;
using PrismEventPubSub = Prism.Events;
using Task = System.Threading.Tasks.Task;
using Exception = System.Exception;

namespace cyroRel.Forms.Controls.Archive;

public class ArchiveProcessor : IArchiveProcessor
{
    private static readonly ILogger _log = Log.ForContext<ArchiveProcessor>();

    private readonly IArchiveProcessor_Backend _backend;

    private readonly IHierarchyProvider _hierarchyProvider;

    private readonly ISetMailItemCategoryHelper _setMailItemCategoryHelper;

    /// <summary>
    /// Filled only by OnHierarchyItemCreated and never cleared here; AfterFileWasArchived reads
    /// just its first entry for the sync message.
    /// </summary>
    private readonly List<HierarchyItem> createdHierarchyItems = [];

    /// <summary>
    /// Lazy, so the duplicate locator is built only when the per-file path first needs hashes; the
    /// batch path never creates it.
    /// </summary>
    private readonly Lazy<IDuplicateDocumentsLocator> _ddLocator = new(() => new DuplicateDocumentsLocator());

    public ArchiveProcessor(IArchiveProcessor_Backend backend, IHierarchyProvider hierarchyProvider)
    {
        _backend = backend ?? throw new ArgumentNullException(nameof(backend));
        _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
        _setMailItemCategoryHelper = new SetMailItemCategoryHelper(() => _hierarchyProvider);
    }

    public ArchiveSuggestionTarget GetRealArchiveTarget(ArchiveSuggestionTarget archiveTarget)
    {
        // Only a single selected visual node with an item URI redirects the target. The new target
        // keeps TargetAttributes and gets that URI. Zero or several selections, or a node without
        // a URI, return the input unchanged.
        if (archiveTarget.ChildTreeViewModel is Tree.TreeViewModel treeViewModel && treeViewModel.SelectedTreeNode?.Length == 1 && treeViewModel.SelectedTreeNode[0] is Tree.TreeNodeVisual visual && visual.Item?.ItemURI != null)
        {
            return new ArchiveSuggestionTarget(archiveTarget.TargetAttributes) { ItemUri = visual.Item.ItemURI };
        }

        return archiveTarget;
    }

    public async Task<HierarchyElement> FetchElement(string itemUri)
    {
        // Goes through the HierarchyProviderService singleton rather than the injected provider.
        HierarchyProviderResult<HierarchyElement> result = await HierarchyProviderService.Instance.HierarchyProvider.Element_GetAsync(itemUri);
        // A failed call and a successful call with a null result both log and give null, so
        // callers must handle null.
        if (result.IsFailure || result.Result == null)
        {
            _log.Error(result.Exception, "Cannot get Target Element - skipping!");
            return null;
        }

        return result.Result;
    }

    public bool IsAsyncClassificationAllowed(string itemUri)
    {
        ItemURI targetItemUri = itemUri.ToItemURIOrDefault();
        int hierarchyId = targetItemUri.GetHierarchyIdOriginal();
        int siteId = targetItemUri.GetSiteIdOriginal();
        // Reads the async-classification setting at database-name level for the hierarchy and site
        // ids taken from the URI, with false passed as the fallback.
        return new SettingsProvider(_hierarchyProvider, SettingsLevel.DBName, new[] { SettingsName.ArchiveDialogAsyncClassification }, hierarchyId, siteId,
            itemUri: itemUri).Convert<bool>(SettingsName.ArchiveDialogAsyncClassification, false);
    }

    public async Task<bool> ArchiveFilesToSingleTarget(FileInfoVisual[] activeFiles, HierarchyElement targetElement, ArchiveSuggestionTarget archiveTarget)
    {
        (List<FileInfoVisual> sourcePaths, List<string> localPaths) = StartProcessingFiles(activeFiles);
        // localPaths is null only when activeFiles was null. A single file that cannot be resolved
        // adds a null entry to the list and does not end the method here.
        if (localPaths == null)
        {
            return false;
        }

        // Null means the import window could not be opened, or it reported no list; the files then
        // keep their disabled, processing state.
        List<string> successfullyArchivedFilePaths = await RunImport(targetElement, localPaths, archiveTarget);
        if (successfullyArchivedFilePaths == null)
        {
            return false;
        }

        foreach (FileInfoVisual sourcePath in sourcePaths)
        {
            // Matching is by exact string on Path, which ConvertToLocalFile has already filled for
            // mail items and string refs, so those files can match the import window's result
            // list.
            if (successfullyArchivedFilePaths.Contains(sourcePath.Path))
            {
                AfterFileWasArchived(fileWasArchived: true, currentFile: sourcePath, targetElement);
            }
            else
            {
                AfterFileWasArchived(fileWasArchived: false, currentFile: sourcePath);
            }
        }

        return true;
    }

    private (List<FileInfoVisual> sourcePaths, List<string> localPaths) StartProcessingFiles(FileInfoVisual[] activeFiles)
    {
        List<(FileInfoVisual sourcePath, string localPath)> originalAndCachedFilePaths = activeFiles?.Select(a => (a, ConvertToLocalFile(a))).ToList();

        // All files are locked in the UI before the import window opens.
        originalAndCachedFilePaths?.ForEach(a =>
        {
            a.sourcePath.IsEnabled = false;
            a.sourcePath.IsProcessing = true;
        });

        return (originalAndCachedFilePaths?.Select(a => a.sourcePath).ToList(), originalAndCachedFilePaths?.Select(a => a.localPath).ToList());
    }

    private async Task<List<string>> RunImport(HierarchyElement targtElement, List<string> paths, ArchiveSuggestionTarget archiveTarget)
    {
        using SemaphoreSlim signalImportWindowClosed = new(0, 1);
        ImportValues importValues = new(targtElement, archiveTarget.TargetAttributes);
        importValues.SetPaths(paths);
        if (DispatcherHelper.InvokeUi(() => MainViewModel.ExecuteImport(importValues)) is not ImportWindow importWindow)
        {
            return null;
        }

        // The handler is attached before the window is activated, so a close after activation
        // wakes the waiting call.
        importWindow.Closed += (_, _) => { signalImportWindowClosed.Release(); };

        DispatcherHelper.InvokeUi(() => importWindow.Activate());
        await signalImportWindowClosed.WaitAsync();

        return importWindow.SuccessfullyArchivedFilePaths;
    }

    public async Task<(bool, bool)> ArchiveFiles(FileInfoVisual[] activeFiles, HierarchyElement targetElement, ArchiveSuggestionTarget archiveTarget)
    {
        bool duplicatesSkipped = false;
        foreach (FileInfoVisual currentFile in activeFiles)
        {
            (string localFile, HashInfo[] hashes) = ConvertToLocalFiles(currentFile);
            // An unresolvable file is skipped without touching its flags.
            if (localFile == null)
            {
                continue;
            }

            currentFile.IsEnabled = false;
            currentFile.IsProcessing = true;
            // null means no duplicates were found, and the file is archived just as if the user
            // had chosen Archive.
            DuplicatesWindow.Result? duplicatesResult = await VerifyDuplicates(localFile, hashes, currentFile, archiveTarget);
            switch (duplicatesResult)
            {
                case null:
                case DuplicatesWindow.Result.Archive:
                    break;
                case DuplicatesWindow.Result.Skip:
                    currentFile.IsProcessing = false;
                    currentFile.IsChecked = true;
                    currentFile.IsEnabled = true;
                    // A skipped file stays checked and enabled, and the flag makes
                    // CalculateDoClose keep the window open.
                    duplicatesSkipped = true;
                    continue;
                case DuplicatesWindow.Result.Abort:
                    currentFile.IsProcessing = false;
                    currentFile.IsChecked = true;
                    currentFile.IsEnabled = true;
                    // Abort ends the loop, so any later files in the array are not processed.
                    return (false, duplicatesSkipped);
            }

            using SemaphoreSlim signalStartDocumentCreate = new(0, 1);
            // The callback routes the classification result and this iteration's semaphore into
            // AfterFileWasArchived. A false return means creation did not start: the file is
            // unchecked and stays disabled, and the loop moves on without waiting.
            if (!DispatcherHelper.InvokeUi(() => MainViewModel.ExecuteNewDocumentAsync(new DataObjectEx(Nornenia.Unify.Common.DDE.DataObjectEx.CreateItemList(localFile).ToArray(), false), targetElement, signalStartDocumentCreate, resultClassification => AfterFileWasArchived(resultClassification, currentFile, targetElement, signalStartDocumentCreate), _backend.PostDelete, archiveTarget.TargetAttributes, _backend.Window)))
            {
                currentFile.IsProcessing = false;
                currentFile.IsChecked = false;
                continue;
            }

            // Waiting here makes documents be created one after another. The semaphore is disposed
            // when the iteration ends, which is why AfterFileWasArchived catches
            // ObjectDisposedException.
            await signalStartDocumentCreate.WaitAsync();
        }

        return (true, duplicatesSkipped);
    }

    private (string, HashInfo[]) ConvertToLocalFiles(FileInfoVisual sourceFile)
    {
        string sourcePath = ConvertToLocalFile(sourceFile);

        HashInfo[] hashes = _ddLocator.Value.Retrieve(sourcePath);
        return (sourcePath, hashes);
    }

    private string ConvertToLocalFile(FileInfoVisual sourceFile)
    {
        // The order is: an existing Path, then a MailItem saved to a file, then a string Ref. A
        // resolved path is cached in sourceFile.Path.
        if (!String.IsNullOrEmpty(sourceFile?.Path))
        {
            return sourceFile.Path;
        }

        if (sourceFile?.Ref is MailItem mi)
        {
            try
            {
                string path = OutlookFunctions.CreateMailItemFile(mi);
                if (path != null)
                {
                    sourceFile.Path = path;
                    return path;
                }
            }
            catch (COMException ex)
            {
                // A COM failure and any other failure are logged the same way and fall through to
                // the warning and the null return.
                _log.Error(ex, "OutlookFunctions.CreateMailItemFiles, failed creating it for sourceFile.Name={SourceFileName}", sourceFile.Name);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "OutlookFunctions.CreateMailItemFiles, failed creating it for sourceFile.Name={SourceFileName}", sourceFile.Name);
            }
        }
        else if (sourceFile?.Ref is string path)
        {
            sourceFile.Path = path;
            return path;
        }

        _log.Warning("Failed to convertToLocalFile. sourceFile={SourceFile}, sourceFile.Name={SourceFileName}", sourceFile, sourceFile?.Name);
        return null;
    }

    private async Task<DuplicatesWindow.Result?> VerifyDuplicates(string path, HashInfo[] hashes, FileInfoVisual currentFile, ArchiveSuggestionTarget archiveTarget)
    {
        // When the first hash is a message id, only that hash is searched. For example, [msgId,
        // h1, h2] searches [msgId], while [h1, empty, h2] searches [h1, h2]. Null hashes give a
        // null array.
        string[] searchForHashes = hashes?.FirstOrDefault()?.IsMessageId == true
                                   ? hashes.Take(1).Where(a => a?.IsEmpty == false).Select(a => a.Hash).ToArray()
                                   : hashes?.Where(a => a?.IsEmpty == false).Select(a => a.Hash).ToArray();

        SearchResultItem[] duplicates = await _ddLocator.Value.FindDuplicates(searchForHashes);
        if (duplicates?.Any() == true)
        {
            // The user's choice from the dialog, shown with the file name and the target
            // breadcrumb, decides what ArchiveFiles does next.
            DuplicatesWindow.Result result = await DuplicatesWindow.DoShow(currentFile.Name, archiveTarget.Breadcrumb, duplicates);
            return result;
        }

        return null;
    }

    public bool CalculateDoClose(bool duplicatesSkipped)
    {
        if (duplicatesSkipped)
        {
            return false;
        }

        // When neither ApplyToAll nor SplitEmail is set, attachments do not count. For example, if
        // only checked, enabled attachments remain, the result is true and the window closes.
        if (_backend is { ApplyToAll: false, SplitEmail: false })
        {
            return _backend.Files.Count(f => f is { IsEnabled: true, IsChecked: true, IsAttachment: false }) == 0;
        }

        return _backend.Files.Count(f => f is { IsEnabled: true, IsChecked: true }) == 0;
    }

    public void OnHierarchyItemCreated(ItemURI itemUri)
    {
        // Blocks on the async lookup and stores its result even when that result is null after a
        // failure.
        HierarchyProviderResult<HierarchyDocument> result = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_GetByItemUriAsync(itemUri));
        createdHierarchyItems.Add(result.Result);
    }

    private void AfterFileWasArchived(bool fileWasArchived, FileInfoVisual currentFile, HierarchyElement targetElement = null, SemaphoreSlim signalStartDocumentCreate = null)
    {
        if (fileWasArchived)
        {
            if (targetElement != null)
            {
                PubSubEvent.Instance.EventAggregator.GetEvent<AddRecentItem>().Publish(targetElement);
            }

            // Environment variables in the configured temp folder are expanded. The path is then
            // compared as a plain StartsWith prefix.
            string tempPath = Environment.ExpandEnvironmentVariables(HierarchyProviderService.Instance.HierarchyProvider.HierarchySettingsProvider[SettingsName.Import_TemporaryFolder_Path]);
            // PostDelete takes priority. The sync message is sent only when the file is not
            // deleted and Ref is a path under the temp folder.
            if (_backend.PostDelete)
            {
                DeleteFileAfterArchiving(currentFile);
            }
            else if (currentFile.Ref is string path && path.StartsWith(tempPath))
            {
                using cyroRel.API.IPC.Helper helper = new();
                // Uses the first created item's URI, or null if no item was recorded.
                helper.SendCommandSessionLocal(IPCMessageCommands.MarkSynced, createdHierarchyItems.FirstOrDefault()?.ItemUri, "sync", [path]);
            }

            currentFile.IsChecked = false;
            currentFile.IsEnabled = false;
            currentFile.IsProcessing = false;
            // Passes whether any Ref exists, together with the MailItem if Ref is one.
            _setMailItemCategoryHelper.SetMailItemCategory(() => (currentFile.Ref != null, currentFile.Ref as MailItem));

            if (_backend.WindowShouldBeClosed)
            {
                _backend.CloseWindowAction?.Invoke();
            }
        }
        else
        {
            currentFile.IsEnabled = true;
            currentFile.IsProcessing = false;
            // Only the per-file path supplies a semaphore; the batch path calls this method
            // without one.
            if (signalStartDocumentCreate != null)
            {
                try
                {
                    signalStartDocumentCreate.Release();
                }
                catch (ObjectDisposedException)
                {
                    _log.Warning("Semaphore {Semaphore} already disposed?", signalStartDocumentCreate);
                }
            }

            _backend.RestoreWindowAction?.Invoke();
        }
    }

    private static void DeleteFileAfterArchiving(FileInfoVisual currentFile)
    {
        // A MailItem is deleted through Outlook, an existing string path is deleted from disk, and
        // any other Ref is left alone.
        switch (currentFile.Ref)
        {
            case MailItem mailItem:
                mailItem.Delete();
                break;
            case string path:
                if (!File.Exists(path))
                {
                    return;
                }

                try
                {
                    // temporary wait for ViewModel: linked file is locked after SourceClose and file never leaves that task - needs time - For signal (at LinkedDocumentViewModel LockFile_OnSourceClose)
                    // tested for 10sec and didnt work
                    Thread.Sleep(100);
                    File.Delete(path);
                }
                catch (IOException ex)
                {
                    _log.Error(ex, "Failed to delete path={Path}. Retrying...", path);
                    // Retries run on a background task that is not awaited, up to 10 times one
                    // second apart. After the tenth IOException a failure message is shown that
                    // uses the first exception's text.
                    Task.Run(() =>
                    {
                        for (int i = 1; i <= 10; i++)
                        {
                            try
                            {
                                Thread.Sleep(1000);
                                File.Delete(path);
                                break;
                            }
                            catch (IOException ex2)
                            {
                                _log.Error(ex2, "Failed to delete path={Path}, retry {Retry}.", path, i);
                                if (i == 10)
                                {
                                    CommonService.MessageBoxHelper.ShowFailure($"Failed to delete {path} with error {ex.Message} after {i} retries: Giving up! Details: {ex.InnerException}.");
                                }
                            }
                            catch (Exception ex2)
                            {
                                _log.Error(ex2, "Failed to delete path={Path}, retry {Retry}.", path, i);
                                CommonService.MessageBoxHelper.ShowFailure($"Failed to delete {path} with error {ex.Message} after {i} retries: Giving up!");
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Failed to delete path={Path}.", path);
                    CommonService.MessageBoxHelper.ShowFailure($"Failed to delete {path} with error {ex.Message}.");
                }

                break;
        }
    }
}
