/*
 * Connects the web server to the cyroRel.WF workflow service: it subscribes to and disables the
 * workflow-change webhook, lists workflows a user can start or has pending, and builds the summary
 * shown for one workflow. Each Workflow API call passes the current user's id as impersonation id,
 * and every WF API call sets the same 10000 timeout. The private listing helpers log failures and
 * return empty results, while the webhook subscription retries without limit under a Polly policy.
 * GetWorkflowInfo is the main path: it loads the workflow and its localized strings, then appends
 * attributes for fixed fields, parsed context data, per-status face piles of assignees and the
 * single current step, resolving principals through the principal service.
 */
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Hooks.Common.Models;
using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.API.Api;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using Serilog;
using System.Globalization;
using System.Security.Claims;
using System.Threading;
using System.Web;

namespace cyroRel.Web.Server.DomainServices;

/// <summary>
/// Implements both the workflow provider surface (listing, pending checks, workflow summaries) and
/// the webhook client surface (subscribe, disable, secret) over the same WF API clients.
/// </summary>
public class cyroRelWorkflowProvider(IWfApiClients wfApiClients, IConfigService configService, IPrincipalService principalService, IUserResolverService userResolver, IJwtService jwtService) : IWorkflowProvider, IWebHookClientProvider
{
    private const int FACEPILE_LIMIT = 5;

    private readonly IConfigService configService = configService ?? throw new ArgumentNullException(nameof(configService));
    private readonly IWfApiClients wfApiClients = wfApiClients;
    private readonly IJwtService jwtService = jwtService;
    /// <summary>
    /// The principal is read once when the provider is built, so every call uses the user who was
    /// current at construction rather than looking it up again.
    /// </summary>
    private readonly ClaimsPrincipal user = (userResolver ?? throw new ArgumentNullException(nameof(userResolver))).User;

    private readonly IPrincipalService principalService = principalService;

    /// <summary>
    /// Retries on any exception with no cap on attempts: the first retry waits 10 seconds, the
    /// second 30, the third 5 minutes and every later one 15 minutes, logging each failure with the
    /// coming delay. Because it never gives up on its own, only a successful call or cancellation
    /// of the caller's token ends Subscribe. The setter lets the policy be replaced.
    /// </summary>
    public IAsyncPolicy<Guid> WebHookRetryPolicy { get; set; } = Policy<Guid>.Handle<Exception>()
        .WaitAndRetryForeverAsync((int retry) => retry switch
        {
            1 => TimeSpan.FromSeconds(10),
            2 => TimeSpan.FromSeconds(30),
            3 => TimeSpan.FromMinutes(5),
            _ => TimeSpan.FromMinutes(15)
        }, (result, ts) =>
        {
            logger.Error(result.Exception, "Error while subscribing to cyroRel.WF WebHook. Retrying in {ts}", ts);
        });

    /// <summary>
    /// Read from GeneralConfig each time the property is read, and sent as the subscription secret.
    /// </summary>
    public string Secret => configService.GeneralConfig.WebHookSecret;

    private const string webHookSubscriptionId = "19bb71ab-cadb-48b4-952a-4f163c6d8349";
    private const string webHookReceiverPath = "__api/WebHook/ipwf";
    private static readonly ILogger logger = Log.ForContext<cyroRelWorkflowProvider>();
    /// <summary>
    /// Looks a name up in the localized workflow strings and returns its caption, falling back to
    /// the name itself, so untranslated keys such as a raw status still show as text. Example: with
    /// no entry for "Deadline" the label stays "Deadline".
    /// </summary>
    private static string du(string name, ref DisplayUtils du) => du.strings.TryGetValue(name, out WorkflowString entry) ? entry.Caption : name;

