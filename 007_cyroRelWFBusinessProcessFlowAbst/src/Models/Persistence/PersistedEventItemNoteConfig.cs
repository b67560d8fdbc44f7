/*
 * Storage shape of an item-note rule, tied by attribute to EventItemNoteConfig: which flow event
 * triggers it, its target and source kinds, an optional template, and an optional string-keyed
 * inline script map.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(EventItemNoteConfig))]
public class PersistedEventItemNoteConfig
{
    public PersistedFlowEvent Event { get; set; }
    public PersistedItemNoteTargetType Target { get; set; }
    public string? Template { get; set; }

    public PersistedItemNoteSourceType Source { get; set; }

    public Dictionary<string, string>? InlineScript { get; set; }
}
