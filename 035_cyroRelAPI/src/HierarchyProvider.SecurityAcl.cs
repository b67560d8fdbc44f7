using cyroRel.API.GRPC;
using cyroRel.API.Service;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Security;
using AclInfo = Nornenia.Security.AclInfo;

namespace cyroRel.API
{
    /// <summary>
    /// Represents an entry hub to the API provider.
    /// </summary>
    public partial class HierarchyProvider : IHierarchyProvider
    {

        public async Task<HierarchyProviderResult<List<AssignedRights>>> Security_RepositoryGetAssignedRightsAsync(int aclId)
        {
	        // The stopwatch is disposed only after the return value is produced, so the timing
	        // includes both debug log calls as well as the remote call.
	        using (StartStopWatch("Security_RepositoryGetAssignedRightsAsync"))
	        {
		        // A local function rather than a variable, so each caller gets a fresh collection
		        // and the log and transport helpers can build it only when they need it.
		        NameValueCollectionEx Parameters() => new NameValueCollectionEx();
		        _log.MyDebug(Parameters, "", "Security_RepositoryGetAssignedRightsAsync");
		        // The channel is chosen from gRpcActive on every call, so switching the flag
		        // affects the next request without recreating the provider. Both branches pass the
		        // same name string, so timing, log and transport entries for one call can be
		        // matched.
		        TaskResult<List<AssignedRights>> taskResult = gRpcActive ? await GrpcAsync(apiClient => apiClient.RepositoryGetAssignedRights(aclId, State), Parameters, "Security_RepositoryGetAssignedRightsAsync") : await WcfAsync(wcf => wcf.RepositoryGetAssignedRightsAsync(aclId), Parameters, "Security_RepositoryGetAssignedRightsAsync");
		        // Parameters() is called again here, so the result carries its own collection
		        // rather than one shared with the logging or transport calls.
		        HierarchyProviderResult<List<AssignedRights>> result = taskResult.ToHierarchyProviderResult(Parameters());
		        // The result is passed as a lambda so it is only turned into text when debug
		        // logging is enabled.
		        _log.MyDebug(() => result, "", "Security_RepositoryGetAssignedRightsAsync");
		        return result;
	        }
        }

        public async Task<HierarchyProviderResult<List<SecurityRule>>> Security_RepositoryGetElementFormatSecurityRuleAsync(int formatId)
        {
	        using (StartStopWatch("Security_RepositoryGetElementFormatSecurityRuleAsync"))
	        {
		        NameValueCollectionEx Parameters() => new NameValueCollectionEx();
		        _log.MyDebug(Parameters, "", "Security_RepositoryGetElementFormatSecurityRuleAsync");
		        TaskResult<List<SecurityRule>> taskResult = gRpcActive ? await GrpcAsync(apiClient => apiClient.RepositoryGetElementFormatSecurityRules(formatId, State), Parameters, "Security_RepositoryGetElementFormatSecurityRuleAsync") : await WcfAsync(wcf => wcf.RepositoryGetElementFormatSecurityRulesAsync(formatId), Parameters, "Security_RepositoryGetElementFormatSecurityRuleAsync");
		        HierarchyProviderResult<List<SecurityRule>> result = taskResult.ToHierarchyProviderResult(Parameters());
		        _log.MyDebug(() => result, "", "Security_RepositoryGetElementFormatSecurityRuleAsync");
		        return result;
	        }
        }

        /// <summary>
        /// itemType and itemUri go through unchanged to whichever channel is active, and tenantId
        /// selects the tenant on the remote side.
        /// </summary>
        public async Task<HierarchyProviderResult<ExtendedAcl>> Security_RepositoryGetExtendedSecurityAsync(int tenantId, ItemType itemType, string itemUri)
        {
	        using (StartStopWatch("Security_RepositoryGetExtendedSecurityAsync"))
	        {
		        NameValueCollectionEx Parameters() => new NameValueCollectionEx();
		        _log.MyDebug(Parameters, "", "Security_RepositoryGetExtendedSecurityAsync");
		        // Extended security is returned as a single ExtendedAcl rather than a list, unlike
		        // the rule lookups.
		        TaskResult<ExtendedAcl> taskResult = gRpcActive ? await GrpcAsync(apiClient => apiClient.Security_Get(State, tenantId, itemType, itemUri), Parameters, "Security_RepositoryGetExtendedSecurityAsync") : await WcfAsync(wcf => wcf.RepositoryGetExtendedSecurityAsync(tenantId, itemType, itemUri), Parameters, "Security_RepositoryGetExtendedSecurityAsync");
		        HierarchyProviderResult<ExtendedAcl> result = taskResult.ToHierarchyProviderResult(Parameters());
		        _log.MyDebug(() => result, "", "Security_RepositoryGetExtendedSecurityAsync");
		        return result;
	        }
        }

