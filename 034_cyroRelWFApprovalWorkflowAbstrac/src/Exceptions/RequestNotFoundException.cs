/*
 * Signals a missing approver request, as a NotFoundException. The optional-argument constructor
 * forwards both the workflow id and the request id, unlike ApprovalNotFoundException, which drops
 * the request id.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Exceptions;

[ExcludeFromCodeCoverage]
public class RequestNotFoundException : NotFoundException
{
    public RequestNotFoundException() : base()
    {
    }

    public RequestNotFoundException(string message) : base(message)
    {
    }

    public RequestNotFoundException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public RequestNotFoundException(string? workflowId = null, string? requestId = null, string? message = null, Exception? innerException = null) : base(workflowId, requestId, message, innerException)
    {
    }
}
