using System;
using System.Collections.Generic;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Copy document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="targetItemUri">Target document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> CopyDocument(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);

        /// <summary>
        /// Copy document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="targetItemUri">Target document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> CopyDocumentWithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        /// <summary>
        /// Copy document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="targetItemUri">Target document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> CopyDocument_0(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        /// <summary>
        /// Copy document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="targetItemUri">Target document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> CopyDocument_0WithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        /// <summary>
        /// Create document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="xContentMD5"> (optional)</param>
        /// <param name="nameUniqueCheckMode"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="content"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> CreateDoc(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null);

        /// <summary>
        /// Create document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="xContentMD5"> (optional)</param>
        /// <param name="nameUniqueCheckMode"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="content"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> CreateDocWithHttpInfo(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null);
        /// <summary>
        /// Create multiple documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="nameUniqueCheckMode"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="continueOnError"> (optional)</param>
        /// <param name="xContentMD5"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="fields"> (optional)</param>
        /// <param name="contents"> (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        List<Dictionary<string, Object>> CreateDocs(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, Object>> fields = null, List<System.IO.Stream> contents = null);

        /// <summary>
        /// Create multiple documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="nameUniqueCheckMode"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="continueOnError"> (optional)</param>
        /// <param name="xContentMD5"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="fields"> (optional)</param>
        /// <param name="contents"> (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        ApiResponse<List<Dictionary<string, Object>>> CreateDocsWithHttpInfo(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, Object>> fields = null, List<System.IO.Stream> contents = null);
        /// <summary>
        /// Delete document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        bool DeleteDoc(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null);

        /// <summary>
        /// Delete document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> DeleteDocWithHttpInfo(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null);
        /// <summary>
        /// Delete document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        bool DeleteDoc_0(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null);

        /// <summary>
        /// Delete document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> DeleteDoc_0WithHttpInfo(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null);
        /// <summary>
        /// Delete documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody"> (optional)</param>
        /// <returns>List&lt;DocumentDeleteResultDto&gt;</returns>
        List<DocumentDeleteResultDto> DeleteDocs(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null);

        /// <summary>
        /// Delete documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody"> (optional)</param>
        /// <returns>ApiResponse of List&lt;DocumentDeleteResultDto&gt;</returns>
        ApiResponse<List<DocumentDeleteResultDto>> DeleteDocsWithHttpInfo(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null);
        /// <summary>
        /// Delete documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody"> (optional)</param>
        /// <returns>List&lt;DocumentDeleteResultDto&gt;</returns>
        List<DocumentDeleteResultDto> DeleteDocs_0(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null);

        /// <summary>
        /// Delete documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody"> (optional)</param>
        /// <returns>ApiResponse of List&lt;DocumentDeleteResultDto&gt;</returns>
        ApiResponse<List<DocumentDeleteResultDto>> DeleteDocs_0WithHttpInfo(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null);
        /// <summary>
        /// Download document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="timeout"> (optional)</param>
        /// <param name="continueId"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>System.IO.Stream</returns>
        System.IO.Stream DownloadDocument(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null);

        /// <summary>
        /// Download document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="timeout"> (optional)</param>
        /// <param name="continueId"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        ApiResponse<System.IO.Stream> DownloadDocumentWithHttpInfo(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null);
        /// <summary>
        /// Download document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="timeout"> (optional)</param>
        /// <param name="continueId"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>System.IO.Stream</returns>
        System.IO.Stream DownloadDocument_0(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null);

        /// <summary>
        /// Download document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="timeout"> (optional)</param>
        /// <param name="continueId"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        ApiResponse<System.IO.Stream> DownloadDocument_0WithHttpInfo(string itemUri, string timeout = null, string continueId = null, string xImpersonation = null);
        /// <summary>
        /// Document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="existsDeleted"> (optional)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns></returns>
        void ExistsDocument(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null);

        /// <summary>
        /// Document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="existsDeleted"> (optional)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> ExistsDocumentWithHttpInfo(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null);
        /// <summary>
        /// Document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="existsDeleted"> (optional)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns></returns>
        void ExistsDocument_0(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null);

        /// <summary>
        /// Document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="existsDeleted"> (optional)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> ExistsDocument_0WithHttpInfo(string itemUri, bool? existsDeleted = null, string documentName = null, string xImpersonation = null);
        /// <summary>
        /// Get document history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        List<Dictionary<string, Object>> GetDocHistory(string itemUri, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Get document history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        ApiResponse<List<Dictionary<string, Object>>> GetDocHistoryWithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Get document history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        List<Dictionary<string, Object>> GetDocHistory_0(string itemUri, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Get document history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        ApiResponse<List<Dictionary<string, Object>>> GetDocHistory_0WithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Get document thumbnail
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>System.IO.Stream</returns>
        System.IO.Stream GetDocThumbnail(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Get document thumbnail
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        ApiResponse<System.IO.Stream> GetDocThumbnailWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Get document thumbnail
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>System.IO.Stream</returns>
        System.IO.Stream GetDocThumbnail_0(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Get document thumbnail
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        ApiResponse<System.IO.Stream> GetDocThumbnail_0WithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Get document summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> GetDocumentSummary(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Get document summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> GetDocumentSummaryWithHttpInfo(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Get document summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> GetDocumentSummary_0(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Get document summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> GetDocumentSummary_0WithHttpInfo(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Get folder documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        List<Dictionary<string, Object>> GetFolderDocuments(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);

        /// <summary>
        /// Get folder documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        ApiResponse<List<Dictionary<string, Object>>> GetFolderDocumentsWithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        /// <summary>
        /// Get folder documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        List<Dictionary<string, Object>> GetFolderDocuments_0(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);

        /// <summary>
        /// Get folder documents
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Parent folder uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        ApiResponse<List<Dictionary<string, Object>>> GetFolderDocuments_0WithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        /// <summary>
        /// Index document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns></returns>
        void IndexDocument(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Index document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> IndexDocumentWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Index document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns></returns>
        void IndexDocument_0(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Index document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> IndexDocument_0WithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Move document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="targetItemUri">Target document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> MoveDocument(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);

        /// <summary>
        /// Move document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="targetItemUri">Target document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> MoveDocumentWithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        /// <summary>
        /// Move document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="targetItemUri">Target document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> MoveDocument_0(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);

        /// <summary>
        /// Move document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="targetItemUri">Target document uri.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> MoveDocument_0WithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null);
        /// <summary>
        /// Patch document fields
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="operation"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> PatchDocFields(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Patch document fields
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="operation"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> PatchDocFieldsWithHttpInfo(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Update document content
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xContentMD5"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="content"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> UpdateDocContent(string itemUri, string xContentMD5 = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.IO.Stream content = null);

        /// <summary>
        /// Update document content
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="xContentMD5"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="content"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> UpdateDocContentWithHttpInfo(string itemUri, string xContentMD5 = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.IO.Stream content = null);
        /// <summary>
        /// Update document fields
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="requestBody"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        Dictionary<string, Object> UpdateDocFields(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Update document fields
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="requestBody"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        ApiResponse<Dictionary<string, Object>> UpdateDocFieldsWithHttpInfo(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Update document retention
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="newRetention"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns></returns>
        void UpdateDocRetention(string itemUri, DateTime newRetention, string xImpersonation = null);

        /// <summary>
        /// Update document retention
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="newRetention"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> UpdateDocRetentionWithHttpInfo(string itemUri, DateTime newRetention, string xImpersonation = null);
        /// <summary>
        /// Update document retention
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="newRetention"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns></returns>
        void UpdateDocRetention_0(string itemUri, DateTime newRetention, string xImpersonation = null);

        /// <summary>
        /// Update document retention
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document uri.</param>
        /// <param name="newRetention"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> UpdateDocRetention_0WithHttpInfo(string itemUri, DateTime newRetention, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
