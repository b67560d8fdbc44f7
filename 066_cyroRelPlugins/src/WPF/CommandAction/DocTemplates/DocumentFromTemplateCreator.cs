/*
 * Creates a document from a server-side template and downloads it to a local temporary folder,
 * reporting progress to an optional dialog. The public method first asks the hierarchy provider to
 * create the document, which also refreshes the auto-id generator from the response. It then
 * downloads the resulting file handle to a cleaned-up path inside a fresh temp directory. A
 * background poller turns the dialog's cancel flag into cancellation of the shared token source,
 * and the finally block stops and awaits the poller before disposing that source. Any error or
 * warning from creation aborts the run, and the caller gets null paths back.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;

using Nornenia.Unify.Common.TempFileManagers;


namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates;


public class DocumentFromTemplateCreator : IDocumentFromTemplateCreator
{
  /// <summary>
  /// Collaborators are set once in the constructor, which rejects null for each of them.
  /// </summary>
  private IHierarchyProvider _hierarchyProvider;
  private IAutoIdGenerator _autoIdGenerator;
  private IPathReducer _pathReducer;


  public DocumentFromTemplateCreator(
      IHierarchyProvider hierarchyProvider, IAutoIdGenerator autoIdGenerator, IPathReducer pathReducer)
  {
    _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
    _autoIdGenerator = autoIdGenerator ?? throw new ArgumentNullException(nameof(autoIdGenerator));
    _pathReducer = pathReducer ?? throw new ArgumentNullException(nameof(pathReducer));
  }

  public async Task<(string? targetFullPath, string? targetFileName, ErrorValuesList? errors)> createDocAsync(
      Window? owner, IProgressDialogContext? ctx, string templateId, string? targetDocumentName,
      string targetElementItemUri, bool detailedErrorMessages)
  {
    // Progress setup
    var progress = new ProgressRange(0, 100);
    // This token source is shared by the poller and the download, and is disposed only in the
    // finally block.
    var cts = new CancellationTokenSource();
    Task? watcher = null;
    if (ctx != null)
    {
      // This poller checks the dialog's cancel flag every 250 ms and turns it into token
      // cancellation. It stops when the dialog cancels or when cts is cancelled at the end of
      // this call.
      watcher = Task.Run(() =>
      {
        while (true)
        {
          if (ctx.CheckCancellationPending())
          {
            cts.Cancel();
            break;
          }
          if (cts.IsCancellationRequested)
            break;
          // The wait ends early when the token is cancelled, so the loop exits right after
          // cts.Cancel() and does not sleep out the full 250 ms.
          cts.Token.WaitHandle.WaitOne(250);
        }
      });

      progress.PropertyChanged += (s, e) =>
      {
        // Only Status and Percent changes reach the dialog, and they are marshalled to the UI
        // thread because the awaits use ConfigureAwait(false) and may resume on a pool thread.
        if (e.PropertyName == "Status" || e.PropertyName == "Percent")
          DispatcherHelper.InvokeUi(() => ctx.Report((int)progress.Current, (int)progress.Max, progress.Status));
      };
    }

    // Creation is shown as the first 20 % of the bar and downloading as the remaining 80 %.
    var progressCreate = new ProgressSplit(progress, min: 0, max: 20) { StatusPrefix = "Creating" };
    var progressDownload = new ProgressSplit(progress, min: 20, max: 100) { StatusPrefix = "Downloading" };

    try
    {
    progressCreate.Current = 10;

    // Step #1 : create new temp document
    var (fileName, norneniaHandle, errors) = await createDocumentFromTemplate(
        owner, templateId, targetDocumentName, targetElementItemUri, detailedErrorMessages).ConfigureAwait(false);

    // Warnings abort the run just like errors; the error list is still returned so the caller can
    // show it.
    if (errors is { HasErrors: true } or { HasWarnings: true })
      return (targetFullPath: default, targetFileName: default, errors);

    // A failed create call returns all defaults, so this path returns with null errors, after the
    // failure message box has already been shown.
    if (fileName is null && norneniaHandle is null)
      return (targetFullPath: default, targetFileName: default, errors);

    if (fileName is null)
      return (targetFullPath: default, targetFileName: default, errors);

    // Step #2 : download the created temp document
    string tempDir = GlobalTempFileManager.Instance.CreateTempDir();
    // The returned descriptor supplies both the download path, after reduction, and the file name
    // reported back to the caller.
    var tempFileDescriptor = _pathReducer.CleanupFileName(tempDir, fileName);

    progressCreate.Current = 90;

    progressDownload.Current = 0;

    var documentDownloadPath = _pathReducer.ReducePath(tempFileDescriptor);
    var tempPath = await downloadCreatedDocument(
        owner, norneniaHandle!, documentDownloadPath, progressDownload.GetProgress(min: 10, max: 90), cts.Token).ConfigureAwait(false);

    // Stops the poller as soon as the download finishes; cancelling again in finally is harmless.
    cts.Cancel();

    if (tempPath is null)
      return (targetFullPath: default, targetFileName: default, errors);

    progressDownload.Current = 100;

    return (targetFullPath: tempPath, targetFileName: tempFileDescriptor.FileName, errors);
    }
    finally
    {
      // The poller must be awaited before Dispose, because it still reads cts.Token.WaitHandle,
      // which throws once the source is disposed.
      cts.Cancel();
      if (watcher != null)
        await watcher.ConfigureAwait(false);
      cts.Dispose();
    }
  }


  private async Task<(string? fileName, NorneniaFileHandle? norneniaFileHandle, ErrorValuesList? errors)> createDocumentFromTemplate(
      Window? owner, string templateId, string? targetDocumentName, string? targetElementItemUri, bool detailedErrorMessages)
  {
    var request = new CreateDocumentRequest
    {
      DocTemplateId = templateId,
      TargetDocumentName = targetDocumentName,
      TargetElementItemUri = targetElementItemUri,
      DetailedErrorMessages = detailedErrorMessages,

      AutoIdSource = _autoIdGenerator.Source
    };

    var response = await _hierarchyProvider.DocTemplate_CreateDocumentAsync(request);
    // On failure the user sees a generic message box and every tuple member is default.
    if (response.IsFailure)
    {
      CommonService.MessageBoxHelper.ShowFailure(owner, "Error creating document from template. See log for details.");
      return default;
    }

    // Save new max autoId in the generator
    var cdResult = response.Result;
    await _autoIdGenerator.Initialize(cdResult?.AutoId);

    // The file name and handle may be null even on success if the result itself is null.
    return (cdResult?.FileName, cdResult?.NorneniaFileHandle, ErrorValuesList.Create(cdResult?.Errors));
  }

  private async Task<string?> downloadCreatedDocument(
      Window? owner, NorneniaFileHandle norneniaFileHandle,
      string? suggestedTargetFilePath,
      IProgress<int>? progress, CancellationToken cancelToken)
  {
    var downloadResult = await this._hierarchyProvider.DownloadFirstContentInfoTempFileAsync(
        norneniaFileHandle, suggestedTargetFilePath,
        0, // fileSize (035 has no provideOfficeLocks parameter)
        cancelToken,
        progress);

    // A failed or cancelled download shows a message box and yields null, which the caller turns
    // into null paths.
    if (downloadResult.IsFailure)
    {
      CommonService.MessageBoxHelper.ShowFailure(owner,
          "Error downloading created document from template. See log for details.");
      return default;
    }

    return downloadResult.Result;
  }
}
