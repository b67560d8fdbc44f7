using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ILinksApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Creates a document link between two items
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="documentLink"> (optional)</param>
        /// <returns>DocumentLink</returns>
        DocumentLink CreateDocumentLink(string xImpersonation = null, DocumentLink documentLink = null);

        /// <summary>
        /// Creates a document link between two items
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="documentLink"> (optional)</param>
        /// <returns>ApiResponse of DocumentLink</returns>
        ApiResponse<DocumentLink> CreateDocumentLinkWithHttpInfo(string xImpersonation = null, DocumentLink documentLink = null);
        /// <summary>
        /// Creates a folder link between two items
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderLink"> (optional)</param>
        /// <returns>FolderLink</returns>
        FolderLink CreateFolderLink(string xImpersonation = null, FolderLink folderLink = null);

        /// <summary>
        /// Creates a folder link between two items
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderLink"> (optional)</param>
        /// <returns>ApiResponse of FolderLink</returns>
        ApiResponse<FolderLink> CreateFolderLinkWithHttpInfo(string xImpersonation = null, FolderLink folderLink = null);
        /// <summary>
        /// Deletes the specified document link
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="documentLink"> (optional)</param>
        /// <returns>bool</returns>
        bool DeleteDocumentLink(string xImpersonation = null, DocumentLink documentLink = null);

        /// <summary>
        /// Deletes the specified document link
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="documentLink"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> DeleteDocumentLinkWithHttpInfo(string xImpersonation = null, DocumentLink documentLink = null);
        /// <summary>
        /// Deletes the specified folder link
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderLink"> (optional)</param>
        /// <returns>bool</returns>
        bool DeleteFolderLink(string xImpersonation = null, FolderLink folderLink = null);

        /// <summary>
        /// Deletes the specified folder link
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderLink"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> DeleteFolderLinkWithHttpInfo(string xImpersonation = null, FolderLink folderLink = null);
        /// <summary>
        /// Retrieves source document links for a given item URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;DocumentLink&gt;</returns>
        List<DocumentLink> GetSourceDocumentLinks(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Retrieves source document links for a given item URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;DocumentLink&gt;</returns>
        ApiResponse<List<DocumentLink>> GetSourceDocumentLinksWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Retrieves source folder links for a given item URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;FolderLink&gt;</returns>
        List<FolderLink> GetSourceFolderLinks(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Retrieves source folder links for a given item URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;FolderLink&gt;</returns>
        ApiResponse<List<FolderLink>> GetSourceFolderLinksWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Retrieves target document links for a given item URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;DocumentLink&gt;</returns>
        List<DocumentLink> GetTargetDocumentLinks(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Retrieves target document links for a given item URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;DocumentLink&gt;</returns>
        ApiResponse<List<DocumentLink>> GetTargetDocumentLinksWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Retrieves target folder links for a given item URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;FolderLink&gt;</returns>
        List<FolderLink> GetTargetFolderLinks(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Retrieves target folder links for a given item URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;FolderLink&gt;</returns>
        ApiResponse<List<FolderLink>> GetTargetFolderLinksWithHttpInfo(string itemUri, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
