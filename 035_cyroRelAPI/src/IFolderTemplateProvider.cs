using cyroRel.API.Cache;
using cyroRel.Common.FolderTemplates;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.API
{
    /// <summary>
    /// Interface defining all provider functions to manage and query hierarchy folder templates.
    /// </summary>
    public interface IFolderTemplateProvider
    {
        /// <summary>
        /// Gets the defined limit per element type for folder templates from the server.
        /// </summary>
        /// <returns>A dictionary that has the element type as key and the defined limit as value.</returns>
        Task<HierarchyProviderResult<Dictionary<string, int>>> GetFolderTemplateLimits();

        /// <summary>
        /// Gets a set of folder templates from the server.
        /// Can be filtered by optional properties
        /// </summary>
        /// <param name="filter"></param>
        /// <returns>A list of all found folder templates</returns>
        Task<HierarchyProviderResult<FolderTemplateResult>> GetFolderTemplates(FolderTemplateFilter filter);

        /// <summary>
        /// Creates a new folderTemplate on the server
        /// </summary>
        /// <param name="template">The FolderTemplate object to create</param>
        /// <param name="readBack">Defines how the result of the command should contain added data</param>
        /// <returns>The result of the create operation and its created folder templates (if read back enabled)</returns>
        Task<HierarchyProviderResult<FolderTemplateResult>> CreateFolderTemplate(FolderTemplate template, FolderTemplateReadBackSettings? readBack = null);

        /// <summary>
        /// Updates an existing folderTemplate on the server
        /// </summary>
        /// <param name="template">The FolderTemplate object to update</param>
        /// <param name="readBack">Defines how the result of the command should contain added data</param>
        /// <returns>The result of the update operation and its updated folder templates (if read back enabled)</returns>
        Task<HierarchyProviderResult<FolderTemplateResult>> UpdateFolderTemplate(FolderTemplate template, FolderTemplateReadBackSettings? readBack = null);

        /// <summary>
        /// Deletes an existing folder template
        /// </summary>
        /// <param name="folderTemplateId">The identifier of the folder template to remove</param>
        /// <param name="readBack">Defines how the result of the command should contain added data</param>
        /// <returns>The result of the remove operation and its removed folder templates (if read back enabled)</returns>
        Task<HierarchyProviderResult<FolderTemplateResult>> DeleteFolderTemplate(Guid folderTemplateId, FolderTemplateReadBackSettings? readBack = null);
    }
}
