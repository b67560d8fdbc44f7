using System;
using System.Collections.Generic;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ITemplatesApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Apply Folder/Item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="templateName">Name of the template to be used.</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <returns>string</returns>
        string ApplyFolderTemplate(string itemUri, string templateName, string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO));

        /// <summary>
        /// Apply Folder/Item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="templateName">Name of the template to be used.</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> ApplyFolderTemplateWithHttpInfo(string itemUri, string templateName, string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO));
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
        /// <returns>string</returns>
        string ApplyFolderTemplateNew(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO));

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
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> ApplyFolderTemplateNewWithHttpInfo(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO));
        /// <summary>
        /// Create a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderTemplateDTO">I.e.: The template definition (Name: mandatory, Description: optional, Pre-populated list of hierarchy elements with predefined program fields (i.e.: Names, descriptions, etc) (optional)</param>
        /// <returns>FolderTemplateDTO</returns>
        FolderTemplateDTO CreateFolderTemplate(string itemUri, string xImpersonation = default(string), FolderTemplateDTO folderTemplateDTO = default(FolderTemplateDTO));

        /// <summary>
        /// Create a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderTemplateDTO">I.e.: The template definition (Name: mandatory, Description: optional, Pre-populated list of hierarchy elements with predefined program fields (i.e.: Names, descriptions, etc) (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTO</returns>
        ApiResponse<FolderTemplateDTO> CreateFolderTemplateWithHttpInfo(string itemUri, string xImpersonation = default(string), FolderTemplateDTO folderTemplateDTO = default(FolderTemplateDTO));
        /// <summary>
        /// Delete a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        FolderTemplateDTOWithSummary DeleteFolderTemplate(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string));

        /// <summary>
        /// Delete a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        ApiResponse<FolderTemplateDTOWithSummary> DeleteFolderTemplateWithHttpInfo(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string));
        /// <summary>
        /// Apply Item/Folder template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="templateName">Name of the template to be used.</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <returns>string</returns>
        string FoldersCreateFromTemplate(string itemUri, string templateName, string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO));

        /// <summary>
        /// Apply Item/Folder template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="templateName">Name of the template to be used.</param>
        /// <param name="folderName">The  -Name property, specifies the name of the newly-created folder (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO">The payload contains only elements and fields. (optional)</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> FoldersCreateFromTemplateWithHttpInfo(string itemUri, string templateName, string folderName = default(string), string xImpersonation = default(string), HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = default(HierarchyElementRecursiveDTO));
        /// <summary>
        /// Read a folder/item template summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        FolderTemplateDTOWithSummary FoldersGetSummary(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string));

        /// <summary>
        /// Read a folder/item template summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        ApiResponse<FolderTemplateDTOWithSummary> FoldersGetSummaryWithHttpInfo(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string));
        /// <summary>
        /// List folder/item templates
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;FolderTemplateDTO&gt;</returns>
        List<FolderTemplateDTO> FoldersGetTemplates(string itemUri, string xImpersonation = default(string));

        /// <summary>
        /// List folder/item templates
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;FolderTemplateDTO&gt;</returns>
        ApiResponse<List<FolderTemplateDTO>> FoldersGetTemplatesWithHttpInfo(string itemUri, string xImpersonation = default(string));
        /// <summary>
        /// List folder/item templates
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;FolderTemplateDTO&gt;</returns>
        List<FolderTemplateDTO> ListFolderTemplates(string itemUri, string xImpersonation = default(string));

        /// <summary>
        /// List folder/item templates
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;FolderTemplateDTO&gt;</returns>
        ApiResponse<List<FolderTemplateDTO>> ListFolderTemplatesWithHttpInfo(string itemUri, string xImpersonation = default(string));
        /// <summary>
        /// Read a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        FolderTemplateDTOWithSummary ReadFolderTemplate(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string));

        /// <summary>
        /// Read a folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        ApiResponse<FolderTemplateDTOWithSummary> ReadFolderTemplateWithHttpInfo(string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string));
        /// <summary>
        /// Update an existing folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        FolderTemplateDTOWithSummary UpdateFolderTemplate(string itemUri, string templateName, List<Operation> operation, string xImpersonation = default(string));

        /// <summary>
        /// Update an existing folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI of a item in the string format: 'resource://:@/'.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        ApiResponse<FolderTemplateDTOWithSummary> UpdateFolderTemplateWithHttpInfo(string itemUri, string templateName, List<Operation> operation, string xImpersonation = default(string));
        /// <summary>
        /// Update existing folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        FolderTemplateDTOWithSummary UpdateFolderTemplateNew(List<Operation> operation, string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string));

        /// <summary>
        /// Update existing folder/item template
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI">Alternatively provide - URI of a item in the string format: 'resource://:@/'. (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        ApiResponse<FolderTemplateDTOWithSummary> UpdateFolderTemplateNewWithHttpInfo(List<Operation> operation, string itemURI = default(string), string templateName = default(string), ElementType? elementType = default(ElementType?), Guid? ID = default(Guid?), string xImpersonation = default(string));
        #endregion Synchronous Operations
    }
}
