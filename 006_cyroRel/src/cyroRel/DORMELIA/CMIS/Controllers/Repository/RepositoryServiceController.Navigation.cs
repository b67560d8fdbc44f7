/*
 * Answers CMIS navigation requests on the shared "{repositoryId}/folder" route (parent, parents,
 * children, descendants, folder tree) and handles object deletion; the selector or action
 * attribute on each action decides which one runs. Each action resolves the repository through
 * GetRepository into an API object and its database info, normalises the filter with
 * RequestFilter, queries the repository API and then applies the property filter to what comes
 * back. GetChildren merges folders and documents into one list, sorts it in memory through
 * CreateSort and SortCmisObjects, then pages it. DeleteObject removes folders directly and passes
 * documents to the WCF service inside a repository callback.
 */
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Routing;
using cyroRel.Core.API.Extensions.ClientProvider;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;
using Nornenia.Archive;
using Nornenia.Unify.Common;
using cyroRel.DORMELIA.CMIS.Query;
using SearchOrder = cyroRel.DORMELIA.CMIS.Query.SearchOrder;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository
{
    public partial class RepositoryServiceController : ControllerBase
    {
        #region CMIS >> Navigation Services
        /// <summary>
        /// Selected by the parent selector; the literal id "root" is rejected with invalidArgument
        /// before any repository is looked up.
        /// </summary>
        [HttpGet("{repositoryId}/folder")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        [QueryParameterCmisSelector(CmisSelector.parent)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<CmisObject> GetFolderParent(
            string repositoryId,
            [FromQuery] string objectId,
            [FromQuery] string filter,
            [FromQuery] bool? succinct)
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, succinct: {succinct})",
                repositoryId, GetMethodName(), objectId, filter, succinct);

            filter = RequestFilter(filter)!;

            if (objectId == "root")
            {
                throw new CmisException(CmisErrorType.invalidArgument, "Cannot get parent of a root folder");
            }

            var (repoApi, repoDb) = GetRepository(repositoryId);
            // Details leave out allowable actions, and no filter is passed to the query;
            // ApplyFilter trims the properties afterwards.
            var details = CmisObjectDetails.Create(succinct, false, false)!; // Filter will be applied separately
            // srcEid stays null when objectId does not parse as a CmisEID.
            var srcEid = CmisEID.TryParse(objectId)?.Eid;
            // A missing objectId is passed on as "root".
            var result = repoApi.GetParentFolder(repoDb, objectId ?? "root", srcEid, details);
            if (result == null)
            {
                // A missing parent is returned as an objectNotFound error response rather than
                // thrown.
                return LogAndReturnError(repositoryId, new CmisException(CmisErrorType.objectNotFound,
                    $"Unable to find the parent folder of the folder: '{objectId}'."), GetMethodName());
            }

            ApplyFilter(result, filter, details);

            return result;
        }

        /// <summary>
        /// Returns a list holding at most one item, the single parent found by GetParentFolder.
        /// </summary>
        [HttpGet("{repositoryId}/folder")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        [QueryParameterCmisSelector(CmisSelector.parents)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<List<CmisObjectParentResultItem>> GetObjectParents(
            string repositoryId,
            [FromQuery] string objectId,
            [FromQuery] string filter,
            [FromQuery] IncludeRelationship? includeRelationships,
            [FromQuery] string renditionFilter,
            [FromQuery] bool? includeAllowableActions,
            [FromQuery] bool? includeRelativePathSegment,
            [FromQuery] bool? succinct,
            [FromQuery] string? token = null)
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, succinct: {succinct})",
                repositoryId, GetMethodName(), objectId, filter, succinct);

            filter = RequestFilter(filter)!;
            var (repoApi, repoDb) = GetRepository(repositoryId);

            var srcObjectId = CmisEID.TryParse(objectId);
            var srcEid = srcObjectId?.Eid;
            var details = CmisObjectDetails.Create(succinct, false, includeAllowableActions)!;

            var resultList = new List<CmisObjectParentResultItem>();
            // This context is shared by the document or folder lookup used for the relative path
            // segment.
            using var dbCtx = repoDb.CreateDbContext();

            var result = repoApi.GetParentFolder(repoDb, objectId, srcEid, details);
            if (result is not null)
            {
                string? path = null;
                // RelativePathSegment stays null unless includeRelativePathSegment is explicitly
                // true.
                if (includeRelativePathSegment == true)
                {
                    // Get the full name in the path
                    var childDetails = new CmisObjectDetails(true, false, false);
                    // An id that parses as an EID is looked up as a document; any other id is
                    // looked up as a folder.
                    if (srcEid is not null && srcObjectId is not null)
                    {
                        var srcDocument = repoApi.GetDocument(repoDb, srcObjectId, childDetails, false, dbCtx)!;
                        path = srcDocument.FindName();
                    }
                    else
                    {
                        var srcFolder = repoApi.GetFolder(repoDb, objectId, childDetails, dbCtx);
                        path = srcFolder?.FindName();
                    }
                }

                // ApplyFilter's return value replaces result, so the filtered object is what goes
                // into the list.
                result = ApplyFilter(result, filter, details);
                resultList.Add(new CmisObjectParentResultItem{Object=result!, RelativePathSegment=path});
            }

            // With no parent found the list is empty and the call still succeeds, unlike
            // GetFolderParent.
            return resultList;
        }

        [HttpGet("{repositoryId}/folder")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        [QueryParameterCmisSelector(CmisSelector.children)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<CmisObjectPageResult<CmisObjectWithPath>> GetChildren(
            string repositoryId,
            [FromQuery] string objectId,
            [FromQuery] int? maxItems,
            [FromQuery] int? skipCount,
            [FromQuery] string filter,
            [FromQuery] bool? includeAllowableActions,
            [FromQuery] IncludeRelationship? includeRelationships,
            [FromQuery] string? renditionFilter,
            [FromQuery] string orderBy,
            [FromQuery] bool? includePathSegment,
            [FromQuery] bool? succinct,
            [FromQuery] string? token = null)
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, succinct: {succinct})",
                repositoryId, GetMethodName(), objectId, filter, succinct);

            // A missing objectId lists the children of the root folder.
            objectId ??= "root";
            var details = CmisObjectDetails.Create(succinct, false, includeAllowableActions)!;
            filter = RequestFilter(filter)!;

            var includePath = includePathSegment ?? false;
            // sqlFilter may be null, and then no property filtering is done below.
            var sqlFilter = ResultFilter.TryCreateFilter(filter);
            var (repoApi, repoInfo) = GetRepository(repositoryId);
            using var dbCtx = repoInfo.CreateDbContext();
            var folder = repoApi.GetFolder(repoInfo, objectId, details, null, false);

            var skip = skipCount ?? 0;
            // -1 stands for "no maxItems", meaning no page limit.
            var take = maxItems ?? -1;
            // One row past the page is fetched so hasMore can be detected; e.g. skip 10, take 5
            // gives maxCount 16, while no maxItems gives -1 for unlimited.
            var maxCount = take >= 0 ? skip + take + 1 : -1;

            // Let's get the correct number of folders and documents (for sorting purposes - in order for the sort to work correctly,
            // we need to get the exact number of nested folders and documents, less the maxItems, otherwise the sort would not work correctly)
            var (folders, numFolders) = repoApi.GetFolderChildren(repoInfo, objectId, details, 0,
                maxCount, orderBy, true, dbCtx); // Number of nested folders (less the maxItems) will decide how many documents will have to be retrieved
            // A negative count from the repository is clamped to zero before documents are added
            // to it.
            if (numFolders < 0)
                numFolders = 0;

            // Documents are only needed for the rows up to maxCount that folders did not fill; e.g.
            // skip 0, take 5 (6 rows) with 3 folders leaves 3. With take 0 or no maxItems this is
            // -1.
            var numDocsToReturn = (take > 0) ? maxCount - folders.Count : -1;
            // Documents are loaded when some rows are still free or when no page limit was given.
            if (numDocsToReturn > 0 || maxItems == null)
            {
                var (docs, numDocs) = repoApi.GetFolderDocuments(repoInfo, objectId, details, 0, maxCount, orderBy, dbCtx);

                // Documents join the list only if folders have not already filled maxCount rows or
                // there is no limit.
                if (folders.Count < maxCount || take == -1) // Add documents to the folders list only when we have to (folders count is less than the maxItems value or when maxItems is not provided)
                {
                    folders.AddRange(docs);
                    // docs is filtered here, and the objects of the final page are filtered again
                    // further down.
                    sqlFilter?.Apply(docs);                        // Apply sqlFilter on 'docs' list
                }
                // numFolders now becomes the total of folders plus documents, reported as
                // NumItems.
                if (numDocs > 0)
                    numFolders += numDocs;
            }
            else
            {
                // Only one document is requested here, so that numDocs still yields the document
                // count for NumItems.
                var (_, numDocs) = repoApi.GetFolderDocuments(repoInfo, objectId, details, 0, 1, orderBy, dbCtx);
                if (numDocs > 0)
                    numFolders += numDocs;
            }

            // With no usable orderBy, sorting falls back to cmis:name ascending.
            var sort = CreateSort(orderBy);
            // Sorting happens in memory after folders and documents are merged, so both kinds are
            // ordered together before paging.
            folders = SortCmisObjects(folders, sort);
            var hasMore = false;
            var result = folders.Skip(skip);
            if (take >= 0)
            {
                // E.g. 16 rows, skip 10, take 5 gives 1 row left over, so hasMore is true; with no
                // limit hasMore stays false.
                hasMore = folders.Count - skip - take > 0;
                result = result.Take(take);
            }
            CmisObjectPageResult<CmisObjectWithPath> resultSet = new()
            {
                NumItems = numFolders,
                HasMoreItems = hasMore,
                Objects = result.Select(s => CmisObjectWithPath.Create(s, includePath)!).ToList()
            };

            // Apply filter
            if (sqlFilter != null)
            {
                // Entries whose Object is null are left as they are.
                foreach (var obj in resultSet.Objects)
                {
                    if (obj.Object is not null)
                    {
                        sqlFilter.Apply(obj.Object);
                    }
                }
            }

            return resultSet;
        }

        /// <summary>
        /// Returns the input list itself when there is no sort order; otherwise it builds a new
        /// list.
        /// </summary>
        private List<CmisObject> SortCmisObjects(List<CmisObject> objects, List<SearchOrder>? order)
        {
            if (order == null || order.Count == 0)
            {
                return objects;
            }

            IOrderedEnumerable<CmisObject>? sorted = null;
            try
            {
                foreach (var sort in order)
                {
                    if (sorted == null)
                    {
                        // The first SearchOrder becomes the primary key, read with GetValue and
                        // null as the fallback, so objects missing the column still get a key.
                        sorted = sort.Ascending
                            ? objects.OrderBy(x => x.GetValue<object>(sort.Column, null))
                            : objects.OrderByDescending(x => x.GetValue<object>(sort.Column, null));
                    }
                    else
                    {
                        // Each later SearchOrder breaks ties left by the keys before it.
                        sorted = sort.Ascending
                            ? sorted.ThenBy(x => x.GetValue<object>(sort.Column, null))
                            : sorted.ThenByDescending(x => x.GetValue<object>(sort.Column, null));
                    }
                }
            }
            catch (Exception ex)
            {
                // The sort order is logged with the exception, which is then rethrown to the
                // caller.
                _logger.LogWarning(ex, "Error sorting the result by '{order}'", order.ToStringEx());
                throw;
            }
            // sorted is non-null here because the order list held at least one entry.
            return sorted?.ToList() ?? objects;
        }
        
        /// <summary>
        /// Splits orderBy on commas, trims each part and drops empty ones, then parses each with
        /// ParseSortOrder; e.g. "a, ,b" yields two entries, while null, "" or " , " yields the
        /// default cmis:name ascending.
        /// </summary>
        private static List<SearchOrder>? CreateSort(string? orderBy)
            => orderBy?.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
                .Select(x => ParseSortOrder(x))
                .ToList() is { Count: > 0 } orderParsed ? orderParsed : [new SearchOrder("cmis:name", ascending: true)];

        /// <summary>
        /// Selected by the descendants selector.
        /// </summary>
        [HttpGet("{repositoryId}/folder")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        [QueryParameterCmisSelector(CmisSelector.descendants)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<List<CmisObjectTreeResultItem>> GetDescendants(
            string repositoryId,
            [FromQuery] string objectId,
            [FromQuery] int? depth,
            [FromQuery] string filter,
            [FromQuery] IncludeRelationship? includeRelationships,
            [FromQuery] string renditionFilter,
            [FromQuery] bool? includeAllowableActions,
            [FromQuery] bool? includePathSegment)
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, depth: {depth})",
                repositoryId, GetMethodName(), objectId, filter, depth);

            var (repoApi, repoInfo) = GetRepository(repositoryId);

            filter = RequestFilter(filter)!;
            objectId ??= "root";
            // A missing depth or -1 becomes int.MaxValue, meaning no depth limit; other values are
            // passed on unchanged.
            var maxDepth = depth ?? -1;
            if (maxDepth == -1) maxDepth = int.MaxValue;
            var fFilter = ResultFilter.TryCreateFilter(filter);
            using var dbCtx = repoInfo.CreateDbContext();

            // The tree is built by GetDocumentsTreeLevel using one shared database context and the
            // parsed result filter.
            var result = GetDocumentsTreeLevel(repositoryId, objectId, filter, includeRelationships, renditionFilter, includeAllowableActions, includePathSegment, repoApi, repoInfo, maxDepth, dbCtx, fFilter);
            return result;
        }

        /// <summary>
        /// Selected by the folderTree selector.
        /// </summary>
        [HttpGet("{repositoryId}/folder")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        [QueryParameterCmisSelector(CmisSelector.folderTree)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<List<CmisObjectTreeResultItem>> GetFolderTree(
            string repositoryId,
            [FromQuery] string objectId,
            [FromQuery] int? depth,
            [FromQuery] string filter,
            [FromQuery] IncludeRelationship? includeRelationships,
            [FromQuery] string renditionFilter,
            [FromQuery] bool? includeAllowableActions,
            [FromQuery] bool? includePathSegment)
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, depth: {depth})",
                repositoryId, GetMethodName(), objectId, filter, depth);

            var (repoApi, repoInfo) = GetRepository(repositoryId);

            filter = RequestFilter(filter)!;
            objectId ??= "root";
            // Details are always succinct here, whatever the request asks for.
            var details = CmisObjectDetails.Create(true, false, includeAllowableActions)!;
            var fFilter = ResultFilter.TryCreateFilter(filter);
            var maxDepth = depth ?? -1;
            if (maxDepth == -1) maxDepth = int.MaxValue;
            using var dbCtx = repoInfo.CreateDbContext();

            // The same details object is passed in two argument positions of GetFolderTreeItems.
            var result = GetFolderTreeItems(repositoryId, objectId, filter, includeRelationships, renditionFilter, details, includePathSegment, repoApi, repoInfo, maxDepth, dbCtx, fFilter, details);
            return result;
        }

        #endregion
        #region CMIS >> Object Services
        /// <summary>
        /// Delete arrives as a POST on the folder route, selected by the delete action; allVersions
        /// defaults to true.
        /// </summary>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        [QueryParameterCmisAction(CmisAction.delete)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult> DeleteObject(string repositoryId, [FromQueryOrForm] string objectId,
            [FromQueryOrForm] bool? allVersions = true)
        {
            // A null or empty objectId is rejected before anything is logged or looked up.
            if (String.IsNullOrEmpty(objectId))
            {
                throw new CmisException(CmisErrorType.invalidArgument,
                    "The parameter 'objectId' is required!");
            }

            _logger.LogInformation("{Repository}: {Method:l} {objectId} (allVersions: {allVersions})",
                repositoryId, GetMethodName(), objectId, allVersions);

            // The root folder can never be deleted.
            if (objectId == "root")
            {
                throw new CmisException(CmisErrorType.constraint,
                    "The root folder cannot be deleted!");
            }

            var (repInfo, dbInfo) = GetRepository(repositoryId);
            // An id that does not parse as a CmisEID is treated as a folder id.
            var srcId = CmisEID.TryParse(objectId);
            // it is a folder we can simply delete it
            if (srcId is null)
            {
                // Folders are removed through the repository API alone, without the WCF service.
                repInfo.DeleteFolder(dbInfo, objectId);
                return Ok();
            }

            // The WCF service is resolved from the request's services only on the document path.
            var wcfApi = HttpContext.RequestServices.GetRequiredService<ICyroRelWcf>();
            // Only an explicit false is rejected; null is treated as deleting all versions.
            if (allVersions == false)
            {
                throw new CmisException(CmisErrorType.constraint,
                    "The deletion of a specific version is not supported (allVersions=false)");
            }

            // it is a document we shall use Wcf
            var doPurge = !repInfo.LogicalDelete;
            // DeleteDocument hands the resolved document to this callback, which performs the
            // actual removal through the WCF service.
            await repInfo.DeleteDocument(dbInfo, srcId, async doc =>
            {
                // The item URI is the repository ItemUri with "@eid=" and the document's
                // PathFormat appended.
                var itemUris = new List<string> { $"{repInfo.ItemUri}@eid={doc.PathFormat()}" };
                var failed = await wcfApi.DeleteDocuments(itemUris, doPurge).ConfigureAwait(false);
                // Only the first reported failure is checked; a null or empty failure list counts
                // as success, and any failure raises a runtime error.
                var error = failed?.FirstOrDefault();
                if (error is not null)
                    throw new CmisException(CmisErrorType.runtime,
                        $"Failed to delete document {doc} (details in server log: {string.Join(", ", itemUris)})");
            });
            
            // Reached only if the callback did not throw.
            return Ok();
        }
        #endregion
    }
}
