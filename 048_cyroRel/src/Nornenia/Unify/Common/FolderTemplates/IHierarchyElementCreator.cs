using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Plugins.CommandAction.FolderTemplates;

namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>
    /// cancelToken is nullable, so an absent token is distinct from CancellationToken.None. By
    /// default attributes are copied, the root folder is created and security is applied. Adding
    /// optional parameters changes the signature that every implementer must match.
    /// </summary>
    public interface IHierarchyElementCreator
    {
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
            HierarchyElementRecursive folder, string folderName,
            int creatorId,
            IProgress<int> progress = null, CancellationToken? cancelToken = null,  bool includeAttributes = true, 
            bool skipRootFolder = false, bool skipSecurity = false);
    }
}
