/*
 * Decides whether a user delegation applies at the provider's current UTC time.
 */
using cyroRel.WF.Abstractions.Models;
using System;

namespace cyroRel.WF.Abstractions.Extensions
{
  public static class UserDelegationExtensions
  {
    public static bool IsActive(this IUserDelegation delegation, WorkflowDateTimeProvider dateTimeProvider, bool allowFuture = false)
    {
      if (dateTimeProvider == null) throw new ArgumentNullException(nameof(dateTimeProvider));
      if (delegation == null) throw new ArgumentNullException(nameof(delegation));
      // Both bounds are inclusive, and allowFuture skips the start check; a delegation starting
      // tomorrow and ending next week is false normally and true with allowFuture.
      return (dateTimeProvider.UtcNowOffset >= delegation.Start | allowFuture) && dateTimeProvider.UtcNowOffset <= delegation.End;
    }
  }
}
