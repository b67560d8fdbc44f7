using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.StaticFiles;
using cyroRel.Web.Server.Tus;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;

namespace cyroRel.Web.Server.Controllers
{
    /// <summary>
    /// Document controller
    /// </summary>
    [ApiController]
    [Route("__api/[controller]")]
    [Authorize]
    [EnableCors("CorsPolicy")]
    [Produces("application/json")]
    public class DocController : Controller
    {
        private readonly IDocumentService documentService;
        private readonly IOneTimeTokenService oneTimeTokenService;
        private readonly IConfigService configService;
        private readonly IItemContextService itemContextService;
        private readonly ITusWorker tusWorker;

        private static readonly ILogger logger = Log.ForContext<DocController>();

        /// <summary>
        /// Defines an instance of DocController.
        /// </summary>
        /// <param name="configService">Interface to meta-data service</param>
        /// <param name="documentService">Interface to document business logics</param>
        /// <param name="oneTimeTokenService">Generate temporary download tokens</param>
        /// <param name="itemContextService">Interface to document context service</param>
        /// <param name="tusWorker">Tus upload worker</param>
        public DocController(IConfigService configService,
            IDocumentService documentService,
            IOneTimeTokenService oneTimeTokenService,
            IItemContextService itemContextService,
            ITusWorker tusWorker)
        {
            this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
            this.documentService = documentService ?? throw new ArgumentNullException(nameof(documentService));
            this.oneTimeTokenService = oneTimeTokenService ?? throw new ArgumentNullException(nameof(oneTimeTokenService));
            this.itemContextService = itemContextService ?? throw new ArgumentNullException(nameof(itemContextService));
            this.tusWorker = tusWorker ?? throw new ArgumentNullException(nameof(tusWorker));
        }

        /// <summary>
        /// Create a new doc based on a templat doc
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     PUT __api/Doc/doctemplate
        /// </remarks>
        /// <param name="dto"></param>
        /// <param name="cancellationToken"></param>
        [HttpPut("doctemplate")]
        public Task<bool> CreateNewDocFromTemplate([FromBody] CreateNewItemRequestDTO dto, CancellationToken cancellationToken = default)
        {
            return documentService.CreateNewDocFromTemplate(dto, cancellationToken);
        }

        /// <summary>
        /// Uploads a document to cms
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST __api/Doc/create
        /// </remarks>
        [HttpPost("create")]
        public async Task<bool> CreateNewDoc(CreateNewDocRequestDTO dto, CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace("{method} {dto}", nameof(CreateNewDoc), dto);

            await tusWorker.CreateDocument(dto, cancellationToken);

            return true;
        }

        /// <summary>
        /// Modifies (creates new version) document based on lastest version.
        /// </summary>
        [NonAction]
        public Task<bool> ModifyDoc(
            string fileName, string itemUri, FileStream content, CancellationToken cancellationToken = default)
        {
            return documentService.ModifyDoc(fileName, itemUri, content, cancellationToken);
        }

        /// <summary>
        /// Save form
        /// </summary>
        /// <remarks>
        /// Samples:
        ///
        ///     POST __api/Doc/form
        /// </remarks>
        [HttpPost("form")]
        public async Task<ActionResult<bool>> SaveDocForm([FromBody] SaveFormRequestDTO dto, CancellationToken cancellationToken = default)
        {
            var result = await documentService.SaveDocForm(dto, cancellationToken);
            return new ActionResult<bool>(result);
        }

        /// <summary>
        /// Get new item form.
        /// </summary>
        /// <remarks>
        /// Samples:
        ///     GET __api/Doc/newform
        /// </remarks>
        /// <param name="itemUri">Parent itemUri</param>
        /// <param name="fileId">File extension</param>
        /// <param name="cancellationToken"></param>
        [HttpGet("newform")]
        public Task<FormResultDTO> GetNewDocForm(string itemUri, string fileId, CancellationToken cancellationToken = default)
        {
            return documentService.GetNewDocForm(itemUri, fileId, cancellationToken);
        }

