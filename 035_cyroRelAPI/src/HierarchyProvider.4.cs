using Nornenia;
using Nornenia.API;
using Nornenia.Archive;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.WCF;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.API.Breadcrumb;
using cyroRel.API.UnifyWcfService;
using cyroRel.Utils;

namespace cyroRel.API
{
    /// <summary>
    /// Provides the client with access to the Hierarchy-Provider web service.
    /// </summary>
    public partial class HierarchyProvider : IHierarchyProvider, IDocumentProvider, IDocument_GetByItemUriAsync, IElementProvider, IItemLinkProvider, IElementLinkProvider, IElementFormatProvider, ICustomMenuActionProvider, IFolderItemProvider, ILayoutProvider, INotificationProvider, IPluginProvider, IReminderProvider, ISearchProvider, ISecurityProvider, ISettingProvider, IShareProvider, IShellExtensionProvider, ITreeItemProvider, IUserGroupProvider, IWorkflowProvider, ILocalizationProvider, ILookupProvider, ISqlProvider, IJobQueueProvider, IItemNoteProvider, IBreadcrumbProviderEx, ITemplateProvider, IPurgeRequestProvider, IFolderTemplateProvider, IStreamHierarchyProvider, IHierarchyProviderInternal, IPluginProviderInternal
    {
        #region Security

        /// <summary>
        /// Check, if an operational right (specified giving the item URI) is allowed for the given security container.
        /// </summary>
        /// <param name="itemUri">item URI of the item in question</param>
        /// <param name="right">Operational right (mask)</param>
        /// <param name="properties">Optional properties, to match against extented security.</param>
        public HierarchyProviderResult<bool> IsItemOperationAllowed(string itemUri, FolderRights right, List<NameValue> properties = null)
        {
            // The (string)null cast picks the async overload whose first parameter is a string,
            // which a bare null could not resolve. The arguments are handed to
            // NameValueCollectionEx as lambdas, so their values are read only when the collection
            // evaluates them, not when it is built.
            return Try("Security_IsItemOperationAllowed", new NameValueCollectionEx(() => itemUri, () => right, () => properties), client => client.IsItemOperationAllowed(null, right, itemUri, properties, State), client => client.IsItemOperationAllowedAsync((string)null, right, itemUri, properties));
        }

        /// <summary>
        /// Retrieves document rights for a given tenant and item uri.
        /// </summary>
        /// <param name="itemUri">item URI</param>
        public HierarchyProviderResult<DocumentRightList> DocumentRights(string itemUri)
        {
            return Try("Security_DocumentRights", new NameValueCollectionEx(() => itemUri), client => client.DocumentRights(itemUri, State), client => client.DocumentRightsAsync(itemUri));
        }

        /// <summary>
        /// Gets document rights of a folder which takes into account the rights of document in the folder. (it is not its own/stored rights which would be used as a document right if the folder would be one itself.).
        /// </summary>
        /// <param name="itemUri">Folder item uri</param>
        public HierarchyProviderResult<FolderDocumentRights> HierarchyFolderRights(string itemUri)
        {
            return Try("Security_HierarchyFolderRights", new NameValueCollectionEx(() => itemUri), client => client.HierarchyFolderRights(itemUri, State), client => client.HierarchyFolderRightsAsync(itemUri));
        }

        /// <summary>
        /// Loads the access control list of a document given its hierarchy relative path and returns it as a list of security expressions.
        /// </summary>
        public HierarchyProviderResult<AclInfo> RepositoryGetSecurity(string itemUri)
        {
            return Try("Security_RepositoryGetSecurity", new NameValueCollectionEx(() => itemUri), client => client.RepositoryGetSecurity(itemUri, State), client => client.RepositoryGetSecurityAsync(itemUri));
        }

        /// <summary>
        /// Loads the access control list of a document given its hierarchy relative path and returns it as a list of security expressions.
        /// </summary>
        public HierarchyProviderResult<ExtendedAcl> RepositoryGetExtendedSecurity(int tenantId, ItemType itemType, string itemUri)
        {
            // Unlike RepositoryGetSecurity, the tenant and item type are passed explicitly along
            // with the uri.
            return Try("Security_RepositoryGetExtendedSecurity", new NameValueCollectionEx(() => tenantId, () => itemType, () => itemUri), client => client.RepositoryGetExtendedSecurity(tenantId, itemType, itemUri, State), client => client.RepositoryGetExtendedSecurityAsync(tenantId, itemType, itemUri));
        }

