/*
 * Exposes folder operations as a JSON HTTP API under the __api route named after this controller,
 * with authorization required and the CorsPolicy CORS policy applied. Each action copies query,
 * body or header values into a request DTO, or passes them through, and returns the IFolderService
 * task unchanged, along with the request's cancellation token. The CSV export is the only action
 * that awaits its result, so that it can wrap it in a file response.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.ConfigDTO;
using System.Collections.Generic;

namespace cyroRel.Web.Server.Controllers;

[ApiController]
[Route("__api/[controller]")]
[Authorize]
[EnableCors("CorsPolicy")]
[Produces("application/json")]
public class FolderController : Controller
{
    /// <summary>
    /// Injected service that every action delegates to; the controller keeps no other state.
    /// </summary>
    private readonly IFolderService folderService;

    public FolderController(IFolderService folderService)
    {
        this.folderService = folderService;
    }

    /// <summary>
    /// Query values are packed into a GetFolderTreeRequestDTO; if the query omits them, isDeep
    /// stays false and pageNum stays -1, and the service interprets them.
    /// </summary>
    [HttpGet("tree")]
    public Task<TreeDTO> GetFolderTree(string itemUri, string filter = null, bool isDeep = false, int pageNum = -1, string selectedItem = null, CancellationToken cancellationToken = default(CancellationToken))
        => folderService.GetFolderTree(new GetFolderTreeRequestDTO { ItemUri = itemUri, Filter = filter, IsDeep = isDeep, PageNum = pageNum, SelectedItem = selectedItem }, cancellationToken);

    [HttpGet("breadcrumb")]
    public Task<BreadcrumbResultDTO> GetFolderBreadcrumb(string itemUri,
        CancellationToken cancellationToken = default(CancellationToken))
        => folderService.GetFolderBreadcrumb(itemUri, cancellationToken);

    /// <summary>
    /// The offline flag is bound explicitly from the query string and forwarded as is.
    /// </summary>
    [HttpGet("archivetargets")]
    public Task<IList<CardItemResultDTO>> GetArchiveTargets([FromQuery] bool offline = false,
        CancellationToken cancellationToken = default(CancellationToken))
        => folderService.GetArchiveTargets(offline, cancellationToken);

    /// <summary>
    /// Creating uses PUT and saving uses POST on the same "form" route, so only the HTTP verb
    /// selects the action.
    /// </summary>
    [HttpPut("form")]
    public Task<NewItemResultDTO> CreateNewFolder([FromBody] CreateFolderRequestDTO dto,
        CancellationToken cancellationToken = default(CancellationToken))
        => folderService.CreateNewFolder(dto, cancellationToken);

    [HttpPost("form")]
    public Task<bool> SaveFolderForm([FromBody] SaveFormRequestDTO dto, CancellationToken cancellationToken = default(CancellationToken))
        => folderService.SaveFolderForm(dto, cancellationToken);

    /// <summary>
    /// Returns a blank form for the given format id, in contrast to GetFolderForm, which loads an
    /// existing item's form by its URI.
    /// </summary>
    [HttpGet("newform")]
    public Task<FormResultDTO> GetNewFolderForm(int formatId,
        CancellationToken cancellationToken = default(CancellationToken))
        => folderService.GetNewFolderForm(formatId, cancellationToken);

    [HttpGet("form")]
    public Task<FormResultDTO> GetFolderForm(string itemUri,
        CancellationToken cancellationToken = default(CancellationToken))
        => folderService.GetFolderForm(itemUri, cancellationToken);

    /// <summary>
    /// Every grid parameter comes from the query string; sortDirection is bound to
    /// ListSortDirection before all values are bundled into one request DTO.
    /// </summary>
    [HttpGet("form/grid")]
    public Task<ExtraAttributesEmbeddedGridDTO> GetExtraAttributesGrid(string itemUri, string name,
        string filter,
        int pageNum, string sortColumn, ListSortDirection sortDirection, string groupByColumn,
        CancellationToken cancellationToken = default(CancellationToken))
        => folderService.GetExtraAttributesGrid(new ExtraAttributesEmbeddedGridRequestDTO
        {
            ItemUri = itemUri,
            Name = name,
            Filter = filter,
            PageNum = pageNum,
            SortColumn = sortColumn,
            SortDirection = sortDirection,
            GroupByColumn = groupByColumn
        }, cancellationToken);

    /// <summary>
    /// Takes the same body DTO as the docs and docs_csv actions.
    /// </summary>
    [HttpPost("doccount")]
    public Task<int> GetFolderDocsCount([FromBody] GetFolderDocsRequestDTO dto, CancellationToken cancellationToken = default(CancellationToken))
        => folderService.GetFolderDocsCount(dto, cancellationToken);

    /// <summary>
    /// The x-wb-sync request header is bound to isOfflineSync and passed to the service next to the
    /// body DTO.
    /// </summary>
    [HttpPost("docs")]
    public Task<DocsResultDTO> GetFolderDocs([FromBody] GetFolderDocsRequestDTO dto, [FromHeader(Name = "x-wb-sync")] bool isOfflineSync,
        CancellationToken cancellationToken = default(CancellationToken))
        => folderService.GetFolderDocs(dto, isOfflineSync, cancellationToken);

    [HttpPost("docs_csv")]
    public async Task<ActionResult> GetFolderDocsCsv([FromBody] GetFolderDocsRequestDTO dto, [FromHeader(Name = "x-wb-sync")] bool isOfflineSync,
        CancellationToken cancellationToken = default(CancellationToken))
    {
        // The service returns a stream; FileStreamResult writes it to the response as text/csv and
        // disposes it afterwards, and no download file name is set.
        var fileContents = await folderService.GetFolderDocsCsv(dto, isOfflineSync, cancellationToken);
        var fileStreamResult = new FileStreamResult(fileContents, @"text/csv");
        return fileStreamResult;
    }

    [HttpPut("template")]
    public Task<int> CreateFolderFromTemplate([FromBody] CreateFolderFromTemplateRequestDTO dto, CancellationToken cancellationToken = default(CancellationToken))
        => folderService.CreateFolderFromTemplate(dto, cancellationToken);

    /// <summary>
    /// Takes a job id from the query string and returns the service's status text for that job.
    /// </summary>
    [HttpGet("templatejob")]
    public Task<string> QueryCreateFolderFromTemplateJobStatus(int jobId, CancellationToken cancellationToken = default(CancellationToken))
        => folderService.QueryCreateFolderFromTemplateJobStatus(jobId, cancellationToken);
}
