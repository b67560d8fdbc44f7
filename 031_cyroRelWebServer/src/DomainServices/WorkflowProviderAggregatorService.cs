/*
 * Sends workflow queries to a set of workflow providers and either picks one provider's answer or
 * merges the answers from all of them. The provider set is read again on every access through the
 * workflowProviders property. It comes from the factory when one was injected, and otherwise from
 * the collection passed to the constructor. Every query method except GetEnabledProviders lets
 * ApiException pass through unchanged, while any other exception from a provider is logged and
 * that provider is skipped. Lists from different providers are joined, and the two workflow lists
 * are sorted by name.
 */
using Serilog;
using cyroRel.Web.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;

namespace cyroRel.Web.Server.DomainServices
{
    /// <summary>
    /// Aggregator service that delegates workflow operations to available IWorkflowProvider instances.
    /// Can use either a factory (multi-provider) or a single injected provider.
    /// </summary>
    public class WorkflowProviderAggregatorService : IWorkflowProviderAggregatorService
    {
        /// <summary>
        /// When this is non-null it takes precedence, and spProvider is ignored.
        /// </summary>
        private readonly IWorkflowProviderFactory workflowProviderFactory;
        private readonly IEnumerable<IWorkflowProvider> spProvider;
        private static readonly ILogger logger = Log.ForContext<WorkflowProviderAggregatorService>();

        /// <summary>
        /// With a factory, each read calls GetAvailableProviders again, so the null check, Any()
        /// and the foreach in one method each ask the factory separately.
        /// </summary>
        private IEnumerable<IWorkflowProvider> workflowProviders
        {
            get
            {
                // Without a factory the constructor's collection is returned as given, and that
                // collection may be null, which every caller checks for.
                if (workflowProviderFactory == null)
                {
                    return spProvider;
                }
                return workflowProviderFactory.GetAvailableProviders();
            }
        }

        /// <summary>
        /// Initializes a new instance of the WorkflowProviderAggregatorService
        /// </summary>
        /// <param name="workflowProviders">Collection of available workflow providers</param>
        /// <param name="workflowProviderFactory">Factory for creating workflow providers</param>
        public WorkflowProviderAggregatorService(IEnumerable<IWorkflowProvider> workflowProviders, IWorkflowProviderFactory workflowProviderFactory = null)
        {
            // The collection reference is stored without copying, and the factory parameter
            // defaults to null.
            spProvider = workflowProviders;
            this.workflowProviderFactory = workflowProviderFactory;
        }

        /// <inheritdoc />
        public async Task<bool> IsEnabled(string provider = null, CancellationToken cancellationToken = default)
        {
            if (workflowProviders == null || !workflowProviders.Any())
            {
                return false;
            }

            foreach (var workflowProvider in workflowProviders)
            {
                try
                {
                    // A null or empty provider name matches the first provider in enumeration
                    // order. Otherwise the name comparison ignores case, so "Sp" matches "SP".
                    if (string.IsNullOrEmpty(provider) || provider.Equals(workflowProvider.Provider, StringComparison.OrdinalIgnoreCase))
                    {
                        // The first matching provider decides the result, even when it returns
                        // false, and later providers with the same name are not asked.
                        return await workflowProvider.IsEnabled(cancellationToken);
                    }
                }
                catch (ApiException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // After a logged failure the loop moves on, so a later matching provider can
                    // still answer. If none answers, the method returns false.
                    logger.LogError(LoggingEvents.WorkflowProvider, ex, nameof(IsEnabled));
                }
            }
            return false;
        }

        /// <inheritdoc />
        public async Task<WorkflowInfoDTO> GetWorkflowInfo(string provider, string lang, string workflowId, CancellationToken cancellationToken = default)
        {
            try
            {
                // When no provider matches, or the property returns null, the null-conditional
                // chain falls through to a completed task holding null. A null provider argument
                // throws inside the lambda; the general catch logs that exception and the method
                // returns null.
                return await (workflowProviders
                    ?.FirstOrDefault(w => provider.Equals(w.Provider, StringComparison.OrdinalIgnoreCase))
                    ?.GetWorkflowInfo(lang, workflowId, cancellationToken)
                    ?? Task.FromResult<WorkflowInfoDTO>(null));
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logger.LogError(LoggingEvents.WorkflowProvider, ex, nameof(GetWorkflowInfo));
            }
            return null;
        }

