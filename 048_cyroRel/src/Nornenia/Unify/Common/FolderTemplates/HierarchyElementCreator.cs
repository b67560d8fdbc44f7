/*
 * The caller's options become CreateFromTemplateJob.Settings, and a job is created under the
 * target parent's item URI. The job is then read repeatedly until its status shows it has ended.
 * Its JSON DoneMessage carries the new item URI or a fault, which becomes the return value or an
 * exception. PollInterval is static, so changing it affects every instance.
 */
using System.ServiceModel;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using Nornenia.Unify.Common.Job;

namespace Nornenia.Unify.Common.FolderTemplates
{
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
            // A null token becomes CancellationToken.None, and the loop then runs until the job
            // ends.
            var token = cancelToken ?? CancellationToken.None;

            progress?.Report(0);
            var settings = new CreateFromTemplateJob.Settings(folder, folderName, creatorId, includeAttributes, skipRootFolder, skipSecurity);
            var jobId = await FolderTemplateAccess.CreateJob(targetParentElement.ItemUri, settings).ConfigureAwait(false);
            while (true)
            {
                // Cancellation is checked before each fetch and also ends the delay. It only stops
                // the waiting; nothing here cancels the server job.
                token.ThrowIfCancellationRequested();
                // A job that can no longer be found ends the wait with an exception instead of
                // polling forever.
                var job = await FolderTemplateAccess.GetJob(jobId).ConfigureAwait(false)
                          ?? throw new InvalidOperationException($"Fetching job {jobId} failed: Job not found?");
                if (job.JobStatus == (int)JobStatus.Finished)
                {
                    var done = CreateFromTemplateJob.DoneMessage.FromJSON(job.JobMsg);
                    progress?.Report(100);
                    // A finished job with no new item URI returns null; otherwise the new element
                    // is read by its URI.
                    return string.IsNullOrEmpty(done.NewItemUri) ? null : await FolderTemplateAccess.Element_Get(done.NewItemUri).ConfigureAwait(false);
                }
                if (job.JobStatus == (int)JobStatus.FinishedWithErrors)
                {
                    var done = CreateFromTemplateJob.DoneMessage.FromJSON(job.JobMsg);
                    // A fault becomes a FaultException carrying it, with its error message, or its
                    // ToString when that is null, as the reason. Without a fault, the raw job
                    // message goes into an InvalidOperationException.
                    if (done.Fault != null)
                        throw new FaultException<cyroRelFault>(done.Fault, new FaultReason(done.Fault.ErrorMessage ?? done.Fault.ToString()));
                    throw new InvalidOperationException($"Job {jobId} failed: {job.JobMsg}");
                }
                // Any other status counts as still running. With the default interval the job is
                // read about once per second.
                await Task.Delay(PollInterval, token).ConfigureAwait(false);
            }
        }
    }
}
