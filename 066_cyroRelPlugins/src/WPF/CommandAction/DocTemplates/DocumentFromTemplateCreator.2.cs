/*
 * Creates a document from a stored template through the hierarchy provider, downloads the result
 * into a fresh local temp directory and returns the local path, a cleaned file name and any
 * creation errors. createDocAsync runs the two private steps in order, creation then download. It
 * drives one progress range that is split between them and mirrored to an optional dialog. A
 * background poller turns a cancel request from the dialog into a cancelled token, which only the
 * download step receives. Provider failures show a message box and come back as null paths.
 * Creation errors or warnings stop the flow before any download.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using static cyroRel.Common.WPF.CommonServices.CommonService;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public class DocumentFromTemplateCreator : IDocumentFromTemplateCreator
    {
        private IHierarchyProvider _hierarchyProvider;
        private IAutoIdGenerator _autoIdGenerator;
        private IPathReducer _pathReducer;

        public DocumentFromTemplateCreator(IHierarchyProvider hierarchyProvider, IAutoIdGenerator autoIdGenerator, IPathReducer pathReducer)
        {
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _autoIdGenerator = autoIdGenerator ?? throw new ArgumentNullException(nameof(autoIdGenerator));
            _pathReducer = pathReducer ?? throw new ArgumentNullException(nameof(pathReducer));
        }

        public async Task<(string createdDocLocalFilepath, string createdDocTargetFilename, ErrorValuesList errors)> createDocAsync(
            Window owner,
            IProgressDialogContext ctx,
            string templateId, 
            string targetDocumentName, 
            string targetElementItemUri,
            bool detailedErrorMessages)
        {
            // Overall range 0–100 starting at 0; both splits below write into it, so the dialog
            // sees one continuous bar.
            var progress = new ProgressRange(0, 100, 0);

            // Creation is given the span 0–20 of the overall range and download 20–100, so the
            // download dominates the reported progress.
            var createProgress = new ProgressSplit(progress, 0, 20)
            {
                StatusPrefix = "Creating"
            };
            var downloadDocument = new ProgressSplit(progress, 20, 100)
            {
                StatusPrefix = "Downloading"
            };
            // One token is shared by the poller and the download; it is cancelled either by the
            // dialog or by this method once the download is over, and either way the poller loop
            // exits.
            var cts = new CancellationTokenSource();

            if (ctx != null)
            {
                // Fire-and-forget poller checking the dialog every 250 ms; the
                // IsCancellationRequested branch lets this method stop it by cancelling the token
                // itself.
                Task.Run(() =>
                {
                    while (true)
                    {
                        // Once the dialog reports pending cancellation the token is cancelled and
                        // the loop ends.
                        if (ctx.CheckCancellationPending())
                        {
                            cts.Cancel();
                            break;
                        }
                        else if (cts.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(250);
                        }
                    }
                }).ConfigureAwait(false);
                // Only Status and Percent changes are forwarded, marshalled onto the UI thread,
                // with Current and Max truncated to int for the dialog.
                progress.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "Status" || e.PropertyName == "Percent")
                    {
                        DispatcherHelper.InvokeUi(() =>
                        {
                            ctx.Report((int)progress.Current, (int)progress.Max, progress.Status);
                        });
                    }
                };
            }

            try
            {
                createProgress.Current = 10;

                var (createdDocName, createdDocHandle, errors) = await createDocumentFromTemplate(owner, templateId, targetDocumentName, targetElementItemUri, detailedErrorMessages).ConfigureAwait(false);
                // Warnings abort just like errors, so no download happens and the caller gets the
                // list to show.
                if (errors?.HasErrors == true || errors?.HasWarnings == true)
                {
                    return (null, null, errors);
                }

                if (createdDocName == null && createdDocHandle == null)
                {
                    return (null, null, errors);
                }
                // Without a name there is nothing to build a local file name from, so the flow
                // stops here.
                if (createdDocName == null)
                {
                    return (null, null, errors);
                }

                // prepare download path
                var localTempDir = Nornenia.Unify.Common.TempFileManagers.GlobalTempFileManager.Instance.CreateTempDir();
                // The returned object carries both the path inside the temp dir and the FileName
                // that is returned to the caller as the target file name.
                var cleanedTargetFileName = _pathReducer.CleanupFileName(localTempDir, createdDocName);

                createProgress.Current = 90;

                downloadDocument.Current = 0;

                // The reduced path is only a suggestion handed to the provider; the real local
                // path is whatever the download returns.
                var suggestedTargetFilePath = _pathReducer.ReducePath(cleanedTargetFileName);

                // Download reports 0–100, placed inside the 10–90 part of the download split.
                var downloadFileProgress = downloadDocument.GetProgress(10, 90, 0, 100);

                var downloadedFilePath = await downloadCreatedDocument(
                    owner, createdDocHandle, suggestedTargetFilePath, downloadFileProgress, cts.Token).ConfigureAwait(false);

                // Download is done, so stop the poller before the remaining steps.
                cts.Cancel();

                // Null means the provider failed and the message box was already shown.
                if (downloadedFilePath == null)
                {
                    return (null, null, errors);
                }

                downloadDocument.Current = 100;

                return (downloadedFilePath, cleanedTargetFileName.FileName, errors);
            }
            finally
            {
                // Runs on every early return and on exceptions, so the poller loop never outlives
                // the call.
                cts.Cancel();
            }
        }

        /// <summary>
        /// Sends a creation request stamped with the generator's current source, then reinitializes
        /// the generator with the AutoId from the result; cdResult may be null, in which case null
        /// values flow on.
        /// </summary>
        private async Task<(string createdDocName, NorneniaFileHandle createdDocHandle, ErrorValuesList errors)> createDocumentFromTemplate(
            Window owner,
            string templateId, 
            string targetDocumentName, 
            string targetElementItemUri,
            bool detailedErrorMessages)
        {
            var createDocRequest = new CreateDocumentRequest()
            {
                DocTemplateId = templateId,
                TargetDocumentName = targetDocumentName,
                TargetElementItemUri = targetElementItemUri,
                DetailedErrorMessages = detailedErrorMessages,
                AutoIdSource = _autoIdGenerator.Source
            };

            var res = await _hierarchyProvider.DocTemplate_CreateDocumentAsync(createDocRequest);
            // On failure the caller receives (null, null, null), which lands in createDocAsync's
            // null-name branch.
            if (res.OperationResult != HierarchyProviderOperationResult.Completed)
            {
                CommonService.MessageBoxHelper.ShowFailure(owner, "Error creating document from template. See log for details.");
                return (null, null, null);
            }

            var cdResult = res.Result;
            await _autoIdGenerator.Initialize(cdResult?.AutoId);

            return (cdResult?.FileName, cdResult?.NorneniaFileHandle, ErrorValuesList.Create(cdResult?.Errors));
        }

        private async Task<string> downloadCreatedDocument(
            Window owner,
            NorneniaFileHandle norneniaFileHandle,
            string suggestedTargetFilePath,
            IProgress<int> progress,
            CancellationToken cancelToken)
        {
            // The token lets the dialog abort a running download; any non-Completed result is
            // treated as failure.
            var downloadDocRes = await _hierarchyProvider.DownloadFirstContentInfoTempFileAsync(
                norneniaFileHandle,
                suggestedTargetFilePath,
                0L,
                cancelToken,
                progress);
            if (downloadDocRes.OperationResult != HierarchyProviderOperationResult.Completed)
            {
                CommonService.MessageBoxHelper.ShowFailure(owner, "Error downloading created document from template. See log for details.");
                return null;
            }

            return downloadDocRes.Result;
        }
    }
}
