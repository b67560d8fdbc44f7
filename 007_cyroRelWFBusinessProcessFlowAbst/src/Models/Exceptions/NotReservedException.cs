/*
 * Message-only exception for a task that is not reserved.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class NotReservedException(string? message = null) : Exception(message)
{
}