        /// <summary>
        /// Deletes an item security rule given the item uri and the security rule id.
        /// </summary>
        /// <param name="itemUri">Item URI of the item for which the rule will be deleted.</param>
        /// <param name="ruleId">Id of the rule which will be deleted.</param>
        public HierarchyProviderResult RepositoryDeleteItemSecurityRule(string itemUri, int ruleId)
        {
            // Only an async delegate is supplied, so this operation has no State-based WCF call.
            return Try("Security_RepositoryDeleteItemSecurityRule", new NameValueCollectionEx(() => itemUri, () => ruleId), client => client.RepositoryDeleteItemSecurityRuleAsync(itemUri, ruleId));
        }

        /// <summary>
        /// Create a new security rule directly for an item. The ID of the saved rule is returned upon success.
        /// </summary>
        /// <param name="itemUri"></param>
        /// <param name="name"></param>
        /// <param name="desc"></param>
        public HierarchyProviderResult<int> RepositoryCreateItemSecurityRule(string itemUri, string name, string desc)
        {
            // On success the new rule's id is returned. That id is what
            // RepositoryDefineSecurityRuleParameters and RepositoryDeleteItemSecurityRule expect.
            return Try("Security_RepositoryCreateItemSecurityRule", new NameValueCollectionEx(() => itemUri, () => name, () => desc), client => client.RepositoryCreateItemSecurityRuleAsync(itemUri, name, desc));
        }

        /// <summary>
        /// Passes the reset command to the repository side with the given item uri
        /// </summary>
        /// <param name="itemUri"></param>
        public HierarchyProviderResult RepositoryResetSecurity(string itemUri)
        {
            return Try("Security_RepositoryResetSecurity", new NameValueCollectionEx(() => itemUri), client => client.RepositoryResetSecurity(itemUri, State), client => client.RepositoryResetSecurityAsync(itemUri));
        }

        /// <summary>
        /// Defines which rights will be set by the given security rule for the itemURI provided.
        /// </summary>
        /// <param name="itemUri">Item URI of the item for which rights will be set.</param>
        /// <param name="rule">The security rule configured for the item</param>
        /// <param name="rights">Rights list for the item rule</param>
        public HierarchyProviderResult RepositorySetSecurityRule(string itemUri, SecurityRule rule, List<AssignedRights> rights)
        {
            return Try("Security_RepositorySetSecurityRule", new NameValueCollectionEx(() => itemUri, () => rule, () => rights), client => client.RepositorySetSecurityRuleAsync(itemUri, rule, rights));
        }

        /// <summary>
        /// Assigns security rule parameters
        /// </summary>
        /// <param name="itemUri">Item URI</param>
        /// <param name="ruleId">RuleId</param>
        /// <param name="secparam">List of security parameters</param>
        /// <returns></returns>
        public HierarchyProviderResult RepositoryDefineSecurityRuleParameters(string itemUri, int ruleId, List<SecurityRuleParam> secparam)
        {
            return Try("Security_RepositoryDefineSecurityRuleParameters", new NameValueCollectionEx(() => itemUri, () => ruleId, () => secparam), client => client.RepositoryDefineSecurityRuleParametersAsync(itemUri, ruleId, secparam));
        }

        /// <summary>
        /// Get configured document security rules for item
        /// </summary>
        /// <param name="itemUri"></param>
        public HierarchyProviderResult<List<SecurityRule>> RepositoryGetItemSecurityRules(string itemUri)
        {
            return Try("Security_RepositoryGetItemSecurityRules", new NameValueCollectionEx(() => itemUri), client => client.RepositoryGetItemSecurityRules(itemUri, State), client => client.RepositoryGetItemSecurityRulesAsync(itemUri));
        }

