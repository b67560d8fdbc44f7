/*
 * Holds the settings of one named approval variant (captions, deadlines, notification and security
 * options, template overrides and configured actions) and offers lookups over them. The lookup
 * members read only from Templates, ApprovalActions and ApproverActions, and return null when
 * those are unset, so callers must handle a missing override or action.
 */
using cyroRel.WF.Abstractions.Config;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.Abstractions.Services;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ApprovalAction = cyroRel.WF.ApprovalWorkflow.Abstractions.Models.ApprovalAction;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Config
{
    public class ApprovalVariantConfig: INamedConfig
    {
        public string Name { get; set; }
        /// <summary>
        /// Keys are matched ignoring case, so "EN" and "en" name the same caption. Assigning a new
        /// dictionary through the setter drops this comparer unless the new one carries its own.
        /// </summary>
        public Dictionary<string, string> Caption { get; set; } = new(StringComparer.InvariantCultureIgnoreCase);
        public Dictionary<string, string> Description { get; set; } = new(StringComparer.InvariantCultureIgnoreCase);
        public string Icon { get; set; }
        public int? DeadlineDays { get; set; }
        public int ReminderHours { get; set; }
        public string ContentType { get; set; }
        /// <summary>
        /// A variant that does not set these options gets direct notification, parallel approval,
        /// and notices to both approver and originator.
        /// </summary>
        public NotificationMode NotificationMode { get; set; } = NotificationMode.Direct;
        public ApprovalTemplateNames Templates { get; set; }
        public IEnumerable<ApprovalActionConfig> ApprovalActions { get; set; }
        public IEnumerable<ApproverActionConfig> ApproverActions { get; set; }
        public IEnumerable<ApprovalContextAttributeConfig> ContextAttributes { get; set; }
        public bool Parallel { get; set; } = true;
        public bool NotifyApprover { get; set; } = true;
        public bool NotifyOriginator { get; set; } = true;
        public bool StartLinkRequiresParameters { get; set; } = true;
        public bool EveryoneMustApprove { get; set; } = false;
        /// <summary>
        /// Start links require parameters by default, not everyone must approve, and security is
        /// Strict.
        /// </summary>
        public SecurityMode SecurityMode { get; set; } = SecurityMode.Strict;
        public string cyroRelVerdictAttribute { get; set; }

        [Obsolete("This is only a workaround and should be removed when Feature 61836 is implemented!")]
        public bool OnlyReturnDirectAssigned { get; set; } = false;

        /// <summary>
        /// This is read-only and always equals StartLinkRequiresParameters, so change that setting
        /// to change it.
        /// </summary>
        public bool ItemUriRequired => StartLinkRequiresParameters;

        /// <summary>
        /// Keys match ignoring case, so "reminder" finds an override stored under "Reminder". The
        /// result is null when Templates or ItemNotes is null.
        /// </summary>
        public string GetItemNoteTemplateOverride(string name) => Templates?.ItemNotes?.FirstOrDefault(a => a.Key.Equals(name, StringComparison.InvariantCultureIgnoreCase)).Value;
        /// <summary>
        /// Mail overrides are keyed by ApprovalStatus and compared with ==, one lookup for approval
        /// mails and one for approver mails.
        /// </summary>
        public string GetApprovalMailTemplateOverride(ApprovalStatus status) => Templates?.Mails?.Approval?.FirstOrDefault(x => x.Key == status).Value;
        public string GetApproverMailTemplateOverride(ApprovalStatus status) => Templates?.Mails?.Approver?.FirstOrDefault(x => x.Key == status).Value;
        /// <summary>
        /// Passing true selects the inquiry Request template and false selects the Response
        /// template.
        /// </summary>
        public string GetInquiryMailTemplateOverride(bool request) => request ? Templates?.Mails?.Inquiry?.Request : Templates?.Mails?.Inquiry?.Response;

        public WebEventsConfig WebEvents { get; set; } = null;


        /// <summary>
        /// Returns null when ApproverActions is unset. Otherwise it returns the first entry whose
        /// Name equals the response, or the default when none does.
        /// </summary>
        public ApproverActionConfig GetAction(ApproverActionResponse response) => ApproverActions?.FirstOrDefault(a => a.Name.Equals(response));
        public ApprovalActionConfig GetAction(ApprovalAction approvalAction) => ApprovalActions?.FirstOrDefault(a => a.Name.Equals(approvalAction));

        [ExcludeFromCodeCoverage]
        public override string ToString() => $"{Name} Deadline={DeadlineDays} Reminder={ReminderHours}";
    }
}
