/*
 * Signals that an approval workflow was not found. The optional-argument constructor passes the
 * workflow id on to NotFoundException and passes null for the request id.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Exceptions;

[ExcludeFromCodeCoverage]
public class ApprovalNotFoundException : NotFoundException
{
    /// <summary>
    /// Being private, this form is reached only inside the class; outside callers of new
    /// ApprovalNotFoundException() bind to the optional-argument constructor.
    /// </summary>
    private ApprovalNotFoundException() : base()
    {
    }

    public ApprovalNotFoundException(string message) : base(message)
    {
    }

    public ApprovalNotFoundException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ApprovalNotFoundException(string? workflowId = null, string? message = null, Exception? innerException = null) : base(workflowId, null, message, innerException)
    {
    }
}