        /// <summary>
        /// Loads the access control rule list from the given element format.
        /// </summary>
        /// <param name="formatId">The element format for which to load the rules.</param>
        public HierarchyProviderResult<List<SecurityRule>> RepositoryGetElementFormatSecurityRules(int formatId)
        {
            return Try("Security_RepositoryGetElementFormatSecurityRules", new NameValueCollectionEx(() => formatId), client => client.RepositoryGetElementFormatSecurityRules(formatId, State), client => client.RepositoryGetElementFormatSecurityRulesAsync(formatId));
        }

        /// <summary>
        /// Gets list of the assigned rights from an ACL given the ACL id.
        /// </summary>
        /// <param name="aclId">Id of the ACL for which to gather the rights.</param>
        /// <returns>List of rights given the ACL ID</returns>
        public HierarchyProviderResult<List<AssignedRights>> RepositoryGetAssignedRights(int aclId)
        {
            return Try("Security_RepositoryGetAssignedRights", new NameValueCollectionEx(() => aclId), client => client.RepositoryGetAssignedRights(aclId, State), client => client.RepositoryGetAssignedRightsAsync(aclId));
        }

        /// <summary>
        /// Changes the security of a document given its workspace-relative path and a list of security expression.
        /// </summary>
        /// <param name="itemUri">The workspace-relative path of the item.</param>
        /// <param name="rights">The rights to assign to the item.</param>
        /// <param name="overwriteChildAcls">If true, will force change of child acls.</param>
        public HierarchyProviderResult RepositorySetSecurity(string itemUri, List<AssignedRights> rights, bool overwriteChildAcls)
        {
            // With overwriteChildAcls set to true, child ACLs are changed as well as the item's
            // own.
            return Try("Security_RepositorySetSecurity", new NameValueCollectionEx(() => itemUri, () => rights, () => overwriteChildAcls), client => client.RepositorySetSecurity(itemUri, rights, overwriteChildAcls, State), client => client.RepositorySetSecurityAsync(itemUri, rights, overwriteChildAcls));
        }

        /// <summary>
        /// Set extended security to a given item.
        /// </summary>
        /// <param name="extendedAcl"></param>
        /// <returns></returns>
        public HierarchyProviderResult RepositorySetExtendedSecurity(ExtendedAcl extendedAcl)
        {
            return Try("Security_RepositorySetExtendedSecurity", new NameValueCollectionEx(() => extendedAcl), client => client.RepositorySetExtendedSecurity(extendedAcl, State), client => client.RepositorySetExtendedSecurityAsync(extendedAcl));
        }

        /// <summary>
        /// Requests a reevaluation of the security rules of a given item.
        /// </summary>
        /// <param name="itemUri">Workspace-relative path of the document whose rules shall be reevaluated.</param>
        public HierarchyProviderResult RepositoryReevaluateSecurity(string itemUri)
        {
            return Try("Security_RepositoryReevaluateSecurity", new NameValueCollectionEx(() => itemUri), client => client.RepositoryReevaluateSecurity(itemUri, State), client => client.RepositoryReevaluateSecurityAsync(itemUri));
        }

        /// <summary>
        /// Requests a reevaluation of the security rules of the given element format rule of the given item.
        /// </summary>
        /// <param name="itemUri">Workspace-relative path of the document whose rules shall be reevaluated.</param>
        /// <param name="formatId">The format id of the element format whose security rules shall be reevaluated.</param>
        public HierarchyProviderResult RepositoryReevaluateFormatRuleSecurity(string itemUri, int formatId)
        {
            // Same as RepositoryReevaluateSecurity but limited to the rules of one element format.
            return Try("Security_RepositoryReevaluateFormatRuleSecurity", new NameValueCollectionEx(() => itemUri, () => formatId), client => client.RepositoryReevaluateFormatRuleSecurity(itemUri, formatId, State), client => client.RepositoryReevaluateFromatRuleSecurityAsync(itemUri, formatId));
        }

        /// <summary>
        /// Reassigns the given item rules by order.
        /// </summary>
        /// <param name="itemUri">Item uri of the parent node.</param>
        /// <param name="ruleIdsInOrder">List of ids of the rules to reapply.</param>
        public HierarchyProviderResult<bool> RepositorySetRulesOrder(string itemUri, List<int> ruleIdsInOrder)
        {
            // The position of each id in the list is the order that is applied, so callers must
            // pass the complete sequence, not only the moved rules.
            return Try("Security_RepositorySetRulesOrder", new NameValueCollectionEx(() => itemUri, () => ruleIdsInOrder), client => client.RepositorySetRulesOrderAsync(itemUri, ruleIdsInOrder));
        }

