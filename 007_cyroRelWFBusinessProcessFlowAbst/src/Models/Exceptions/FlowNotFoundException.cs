/*
 * Raised when a flow is not found; the second constructor also wraps an inner exception for the
 * cause.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class FlowNotFoundException : Exception
{
    public FlowNotFoundException(string? message = null) : base(message)
    {
    }

    public FlowNotFoundException(string? message = null, Exception? innerException = null) : base(message, innerException)
    {
    }
}
