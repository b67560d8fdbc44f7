using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using cyroRel.API.Breadcrumb;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.Common;
using Microsoft.Extensions.Logging;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;

namespace cyroRel.API
{
    public partial class HierarchyProvider : IBreadcrumbProviderEx, IHierarchyProvider, IDocumentProvider, IDocument_GetByItemUriAsync,
        IElementProvider, IItemLinkProvider, IElementLinkProvider, IElementFormatProvider, ICustomMenuActionProvider, IFolderItemProvider,
        ILayoutProvider, INotificationProvider, IPluginProvider, IReminderProvider, ISearchProvider, ISecurityProvider,
        ISettingProvider, IShareProvider, IShellExtensionProvider, ITreeItemProvider, IUserGroupProvider, IWorkflowProvider,
        ILocalizationProvider, ILookupProvider, ISqlProvider, IJobQueueProvider, IItemNoteProvider, IBreadcrumbProvider, ITemplateProvider,
        IPurgeRequestProvider, IFolderTemplateProvider, IDisposable, IStreamHierarchyProvider, INotifyPropertyChanged<IHierarchyProviderState>,
        System.ComponentModel.INotifyPropertyChanged, IHierarchyProviderInternal, IPluginProviderInternal
    {
        #region SecurityService

        public async Task<HierarchyProviderResult<bool>> Security_IsAllowedAsync(string itemUri, FolderRights right)
        {
            // parameters is a local function rather than a value, so a fresh name/value collection
            // is built every time it is invoked. It is passed uninvoked to the entry log and
            // invoked again for the result.
            NameValueCollectionEx parameters() => new() { { "itemUri", itemUri }, { "right", right } };
            // The stopwatch is disposed when the method returns. The measured span therefore
            // includes the remote call, the result conversion and the final log.
            using var sw = StartStopWatch();
            _log.MyDebug(parameters);

            TaskResult<bool> taskResult;
            // The transport is chosen on each call from gRpcActive, so a switch at runtime affects
            // the next request. Both branches pass the same parameters and method name, so logging
            // and the result look the same whichever transport served the call.
            if (gRpcActive)
                taskResult = await GrpcAsync(async b => await b.IsItemOperationAllowed(null, right, itemUri, null, State), parameters, nameof(Security_IsAllowedAsync));
            else
                taskResult = await WcfAsync(async b => (await b.IsItemOperationAllowedAsync(null, right, itemUri, null)), parameters, nameof(Security_IsAllowedAsync));

            // The result gets its own copy of the call inputs, so a caller can report which item
            // and right a failure was about.
            var result = taskResult.ToHierarchyProviderResult(parameters());
            // This is a lambda so the result is captured as it is after conversion. The entry log
            // above holds only the inputs.
            _log.MyDebug(() => result);
            return result;
        }

        public async Task<HierarchyProviderResult<bool>> Security_IsAllowedAsync(string itemUri, FolderRights right, List<NameValue> properties)
        {
            // Only itemUri and right are recorded here. The properties list reaches the server but
            // does not appear in the log or in the result's parameters.
            NameValueCollectionEx parameters() => new() { { "itemUri", itemUri }, { "right", right } };
            using var sw = StartStopWatch();
            _log.MyDebug(parameters);

            // This is left unassigned on purpose. Each branch sets it exactly once, and the
            // compiler's definite-assignment check catches a branch that forgets to.
            TaskResult<bool> taskResult;
            if (gRpcActive)
                taskResult = await GrpcAsync(async b => await b.IsItemOperationAllowed(null, right, itemUri, properties, State), parameters, nameof(Security_IsAllowedAsync));
            else
                taskResult = await WcfAsync(async b => (await b.IsItemOperationAllowedAsync(null, right, itemUri, properties)), parameters, nameof(Security_IsAllowedAsync));

            var result = taskResult.ToHierarchyProviderResult(parameters());
            _log.MyDebug(() => result);
            return result;
        }

        public async Task<HierarchyProviderResult<bool>> Security_RepositoryAssignRulesAsync(string itemUri, int formatId, Dictionary<SecurityRule, List<AssignedRights>> rulesRights)
        {
            // rulesRights travels to the server but is not recorded. Only the target item and
            // format id identify the call in logs.
            NameValueCollectionEx parameters() => new() { { "itemUri", itemUri }, { "formatId", formatId } };
            using var sw = StartStopWatch();
            _log.MyDebug(parameters);

            TaskResult<bool> taskResult;
            if (gRpcActive)
                taskResult = await GrpcAsync(async b => await b.RepositoryAssignRules(itemUri, formatId, rulesRights, State), parameters, nameof(Security_RepositoryAssignRulesAsync));
            else
                taskResult = await WcfAsync(async b => (await b.RepositoryAssignRulesAsync(itemUri, formatId, rulesRights)), parameters, nameof(Security_RepositoryAssignRulesAsync));

            var result = taskResult.ToHierarchyProviderResult(parameters());
            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// The int result carries the server's value for the newly created rule. The returned
        /// result wraps it together with the logged inputs.
        /// </summary>
        public async Task<HierarchyProviderResult<int>> Security_RepositoryCreateItemSecurityRuleAsync(string itemUri, string name, string desc)
        {
            NameValueCollectionEx parameters() => new() { { "itemUri", itemUri }, { "name", name }, { "desc", desc } };
            using var sw = StartStopWatch();
            _log.MyDebug(parameters);

            // Create, define and delete always go through WCF, even when gRPC is active. Changing
            // one of them to follow gRpcActive also needs a matching gRPC backend call.
            var result = (await WcfAsync(async b => (await b.RepositoryCreateItemSecurityRuleAsync(itemUri, name, desc)), parameters, nameof(Security_RepositoryCreateItemSecurityRuleAsync))).ToHierarchyProviderResult(parameters());
            _log.MyDebug(() => result);
            return result;
        }

        public async Task<HierarchyProviderResult> Security_RepositoryDefineSecurityRuleParametersAsync(string itemUri, int ruleId, List<SecurityRuleParam> secparam)
        {
            NameValueCollectionEx parameters() => new() { { "itemUri", itemUri }, { "secparam", secparam } };
            using var sw = StartStopWatch();
            _log.MyDebug(parameters);

            var result = (await WcfAsync(async b => await b.RepositoryDefineSecurityRuleParametersAsync(itemUri, ruleId, secparam), parameters, nameof(Security_RepositoryDefineSecurityRuleParametersAsync))).ToHierarchyProviderResult(parameters());
            _log.MyDebug(() => result);
            return result;
        }

        public async Task<HierarchyProviderResult> Security_RepositoryDeleteItemSecurityRuleAsync(string itemUri, int ruleId)
        {
            NameValueCollectionEx parameters() => new() { { "itemUri", itemUri }, { "ruleId", ruleId } };
            using var sw = StartStopWatch();
            _log.MyDebug(parameters);

            var result = (await WcfAsync(async b => await b.RepositoryDeleteItemSecurityRuleAsync(itemUri, ruleId), parameters, nameof(Security_RepositoryDeleteItemSecurityRuleAsync))).ToHierarchyProviderResult(parameters());
            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// This takes only an ACL id and no item URI, so the logged parameters hold nothing but
        /// that id.
        /// </summary>
#if HIERARCHYPROVIDER_OLDER_GENERATION // the other version of .SecurityAcl.cs Security_RepositoryGetAssignedRightsAsync(aclId) (same shape; no operation Security_RepositoryGetAclRulesRights exists on gRPC or NorneniaWCF, RepositoryGetAssignedRights is the one over an ACL id); not an interface member, no caller
        public async Task<HierarchyProviderResult<List<AssignedRights>>> Security_RepositoryGetAclRulesRightsAsync(int aclId)
        {
            NameValueCollectionEx parameters() => new() { { "aclId", aclId } };
            using var sw = StartStopWatch();
            _log.MyDebug(parameters);

            TaskResult<List<AssignedRights>> taskResult;
            if (gRpcActive)
                taskResult = await GrpcAsync(async b => await b.Security_RepositoryGetAclRulesRightsAsync(aclId), parameters, nameof(Security_RepositoryGetAclRulesRightsAsync));
            else
                taskResult = await WcfAsync(async b => (await b.Security_RepositoryGetAclRulesRightsAsync(aclId)), parameters, nameof(Security_RepositoryGetAclRulesRightsAsync));

            var result = taskResult.ToHierarchyProviderResult(parameters());
            _log.MyDebug(() => result);
            return result;
        }
#endif
        #endregion
    }
}