        /// <summary>
        /// Assigns item rules to a given element format rule.
        /// </summary>
        /// <param name="itemUri">Item uri of the parent node.</param>
        /// <param name="formatId">The format id.</param>
        /// <param name="rulesRights">Each rule and the its assigned rights.</param>
        public HierarchyProviderResult<bool> RepositoryAssignRules(string itemUri, int formatId, Dictionary<SecurityRule, List<AssignedRights>> rulesRights)
        {
            // As dictionary keys, each SecurityRule appears at most once. Dictionary enumeration
            // order is not guaranteed, so the order in which rules are sent should not be relied
            // on.
            return Try("Security_RepositoryAssignRules", new NameValueCollectionEx(() => itemUri, () => formatId, () => rulesRights), client => client.RepositoryAssignRules(itemUri, formatId, rulesRights, State), client => client.RepositoryAssignRulesAsync(itemUri, formatId, rulesRights));
        }
        #endregion

        #region Download

        /// <summary>
        /// Downloads an item given its itemUri.
        /// <param name="itemUri"></param>
        /// </summary>
        public HierarchyProviderResult<Stream> BuildDownloadStreamARQ10722(string itemUri)
        {
            var result = new HierarchyProviderResult<Stream>();
            // The result is initialised locally before any remote attempt, so it is already set up
            // when Attempt runs.
            SetLocalResult(result, null, true);
            Nornenia.TimeProfiler profiler = null;

            // The begin trace carries the current profile id and a fresh GUID for this single
            // call.
            Trace(TraceCategory.Request,
                 "[ {0} ] {1} - begin {2}",
                 new object[]{Nornenia.TimeProfiler.ProfileId,
                              Guid.NewGuid().ToString("N"),
                              "Download_BuildDownloadStreamARQ10722"},
                 new NameValueCollectionEx(() => itemUri));

            // The profiler is keyed by itemUri and must be stopped before its elapsed time is read
            // in the end trace.
            Nornenia.TimeProfiler.Start(out profiler, itemUri);

            // Download items via GRPC, if supported.
            if (Client.UseGrpcApi)
                result.Attempt(c => GrpcClientAction(c, grpc =>
                {
                    return new Nornenia.WCF.StreamResult()
                    {
                        Stream = grpc.DownloadItem(itemUri),
                        Chunked = true
                    };
                }));
            else
                result.Attempt(c => c.BuildDownloadStreamARQ10722(itemUri));

            // Stopped before the end trace is written, so TimeConsumedFormatted covers the whole
            // transfer attempt on either path.
            Nornenia.TimeProfiler.Stop(profiler, string.Empty);


            // The traced id is cut to start at its first ':', so "abc:def" is logged as ":def".
            // Without a colon, IndexOf returns -1 and Math.Max turns it into 0, so the whole
            // string is logged. A null itemUri is logged as a fixed marker instead of being passed
            // to Substring.
            Trace(result.Response.Message,
                  TraceCategory.Response,
                  "[ {0} ] {1} - end {2}",
                  new object[] { itemUri == null ? "itemUri == null" : itemUri.Substring(Math.Max(0, itemUri.IndexOf(":", StringComparison.Ordinal))), 
                                profiler.TimeConsumedFormatted ,
                                "Download_BuildDownloadStreamARQ10722"});

            return result;
        }
        #endregion

        #region Share

        /// <summary>
        /// Get the share-Infos linked to the document
        /// </summary>
        /// <param name="itemUri">The ItemURI of the element</param>
        /// <param name="shareId">(optional) The share id to specify a certain share or null for all shares</param>
        /// <param name="withoutPermissions">(optional) True, if the result shall be purged of all permission critical information</param>
        /// <param name="calculateBreadCrumb">(optional) If true, will make sure that Breadcrumb list will be calculated for all shares</param>
        public HierarchyProviderResult<List<DocumentShareInfo>> GetShareInfosDocuments(string itemUri, int? shareId = null, bool withoutPermissions = false, bool calculateBreadCrumb = false)
        {
            // The result is passed through FixResult with the same operation name that is used for
            // tracing. The WCF overload takes State as its first argument here, unlike most calls
            // in this file.
            return Try("Share_GetShareInfosDocumentsAsync", new NameValueCollectionEx(() => itemUri, () => shareId, () => withoutPermissions, () => calculateBreadCrumb), client => client.GetShareInfosDocuments(State, itemUri, shareId, withoutPermissions, calculateBreadCrumb), client => client.GetShareInfosDocumentsAsync(itemUri, shareId, withoutPermissions, calculateBreadCrumb), result => FixResult(result, "Share_GetShareInfosDocumentsAsync"));
        }
        #endregion

