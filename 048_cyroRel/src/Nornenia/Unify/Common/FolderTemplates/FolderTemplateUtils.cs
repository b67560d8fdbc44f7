/*
 * Each member forwards to one of the three services given to the constructor, and the class keeps
 * no other state. Synchronous template reads and writes are wrapped in Task.Run so callers get a
 * Task. Checks pass on only the part of the current element scope they need. The site checks are
 * answered from the item URIs alone.
 */
using cyroRel.Common.FolderTemplates;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using Nornenia.Unify.CommonItemURI;
using FolderTemplate = cyroRel.Plugins.CommandAction.FolderTemplates.FolderTemplate;

namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>
    /// The folder template utilities of the obsolete template API: persistence through IFolderTemplateAccess, the checks
    /// through IAllowedChecks, folder creation through IHierarchyElementCreator.
    /// </summary>
    [Obsolete("Use IFolderTemplateChecks and IHierarchyElementCreator for the new Templates")]
    public class FolderTemplateUtils : IFolderTemplateUtils
    {
        private IAllowedChecks AllowedChecks { get; }
        private IFolderTemplateAccess FolderTemplateAccess { get; }
        private IHierarchyElementCreator HierarchyElementCreator { get; }

        /// <summary>
        /// All three services are required. A null argument throws here, so no member needs to
        /// check them again.
        /// </summary>
        public FolderTemplateUtils(IAllowedChecks allowedChecks, IFolderTemplateAccess folderTemplateAccess, IHierarchyElementCreator hierarchyElementCreator)
        {
            AllowedChecks = allowedChecks ?? throw new ArgumentNullException(nameof(allowedChecks));
            FolderTemplateAccess = folderTemplateAccess ?? throw new ArgumentNullException(nameof(folderTemplateAccess));
            HierarchyElementCreator = hierarchyElementCreator ?? throw new ArgumentNullException(nameof(hierarchyElementCreator));
        }

        /// <summary>
        /// The parameterless overloads use the enum's default value, FolderTemplateScope.User (0).
        /// </summary>
        public Task<List<FolderTemplate>> GetTemplates() => GetTemplates(default(FolderTemplateScope));

        /// <summary>
        /// FolderTemplateAccess.GetTemplates runs synchronously on a thread-pool thread, and any
        /// exception it throws surfaces when the task is awaited.
        /// </summary>
        public Task<List<FolderTemplate>> GetTemplates(FolderTemplateScope scope) => Task.Run(() => FolderTemplateAccess.GetTemplates(scope));

        public Task SetTemplates(List<FolderTemplate> templates) => SetTemplates(default(FolderTemplateScope), templates);

        public Task SetTemplates(FolderTemplateScope scope, List<FolderTemplate> templates) => Task.Run(() => FolderTemplateAccess.SetTemplates(scope, templates));

        /// <summary>
        /// Only the current element's type is passed on, and reading it requires info to be
        /// non-null.
        /// </summary>
        public bool CanCreateBelow(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.CanCreateBelow(t, info.ElementType);

        /// <summary>The item URI carries no site: the same hierarchy (which belongs to one site) is the test, as in IsSameSiteAndHierarchy.</summary>
        public bool IsSameSite(FolderTemplate t, IFolderTemplateCurrentElementScope info) => IsSameSiteAndHierarchy(t, info);

        /// <summary>The template's folder lies in the hierarchy of the current element (a hierarchy belongs to one site).</summary>
        public bool IsSameSiteAndHierarchy(FolderTemplate t, IFolderTemplateCurrentElementScope info)
        {
            // A missing template, folder or either item URI gives false instead of an exception.
            if (string.IsNullOrEmpty(t?.Folder?.ItemUri) || string.IsNullOrEmpty(info?.ItemUri))
                return false;
            // Both URIs are parsed and only their HierarchyID values are compared. Exceptions from
            // parsing are not caught here.
            return new ItemURI(t.Folder.ItemUri).HierarchyID == new ItemURI(info.ItemUri).HierarchyID;
        }

        /// <summary>
        /// The permission checks take only the current user id from the scope.
        /// </summary>
        public bool IsAllowedToUse(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.IsAllowedToUse(t, info.CurrentUserId);

        public bool IsAllowedToEditOrDelete(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.IsAllowedToEditOrDelete(t, info.CurrentUserId);

        public Task<HierarchyElement> CreateFromTemplate(HierarchyElement targetParentElement, HierarchyElementRecursive folder, string folderName,
            int creatorId, IProgress<int> progress = null, CancellationToken? cancelToken = null, bool includeAttributes = true,
            bool skipRootFolder = false, bool skipSecurity = false)
            => HierarchyElementCreator.CreateFromTemplate(targetParentElement, folder, folderName, creatorId, progress, cancelToken,
                includeAttributes, skipRootFolder, skipSecurity);

        /// <summary>
        /// Forwards to the overload above without the scope argument.
        /// </summary>
        public Task<HierarchyElement> CreateFromTemplate(HierarchyElement targetParentElement, HierarchyElementRecursive folder, string folderName,
            IFolderTemplateCurrentElementScope unusedInfos, int creatorId, IProgress<int> progress = null, CancellationToken? cancelToken = null,
            bool includeAttributes = true, bool skipRootFolder = false, bool skipSecurity = false)
            => CreateFromTemplate(targetParentElement, folder, folderName, creatorId, progress, cancelToken, includeAttributes, skipRootFolder, skipSecurity);
    }
}
