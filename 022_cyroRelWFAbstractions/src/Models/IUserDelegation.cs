/*
 * Read-only delegation record: an IWorkflowUser plus Start and End offsets, the same pair that
 * IIdentityService.SetUserDelegation takes.
 */
using System;

namespace cyroRel.WF.Abstractions.Models
{
    public interface IUserDelegation
    {
        DateTimeOffset Start { get; }
        DateTimeOffset End { get; }
        IWorkflowUser User { get; }
    }
}
