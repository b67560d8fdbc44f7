/*
 * One step in a flow: identity and texts, timing limits, the reactions the flow takes when the
 * task ends, the user actions offered, inquiries, assignee and responder, forwarding and
 * reservation data, and its status.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class FlowTask
{
    /// <summary>
    /// Fresh 32-hex-digit id per instance, Guid format "N".
    /// </summary>
    public string TaskId { get; set; } = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);

    public string? Name { get; set; }

    public Dictionary<string, string> Caption { get; set; } = LocalizedString.GetDefault();

    public Dictionary<string, string>? Description { get; set; }

    /// <summary>
    /// 168 is seven times the ReminderInterval default of 24.
    /// </summary>
    public int TimeOut { get; set; } = 168;

    public int ReminderInterval { get; set; } = 24;

    public DateTimeOffset? CreatedAt { get; set; } = DateTimeOffset.Now;

    public DateTimeOffset? RespondedAt { get; set; }

    public DateTimeOffset? TimedOutAt { get; set; }

    /// <summary>
    /// These replace all three defaults TaskReactions sets, so each reaction's Status stays the
    /// enum's default; completing continues the flow, while cancel and timeout cancel it.
    /// </summary>
    public TaskReactions Reactions { get; set; } = new TaskReactions
    {
        Complete = new TaskReaction { Action = TaskReactionType.Continue },
        Cancel = new TaskReaction { Action = TaskReactionType.CancelFlow },
        TimeOut = new TaskReaction { Action = TaskReactionType.CancelFlow }
    };

    public UserTaskActions Actions { get; set; } = new UserTaskActions();

    public IList<Inquiry> Inquiries { get; set; } = [];

    public WorkflowPrincipalRef? AssigneeRef { get; set; }

    public IWorkflowUser? Responder { get; set; }

    public string? ForwardedComment { get; set; }

    public WorkflowPrincipalRef? ForwardedUser { get; set; }

    public string? Comment { get; set; }

    public FlowTaskStatus Status { get; set; }

    public bool InitialNotificationSent { get; set; }

    public DateTimeOffset? ReservedUntil { get; set; }

    public WorkflowPrincipalRef? ReservedFrom { get; set; }
}
