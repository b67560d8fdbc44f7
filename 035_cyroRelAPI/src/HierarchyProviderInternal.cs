using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using Grpc.Core;
using HierarchyCommon;
using cyroRel.API.Service;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common.Notes;
using cyroRel.Common.Pagination;
using Microsoft.Extensions.Logging;
using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.WCF;

namespace cyroRel.API
{
    public partial class HierarchyProvider
    {
        #region Misc

#if OLDER_VERSION_OF_GETUSERRESOURCES // HierarchyProvider.General.cs holds the built GetUserResources (the one IHierarchyProvider declares)
        /// <summary>
        /// This is the only call in this file that goes through the async WCF/gRPC helper. The
        /// first lambda builds the parameter set used for logging the call.
        /// </summary>
        public Task<UserResourcesQueryResult> GetUserResources(UserResourcesQueryRequest request)
        {
            return WcfGrpcAsync<UserResourcesQueryResult>(() => new NameValueCollectionEx(new { request }),
                bus => bus.GetUserResources(request, State)
            );
        }
#endif

        #endregion

        #region ItemNote

        HierarchyProviderResult<UserNote> IHierarchyProviderInternal.ItemNotes_Create(string itemUri, UserNote newUserNote)
        {
            var result = new HierarchyProviderResult<UserNote>();

            // WcfGrpc takes three delegates: the parameters for logging, the WCF call, which needs
            // the session State, and the gRPC call, which does not take State. The result object
            // created above is always replaced by this return value.
            result = WcfGrpc<UserNote>(
                () => new NameValueCollectionEx(new { itemUri, newUserNote }),
                bus => bus.UserNote_Create(itemUri, newUserNote, State),
                (bus) => bus.ItemNotes_CreateAsync(itemUri, newUserNote)
            );

            return result;
        }

        HierarchyProviderResult<List<UserNote>> IHierarchyProviderInternal.ItemNotes_Read(string itemUri, long? comment_id, int? pageSize, int? pageNum)
        {
            var result = new HierarchyProviderResult<List<UserNote>>();

            result = WcfGrpc<List<UserNote>>(
                () => new NameValueCollectionEx(new { itemUri, comment_id, pageSize, pageNum }),
                bus => bus.UserNote_Read(itemUri, comment_id, pageSize, pageNum, State), 
                (bus) => bus.ItemNotes_ReadAsync(itemUri, comment_id, pageSize, pageNum));

            return result;
        }

        HierarchyProviderResult<UserNote> IHierarchyProviderInternal.ItemNotes_Modify(string itemUri, UserNote toModifyUserNote)
        {
            var result = new HierarchyProviderResult<UserNote>();

            result = WcfGrpc<UserNote>(
                () => new NameValueCollectionEx(new { itemUri, toModifyUserNote }),
                bus => bus.UserNote_Modify(itemUri, toModifyUserNote, State),
                (bus) => bus.ItemNotes_ModifyAsync(itemUri, toModifyUserNote));

            return result;
        }

        /// <summary>
        /// This overload is chosen by the note type: ItemNote routes to
        /// ItemNotes_Create/ItemNotes_CreateNoteAsync, while the UserNote overload uses
        /// UserNote_Create/ItemNotes_CreateAsync.
        /// </summary>
        HierarchyProviderResult<ItemNote> IHierarchyProviderInternal.ItemNotes_Create(string itemUri, ItemNote itemNote)
        {
            var result = new HierarchyProviderResult<ItemNote>();

            result = WcfGrpc<ItemNote>(
                () => new NameValueCollectionEx(new { itemUri, itemNote }),
                bus => bus.ItemNotes_Create(itemUri, itemNote, State),
                (bus) => bus.ItemNotes_CreateNoteAsync(itemUri, itemNote));

            return result;
        }

        HierarchyProviderResult<ListItemNotesResult> IHierarchyProviderInternal.ItemNotes_List(ListItemNotesRequest request)
        {
            var result = new HierarchyProviderResult<ListItemNotesResult>();

            result = WcfGrpc<ListItemNotesResult>(
                () => new NameValueCollectionEx(new { request }),
                bus => bus.ItemNotes_List(request, State),
                (bus) => bus.ItemNotes_ListAsync(request));

            return result;
        }

