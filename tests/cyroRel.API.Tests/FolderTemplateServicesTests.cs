using System.ServiceModel;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.Common.Job;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.Tests;

/// <summary>The 048 folder template services that 035's FolderTemplateFactory builds.</summary>
public class FolderTemplateServicesTests
{
    /// <summary>Job store of the test: CreateJob records the call; GetJob hands out the queued states in turn.</summary>
    private sealed class JobAccess : IFolderTemplateAccess
    {
        public readonly Queue<cyroRelJob> States = new();
        public (string itemUri, CreateFromTemplateJob.Settings settings) Created;
        public string ReadUri;
        public Task<int> CreateJob(string itemUri, CreateFromTemplateJob.Settings settings) { Created = (itemUri, settings); return Task.FromResult(42); }
        public Task<cyroRelJob> GetJob(int jobId) => Task.FromResult(jobId == 42 ? States.Dequeue() : null);
        public Task<HierarchyElement> Element_Get(string itemUri) { ReadUri = itemUri; return Task.FromResult(new HierarchyElement { ItemUri = itemUri }); }
        public Task<bool?> IsUserInGroup(int userId, int groupId) => throw new NotSupportedException();
        public byte[] UserGetPublicDataForFolderTemplates() => throw new NotSupportedException();
        public void UserSetPublicDataForFolderTemplates(byte[] data) => throw new NotSupportedException();
        public List<FolderTemplate> GetTemplates(FolderTemplateScope scope) => throw new NotSupportedException();
        public void SetTemplates(FolderTemplateScope scope, List<FolderTemplate> templates) => throw new NotSupportedException();
    }

    [Fact]
    public async Task CreateFromTemplate_runs_the_server_job_until_it_ends_and_reads_the_new_folder()
    {
        HierarchyElementCreator.PollInterval = TimeSpan.FromMilliseconds(1);
        var access = new JobAccess();
        access.States.Enqueue(new cyroRelJob { JobStatus = (int)JobStatus.InProgress });
        access.States.Enqueue(new cyroRelJob { JobStatus = (int)JobStatus.Finished, JobMsg = new CreateFromTemplateJob.DoneMessage { NewItemUri = "new://1" }.ToJSON() });
        var creator = new HierarchyElementCreator(new ItemUriRelocator(), access);

        var created = await creator.CreateFromTemplate(new HierarchyElement { ItemUri = "parent://1" }, null, "Project", 7, skipSecurity: true);

        Assert.Equal("new://1", created.ItemUri);
        Assert.Equal(("parent://1", "Project", 7, true), (access.Created.itemUri, access.Created.settings.FolderName, access.Created.settings.CreatorId, access.Created.settings.SkipSecurity));
        Assert.Empty(access.States);

        // a job that ends with errors hands its fault on
        access.States.Enqueue(new cyroRelJob { JobStatus = (int)JobStatus.FinishedWithErrors, JobMsg = new CreateFromTemplateJob.DoneMessage { Fault = new cyroRelFault { ErrorCode = cyroRelStatus.NotAllowed, ErrorMessage = "no right" } }.ToJSON() });
        var fault = await Assert.ThrowsAsync<FaultException<cyroRelFault>>(() => creator.CreateFromTemplate(new HierarchyElement { ItemUri = "parent://1" }, null, "Project", 7));
        Assert.Equal(cyroRelStatus.NotAllowed, fault.Detail.ErrorCode);
    }

    [Fact]
    public void RelocateChild_puts_the_parent_folder_in_place_of_the_childs_first_folder()
    {
        var relocated = new ItemUriRelocator().RelocateChild(new ItemURI(@"nornenia-item://hierarchy=51@path=78$1"), new ItemURI(@"nornenia-item://hierarchy=60@path=90$5\,91$6"));

        Assert.Equal(51, relocated.HierarchyID);
        Assert.Equal(new[] { 78, 91 }, relocated.Hierarchy.Levels.Select(l => l.LevelId));
    }
}