    public string WebHookClientName => "cyroRelWorkflow.WebHooks";
    /// <summary>
    /// The policy hands its cancellation token to each attempt as ctx, so canceling ends both the
    /// pending request and further retries.
    /// </summary>
    public async Task<Guid> Subscribe(CancellationToken cancellationToken = default)
    {
        // The subscription Id is fixed, so each call updates the same subscription instead of
        // adding another. The receiver URI is a plain concatenation, so cyroRelWeb must end with a
        // slash for the path to join correctly.
        return await WebHookRetryPolicy
            .ExecuteAsync(async (ctx) => await wfApiClients.WebHooks.AddOrUpdateSubscriptionWithConfigAsync(
                new WebHookSubscription
                {
                    Id = Guid.Parse(webHookSubscriptionId),
                    WebHookUri = $"{configService.UrlsConfig.cyroRelWeb}{webHookReceiverPath}",
                    WebHooks = [WorkflowChangeWebHookDefinition.WebHookName],
                    Secret = Secret,
                    IsPermanent = true
                }, configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, apiVersion: "0", cancellationToken: ctx), cancellationToken);         
    }

    /// <summary>
    /// Unlike Subscribe, this makes a single attempt with no retry policy; any failure propagates
    /// to the caller.
    /// </summary>
    public async Task DisableSubscription(Guid subscriberId, CancellationToken cancellationToken = default)
    {
        await wfApiClients.WebHooks.DisableSubscriptionWithConfigAsync(subscriberId, configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, apiVersion: "0", cancellationToken: cancellationToken);
    }

    public string Provider => "cyroRelWf";
    public string Caption => "cyroRel Workflow";
    public string? Icon => null;

    /// <summary>
    /// Enabled only when a cyroRel.WF URL is configured; a missing UrlsConfig section also yields
    /// false.
    /// </summary>
    public Task<bool> IsEnabled(CancellationToken cancellationToken = default)
    {
        return Task.FromResult(configService.UrlsConfig?.cyroRelWF != null);
    }

    /// <summary>
    /// Result order is the user's pending tasks first, then workflows startable without parameters,
    /// then those that need parameters, fetched without an item. Each helper logs and returns an
    /// empty list when its API call fails, so one failing call shortens the list instead of failing
    /// the whole request.
    /// </summary>
    public async Task<IEnumerable<WorkflowDTO>> GetAvailableWorkflows(string lang, CancellationToken cancellationToken = default)
    {
        var userWorkflows = await getUserWorkflows(lang, user, null, cancellationToken);
        var workflowsInit = await getAvailableWorkflows(lang, false, null, cancellationToken);
        var workflows = userWorkflows.Concat(workflowsInit);
        var workflowsStart = await getAvailableWorkflows(lang, true, null, cancellationToken);
        return workflows.Concat(workflowsStart);
    }

