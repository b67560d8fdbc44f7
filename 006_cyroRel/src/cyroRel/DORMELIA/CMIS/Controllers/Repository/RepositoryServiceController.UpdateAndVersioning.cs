/*
 * Handles the CMIS update, content and versioning actions, which all post to the same
 * "{repositoryId}/folder" route and are told apart by the cmisaction attribute on each method.
 * Each action resolves the repository through GetRepository and parses objectId as a CmisEID,
 * where a failed parse means a folder id. Actions that touch the database open one context, do
 * their work and commit just before returning, so an exception skips the commit. Content changes
 * are only allowed on a private working copy (PWC). Checkout and check-in pair a lock on the item
 * URI with creating and deleting the PWC, and check-in pushes the PWC to the Core API and reads
 * back the new version.
 */
using cyroRel.Core.API.Api;
using cyroRel.Core.API.Extensions.ClientProvider;
using Nornenia.Unify.CommonItemURI;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Routing;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Globalization;
using static Microsoft.AspNetCore.Http.StatusCodes;
using VersioningState = cyroRel.DORMELIA.CMIS.Common.VersioningState;
using Web = System.Web;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository
{
    public partial class RepositoryServiceController : ControllerBase
    {
        /// <summary>
        /// Updates properties of either a folder or a document. The id type alone picks the branch,
        /// and the changed object is read back before committing.
        /// </summary>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(Status404NotFound, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(Status200OK)]
        [QueryParameterCmisAction(CmisAction.update)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<CmisObject> UpdateProperties(string repositoryId,
            [FromQuery] string objectId,
            [FromForm] bool? succinct
        )
        {
            var objDetails = CmisObjectDetails.Create(succinct);
            // The new property values are taken from the raw form, not from bound parameters, so
            // any form field can become a property.
            var metadata = GetValuesFromForm();

            _logger.LogInformation("{Repository}: {Method:l} {objectId} (succinct: {succinct}, metadata: {@metadata})", repositoryId, GetMethodName(nameof(UpdateProperties)), objectId, succinct, metadata);

            var (repInfo, repDb) = GetRepository(repositoryId);

            var eid = CmisEID.TryParse(objectId);
            using (var db = repDb.CreateDbContext())
            {
                CmisObject result;
                if (eid == null)
                {
                    // The folder is reloaded by the id that UpdateFolder returns, not by the
                    // incoming objectId.
                    var folderId = repInfo.UpdateFolder(repDb, objectId, metadata, db);
                    result = repInfo.GetFolder(repDb, folderId, objDetails, db);
                }
                else
                {
                    repInfo.UpdateDocument(repDb, eid, metadata, db);

                    // The read is given the same context as the update, so the response reflects
                    // the uncommitted change before Commit runs.
                    result = repInfo.GetDocument(repDb, eid, objDetails, false, db);
                }

                // Commit runs only after both the update and the read succeed; if either throws,
                // the using block disposes the context uncommitted.
                db.Commit();
                return result;
            }
        }

        /// <summary>
        /// Appends one chunk of uploaded content to a document's private working copy; isLastChunk
        /// is handed on so PwcAppendContent can tell the final chunk.
        /// </summary>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(Status404NotFound, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(201)]
        [QueryParameterCmisAction(CmisAction.appendContent)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> AppendContentStream(string repositoryId,
            [FromQuery] string objectId,
            [FromForm] bool? isLastChunk,
            [FromForm] IFormFile? content,
            [FromForm] bool? succinct,
            [FromForm] string? changeToken,
            [FromServices] ICoreApiClients coreApi
        )
        {
            // Falls back to the first uploaded file when no form part binds to content, so a file
            // sent under another field name is still accepted.
            var file = content ?? Request.Form.Files?.FirstOrDefault();

            _logger.LogInformation("{Repository}: {Method:l} {objectId} (isLastChunk: {isLastChunk}, succinct: {succinct}, content: {content})", repositoryId, GetMethodName(nameof(AppendContentStream)), objectId, isLastChunk, succinct, file?.FileName);

            if (file == null) throw new CmisException(CmisErrorType.invalidArgument, "The content stream is missing!");

            var objDetails = CmisObjectDetails.Create(succinct);

            var (repInfo, repDb) = GetRepository(repositoryId);

            // Ids that are not EIDs cannot be documents, so they are rejected here as
            // invalidArgument before any database work.
            var eid = CmisEID.TryParse(objectId) ?? throw new CmisException(CmisErrorType.invalidArgument, "The object with the id '" + objectId + "' was not found!");

            using (var db = repDb.CreateDbContext())
            {
                // Unlike UpdateProperties, this lookup is not given the context opened above.
                var doc = repInfo.GetDocument(repDb, eid, objDetails, true);
                if (doc.IsPwcDocument == false)
                {
                    throw new CmisException(CmisErrorType.versioning, "The object with the id '" + objectId + "' is not a private working copy!");
                }

                // The callback downloads the document's current stored content from the Core API,
                // using the same "ItemUri@eid=..." URI form as the lock calls and impersonating
                // the repository user; PwcAppendContent decides whether to invoke it.
                await repInfo.PwcAppendContent(
                    eid,
                    file,
                    doc,
                    isLastChunk,
                    async () =>
                    {
                        var itemUri = repInfo.ItemUri + "@eid=" + eid.EidAsString;
                        var stream = await coreApi.Docs.DownloadDocumentAsync(itemUri, xImpersonation: repInfo.UserName).ConfigureAwait(false);
                        return stream;
                    })
                    .ConfigureAwait(false);

                db.Commit();
                // The response is the object that was passed to PwcAppendContent, not a fresh read
                // after the append.
                return doc;
            }
        }

        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(Status201Created)]
        [QueryParameterCmisAction(CmisAction.setContent)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> SetContentStream(string repositoryId,
            [FromQuery] string objectId,
            [FromForm] IFormFile content,
            [FromForm] bool? succinct,
            [FromForm] bool? overwriteFlag = true,
            [FromForm] string? changeToken = null
        )
        {

            // content is declared non-nullable, yet the same form-file fallback is kept in case
            // binding leaves it null.
            var file = content ?? Request.Form.Files?.FirstOrDefault();

            _logger.LogInformation("{Repository}: {Method:l} {objectId} (overwriteFlag: {overwriteFlag}, succinct: {succinct})",
                repositoryId, GetMethodName(nameof(SetContentStream)), objectId, overwriteFlag, succinct);

            if (file == null) throw new CmisException(CmisErrorType.invalidArgument, "The content stream is missing!");

            var objDetails = CmisObjectDetails.Create(succinct);

            // A missing overwriteFlag is treated like the declared default, true, so only an
            // explicit false disables overwriting.
            var overwrite = overwriteFlag ?? true;

            var (repInfo, repDb) = GetRepository(repositoryId);

            var eid = CmisEID.TryParse(objectId) ?? throw new CmisException(CmisErrorType.invalidArgument, "The object with the id '" + objectId + "' was not found!");

            using (var db = repDb.CreateDbContext())
            {
                var doc = repInfo.GetDocument(repDb, eid, objDetails, true);
                if (doc.IsPwcDocument == false)
                {
                    throw new CmisException(CmisErrorType.versioning, "The object with the id '" + objectId + "' is not a private working copy!");
                }

                // The value returned by PwcSetContent is not used; the response is the document
                // loaded before the call.
                await repInfo.PwcSetContent(eid, file, overwrite, doc)
                    .ConfigureAwait(false);

                db.Commit();
                return doc;
            }
        }

        /// <summary>
        /// Removes the content of a private working copy after the same EID and PWC checks used by
        /// the other content actions.
        /// </summary>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(Status404NotFound, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(Status201Created)]
        [QueryParameterCmisAction(CmisAction.deleteContent)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<CmisObject> DeleteContentStream(string repositoryId,
            [FromQuery] string objectId,
            [FromForm] bool? succinct,
            [FromForm] string changeToken
        )
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (succinct: {succinct})", repositoryId, GetMethodName(nameof(DeleteContentStream)), objectId, succinct);

            var (repInfo, repDb) = GetRepository(repositoryId);

            var objDetails = CmisObjectDetails.Create(succinct);

            var eid = CmisEID.TryParse(objectId) ?? throw new CmisException(CmisErrorType.invalidArgument, "The object with the id '" + objectId + "' was not found!");

            using (var db = repDb.CreateDbContext())
            {
                var doc = repInfo.GetDocument(repDb, eid, objDetails, true);
                if (doc.IsPwcDocument == false)
                {
                    throw new CmisException(CmisErrorType.versioning, "The object with the id '" + objectId + "' is not a private working copy!");
                }

                // Clearing content is synchronous, unlike setting or appending it.
                repInfo.PwcClearContent(eid, doc);

                db.Commit();
                return doc;
            }
        }


        /// <summary>
        /// Moves a folder or document between folders, then returns the moved object looked up by
        /// its original id.
        /// </summary>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(Status404NotFound, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(Status200OK)]
        [QueryParameterCmisAction(CmisAction.move)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public ActionResult<CmisObject> MoveObject(string repositoryId,
            [FromQuery] string objectId,
            [FromForm] string sourceFolderId,
            [FromForm] string targetFolderId,
            [FromForm] bool? succinct
        )
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (sourceFolderId: {sourceFolderId}, targetFolderId: {targetFolderId} , succinct: {succinct})", repositoryId, GetMethodName(nameof(MoveObject)), objectId, sourceFolderId, targetFolderId, succinct);

            var (repInfo, repDb) = GetRepository(repositoryId);

            var objDetails = CmisObjectDetails.Create(succinct);

            using (var db = repDb.CreateDbContext())
            {
                // The target folder is passed before the source folder, the reverse of the form
                // parameter order.
                repInfo.MoveObject(repDb, objectId, targetFolderId, sourceFolderId, db);

                var eid = CmisEID.TryParse(objectId);
                // The EID parse is done only after the move and, as in UpdateProperties, decides
                // whether to reload a folder or a document.
                var result = eid == null ? repInfo.GetFolder(repDb, objectId, objDetails, db) : repInfo.GetDocument(repDb, eid, objDetails, false, db);

                db.Commit();
                return result;
            }
        }


        /// <summary>
        /// Checks out a document by locking its item URI and creating a private working copy inside
        /// one database context.
        /// </summary>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(Status404NotFound, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(Status200OK)]
        [QueryParameterCmisAction(CmisAction.checkOut)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> CheckOut(string repositoryId,
            [FromQuery] string objectId,
            [FromForm] bool? succinct,
            [FromServices] ICyroRelWcf lockService
        )
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (succinct: {succinct})", repositoryId, GetMethodName(nameof(CheckOut)), objectId, succinct);

            if (lockService == null) throw new ArgumentNullException(nameof(lockService));
            // Only EIDs can be checked out; folder ids fail here before the lock service is
            // called.
            var eid = CmisEID.TryParse(objectId) ?? throw new CmisException(CmisErrorType.invalidArgument, "Unable to checkout the document, the id '" + objectId + "' is not a document id!");

            var objectDetails = CmisObjectDetails.Create(succinct);

            var (repInfo, repDb) = GetRepository(repositoryId);
            // The lock key is the repository item URI plus "@eid=" and the EID string;
            // CancelCheckOut and CheckIn build the same string so their CheckIn call releases this
            // lock.
            var fullUri = repInfo.ItemUri + "@eid=" + eid.EidAsString;

            using (var dbCtx = repDb.CreateDbContext())
            {

                var dbDoc = repDb.FindDocument(eid.DocID, dbCtx) ?? throw new CmisException(CmisErrorType.objectNotFound, "Unable to find the document with id '" + objectId + "'.");
                // A stale version in the id is only logged. Checkout continues using eid.Eid
                // against the document row found by DocID.
                if (eid.HasVersion && eid.Version != dbDoc.Version)
                {
                    _logger.LogWarning("CheckOut: The document with id '{objectId}' is not the latest version (version: {version}, latest: {latestVersion})", objectId, eid.Version, dbDoc.Version);
                }

                // The lock is taken before the PWC is created. If PwcCreate fails the lock is
                // released again. The context is committed once the PWC is created.
                await lockService.CheckOut(fullUri, "CMIS").ConfigureAwait(false);

                try
                {
                    var result = repInfo.PwcCreate(repDb, eid.Eid, objectDetails, dbCtx);

                    dbCtx.Commit();
                    return result;
                }
                catch
                {
                    // If releasing the lock itself throws, that exception replaces the original
                    // one; otherwise throw rethrows the PWC failure unchanged.
                    await lockService.CheckIn(fullUri).ConfigureAwait(false);
                    throw;
                }
            }

        }

        /// <summary>
        /// Cancels a checkout by releasing the lock and deleting the PWC. No database context is
        /// opened and nothing is committed here.
        /// </summary>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(Status404NotFound, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(Status200OK)]
        [QueryParameterCmisAction(CmisAction.cancelCheckOut)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult> CancelCheckOut(string repositoryId,
            [FromQuery] string objectId,
            [FromServices] ICyroRelWcf lockService
        )
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId}", repositoryId, GetMethodName(nameof(CancelCheckOut)), objectId);

            if (lockService == null) throw new ArgumentNullException(nameof(lockService));

            var eid = CmisEID.TryParse(objectId) ?? throw new CmisException(CmisErrorType.invalidArgument, "Unable to cancel a checkout of the document! The id '" + objectId + "' is not a document id!");

            var (repInfo, repDb) = GetRepository(repositoryId);
            var fullUri = repInfo.ItemUri + "@eid=" + eid.EidAsString;

            // The lock is released before the PWC is deleted, so if PwcDelete throws, the document
            // is already unlocked while its PWC remains.
            await lockService.CheckIn(fullUri);
            repInfo.PwcDelete(eid.Eid);

            return Ok();
        }

        /// <summary>
        /// Checks in a PWC: optionally applies form metadata and new content, writes the result
        /// through the Core API, then releases the lock, deletes the PWC and returns the document.
        /// </summary>
        [HttpPost("{repositoryId}/folder")]
        [ProducesResponseType(Status404NotFound, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(Status200OK)]
        [QueryParameterCmisAction(CmisAction.checkIn)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<CmisObject>> CheckIn(string repositoryId,
            [FromServices] ICoreApiClients coreApi,
            [FromServices] ICyroRelWcf lockService,
            [FromQuery] string objectId,
            [FromForm] bool? major = true,
            [FromForm] string checkinComment = null,
            [FromForm] bool? succinct = false,
            [FromForm] IFormFile? content = null
        )
        {
            var metadata = GetValuesFromForm();
            var file = content ?? Request.Form.Files?.FirstOrDefault();
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (checkinComment: {checkinComment}, succinct: {succinct}, content: {content}, metadata: {@metadata})", repositoryId, GetMethodName(nameof(CheckIn)), objectId, checkinComment, succinct, file?.FileName, metadata);

            // Only an explicit false is rejected; a null major flag is handled like a major
            // check-in.
            if (major == false)
                throw new CmisException(CmisErrorType.invalidArgument, "Minor check-ins are not supported!");

            var objectDetails = CmisObjectDetails.Create(succinct: succinct);
            var eid = CmisEID.TryParse(objectId) ?? throw new CmisException(CmisErrorType.invalidArgument,
                "Unable to checkout the document, the id '" + objectId + "' is not a document id!");
            var (repInfo, repDb) = GetRepository(repositoryId);

            using (var dbCtx = repDb.CreateDbContext())
            {
                CmisObject? doc = null;
                // A null metadata collection makes the lifted comparison false, so it takes the
                // no-metadata path.
                if (metadata?.Count > 0)
                {
                    doc = repInfo.UpdateDocument(repDb, eid, metadata, dbCtx, true);
                }

                // If UpdateDocument returned null, or no metadata was sent, the document is read
                // directly and must be a PWC.
                if (doc == null) // no metadata
                {
                    doc = repInfo.GetDocument(repDb, eid, objectDetails, true, dbCtx);
                    if (doc.IsPwcDocument == false)
                        throw new CmisException(CmisErrorType.versioning, "The object with the id '" + objectId + "' is not a private working copy!");
                }
                if (file != null)
                {
                    // New content sent with the check-in always overwrites the PWC content.
                    var _ = await repInfo.PwcSetContent(eid, file, true, doc);
                }

                var fullUri = repInfo.ItemUri + "@eid=" + eid.EidAsString;
                // CreateDocumentFromPwc is given a callback that writes fields and optional
                // content to the Core API and returns the resulting version number; the returned
                // value is kept in _docVersion.
                var _docVersion = await repInfo.CreateDocumentFromPwc(
                    doc,
                    repDb,
                    eid,
                    checkinComment,
                    async (arcEid, strm, data) =>
                    {
                        object versionObj = default;

                        // When no fields are supplied, the document name field is filled with the
                        // PWC's current name or an empty string.
                        if (data.Count == 0)
                        {
                            var (_, colName) = repInfo.GetDocumentNameField(coreApi);
                            data.Add(colName, doc.DocRow?.Docname ?? "");
                        }

                        // The check-in comment is always written to the "Notiz" field; without a
                        // comment it becomes "changed by " followed by the repository user name.
                        data.Add("Notiz", checkinComment ?? "changed by " + repInfo.UserName);

                        // With no stream only fields are updated; with a stream the content is
                        // replaced as well.
                        var response = strm == null
                                         ? await coreApi.Docs.UpdateDocFieldsWithHttpInfoAsync(fullUri, data, xImpersonation: repInfo.UserName).ConfigureAwait(false)
                                         : await coreApi.Docs.UpdateDocContentWithHttpInfoAsync(fullUri, xImpersonation: repInfo.UserName, fields: data, content: strm).ConfigureAwait(false);

                        // Any non-success status from Core is logged with the response body and
                        // raised as a CMIS runtime error, which aborts the check-in before the
                        // lock is released.
                        if (!response.StatusCode.IsSuccessStatusCode())
                        {
                            _logger.LogError("{Repository}: CheckIn: Failed to update the document using Core: ObjectId: {objectId}, StatusCode: {statusCode}, Response: {response}", repositoryId, objectId, response.StatusCode, response.Content);
                            throw new CmisException(CmisErrorType.runtime, $"Failed to update the document using Core API! StatusCode: {response.StatusCode}, Response: {response.Content}");
                        }

                        var docVersion = 0;
                        // The new version is read from a "Version" entry in the response data when
                        // present and non-null, converted with the invariant culture so a value
                        // such as "3" becomes 3.
                        if ((response.Data?.TryGetValue("Version", out versionObj) ?? false) && versionObj != null)
                        {
                            docVersion = Convert.ToInt32(versionObj, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // Without a Version value, the version comes from the itemUri query
                            // parameter of the Location header; First() throws if that header has
                            // no values.
                            var loc = response.Headers["Location"].First();
                            var link = System.Web.HttpUtility.ParseQueryString(new UriBuilder(loc).Query);
                            var itemUri = new ItemURI(link["itemUri"]);
                            docVersion = itemUri.EidVersion;
                        }

                        return docVersion;
                    },
                    dbCtx)
                    .ConfigureAwait(false);

                // The return value of ToVersionSeries is not used, so the final read depends only
                // on eid's own state afterwards; fullUri was built earlier, so the lock release
                // still uses the same URI as the checkout.
                eid.ToVersionSeries();
                // The lock is released only after Core accepted the update, so any earlier failure
                // leaves both the lock and the PWC in place.
                await lockService.CheckIn(fullUri).ConfigureAwait(false);
                repInfo.PwcDelete(eid.Eid);

                // The checked-in document is read in the same context before the single commit for
                // the whole check-in.
                var result = repInfo.GetDocument(repDb, eid, objectDetails, true, dbCtx, true);
                dbCtx.Commit();
                return result;
            }
        }


    }
}
