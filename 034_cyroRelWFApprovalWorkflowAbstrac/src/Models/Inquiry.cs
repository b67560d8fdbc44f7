using System;

using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

/// <summary>
/// A question between two principals, tied to one approval request by WorkflowId and RequestId.
/// </summary>
public class Inquiry
{
    /// <summary>
    /// Consumers match this exact text, so changing it breaks existing listeners.
    /// </summary>
    public const string EventName = "InquriyEvent";

    /// <summary>
    /// Id otázky.
    /// </summary>
    public string? Id { get; set; }

    /// <summary>
    /// Identifikátor workflw sa kt. viaže požiadavka
    /// </summary>
    public string? WorkflowId { get; set; }

    /// <summary>
    /// Identifikátor žiadosti o schválenie sa ktorou je viazaná daná otázka
    /// </summary>
    public string? RequestId { get; set; }

    /// <summary>
    /// The date the inquiry was created.
    /// </summary>
    public DateTime CreationDate { get; set; }

    /// <summary>
    /// Čas odpovede na otázku
    /// </summary>
    public DateTime ResponseDate { get; set; }

    /// <summary>
    /// Entita vyžiadaná o odpoveď na otázku
    /// </summary>
    public IWorkflowPrincipal? Receiver { get; set; }

    /// <summary>
    /// Entita, ktorá požiadala o odpoveď na otázku
    /// </summary>
    public IWorkflowPrincipal? Sender { get; set; }

    /// <summary>
    /// Indikátor, či bol prijímateľ otázky notifikovaný
    /// </summary>
    public bool ReceiverNotified { get; set; }

    /// <summary>
    /// Indikátor, či bol odosielateľ otázky notifikovaný
    /// </summary>
    public bool SenderNotified { get; set; }

    /// <summary>
    /// Otázka odoslaná prijímateľovi
    /// </summary>
    public string? Request { get; set; }

    /// <summary>
    /// Odpoveď na otázku od prijímateľa
    /// </summary>
    public string? Response { get; set; }

    /// <summary>
    /// The DTO drops WorkflowId, RequestId and both notification flags. Dates are copied as they
    /// are, so an unanswered inquiry keeps a default ResponseDate.
    /// </summary>
    public InquiryDTO ToInquiryDTO() => new InquiryDTO
    {
        Id = Id,
        CreationDate = CreationDate,
        ResponseDate = ResponseDate,
        Receiver = Receiver,
        Sender = Sender,
        Request = Request,
        Response = Response
    };
}
