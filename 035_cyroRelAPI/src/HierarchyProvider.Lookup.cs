/*
 * Lookup calls on the hierarchy provider are forwarded to the server over gRPC or WCF, chosen by
 * the gRpcActive flag. Each response becomes a HierarchyProviderResult whose null list is replaced
 * by an empty one. A successful filtered read is stored in LookupCache under its repository id and
 * options, and a successful multi-row update resets that repository in the cache. Purge setup
 * fetches the current tenant's lookup repositories over WCF, then ensures the purge request and
 * purge items repositories with their views, one after the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using cyroRel.API.Breadcrumb;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.Archive.API;
using cyroRel.Common;
using cyroRel.Common.Purge;
using cyroRel.Registry;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.WCF;
using LookupOptions = Nornenia.API.LookupOptions;
using LookupOptionsWithFilters = Nornenia.API.LookupOptionsWithFilters;
using LookupUpdateMultipleRows = Nornenia.WCF.LookupUpdateMultipleRows;
using PurgeCommon = cyroRel.Common.Purge.Common;


namespace cyroRel.API
{
    /// <summary>
    /// Client side implementation of hierarchy provider. This implementation uses WCF connection to the NorneniaServer.
    /// </summary>
    public partial class HierarchyProvider : IHierarchyProviderInternal
    {
        #region Lookup

        /// <summary>
        /// Async master/link rows lookup. Reads all combinations of master and link values. Mapping always row -> row.
        /// Masters are then editable while links are not.
        /// </summary>
        /// <param name="masterRepID">Master repository id.</param>
        /// <param name="linkRepID">Link repository id.</param>
        /// <param name="linkRepValue">Used to filter master repository rows which have links to given link row.</param>
        /// <param name="lookupOptions">Lookup filters etc.</param>
        public async Task<HierarchyProviderResult<List<Dictionary<string, object>>>> Lookup_GetFilteredMasterLinkRowsAsync(int masterRepID, int linkRepID, string linkRepValue, LookupOptions lookupOptions)
        {
            // The using declaration disposes the stopwatch when the method returns, so the timing
            // covers the transport call, the result conversion and the final debug log.
            using var stopwatch = StartStopWatch();
            // LogParams is a local function rather than a value: it is handed as a delegate to the
            // debug logger and the transport call, and invoked directly to label the converted
            // result.
            NameValueCollectionEx LogParams() => new NameValueCollectionEx { { nameof(masterRepID), masterRepID }, { nameof(linkRepID), linkRepID }, { nameof(linkRepValue), linkRepValue }, { nameof(lookupOptions), lookupOptions } };
            Extensions.MyDebug(_log, LogParams);

            // A null lookupOptions is replaced by helper-built options, so neither transport
            // receives null options.
            if (lookupOptions == null) lookupOptions = LookupOptionsHelper.CreateLookupOptions(null, 1, -1);

            HierarchyProviderResult<List<Dictionary<string, object>>> result;
            // The gRPC branch also passes State. The WCF branch passes the method name as text for
            // its log. Both branches convert the response the same way.
            if (gRpcActive)
            {
                // A null list from the server becomes an empty list, so callers never need to
                // null-check Result after this conversion.
                result = (await GrpcAsync(c => c.LookupGetFilteredMasterLinkRows(masterRepID, linkRepID, linkRepValue, lookupOptions, State), LogParams))
                    .ToHierarchyProviderResultNotNull(r => r ?? new List<Dictionary<string, object>>(), LogParams());

            }
            else
                result = (await WcfAsync(c => c.LookupGetFilteredMasterLinkRowsAsync(masterRepID, linkRepID, linkRepValue, lookupOptions), LogParams, "Lookup_GetFilteredMasterLinkRowsAsync"))
                    .ToHierarchyProviderResultNotNull(r => r ?? new List<Dictionary<string, object>>(), LogParams());

            Extensions.MyDebug(_log, () => result);
            return result;
        }

        /// <summary>
        /// Async rows lookup.
        /// </summary>
        /// <param name="repositoryId">Repository id.</param>
        /// <param name="lookupOptions">Lookup filters etc.</param>
        public async Task<HierarchyProviderResult<List<Dictionary<string, object>>>> Lookup_GetRowsFiltered(int repositoryId, LookupOptionsWithFilters lookupOptions)
        {
            using var stopwatch = StartStopWatch();
            NameValueCollectionEx LogParams() => new NameValueCollectionEx { { nameof(repositoryId), repositoryId }, { nameof(lookupOptions), lookupOptions } };
            Extensions.MyDebug(_log, LogParams);

            HierarchyProviderResult<List<Dictionary<string, object>>> result;
            if (gRpcActive)
            {
                result = (await GrpcAsync(c => c.LookupGetRowsFiltered(repositoryId, lookupOptions, State), LogParams))
                    .ToHierarchyProviderResultNotNull(r => r ?? new List<Dictionary<string, object>>(), LogParams());

            }
            else
                result = (await WcfAsync(c => c.LookupGetRowsFilteredAsync(repositoryId, lookupOptions), LogParams, "Lookup_GetRowsFiltered"))
                    .ToHierarchyProviderResultNotNull(r => r ?? new List<Dictionary<string, object>>(), LogParams());

            // Only successful reads are stored. A failed call leaves any cached map for this
            // repository and options untouched.
            if (result.IsSuccess)
            {
                // The map is stored under both the repository id and the options, so differently
                // filtered reads of one repository are kept as separate entries.
                LookupCache.SetMap(repositoryId, lookupOptions, result.Result);
            }

            Extensions.MyDebug(_log, () => result);
            return result;
        }

        /// <summary>
        /// Async update of multiple lookup rows.
        /// </summary>
        public async Task<HierarchyProviderResult<List<LookupUpdateMultipleRows>>> Lookup_UpdateMultipleRowsAsync(string itemUriText, int repositoryId, List<Dictionary<string, object>> values)
        {
            using var stopwatch = StartStopWatch();
            NameValueCollectionEx LogParams() => new NameValueCollectionEx { { nameof(itemUriText), itemUriText }, { nameof(repositoryId), repositoryId }, { nameof(values), values } };
            Extensions.MyDebug(_log, LogParams);

            HierarchyProviderResult<List<LookupUpdateMultipleRows>> result;
            if (gRpcActive)
            {
                result = (await GrpcAsync(c => c.LookupUpdateMultipleRows(itemUriText, repositoryId, values, State), LogParams))
                    .ToHierarchyProviderResultNotNull(r => r ?? new List<LookupUpdateMultipleRows>(), LogParams());

            }
            else
                result = (await WcfAsync(c => c.LookupUpdateMultipleRowsAsync(itemUriText, repositoryId, values), LogParams, "Lookup_UpdateMultipleRowsAsync"))
                    .ToHierarchyProviderResultNotNull(r => r ?? new List<LookupUpdateMultipleRows>(), LogParams());

            // The reset follows only a successful update, because cached maps for this repository
            // no longer match the changed rows. A failed update keeps the cache as it was.
            if (result.IsSuccess)
            {
                LookupCache.Reset(repositoryId);
            }
            Extensions.MyDebug(_log, () => result);
            return result;
        }

        #endregion


        /// <summary>
        /// Ensures all things needed for Purge Module. Ensures Lookup Repository for Purge Request.
        /// </summary>
        /// <returns></returns>
        public async Task<HierarchyProviderResult> PurgeRequest_EnsureLookupsAsync()
        {
            using var _ = StartStopWatch();
            // The result starts as failed and is switched to success only after both repositories
            // are ensured. Any exception in between leaves it failed.
            var result = TaskResultTools.NewFailedHierarchyProviderResult();
            try
            {
                // A missing tenant id falls back to 0 here, for the repository listing call only.
                int currentTenantId = await this.GetCurrentTenantId() ?? 0;

                var allLookupsResult = await WcfAsync(c => c.AdminGetLookupRepositoriesAsync(currentTenantId), includeTakeValueToLogText: "PurgeRequest_EnsureLookupsAsync");
                var allLookups = allLookupsResult.ResultOrThrow("PurgeRequest_EnsureLookupsAsync");

                // Here .Value is read without a fallback. A null tenant id throws
                // InvalidOperationException, which the catch below turns into a failed result.
                var tenantId = (await this.GetCurrentTenantId()).Value;

                // The request repository is ensured first. Its definition and view URIs are both
                // built from the same tenant id.
                await EnsurePurgeLookupRepositoryAsync(
                    definitionUri: PurgeCommon.LookupRequest(tenantId),
                    tenantId: tenantId,
                    viewUri: PurgeCommon.ViewRequest(tenantId),
                    viewDisplayName: "Repository for viewing PurgeRequests (request)");

                // The items repository is ensured only after the request repository call has
                // completed, since the two awaits run in sequence.
                await EnsurePurgeLookupRepositoryAsync(
                    definitionUri: PurgeCommon.LookupItems(tenantId),
                    tenantId: tenantId,
                    viewUri: PurgeCommon.ViewItems(tenantId),
                    viewDisplayName: "Repository for viewing PurgeRequests (items)");

                TaskResultTools.SetSuccess(result);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and recorded on the result instead of being rethrown, so
                // callers must check the returned result to detect failure.
                _log.Error($"Unable to ensure the purge request! {ex.Message}", ex);
                TaskResultTools.SetFailed(result, ex);
            }
            Extensions.MyDebug(_log, () => result);
            return result;
        }
    }
}