        HierarchyProviderResult<ItemNote> IHierarchyProviderInternal.ItemNotes_Modify(string itemUri, ItemNote itemNote)
        {
            var result = new HierarchyProviderResult<ItemNote>();

            result = WcfGrpc<ItemNote>(
                () => new NameValueCollectionEx(new { itemUri, itemNote }),
                bus => bus.ItemNotes_Modify(itemUri, itemNote, State),
                (bus) => bus.ItemNotes_ModifyNoteAsync(itemUri, itemNote));

            return result;
        }

        /// <summary>
        /// comment_id is a required long here, unlike ItemNotes_Read, where null is passed through.
        /// </summary>
        HierarchyProviderResult<bool> IHierarchyProviderInternal.ItemNotes_Delete(string itemUri, long comment_id)
        {
            var result = new HierarchyProviderResult<bool>();

            result = WcfGrpc(
                () => new NameValueCollectionEx(new { itemUri, comment_id }),
                bus => bus.ItemNotes_Delete(itemUri, comment_id, State),
                (bus) => bus.ItemNotes_DeleteAsync(itemUri, comment_id));

            return result;
        }
        #endregion

        #region Lookup

        /// <summary>
        /// All four arguments are forwarded unchanged. The rows come back as column-name to value
        /// dictionaries.
        /// </summary>
        HierarchyProviderResult<List<Dictionary<string, object>>> IHierarchyProviderInternal.LookupGetFilteredMasterLinkRows(int masterRepID, int linkRepID, string linkRepValue, LookupOptions lookupOptions)
        {
            var result = new HierarchyProviderResult<List<Dictionary<string, object>>>();

            result = WcfGrpc<List<Dictionary<string, object>>>(
                () => new NameValueCollectionEx(new { masterRepID, linkRepID, linkRepValue, lookupOptions }),
                bus => bus.LookupGetFilteredMasterLinkRows(masterRepID, linkRepID, linkRepValue, lookupOptions, State),
                (bus) => bus.LookupGetFilteredMasterLinkRowsAsync(masterRepID, linkRepID, linkRepValue, lookupOptions));

            return result;
        }

        /// <summary>
        /// Each dictionary in values is one row to write into repository repositoryId, scoped by
        /// itemUriText.
        /// </summary>
        HierarchyProviderResult<List<LookupUpdateMultipleRows>> IHierarchyProviderInternal.LookupUpdateMultipleRows(string itemUriText, int repositoryId, List<Dictionary<string, object>> values)
        {
            var result = new HierarchyProviderResult<List<LookupUpdateMultipleRows>>();

            result = WcfGrpc(
                () => new NameValueCollectionEx(new { itemUriText, repositoryId, values }),
                bus => bus.LookupUpdateMultipleRows(itemUriText, repositoryId, values, State), 
                (bus) => bus.LookupUpdateMultipleRowsAsync(itemUriText, repositoryId, values));

            return result;
        }

        /// <summary>
        /// seqId lists the row sequence ids to delete, and all of them go in a single call.
        /// </summary>
        HierarchyProviderResult<bool> IHierarchyProviderInternal.LookupDeleteRows(string itemUriText, int repositoryId, List<int> seqId)
        {
            var result = new HierarchyProviderResult<bool>();

            result =  WcfGrpc(
                () => new NameValueCollectionEx(new {itemUriText, repositoryId, seqId}),
                bus => bus.LookupDeleteRows(itemUriText, repositoryId, seqId, State), (bus) => bus.LookupDeleteRowsAsync(itemUriText, repositoryId, seqId));

            return result;
        }

        HierarchyProviderResult<List<RepositoryField>> IHierarchyProviderInternal.LookupGetFields(int repositoryId)
        {
            var result = new HierarchyProviderResult<List<RepositoryField>>();

            result = WcfGrpc(
                () => new NameValueCollectionEx(new { repositoryId }),
                bus => bus.LookupGetFields(repositoryId, State), (bus) => bus.LookupGetFieldsAsync(repositoryId));

            return result;
        }

        HierarchyProviderResult<List<Dictionary<string, object>>> IHierarchyProviderInternal.LookupGetRowsFiltered(int repositoryId, LookupOptionsWithFilters lookupOptions)
        {
            var result = new HierarchyProviderResult<List<Dictionary<string, object>>>();

            result = WcfGrpc<List<Dictionary<string, object>>>(
                () => new NameValueCollectionEx(new { repositoryId, lookupOptions  }),
                bus => bus.LookupGetRowsFiltered(repositoryId, lookupOptions, State),
                (bus) => bus.LookupGetRowsFilteredAsync(repositoryId, lookupOptions));

            return result;
        }

