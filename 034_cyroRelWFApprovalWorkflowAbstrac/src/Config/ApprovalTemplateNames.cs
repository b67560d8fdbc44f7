/*
 * Groups template names for approval mails and item notes. The approval and approver mails are
 * chosen by ApprovalStatus, inquiries have one request and one response template, and any level
 * may be null.
 */
using System.Collections.Generic;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Config;

public class ApprovalTemplateNames
{
    public ApprovalMailTemplateNames? Mails { get; set; }

    public Dictionary<string, string>? ItemNotes { get; set; }
}

public class ApprovalMailTemplateNames
{
    public Dictionary<ApprovalStatus, string>? Approval { get; set; }

    public Dictionary<ApprovalStatus, string>? Approver { get; set; }

    public InquiryMailTemplateNames? Inquiry { get; set; }
}

public class InquiryMailTemplateNames
{
    public string? Request { get; set; }

    public string? Response { get; set; }
}
