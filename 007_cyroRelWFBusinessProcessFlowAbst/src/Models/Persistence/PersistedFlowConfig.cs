/*
 * Storage shape of a flow definition, tied by attribute to FlowConfig and named through
 * INamedConfig: texts, item URI rules, ordered task configs, content type, item status settings,
 * notifications, item notes and web events.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.Abstractions.Services;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(FlowConfig))]
public class PersistedFlowConfig : INamedConfig
{
    public string? _id { get; set; }

    public string Name { get; set; }

    public Dictionary<string, string> Caption { get; set; }

    public Dictionary<string, string> Description { get; set; }

    public string? ContextData { get; set; }

    public string? Icon { get; set; }

    public string? ItemUri { get; set; }

    public bool ItemUriRequired { get; set; } = false;

    public string? ItemUriFilter { get; set; }
    public string? AdditionalItemUriFilter { get; set; }

    /// <summary>
    /// Like Notifications, stays null until assigned, as there is no initializer.
    /// </summary>
    public List<PersistedFlowTaskConfig> Tasks { get; set; }

    public string ContentType { get; set; }

    public string? ItemStatusAttribute { get; set; }

    public PersistedFieldType ItemStatusAttributeType { get; set; }

    public string? CustomStatusStartValue { get; set; }

    public IList<PersistedEventNotificationConfig> Notifications { get; set; }

    public IList<PersistedEventItemNoteConfig>? ItemNotes { get; set; }

    /// <summary>
    /// A public field, not a property, unlike its neighbours; starts empty.
    /// </summary>
    public IList<string> AdditionalItemUris = [];

    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public PersistedWebEventsConfig WebEvents { get; set; } = new PersistedWebEventsConfig();
}