        /// <summary>
        /// Document Meta-data, e.g title, description etc.
        /// </summary>
        /// <remarks>
        /// Samples:
        ///     GET __api/Doc/form
        /// </remarks>
        [HttpGet("form")]
        public Task<FormResultDTO> GetDocForm(string itemUri, CancellationToken cancellationToken = default)
        {
            return documentService.GetDocForm(itemUri, cancellationToken);
        }

        /// <summary>
        /// Get document thumbnail path.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     GET __api/Doc/thumbnail
        /// </remarks>
        [HttpGet("thumbnail")]
        public Task<string> GetDocThumbnail(string itemUri, CancellationToken cancellationToken = default)
        {
            return documentService.GetDocThumbnail(itemUri, cancellationToken);
        }

        /// <summary>
        /// Token to download .
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     GET __api/Doc/token
        /// </remarks>
        [HttpGet("token")]
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public async Task<string> GetDownloadToken(string itemUri, CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace("{method} {itemUri}", nameof(GetDownloadToken), itemUri);

            // Rejected before any lookup so an empty URI never gets a token.
            if (String.IsNullOrEmpty(itemUri))
            {
                throw new ApiException(LoggingEvents.ApiMethod, 400, "itemUri cannot be null!");
            }

            var itemContext = await itemContextService.GetContextForToken(itemUri, cancellationToken);

            // Media-viewer extensions get a one-hour token, presumably in seconds, so a player can
            // keep issuing range requests; other files get 30, enough for a single download right
            // after the token is issued.
            var isVideoItem = configService.GeneralConfig.MediaViewerExtensions.Contains(itemContext.GetValueAs<string>(ItemContextKey.Extension), StringComparer.OrdinalIgnoreCase);

            string token = oneTimeTokenService.CreateToken(itemUri, User, isVideoItem ? 3600 : 30);

            return token;
        }

        /// <summary>
        /// Download document
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     GET __api/Doc/download
        /// </remarks>
        [HttpGet("download")]
        [AllowAnonymous]
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public async Task<ActionResult> DocDownload(string token, bool inline = false, bool pdf = false, bool stream = false, CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace("{method} {token:token} inline:{inline} pdf:{pdf} stream:{stream}", nameof(DocDownload), token, inline, pdf, stream);

            // The token is the only credential on this anonymous endpoint; an unknown or expired
            // token yields 400.
            var tokenInfo = oneTimeTokenService.GetTokenInfo(token);
            if (tokenInfo == null)
            {
                throw new ApiException(LoggingEvents.ApiModel, 400, "Trying to download with an invalid token " + token);
            }

            // Switches the request to the user bound to the token, so the following document
            // service calls run with that user's rights rather than as anonymous.
            HttpContext.User = tokenInfo.User;
            var itemUri = tokenInfo.ItemUri;

            if (String.IsNullOrEmpty(itemUri))
            {
                throw new ApiException(LoggingEvents.ApiMethod, 400, "itemUri cannot be null!");
            }

            logger.LogDebug("DocDownload resolving token:{token} mapped to itemUri:{itemUri}", token, itemUri);

            var context = await itemContextService.GetContextForDownload(itemUri, cancellationToken);

            // The stored extension is dropped here and re-added below, either ".pdf" or the item's
            // own extension, e.g. "report.docx" with pdf=true becomes "report.pdf".
            var filename = Path.GetFileNameWithoutExtension(context.GetValueAs<string>(ItemContextKey.WebDavName));
            Stream content;
            if (pdf)
            {
                // PDF download is allowed when the item can be converted or already has a PDF
                // rendition; otherwise the request fails before any content is fetched.
                if (!context.GetValueAs<bool>(ItemContextKey.CanPdf) && !context.GetValueAs<bool>(ItemContextKey.HasPdf))
                {
                    throw new ApiException("This file cannot be converted to Pdf.");
                }

                content = await documentService.DocDownloadPdf(itemUri, cancellationToken);
                filename += ".pdf";
            }
            else
            {
                content = await documentService.DocDownload(itemUri, cancellationToken);
                filename += context.GetValueAs<string>(ItemContextKey.Extension);
            }

            // Length is read before the cancellation check; a stream that cannot report its length
            // throws here.
            var length = content.Length;

            if (cancellationToken.IsCancellationRequested)
            {
                return new EmptyResult();
            }

            if (!stream)// Disposition not supported by video tags so skip in that case
            {
                // The name is percent-escaped so non-ASCII or reserved characters fit both the
                // plain filename and the RFC 5987 filename* parameter added after it.
                var safeName = Uri.EscapeDataString(filename);
                var contentDisposition = new ContentDisposition { FileName = safeName, Inline = inline, Size = length };
                Response.Headers.Add("Content-Disposition", contentDisposition + "; filename*=UTF-8''" + safeName);
                Response.ContentLength = length;
            }

            // Stays octet-stream for inline non-stream requests, the case the comment below
            // describes.
            var contentType = "application/octet-stream";
            if (!inline || stream)// Skip ContentType for inline non-stream to allow ios to open.
            {
                var provider = new FileExtensionContentTypeProvider();

                // ".msg" is absent from the default mappings, so it is added to each new provider
                // instance; Add throws if the default table ever contains that key.
                provider.Mappings.Add(".msg", "application/vnd.ms-outlook");

                if (!provider.TryGetContentType(filename, out contentType))
                {
                    logger.LogWarning("Could not find mimetype for {filename}, default to application/octet-stream", filename);
                    contentType = "application/octet-stream";
                }
            }

            // Range processing is enabled only for streaming, letting video players seek; ordinary
            // downloads are sent whole.
            return new FileStreamResult(content, contentType) { EnableRangeProcessing = stream };
        }

