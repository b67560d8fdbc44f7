/*
 * Per-instance workflow state that IWorkflowInfoService methods take as data: the variant,
 * progress, originator and participants, context data, item URIs with a mutable disabled subset,
 * an optional deadline, and its INamedConfig through GetConfig.
 */
using cyroRel.WF.Abstractions.Services;
using System;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowData
    {
        string VariantName { get; }
        string Icon { get; }
        int Progress { get; }
        /// <summary>
        /// The only property here with a setter, so the status reason can be changed on an
        /// instance.
        /// </summary>
        string StatusReason { get; set; }
        WorkflowPrincipalRef OriginatorRef { get; }
        IEnumerable<WorkflowPrincipalRef> ParticipantsRef { get; }
        string ContextData { get; }
        IEnumerable<string> ItemUris { get; }
        /// <summary>
        /// Typed as IList rather than IEnumerable, so callers can add or remove disabled URIs in
        /// place.
        /// </summary>
        IList<string> DisabledItemUris { get; }
        DateTime? Deadline { get; }
        [Obsolete("This is only a workaround and should be removed when Feature 61836 is implemented!")]
        bool OnlyReturnDirectAssigned { get; }

        INamedConfig GetConfig();
    }
}
