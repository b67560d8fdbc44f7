/*
 * Workflow list priorities, with High first and therefore the zero default.
 */
namespace cyroRel.Forms.Controls.WorkflowList;

public enum Priority
{
    High,
    Normal,
    Low
}
