using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Plugins.CommandAction.FolderTemplates;

namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>
    /// Use IFolderTemplateChecks and IHierarchyElementCreator for the new Templates
    /// </summary>
    [System.Obsolete("Use IFolderTemplateChecks and IHierarchyElementCreator for the new Templates")]
    public interface IFolderTemplateUtils: IHierarchyElementCreator
    {
        #region Persistence

        /// <summary>
        /// Interface-level Obsolete without error=true only raises warnings. IsSameSite below is
        /// marked error=true, so any call to it fails to compile.
        /// </summary>
        Task<List<FolderTemplate>> GetTemplates();

        /// <summary>
        /// The scoped overload reads a single FolderTemplateScope, while the parameterless one
        /// takes no scope argument.
        /// </summary>
        Task<List<FolderTemplate>> GetTemplates(FolderTemplateScope scope);

        /// <summary>
        /// These setters are async, so callers must await them before reading templates back.
        /// </summary>
        Task SetTemplates(List<FolderTemplate> templates);

        /// <summary>
        /// This overload pairs with the scoped GetTemplates. The CreateFromTemplate declared below
        /// takes an extra scope argument, so it is an overload of the inherited one, not a
        /// replacement. A positional call with an int right after folderName binds to the inherited
        /// version.
        /// </summary>
        Task SetTemplates(
            FolderTemplateScope scope,
            List<FolderTemplate> templates);

        #endregion

        #region Checks

        /// <summary>
        /// true when a Folder Template t can be created in IFolderTemplateCurrentElementScope info location
        /// </summary>
        /// <param name="t">The to checking foldertemplate</param>
        /// <param name="info">The current element</param>
        /// <returns>True when a new Folder from Template can be created in IFolderTemplateCurrentElementScope info location; else false"</returns>
        bool CanCreateBelow(
            FolderTemplate t, IFolderTemplateCurrentElementScope info);

        /// <summary>
        /// true when a Folder Template t is specified for a IFolderTemplateCurrentElementScope info Site
        /// </summary>
        /// <param name="t">The to checking foldertemplate</param>
        /// <param name="info">The current element</param>
        /// <returns>True when Folder Template is specified in IFolderTemplateCurrentElementScope info Site; else false</returns>
        [System.Obsolete("Use IsSameSiteAndHierarchy", true)]
        bool IsSameSite(FolderTemplate t,
            IFolderTemplateCurrentElementScope info);

        /// <summary>
        /// true when a Folder Template t is specified for a IFolderTemplateCurrentElementScope info Site and Hierarchy
        /// </summary>
        /// <param name="t">The to checking foldertemplate</param>
        /// <param name="info">The current element</param>
        /// <returns>True when Folder Template is specified in IFolderTemplateCurrentElementScope info Site and hierarchy; else false</returns>
        bool IsSameSiteAndHierarchy(FolderTemplate t,
            IFolderTemplateCurrentElementScope info);

        /// <summary>
        /// true when the current logged in user has explicit rights to read(USE) a Folder Template t
        /// </summary>
        /// <param name="t">The to checking foldertemplate</param>
        /// <param name="info">The current element</param>
        /// <returns>True when the current logged in user has explicit rights to read/use the Folder Template; If not false</returns>
        bool IsAllowedToUse(
            FolderTemplate t,
            IFolderTemplateCurrentElementScope info);

        /// <summary>
        /// true when the current logged in user has explicit rights to edit(edit/delete) a Folder Template t
        /// </summary>
        /// <param name="t">The to checking foldertemplate</param>
        /// <param name="info">The current element</param>
        /// <returns>True when the current logged in user has explicit rights to edit/delete the Folder Template; If not false</returns>
        bool IsAllowedToEditOrDelete(
            FolderTemplate t,
            IFolderTemplateCurrentElementScope info);
        #endregion


        /// <summary>
        /// Create a Folder from a template
        /// </summary>
        /// <param name="targetParentElement">The Parent Element were the Folder should be created below. Can Only be a Folder</param>
        /// <param name="folder">the HierarchyElementRecursive (cyroRel.Plugins.CommandActions.FolderTemplates) Folder template which should be used to create the folder</param>
        /// <param name="folderName">the name Rule which will be used to create the folder</param>
        /// <param name="creatorId">the id of the user which creates the folder</param>
        /// <param name="progress">a IProgress instance to report the progress in perc</param>
        /// <param name="cancelToken">a CancelToken</param>
        /// <returns>The Newly generated Folder</returns>
        Task<HierarchyElement> CreateFromTemplate(HierarchyElement targetParentElement,
            HierarchyElementRecursive folder, string folderName, IFolderTemplateCurrentElementScope unusedInfos,
            int creatorId,
            IProgress<int> progress = null, CancellationToken? cancelToken = null , bool includeAttributes= true, 
            bool skipRootFolder = false, bool skipSecurity = false);
    }
}
