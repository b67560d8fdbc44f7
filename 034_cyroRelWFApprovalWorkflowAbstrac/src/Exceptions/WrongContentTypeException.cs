/*
 * An ApprovalWorkflowException subtype named for an unexpected content type. All constructors
 * forward to the base without change, so the workflow and request ids stay available.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Exceptions;

[ExcludeFromCodeCoverage]
public class WrongContentTypeException : ApprovalWorkflowException
{
    public WrongContentTypeException(string message) : base(message)
    {
    }

    public WrongContentTypeException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public WrongContentTypeException(string? workflowId = null, string? requestId = null, string? message = null, Exception? innerException = null) : base(workflowId, requestId, message, innerException)
    {
    }

    public WrongContentTypeException() : base()
    {
    }
}
