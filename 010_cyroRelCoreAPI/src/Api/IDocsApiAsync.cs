/*
 * Declares awaitable operations on stored documents, addressing their fields, content, history and
 * folders; every operation takes a required itemUri string first. Each operation comes as a pair:
 * the plain method returns the payload, and the WithHttpInfo method returns ApiResponse of the
 * same type. Most payloads are untyped Dictionary<string, Object> records or lists of them, so
 * callers read values by key. Many operations also have a _0 twin with an identical signature.
 * Every method ends with a CancellationToken defaulting to default, which equals
 * CancellationToken.None and never cancels.
 */
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace cyroRel.Core.API.Api
{
    public interface IDocsApiAsync : IApiAccessor
    {
        /// <summary>
        /// targetItemUri is required alongside itemUri. ifMatch, xImpersonation, summary and the
        /// List&lt;Operation&gt; operation are optional and default to null, and the result is a
        /// single dictionary.
        /// </summary>
        Task<Dictionary<string, Object>> CopyDocumentAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> CopyDocumentWithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// CopyDocument_0Async has exactly the same parameters and return type as
        /// CopyDocumentAsync. The declaration gives no difference between them, so the caller
        /// chooses only by name.
        /// </summary>
        Task<Dictionary<string, Object>> CopyDocument_0Async(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> CopyDocument_0WithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// content is a single optional Stream placed after select, and because it defaults to null
        /// a call that omits it still compiles. xContentMD5 is a plain string, and
        /// nameUniqueCheckMode is a nullable NameUniqueCheckMode value.
        /// </summary>
        Task<Dictionary<string, Object>> CreateDocAsync(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> CreateDocWithHttpInfoAsync(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// This is the bulk form of CreateDocAsync. Where CreateDoc takes one xContentMD5 string,
        /// one content stream and no fields, this takes List&lt;string&gt; xContentMD5,
        /// List&lt;Dictionary&lt;string, Object&gt;&gt; fields and List&lt;Stream&gt; contents,
        /// plus continueOnError, and it returns a list of dictionaries. disableFulltext and
        /// continueOnError are adjacent bool? parameters, so a positional swap goes unnoticed by
        /// the compiler.
        /// </summary>
        Task<List<Dictionary<string, Object>>> CreateDocsAsync(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, Object>> fields = null, List<System.IO.Stream> contents = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<Dictionary<string, Object>>>> CreateDocsWithHttpInfoAsync(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, Object>> fields = null, List<System.IO.Stream> contents = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// DeleteDocAsync reports its outcome only as a bool; ifMatch and purge are optional.
        /// </summary>
        Task<bool> DeleteDocAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<bool>> DeleteDocWithHttpInfoAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<bool> DeleteDoc_0Async(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<bool>> DeleteDoc_0WithHttpInfoAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// The bulk delete takes a List&lt;string&gt; requestBody after itemUri and returns a list
        /// of DocumentDeleteResultDto instead of DeleteDoc's single bool. Unlike DeleteDoc it has
        /// no ifMatch parameter. requestBody defaults to null, so the compiler accepts a call that
        /// supplies none.
        /// </summary>
        Task<List<DocumentDeleteResultDto>> DeleteDocsAsync(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<DocumentDeleteResultDto>>> DeleteDocsWithHttpInfoAsync(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null, CancellationToken cancellationToken = default);
        Task<List<DocumentDeleteResultDto>> DeleteDocs_0Async(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<DocumentDeleteResultDto>>> DeleteDocs_0WithHttpInfoAsync(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// The result is a raw System.IO.Stream, not a parsed object. timeout and continueId are
        /// both strings, so passing them in the wrong order is not caught at compile time.
        /// </summary>
        Task<System.IO.Stream> DownloadDocumentAsync(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<System.IO.Stream>> DownloadDocumentWithHttpInfoAsync(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<System.IO.Stream> DownloadDocument_0Async(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<System.IO.Stream>> DownloadDocument_0WithHttpInfoAsync(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// ExistsDocumentAsync returns a bare Task, so awaiting it yields no value.
        /// </summary>
        Task ExistsDocumentAsync(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// This is the only form of the existence call that hands back a value: an
        /// ApiResponse&lt;Object&gt;.
        /// </summary>
        Task<ApiResponse<Object>> ExistsDocumentWithHttpInfoAsync(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task ExistsDocument_0Async(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Object>> ExistsDocument_0WithHttpInfoAsync(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// GetDocHistory places xImpersonation before summary, whereas GetDocumentSummary puts
        /// ifMatch, returnDeleted and xImpersonation ahead of summary. Because parameter order
        /// changes from method to method, named arguments keep calls correct when code is switched
        /// between them.
        /// </summary>
        Task<List<Dictionary<string, Object>>> GetDocHistoryAsync(string itemUri, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<Dictionary<string, Object>>>> GetDocHistoryWithHttpInfoAsync(string itemUri, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        Task<List<Dictionary<string, Object>>> GetDocHistory_0Async(string itemUri, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<Dictionary<string, Object>>>> GetDocHistory_0WithHttpInfoAsync(string itemUri, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// GetDocThumbnailAsync takes only itemUri and xImpersonation and, like the download call,
        /// returns a raw Stream.
        /// </summary>
        Task<System.IO.Stream> GetDocThumbnailAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<System.IO.Stream>> GetDocThumbnailWithHttpInfoAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<System.IO.Stream> GetDocThumbnail_0Async(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<System.IO.Stream>> GetDocThumbnail_0WithHttpInfoAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns one Dictionary&lt;string, Object&gt;. returnDeleted and summary are both bool?,
        /// with xImpersonation between them.
        /// </summary>
        Task<Dictionary<string, Object>> GetDocumentSummaryAsync(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> GetDocumentSummaryWithHttpInfoAsync(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        Task<Dictionary<string, Object>> GetDocumentSummary_0Async(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> GetDocumentSummary_0WithHttpInfoAsync(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// pagesize comes before pagenum, and both are int?. So the call (uri, null, null, 2, 50)
        /// sets page size 2 and page number 50, and writing the two numbers the other way round
        /// still compiles. Leaving both out passes null for both.
        /// </summary>
        Task<List<Dictionary<string, Object>>> GetFolderDocumentsAsync(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<Dictionary<string, Object>>>> GetFolderDocumentsWithHttpInfoAsync(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, CancellationToken cancellationToken = default);
        Task<List<Dictionary<string, Object>>> GetFolderDocuments_0Async(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<Dictionary<string, Object>>>> GetFolderDocuments_0WithHttpInfoAsync(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// IndexDocumentAsync takes only itemUri and xImpersonation and returns a plain Task with
        /// no result.
        /// </summary>
        Task IndexDocumentAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Object>> IndexDocumentWithHttpInfoAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task IndexDocument_0Async(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Object>> IndexDocument_0WithHttpInfoAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// MoveDocument uses exactly the same parameter list as CopyDocument, including the
        /// required targetItemUri and the optional operation list. Only the method name separates a
        /// move from a copy at the call site.
        /// </summary>
        Task<Dictionary<string, Object>> MoveDocumentAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> MoveDocumentWithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, CancellationToken cancellationToken = default);
        Task<Dictionary<string, Object>> MoveDocument_0Async(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> MoveDocument_0WithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// PatchDocFields is the only operation here whose List&lt;Operation&gt; is required rather
        /// than optional, and it comes second, right after itemUri. There is no _0 twin.
        /// </summary>
        Task<Dictionary<string, Object>> PatchDocFieldsAsync(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> PatchDocFieldsWithHttpInfoAsync(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// UpdateDocContent takes xContentMD5 and content like CreateDoc, but has no ifMatch,
        /// nameUniqueCheckMode or select parameter, and no _0 twin.
        /// </summary>
        Task<Dictionary<string, Object>> UpdateDocContentAsync(string itemUri, string xContentMD5 = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.IO.Stream content = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> UpdateDocContentWithHttpInfoAsync(string itemUri, string xContentMD5 = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.IO.Stream content = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// The new field values come as a required Dictionary&lt;string, Object&gt; requestBody,
        /// where PatchDocFields takes a required List&lt;Operation&gt;. Both accept ifMatch and
        /// disableFulltext and return one dictionary.
        /// </summary>
        Task<Dictionary<string, Object>> UpdateDocFieldsAsync(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Dictionary<string, Object>>> UpdateDocFieldsWithHttpInfoAsync(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// newRetention is a non-nullable DateTime, so it must always be supplied. The plain form
        /// returns a Task with no value.
        /// </summary>
        Task UpdateDocRetentionAsync(string itemUri, DateTime newRetention, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Object>> UpdateDocRetentionWithHttpInfoAsync(string itemUri, DateTime newRetention, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task UpdateDocRetention_0Async(string itemUri, DateTime newRetention, string xImpersonation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// UpdateDocRetention_0WithHttpInfoAsync repeats the unsuffixed signature, returning
        /// ApiResponse&lt;Object&gt;.
        /// </summary>
        Task<ApiResponse<Object>> UpdateDocRetention_0WithHttpInfoAsync(string itemUri, DateTime newRetention, string xImpersonation = null, CancellationToken cancellationToken = default);
    }
}
