// Stand-in for the cyroRel.Core server: the workflow engine's side the document services hand on — the processes a
// user may start and the users' open tasks — seeded from the seed file.
using System.Text.Json;

namespace cyroRel.Core;

public partial class Store
{
    /// <summary>A process users may start (a process start of the workflow engine).</summary>
    public sealed class WorkflowStart
    {
        public long Id { get; set; }
        public string Name { get; set; } = "";
        public string? DisplayName { get; set; }
        public string? Description { get; set; }
        /// <summary>The engine's request path of the start ("/app/process/start.ivp").</summary>
        public string FullRequestPath { get; set; } = "";
        /// <summary>Where the client starts it (absolute, or relative to the web API address).</summary>
        public string? StartLink { get; set; }
        /// <summary>Users and groups who may start it (both empty: everyone).</summary>
        public List<int> Users { get; set; } = new();
        public List<int> Groups { get; set; } = new();
    }

    /// <summary>An open task of a running case, assigned to a user (or to the members of a group).</summary>
    public sealed class WorkflowTaskItem
    {
        public long Id { get; set; }
        public string Name { get; set; } = "";
        public string? Description { get; set; }
        public string State { get; set; } = "SUSPENDED";
        public string Priority { get; set; } = "NORMAL";
        public string FullRequestPath { get; set; } = "";
        public long CaseId { get; set; }
        public string CaseName { get; set; } = "";
        public string? CaseDescription { get; set; }
        public string CaseState { get; set; } = "RUNNING";
        public string CasePriority { get; set; } = "NORMAL";
        public int CaseCreatorId { get; set; }
        public DateTime CaseStarted { get; set; }
        public DateTime Started { get; set; }
        public DateTime Expires { get; set; }
        /// <summary>The user the task waits for (0: the members of <see cref="GroupId"/>).</summary>
        public int WorkerId { get; set; }
        public int GroupId { get; set; }
    }

    public List<WorkflowStart> WorkflowStarts { get; } = new();
    public List<WorkflowTaskItem> WorkflowTasks { get; } = new();

    private void SeedWorkflows(JsonElement seed)
    {
        WorkflowStarts.AddRange(ReadDocumentList<WorkflowStart>(seed, "workflowStarts"));
        WorkflowTasks.AddRange(ReadDocumentList<WorkflowTaskItem>(seed, "workflowTasks"));
    }
}
