/*
 * Partial HierarchyProvider members that fetch a document as a PDF file, open that PDF as a
 * stream, build a WebDav URL for a document, and replace a document's single content file and its
 * attributes. Each method times itself, logs its parameters, and returns a result object rather
 * than throwing for most errors. The gRPC or WCF client is chosen per call from gRpcActive. The
 * PDF download polls the server with a continuation id until conversion ends, then saves the
 * returned file handle to disk. The stream method opens the file that download produced.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.Common;
using Nornenia.Archive.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.WCF;
using Nornenia.WCF;
using static Nornenia.Unify.Common.Extensions;
using static cyroRel.API.Extensions;
using static cyroRel.API.TaskResultTools;

namespace cyroRel.API
{
    public partial class HierarchyProvider : IHierarchyProviderInternal
    {
        /// <summary>
        /// Download PDF
        /// </summary>
        /// <param name="itemUri">Document ItemURI.</param>
        /// <param name="optionalPath">Optional path to download file. Default automatic unique in temporary directory.</param>
        /// <param name="cancelToken">Cancellation token to interrupt method. Default none.</param>
        /// <param name="progress">Callback receiving percent of progress. Default none.</param>
        /// <param name="overwriteDownloadFiles">Overwrite existing downloads. Default false.</param>
        /// <returns>File path where the document is temporarily downloaded.</returns>
        public async Task<HierarchyProviderResult<string>> Document_DownloadPdfAsync(string itemUri, string optionalPath = null, CancellationToken? cancelToken = null, IProgress<int> progress = null,
            bool? overwriteDownloadFiles = false)
        {
            // The using block disposes the stopwatch on every exit, including the early return
            // inside the polling loop.
            using (this.StartStopWatch("Document_DownloadPdfAsync"))
            {
                // A factory rather than a collection, so each consumer gets a fresh parameter
                // collection built on demand.
                Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(optionalPath), optionalPath } };
                MyDebug(_log, parameters, null, "Document_DownloadPdfAsync");
                // The result starts as failed, so any path that never reaches SetSuccess reports
                // failure.
                var result = NewFailedHierarchyProviderResult<string>(null, parameters());
                try
                {

                    Nornenia.WCF.NorneniaFileHandle fileId = null;
                    string continueId = null;
                    // Polls up to 900 times with about one second between requests, roughly
                    // fifteen minutes at most. If every attempt still returns a continuation id,
                    // the loop ends and the fileId from the last response is used.
                    for (int attempt = 0; attempt < 900; attempt++)
                    {
                        // Both lambdas capture the continueId variable rather than its value. The
                        // first request therefore sends null, and each later request sends the id
                        // returned by the previous one.
                        Func<cyroRel.API.GRPC.GrpcApiAuthenticatedClient, Task<Nornenia.WCF.RetrieveAsPdfResult>> funcGrpc = (client) => client.DocumentRetrieveAsPdf(itemUri, continueId, State);
                        Func<Service.INorneniaWCF, Task<Nornenia.WCF.RetrieveAsPdfResult>> funcWCF = (client) => client.DocumentRetrieveAsPdfAsync(itemUri, continueId);
                        // Only the arm matching gRpcActive is awaited, so just one transport is
                        // called per attempt.
                        var taskFileDownload = gRpcActive switch
                        {
                            true => (await GrpcAsync(funcGrpc, parameters, "Document_DownloadPdfAsync")),
                            false => (await WcfAsync(funcWCF, parameters, "Document_DownloadPdfAsync")),
                        };
                        // A null payload is treated like a transport failure, and the method
                        // returns at once without further polling.
                        if (taskFileDownload.IsFailure || taskFileDownload.Result == null)
                        {
                            SetFailed(result, taskFileDownload.Exception);
                            MyDebug(_log, () => result, null, "Document_DownloadPdfAsync");
                            return result;
                        }

                        continueId = taskFileDownload.Result.ContinueId;
                        fileId = taskFileDownload.Result.FileId;

                        // A null continuation id ends polling. A non-null id means the server
                        // wants another request after the wait below.
                        if (continueId == null)
                        {
                            break;
                        }

                        //wait before retrying
                        if (cancelToken != null)
                        {
                            ((CancellationToken)cancelToken).ThrowIfCancellationRequested();
                            ((CancellationToken)cancelToken).WaitHandle.WaitOne(millisecondsTimeout: 1000);
                        }
                        else
                        {
                            // Without a token the thread sleeps for the full second, and polling
                            // cannot be cancelled.
                            Thread.Sleep(millisecondsTimeout: 1000);
                        }
                    }

                    // A null fileId after polling is still reported as success, with a null path.
                    // Document_GetPdfStreamAsync reads that null path as a non-convertible
                    // document.
                    if (fileId != null)
                    {
                        // A null or empty path becomes a random file name in the global temp
                        // folder, for example TempPath plus a name such as "abc12def.xyz".
                        optionalPath = string.IsNullOrEmpty(optionalPath) ?
                            Path.Combine(GlobalTempFileManager.Instance.TempPath, Path.GetRandomFileName()) :
                            optionalPath;
                        // The returned path is the file location that becomes the result value.
                        // The cancellation token and progress callback are forwarded to this
                        // download as well.
                        var taskHierarchyProviderDownloadResult = await DownloadFirstContentInfoTempFileAsync(fileId, optionalPath, fileSize: 0L, cancelToken: cancelToken, progress: progress, overwriteDownloadFiles: overwriteDownloadFiles);
                        if (taskHierarchyProviderDownloadResult.IsSuccess)
                        {
                            SetSuccess(result, taskHierarchyProviderDownloadResult.Result);
                        }
                        else
                        {
                            SetFailed(result, taskHierarchyProviderDownloadResult.Exception);
                        }
                    }
                    else
                    {
                        SetSuccess(result, null);
                    }
                }
                catch (Exception ex)
                {
                    // Cancellation (OperationCanceledException from the wait block) and any other
                    // exception are logged and turned into a failed result instead of propagating.
                    Exception(_log, ex, "--");
                    SetFailed(result, ex);
                }
                MyDebug(_log, () => result, null, "Document_DownloadPdfAsync");
                return result;
            }
        }

        /// <summary>
        /// Get a stream of PDF file.
        /// </summary>
        /// <param name="itemUri">Document ItemURI.</param>
        ///  <param name="deleteOnClose">Mark temporary file for delete after stream close.</param>
        /// <param name="progress">Callback receiving percent of progress. Default none.</param>
        /// <returns>Stream of retrieve document. The document has to be a convertible.</returns>
        public async Task<HierarchyProviderResult<Stream>> Document_GetPdfStreamAsync(string itemUri, bool deleteOnClose, IProgress<int> progress = null)
        {
            using (this.StartStopWatch("Document_GetPdfStreamAsync"))
            {
                Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri } };
                MyDebug(_log, parameters, null, "Document_GetPdfStreamAsync");
                var result = NewFailedHierarchyProviderResult<Stream>(null, parameters());
                try
                {
                    // The PDF goes to a fresh random name under the configured cache folder, not
                    // the global temp folder. The download is told to overwrite any existing file.
                    var ownTempFile = Path.Combine(Configuration.CacheFolder, Path.GetRandomFileName());
                    var taskPDF = await Document_DownloadPdfAsync(itemUri, ownTempFile, progress: progress, overwriteDownloadFiles: true);
                    if (taskPDF.IsFailure)
                    {
                        SetFailed(result, taskPDF.Exception);
                    }
                    else
                    {
                        // An empty path here comes from the success-with-null case above. The
                        // throw is caught below and becomes a failed result.
                        if (string.IsNullOrEmpty(taskPDF.Result))
                        {
                            throw new ArgumentException("Not a convertible document!");
                        }
                        // The caller owns the returned stream and must dispose it. With
                        // deleteOnClose the cache file is removed when the stream closes;
                        // otherwise it stays in the cache folder. The buffer size is 4000 bytes.
                        SetSuccess(result, new FileStream(taskPDF.Result, FileMode.Open, FileAccess.Read, FileShare.Read, 4000, deleteOnClose ? FileOptions.DeleteOnClose : FileOptions.None));
                    }
                }
                catch (Exception ex)
                {
                    Exception(_log, ex, "--");
                    SetFailed(result, ex);
                }
                MyDebug(_log, () => result, null, "Document_GetPdfStreamAsync");
                return result;
            }
        }

        /// <summary>
        /// Get WebDav download URL for a file with sharing policy.
        /// </summary>
        /// <param name="itemUri">Document ItemURI.</param>
        /// <param name="identityAuthentication">Authenticator by the current IIS authentication</param>
        /// <returns>Webdav URL</returns>
        public async Task<HierarchyProviderResult<string>> Document_GetWebDavHttpUrlAsync(string itemUri, bool? identityAuthentication = null)
        {
            using (this.StartStopWatch("Document_GetWebDavHttpUrlAsync"))
            {
                Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri } };
                MyDebug(_log, parameters, null, "Document_GetWebDavHttpUrlAsync");
                // An explicit argument wins. Null falls back to the provider's
                // IsIdentityAuthentication setting.
                var officeAuth = identityAuthentication ?? IsIdentityAuthentication;
                Func<UnifyWcfService.IUnifyWcf, Task<string>> funcWcf
                    = (client) => client.GetWebDavHttpPathAsync(itemUri, officeAuth);
                Func<GRPC.GrpcApiAuthenticatedClient, Task<string>> funcGrpc = (client) => client.GetWebDavHttpPath(itemUri, officeAuth, State);
                var resultStep = gRpcActive switch
                {
                    true => await GrpcAsync(funcGrpc, parameters, "Document_GetWebDavHttpUrlAsync"),
                    false => await WcfUnifyAsync(funcWcf, null, "Document_GetWebDavHttpUrlAsync"),
                };
                // The step result and the parameter snapshot are converted into the public result
                // type. No try block surrounds this method, so a thrown exception reaches the
                // caller.
                var result = resultStep.ToHierarchyProviderResult(parameters());
                MyDebug(_log, () => result, null, "Document_GetWebDavHttpUrlAsync");
                return result;
            }
        }

        /// <summary>
        /// Modify a document with a specified content and meta-attributes.
        /// </summary>
        /// <param name="document">Document with meta-attributes.</param>
        /// <param name="filepath">Filepath of the document content.</param>
        /// <param name="progress">Callback receiving percent of progress. Default none.</param>
        /// <param name="cancelToken">Cancellation token to interrupt method. Default none.</param>
        /// <returns>Success of operation.</returns>
        public async Task<HierarchyProviderResult> Document_ModifyContentAndAttributesAsync(HierarchyDocument document, string filepath,
            IProgress<int> progress = null, CancellationToken? cancelToken = null)
        {
            using (this.StartStopWatch("Document_ModifyContentAndAttributesAsync"))
            {
                // document must be non-null. parameters() is first invoked two lines below,
                // outside any try, so a null document throws to the caller.
                Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(document), document.ItemUri }, { nameof(filepath), filepath } };
                MyDebug(_log, parameters, null, "Document_ModifyContentAndAttributesAsync");
                var result = NewFailedHierarchyProviderResult(null, parameters());
                // The current server-side document is fetched first, because its content entry and
                // descriptor list are edited in place and sent back.
                var taskNorneniaDocumentRetrieve = await DocumentRetrieve(document.ItemUri, null, true, null, parameters);
                if (taskNorneniaDocumentRetrieve.IsSuccess)
                {
                    Service.NorneniaDocument norneniaDocument = taskNorneniaDocumentRetrieve.Result;
                    // Exactly one content entry is required. Zero or several entries fail with the
                    // message below without uploading anything.
                    if (norneniaDocument.ContentCount == 1)
                    {
                        long length = 0L;
                        cyroRel.Common.NorneniaFileHandle fileHandle = null;
                        string md5 = null;
                        try
                        {
                            // The size is read before upload. A missing file throws here and is
                            // caught, so nothing is uploaded and the result is failed.
                            length = new FileInfo(filepath).Length;
                            // Only this upload step and the size read are wrapped in try. An
                            // exception from the retrieve or modify calls propagates to the
                            // caller.
                            var taskUploadFile = await uploadFile(filepath, progress, cancelToken ?? CancellationToken.None);
                            fileHandle = taskUploadFile.fileId;
                            md5 = taskUploadFile.md5Value;
                        }
                        catch (Exception ex)
                        {
                            SetFailed(result, ex);
                            Exception(_log, ex, "--");
                            MyDebug(_log, () => result, null, "Document_ModifyContentAndAttributesAsync");
                            return result;
                        }
                        // Contents[0] is the single entry guaranteed by the count check.
                        var content = norneniaDocument.Contents[0];

                        // The content entry is marked for upload, and its checksum, file handle,
                        // size and name are replaced with the new file's values. The name is taken
                        // from the document's WebDav name.
                        content.File.Action = Service.NorneniaFile.ActionFlag.upload;
                        content.File.CheckSum = md5;
                        content.File.ExternalId.ExternalId = fileHandle?.ToWcfNorneniaFileHandle();
                        content.File.ExternalId.Size = length;
                        content.File.FileName = document.WebDavName;
                        var docFileSizeName = HierarchyDocument.ColumnName(DocumentField.FileSize);

                        // The file-size descriptor is located by its column name. If the server
                        // document has none, it is left without one rather than added.
                        var aNameValue = norneniaDocument.Desc.FirstOrDefault(a => Equals(a.Name, docFileSizeName));
                        if (aNameValue != null)
                        {
                            aNameValue.Value = length;
                        }
                        // The caller's meta-attributes are copied onto the retrieved document
                        // after the content fields are patched.
                        norneniaDocument.ChangeNorneniaDocument(document);

                        // The modify call logs only the document's Eid, not the full parameter
                        // set.
                        Func<NameValueCollectionEx> documentParameters = () => new NameValueCollectionEx { { nameof(norneniaDocument), norneniaDocument?.Eid } };
                        // Archive options are looked up by the document's ItemUri. The WCF branch
                        // converts them to its own type, while gRPC uses them as returned.
                        var optionsData = FindArchiveOptionsFromServerSettings(document.ItemUri, false);
                        Func<cyroRel.API.GRPC.GrpcApiAuthenticatedClient, Task> funcGrpc = (client) => client.DocumentModify(document.ItemUri, norneniaDocument, optionsData, State);
                        Func<Service.INorneniaWCF, Task> funcWCF = (client) => client.DocumentModifyAsync(document.ItemUri, norneniaDocument, cyroRel.Archive_copy.API.ArchiveOptionsExtension2.ToWcfArchiveOptions(optionsData));
                        var taskModifyDocument = gRpcActive switch
                        {
                            true => await GrpcAsync(funcGrpc, documentParameters, "Document_ModifyContentAndAttributesAsync"),
                            false => await WcfAsync(funcWCF, documentParameters, "Document_ModifyContentAndAttributesAsync"),
                        };
                        // Success requires the modify call to succeed. The earlier upload alone
                        // does not change the result.
                        if (taskModifyDocument.IsSuccess)
                        {
                            SetSuccess(result);
                        }
                        else
                        {
                            SetFailed(result, taskModifyDocument.Exception);
                        }
                    }
                    else
                    {
                        SetFailed(result, new Exception("In the retrieved NorneniaDocument are more than one or none Contents!"));
                    }
                }
                else
                {
                    SetFailed(result, taskNorneniaDocumentRetrieve.Exception);
                }
                MyDebug(_log, () => result, null, "Document_ModifyContentAndAttributesAsync");
                return result;
            }
        }
    }
}
