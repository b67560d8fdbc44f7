/*
 * A question from one user to a principal, with a fresh "N"-format GUID id; CreationDate has no
 * initializer, and Responder, ResponseDate and Answer are nullable with none.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class Inquiry
{
    public string Id { get; set; } = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);

    public IWorkflowUser Sender { get; set; }

    public IWorkflowPrincipalRef Receiver { get; set; }

    public IWorkflowUser? Responder { get; set; }

    public DateTimeOffset CreationDate { get; set; }

    public DateTimeOffset? ResponseDate { get; set; }

    public string Question { get; set; }

    public string? Answer { get; set; }
}
