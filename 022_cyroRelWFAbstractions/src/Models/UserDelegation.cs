/*
 * Plain IUserDelegation: a user and the start and end of the period that IsActive checks.
 */
using System;

namespace cyroRel.WF.Abstractions.Models
{
  public class UserDelegation : IUserDelegation
  {
    public DateTimeOffset Start { get; set; }
    public DateTimeOffset End { get; set; }
    public IWorkflowUser User { get; set; }
  }
}