        /// <summary>
        /// Get a list of updates made for a document.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     GET __api/Doc/activity
        /// </remarks>
        [HttpGet("activity")]
        public Task<ActivitiesDTO> GetDocActivities(string itemUri, CancellationToken cancellationToken = default)
        {
            return documentService.GetDocActivities(itemUri, cancellationToken);
        }

        /// <summary>
        /// Delete document version
        /// </summary>
        [HttpDelete("version")]
        public Task<bool> DeleteDocVersion(string itemUri, int version, CancellationToken cancellationToken = default)
        {
            return documentService.DeleteDocVersion(itemUri, version, cancellationToken);
        }

        /// <summary>
        /// Restores an earlier version
        /// </summary>
        [HttpPut("version")]
        public Task<bool> RestoreDocVersion([FromBody] RestoreDocRequestDTO restoreDocRequest, CancellationToken cancellationToken = default)
        {
            return documentService.RestoreDocVersion(restoreDocRequest, cancellationToken);
        }

        /// <summary>
        /// Get ItemUrls of related linked documents for caller item.
        /// </summary>
        /// <param name="itemUri">The caller documents ItemUri</param>
        /// <param name="itemLinkType">The ItemLinkTypeDTO tu fetch</param>
        /// <param name="getSource">Get links from source or to the item uri, links to contain</param>
        /// <param name="cancellationToken"></param>
        [HttpGet("related")]
        public Task<List<string>> GetRelatedDocs(string itemUri, ItemLinkTypeDTO itemLinkType, bool getSource = false, CancellationToken cancellationToken = default)
        {
            return documentService.GetRelatedDocs(itemUri, itemLinkType, getSource, cancellationToken);
        }

        /// <summary>
        /// Get the webdav link to an item.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     GET __api/Doc/webdav
        /// </remarks>
        [HttpGet("webdav")]
        public Task<string> GetWebDavHttpLink(string itemUri, string webDavName, CancellationToken cancellationToken = default)
        {
            return documentService.GetWebDavHttpLink(itemUri, webDavName, cancellationToken);
        }

        /// <summary>
        /// Get the cloud info we need for the cloud interface, webdav tree, initial values and config.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     GET __api/Doc/cloudinfo
        /// </remarks>
        [HttpGet("cloudinfo")]
        public Task<string[]> GetCloudInfo(string itemUri, string webDavName, CancellationToken cancellationToken = default)
        {
            return documentService.GetCloudInfo(itemUri, webDavName, cancellationToken);
        }
    }
}
