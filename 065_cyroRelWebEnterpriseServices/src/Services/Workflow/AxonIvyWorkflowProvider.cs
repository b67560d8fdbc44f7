/*
 * Adapts an Axon Ivy workflow backend, reached through provider.U, to IWorkflowProvider by reading
 * the user's tasks and startable workflows and mapping them to WorkflowInfoDTO and WorkflowDTO
 * objects. Links and filters come from per-user settings looked up for userResolver.User.
 * GetAvailableWorkflows combines three groups in order: a fixed portal entry, new workflows
 * filtered by the start criteria setting, and pending task summaries. Starting a workflow for an
 * item first checks the document or folder StartWorkflow right. Failures are handled differently
 * by method: some log and return false or an empty list, while others throw.
 */
#nullable enable

using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using IWorkflowProvider = cyroRel.Web.Domain.Services.IWorkflowProvider;

using ivyAPI = cyroRel.API;
using System.Globalization;
using UnifyAPI = Nornenia.Unify.Common;

using UnifyURI = Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using System.Collections.Concurrent;
using cyroRel.Web.Domain;
using System.Security.Claims;

namespace cyroRel.Web.EnterpriseServices.Services.Workflow
{
    public class AxonIvyWorkflowProvider : IWorkflowProvider
    {
        /// <summary>
        /// Provides the workflow calls through U and the per-user settings used for portal, start
        /// criteria and task links.
        /// </summary>
        private readonly IProvider provider;
        private readonly IUserResolverService userResolver;
        private static readonly Serilog.ILogger logger = Serilog.Log.ForContext<AxonIvyWorkflowProvider>();

        public AxonIvyWorkflowProvider(IProvider provider, IUserResolverService userResolver)
        {
            this.provider = provider;
            this.userResolver = userResolver;
        }

        /// <summary>
        /// This value is passed into every DTO built here, so callers can tell which provider
        /// produced an entry.
        /// </summary>
        public string Provider => "AxonIvy";
        public string? Caption => "Axon Ivy";
        public string? Icon => null;

        public async Task<bool> IsEnabled(CancellationToken cancellationToken = default)
        {
            var result = await provider.U.Workflow_VisibleForUserAsync();
            // Only the enum's default value counts as failure here: it is logged and reported as
            // disabled, and every other result returns result.Result.
            if (result.OperationResult == default(HierarchyProviderOperationResult))
            {
                logger.LogError(LoggingEvents.INTERNAL_ERROR, result.Exception, $"While {nameof(provider.U.Workflow_VisibleForUserAsync)}");
                return false;
            }

            return result.Result;
        }

        public async Task<WorkflowInfoDTO?> GetWorkflowInfo(string lang, string workflowId, CancellationToken cancellationToken = default)
        {
            var resultTable = await provider.U.Workflow_GetUserTasksAsync();

            // Unlike the listing methods, a failed lookup here throws the exception carried by the
            // result instead of returning nothing.
            if (resultTable.OperationResult is not HierarchyProviderOperationResult.Success)
            {
                logger.LogError(LoggingEvents.CONNECTOR_ERROR_AXONIVY, resultTable.Exception, "Cannot retrieve any UserTasks from AxonIvy");
                throw resultTable.Exception!;
            }

            // Task ids are compared as invariant strings, ignoring case, and the first match wins.
            // For example, workflowId "42" matches a task whose Id is 42.
            var ivyWorkflowInfo = resultTable.Result.FirstOrDefault(t => t.Id.ToString(CultureInfo.InvariantCulture).Equals(workflowId, StringComparison.OrdinalIgnoreCase));
            if (ivyWorkflowInfo == null)
            {
                // A missing task ends in an ArgumentException, so callers get no null result for
                // an unknown id even though the return type allows one.
                logger.LogError(LoggingEvents.CONNECTOR_ERROR_AXONIVY, resultTable.Exception, "Cannot find {workflowId} from AxonIvy", workflowId);
                throw new ArgumentException($"Cannot find workflowId {workflowId} from AxonIvy");
            }

            // Both timestamps are converted to local time and formatted with the current culture,
            // so the attribute text depends on server settings and not on lang.
            return new WorkflowInfoDTO(Provider)
            {
                Id = workflowId,
                Name = ivyWorkflowInfo.Name,
                Status = ivyWorkflowInfo.State,
                Attributes =[
                    new SummaryAttributeDTO("Case StartTime", ivyWorkflowInfo.CaseStartTimestamp.ToLocalTime().ToString(CultureInfo.CurrentCulture)),
                    new SummaryAttributeDTO("Expires", ivyWorkflowInfo.ExpiryTimeStamp.ToLocalTime().ToString(CultureInfo.CurrentCulture)),
                    new SummaryAttributeDTO("Case Priority", ivyWorkflowInfo.CasePriority),
                    new SummaryAttributeDTO("Case State", ivyWorkflowInfo.CaseState),
                    new SummaryAttributeDTO("Case Name", ivyWorkflowInfo.CaseName),
                    new SummaryAttributeDTO("Case Description", ivyWorkflowInfo.CaseDescription)
                ]
            };
        }