        /// <summary>
        /// Retrieves a PDF-version of the given document. Preferredly from cache.
        /// </summary>
        /// <param name="itemUri">The path of the document to be retrieved.</param>
        /// <param name="optionalPath">An optional path on repository disk which should be returned rather than the PDF itself.</param>
        /// <param name="continueId">Optional identifier to use in case of chunked transfer. Leave blank for first call.</param>
        public HierarchyProviderResult<RetrieveAsPdfResult> DocumentRetrieveAsPdf(string itemUri, string continueId)
        {
            // For a chunked transfer, the first call passes an empty continueId and later calls
            // pass the identifier returned by the previous one.
            return Try("Document_RetrieveAsPdf", new NameValueCollectionEx(() => itemUri, () => continueId), client => client.DocumentRetrieveAsPdf(itemUri, continueId, State), client => client.DocumentRetrieveAsPdfAsync(itemUri, continueId));
        }

        /// <summary>
        /// Gets the share-Infos linked to the element
        /// </summary>
        /// <param name="itemUri">The ItemURI of the element</param>
        /// <param name="shareId">(optional) The share id to specify a certain share or null for all shares</param>
        /// <param name="withoutPermissions">(optional) True, if the result shall be purged of all permission critical information</param>
        /// <param name="calculateBreadCrumb">(optional) If true, will make sure that Breadcrumb list will be calculated for all shares</param>
        public HierarchyProviderResult<List<ElementShareInfo>> GetShareInfosElements(string itemUri, int? shareId = null, bool withoutPermissions = false, bool calculateBreadCrumb = false)
        {
            // Mirrors GetShareInfosDocuments for elements, including the FixResult step.
            return Try("Share_GetShareInfosElementsAsync", new NameValueCollectionEx(() => itemUri, () => shareId, () => withoutPermissions, () => calculateBreadCrumb), client => client.GetShareInfosElements(State, itemUri, shareId, withoutPermissions, calculateBreadCrumb), client => client.GetShareInfosElementsAsync(itemUri, shareId, withoutPermissions, calculateBreadCrumb), result => FixResult(result, "Share_GetShareInfosElementsAsync"));
        }

        /// <summary>
        /// Get the content of a document given its HierarchyID and the search field
        /// </summary>
        /// <param name="hierarchyId"></param>
        /// <param name="searchField"></param>
        /// <param name="searchValue"></param>
        /// <param name="optionalPath"></param>
        /// <returns></returns>
        public HierarchyProviderResult<string> DocumentRetrieveBySearch(int hierarchyId, string searchField, object searchValue, string optionalPath)
        {
            return Try("Document_RetrieveBySearch", new NameValueCollectionEx(() => hierarchyId, () => searchField, () => searchValue, () => optionalPath), client => client.DocumentRetrieveBySearch(hierarchyId, searchField, searchValue, optionalPath, State), client => client.DocumentRetrieveBySearchAsync(hierarchyId, searchField, searchValue, optionalPath));
        }

        /// <summary>
        /// Retrieve a webdav link for a specific item.
        /// </summary>
        /// <param name="webDavPath">the adress to a specific item. e.g. public/hierarchy/public (for folder public) or /public/hierarchy/Document.docx (for Document Document.docx in folder Public).</param>
        public HierarchyProviderResult<string> WebDavLink(string webDavPath)
        {
            // Only a WCF delegate is given, and it authenticates with Client.SessionToken instead
            // of State.
            return Try("Document_WebDavLink", new NameValueCollectionEx(() => webDavPath), client => client.WebDavLink(Client.SessionToken, webDavPath));
        }

