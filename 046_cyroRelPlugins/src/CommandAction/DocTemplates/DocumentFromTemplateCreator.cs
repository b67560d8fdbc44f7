/*
 * Creates a document from a template through the hierarchy provider, then downloads the new file
 * into a fresh temp folder. createDocAsync runs the flow: createDocumentFromTemplate returns a
 * file name and handle bytes, and downloadCreatedDocument uses them to fetch the file. Progress is
 * split into a creation stage and a download stage. When a dialog context is given, its
 * cancellation is watched in the background and progress changes are sent to the UI thread.
 * Reported errors or warnings end the flow before any download, and provider failures show a
 * message box and return nulls.
 */
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.Services;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Unify.Common.TempFileManagers;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public class DocumentFromTemplateCreator : IDocumentFromTemplateCreator
    {
        #region Fields
        private IHierarchyProvider _hierarchyProvider;
        private IAutoIdGenerator _autoIdGenerator;
        private IPathReducer _pathReducer;
        #endregion

        #region Constructor
        public DocumentFromTemplateCreator(IHierarchyProvider hierarchyProvider, IAutoIdGenerator autoIdGenerator, IPathReducer pathReducer)
        {
            _hierarchyProvider = hierarchyProvider ?? throw new System.ArgumentNullException(nameof(hierarchyProvider));
            _autoIdGenerator = autoIdGenerator ?? throw new System.ArgumentNullException(nameof(autoIdGenerator));
            _pathReducer = pathReducer ?? throw new System.ArgumentNullException(nameof(pathReducer));
        }
        #endregion

        #region IDocumentFromTemplateCreator methods
        /// <summary>
        /// On any failure the path and name come back null while errors keeps whatever creation
        /// reported, which is null when the provider call itself failed. A null ctx turns off both
        /// cancellation watching and progress reporting.
        /// </summary>
        public async System.Threading.Tasks.Task<(string createdFilePath, string documentName, ErrorValuesList errors)> createDocAsync(
            System.Windows.Window owner, IProgressDialogContext ctx, string templateId, string targetDocumentName, string targetElementItemUri, bool detailedErrorMessages)
        {
            var progress = new cyroRel.Utils.ProgressRange(0d, 100d);
            // Both splits share the one 0–100 range, with arguments 0–20 for creation and 20–100
            // for download.
            var createProgress = new cyroRel.Utils.ProgressSplit(progress, 0, 20) { StatusPrefix = "Creating" };
            var downloadDocument = new cyroRel.Utils.ProgressSplit(progress, 20, 100) { StatusPrefix = "Downloading" };
            var cts = new System.Threading.CancellationTokenSource();
            System.Threading.Tasks.Task watcher = null;
            if (ctx != null)
            {   // Watch for cancellation
                // Polls the dialog every 250 ms, and cancelling there cancels the token given to
                // the download. WaitOne on the token's handle returns early once cts is cancelled,
                // so the loop ends promptly when the method does.
                watcher = System.Threading.Tasks.Task.Run(() =>
                {
                    while (true)
                    {
                        if(ctx.CheckCancellationPending()){
                            cts.Cancel();
                            break;
                        }

                        if (cts.IsCancellationRequested)
                            break;

                        cts.Token.WaitHandle.WaitOne(250);
                    }
                });

                // Report gets Current and Max truncated to int. It is dispatched to the UI because
                // the awaits use ConfigureAwait(false), so progress can change on a pool thread.
                progress.PropertyChanged += (s, e) =>
                {
                    if ((e.PropertyName == "Status") || (e.PropertyName == "Percent"))
                    {
                        DispatcherHelper.InvokeUi(() => ctx.Report((int)progress.Current, (int)progress.Max, progress.Status));
                    }
                };
            }

            // The finally must stop and await the watcher before disposing cts, since the watcher
            // still reads the token while it runs.
            try
            {
            // Start Progress
            createProgress.Current = 10;

            #region Create Document From Template

            // Create Document
            var (fileName, norneniaHandleData, errors) = await createDocumentFromTemplate(owner, templateId, targetDocumentName, targetElementItemUri, detailedErrorMessages).ConfigureAwait(false);

            // Check for error messages
            if (errors?.HasErrors == true || errors?.HasWarnings == true)
                return (null, null, errors);

            // Failed to create document response
            if (fileName == null && norneniaHandleData == null)
            {
                return (null, null, errors);
            }
            // A handle without a file name still cannot be saved, because the target path is built
            // from that name.
            if (fileName == null)
            {
                return (null, null, errors);
            }
            #endregion

            // Create temp folder
            var destFolder = GlobalTempFileManager.Instance.CreateTempDir();
            // The cleaned name's FileName becomes the returned document name.
            var reducedFileName = _pathReducer.CleanupFileName(destFolder, fileName);

            // Update progress
            createProgress.Current = 90;
            downloadDocument.Current = 0;

            var destFileName = _pathReducer.ReducePath(reducedFileName);
            // Only the 10–90 part of the download stage is driven by the provider's progress
            // reports.
            var downloadProgress = downloadDocument.GetProgress(10, 90);
            var createdFilePath = await downloadCreatedDocument(owner, norneniaHandleData, destFileName, downloadProgress, cts.Token).ConfigureAwait(false);
            // Stops the watcher as soon as the download ends. The later cancel in finally then
            // does nothing more.
            cts.Cancel();

            // The user has already seen a failure message from downloadCreatedDocument.
            if (createdFilePath == null)
                return (null, null, errors);

            // Update progress
            downloadDocument.Current = 100;

            return (createdFilePath, reducedFileName.FileName, errors);
            }
            finally
            {
                cts.Cancel();
                if (watcher != null)
                    await watcher.ConfigureAwait(false);
                cts.Dispose();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Sends the request with the auto-ID source and, on success, initialises the generator
        /// with the returned AutoId before handing back the results. On a non-success result it
        /// shows a failure message and returns a tuple whose members are all null.
        /// </summary>
        private async System.Threading.Tasks.Task<(string fileName, byte[] norneniaHandleData, ErrorValuesList errors)> createDocumentFromTemplate(
            System.Windows.Window owner, string templateId, string targetDocumentName, string targetElementItemUri, bool detailedErrorMessages)
        {
            // Create Request
            var createRequest = new CreateDocumentRequest
            {
                DocTemplateId = templateId,
                TargetDocumentName = targetDocumentName,
                TargetElementItemUri = targetElementItemUri,
                DetailedErrorMessages = detailedErrorMessages,
                AutoIdSource = _autoIdGenerator.Source
            };

            // Call hierarchy provider
            var createResult = await _hierarchyProvider.DocTemplate_CreateDocumentAsync(createRequest);

            // Check for success
            if (createResult.OperationResult != HierarchyProviderOperationResult.Success)
            {
                cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowFailure(owner, "Error creating document from template. See log for details.");
                return default((string, byte[], ErrorValuesList));
            }

            // Read Result
            var cdResult = createResult.Result;

            // Init AutoId Generator
            await _autoIdGenerator.Initialize(cdResult?.AutoId);

            // Return Result
            return (cdResult?.FileName, cdResult?.NorneniaFileHandleData, ErrorValuesList.Create(cdResult?.Errors));
        }

        /// <summary>
        /// Wraps the raw handle bytes in a NorneniaFileHandle and downloads its first content into
        /// a temp file at the suggested path, honouring the token and reporting progress.
        /// </summary>
        private async System.Threading.Tasks.Task<string> downloadCreatedDocument(System.Windows.Window owner, byte[] norneniaFileHandleData, string suggestedTargetFilePath, System.IProgress<int> progress, CancellationToken cancelToken)
        {
            var norneniaFileHandle = new NorneniaFileHandle
            {
                Data = norneniaFileHandleData
            };

            var downloadTempFileResult = await _hierarchyProvider.DownloadFirstContentInfoTempFileAsync(norneniaFileHandle, suggestedTargetFilePath, 0, cancelToken, progress);
            if (downloadTempFileResult.OperationResult != HierarchyProviderOperationResult.Success)
            {
                cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowFailure(owner, "Error downloading created document from template. See log for details.");
                return null;
            }

            // Returns the provider's result path, not suggestedTargetFilePath.
            return downloadTempFileResult.Result;
        }
        #endregion
    }
}
