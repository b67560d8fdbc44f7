/*
 * An ApprovalWorkflowException subtype named for corrupt data. Its constructors forward their
 * arguments unchanged, so callers can catch it on its own and still read the workflow and request
 * ids.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Exceptions;

[ExcludeFromCodeCoverage]
public class DataCorruptException : ApprovalWorkflowException
{
    public DataCorruptException(string message) : base(message)
    {
    }

    public DataCorruptException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public DataCorruptException(string? workflowId = null, string? requestId = null, string? message = null, Exception? innerException = null) : base(workflowId, requestId, message, innerException)
    {
    }

    public DataCorruptException() : base()
    {
    }
}
