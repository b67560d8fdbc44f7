using System.Diagnostics.CodeAnalysis;
using System.Net;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.Routing;
using cyroRel.Common;
using cyroRel.Core.API.Extensions.ClientProvider;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Nornenia.Archive;
using Nornenia.Unify.CommonItemURI;
using EID = Nornenia.Archive.EID;
using System.ServiceModel;
using cyroRel.DORMELIA.CMIS.DB;
using Microsoft.AspNetCore.Http.Features;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository
{
    /// <summary>
    /// The CMIS 1.1 browser service <see href="https://docs.oasis-open.org/cmis/CMIS/v1.1/csprd01/CMIS-v1.1-csprd01.html#_Toc243905505"/>
    /// </summary>
    /// <remarks>
    /// REMARKS:
    /// - many methods intentionally return a 200 OK with an empty body (e.g. PRM recursiveDelete method) because Microsoft IIS does
    ///   not allow HTTP DELETE requests with a request body; so we are returning 200 instead of the 204 specified by the CMIS standard
    /// - POST requests that return 200 instead of the standard 201 are also the result of Microsoft IIS interfering and supporting
    ///   only HTTP DELETE causing any POST requests with a request body to be transformed into a HTTP DELETE
    /// - compression not supported
    /// - defer compiling sources as CMIS:operation is reported as an extension error when executing ChangeEvent tests;
    ///   therefore not setting cmis:operationId
    ///
    /// See DV-13134 for the issues with IIS.
    /// <br/>
    /// CMIS 1.1 OBB browser tests:
    /// PASS	headRequest/headRequest
    /// PASS	conditionalGets/conditionalGets
    /// PASS	concurrency/concurrency
    /// PASS	etags/etags
    /// PASS	basicBrowserCompliance/basicBrowserCompliance
    /// PASS	chunking/chunking
    /// PASS	acls/acls
    /// PASS	types/types
    /// PASS	create/create folders, documents and modify metadata
    /// PASS	query/queryProps
    /// PASS	query/queryOptions
    /// PASS	query/queryTypes
    /// PASS	query/simpleQuery
    /// PASS	query/simpleContainsQuery
    /// PASS	query/queryOptions
    /// PASS	query/queryFilter/queryOptions
    /// PASS	query/orderBy
    /// PASS	query/contentTypes
    /// PASS	query/joinsAndFlds
    /// PASS	query/memberships
    /// PASS	navigation
    /// PASS	changeEvents
    /// PASS	objectMgmt
    /// PASS	filters
    /// PASS	remove__delete
    /// PASS	remove__bulkDelete
    /// PASS	metadataConformance
    /// PASS	folderMgmt/changeParent
    /// PASS	folderMgmt/changeParent+renditions
    /// PASS	folderMgmt/rename
    /// FAIL	folderMgmt/rename+renditions - Rename should fail when the location cannot be found (EmptyTest.Load_EmptyURL_Test)
    /// PASS	folderMgmt/deleteFolder
    /// PASS	versioning/createVersionableDocument
    /// PASS	versioning/createVersionableDocument+SecondarySourceLookup
    /// PASS	versioning/checkOut
    /// PASS	versioning/simpleVersioning
    /// PASS	versioning/checkIn+FileAllVersions
    /// PASS	versioning/checkOut+filter
    /// PASS	versioning/cancelCheckOut
    /// PASS	versioning/getObjectOfLatestVersion+allVersions
    /// PASS	versioning/getObjectOfLatestVersion+allVersions+renditions
    /// PASS	versioning/getObjectOfLatestVersion+allVersions+action=areallversionssearchable+searchallversions=false
    /// PASS	versioning/getObjectOfLatestVersion+allVersions+LookupSecondary
    /// PASS	versioning/changeContentStreamOnNotCheckedoutDocument+LookupSecondary
    /// FAIL	versioning/getObjectOfLatestVersion+allVersions+action=delete+asof=initialasofdate - The test is failing due to a problem when reading its parameters as they are URL encoded. Everything else seems to pass.
    /// FAIL	versioning/getObjectOfLatestVersion+allVersions+action=delete+filter+asof=initialasofdate - The test is failing due to a problem when reading its parameters as they are URL encoded. Everything else seems to pass.
    /// PASS	security/simpleACL
    /// PASS	security/filteredACL
    /// PASS	policy/policyApplicationAndRemoval
    /// PASS	policy/simple3
    /// PASS	properties/booleansAndDecimals
    /// PASS	properties/multipleProperties
    /// PASS	properties/decimalsNoMinMaxPrecision
    /// PASS	properties/namespaces
    /// </remarks>
    /// <remarks>
    /// Swagger endpoints are disabled here (IgnoreApi = true) because they prevent examining
    /// the real Content-Type of the requests.
    /// This is important for distinguishing whether a "CMIS Service Request" or a "CMIS Browsing request" was made.
    /// </remarks>
    public partial class RepositoryServiceController : ControllerBase
    {
        /// <summary>
        /// DELETE:deleteTree
        /// Deletes a folder and all of its contents, including subfolders.
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="wcfApi">The PRM archive service client.</param>
        /// <param name="objectId">The root folder EID of the folder tree to be deleted.</param>
        /// <param name="allVersions">Specifies if all versions of all objects in the folder tree should be purged or only the versions indicated by the allVersions parameter. Note: Repositories may choose to purge all versions in all cases and may choose to not support purging a particular version of a versionable object.</param>
        /// <param name="unfileObjects">Specifies how to process fileable objects in the folder tree that have additional parent folders: <see cref="UnfileObject.delete"/>: Delete the object including all non-specified parent folders. <see cref="UnfileObject.deletesinglefiled"/>: Delete object including a specified parent folder, but only if this is the last parent folder. <see cref="UnfileObject.unfile"/>: Unfile the objects from the folder tree, but do not delete any objects.</param>
        /// <param name="continueOnFailure">Specifies if in case of an error deletion should continue.</param>
        /// <returns>The list of items that cannot be deleted by the repository.</returns>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(typeof(CmisErrorStatus), (int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [QueryParameterCmisAction(CmisAction.deleteTree)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<DeleteTreeResult>> DeleteTree( // NOSONAR(S6322)
            string repositoryId,
            [FromServices] ICyroRelWcf wcfApi,
            [FromQuery] string objectId,
            [FromForm] bool? allVersions = true,
            [FromForm] UnfileObject? unfileObjects = UnfileObject.delete,
            [FromForm] bool? continueOnFailure = false)
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (allVersions: {allVersions}, continueOnFailure: {continueOnFailure}, unfileObjects: {unfileObjects})", repositoryId, GetMethodName(nameof(DeleteTree)), objectId, allVersions, continueOnFailure, unfileObjects);
            // The literal id "root" is refused before the repository is looked up, so the root
            // folder can never be deleted through this endpoint.
            if (objectId == "root")
                throw new CmisException(CmisErrorType.notSupported, "The root folder cannot be deleted!");

            // Only allVersions=false is rejected. A null value is treated like true and deletes
            // all versions.
            if (allVersions == false)
                throw new CmisException(CmisErrorType.constraint, "The deletion of a specific version is not supported (allVersions=false)");

            var (repInfo, repDb) = GetRepository(repositoryId);
            // The repository setting decides between purge and logical delete for every batch of
            // this call.
            var doPurge = !repInfo.LogicalDelete;

            var result = new DeleteTreeResult();
            // A null continueOnFailure is treated as false, so the first failure stops the
            // deletion unless the client opts in. The returned IDs are the objects left undeleted,
            // and an empty list means the whole tree was removed.
            result.Ids = await repInfo.DeleteTree(repDb, objectId, continueOnFailure ?? false, async docList =>
            {
                // Each document is addressed to the archive as the repository item URI plus
                // "@eid=" and the EID in path form, so the WCF delete call gets one URI per
                // document.
                var itemUris = docList.Select(doc => repInfo.ItemUri + "@eid=" + doc.PathFormat()).ToList();
                try
                {
                    // Purge is requested only when the repository does not use logical delete, so
                    // a logically deleting repository keeps the documents in the archive.
                    var failedItems = await wcfApi.DeleteDocuments(itemUris, doPurge).ConfigureAwait(false);
                    // The service reports only the items it could not delete. They are mapped back
                    // to EIDs so the tree deletion can tell them apart. A null answer counts as
                    // every document deleted.
                    return failedItems?.Select(item => new EID(new ItemURI(item).TextEid)).ToList() ?? [];
                }
                catch (FaultException<ExceptionDetail> ef)
                {
                    // A fault from the archive is logged with every URI in the batch and is not
                    // rethrown, so one failing batch does not end the whole tree deletion.
                    _logger.LogWarning(ef, "Failed to delete documents from a folder: Repository {repositoryId}, Folder: {objectId}, Documents: {Uris},  ", repositoryId, objectId, string.Join(", ", itemUris));
                    // When the call faults, every document in the batch is returned as not
                    // deleted, because it cannot be known which of them were removed.
                    return docList;
                }
            }, null).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Returns metadata values from the form. The key is the stringId of that value. If there is more than one
        /// value, '$B' will be appended to the value's stringId, while '$V' will be appended to the key.
        /// </summary>
        /// <returns>values from the form</returns>
        private Dictionary<string, IReadOnlyList<string>> GetValuesFromForm()
        {
            var form = Request.Form;
            var result = new Dictionary<string, IReadOnlyList<string>>();
            foreach (var key in form.Keys)
            {
                // Only "propertyId[n]" entries define properties, and the prefix check ignores
                // case. The matching values are looked up by taking the same suffix with
                // "propertyValue[" in front of it.
                if (key.StartsWith("propertyId[", StringComparison.InvariantCultureIgnoreCase))
                {
                    var propertyId = form[key].GetFirstValue();
                    // A propertyId with an empty name is skipped, so it never appears as an empty
                    // key in the result.
                    if (string.IsNullOrEmpty(propertyId)) continue;
                    // For example, "propertyId[0]" becomes "propertyValue[0]", built from the
                    // suffix "0]" of the id key.
                    var valueKey = string.Concat("propertyValue[", key.AsSpan("propertyId[".Length));
                    // A single-valued property is posted under the exact value key. If that key
                    // exists, all of its values are taken as they are.
                    if (form.TryGetValue(valueKey, out var postedValues))
                    {
                        // When two propertyId entries name the same property, the later one
                        // overwrites the earlier one.
                        result[propertyId] = postedValues.ToList();
                    }
                    else
                    {
                        // A multi-valued property is posted as "propertyValue[0][0]",
                        // "propertyValue[0][1]" and so on. Those keys share the prefix
                        // "propertyValue[0]", so every value key with that prefix is collected in
                        // form order.
                        var collectedValues = new List<string>();
                        foreach (string multiValueKey in form.Keys.Where(k => k.StartsWith(valueKey, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            if (form.TryGetValue(multiValueKey, out var keyValues))
                            {
                                collectedValues.AddRange(keyValues);
                            }
                        }
                        // If no value key matches, the property is still stored with an empty
                        // list, so the caller sees it as sent without a value.
                        result[propertyId] = collectedValues;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// POST:createItem
        /// Creates a new item with the specified properties.
        ///
        /// Notes:
        /// - The type must be specified in the properties; it is not implied by the URL.
        /// - Updatable properties that are not specified are set to their default values if specified or null.
        /// - The advantage that this method has over <see cref="CreateDocument(string, string, VersioningState?, bool?, Microsoft.AspNetCore.Http.IFormFile, cyroRel.Core.API.Extensions.ClientProvider.ICoreApiClients)"/>
        ///   is that it has the succinct parameter and that it can create objects without any uploaded content.
        ///
        /// Returns the created item.
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="objectId">The parent folder id.</param>
        /// <param name="succinct">If true, do not return "user" and "extension" blocks in the output.</param>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(typeof(CmisErrorStatus), (int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [QueryParameterCmisAction(CmisAction.createItem)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> CreateItem(
            string repositoryId,
            [FromQueryOrForm] string objectId,
            [SuppressMessage("ReSharper", "RedundantAttributeUsageProperty", Justification = "It allows to programmatically invoke CreateItemNoFolder")]
            [FromQueryOrForm]
            bool? succinct)
        {
            // The form is read before anything else because both the log line and the repository
            // call rely on the parsed properties.
            var values = GetValuesFromForm(); // NOSONAR(S1854)
            var objectDetails = CmisObjectDetails.Create(succinct, null, null);

            // The IsEnabled check avoids building the name lookup and the structured metadata dump
            // when Information logging is off.
            if (_logger.IsEnabled(LogLevel.Information))
                _logger.LogInformation("{Repository}: {Method:l} parent {objectId} (name: {docName}, succinct: {succinct}, metadata: {@metadata})", repositoryId, GetMethodName(nameof(CreateItem)), objectId, values.GetSingleValue("cmis:name", "<unknown>"), succinct, values);

            // A missing parent id becomes "-1", the same value CreateItemNoFolder uses for items
            // created without a folder.
            objectId ??= "-1";

            var (repInfo, repDb) = GetRepository(repositoryId);

            // The item is created and read back inside one transaction. Commit is reached only
            // when both succeed, so an exception ends the scope uncommitted.
            using var dbCtx = repDb.CreateDbContext(startTransaction: true);
            var createdId = await repInfo.CreateItem(repDb, objectId, values, dbCtx).ConfigureAwait(false);
            // The created item is read back with the same context, so the response shows the
            // uncommitted row of this transaction.
            var result = repInfo.GetFolder(repDb, createdId, objectDetails, dbCtx, false);
            dbCtx.Commit();
            return result;
        }

        /// <summary>
        /// This endpoint implements the createItem method. Items are created in the root folder.
        /// See <seealso cref="CreateItem"/> for details.
        ///
        /// Routing is different from the CreateItem path. This ensures that the intention of the HTTP client is clear.
        /// Otherwise, client requests could hit two different endpoints, and we could not tell if a request is for
        /// creating an item or for creating a document in the root folder.
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="succinct">If true, do not return "user" and "extension" blocks in the output.</param>
        [HttpPost("{repositoryId}")]
        [ProducesResponseType(typeof(CmisErrorStatus), (int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [QueryParameterCmisAction(CmisAction.createItem)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> CreateItemNoFolder(
            string repositoryId,
            [FromQueryOrForm] bool? succinct)
        {
            var values = GetValuesFromForm(); // NOSONAR(S1854)
            var objectDetails = CmisObjectDetails.Create(succinct, null, null);
            // This route has no folder in its path, so the parent is always "-1", as in the other
            // endpoints that create without a folder.
            var objectId = "-1";

            if (_logger.IsEnabled(LogLevel.Information))
                _logger.LogInformation("{Repository}: {Method:l} parent {objectId} (name: {docName}, succinct: {succinct}, metadata: {@metadata})", repositoryId, GetMethodName(nameof(CreateItemNoFolder)), objectId, values.GetSingleValue("cmis:name", "<unknown>"), succinct, values);

            var (repInfo, repDb) = GetRepository(repositoryId);

            using var dbCtx = repDb.CreateDbContext(startTransaction: true);
            var createdId = await repInfo.CreateItem(repDb, objectId, values, dbCtx).ConfigureAwait(false);
            var result = repInfo.GetFolder(repDb, createdId, objectDetails, dbCtx, false);
            dbCtx.Commit();
            return result;
        }

        /// <summary>
        /// POST:createFolder
        /// The method creates a new folder with given properties under the parent folder specified.
        ///
        /// Notes:
        /// - The type must be specified in the properties; it is not implied by the URL.
        /// - The advantage that this method has over <see cref="CreateItem"/> is that it does not require the repository to support any operation
        ///   of the optional type arbitrary.
        ///
        /// Returns the created item.
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="objectId">The parent folder id.</param>
        /// <param name="succinct">If true, do not return "user" and "extension" blocks in the output.</param>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(typeof(CmisErrorStatus), (int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [QueryParameterCmisAction(CmisAction.createFolder)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<CmisObject> CreateFolder(
            string repositoryId,
            [FromQueryOrForm] string objectId,
            [FromQueryOrForm] bool? succinct)
        {
            var values = GetValuesFromForm(); // NOSONAR(S1854)

            if (_logger.IsEnabled(LogLevel.Information))
                _logger.LogInformation("{Repository}: {Method:l} parent {objectId} (name: {folderName}, succinct: {succinct}, metadata: {@metadata})", repositoryId, GetMethodName(nameof(CreateFolder)), objectId, values.GetSingleValue("cmis:name", "<unknown>"), succinct, values);

            var (repInfo, repDb) = GetRepository(repositoryId);

            var objectDetails = CmisObjectDetails.Create(succinct, null, null);
            using var dbCtx = repDb.CreateDbContext(startTransaction: true);
            // Unlike CreateItem, the parent id is passed through without a "-1" default, so a
            // missing objectId reaches CreateFolder as null.
            var createdFolderId = repInfo.CreateFolder(repDb, objectId, values, dbCtx);
            var result = repInfo.GetFolder(repDb, createdFolderId, objectDetails, dbCtx, false);
            dbCtx.Commit();
            return Ok(result);
        }

        /// <summary>
        /// POST:createDocument
        /// The method creates a new document. A document can have content. For more information see the specification 3.10.5.2.
        ///
        /// Notes:
        /// - The doc cannot be created as checked-out.
        /// - The advantage that this method has over <see cref="CreateItem"/> is that it has a versioning state parameter and that
        ///   it can create documents that have file content.
        ///
        /// Returns the created document.
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="versioningState">Allows to specify the version status of the newly created document as open, one of the types of checked out documents or a historical version. Checked-out documents can be created as well as historical versions added by specifying the proper versioning state enumeration value. Specifies the version state of the created object. May only be any type of CHECKEDOUT or MAJOR. For details see <see cref="VersioningState"/>.</param>
        /// <param name="succinct">true = do not return "user" and "extension" blocks in the output. false = (default) return all blocks in the output.</param>
        /// <param name="content">The document with all its metadata.</param>
        [HttpPost("{repositoryId}")]
        [ProducesResponseType(typeof(CmisErrorStatus), (int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.Created)]
        [QueryParameterCmisAction(CmisAction.createDocument)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> CreateDocumentNoFolder(
            string repositoryId,
            [FromForm]
            [SuppressMessage("ReSharper", "RedundantAttributeUsageProperty", Justification = "It allows to programmatically invoke CreateDocument without a folder")]
            VersioningState? versioningState,
            [FromForm] bool? succinct,
            [FromForm] IFormFile? content,
            [FromServices] ICoreApiClients coreApi)
        {
            var values = GetValuesFromForm(); // NOSONAR(S1854)
            // The path carries no folder, so the parent is always "-1", the same value
            // CreateDocument uses for a missing objectId.
            var objectId = "-1";
            // The content may arrive under a form field name other than "content". In that case
            // the first uploaded file of the form is used, and a request with no file creates a
            // document without content.
            var multipartContent = content ?? Request.Form.Files?.FirstOrDefault();
            if (_logger.IsEnabled(LogLevel.Information))
                _logger.LogInformation("{Repository}: {Method:l} parent {objectId} (name: {docName}, succinct: {succinct}, content: {contentName}, versioningState: {versioningState}, hasContent: {hasContent}, metadata: {@metadata})", repositoryId, GetMethodName(nameof(CreateDocumentNoFolder)), objectId, values.GetSingleValue("cmis:name", "<unknown>"), succinct, multipartContent?.FileName, versioningState, multipartContent != null, values);

            var result = await CreateDocumentInternal(repositoryId, objectId, versioningState, succinct, multipartContent, coreApi, values).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// POST:createDocument
        /// The method creates a new document. A document can have content. For more information see the specification 3.10.5.2.
        ///
        /// Notes:
        /// - The doc cannot be created as checked-out.
        /// - The advantage that this method has over <see cref="CreateItem"/> is that it has a versioning state parameter and that
        ///   it can create documents that have file content.
        ///
        /// Returns the created document.
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="objectId">The parent folder id.</param>
        /// <param name="versioningState">Allows to specify the version status of the newly created document as open, one of the types of checked out documents or a historical version. Checked-out documents can be created as well as historical versions added by specifying the proper versioning state enumeration value. Specifies the version state of the created object. May only be any type of CHECKEDOUT or MAJOR. For details see <see cref="VersioningState"/>.</param>
        /// <param name="succinct">true = do not return "user" and "extension" blocks in the output. false = (default) return all blocks in the output.</param>
        /// <param name="content">The document with all its metadata.</param>
        /// <param name="coreApi">The cyroRel core api client.</param>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(typeof(CmisErrorStatus), (int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.Created)]
        [QueryParameterCmisAction(CmisAction.createDocument)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> CreateDocument(
            string repositoryId,
            [FromQueryOrForm] string objectId,
            [SuppressMessage("ReSharper", "RedundantAttributeUsageProperty", Justification = "It allows to programmatically invoke CreateDocumentNoFolder")]
            [FromQueryOrForm]
            VersioningState? versioningState,
            [FromQueryOrForm] bool? succinct,
            [FromForm] IFormFile? content,
            [FromServices] ICoreApiClients coreApi)
        {
            var values = GetValuesFromForm(); // NOSONAR(S1854)
            var multipartContent = content ?? Request.Form.Files?.FirstOrDefault();
            if (_logger.IsEnabled(LogLevel.Information))
                _logger.LogInformation("{Repository}: {Method:l} parent {objectId} (name: {docName}, succinct: {succinct}, content: {contentName}, versioningState: {versioningState}, hasContent: {hasContent}, metadata: {@metadata})", repositoryId, GetMethodName(nameof(CreateDocument)), objectId, values.GetSingleValue("cmis:name", "<unknown>"), succinct, multipartContent?.FileName, versioningState, multipartContent != null, values);

            // The default is applied after logging, so the log shows the parent id as the client
            // sent it, which may be null.
            objectId ??= "-1";

            var result = await CreateDocumentInternal(repositoryId, objectId, versioningState, succinct, multipartContent, coreApi, values).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Implements true logic for CreateDocument and CreateDocumentNoFolder
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="objectId">The folder id where the doc will be created.</param>
        /// <param name="versioningState">Allows to specify the version status of the newly created document as open, one of the types of checked out documents or a historical version. Checked-out documents can be created as well as historical versions added by specifying the proper versioning state enumeration value. Specifies the version state of the created object. May only be any type of CHECKEDOUT or MAJOR. For details see <see cref="VersioningState"/>.</param>
        /// <param name="succinct">true = do not return "user" and "extension" blocks in the output. false = (default) return all blocks in the output.</param>
        /// <param name="content">The document with all its metadata.</param>
        /// <param name="coreApi">The cyroRel core api client.</param>
        /// <param name="documentProps">The CMIS document properties as mapped from the url parameters.</param>
        private async Task<ActionResult<CmisObject>> CreateDocumentInternal(string repositoryId, string objectId, VersioningState? versioningState, bool? succinct, IFormFile? content, ICoreApiClients coreApi, Dictionary<string, IReadOnlyList<string>> documentProps)
        {
            var objectDetails = CmisObjectDetails.Create(succinct, null, null);
            // Minor versions and creating a document as checked out are both rejected before any
            // repository or database work is started.
            if (versioningState == VersioningState.minor)
                throw new CmisException(CmisErrorType.invalidArgument, "Minor check-ins are not supported!");

            if (versioningState == VersioningState.checkedout)
                throw new CmisException(CmisErrorType.invalidArgument, "Create a document as checked-out is not supported!");

            var (repInfo, repDb) = GetRepository(repositoryId);

            using var dbCtx = repDb.CreateDbContext(startTransaction: true);
            // The callback stores the content in the archive and returns its item URI. Any failure
            // in it propagates before Commit, so no database record is committed for a document
            // the archive did not take.
            var eid = await repInfo.CreateDocument(repDb, objectId, documentProps, versioningState, content, null, async (f, _, docName) =>
            {
                // The field names for name and description depend on the repository configuration,
                // so the metadata keys are resolved for each request.
                var (nameField, descriptionField) = repInfo.GetDocumentNameField(coreApi);
                // The name falls back from cmis:name to the uploaded file name and then to
                // "File.bin", so the archive always receives a name.
                var name = documentProps.GetSingleValue("cmis:name", content?.FileName) ?? "File.bin";
                // The WebDAV name is sent only when the name field is "NAME". Otherwise null is
                // passed.
                var webdavname = nameField == "NAME" ? name : null;
                var description = documentProps.GetSingleValue("cmis:description", null);
                using var contentStream = content?.OpenReadStream();
                var metadata = new Dictionary<string, object?> { { nameField, name } };
                // The description is added only when it is not empty, so no blank value is written
                // to the description field.
                if (!string.IsNullOrEmpty(description))
                {
                    metadata[descriptionField] = description;
                }

                // Without content an empty stream with length 0 is uploaded, which gives a
                // document with no file. The new item URI is read from the "$ItemUri" result
                // value, with "" when it is absent.
                return (await coreApi.Docs.CreateDocAsync(repInfo.ItemUri, null, repInfo.UserName, true, "$ItemUri", metadata, contentStream ?? new MemoryStream(), webdavname, content?.Length ?? 0).ConfigureAwait(false))!.GetAndConvertValue("$ItemUri", "");
            }, dbCtx).ConfigureAwait(false);

            // The document is read back in the same transaction before Commit, so the response
            // reflects the record just created.
            var result = repInfo.GetDocument(repDb, eid, objectDetails, false, dbCtx, false);
            dbCtx.Commit();
            return result;
        }

        /// <summary>
        /// POST:createDocumentFromSource
        /// Allows the creation of documents as copies of a source document or copy of a version of the document.
        /// The CMIS reposistory is created as a copy of the document, and all new server-managed properties are created
        /// as required, with cmis:versionSeriesId being a new value.
        ///
        /// Notes:
        /// - The advantage that this method has over <see cref="CreateItem"/> is that it has a versioning state parameter and
        ///   that it can create documents that have file content.
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="objectId">The parent folder id.</param>
        /// <param name="sourceId">The source id of the document to be copied. EID or ItemUri format expected.</param>
        /// <param name="versioningState">Allows to specify the version status of the newly created document as open, one of the types of checked out documents or a historical version. Checked-out documents can be created as well as historical versions added by specifying the proper versioning state enumeration value. Specifies the version state of the created object. May only be any type of CHECKEDOUT or MAJOR. For details see <see cref="VersioningState"/>.</param>
        /// <param name="succinct">true = do not return "user" and "extension" blocks in the output. false = (default) return all blocks in the output.</param>
        /// <returns>the created document</returns>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(typeof(CmisErrorStatus), (int)HttpStatusCode.NotFound)]
        [ProducesResponseType((int)HttpStatusCode.Created)]
        [QueryParameterCmisAction(CmisAction.createDocumentFromSource)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> CreateDocumentFromSource( // NOSONAR(S6322)
            string repositoryId,
            [FromQuery] string objectId,
            [FromForm] string sourceId,
            [FromForm] VersioningState? versioningState,
            [FromForm] bool? succinct,
            [FromServices] ICoreApiClients coreApi,
            [FromServices] ICyroRelWcf lockService)
        {
            var objectDetails = CmisObjectDetails.Create(succinct, null, null);
            var values = GetValuesFromForm(); // NOSONAR(S1854)

            _logger.LogInformation("{Repository}: {Method:l} folder {objectId}, source: {sourceId}, metadata: {@metadata}", repositoryId, GetMethodName(nameof(CreateDocumentFromSource)), objectId, sourceId, values);

            var (repInfo, repDb) = GetRepository(repositoryId);
            using var dbCtx = repDb.CreateDbContext(startTransaction: true);

            var eid = await repInfo.CreateDocument(repDb, objectId, values, versioningState, null, sourceId, async (f, eid, docName) =>
            {
                // The callback gets a null EID when sourceId could not be resolved, and that is
                // reported as an invalid argument.
                if (eid == null)
                    throw new CmisException(CmisErrorType.invalidArgument, $"The source document with the id '{sourceId}'is not a valid id!");
                
                var uri = repInfo.ItemUri + "@eid=" + eid.PathFormat();
                // The source content is downloaded as the repository user and passed as a stream
                // straight into the new document. The download is disposed once the callback ends.
                using var download = await coreApi.Docs.DownloadDocumentAsync(uri, null, null, repInfo.UserName).ConfigureAwait(false);
                // Only the WebDAV name is set on the copy, with "file.bin" when the document name
                // is null. The source's other archive metadata is not sent.
                var metadata = new Dictionary<string, object?> { { "WEBDAVNAME", docName ?? "file.bin" } };
                var itemUri = (await coreApi.Docs.CreateDocAsync(repInfo.ItemUri, null, repInfo.UserName, true, "$ItemUri", metadata, download).ConfigureAwait(false))!.GetAndConvertValue("$ItemUri", "");

                // Unlike CreateDocumentInternal, which rejects checkedout, this path accepts it
                // and checks out the new copy under the label "CMIS".
                if (versioningState == VersioningState.checkedout)
                {
                    // The checkout happens before the database Commit. If the later read-back
                    // fails, the archive copy stays checked out even though no record is
                    // committed.
                    await lockService.CheckOut(itemUri, "CMIS").ConfigureAwait(false);
                }

                return itemUri;
            }, dbCtx).ConfigureAwait(false);

            var result = repInfo.GetDocument(repDb, eid, objectDetails, false, dbCtx, false);
            dbCtx.Commit();
            return result;
        }
    }
}
