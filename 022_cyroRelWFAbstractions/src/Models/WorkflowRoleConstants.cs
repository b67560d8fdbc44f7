/*
 * Holds the workflow administrator role name as a compile-time constant.
 */
namespace cyroRel.WF.Abstractions.Models
{
  public sealed class WorkflowRoleConstants
  {
    public const string Administrators = "role::wfadmin";
  }
}