    /// <summary>
    /// For an item, workflows that take parameters come first with the item URI built into their
    /// start links, followed by the parameterless ones whose links keep the {ITEMURI} placeholder.
    /// </summary>
    public async Task<IEnumerable<WorkflowDTO>> GetNewWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default)
    {
        var workflows = await getAvailableWorkflows(lang, true, itemUri, cancellationToken);
        var workflowsInit = await getAvailableWorkflows(lang, false, null, cancellationToken);
        return workflows.Concat(workflowsInit);
    }

    /// <summary>
    /// There is no try/catch here, so WF API errors reach the caller rather than being reported as
    /// false.
    /// </summary>
    public async Task<bool> HasPendingWorkflow(string itemUri, CancellationToken cancellationToken = default)
    {
        var res = await wfApiClients.Workflow.HasAnyPendingWorkflowsWithConfigAsync(itemUri: itemUri, configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, impersonationUid: getUserId(user), cancellationToken: cancellationToken);
        return res;
    }

    /// <summary>
    /// Delegates to the helper, which returns an empty list when the API call fails.
    /// </summary>
    public async Task<IEnumerable<WorkflowInfoDTO>> GetPendingWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default)
    {
        var wfs = await getPendingWorkflows(lang, itemUri, cancellationToken);
        return wfs;
    }

    /// <summary>
    /// Maps startable workflow variants to start-mode DTOs; requiresParameters is passed to the API
    /// and also decides whether each DTO is typed Specific or Common.
    /// </summary>
    private async Task<IEnumerable<WorkflowDTO>> getAvailableWorkflows(string lang, bool requiresParameters, string? itemUri = null, CancellationToken cancellationToken = default)
    {
        try
        {
            var workflowsAvailable = await wfApiClients.Workflow.GetAvailableWorkflowsWithConfigAsync(lang, requiresParameters, itemUri, configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, impersonationUid: getUserId(user), cancellationToken: cancellationToken);
            if (workflowsAvailable.Count == 0)
                return [];
            // StartLink gets a literal {ITEMURI} placeholder unless an item URI is given and the
            // workflow requires parameters; only then is the encoded URI joined in through
            // buildStartLink. Example: with requiresParameters false and any itemUri, the link
            // ends in "&ItemUris={ITEMURI}". The Select is returned unevaluated, so this mapping
            // runs when the caller enumerates it, outside the try block.
            return workflowsAvailable.Select(wf => new WorkflowDTO(Provider)
            {
                Icon = wf.Icon,
                Id = wf.VariantName,
                Name = wf.Caption,
                Description = wf.Description,
                Mode = WorkflowDTO.WorkflowMode.Start,
                Type = requiresParameters ? WorkflowDTO.WorkflowType.Specific : WorkflowDTO.WorkflowType.Common,
                StartLinkMode = WorkflowDTO.WorkflowStartLinkMode.Range,
                StartLink = string.IsNullOrEmpty(itemUri) || !requiresParameters ? wf.StartLink.ToString() + "&ItemUris={ITEMURI}"
                    : buildStartLink(wf.StartLink.ToString(), itemUri)
            });
        }
        catch (Exception ex)
        {
            // Any exception from the API call is logged and turned into an empty list.
            logger.LogError(LoggingEvents.Workflow, ex, "{method} error", nameof(getAvailableWorkflows));
            return [];
        }
    }
    /// <summary>
    /// The URI is URL-encoded and joined with '&amp;', which assumes the start link already carries
    /// a query string. Example: "a b/c" is appended as "&amp;ItemUris=a+b%2fc".
    /// </summary>
    private string buildStartLink(string startLink, string itemUri) => startLink + "&ItemUris=" + HttpUtility.UrlEncode(itemUri);

    /// <summary>
    /// Lists workflows pending on the item, keeping only id, progress and variant name. The list is
    /// created before the try, so on failure the exception is logged and an empty list is returned.
    /// </summary>
    private async Task<IEnumerable<WorkflowInfoDTO>> getPendingWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default)
    {
        var result = new List<WorkflowInfoDTO>();
        try
        {
            var pendingWorkflows = await wfApiClients.Workflow.GetPendingWorkflowsWithConfigAsync(lang, itemUri: itemUri, configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, impersonationUid: getUserId(user), cancellationToken: cancellationToken);

            if (pendingWorkflows.Count > 0)
            {
                result.AddRange(pendingWorkflows.Select(wf => new WorkflowInfoDTO(Provider)
                {
                    Id = wf.Id,
                    Progress = wf.Progress,
                    Name = wf.VariantName
                }));
            }
        }
        catch (Exception ex)
        {
            logger.LogError(LoggingEvents.Workflow, ex, "{method} error", nameof(getPendingWorkflows));
        }

        return result;
    }

    /// <summary>
    /// Returns the current user's pending tasks as task-mode DTOs. The user's id is passed both as
    /// the positional argument after lang and as impersonation id; every caller in this file passes
    /// a null itemUri.
    /// </summary>
    private async Task<IEnumerable<WorkflowDTO>> getUserWorkflows(string lang, ClaimsPrincipal user, string? itemUri = null, CancellationToken cancellationToken = default)
    {
        var result = new List<WorkflowDTO>();

        try
        {
            var pendingWorkflows = await wfApiClients.Workflow.GetPendingWorkflowsWithConfigAsync(lang, getUserId(user), itemUri, configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, impersonationUid: getUserId(user), cancellationToken: cancellationToken);

            if (pendingWorkflows.Count > 0)
            {
                // Type is Specific when the workflow has at least one item URI, and ItemUri keeps
                // only the first. CurrentTask is the first current step's caption, while
                // HasUserActions is true if any current step has actions. Times are converted to
                // local time, and the description gets the local creation time appended in
                // parentheses.
                result.AddRange(pendingWorkflows.Select(wf => new WorkflowDTO(Provider)
                {
                    Id = wf.Id,
                    Icon = wf.Icon,
                    Name = wf.Caption,
                    Created = wf.CreateTime.ToLocalTime(),
                    Deadline = wf.Deadline?.ToLocalTime(),
                    Description = $"{wf.Description} ({wf.CreateTime.ToLocalTime()})",
                    Mode = WorkflowDTO.WorkflowMode.Task,
                    Type = (wf.ItemUris?.Any() ?? false) ? WorkflowDTO.WorkflowType.Specific : WorkflowDTO.WorkflowType.Common,
                    ItemUri = wf.ItemUris?.FirstOrDefault(),
                    CurrentTask = wf.CurrentSteps?.FirstOrDefault()?.Caption,
                    HasUserActions = wf.CurrentSteps?.Any(s => s.HasUserActions) ?? false
                }));
            }
        }
        catch (Exception ex)
        {
            logger.LogError(LoggingEvents.Workflow, ex, "{method} error", nameof(getUserWorkflows));
        }

        return result;
    }

    /// <summary>
    /// Holds the localized strings for one workflow so du can look up captions; it is passed by
    /// ref, and only the dictionary reference inside it is read.
    /// </summary>
    private struct DisplayUtils
    {
        public Dictionary<string, WorkflowString> strings;
    }

    /// <summary>
    /// Builds the summary for one workflow. The workflow and its strings are fetched without a
    /// try/catch, so those failures propagate, while a failed actions call only leaves Actions null
    /// and a context data failure only stops its own attributes. Attributes are appended in a fixed
    /// order: description, creation time, participant count, then optional deadline, originator,
    /// progress, context entries, per-status face piles and current step details.
    /// </summary>
    public async Task<WorkflowInfoDTO> GetWorkflowInfo(string lang, string workflowId, CancellationToken cancellationToken = default)
    {
        var wf = await wfApiClients.Workflow.GetPendingWorkflowWithConfigAsync(workflowId, lang, configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, impersonationUid: getUserId(user), cancellationToken: cancellationToken);
        var strings = await wfApiClients.Workflow.GetWorkflowStringsWithConfigAsync(workflowId, lang, configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, impersonationUid: getUserId(user), cancellationToken: cancellationToken);
        var displayUtils = new DisplayUtils { strings = strings };


        // A missing participant list counts as 0.
        var participantCount = wf.ParticipantsRef?.Count() ?? 0;

        var attributes = new List<SummaryAttributeDTO>()
        {
            new SummaryAttributeDTO(du("Description", ref displayUtils), wf.Description) { Name = "description" , Format = "Text_Text"},
            new SummaryAttributeDTO(du("CreateTime", ref displayUtils), new SummaryAttributeValueDatetimeDTO(wf.CreateTime.ToLocalTime())) { Name = "createtime", Format = "Date_Date" },
            new SummaryAttributeDTO(du("ParticipantCount", ref displayUtils), participantCount){ Name = "participantCount", Format = "Number_IntegerNumber"}
        };

        if (wf.Deadline.HasValue)
            attributes.Add(new SummaryAttributeDTO(du("Deadline", ref displayUtils), new SummaryAttributeValueDatetimeDTO(wf.Deadline.Value.ToLocalTime())) { Name = "deadline", Format = "Date_Date" });

        // The originator becomes a user value, a group display name or "N/A", as decided by
        // getPrincipal.
        if (wf.OriginatorRef != null)
            attributes.Add(new SummaryAttributeDTO(du("Originator", ref displayUtils), await getPrincipal(wf.OriginatorRef, cancellationToken)) { Name = "originator", Format = "Text_Text" });

        // Progress is added only when there is at least one progress detail, copied into a list of
        // objects.
        if (wf.ProgressDetails != null && wf.ProgressDetails.Any())
            attributes.Add(new SummaryAttributeDTO(du("Progress", ref displayUtils), new SummaryAttributeValueProgress { Progress = wf.ProgressDetails.ToList<object>() }));

        List<WorkflowAction>? actions = null;

        // Actions are optional: on failure they stay null and the rest of the summary is still
        // returned.
        try
        {
            actions = await wfApiClients.Workflow.GetWorkflowActionsWithConfigAsync(workflowId, getUserId(user), configuration: (cyroRel.WF.API.Client.Configuration c) => { c.Timeout = 10000; }, impersonationUid: getUserId(user), cancellationToken: cancellationToken);
        }
        catch (Exception ex)
        {
            logger.LogError(LoggingEvents.Workflow, ex, "While retrieving actions for WorkflowId {wf_id}", workflowId);
        }

        if (wf.ContextData != null)
        {
            try
            {
                // The replacements swap the .NET Core library name for mscorlib and the short
                // WorkflowPrincipalRef type name for this process's full assembly-qualified name,
                // so $type values name the local types. With TypeNameHandling.None the $type
                // entries stay plain properties that toContextValue reads itself.
                var contextData = wf.ContextData
                    .Replace("System.Private.CoreLib", "mscorlib", StringComparison.OrdinalIgnoreCase)
                    .Replace("cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef, cyroRel.WF.Abstractions", typeof(WorkflowPrincipalRef).AssemblyQualifiedName, StringComparison.OrdinalIgnoreCase);
                var contextDataParsed = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(contextData, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
                if (contextDataParsed != null)
                {
                    // Each top-level key becomes a text attribute labeled by its localized
                    // caption. An exception part way through keeps the attributes already added
                    // and drops the rest.
                    foreach (var data in contextDataParsed)
                    {
                        attributes.Add(new SummaryAttributeDTO(du(data.Key, ref displayUtils), await parseContextData(user, workflowId, toContextValue(data.Value))) { Name = data.Key, Format = "Text_Text" });
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(LoggingEvents.Workflow, ex, "While parsing WorkflowId {wf_id} ContextData", workflowId);
            }
        }

        var facePilesRecords = new List<FacePilePrincipal>();
        if (wf.Steps != null)
        {
            // One face pile per distinct step status. Example: steps with statuses Done, Done,
            // Open give a Done pile with Total 2 and an Open pile with Total 1; Refs holds at most
            // the first five assignees while Total keeps the full count.
            var statuses = wf.Steps.Select(a => a.Status).Distinct();
            foreach (var response in statuses)
            {
                var statusName = response.ToString();
                var stepsRef = wf.Steps.Where(a => a.Status == response);
                var stepsRefCount = stepsRef.Count();
                facePilesRecords.Add(new FacePilePrincipal { Caption = du(statusName, ref displayUtils), Total = stepsRefCount, Refs = stepsRef.Select(p => p.Assignee).Take(5) });
            }
            // Piles with no resolvable principal are dropped, and the rest are added as attributes
            // labeled by their caption, without Name or Format.
            var facePiles = await convertFacePiles(user, workflowId, facePilesRecords);
            foreach (var (key, value) in facePiles)
            {
                attributes.Add(new SummaryAttributeDTO(key, value));
            }
        }

        // Current step details are shown only when exactly one step is current; with none, several
        // or a null list, nothing is added.
        if (wf.CurrentSteps?.Count() == 1)
        {
            var caption = wf.CurrentSteps.First().Caption;
            var description = wf.CurrentSteps.First().Description;
            var assignee = wf.CurrentSteps.First().Assignee;

            if (!string.IsNullOrEmpty(caption))
                attributes.Add(new SummaryAttributeDTO(du("CurrentTask", ref displayUtils), caption) { Name = "currentTask", Format = "Text_Text" });

            if (!string.IsNullOrEmpty(description))
                attributes.Add(new SummaryAttributeDTO(du("CurrentTaskDescription", ref displayUtils), description) { Name = "currentTask", Format = "Text_Text" });
            if (assignee != null)
                attributes.Add(new SummaryAttributeDTO(du("CurrentTaskAssignee", ref displayUtils), await getPrincipal(assignee, cancellationToken)) { Name = "taskassignee", Format = "Text_Text" });

        }

        // The status goes through du, so it is localized when the strings have an entry for it.
        return new WorkflowInfoDTO(Provider)
        {
            Id = workflowId,
            Status = du(wf.Status, ref displayUtils),
            Name = wf.Caption,
            Progress = wf.Progress,
            Attributes = attributes,
            Actions = actions
        };
    }

    /// <summary>
    /// Turns a parsed context value into something parseContextData can format. Plain values give
    /// their CLR value, such as a DateTime when Json.NET parsed a date. An object whose $type names
    /// WorkflowPrincipalRef becomes a list when it carries a $values array, or a single ref after
    /// $type is removed. Any other token is returned unchanged.
    /// </summary>
    private static object? toContextValue(JToken? token)
    {
        if (token is JValue value)
            return value.Value;
        if (token is JObject obj && obj["$type"] is JValue typeToken && typeToken.Value is string typeName
            && typeName.Contains(nameof(WorkflowPrincipalRef), StringComparison.Ordinal))
        {
            if (obj["$values"] is JArray values)
                return values.ToObject<List<WorkflowPrincipalRef>>();
            obj.Remove("$type");
            return obj.ToObject<WorkflowPrincipalRef>();
        }
        return token;
    }

    /// <summary>
    /// DateTimes become local time in the current culture. A single principal ref or a list of them
    /// becomes a face pile, the list showing at most five with Total set to its full length.
    /// Anything else is rendered with ToString and null stays null. A face pile comes back null
    /// when no principal resolves.
    /// </summary>
    private async Task<object?> parseContextData(ClaimsPrincipal user, string workflowId, object contextValue)
    {
        if (contextValue is DateTime dv)
        {
            return dv.ToLocalTime().ToString(CultureInfo.CurrentCulture);
        }
        else if (contextValue is WorkflowPrincipalRef wf)
        {
            return await convertFacePile(new FacePilePrincipal { Refs = [wf] });
        }
        else if (contextValue is IEnumerable<WorkflowPrincipalRef> ownerWf)
        {
            return await convertFacePile(new FacePilePrincipal { Total = ownerWf.Count(), Refs = ownerWf.Take(5) });
        }

        return contextValue?.ToString();
    }

    /// <summary>
    /// Keyed by caption, so each pile's caption becomes its attribute label; records whose
    /// conversion gives null are left out.
    /// </summary>
    private async Task<Dictionary<string, SummaryAttributeValueFacePile>> convertFacePiles(ClaimsPrincipal user, string workflowId, List<FacePilePrincipal> facePilesRecords)
    {
        var result = new Dictionary<string, SummaryAttributeValueFacePile>();

        foreach (var facePileRecord in facePilesRecords)
        {
            if (await convertFacePile(facePileRecord) is SummaryAttributeValueFacePile facePile)
                result.Add(facePileRecord.Caption, facePile);
        }

        return result;
    }

    /// <summary>
    /// Caption labels the pile, Total is the full count and Refs holds the principals to display.
    /// </summary>
    private sealed class FacePilePrincipal
    {
        public string Caption { get; set; }
        public int Total { get; set; }
        public IEnumerable<WorkflowPrincipalRef> Refs { get; set; }
    }

    /// <summary>
    /// Resolves users and groups in two batch calls, then walks Refs in order so the pile keeps the
    /// step order. Null refs and refs the service doesn't return are skipped; if none resolve, null
    /// is returned. UIDs are parsed with Convert.ToInt32, so a non-numeric UID throws here instead
    /// of being skipped.
    /// </summary>
    private async Task<SummaryAttributeValueFacePile?> convertFacePile(FacePilePrincipal facePileRecord, CancellationToken cancellationToken = default)
    {
        var statusApprovers = new List<ISummaryAttributeValuePrincipal>();
        var userIds = facePileRecord.Refs.Where(r => r != null && r.Type == WorkflowPrincipalType.User).Select(r => Convert.ToInt32(r.UID, CultureInfo.InvariantCulture));
        var users = await principalService.GetPrincipalsSummaryByUserIds(userIds, cancellationToken);
        var groupIds = facePileRecord.Refs.Where(r => r != null && r.Type == WorkflowPrincipalType.Group).Select(r => Convert.ToInt32(r.UID, CultureInfo.InvariantCulture));
        var groups = await principalService.GetGroupsSummaryByGroupIds(groupIds, cancellationToken);

        foreach (var principalRef in facePileRecord.Refs)
        {
            if (principalRef != null)
            {
                if (principalRef.Type == WorkflowPrincipalType.User)
                {
                    // A user ref missing from the batch result is skipped.
                    var p = users.FirstOrDefault(u => u.Id.ToString(CultureInfo.InvariantCulture).Equals(principalRef.UID, StringComparison.OrdinalIgnoreCase));
                    if (p != null)
                        statusApprovers.Add(getPrincipal(p));
                }
                else if (principalRef.Type == WorkflowPrincipalType.Group)
                {
                    // A group ref missing from the batch result is skipped.
                    var p = groups.FirstOrDefault(g => g.Id.ToString(CultureInfo.InvariantCulture).Equals(principalRef.UID, StringComparison.OrdinalIgnoreCase));
                    if (p != null)
                        statusApprovers.Add(getPrincipal(p));
                }
            }
        }

        // Total is copied from the record, so it can exceed the number of principals in Pile.
        if (statusApprovers.Count > 0)
        {
            return new SummaryAttributeValueFacePile
            {
                Total = facePileRecord.Total,
                Pile = statusApprovers
            };
        }

        return null;
    }

    /// <summary>
    /// Resolves one principal for a text attribute: users become a full user value with email and
    /// description, and any other type is looked up as a group, yielding just its display name. A
    /// null ref, a non-numeric UID or a principal not found all give the string "N/A".
    /// </summary>
    private async Task<object?> getPrincipal(WorkflowPrincipalRef? principalRef, CancellationToken cancellationToken = default)
    {
        if (principalRef == null)
            return "N/A";

        if (!int.TryParse(principalRef.UID, out var id))
        {
            logger.LogError(LoggingEvents.General, "Cannot convert WorkflowPrincipal.UID {wf_uid} to a number", principalRef.UID);
            return "N/A";
        }

        if (principalRef.Type == WorkflowPrincipalType.User)
        {
            var user = await principalService.GetPrincipalByUserId(id, cancellationToken);

            if (user == null)
            {
                logger.LogError("Cannot retrieve userId {wf_userId}", id);
                return "N/A";
            }

            return new SummaryAttributeValueUser { DisplayName = user.DisplayName, Description = user.Description, Email = user.Email, Id = user.Id.ToString(CultureInfo.InvariantCulture) };
        }

        var group = await principalService.GetPrincipalByGroupId(id, cancellationToken);

        if (group == null)
        {
            logger.LogError("Cannot retrieve groupId {wf_groupId}", id);
            return "N/A";
        }

        return group.DisplayName;
    }

    /// <summary>
    /// Maps a batch summary to a user or group value carrying only display name and id; any other
    /// principal type gives null.
    /// </summary>
    private ISummaryAttributeValuePrincipal getPrincipal(IPrincipalDTO principal)
    {
        if (principal.Type == PrincipalType.User)
        {
            return new SummaryAttributeValueUser { DisplayName = principal.DisplayName, Id = principal.Id.ToString(CultureInfo.InvariantCulture) };
        }
        else if (principal.Type == PrincipalType.Group)
        {
            return new SummaryAttributeValueGroup { DisplayName = principal.DisplayName, Id = principal.Id.ToString(CultureInfo.InvariantCulture) };
        }
        return null;
    }

    /// <summary>
    /// The current user's id as an invariant string; every Workflow API call above passes it as
    /// impersonationUid.
    /// </summary>
    private string getUserId(ClaimsPrincipal user) => jwtService.GetUserId(user).ToString(CultureInfo.InvariantCulture);
}