        public async Task<IEnumerable<WorkflowInfoDTO>> GetPendingWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default)
        {
            // pending workflows are only supported without itemUri
            if (!string.IsNullOrWhiteSpace(itemUri))
                return [];

            var resultTable = await provider.U.Workflow_GetUserTasksAsync();
            // A failed query returns an empty list without logging, so a failure looks the same as
            // having no tasks.
            if (resultTable.OperationResult is HierarchyProviderOperationResult.Success)
            {
                return resultTable.Result.Select(task =>
                           new WorkflowInfoDTO(Provider)
                           {
                               Id = task.Id.ToString(CultureInfo.InvariantCulture),
                               Name = task.Name,
                               Status = task.State,
                               Attributes = [
                                new SummaryAttributeDTO("Prio", task.Priority),
                                new SummaryAttributeDTO("Activator", task.ActivatorName),
                               ]
                           }).ToList();
            }

            return [];
        }

        /// <summary>
        /// Each task becomes a Portal-mode entry with a task-view link. Because ToList runs the
        /// Select at once, a missing WFHSServiceUrl setting throws here whenever at least one task
        /// exists.
        /// </summary>
        async Task<IEnumerable<WorkflowDTO>> getPendingWorkflowsSummary(CancellationToken cancellationToken = default)
        {
            var resultTable = await provider.U.Workflow_GetUserTasksAsync();

            if (resultTable.OperationResult is HierarchyProviderOperationResult.Success)
            {
                return resultTable.Result.Select(task =>
                           new WorkflowDTO(Provider)
                           {
                               Id = task.Id.ToString(CultureInfo.InvariantCulture),
                               Name = task.CaseName,
                               Description = $"{task.Name} ({task.CaseStartTimestamp.ToLocalTime()})",
                               Created = task.CaseStartTimestamp.ToLocalTime(),
                               Deadline = task.ExpiryTimeStamp.ToLocalTime(),
                               Mode = WorkflowDTO.WorkflowMode.Portal,
                               StartLink = getTaskViewLink(task.FullRequestPath, task.Id)
                           }).ToList();
            }

            return [];
        }

        /// <summary>
        /// itemUri is not used: the result is true whenever the user has any task at all.
        /// </summary>
        public async Task<bool> HasPendingWorkflow(string itemUri, CancellationToken cancellationToken = default)
        {
            var result = await getPendingWorkflowsSummary(cancellationToken);
            return result.Any();
        }

        public async Task<IEnumerable<WorkflowDTO>> GetAvailableWorkflows(string lang, CancellationToken cancellationToken = default)
        {
            // When the workflow feature is not visible, nothing else runs, so no settings are read
            // and no permission is checked.
            if (!await IsEnabled(cancellationToken))
                return [];

            // open Portal
            IEnumerable<WorkflowDTO> workflows = [
                new WorkflowDTO(Provider)
                {
                    Name = "AxonIvy Portal",
                    Description = "Open the AxonIvy Portal",
                    Id = "portal",
                    Mode = WorkflowDTO.WorkflowMode.Pop,
                    StartLink = provider.GetUserSetting(userResolver.User, SettingsName._AxonIvyPortalUrl),
                }
            ];

            // workflows
            workflows = workflows.Concat(await GetNewWorkflows(lang, null!, cancellationToken));

            // Pending
            var pending = await getPendingWorkflowsSummary(cancellationToken);
            return workflows.Concat(pending);
        }

