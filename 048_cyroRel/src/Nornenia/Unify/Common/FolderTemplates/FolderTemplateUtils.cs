// Added for the build: the folder template services that 035's FolderTemplateFactory (and 046/066's own factories) create,
// declared nowhere; written from their interfaces (IItemUriRelocator, IHierarchyElementCreator, IFolderTemplateUtils) and
// from the callers. The folder tree is created by the server job CreateFromTemplateJob (IFolderTemplateAccess.CreateJob /
// GetJob, as 065 FolderTemplatesPluginHelper drives it); its done message names the new folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Common.FolderTemplates;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using Nornenia.Unify.Common.Job;
using Nornenia.Unify.CommonItemURI;
using FolderTemplate = cyroRel.Plugins.CommandAction.FolderTemplates.FolderTemplate;

namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>
    /// The child's first folder is replaced by the parent folder: the result has the parent's hierarchy and folders,
    /// followed by the child's folders below its first one.
    /// </summary>
    public class ItemUriRelocator : IItemUriRelocator
    {
        public ItemURI RelocateChild(ItemURI parentFolder, ItemURI childFolder)
        {
            if (parentFolder == null) throw new ArgumentNullException(nameof(parentFolder));
            if (childFolder == null) throw new ArgumentNullException(nameof(childFolder));

            var result = parentFolder.Clone();
            foreach (var level in childFolder.Hierarchy.Levels.Skip(1))
                result.Hierarchy.Levels.Add(level);
            return result;
        }
    }

    /// <summary>
    /// Creates a folder tree from a template through the server job CreateFromTemplateJob and waits for it:
    /// the job is polled until it ends, then the new folder is read.
    /// </summary>
    public class HierarchyElementCreator : IHierarchyElementCreator
    {
        /// <summary>Time between two job polls.</summary>
        public static TimeSpan PollInterval { get; set; } = TimeSpan.FromSeconds(1);

        public IItemUriRelocator ItemUriRelocator { get; }
        public IFolderTemplateAccess FolderTemplateAccess { get; }

        public HierarchyElementCreator(IItemUriRelocator itemUriRelocator, IFolderTemplateAccess folderTemplateAccess)
        {
            ItemUriRelocator = itemUriRelocator ?? throw new ArgumentNullException(nameof(itemUriRelocator));
            FolderTemplateAccess = folderTemplateAccess ?? throw new ArgumentNullException(nameof(folderTemplateAccess));
        }

        public async Task<HierarchyElement> CreateFromTemplate(HierarchyElement targetParentElement, HierarchyElementRecursive folder,
            string folderName, int creatorId, IProgress<int> progress = null, CancellationToken? cancelToken = null,
            bool includeAttributes = true, bool skipRootFolder = false, bool skipSecurity = false)
        {
            if (targetParentElement == null) throw new ArgumentNullException(nameof(targetParentElement));
            var token = cancelToken ?? CancellationToken.None;

            progress?.Report(0);
            var settings = new CreateFromTemplateJob.Settings(folder, folderName, creatorId, includeAttributes, skipRootFolder, skipSecurity);
            var jobId = await FolderTemplateAccess.CreateJob(targetParentElement.ItemUri, settings).ConfigureAwait(false);
            while (true)
            {
                token.ThrowIfCancellationRequested();
                var job = await FolderTemplateAccess.GetJob(jobId).ConfigureAwait(false)
                          ?? throw new InvalidOperationException($"Fetching job {jobId} failed: Job not found?");
                if (job.JobStatus == (int)JobStatus.Finished)
                {
                    var done = CreateFromTemplateJob.DoneMessage.FromJSON(job.JobMsg);
                    progress?.Report(100);
                    return string.IsNullOrEmpty(done.NewItemUri) ? null : await FolderTemplateAccess.Element_Get(done.NewItemUri).ConfigureAwait(false);
                }
                if (job.JobStatus == (int)JobStatus.FinishedWithErrors)
                {
                    var done = CreateFromTemplateJob.DoneMessage.FromJSON(job.JobMsg);
                    if (done.Fault != null)
                        throw new FaultException<cyroRelFault>(done.Fault, new FaultReason(done.Fault.ErrorMessage ?? done.Fault.ToString()));
                    throw new InvalidOperationException($"Job {jobId} failed: {job.JobMsg}");
                }
                await Task.Delay(PollInterval, token).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// The older folder template utilities: persistence through IFolderTemplateAccess, the checks through IAllowedChecks,
    /// folder creation through IHierarchyElementCreator.
    /// </summary>
    [Obsolete("Use IFolderTemplateChecks and IHierarchyElementCreator for the new Templates")]
    public class FolderTemplateUtils : IFolderTemplateUtils
    {
        private IAllowedChecks AllowedChecks { get; }
        private IFolderTemplateAccess FolderTemplateAccess { get; }
        private IHierarchyElementCreator HierarchyElementCreator { get; }

        public FolderTemplateUtils(IAllowedChecks allowedChecks, IFolderTemplateAccess folderTemplateAccess, IHierarchyElementCreator hierarchyElementCreator)
        {
            AllowedChecks = allowedChecks ?? throw new ArgumentNullException(nameof(allowedChecks));
            FolderTemplateAccess = folderTemplateAccess ?? throw new ArgumentNullException(nameof(folderTemplateAccess));
            HierarchyElementCreator = hierarchyElementCreator ?? throw new ArgumentNullException(nameof(hierarchyElementCreator));
        }

        public Task<List<FolderTemplate>> GetTemplates() => GetTemplates(default(FolderTemplateScope));

        public Task<List<FolderTemplate>> GetTemplates(FolderTemplateScope scope) => Task.Run(() => FolderTemplateAccess.GetTemplates(scope));

        public Task SetTemplates(List<FolderTemplate> templates) => SetTemplates(default(FolderTemplateScope), templates);

        public Task SetTemplates(FolderTemplateScope scope, List<FolderTemplate> templates) => Task.Run(() => FolderTemplateAccess.SetTemplates(scope, templates));

        public bool CanCreateBelow(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.CanCreateBelow(t, info.ElementType);

        /// <summary>The item URI carries no site: the same hierarchy (which belongs to one site) is the test, as in IsSameSiteAndHierarchy.</summary>
        public bool IsSameSite(FolderTemplate t, IFolderTemplateCurrentElementScope info) => IsSameSiteAndHierarchy(t, info);

        /// <summary>The template's folder lies in the hierarchy of the current element (a hierarchy belongs to one site).</summary>
        public bool IsSameSiteAndHierarchy(FolderTemplate t, IFolderTemplateCurrentElementScope info)
        {
            if (string.IsNullOrEmpty(t?.Folder?.ItemUri) || string.IsNullOrEmpty(info?.ItemUri))
                return false;
            return new ItemURI(t.Folder.ItemUri).HierarchyID == new ItemURI(info.ItemUri).HierarchyID;
        }

        public bool IsAllowedToUse(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.IsAllowedToUse(t, info.CurrentUserId);

        public bool IsAllowedToEditOrDelete(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.IsAllowedToEditOrDelete(t, info.CurrentUserId);

        public Task<HierarchyElement> CreateFromTemplate(HierarchyElement targetParentElement, HierarchyElementRecursive folder, string folderName,
            int creatorId, IProgress<int> progress = null, CancellationToken? cancelToken = null, bool includeAttributes = true,
            bool skipRootFolder = false, bool skipSecurity = false)
            => HierarchyElementCreator.CreateFromTemplate(targetParentElement, folder, folderName, creatorId, progress, cancelToken,
                includeAttributes, skipRootFolder, skipSecurity);

        public Task<HierarchyElement> CreateFromTemplate(HierarchyElement targetParentElement, HierarchyElementRecursive folder, string folderName,
            IFolderTemplateCurrentElementScope unusedInfos, int creatorId, IProgress<int> progress = null, CancellationToken? cancelToken = null,
            bool includeAttributes = true, bool skipRootFolder = false, bool skipSecurity = false)
            => CreateFromTemplate(targetParentElement, folder, folderName, creatorId, progress, cancelToken, includeAttributes, skipRootFolder, skipSecurity);
    }
}
