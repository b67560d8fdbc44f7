// Stand-in for the cyroRel.Core server's document services: the workflows of the caller — whether workflows are on
// for the caller (the WFActivate setting), the processes the caller may start and the caller's open tasks.
using Nornenia.Unify.Common;
using static cyroRel.Core.Store;

namespace cyroRel.Core.Soap;

public partial class UnifyWcfOperations
{
    /// <summary>Workflows are on for the caller when the WFActivate setting that applies is set and not "-1" (its default: off).</summary>
    public bool Workflow_VisibleForUser()
    {
        lock (Store.Sync)
        {
            var value = Store.FindSetting(nameof(SettingsName.WFActivate), UserId, 0, 0, null)?.Value;
            return !string.IsNullOrWhiteSpace(value) && value.Trim() != "-1";
        }
    }

    /// <summary>The processes the caller may start (those naming no users or groups, or the caller or a group of the caller).</summary>
    public List<Workflow> Workflow_GetUserWorkflows()
    {
        lock (Store.Sync)
            return Store.WorkflowStarts
                .Where(w => (w.Users.Count == 0 && w.Groups.Count == 0) || w.Users.Contains(UserId) || w.Groups.Any(g => Store.IsMember(g, UserId) == true))
                .Select(w => new Workflow { Id = w.Id, Name = w.Name, DisplayName = w.DisplayName, Description = w.Description, FullRequestPath = w.FullRequestPath, StartLink = w.StartLink })
                .ToList();
    }

    /// <summary>The open tasks waiting for the caller (assigned to the caller or to a group of the caller), the first to expire first.</summary>
    public List<WorkflowTask> Workflow_GetUserTasks()
    {
        lock (Store.Sync)
            return Store.WorkflowTasks
                .Where(t => t.WorkerId == UserId || (t.WorkerId == 0 && Store.IsMember(t.GroupId, UserId) == true))
                .OrderBy(t => t.Expires)
                .Select(t => new WorkflowTask
                {
                    Id = t.Id, Name = t.Name, Description = t.Description, State = t.State, Priority = t.Priority,
                    FullRequestPath = t.FullRequestPath, StartTimeStamp = t.Started, ExpiryTimeStamp = t.Expires,
                    CaseId = t.CaseId, CaseName = t.CaseName, CaseDescription = t.CaseDescription, CaseState = t.CaseState, CasePriority = t.CasePriority,
                    CaseStartTimestamp = t.CaseStarted, CaseCreatorUserName = Store.FindUser(t.CaseCreatorId)?.Name,
                    ActivatorName = t.WorkerId != 0 ? Store.FindUser(t.WorkerId)?.Name : Store.AllGroups().FirstOrDefault(g => g.Id == t.GroupId)?.Name,
                    ApplicationName = t.FullRequestPath.Split('/', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(),
                })
                .ToList();
    }
}
