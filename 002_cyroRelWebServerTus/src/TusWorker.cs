/*
 * Implements the tus upload events. It authorizes each request by authentication and license and
 * checks creation requests against the mode metadata, temp directory and license. When an upload
 * closes, it scans the content for malware and, in modify mode, writes it into an existing
 * document. Uploads in create mode stay in the store until CreateDocument turns them into a
 * document through the document handler and then deletes them. Failed uploads are deleted from the
 * store, and the error is raised as a TusStoreException.
 */
namespace cyroRel.Web.Server.Tus
{
    using cyroRel.Web.Domain;
    using cyroRel.Web.Domain.DTO;
    using cyroRel.Web.Domain.Services;
    using cyroRel.Web.Secure.DI;
    using MalwareScan.AMSI;
    using Serilog;
    using tusdotnet.Interfaces;
    using tusdotnet.Models;
    using tusdotnet.Models.Configuration;
    using cyroRel.Web.Server.Tus.Abstractions;

    using static cyroRel.Web.Server.Tus.TusConfigurationExtensions;
    using cyroRel.Web.Server.Tus.Extensions;

    /// <summary>
    /// Our Business Logic for TusUpload...
    /// </summary>
    public class TusWorker : ITusWorker
    {
        /// <summary>
        /// Name of the header to Server's all other secure params
        /// </summary>
        public const string EncryptedUriActionFilter_HeaderName = "X-Secure-Params";

        private readonly ILicensingService licensingService;
        /// <summary>
        /// Optional: without it, item URIs from metadata are used without decryption.
        /// </summary>
        private readonly ISecureParamsHandler? secureParamsHandler;
        private readonly TusConfiguration tusConfiguration;
        private readonly ITusDocumentHandler documentHandler;
        /// <summary>
        /// Created by every constructor, so each request re-creates the scanner and a failed
        /// self-test only affects that worker.
        /// </summary>
        private MalwareScanner? scanner;
        private readonly IDirectory directory;
        private static readonly Serilog.ILogger logger = Log.ForContext<TusWorker>();

        public TusWorker(ILicensingService licensingService,  TusConfiguration tusConfiguration,
                         ITusDocumentHandler documentHandler, IDirectory directory,
                         ISecureParamsHandler? secureParamsHandler = null)
        {
            this.licensingService = licensingService ?? throw new ArgumentNullException(nameof(licensingService));
            this.secureParamsHandler = secureParamsHandler;
            this.tusConfiguration = tusConfiguration ?? throw new ArgumentNullException(nameof(tusConfiguration));
            this.documentHandler = documentHandler ?? throw new ArgumentNullException(nameof(documentHandler));
            this.directory = directory ?? throw new ArgumentNullException(nameof(directory));
            
            // A scanner is built even when UseAmsi is false, but ScanFile returns before using it
            // in that case.
            scanner = new MalwareScanner("cyroRel");
            // The self-test runs only when scanning is on and not skipped. With SkipAmsiTest set,
            // the scanner is kept without any check.
            if (tusConfiguration.TusOptions.UseAmsi && !tusConfiguration.TusOptions.SkipAmsiTest)
            {
                var testResult = scanner.TestIfItIsWorking();
                if (testResult.IsItWorking)
                {
                    logger.LogInformation("{ns} successfully validated that the AmSI Scanner is functional!", nameof(TusWorker));
                }
                else
                {
                    logger.LogError(testResult.Exception, "{ns} AmSI validation failed (no uploads will be allowed!): {error} ", nameof(TusWorker), testResult.ErrorMessage);
                    // A null scanner with UseAmsi on makes ScanFile throw, so every completed
                    // upload on this worker is deleted and reported as failed.
                    scanner = null;
                }
            }
        }

