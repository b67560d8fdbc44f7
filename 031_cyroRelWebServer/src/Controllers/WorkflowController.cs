/*
 * Serves the workflow API under the authenticated "__api/workflow" route and returns JSON. Most
 * actions first ask the principal service for the current user's language, then pass it with the
 * item URI or workflow ID to the aggregator service. The info action either fetches one workflow
 * or fetches info for every pending workflow of an item in parallel. The cards and providers
 * actions depend on an optional workflow service and return empty results when it is absent.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace cyroRel.Web.Server.Controllers;

[ApiController]
[Route("__api/[controller]")]
[Authorize]
[EnableCors("CorsPolicy")]
[Produces("application/json")]
public class WorkflowController : Controller
{
    private readonly IPrincipalService principalService;
    private readonly IWorkflowProviderAggregatorService workflowAggregator;
    /// <summary>
    /// Optional dependency; when it is null, the cards and providers actions fall back to empty
    /// results.
    /// </summary>
    private readonly IWorkflowService? workflowService;
    private static readonly Serilog.ILogger _logger = Serilog.Log.ForContext<WorkflowController>();

    public WorkflowController(IPrincipalService principalService, IWorkflowProviderAggregatorService workflowAggregator, IWorkflowService? workflowService = null)
    {
        this.principalService = principalService ?? throw new ArgumentNullException(nameof(principalService));
        this.workflowAggregator = workflowAggregator ?? throw new ArgumentNullException(nameof(workflowAggregator));
        this.workflowService = workflowService;
    }

    [HttpGet("new")]
    public async Task<IEnumerable<WorkflowDTO>> GetNewWorkflows([FromQuery] string? itemUri, CancellationToken cancellationToken = default)
    {
        _logger.LogMethodTrace();

        return await workflowAggregator.GetNewWorkflows(
            await principalService.GetCurrentUserLanguage(cancellationToken: cancellationToken),
            itemUri, 
            cancellationToken);
    }

    [HttpGet("info")]
    public async Task<IEnumerable<WorkflowInfoDTO>> GetWorkflowInfo(
        [FromQuery] string? provider = null, 
        [FromQuery] string? wfId = null, 
        [FromQuery] string? itemUri = null, 
        CancellationToken cancellationToken = default)
    {
        _logger.LogMethodTrace();
        // Resolved once and reused for both the single-workflow path and each pending-workflow
        // lookup.
        var lang = await principalService.GetCurrentUserLanguage(cancellationToken: cancellationToken);

        // Если передан конкретный провайдер и ID - возвращаем только его
        if (!string.IsNullOrEmpty(provider) && !string.IsNullOrWhiteSpace(wfId))
        {
            // Taken only when provider is non-empty and wfId is non-blank; the single result is
            // wrapped into a one-element sequence.
            var info = await workflowAggregator.GetWorkflowInfo(provider, lang, wfId, cancellationToken);
            return new[] { info };
        }

        // Иначе возвращаем все ожидающие процессы для элемента
        ArgumentNullException.ThrowIfNull(itemUri);

        // The pending list supplies each workflow's provider and ID, and one info request is
        // started per workflow without awaiting it.
        var wfs = await workflowAggregator.GetPendingWorkflows(lang, itemUri, cancellationToken);
        var tasks = wfs
            .Select(wf => workflowAggregator.GetWorkflowInfo(wf.Provider, lang, wf.Id, cancellationToken))
            .ToArray();
        // Blocks until all requests finish; it throws if cancellation is requested or any task
        // fails, so reading Result afterwards does not wait.
        Task.WaitAll(tasks, cancellationToken);
        return tasks.Select(task => task.Result);
    }

    [HttpGet("cards")]
    public Task<IEnumerable<Domain.ConfigDTO.CardItemResultDTO>> GetWorkflowsCards(CancellationToken cancellationToken = default)
    {
        // A null service yields an already completed task with an empty sequence instead of null.
        return workflowService?.GetWorkflowsCards(cancellationToken) 
               ?? Task.FromResult(Array.Empty<Domain.ConfigDTO.CardItemResultDTO>().AsEnumerable());
    }

    [HttpGet("providers")]
    public Task<IEnumerable<WorkflowProviderDTO>> GetWorkflowProviders(CancellationToken cancellationToken = default)
    {
        return workflowService?.GetWorkflowProviders(cancellationToken) 
               ?? Task.FromResult(Array.Empty<WorkflowProviderDTO>().AsEnumerable());
    }
}