        /// <inheritdoc />
        public async Task<bool> HasPendingWorkflow(string itemUri, CancellationToken cancellationToken = default)
        {
            if (workflowProviders == null || !workflowProviders.Any())
            {
                return false;
            }

            foreach (var workflowProvider in workflowProviders)
            {
                try
                {
                    // Providers are asked in order, and the loop stops at the first one that
                    // reports a pending workflow.
                    var result = await workflowProvider.HasPendingWorkflow(itemUri, cancellationToken);
                    if (result)
                    {
                        return true;
                    }
                }
                catch (ApiException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // A provider that fails is treated as having nothing pending.
                    logger.LogError(LoggingEvents.WorkflowProvider, ex, nameof(HasPendingWorkflow));
                }
            }
            return false;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<WorkflowInfoDTO>> GetPendingWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default)
        {
            if (workflowProviders == null || !workflowProviders.Any())
            {
                return Array.Empty<WorkflowInfoDTO>();
            }

            var result = new List<WorkflowInfoDTO>();
            foreach (var workflowProvider in workflowProviders)
            {
                try
                {
                    var workflows = await workflowProvider.GetPendingWorkflows(lang, itemUri, cancellationToken);
                    // A provider that returns null adds nothing and is not treated as an error.
                    if (null != workflows)
                        result.AddRange(workflows);
                }
                catch (ApiException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    logger.LogError(LoggingEvents.WorkflowProvider, ex, nameof(GetPendingWorkflows));
                }
            }
            // Results keep provider order and are not de-duplicated, so the same workflow reported
            // by two providers appears twice.
            return result;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<WorkflowDTO>> GetAvailableWorkflows(string lang, CancellationToken cancellationToken = default)
        {
            if (workflowProviders == null || !workflowProviders.Any())
            {
                return Array.Empty<WorkflowDTO>();
            }

            var result = new List<WorkflowDTO>();
            foreach (var workflowProvider in workflowProviders)
            {
                try
                {
                    var workflows = await workflowProvider.GetAvailableWorkflows(lang, cancellationToken);
                    if (null != workflows)
                        result.AddRange(workflows);
                }
                catch (ApiException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    logger.LogError(LoggingEvents.WorkflowProvider, ex, nameof(GetAvailableWorkflows));
                }
            }
            // OrderBy is lazy and runs when the caller enumerates the result. It is a stable sort,
            // so equal names keep their provider order. For example, "beta" and "Alpha" come out
            // as "Alpha" then "beta".
            return result.OrderBy(wf => wf.Name, StringComparer.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public async Task<IEnumerable<WorkflowDTO>> GetNewWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default)
        {
            if (workflowProviders == null || !workflowProviders.Any())
            {
                return Array.Empty<WorkflowDTO>();
            }

            var result = new List<WorkflowDTO>();
            foreach (var workflowProvider in workflowProviders)
            {
                try
                {
                    var workflows = await workflowProvider.GetNewWorkflows(lang, itemUri, cancellationToken);
                    if (null != workflows)
                        result.AddRange(workflows);
                }
                catch (ApiException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    logger.LogError(LoggingEvents.WorkflowProvider, ex, nameof(GetNewWorkflows));
                }
            }
            // Sorting works the same way as in GetAvailableWorkflows: lazily, ignoring case, and
            // stable for equal names.
            return result.OrderBy(wf => wf.Name, StringComparer.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public async Task<IEnumerable<WorkflowProviderDTO>> GetEnabledProviders(CancellationToken cancellationToken = default)
        {
            // Each provider is asked individually, so only those reporting enabled are listed.
            if (workflowProviders == null || !workflowProviders.Any())
            {
                return Array.Empty<WorkflowProviderDTO>();
            }

            var result = new List<WorkflowProviderDTO>();
            foreach (var workflowProvider in workflowProviders)
            {
                // There is no try/catch around this call, so any exception from a provider's
                // IsEnabled stops the loop and reaches the caller.
                if (await workflowProvider.IsEnabled(cancellationToken))
                {
                    result.Add(new WorkflowProviderDTO(workflowProvider.Provider)
                    {
                        Caption = workflowProvider.Caption,
                        Icon = workflowProvider.Icon
                    });
                }
            }

            // ToArray returns a fixed snapshot, which stays the same even if the providers change
            // later.
            return result.ToArray();
        }
    }
}