        public async Task OnAuthorizeAsync(AuthorizeContext ctx)
        {
            // Throws if the context, HttpContext, User or Identity is null, before any
            // authorization decision.
            ArgumentNullException.ThrowIfNull(ctx?.HttpContext?.User?.Identity);

            logger.LogTrace("{ns}.{method}", nameof(TusWorker), nameof(OnAuthorizeAsync));

            if (!ctx.HttpContext.User.Identity.IsAuthenticated)
            {
                logger.LogWarning("{ns} denied upload of {uploadId} due to unauthenticated access from {ip}", nameof(TusWorker), ctx.FileId, ctx.HttpContext?.Connection?.RemoteIpAddress);
                ctx.FailRequest(System.Net.HttpStatusCode.Unauthorized);
                return;
            }

            // Runs only for authenticated users. A missing edit license is also answered with 401,
            // not 403.
            if (!await licensingService.AllowEdit(ctx.HttpContext.User))
            {
                logger.LogWarning("{ns} denied upload of {uploadId} due to missing license.AllowEdit from {ip}", nameof(TusWorker), ctx.FileId, ctx.HttpContext?.Connection?.RemoteIpAddress);
                ctx.FailRequest(System.Net.HttpStatusCode.Unauthorized);
            }
        }

        public async Task OnBeforeCreateAsync(BeforeCreateContext ctx)
        {
            ArgumentNullException.ThrowIfNull(ctx?.Metadata);

            logger.LogTrace("{ns}.{method}", nameof(TusWorker), nameof(OnBeforeCreateAsync));

            // Only ModifyDocument needs an itemUri at creation time. In create mode the target is
            // supplied later through CreateDocument.
            if (ctx.Metadata.GetMetaKeyAsEnum<UploadMode>("mode", false) == UploadMode.ModifyDocument)
            {
                if (!ctx.Metadata.ContainsKey("itemUri"))
                {
                    logger.LogWarning("{ns} denied upload of {uploadId} due to missing itemUri from {ip}", nameof(TusWorker), ctx.FileId, ctx.HttpContext?.Connection?.RemoteIpAddress);
                    ctx.FailRequest("Invalid target itemUri.");
                    return;
                }
            }

            // The temp directory is created at startup, but it is checked again here in case it
            // was removed while the application was running.
            if (!directory.Exists(tusConfiguration.TusOptions.TusTempDir))
            {
                logger.LogDebug("{ns} will recreate TusTempDir at {tusTempDir}", nameof(TusWorker), tusConfiguration.TusOptions.TusTempDir);
                directory.CreateDirectory(tusConfiguration.TusOptions.TusTempDir);
            }


            // The declared upload length is passed so the licensing check can take the size into
            // account; a refusal is answered with 403.
            if (!await licensingService.AllowCreate(ctx.HttpContext.User, ctx.UploadLength))
            {
                ctx.FailRequest(System.Net.HttpStatusCode.Forbidden, "AllowCreate returned false");
                return;
            }

            return;
        }

        public Task OnCreateCompleteAsync(CreateCompleteContext ctx)
        {
            ArgumentNullException.ThrowIfNull(ctx, nameof(ctx));

            // An upload of length zero has no content left to send, so it is handled as closed
            // right at creation.
            if (ctx.UploadLength==0)
            {
                logger.LogTrace("{ns}.{method}", nameof(TusWorker), nameof(OnCreateCompleteAsync));
                return UploadClosed(ctx);
            }
            return Task.CompletedTask;
        }

        public Task OnFileCompleteAsync(FileCompleteContext ctx)
        {
            ArgumentNullException.ThrowIfNull(ctx, nameof(ctx));

            logger.LogTrace("{ns}.{method}", nameof(TusWorker), nameof(OnFileCompleteAsync));

            return UploadClosed(ctx);
        }


