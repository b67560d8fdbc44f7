/*
 * Message-only exception for an operation that is not allowed.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class NotAllowedException(string? message = null) : Exception(message)
{
}
