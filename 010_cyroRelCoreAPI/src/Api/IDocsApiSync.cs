/*
 * Declares the blocking counterparts of the asynchronous document operations. Each method keeps
 * the Async name without that suffix and the same parameters without the trailing
 * CancellationToken, so a blocking call cannot be cancelled through this interface. Operations
 * whose async form returns a bare Task return void here, and the rest return their payload
 * directly rather than inside a Task. Each plain method is still paired with a WithHttpInfo method
 * returning ApiResponse<T>.
 */
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;
using System;
using System.Collections.Generic;
namespace cyroRel.Core.API.Api
{
    public interface IDocsApiSync : IApiAccessor
    {
        /// <summary>
        /// CopyDocument(a, b) is the shortest valid call. The third slot is ifMatch and the fourth
        /// is xImpersonation, both strings, so CopyDocument(a, b, x) sets ifMatch, not
        /// xImpersonation.
        /// </summary>
        Dictionary<string, Object> CopyDocument(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        ApiResponse<Dictionary<string, Object>> CopyDocumentWithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        /// <summary>
        /// CopyDocument_0 has the same signature as CopyDocument, so overload resolution never
        /// decides between them; the method name alone does.
        /// </summary>
        Dictionary<string, Object> CopyDocument_0(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        ApiResponse<Dictionary<string, Object>> CopyDocument_0WithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        /// <summary>
        /// Reaching content positionally means filling six slots first: xContentMD5,
        /// nameUniqueCheckMode, disableFulltext, xImpersonation, summary and select. CreateDoc(uri,
        /// content: s) is the compact way to send only content.
        /// </summary>
        Dictionary<string, Object> CreateDoc(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null);
        ApiResponse<Dictionary<string, Object>> CreateDocWithHttpInfo(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null);
        /// <summary>
        /// The bulk create takes xContentMD5 as a List&lt;string&gt;, while CreateDoc takes one
        /// string. Code moved between the two must therefore change that argument's type as well as
        /// switching to the contents list.
        /// </summary>
        List<Dictionary<string, Object>> CreateDocs(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, Object>> fields = null, List<System.IO.Stream> contents = null);
        ApiResponse<List<Dictionary<string, Object>>> CreateDocsWithHttpInfo(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, Object>> fields = null, List<System.IO.Stream> contents = null);
        /// <summary>
        /// Returns the bool directly; DeleteDoc_0 below has the same parameters.
        /// </summary>
        bool DeleteDoc(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null);
        ApiResponse<bool> DeleteDocWithHttpInfo(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null);
        bool DeleteDoc_0(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null);
        ApiResponse<bool> DeleteDoc_0WithHttpInfo(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null);
        /// <summary>
        /// requestBody is last, so supplying it positionally means filling purge and xImpersonation
        /// first, as in DeleteDocs(uri, null, null, names).
        /// </summary>
        List<DocumentDeleteResultDto> DeleteDocs(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null);
        ApiResponse<List<DocumentDeleteResultDto>> DeleteDocsWithHttpInfo(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null);
        List<DocumentDeleteResultDto> DeleteDocs_0(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null);
        ApiResponse<List<DocumentDeleteResultDto>> DeleteDocs_0WithHttpInfo(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null);
        /// <summary>
        /// Returns the Stream from a blocking call; timeout and continueId are both optional
        /// strings.
        /// </summary>
        System.IO.Stream DownloadDocument(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null);
        ApiResponse<System.IO.Stream> DownloadDocumentWithHttpInfo(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null);
        System.IO.Stream DownloadDocument_0(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null);
        ApiResponse<System.IO.Stream> DownloadDocument_0WithHttpInfo(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null);
        /// <summary>
        /// ExistsDocument is void, so a normal return yields no value. Code that needs a result
        /// from this call must use ExistsDocumentWithHttpInfo. existsDeleted and documentName are
        /// optional.
        /// </summary>
        void ExistsDocument(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null);
        ApiResponse<Object> ExistsDocumentWithHttpInfo(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null);
        void ExistsDocument_0(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null);
        ApiResponse<Object> ExistsDocument_0WithHttpInfo(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null);
        /// <summary>
        /// Returns a List&lt;Dictionary&lt;string, Object&gt;&gt;; summary is the last parameter,
        /// after xImpersonation.
        /// </summary>
        List<Dictionary<string, Object>> GetDocHistory(string itemUri, string xImpersonation = null, bool? summary = null);
        ApiResponse<List<Dictionary<string, Object>>> GetDocHistoryWithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null);
        List<Dictionary<string, Object>> GetDocHistory_0(string itemUri, string xImpersonation = null, bool? summary = null);
        ApiResponse<List<Dictionary<string, Object>>> GetDocHistory_0WithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Takes only itemUri and xImpersonation and returns the thumbnail as a Stream.
        /// </summary>
        System.IO.Stream GetDocThumbnail(string itemUri, string xImpersonation = null);
        ApiResponse<System.IO.Stream> GetDocThumbnailWithHttpInfo(string itemUri, string xImpersonation = null);
        System.IO.Stream GetDocThumbnail_0(string itemUri, string xImpersonation = null);
        ApiResponse<System.IO.Stream> GetDocThumbnail_0WithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// ifMatch comes before returnDeleted, so GetDocumentSummary(uri, "x") passes "x" as
        /// ifMatch.
        /// </summary>
        Dictionary<string, Object> GetDocumentSummary(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null);
        ApiResponse<Dictionary<string, Object>> GetDocumentSummaryWithHttpInfo(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null);
        Dictionary<string, Object> GetDocumentSummary_0(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null);
        ApiResponse<Dictionary<string, Object>> GetDocumentSummary_0WithHttpInfo(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// pagesize and pagenum are the last two parameters and both default to null.
        /// </summary>
        List<Dictionary<string, Object>> GetFolderDocuments(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        ApiResponse<List<Dictionary<string, Object>>> GetFolderDocumentsWithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        List<Dictionary<string, Object>> GetFolderDocuments_0(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        ApiResponse<List<Dictionary<string, Object>>> GetFolderDocuments_0WithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        /// <summary>
        /// IndexDocument is void and takes only itemUri and xImpersonation.
        /// </summary>
        void IndexDocument(string itemUri, string xImpersonation = null);
        ApiResponse<Object> IndexDocumentWithHttpInfo(string itemUri, string xImpersonation = null);
        void IndexDocument_0(string itemUri, string xImpersonation = null);
        ApiResponse<Object> IndexDocument_0WithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Returns one dictionary. The parameter order matches CopyDocument, with operation last.
        /// </summary>
        Dictionary<string, Object> MoveDocument(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        ApiResponse<Dictionary<string, Object>> MoveDocumentWithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        Dictionary<string, Object> MoveDocument_0(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        ApiResponse<Dictionary<string, Object>> MoveDocument_0WithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        /// <summary>
        /// operation is required and comes before every optional parameter, so PatchDocFields(uri,
        /// ops) compiles while PatchDocFields(uri) does not.
        /// </summary>
        Dictionary<string, Object> PatchDocFields(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null);
        ApiResponse<Dictionary<string, Object>> PatchDocFieldsWithHttpInfo(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// content is last and optional, so UpdateDocContent(uri) compiles even though no stream is
        /// supplied.
        /// </summary>
        Dictionary<string, Object> UpdateDocContent(string itemUri, string xContentMD5 = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.IO.Stream content = null);
        ApiResponse<Dictionary<string, Object>> UpdateDocContentWithHttpInfo(string itemUri, string xContentMD5 = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.IO.Stream content = null);
        /// <summary>
        /// requestBody is required and comes second, before ifMatch, so UpdateDocFields(uri) does
        /// not compile.
        /// </summary>
        Dictionary<string, Object> UpdateDocFields(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null);
        ApiResponse<Dictionary<string, Object>> UpdateDocFieldsWithHttpInfo(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// UpdateDocRetention is void. newRetention is required and comes before the optional
        /// xImpersonation.
        /// </summary>
        void UpdateDocRetention(string itemUri, DateTime newRetention, string xImpersonation = null);
        ApiResponse<Object> UpdateDocRetentionWithHttpInfo(string itemUri, DateTime newRetention, string xImpersonation = null);
        void UpdateDocRetention_0(string itemUri, DateTime newRetention, string xImpersonation = null);
        /// <summary>
        /// UpdateDocRetention_0WithHttpInfo has the same parameters as
        /// UpdateDocRetentionWithHttpInfo and also returns ApiResponse&lt;Object&gt;.
        /// </summary>
        ApiResponse<Object> UpdateDocRetention_0WithHttpInfo(string itemUri, DateTime newRetention, string xImpersonation = null);
    }
}
