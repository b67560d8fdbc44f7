using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Common
{
    /// <summary>
    /// Declares callbacks we need to display warnings/failures, security method, methods for remote server calls etc.
    /// We need this Callback interface, because we work with old unicode Element/Document Managers
    /// </summary>
    public interface IItemValidationsUtils_Callbacks
    {
        /// <summary>
        /// Show warning to the user
        /// </summary>
        void ShowWarning(string message, string caption, object payload);

        /// <summary>
        /// Show failure to the user
        /// </summary>
        void ShowFailure(string message, string caption, object payload);

        /// <summary>
        /// Show no right for folder
        /// </summary>
        void ShowNoRight(FolderRights folderRight, string caption, object payload);

        /// <summary>
        /// Show no right for document
        /// </summary>
        void ShowNoRight(DocumentRights documentRight, string caption, object payload);



        /// <summary>
        /// Get Hierarchy site type
        /// </summary>
        HierarchySiteType? GetSiteType(ItemURI itemUri);



        /// <summary>
        /// Check has right for Document - Old function naming Is_Allowed
        /// </summary>
        bool Security_IsAllowed(string docUriOrLink , DocumentRights right);



        /// <summary>
        /// Check has right for Folder - Old function naming Is_Allowed
        /// </summary>
        bool Security_IsAllowed(string itemUri, FolderRights right);



        /// <summary>
        /// Get links in folder
        /// </summary>
        Task<(List<ItemLink> links, System.Exception ex)> ItemLinks_GetLinksInFolder(ItemURI targetFolderItemUriOrLink);

        /// <summary>
        /// Get level count for element
        /// </summary>
        Task<(int count, System.Exception ex)> Element_GetLevelCountAsync(string itemUri);



        /// <summary>
        /// InvokeAsync_Document_ValidateNameForCreate
        /// </summary>
        Task<(NameUnique name, System.Exception ex)> Document_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri);



        /// <summary>
        /// Validate_Input_Name_For_Element
        /// </summary>
        Task<(NameUnique name, System.Exception ex)> Element_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId);



        /// <summary>
        /// GetDocUri
        /// </summary>
        Task<(HierarchyDocument doc, System.Exception ex)> Document_GetByItemUriAsync(string documentItemUri, bool returnDeleted = false);



        /// <summary>
        /// GetElement
        /// </summary>
        Task<(HierarchyElement element, System.Exception ex)> Element_GetAsync(string itemUri);



        /// <summary>
        /// InvokeAsync_GetByID
        /// </summary>
        Task<(ElementFormat elementFormat, System.Exception ex)> ElementFormat_GetByIdAsync(int ownerFormatId);



        /// <summary>
        /// InvokeAsync_DocumentManagement_Current_MoveDocument
        /// </summary>
        Task<(string uri, System.Exception ex)> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri);



        /// <summary>
        /// InvokeAsync_DocumentManagement_Current_CopyDocument
        /// </summary>
        Task<(string uri, System.Exception ex)> Document_CopyAsync(HierarchyDocument sourceDocument, string targetItemUri);



        /// <summary>
        /// InvokeAsync_DocumentManagement_Current_MoveElement
        /// </summary>
        Task<(string uri, System.Exception ex)> Element_MoveAsync(HierarchyElement sourceFolder, HierarchyElement targetFolder);
    }
}