        /// <summary>
        /// Shared completion path for the create and file-complete events. It loads the file, scans
        /// it, and handles modify mode, then deletes the upload when the modify was handled or an
        /// error occurred.
        /// </summary>
        private async Task UploadClosed<T>(T ctx) where T : EventContext<T>, new()
        {
            // These casts assume the configured store can both read and delete files.
            var readableStore = (ITusReadableStore)ctx.Store;
            var deleteableStore = (ITusTerminationStore)ctx.Store;
            var file = await readableStore!.GetFileAsync(ctx.FileId, ctx.CancellationToken);

            if (file == null)
            {
                logger.LogWarning("TusWorker cannot retrieve TusFileInfo for FileId {uploadId}", ctx.FileId);
                return;
            }

            bool hasError = false;
            string? message = String.Empty;
            bool cleanup = false;

            try
            {
                await ScanFile(file, ctx.CancellationToken);
                // cleanup is true for any mode other than CreateDocument. Create-mode uploads are
                // left in the store for CreateDocument to pick up.
                cleanup = await CreateOrModifyDocument(ctx.HttpContext, file, ctx.CancellationToken);
            }
            catch (IOException exception)
            {
                hasError = true;
                logger.LogError(exception, "TusWorker error while scanning '{fileId}' ", file.Id);
                message = "Error while Scanning file for malware: " + exception.Message;
            }
            catch (InvalidOperationException exception)
            {
                hasError = true;
                logger.LogError(exception, "TusWorker error while scanning fileId '{fileId}'", file.Id);
                message = "Error while Scanning file for malware: " + exception.Message;
            }
            catch (Exception exception)
            {
                hasError = true;
                logger.LogError(exception, "TusWorker error while handling onFileComplete '{fileId}'", file.Id);
                message = exception.Message ?? "TusWorker error while handling onFileComplete";
            }
            finally
            {
                logger.LogDebug("TusWorker succesfully processed {fileId}", file.Id);
                // Runs even when an exception escapes, so an upload that failed scanning or a
                // handled modify does not stay in the temp directory.
                if (cleanup || hasError)
                {
                    await deleteableStore!.DeleteFileAsync(file.Id, ctx.CancellationToken);
                }
            }

            if (hasError)
            {
                await deleteableStore!.DeleteFileAsync(file.Id, ctx.CancellationToken);
                // The caught exception is turned into a TusStoreException carrying its message,
                // which goes back to the tus library.
                throw new TusStoreException(message ?? $"An error occured while processing uploaded fileId:'{file.Id}'");
            }
        }

        /// <summary>
        /// Scan file for MalWare
        /// </summary>
        /// <param name="file"></param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <remarks>
        /// The InvalidOperationException is thrown if a file that was sent contains a virus.
        /// </remarks>
        private async Task ScanFile(ITusFile file, CancellationToken cancellationToken = default)
        {
            // With scanning switched off, uploads pass without any check.
            if (tusConfiguration.TusOptions!.UseAmsi == false) { return; }

            if (scanner == null)
            {
                logger.LogError("{ns} useAmsi is true but scanner not available!", nameof(TusWorker));
                throw new InvalidOperationException("UseAmsi enabled but scanner not available!");
            }

            var metadata = await file!.GetMetadataAsync(cancellationToken);
            String filename = metadata.GetFilename(true);
            logger.LogDebug("TusWorker start scanning {uploadId}", file.Id);
            // This stream is disposed after the scan, and ModifyDocument opens a new content
            // stream for the update.
            using var content = await file.GetContentAsync(cancellationToken);
            if (scanner.HasVirus(content, filename))
            {
                logger.LogError("{ns} Scanning of {uploadId} ({filename}) failed! Deleting...", nameof(TusWorker), file.Id, filename);
                throw new InvalidOperationException($"Upload {file.Id} ({filename}) failed AmSI scanning!");
            }
        }

        /// <summary>
        /// Get metaData from file and determine if file should be used for a modify-document... 
        /// </summary>
        /// <param name="file">the uploaded IFile</param>
        /// <returns>true if a modify was handeled, false if no modify wanted</returns>
        private async Task<bool> CreateOrModifyDocument(Microsoft.AspNetCore.Http.HttpContext context, ITusFile file, CancellationToken cancellationToken = default)
        {
            var metaData = await file.GetMetadataAsync(cancellationToken);

            // Any value other than CreateDocument takes the modify path or falls through to
            // returning true.
            UploadMode uploadMode = metaData.GetMetaKeyAsEnum<UploadMode>("mode", false);

            if (uploadMode == UploadMode.CreateDocument)
            {
                //implicit create-mode in this context, we do not handle it
                return false;
            }
            else if (uploadMode == UploadMode.ModifyDocument)
            {
                await ModifyDocument(metaData, context, file, cancellationToken);
            }

            return true;
        }