        /// <summary>
        /// Tries to translate a sts path to a real disk path. This path should be used with caution, since no locks, etc. will be applied to it.
        /// </summary>
        /// <param name="path">The hierarchy path to be translated.</param>
        /// <returns>Null if translation was not possible, otherwise the local disk path.</returns>
        public HierarchyProviderResult<string> MapHierarchyPath(string path)
        {
            // The result is null when the hierarchy path cannot be mapped, so callers must check
            // it before use.
            return Try("Document_MapHierarchyPath", new NameValueCollectionEx(() => path), client => client.MapHierarchyPath(Client.SessionToken, path));
        }

        /// <summary>
        /// Resolves the itemUri to a repository path without @.hierarchy.
        /// </summary>
        /// <param name="rootPath">Path of the document.</param>
        /// <param name="itemUri">itemUri.</param>
        /// <param name="pathOnDisk">Resolve to disk.</param>
        public HierarchyProviderResult<string> ResolveItemUri(string rootPath, string itemUri, bool pathOnDisk)
        {
            return Try("Document_ResolveItemUri", new NameValueCollectionEx(() => rootPath, () => itemUri, () => pathOnDisk), client =>
            {
                // Path, HierarchyID and RelativePath of the parsed uri are used by every branch
                // below.
                var uri = ItemURI.Parse(itemUri);
                // A cached DisplayBase takes priority. Only when it is null is rootPath mapped
                // through the service using the session token in State.
                var path = DisplayBase == null ? client.MapHierarchyPath(State.Prop.Token, rootPath) : DisplayBase.Item1;

                // This is checked before any branching, so even the root-structure branch at the
                // end, which never reads path, fails when no display base can be found.
                if (path == null) throw new ArgumentException("No display base available.");

                // Items on the same system are resolved without further service calls. The base is
                // uri.Path combined with either the mapped disk path or the client path, prefixed
                // with a backslash.
                if (ItemURI.IsSameSystem(itemUri))  // We are resolving a local itemUri. This can be locally resolved.
                    return new[] { uri.Path, pathOnDisk ? "\\" + path : "\\" + Client.Path }.Combine(PathComparer.Instance);

                if (pathOnDisk)
                {
                    // localPath may come back null; the no-hit branch below then falls back to
                    // uri.Path.
                    TryGetLocalPaths(uri, out string publicPath, out string localPath);

                    // Find the document in the central workspace using the targeted uri as the search string.
                    var ws = client.WorkspaceDocumentSearch("%_targeteduris_%" + itemUri + "%", true, "POSStatus=2", false);

                    // With no hit, the result is built from the local path, or from uri.Path when
                    // there is none, plus uri.Path.
                    if (ws == null || ws.Count == 0)
                        return new[] { localPath ?? uri.Path, uri.Path }.Combine(PathComparer.Instance);

                    // At least one hit must carry the uri's HierarchyID; otherwise First throws
                    // InvalidOperationException.
                    path = ws.First(s => s.HierarchyId == uri.HierarchyID).Path;

                    return new[] { path, uri.Path }.Combine(PathComparer.Instance);
                }

                // Only reached when pathOnDisk is false.
                var children = client.GetFullRootStructure();
                // A null root structure counts as "not local", so the full path is returned.
                var localHierarchy = children != null && children.Any(s => s.HierarchyId == uri.HierarchyID);

                // Items whose hierarchy is one of the root hierarchies get the relative path. All
                // others keep the full uri path so they stay distinguishable.
                return localHierarchy ? uri.RelativePath : uri.Path;
            });
        }

        /// <summary>
        /// Gets the tree items and the HierarchyDocument positioned at the end of the path given.
        /// </summary>
        /// <param name="path">Path of the document for which to fetch the tree structure up to the given document.</param>
        public HierarchyProviderResult<Tuple<List<TreeItem>, HierarchyDocument>> GetTreeItemsDownToItemWithDocument(string path)
        {
            // Item1 holds the tree items along the path and Item2 the document at its end.
            return Try("Tree_GetTreeItemsDownToItemWithDocument", new NameValueCollectionEx(() => path), client => client.GetTreeItemsDownToItemWithDocument(path, State), client => client.GetTreeItemsDownToItemWithDocumentAsync(path));
        }
    }
}