        public async Task<HierarchyProviderResult<List<SecurityRule>>> Security_RepositoryGetItemSecurityRuleAsync(string itemUri)
        {
	        using (StartStopWatch("Security_RepositoryGetItemSecurityRuleAsync"))
	        {
		        NameValueCollectionEx Parameters() => new NameValueCollectionEx();
		        _log.MyDebug(Parameters, "", "Security_RepositoryGetItemSecurityRuleAsync");
		        TaskResult<List<SecurityRule>> taskResult = gRpcActive ? await GrpcAsync(apiClient => apiClient.RepositoryGetItemSecurityRules(itemUri, State), Parameters, "Security_RepositoryGetItemSecurityRuleAsync") : await WcfAsync(wcf => wcf.RepositoryGetItemSecurityRulesAsync(itemUri), Parameters, "Security_RepositoryGetItemSecurityRuleAsync");
		        HierarchyProviderResult<List<SecurityRule>> result = taskResult.ToHierarchyProviderResult(Parameters());
		        _log.MyDebug(() => result, "", "Security_RepositoryGetItemSecurityRuleAsync");
		        return result;
	        }
        }

        public async Task<HierarchyProviderResult<AclInfo>> Security_RepositoryGetSecurityAsync(string itemUri)
        {
	        using (StartStopWatch("Security_RepositoryGetSecurityAsync"))
	        {
		        NameValueCollectionEx Parameters() => new NameValueCollectionEx();
		        _log.MyDebug(Parameters, "", "Security_RepositoryGetSecurityAsync");
		        TaskResult<AclInfo> taskResult = gRpcActive ? await GrpcAsync(apiClient => apiClient.RepositoryGetSecurity(itemUri, State), Parameters, "Security_RepositoryGetSecurityAsync") : await WcfAsync(wcf => wcf.RepositoryGetSecurityAsync(itemUri), Parameters, "Security_RepositoryGetSecurityAsync");
		        HierarchyProviderResult<AclInfo> result = taskResult.ToHierarchyProviderResult(Parameters());
		        _log.MyDebug(() => result, "", "Security_RepositoryGetSecurityAsync");
		        return result;
	        }
        }

        /// <summary>
        /// Returns the non-generic result because assigning a rule yields no payload, only success
        /// or failure. The format's rule is applied to the item given by itemUri.
        /// </summary>
#if HIERARCHYPROVIDER_OLDER_GENERATION // no operation sets an item's security rule from a format id (gRPC apiClient.Security sub-client and NorneniaWCF Security_RepositorySetItemSecurityRule exist nowhere; RepositorySetSecurityRule takes a SecurityRule + rights); not an interface member, no caller
        public async Task<HierarchyProviderResult> Security_RepositorySetItemSecurityRuleAsync(string itemUri, int formatId)
        {
	        using (StartStopWatch("Security_RepositorySetItemSecurityRuleAsync"))
	        {
		        NameValueCollectionEx Parameters() => new NameValueCollectionEx();
		        _log.MyDebug(Parameters, "", "Security_RepositorySetItemSecurityRuleAsync");
		        // TaskResult without a type argument means the caller can only check the outcome,
		        // not read a value.
		        TaskResult taskResult = gRpcActive ? await GrpcAsync(apiClient => apiClient.Security.RepositorySetItemSecurityRuleAsync(itemUri, formatId), Parameters, "Security_RepositorySetItemSecurityRuleAsync") : await WcfAsync(wcf => wcf.Security_RepositorySetItemSecurityRuleAsync(itemUri, formatId), Parameters, "Security_RepositorySetItemSecurityRuleAsync");
		        HierarchyProviderResult result = taskResult.ToHierarchyProviderResult(Parameters());
		        _log.MyDebug(() => result, "", "Security_RepositorySetItemSecurityRuleAsync");
		        return result;
	        }
        }
#endif
    }
}