        public async Task<IEnumerable<WorkflowDTO>> GetNewWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default)
        {
            // The ItemURI is parsed only when an item is given; it is needed for the permission
            // check.
            var ivyItemUri = itemUri == null ? null : new UnifyURI.ItemURI(itemUri);
            // The start criteria setting is split on commas into substrings that are matched
            // against each workflow's request path.
            var matches = provider.GetUserSetting(userResolver.User, SettingsName._AxonIvyStartCriteria).ExtractFromCommaSeparated();
            // The permission is checked only for item-bound starts. A denial becomes a 403
            // ApiException that carries a warning message key.
            var isForbidden = itemUri != null && !isStartWorkflowAllowed(userResolver.User, ivyItemUri!);

            if (isForbidden)
                throw new ApiException("Forbidden: StartWorkflow", LoggingEvents.ITEM_ACTIONS, 403, new WarningMessageDTO("$itemActions:wf_start.forbidden"));

            // A failed workflow query becomes a 500 ApiException that wraps the result's
            // exception.
            var resultTable = await provider.U.Workflow_GetUserWorkflowsAsync();
            if (resultTable.OperationResult is not HierarchyProviderOperationResult.Success)
                throw new ApiException(resultTable.Exception, LoggingEvents.ITEM_ACTIONS, 500, null);

            // The query is returned unmaterialized, so the cancellation check, the filter and
            // GetWorkflowStartURL run only when the caller enumerates. Ids get a "new-" prefix to
            // keep them apart from task ids.
            return resultTable.Result.
                Where(workflow =>
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // When itemUri is given and forbidden, an exception has already been thrown.
                    // Without start criteria every workflow passes; otherwise only matching ones.
                    return matches == null || matches.Count == 0 || isStringMatching(matches, workflow.FullRequestPath);
                }).
                Select(workflow =>
                            new WorkflowDTO(Provider)
                            {
                                Id = "new-" + workflow.Id.ToString(CultureInfo.InvariantCulture),
                                Name = string.IsNullOrWhiteSpace(workflow.Name) ? workflow.DisplayName : workflow.Name,
                                Description = workflow.Description,
                                Mode = WorkflowDTO.WorkflowMode.Pop,
                                StartLink = workflow.GetWorkflowStartURL(provider.U, itemUri == null ? null : new List<string> { itemUri })
                            });
        }

        /// <summary>
        /// This is a case-insensitive substring test against any criterion. For example, the
        /// criterion "approval" matches the path "/proc/ApprovalStart.ivp". An empty list or an
        /// empty path gives false.
        /// </summary>
        bool isStringMatching(List<string>? matches, string str)
        {
            if (matches?.Count == 0 || string.IsNullOrEmpty(str))
                return false;
            return matches!.Exists(m => str.IndexOf(m, StringComparison.InvariantCultureIgnoreCase) > -1);
        }

        bool isStartWorkflowAllowed(ClaimsPrincipal user, UnifyURI.ItemURI itemUri)
        {
            // HasEid selects document rights; otherwise the item is checked against folder rights.
            var result = itemUri.HasEid
                ? provider.U.Security_IsAllowed(itemUri.ShortItemUrl!, Nornenia.Security.DocumentRights.StartWorkflow)
                : provider.U.Security_IsAllowed(itemUri.ShortItemUrl!, Nornenia.Security.FolderRights.StartWorkflow);

            // A denial is logged as a warning with the user and item before false is returned.
            if (!result)
                logger.LogWarning($"The User '{user}' is not allowed to StartWorkflow with '{itemUri}'");

            return result;
        }

        string getTaskViewLink(string requestPath, long taskId)
        {
            var serviceUri = provider.GetUserSetting(userResolver.User, SettingsName.WFHSServiceUrl);
            // Without this setting no link can be built, so the error is raised here instead of
            // producing a broken URL.
            if (string.IsNullOrWhiteSpace(serviceUri))
                throw new ArgumentNullException(nameof(SettingsName.WFHSServiceUrl), $"AdminSetting {nameof(SettingsName.WFHSServiceUrl)} is missing!");

            const string search = "/ivy/ws/";
            const string rePlace = "/ivy/pro/";

            serviceUri = serviceUri.Replace(search, rePlace, StringComparison.OrdinalIgnoreCase);
            // Everything after the "/ivy/pro/" marker is dropped, because requestPath supplies the
            // rest of the path.
            serviceUri = serviceUri.Substring(0, serviceUri.IndexOf(rePlace, StringComparison.OrdinalIgnoreCase) + rePlace.Length);
            serviceUri = serviceUri.EndsWith('/') ? serviceUri.Substring(0, serviceUri.Length - 1) : serviceUri;
            serviceUri = $"{serviceUri}{requestPath}?taskId={taskId}";
            // Setting Port to -1 makes UriBuilder leave the port out of the result, so any
            // explicit port from the setting does not appear in the link.
            var builder = new UriBuilder(serviceUri) { Port = -1 };

            return builder.ToString();
        }
    }
}
