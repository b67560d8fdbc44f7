using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ITemplatesApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Apply Folder/Item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="templateName">Name of the template to be used.</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ApplyFolderTemplateAsync(string itemUri, string templateName, string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Apply Folder/Item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="templateName">Name of the template to be used.</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> ApplyFolderTemplateWithHttpInfoAsync(string itemUri, string templateName, string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Apply Item/Folder template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ApplyFolderTemplateNewAsync(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Apply Item/Folder template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> ApplyFolderTemplateNewWithHttpInfoAsync(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Create a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderTemplateDTO">I.e.: The template definition (Name: mandatory, Description: optional, Pre-populated list of hierarchy elements with predefined program fields (i.e.: Names, descriptions, etc) (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of FolderTemplateDTO</returns>
        System.Threading.Tasks.Task<FolderTemplateDTO> CreateFolderTemplateAsync(string itemUri, string xImpersonation = default(string), FolderTemplateDTO folderTemplateDTO = default(FolderTemplateDTO), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderTemplateDTO">I.e.: The template definition (Name: mandatory, Description: optional, Pre-populated list of hierarchy elements with predefined program fields (i.e.: Names, descriptions, etc) (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<FolderTemplateDTO>> CreateFolderTemplateWithHttpInfoAsync(string itemUri, string xImpersonation = default(string), FolderTemplateDTO folderTemplateDTO = default(FolderTemplateDTO), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Delete a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> DeleteFolderTemplateAsync(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        System.Threading.Tasks.Task<ApiResponse<FolderTemplateDTOWithSummary>> DeleteFolderTemplateWithHttpInfoAsync(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Apply Item/Folder template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="templateName">Name of the template to be used.</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> FoldersCreateFromTemplateAsync(string itemUri, string templateName, string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Apply Item/Folder template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="templateName">Name of the template to be used.</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> FoldersCreateFromTemplateWithHttpInfoAsync(string itemUri, string templateName, string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Read a folder/item template summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> FoldersGetSummaryAsync(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Read a folder/item template summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        System.Threading.Tasks.Task<ApiResponse<FolderTemplateDTOWithSummary>> FoldersGetSummaryWithHttpInfoAsync(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// List folder/item templates
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of List&lt;FolderTemplateDTO&gt;</returns>
        System.Threading.Tasks.Task<List<FolderTemplateDTO>> FoldersGetTemplatesAsync(string itemUri, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List folder/item templates
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;FolderTemplateDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<FolderTemplateDTO>>> FoldersGetTemplatesWithHttpInfoAsync(string itemUri, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// List folder/item templates
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of List&lt;FolderTemplateDTO&gt;</returns>
        System.Threading.Tasks.Task<List<FolderTemplateDTO>> ListFolderTemplatesAsync(string itemUri, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List folder/item templates
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;FolderTemplateDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<FolderTemplateDTO>>> ListFolderTemplatesWithHttpInfoAsync(string itemUri, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Read a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> ReadFolderTemplateAsync(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Read a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        System.Threading.Tasks.Task<ApiResponse<FolderTemplateDTOWithSummary>> ReadFolderTemplateWithHttpInfoAsync(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update an existing folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> UpdateFolderTemplateAsync(string itemUri, string templateName, List<Operation> operation, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update an existing folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        System.Threading.Tasks.Task<ApiResponse<FolderTemplateDTOWithSummary>> UpdateFolderTemplateWithHttpInfoAsync(string itemUri, string templateName, List<Operation> operation, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update existing folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> UpdateFolderTemplateNewAsync(List<Operation> operation, string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update existing folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        System.Threading.Tasks.Task<ApiResponse<FolderTemplateDTOWithSummary>> UpdateFolderTemplateNewWithHttpInfoAsync(List<Operation> operation, string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
