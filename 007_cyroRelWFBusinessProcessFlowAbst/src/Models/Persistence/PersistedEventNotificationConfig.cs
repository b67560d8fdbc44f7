/*
 * Storage shape of a notification rule, tied by attribute to EventNotificationConfig: the flow
 * event, the receiver kind, an optional fixed receiver and an optional template.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(EventNotificationConfig))]
public class PersistedEventNotificationConfig
{
    public PersistedFlowEvent Event { get; set; }

    public PersistedNotificationReceiverType Type { get; set; }

    public WorkflowPrincipalRef? Receiver { get; set; }

    public string? Template { get; set; }
}