        /// <summary>
        /// Publish new File into Package identified by uri given in metaData.
        /// </summary>
        /// <param name="md">Tus Metadata</param>
        /// <param name="file">target ITusFile</param>
        /// <exception cref="ArgumentException"></exception>
        private async Task ModifyDocument(Dictionary<string, Metadata> md, Microsoft.AspNetCore.Http.HttpContext context, ITusFile file, CancellationToken cancellationToken = default)
        {
            logger.LogTrace("{ns}.{method}", nameof(TusWorker), nameof(ModifyDocument));
            // The filename comes from the upload metadata; an empty or whitespace name stops the
            // update before any content is read.
            string fileName = md.GetFilename(true)!;
            if (fileName == null || string.IsNullOrWhiteSpace(fileName)) {throw new ArgumentException("Missing filename in Tus metadata", nameof(md));}

            string docItemUri = GetItemUri(md, context);

            using var data = await file.GetContentAsync(cancellationToken);
            // The handler receives the open content stream and the resolved item URI; the stream
            // is disposed when this method returns.
            await documentHandler.Update( fileName, docItemUri, data, cancellationToken);
        }

        private string GetItemUri(Dictionary<string, Metadata> md, Microsoft.AspNetCore.Http.HttpContext context)
        {
            ArgumentNullException.ThrowIfNull(md, nameof(md));
            ArgumentNullException.ThrowIfNull(context, nameof(context));

            // An empty or whitespace itemUri is rejected here, which also covers uploads created
            // without one.
            string? docItemUri = md.GetMetaKey("itemUri", true);
            if (null == docItemUri || string.IsNullOrWhiteSpace(docItemUri)) throw new ArgumentException("Missing itemUri in Tus metadata", nameof(md));

            // if secured (Core-DI v3) decrypt secureParams
            if (null != secureParamsHandler          
                && context.Request.Headers.TryGetValue(EncryptedUriActionFilter_HeaderName, out var encryptedValues)
                && encryptedValues!= "undefined" /* JS sending BS */)
            {
                // Decryption happens only when a handler is registered and the request carries the
                // secure-params header with a value other than the literal "undefined"; otherwise
                // the metadata value is used as sent.
                docItemUri = secureParamsHandler.DecryptItemUri(docItemUri);
            }

            return docItemUri;
        }

        /// <summary>
        /// After upload, we create or modify the Document and cleanup our files
        /// </summary>
        /// <param name="dto">RequestDto from front-end upload dialog</param>
        public async Task CreateDocument(CreateNewDocRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            var readableStore = (tusConfiguration.Store as ITusReadableStore)!;
            var deleteableStore = tusConfiguration.Store as ITusTerminationStore;

            ArgumentNullException.ThrowIfNull(readableStore, nameof(readableStore));

            // TusFileId is required; without it the store cannot be asked for the upload.
            if (dto?.TusFileId == null) {throw new ArgumentException("Missing TusFileId(s)", nameof(dto));}

            var file = await readableStore.GetFileAsync(dto.TusFileId, cancellationToken);
            var metaData = await file.GetMetadataAsync(cancellationToken);
            string? fileName = metaData.GetFilename(true);

            // The upload's file on disk gets the client's last-modified time from the metadata.
            // The cleanup job then checks the tus expiration as well as the file age.
            file.UpdateLastModified(tusConfiguration, dto.TusFileId, metaData.GetLastModified(true));

            bool success = false;
            using (Stream data = await file.GetContentAsync(cancellationToken)!)
            {
                if (!dto.KeepOriginalFilename)
                {
                    // Example: "ip" "$NAME$" = "Contract" and an uploaded name of "scan.pdf" turn
                    // the stored name into "Contract.pdf". With KeepOriginalFilename set, the
                    // values are left unchanged.
                    dto.Values = ((Dictionary<string, object>) dto.Values!).FixFileExtension(fileName ?? string.Empty);
                }
                // A missing filename throws here, after the content stream was opened; the using
                // block disposes the stream in that case too.
                success = await documentHandler.Create(fileName ?? throw new ArgumentException("Missing filename in Tus metadata", 
                    "metadata"), dto, data, cancellationToken);
            }
        
            // only delete file, we probably cannot cleanup if something goes wrong...
            if (deleteableStore == null || success==false) {return;}

            // The upload is removed only after the handler reports success, so a failed create
            // leaves the file for the cleanup job.
            await deleteableStore.DeleteFileAsync(dto.TusFileId, cancellationToken);
        }

        /// <summary>
        /// Deleting an upload through tus needs no follow-up work, so this handler completes at
        /// once.
        /// </summary>
        public Task OnDeleteCompleteAsync(DeleteCompleteContext ctx)
        {
            // we are using a total different store for temporary storing the tus files. We don't want to have the normal File-Handler to be used.
            return Task.CompletedTask;
        }
    }
}
