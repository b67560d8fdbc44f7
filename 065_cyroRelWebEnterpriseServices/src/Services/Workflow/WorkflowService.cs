/*
 * Turns the workflows offered by the aggregator into card results and exposes the enabled workflow
 * providers through a timed cache. GetWorkflowProviders reads one shared cache entry and refills
 * it from the aggregator when it is absent or expired. GetWorkflowsCards fetches workflows in the
 * current user's language and builds one card per workflow, whose shape depends on the engine and
 * on whether the workflow is a mass-processing run. For cyroRel mass-processing items it also
 * looks up the breadcrumb, the format and the document type, and it returns the cards with the
 * latest date first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Microsoft.Extensions.Caching.Memory;
using Serilog;
using WorkflowProvider = cyroRel.Web.EnterpriseServices.Extensions.WorkflowProvider;
using cyroRel.Web.Domain;

namespace cyroRel.Web.EnterpriseServices.Services.Workflow;

public class WorkflowService : IWorkflowService
{
    private static readonly ILogger _logger = Log.ForContext<WorkflowService>();
    /// <summary>
    /// Lifetime in minutes of the provider list cache entry; the entry expires that long after it
    /// is written, whether or not it is read in between.
    /// </summary>
    private const int CACHE_MIN = 60;

    private readonly IProvider provider;
    private readonly IUserResolverService userResolverService;
    private readonly IPrincipalService principalService;
    private readonly IWorkflowProviderAggregatorService workflowAggregator;
    private readonly IMemoryCache memoryCache;

    public WorkflowService(IProvider provider,
        IPrincipalService principalService,
        IUserResolverService userResolverService,
        IWorkflowProviderAggregatorService workflowAggregator,
        IMemoryCache memoryCache)
    {
        this.provider = provider;
        this.principalService = principalService;
        this.userResolverService = userResolverService;
        this.workflowAggregator = workflowAggregator;
        this.memoryCache = memoryCache;
    }

    public async Task<IEnumerable<WorkflowProviderDTO>> GetWorkflowProviders(CancellationToken cancellationToken = default)
    {
        _logger.LogMethodTrace();
        // The key is fixed and carries no user, so every caller shares one cached list for the
        // whole cache lifetime.
        if (!memoryCache.TryGetValue("WorkflowService", out IEnumerable<WorkflowProviderDTO> allProviders))
        {
            allProviders = await workflowAggregator.GetEnabledProviders(cancellationToken);
            // A null from the aggregator is stored as well; TryGetValue then finds it, so the null
            // is kept until expiry and turned into an empty sequence below.
            memoryCache.Set("WorkflowService", allProviders, TimeSpan.FromMinutes(CACHE_MIN));
        }

        return allProviders ?? Array.Empty<WorkflowProviderDTO>();
    }

    public async Task<IEnumerable<CardItemResultDTO>> GetWorkflowsCards(CancellationToken cancellationToken = default)
    {
        _logger.LogMethodTrace();
        var result = new List<CardItemResultDTO>();

        using var perf = new PerformanceTester();
        // Captured once before any lookup, so every card without a deadline gets this same date.
        var start = DateTime.Now;
        string language = await principalService.GetCurrentUserLanguage(cancellationToken: cancellationToken);
        var workflows = await workflowAggregator.GetAvailableWorkflows(language, cancellationToken);
        foreach (var wfDTO in workflows)
        {
            // Each card gets its own dictionary; mode and type are lowercased with the invariant
            // culture, so the values don't depend on the server culture.
            var extras = new Dictionary<string, object>()
            {
                { "wfid", wfDTO.Id },
                { "provider", wfDTO.Provider.ToString() },
                { "toggle", wfDTO.Mode.ToString().ToLowerInvariant() },
                { "type", wfDTO.Type.ToString().ToLowerInvariant() },
            };
            // Any provider other than cyroRelWf or AxonIvy aborts the whole call, so one unknown
            // workflow yields no cards at all.
            switch (wfDTO.Provider.ToWorkflowProvider())
            {
                case WorkflowProvider.cyroRelWf:
                    // Only mass-processing workflows are tied to an item; other cyroRel workflows
                    // become plain external-link cards.
                    if (wfDTO.Mode == WorkflowDTO.WorkflowMode.Massprocessing)
                    {
                        extras.Add("created", wfDTO.Created);
                        extras.Add("deadline", wfDTO.Deadline);

                        BreadcrumbResultDTO breadcrumb = null;
                        // With an item URI, the card is typed Doc or Folder from a second IsDoc
                        // lookup. Without one, no breadcrumb, name or formatId extras are added,
                        // the card is typed Procedure and its site type falls back to GlobalSites.
                        if (wfDTO.ItemUri is not null)
                        {
                            // The breadcrumb is fetched for the current user; the text of its last
                            // part becomes the name extra, and its text and site type fill the
                            // card below.
                            breadcrumb = await provider.GetFolderBreadcrumb(userResolverService.User, wfDTO.ItemUri);
                            extras.Add("breadcrumb", breadcrumb);
                            extras.Add("name", breadcrumb?.Parts?.Last().Text);

                            // formatId is null when the lookup returns no format.
                            var format = await provider.U.GetFormat(wfDTO.ItemUri);
                            extras.Add("formatId", format?.Id);
                        }

                        // currentTask is added only when it is non-empty, so the key is absent
                        // otherwise.
                        if (!string.IsNullOrEmpty(wfDTO.CurrentTask))
                            extras.Add("currentTask", wfDTO.CurrentTask);

                        // The id prefix keeps cyroRel and AxonIvy cards apart when both engines
                        // use the same workflow id.
                        result.Add(new CardItemResultDTO()
                        {
                            Id = $"ipwf-{wfDTO.Id}",
                            Type = CardType.Automatic,
                            Date = wfDTO.Deadline ?? start,
                            Itemtype = wfDTO.ItemUri is not null
                                ? await provider.U.IsDoc(wfDTO.ItemUri) ? CardItemType.Doc : CardItemType.Folder
                                : CardItemType.Procedure,
                            Name = wfDTO.Name,
                            Desc = wfDTO.Description,
                            Image = wfDTO.Icon,
                            Extras = extras,
                            Uri = wfDTO.ItemUri,
                            BcText = breadcrumb?.Text,
                            Color = wfDTO.HasUserActions ? "rgba(218, 54, 54, 0.8)" : "#8ac4c5",
                            SiteType = breadcrumb?.SiteType ?? HierarchySiteTypeDTO.GlobalSites
                        });
                    }
                    else
                    {
                        // cyroRel workflows that are not mass-processing runs open their StartLink
                        // docked in a modal; a missing link becomes an empty url.
                        result.Add(new CardItemResultDTO()
                        {
                            Id = $"ipwf-{wfDTO.Id}",
                            Type = CardType.Automatic,
                            Date = wfDTO.Deadline ?? start,
                            Itemtype = CardItemType.TaskExternalLink,
                            Name = wfDTO.Name,
                            Desc = wfDTO.Description,
                            Image = wfDTO.Icon,
                            Extras = extras,
                            CommandAction = new()
                            {
                                Name = "link",
                                Props = new Dictionary<string, object>
                                {
                                    { "url", wfDTO.StartLink ?? "" },
                                    { "asModal", true },
                                    { "docked", true }
                                }
                            }
                        });
                    }
                    break;

                case WorkflowProvider.AxonIvy:
                    if (wfDTO.Mode == WorkflowDTO.WorkflowMode.Massprocessing)
                    {
                        // Only mass-processing runs carry the created and deadline extras; the
                        // card date still falls back to start when Deadline is null.
                        extras.Add("created", wfDTO.Created);
                        extras.Add("deadline", wfDTO.Deadline);
                    }

                    // AxonIvy cards carry no image and open the link outside a modal, unlike
                    // cyroRel cards.
                    result.Add(new CardItemResultDTO()
                    {
                        Id = $"aiwf-{wfDTO.Id}",
                        Type = CardType.Automatic,
                        Date = wfDTO.Deadline ?? start,
                        Itemtype = CardItemType.TaskExternalLink,
                        Name = wfDTO.Name,
                        Desc = wfDTO.Description,
                        Extras = extras,
                        CommandAction = new()
                        {
                            Name = "link",
                            Props = new Dictionary<string, object>
                            {
                                { "url", wfDTO.StartLink ?? "" },
                                { "asModal", false }
                            }
                        }
                    });
                    break;

                default:
                    throw new ArgumentException($"Unknown WorkflowProvider {wfDTO.Provider}");
            }
        }

        // The timing is logged only when every workflow was handled, because an exception from the
        // loop skips this line.
        _logger.LogDebug("{method} took {ms}ms", nameof(GetWorkflowsCards), perf.Result.TotalMilliseconds);
        // Cards are sorted by Date, latest first. With deadlines of tomorrow and next week plus
        // one card with no deadline, the order is next week, then tomorrow, then the undated card
        // dated start, since start lies before both future deadlines.
        return result.OrderByDescending(card => card.Date);
    }
}
