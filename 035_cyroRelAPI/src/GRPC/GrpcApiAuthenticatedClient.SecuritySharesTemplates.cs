/*
 * Forwards security checks, ACL edits, document and element sharing, and template storage to a
 * remote authenticated gRPC service. Every method that reaches the server follows the same steps.
 * It builds a code-first proxy over the class's shared Channel, derives call credentials from the
 * caller's state, and builds a call context carrying the state's cancellation token. Where there
 * are several inputs, it packs them into one request message, then awaits the remote call. Nothing
 * is kept between calls except Channel, so the methods can be called in any order. Several methods
 * skip the server entirely when itemUri is null, and some list methods turn a null reply into an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Net.Client;
using cyroRel.Common.GRPC;
using cyroRel.Common.Templates;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.WCF;
using ProtoBuf.Grpc.Client;

namespace cyroRel.API.GRPC
{
    public partial class GrpcApiAuthenticatedClient : IDisposable
    {
        #region security

        /// <summary>
        /// Asks the server whether the user holds the given document right on docUri, with the
        /// extra name/value properties sent along for evaluation, and returns the server's answer
        /// unchanged. The four inputs travel as one request message because the service operation
        /// takes a single message plus the call context.
        /// </summary>
        public async Task<bool> IsDocumentOperationAllowed(
            string user, Nornenia.Security.DocumentRights right, string docUri,
            List<Nornenia.Unify.CommonItemURI.NameValue> properties, IHierarchyProviderState state)
        {
            // A fresh proxy is created on every call and never cached; only the underlying Channel
            // is shared across calls.
            var client =
                GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            // Credentials are built from state even when state is null; the null value is passed
            // through as it stands.
            var callCredentials = CreateCallCredentials(state);
            // When state is null the token falls back to CancellationToken.None, so that call
            // cannot be cancelled by the caller; the first argument is always null in this class.
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new IsDocumentOperationAllowedRequest()
            {
                User = user,
                Right = right,
                DocUri = docUri,
                Properties = properties
            };

            return (await client.IsDocumentOperationAllowed(request, context));
        }

        /// <summary>
        /// Item-level counterpart of IsDocumentOperationAllowed: the right is a FolderRights value
        /// and the target is itemUri, packed the same way into a single request.
        /// </summary>
        public async Task<bool> IsItemOperationAllowed(
            string user, Nornenia.Security.FolderRights right, string itemUri, 
            List<Nornenia.Unify.CommonItemURI.NameValue> properties, IHierarchyProviderState state)
        {
            var client =
                GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new IsItemOperationAllowedRequest()
                { User = user, Right = right, ItemUri = itemUri, Properties = properties };

            return (await client.IsItemOperationAllowed(request, context));
        }


        /// <summary>
        /// Fetches the document rights list for itemUri; unlike the repository methods below there
        /// is no null guard, so a null itemUri is sent to the server as it stands.
        /// </summary>
        public async Task<Nornenia.Security.DocumentRightList> DocumentRights(string itemUri, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return await client.DocumentRights(itemUri, context);
        }

        /// <summary>
        /// Fetches folder and document rights for a hierarchy item; itemUri goes out as the bare
        /// message with no null guard.
        /// </summary>
        public async Task<Nornenia.Security.FolderDocumentRights>
            HierarchyFolderRights(string itemUri, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return await client.HierarchyFolderRights(itemUri, context);
        }

        /// <summary>
        /// Returns the sites the authenticated caller may administer; the list arrives wrapped in a
        /// response object whose Value is read here.
        /// </summary>
        public async Task<List<string>> ListAdministrableSites(IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            // A null Value becomes an empty list, so callers can enumerate the result without a
            // null check.
            return (await client.ListAdministrableSites(context)).Value ?? new List<string>();
        }

        /// <summary>
        /// Reads the ACL of an item from the repository.
        /// </summary>
        public async Task<Nornenia.Security.AclInfo> RepositoryGetSecurity(string itemUri, IHierarchyProviderState state)
        {
            // A null itemUri returns null without contacting the server, so a null result may come
            // from this guard rather than from the server.
            if (itemUri == null) return null;
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return await client.RepositoryGetSecurity(itemUri, context);
        }

        /// <summary>
        /// Resets the security of an item on the server; it returns nothing either way.
        /// </summary>
        public async Task RepositoryResetSecurity(string itemUri, IHierarchyProviderState state)
        {
            // With a null itemUri the task completes immediately and no reset is requested; the
            // caller gets no signal that nothing happened.
            if (itemUri == null) return;
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            await client.RepositoryResetSecurity(itemUri, context);
        }

        /// <summary>
        /// Lists the security rules attached to an item.
        /// </summary>
        public async Task<List<Nornenia.Security.SecurityRule>>
            RepositoryGetItemSecurityRules(string itemUri, IHierarchyProviderState state)
        {
            // Null itemUri short-circuits to a null list, not an empty one, so callers must handle
            // null.
            if (itemUri == null) return null;
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return await client.RepositoryGetItemSecurityRules(itemUri, context);
        }

        /// <summary>
        /// Lists security rules by element format id; any int is sent, with no range check here.
        /// </summary>
        public async Task<List<Nornenia.Security.SecurityRule>>
            RepositoryGetElementFormatSecurityRules(int formatId, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return await client.RepositoryGetElementFormatSecurityRules(formatId, context);
        }

        /// <summary>
        /// Lists the rights assigned under the ACL with the given id, sent as the bare message.
        /// </summary>
        public async Task<List<Nornenia.Security.AssignedRights>>
            RepositoryGetAssignedRights(int aclId, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return await client.RepositoryGetAssignedRights(aclId, context);
        }

        /// <summary>
        /// Replaces an item's ACL with the given assigned rights; overwriteDifferentChildAcls is
        /// passed through unchanged and its effect is decided by the server.
        /// </summary>
        public async Task RepositorySetSecurity(string itemUri, List<Nornenia.Security.AssignedRights> rights,
            bool overwriteDifferentChildAcls, IHierarchyProviderState state)
        {
            // Null itemUri makes this a silent no-op, the same as the other repository writes.
            if (itemUri == null) return;
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new RepositorySetSecurityRequest()
            {
                ItemUri = itemUri, Rights = rights,
                OverwriteDifferentChildAcls = overwriteDifferentChildAcls
            };
            await client.RepositorySetSecurity(request, context);
        }

        /// <summary>
        /// Sends an extended ACL as the whole message; there is no null guard, so a null
        /// extendedAcl reaches the proxy as it stands.
        /// </summary>
        public async Task RepositorySetExtendedSecurity(Nornenia.Security.ExtendedAcl extendedAcl, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);
            
            await client.RepositorySetExtendedSecurity(extendedAcl, context);
        }
        
        /// <summary>
        /// Asks the server to re-evaluate the security of an item; a null itemUri completes without
        /// a call.
        /// </summary>
        public async Task RepositoryReevaluateSecurity(string itemUri,
            IHierarchyProviderState state)
        {
            if (itemUri == null) return;
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            await client.RepositoryReevaluateSecurity(itemUri, context);
        }

        /// <summary>
        /// Format-scoped re-evaluation: the item and format id are sent together, and a null
        /// itemUri again returns early.
        /// </summary>
        public async Task RepositoryReevaluateFormatRuleSecurity(string itemUri, int formatId,
            IHierarchyProviderState state)
        {
            if (itemUri == null) return;
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            // The request type is used under its declared name, spelling included.
            var request = new RepositoryReevaluateFromatRuleSecurityRequest()
                { ItemUri = itemUri, FormatId = formatId };
            await client.RepositoryReevaluateFormatRuleSecurity(request, context);
        }

        /// <summary>
        /// Assigns rules to an item for a format id; each dictionary key is a rule and its value
        /// holds the rights that rule grants.
        /// </summary>
        public async Task<bool> RepositoryAssignRules(string itemUri, int formatId,
            Dictionary<Nornenia.Security.SecurityRule, List<Nornenia.Security.AssignedRights>> rulesRights,
            IHierarchyProviderState state)
        {
            // A null itemUri yields false without a call, which looks the same to the caller as a
            // server refusal.
            if (itemUri == null) return false;
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new RepositoryAssignRulesRequest()
                { ItemUri = itemUri, FormatId = formatId, RulesRights = rulesRights };
            return (await client.RepositoryAssignRules(request, context));
        }

        #endregion

        #region Document Sharing

        /// <summary>
        /// Lists element share infos. state comes first because the remaining parameters are
        /// optional. For example, GetShareInfosElements(state, shareId: 5) sends ShareItemUri null,
        /// ShareId 5, WithoutPermissions false and CalculateBreadCrumb true.
        /// </summary>
        public async Task<List<ElementShareInfo>> GetShareInfosElements(
            IHierarchyProviderState state, string itemUri = null, int? shareId = null, bool withoutPermissions = false, bool calculateBreadCrumb = true)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new GetShareInfoRequest()
                { ShareItemUri = itemUri, ShareId = shareId, WithoutPermissions = withoutPermissions, CalculateBreadCrumb = calculateBreadCrumb };
            return await client.GetShareInfosElements(request, context);
        }
        
        /// <summary>
        /// Document counterpart of GetShareInfosElements: it builds the same request type with the
        /// same defaults, but calls the document operation and returns DocumentShareInfo entries.
        /// </summary>
        public async Task<List<DocumentShareInfo>> GetShareInfosDocuments(
            IHierarchyProviderState state, string itemUri = null, int? shareId = null, bool withoutPermissions = false, bool calculateBreadCrumb = true)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new GetShareInfoRequest()
                { ShareItemUri = itemUri, ShareId = shareId, WithoutPermissions = withoutPermissions, CalculateBreadCrumb = calculateBreadCrumb};
            return await client.GetShareInfosDocuments(request, context);
        }

        /// <summary>
        /// Lists document locks with links; the paging options object is sent directly as the
        /// message, so page size and position are whatever the caller set.
        /// </summary>
        public async Task<DocumentLockInfos> DocumentListLocksWithLinks(
            PagingOptions paging, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return await client.DocumentListLocksWithLinks(paging, context);
        }

        /// <summary>
        /// Removes the share identified by shareUri and returns the server's success flag; the
        /// argument is not checked locally.
        /// </summary>
        public async Task<bool> ShareRemove(string shareUri, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return (await client.ShareRemove(shareUri, context));
        }

        /// <summary>
        /// Creates a share for an element and returns the string the server sends back. When
        /// notification is not disabled, the user and group id lists are forwarded as given, null
        /// included.
        /// </summary>
        public async Task<string> ShareElement(Nornenia.Unify.Common.ElementShareInfo shareInfo, bool disableMailNotification, List<int> notificationUsers, List<int> notificationGroups, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            // The notification flag and both id lists ride in one request alongside the share
            // info, since the service operation takes a single message.
            var request = new ShareElementRequest()
            {
                ShareInfo = shareInfo,
                DisableMailNotification = disableMailNotification,
                NotificationUsers = notificationUsers,
                NotificationGroups = notificationGroups
            };
            
            return (await client.ShareElement(request, context));
        }

        /// <summary>
        /// Document variant of ShareElement, built the same way around a DocumentShareInfo and
        /// returning the server's string.
        /// </summary>
        public async Task<string> ShareDocument(Nornenia.Unify.Common.DocumentShareInfo shareInfo, bool disableMailNotification, List<int> notificationUsers, List<int> notificationGroups, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new ShareDocumentRequest()
            {
                ShareInfo = shareInfo,
                DisableMailNotification = disableMailNotification,
                NotificationUsers = notificationUsers,
                NotificationGroups = notificationGroups
            };
            return (await client.ShareDocument(request, context));
        }
        #endregion
        
        #region Templates

        /// <summary>
        /// Stores template data under an id and culture and returns the server's flag. It uses the
        /// same request type as TemplateUpdateAsync; only the remote operation differs.
        /// </summary>
        public async Task<bool> TemplateAddAsync(string id, string culture, string data, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new TemplateAddOrUpdateRequest() { Id = id, Culture = culture, Data = data };
            return (await client.TemplateAdd(request, context));
        }

        /// <summary>
        /// Fetches one template by id and culture; options are forwarded unchanged, and the
        /// server's result is returned as received, null included.
        /// </summary>
        public async Task<Template> TemplateGetAsync(string id, string culture, TemplateGetOptions options, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new TemplateGetRequest() { Id = id, Culture = culture, Options = options };
            return (await client.TemplateGet(request, context));
        }

        /// <summary>
        /// Lists template ids; a null reply is replaced by an empty list.
        /// </summary>
        public async Task<List<string>> TemplateListAsync(IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            // The null-coalescing step means callers never see null from this method, only
            // possibly an empty list.
            return (await client.TemplateList(context))?? new List<string>();
        }

        /// <summary>
        /// Lists the cultures available for template id, with the same null-to-empty replacement as
        /// TemplateListAsync.
        /// </summary>
        public async Task<List<string>> TemplateListCulturesAsync(string id, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            return (await client.TemplateListCultures(id, context))?? new List<string>();
        }

        /// <summary>
        /// Checks whether a template exists for id and culture. TemplateExistsAsync and
        /// TemplateDeleteAsync share one request type.
        /// </summary>
        public async Task<bool> TemplateExistsAsync(string id, string culture, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new TemplateExistsOrDeleteRequest() { Id = id, Culture = culture };
            return (await client.TemplateExists(request, context));
        }

        /// <summary>
        /// Overwrites template data for id and culture; it sends the same message shape as
        /// TemplateAddAsync but calls the update operation.
        /// </summary>
        public async Task<bool> TemplateUpdateAsync(string id, string culture, string data, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new TemplateAddOrUpdateRequest() { Id = id, Culture = culture, Data = data };
            return (await client.TemplateUpdate(request, context));
        }

        /// <summary>
        /// Deletes the template for id and culture and returns the server's flag; nothing is
        /// validated locally before the call.
        /// </summary>
        public async Task<bool> TemplateDeleteAsync(string id, string culture, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);

            var callCredentials = CreateCallCredentials(state);
            var context = CreateCallContext(null,
                state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);

            var request = new TemplateExistsOrDeleteRequest() { Id = id, Culture = culture };
            return (await client.TemplateDelete(request, context));
        }
        #endregion
    }
}