        #endregion Lookup


        #region PurgeRequest

        /// <summary>
        /// Ensures a lookup repository named lookupName exists in allLookups. If none matches, it
        /// creates one as a view over viewName for the tenant. Matching is by exact, case-sensitive
        /// RepositoryName, and only the first match is used.
        /// </summary>
        async Task<HierarchyProviderResult> IHierarchyProviderInternal.PurgeRequest_EnsureLookupsAsync(List<LookupRepository> allLookups, int tenantId, string lookupName, string viewName, string description)
        {
            try
            {
                var requestRep = allLookups.FirstOrDefault(r => r.RepositoryName == lookupName);
                if (requestRep == null)
                {
                    requestRep = new LookupRepository
                    {
                        TenantId = tenantId,
                        RepositoryName = lookupName,
                        Owner = null,
                        RepositoryDesc = description,
                        TableName = viewName,
                        IsView = true
                    };

                    // ResultOrThrow turns a failed admin call into an exception, so the new id is
                    // only assigned on success. The created repository is not added to allLookups,
                    // so a second call with the same list would try to create it again.
                    requestRep.RepositoryId = (await WcfAsync(a => a.AdminCreateLookupRepositoryAsync(requestRep), function: "PurgeRequest_EnsureLookupsAsync")).ResultOrThrow("PurgeRequest_EnsureLookupsAsync");
                    // Logging is passed as a lambda so the message string is only built if the
                    // info level is enabled.
                    _log.InfoCmn(() => $"PurgeRequest: Created Repository '{requestRep.RepositoryName}' for '{requestRep.TableName}', got id: {requestRep.RepositoryId}", "PurgeRequest_EnsureLookupsAsync");
                }
                else
                {
                    _log.InfoCmn(() => $"PurgeRequest: found Repository '{requestRep.RepositoryName}' for '{requestRep.TableName}', with id: {requestRep.RepositoryId}", "PurgeRequest_EnsureLookupsAsync");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the lookup name and then rethrown unchanged, so callers
                // see the original exception and stack.
                _log.Error($"Error creating the lookup {lookupName}!", ex);
                throw;
            }
            // Success returns null rather than a result object, so callers must not read State
            // from it.
            return null;
        }
        #endregion

        #region QualityControl

        #endregion

        #region Security

        HierarchyProviderResult<bool> IHierarchyProviderInternal.IsDocumentOperationAllowed(string docUriOrLink, DocumentRights right)
        {
            var result = new HierarchyProviderResult<bool>();

            // The first argument is always null and the property list is always a new empty list,
            // so the check depends only on the right and docUriOrLink.
            result = WcfGrpc<bool>(
                () => new NameValueCollectionEx(new { docUriOrLink, right }),
                bus => bus.IsDocumentOperationAllowed(null, right, docUriOrLink, new List<NameValue>(), State), 
                (bus) => bus.IsDocumentOperationAllowedAsync(null, right, docUriOrLink, new List<NameValue>()));

            return result;
        }

        /// <summary>
        /// Same check, but it forwards the caller's properties. Those properties are also included
        /// in the logged parameters.
        /// </summary>
        HierarchyProviderResult<bool> IHierarchyProviderInternal.IsDocumentOperationAllowed(string docUriOrLink, DocumentRights right, List<NameValue> properties)
        {
            var result = new HierarchyProviderResult<bool>();

            result = WcfGrpc<bool>(
                () => new NameValueCollectionEx(new { docUriOrLink, right, properties }),
                bus => bus.IsDocumentOperationAllowed(null, right, docUriOrLink, properties, State),
                (bus) => bus.IsDocumentOperationAllowedAsync(null, right, docUriOrLink, properties));

            return result;
        }


        /// <summary>
        /// Folder checks go through the generic item-operation call. Again the first argument is
        /// null and no properties are sent.
        /// </summary>
        HierarchyProviderResult<bool> IHierarchyProviderInternal.IsFolderOperationAllowed(string itemUri, FolderRights right)
        {
            var result = new HierarchyProviderResult<bool>();

            result = WcfGrpc<bool>(
                () => new NameValueCollectionEx(new { itemUri, right }),
                bus => bus.IsItemOperationAllowed(null, right, itemUri, new List<NameValue>(), State), 
                (bus) => bus.IsItemOperationAllowedAsync(null, right, itemUri, new List<NameValue>()));

            return result;
        }
        #endregion

        #region Search

        HierarchyProviderResult<SearchForm> IHierarchyProviderInternal.GetSearchForm(int formId)
        {
            var result = new HierarchyProviderResult<SearchForm>();

            result = WcfGrpc<SearchForm>(
                () => new NameValueCollectionEx(new { formId }),
                bus => bus.GetSearchForm(formId, State), 
                (bus) => bus.GetSearchFormAsync(formId));

            return result;
        }


        HierarchyProviderResult<SearchQuery> IHierarchyProviderInternal.SearchQuery_Create(IList<KeyValuePair<string, string>> data)
        {
            var result = new HierarchyProviderResult<SearchQuery> { State = false };

            var searchParams = new Dictionary<string, string>();
            // Duplicate keys are folded into one entry by joining their values with ';'. For
            // example, (a,"1"),(a,"2"),(a,null) becomes a = "1;2;". Both branches below produce
            // the same joined string, so the check for an existing ';' changes nothing in the
            // outcome.
            foreach (var d in data)
            {
                if (searchParams.ContainsKey(d.Key))
                {
                    // A later null value is appended as an empty segment. The first value for a
                    // key is stored as given, so it may be null; a null first value followed by a
                    // repeat of that key throws when Contains is called on it.
                    var value = d.Value ?? string.Empty;
                    if (searchParams[d.Key].Contains(";"))
                        searchParams[d.Key] = searchParams[d.Key] + ";" + value;
                    else
                    {
                        var oldValue = searchParams[d.Key];
                        searchParams[d.Key] = oldValue + ";" + value;
                    }
                    continue;
                }
                // The first occurrence of a key keeps its original order position and its value
                // unchanged, including null.
                searchParams.Add(d.Key, d.Value);
            }

            // The data must contain SearchCommon.PARAM_FORMID with an integer value. If it is
            // missing, the dictionary lookup throws KeyNotFoundException. If it is non-numeric,
            // null or a joined "1;2" from a duplicate key, int.Parse throws. No exception here is
            // caught, so the caller gets the throw rather than a result with State false.
            var searchQueryResult = new SearchQuery
            {
                Criteria = SearchQuery.Criterias.Basic,
                SearchParameters = searchParams,
                FormId = int.Parse(searchParams[SearchCommon.PARAM_FORMID]),
                SubCriteria = "commonSearch"
            };

            // This method never calls the service; the query is built locally and only returned.
            // The result created at the top with State = false is never returned.
            return new HierarchyProviderResult<SearchQuery>() { Result = searchQueryResult, State = true };
        }

        HierarchyProviderResult<List<TreeItem>> IHierarchyProviderInternal.SearchFreeTextLevel(SearchQuery query, int level)
        {
            var result = new HierarchyProviderResult<List<TreeItem>>();

            result = WcfGrpc<List<TreeItem>>(
                () => new NameValueCollectionEx(new { query, level }),
                bus => bus.SearchFreeTextLevel(query, level, State), 
                (bus) => bus.SearchFreeTextLevelAsync(query, level));

            return result;
        }
        HierarchyProviderResult<List<SearchResultFormat>> IHierarchyProviderInternal.SearchFreeTextFormats(SearchQuery query)
        {
            var result = new HierarchyProviderResult<List<SearchResultFormat>>();

            result = WcfGrpc<List<SearchResultFormat>>(
                () => new NameValueCollectionEx(new { query }),
                bus => bus.SearchFreeTextFormats(query, State), 
                (bus) => bus.SearchFreeTextFormatsAsync(query));

            return result;
        }

        HierarchyProviderResult<SearchResultCustom> IHierarchyProviderInternal.SearchFreeTextCustom(SearchQuery query, List<string> names)
        {
            var result = new HierarchyProviderResult<SearchResultCustom>();

            result = WcfGrpc<SearchResultCustom>(
                () => new NameValueCollectionEx(new { query, names }),
                bus => bus.SearchFreeTextCustom(query, names, State), 
                (bus) => bus.SearchFreeTextCustomAsync(query, names));

            return result;
        }

        #endregion Search

    }
}
