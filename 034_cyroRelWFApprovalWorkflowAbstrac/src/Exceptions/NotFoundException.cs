/*
 * Base for the approval and request not-found exceptions, so catching it catches both. Its
 * constructors pass workflow id, request id, message and inner exception straight through.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Exceptions;

[ExcludeFromCodeCoverage]
public class NotFoundException : ApprovalWorkflowException
{
    public NotFoundException(string message) : base(message)
    {
    }

    public NotFoundException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public NotFoundException(string? workflowId = null, string? requestId = null, string? message = null, Exception? innerException = null) : base(workflowId, requestId, message, innerException)
    {
    }

    public NotFoundException() : base()
    {
    }
}
